/*
 * Plots motion data in a ZedGraph control, either from per-move step counts with dwell times or
 * from sampled positions. The constructor picks a GraphType from the label text and styles the
 * pane. Each Generate method then refills the shared x, y, px, py, vx, vy, ax, ay, x1 and y1
 * arrays and adds curves from them that suit the chosen type. The Graph methods only plot whatever
 * the last Generate call left in those fields, and GenerateGraph(int) needs GenerateTrajGraph to
 * have filled x1, y1, py and ay first. Curves are cleared only in DisplayInit, so repeated
 * Generate calls add more curves to the same pane.
 */
using System.Drawing;
using System.Windows.Forms;
using ZedGraph;

namespace ServoGUI.GUI
{
    internal class ZGraph
    {
        /// <summary>
        /// Set once from the label in the constructor; each Generate method checks it to decide
        /// which curves to add.
        /// </summary>
        public enum GraphType
        {
            position,
            velocity,
            acceleration,
            optimalpath,
        };
        private ZedGraphControl zGraph;
        private string strGraphLabel;
        private string strLegendLabel;
        private Color color;
        /// <summary>
        /// Time axis or X coordinate, refilled by whichever Generate method ran last; y likewise
        /// holds Y coordinates, X velocity or the Y time axis.
        /// </summary>
        private double[] x;
        private double[] y; // above X axis
        /// <summary>
        /// Time axis and velocity for the Y motor, filled only by GenerateTrajGraph.
        /// </summary>
        private double[] x1;
        private double[] y1; // below X axis
        private double[] ax; // acceleration
        private double[] ay; // acceleration
        private double[] px; // position
        private double[] py; // position
        private double[] vx; // velocity
        private double[] vy; // velocity
        private SymbolType symbol;
        private string strPath;
        private GraphType type;
        /// <summary>
        /// Turns a dwell into a rate: a dwell of 250 gives 1 / (250 * 4) * 1000000 = 1000.
        /// </summary>
        private int nStepsPerMil = 4;

        public ZGraph(ZedGraphControl _zGraph, string _strLabel, Color _color, bool _symbol, string _strPath)
        {
            zGraph = _zGraph;
            strGraphLabel = _strLabel;
            color = _color;
            symbol = (_symbol) ? SymbolType.Circle : SymbolType.None;
            strPath = _strPath;
            // Default for a null label or any label not matched below.
            type = GraphType.position;
            if (strGraphLabel != null)
            {
                switch (strGraphLabel)
                {
                    case "Position":
                        type = GraphType.position;
                        break;
                    case "Velocity":
                        type = GraphType.velocity;
                        break;
                    case "Acceleration":
                        type = GraphType.acceleration;
                        break;
                    case "Optimal Path":
                        type = GraphType.optimalpath;
                        break;
                }
            }
            DisplayInit();

        }

        private void DisplayInit()
        {
            zGraph.BringToFront();
            zGraph.Show();

            zGraph.GraphPane.CurveList.Clear();
            zGraph.GraphPane.Title.Text = (strPath == "") ? strGraphLabel : strPath;

            zGraph.GraphPane.XAxis.Title.Text = "Time (ms)";
            // "Optimal Path" and any unmatched label get IPS.
            zGraph.GraphPane.YAxis.Title.Text = strGraphLabel == "Velocity" ? "IPS" :
                                                strGraphLabel == "Position" ? "mils" :
                                                strGraphLabel == "Acceleration" ? "IPSS" : "IPS";

            zGraph.GraphPane.Fill = new Fill(Color.WhiteSmoke, Color.WhiteSmoke, 0f);

            zGraph.GraphPane.Chart.Fill = new Fill(Color.WhiteSmoke, Color.LightGray, 90f);

            zGraph.GraphPane.XAxis.MajorGrid.IsVisible = false;
            zGraph.GraphPane.YAxis.MajorGrid.IsVisible = false;

            zGraph.GraphPane.Legend.IsVisible = true;
            zGraph.GraphPane.Legend.Position = LegendPos.BottomCenter;
            zGraph.GraphPane.IsFontsScaled = false;

            // Redraws the empty styled pane; curves come later from the Generate methods.
            zGraph.Invalidate();
            zGraph.AxisChange();
            zGraph.Refresh();

            zGraph.AutoScroll = true;
            zGraph.IsEnableZoom = true;

        }

        /// <summary>
        /// Copies the integer coordinates to doubles and plots Y against X; both arrays need at
        /// least numSteps entries.
        /// </summary>
        public void GenerateXYPosPlot(int[] Xpos, int[] Ypos, uint numSteps)
        {
            x = new double[numSteps];
            y = new double[numSteps];

            for (uint step = 0; step < numSteps; step++)
            {
                x[step] = Xpos[step];
                y[step] = Ypos[step];
            }
            GraphXYPlot("X mils", "Y mils");
        }

        public void GenerateDiscreteTrajGraph(int[] xpos, int[] ypos, double discretetime, uint numsteps)
        {
			/**
			 * We need to convert the position data into velocity / accel
			 * velocity is delta xpos / delta time; accel is delta vel / delta time.
			 **/
            x = new double[numsteps];
            // x and y both become the time axis here, i * discretetime, so the X and Y curves
            // share one time base.
            y = new double[numsteps];
			py = new double[numsteps];
			px = new double[numsteps];
            vx = new double[numsteps];
            vy = new double[numsteps];
            ax = new double[numsteps];
            ay = new double[numsteps];

            for (uint i = 0; i < numsteps; i++)
			{
                x[i] = (i > 0) ? x[i-1] + discretetime : 0;
                y[i] = (i > 0) ? y[i-1] + discretetime : 0;

				px[i] = xpos[i];
				py[i] = ypos[i];

        		// The integer difference is divided by a double, so the result is fractional: xpos
        		// 0, 4, 12 with discretetime 2 gives vx 0, 2, 4.
        		vx[i] = (i > 0) ? (xpos[i] - xpos[i-1]) / discretetime : 0;
        		vy[i] = (i > 0) ? (ypos[i] - ypos[i-1]) / discretetime : 0;

                // Averages the new finite difference with the previous value as a smoothing step:
                // vx 0, 2, 4 with discretetime 2 gives ax 0, 0.5, 0.75.
                ax[i] = (i > 0) ? ( ((vx[i] - vx[i-1]) / discretetime) + ax[i-1] ) / 2 : 0;
                ay[i] = (i > 0) ? ( ((vy[i] - vy[i-1]) / discretetime) + ay[i-1] ) / 2 : 0;
            }

            // A position-type graph adds no curve in this method.
            if (type == GraphType.optimalpath)
            {
				GraphDiscretePosition("Optimal Path");
			}

            if (type == GraphType.velocity)
				GraphDiscreteVelocity("Velocity")   ;
            
            if (type == GraphType.acceleration)
				GraphDiscreteAcc("Acc");
        }

		/// <summary>
		/// Adds X and Y curves together, then RestoreScale fits the axes to every curve on the
		/// pane.
		/// </summary>
		public void GraphDiscretePosition(string label)
		{
			strLegendLabel = label;

			zGraph.GraphPane.YAxis.Title.Text = "mils";
			zGraph.GraphPane.AddCurve(strLegendLabel + " X", x, px, Color.DarkBlue, symbol);
			zGraph.GraphPane.AddCurve(strLegendLabel + " Y", y, py, Color.DarkCyan, symbol);
			zGraph.RestoreScale(zGraph.GraphPane);
		}


		public void GraphDiscreteVelocity(string label)
		{
			strLegendLabel = label;

			zGraph.GraphPane.YAxis.Title.Text = "IPS";
			zGraph.GraphPane.AddCurve(strLegendLabel + " X", x, vx, Color.Green, symbol);
			zGraph.GraphPane.AddCurve(strLegendLabel + " Y", y, vy, Color.DarkCyan, symbol);
			zGraph.RestoreScale(zGraph.GraphPane);
		}

		public void GraphDiscreteAcc(string label)
		{
			strLegendLabel = label;

			zGraph.GraphPane.YAxis.Title.Text = "IPSS";
			zGraph.GraphPane.AddCurve(strLegendLabel + " X", x, ax, Color.Aquamarine, symbol);
			zGraph.GraphPane.AddCurve(strLegendLabel + " Y", y, ay, Color.DarkCyan, symbol);
			zGraph.RestoreScale(zGraph.GraphPane);
		}


		/// <summary>
		/// Treats each entry as a step delta and accumulates it: XSteps 1, 2, -1 plot at x 1, 3, 2.
		/// </summary>
		public void GenerateXYPlot(int[] XSteps, int[] YSteps, uint numSteps)
		{
			x = new double[numSteps];
			y = new double[numSteps];

			for (uint step = 0; step < numSteps; step++)
			{
				x[step] = (step > 0) ? x[step - 1] + XSteps[step] : XSteps[step];
				y[step] = (step > 0) ? y[step - 1] + YSteps[step] : YSteps[step];
			}
			GraphXYPlot("X mils", "Y mils");
		}

		/// <summary>
		/// Plots the major-axis dwells, then the minor-axis dwells, as two curves of the chosen
		/// type. Both dwell arrays need at least nNumOfDwells entries.
		/// </summary>
		public void GenerateGraphMajorMinor(int[] XSteps, int[] YSteps, uint[] Dwells, uint[] MDwells, uint nNumOfDwells)
		{
			// Ten or fewer dwells plot nothing.
			if (nNumOfDwells > 10)
			{
				uint[] AdjustedDwells = new uint[nNumOfDwells];

				// Working copy, so AdjustDwells lowers values without touching the caller's
				// Dwells.
				System.Array.Copy(Dwells, AdjustedDwells, (int)nNumOfDwells);

				if ((XSteps != null) && (YSteps != null))
				{
					AdjustDwells(nNumOfDwells, ref AdjustedDwells, XSteps, YSteps);
				}

				x = new double[nNumOfDwells];
				y = new double[nNumOfDwells];
				px = new double[nNumOfDwells];
				ax = new double[nNumOfDwells];

				// Rate from one step per dwell; a dwell of 0 makes this infinity.
				y[0] = ((1.0 / (AdjustedDwells[0] * nStepsPerMil)) * 1000000);
				x[0] = 0;

				uint i;

				for (i = 1; i < nNumOfDwells; i++)
				{
					// Just the index: px[i] equals i.
					px[i] = (i > 0) ? px[i - 1] + 1 : 1;
					y[i] = ((1.0 / (AdjustedDwells[i] * nStepsPerMil)) * 1000000);
					// Index 1 takes dwell 0, and later indexes add their own dwell, so x[3] = (D0
					// + D2 + D3) / 1000000.
					x[i] = (i == 1) ? AdjustedDwells[i - 1] / (double)1000000 : x[i - 1] + (AdjustedDwells[i] / (double)1000000);
					// Same halving average as the discrete graph, with the rate change scaled by
					// the current dwell.
					ax[i] = (i > 1) ? ( ((y[i] - y[i-1]) / AdjustedDwells[i] * 1000000000) + ax[i-1] ) / 2 : 0;
				}

				ax[0] = 0;
				// Set after the loop, so ax[2] was averaged with the loop's 0 rather than with
				// this value.
				ax[1] = y[0] / AdjustedDwells[0] * 1000000000;

				string str = "Major axis";

				if (type == GraphType.position)
					GraphPosition(str + " Position");
                if (type == GraphType.velocity)
					GraphVelocity(str + " Velocity");
				if (type == GraphType.acceleration)
					GraphAcc(str + " Acc");

                //---- minor axis --------------------

				y[0] = (1.0 / (MDwells[0] * nStepsPerMil)) * 1000000;
				x[0] = 0;

				// Reuses the same arrays after the major curve was added, with raw MDwells and no
				// AdjustDwells; ax[1] stays 0 in this pass.
				for (i = 1; i < nNumOfDwells; i++)
				{
					px[i] = (i > 0) ? px[i - 1] + 1 : 1;
					y[i] = 1.0 / ((MDwells[i] * nStepsPerMil)) * 1000000;
					x[i] = (i == 1) ? MDwells[i - 1] / 1000000.0 : x[i - 1] + (MDwells[i] / 1000000.0);

					ax[i] = (i > 1) ? ( ((y[i] - y[i-1]) / MDwells[i] * 1000000000) + ax[i-1] ) / 2 : 0;

				}
				str = "Minor axis";

				if (type == GraphType.position)
					GraphPosition(str + " Position");
				if (type == GraphType.velocity)
					GraphVelocity(str + " Velocity");
				if (type == GraphType.acceleration)
					GraphAcc(str + " Acc");
			}
		}

		// four dwells per mil
		public void GenerateGraph(int[] XSteps, int[] YSteps, uint[] Dwells, uint nNumOfDwells)
		{
			// Same computation as the major pass of GenerateGraphMajorMinor, but it plots only
			// that one curve.
			if (nNumOfDwells > 10)
			{
				uint[] AdjustedDwells = new uint[nNumOfDwells];

				System.Array.Copy(Dwells, AdjustedDwells, (int)nNumOfDwells);

				if ((XSteps != null) && (YSteps != null))
				{
					AdjustDwells(nNumOfDwells, ref AdjustedDwells, XSteps, YSteps);
				}

				x = new double[nNumOfDwells];
				y = new double[nNumOfDwells];
				px = new double[nNumOfDwells];
				ax = new double[nNumOfDwells];

				y[0] = ((1.0 / (AdjustedDwells[0] * nStepsPerMil)) * 1000000);
				x[0] = 0;

				uint i;

				for (i = 1; i < nNumOfDwells; i++)
				{
					px[i] = (i > 0) ? px[i - 1] + 1 : 1;
					y[i] = ((1.0 / (AdjustedDwells[i] * nStepsPerMil)) * 1000000);
					x[i] = (i == 1) ? AdjustedDwells[i - 1] / (double)1000000 : x[i - 1] + (AdjustedDwells[i] / (double)1000000);
					ax[i] = (i > 1) ? ( ((y[i] - y[i-1]) / AdjustedDwells[i] * 1000000000) + ax[i-1] ) / 2 : 0;
				}
				ax[0] = 0;
				ax[1] = y[0] / AdjustedDwells[0] * 1000000000;


				string str = "Major axis";

				if (type == GraphType.position)
					GraphPosition(str + " Position");
                if (type == GraphType.velocity)
					GraphVelocity(str + " Vel");
                if (type == GraphType.acceleration)
					GraphAcc(str + " Acc");

			}
		}

		/// <summary>
		/// Builds separate X and Y profiles from step counts and per-move dwells, with no dwell
		/// adjustment. XSteps, YSteps and Dwells need at least nNumOfDwells entries.
		/// </summary>
		public void GenerateTrajGraph(int[] XSteps, int[] YSteps, uint[] Dwells, uint nNumOfDwells)
		{
            var xInd = 0;
            var yInd = 0;

            if (nNumOfDwells > 10)
            {
                px = new double[nNumOfDwells];
                py = new double[nNumOfDwells];
                vx = new double[nNumOfDwells];
                vy = new double[nNumOfDwells];
                ax = new double[nNumOfDwells];
                ay = new double[nNumOfDwells];
                x = new double[nNumOfDwells];
                y = new double[nNumOfDwells];

                var XDwellCombined = 0.0;

                x1 = new double[nNumOfDwells];
                y1 = new double[nNumOfDwells];

                var YDwellCombined = 0.0;

                for (uint i = 0; i < nNumOfDwells; i++)
                {
                    // A move with no X step holds the velocity and position and carries its dwell
                    // forward into the next X step.
                    if (XSteps[i] != 0)
                    {
                        // Divides by the carried-over dwell plus this dwell: XSteps 1, 0, 1 with
                        // dwells 250 each give 1000, 1000 held, then 1 / (500 * 4) * 1000000 =
                        // 500.
                        y[i] = ((XSteps[i]) / (double) ((Dwells[i] + XDwellCombined) * nStepsPerMil)) * 1000000;
                        XDwellCombined = 0;
                        px[i] = (i > 0) ? px[i - 1] + XSteps[i] : XSteps[i];
                        // Halving average as elsewhere, scaled by this move's dwell only.
                        ax[i] = (i > 1) ? (((y[i] - y[i - 1]) / Dwells[i]) * 1000000000 + ax[i - 1])/2 : 0;
                        ++xInd;
                    }
                    else
                    {
                        XDwellCombined += Dwells[i];
                        y[i] = (i > 0) ? y[i - 1] : 0;
                        // Acceleration decays by half for each move without a step.
                        ax[i] = (i > 0) ? ax[i - 1] / 2 : 0;
                        px[i] = (i > 0) ? px[i - 1] : 0;
					}

                    // Cumulative time from the first dwell on; x1 below gets identical values.
                    x[i] = (i == 0) ? Dwells[i]/ (double) 1000000 : x[i - 1] + ((double)Dwells[i] / 1000000);

                    // Index 0 always takes the else branch, so YSteps[0] never reaches py and
                    // Dwells[0] is carried into the first nonzero Y step.
                    if (YSteps[i] != 0 && i > 0)
                    {
                        y1[i] = ((YSteps[i]) / (double) ((YDwellCombined + Dwells[i]) * nStepsPerMil)) * 1000000;
                        YDwellCombined = 0;
                        py[i] = (i > 0) ? py[i - 1] + YSteps[i] : YSteps[i];
                        ay[i] = (i > 1) ? (( (y1[i] - y1[i-1]) / Dwells[i]) * 1000000000 + ay[i-1] ) / 2 : 0;
                        ++yInd;
                    }
                    else
                    {
                        YDwellCombined += Dwells[i];
                        y1[i] = (i > 0) ? y1[i-1] : 0;
                        ay[i] = (i > 0) ? ay[i-1] / 2 : 0;
                        py[i] = (i > 0) ? py[i-1] : 0;
					}

                    x1[i] = (i == 0) ? Dwells[i] / (double) 1000000 : x1[i - 1] + ((double)Dwells[i] / 1000000);
                }

                if (type == GraphType.position)
                    GraphXPosition();
                if (type == GraphType.velocity)
                    GraphXVelocity();
                if (type == GraphType.acceleration)
                    GraphXAcc();

                // Y curves are added after the X curves; the Y methods leave axis titles and scale
                // to the X calls.
                if (type == GraphType.position)
                    GraphYPosition();
                if (type == GraphType.velocity)
                    GraphYVelocity();
                if (type == GraphType.acceleration)
                    GraphYAcc();

                // The Y methods skip RestoreScale, so the pane is recomputed and redrawn here.
                zGraph.Invalidate();
                zGraph.AxisChange();
                zGraph.Refresh();
            }
        }

		/// <summary>
		/// Adds all X curves, and all Y curves when nCurves is 2 or more, straight from the arrays
		/// that GenerateTrajGraph left behind.
		/// </summary>
		public void GenerateGraph(int nCurves)
		{
			// With fewer than two curves, all three X curves share the label "Trajectory".
			strLegendLabel = (nCurves >= 2 ) ? "X - Pos": "Trajectory";
			zGraph.GraphPane.AddCurve(strLegendLabel, x, px, Color.Blue, symbol);

			strLegendLabel = (nCurves >= 2) ? "X - Trajectory" : "Trajectory";
			zGraph.GraphPane.AddCurve(strLegendLabel, x, y, Color.DarkBlue, symbol);
			
			strLegendLabel = (nCurves >= 2) ? "X - Acc" : "Trajectory";
			zGraph.GraphPane.AddCurve(strLegendLabel, x, ax, Color.LightBlue, symbol);
			
			if (nCurves >= 2)
			{
				strLegendLabel = (nCurves >= 2) ? "Y - Pos" : "Trajectory";
			zGraph.GraphPane.AddCurve(strLegendLabel, x1, py, Color.Red, symbol);
			
			strLegendLabel = "Y - Trajectory";
			zGraph.GraphPane.AddCurve(strLegendLabel, x1, y1, Color.DarkRed, symbol);
			
			strLegendLabel = "Y - Acc";
			zGraph.GraphPane.AddCurve(strLegendLabel, x1, ay, Color.LightGreen, symbol);
			}

            zGraph.AxisChange();

            zGraph.Invalidate();
            zGraph.Refresh();
            zGraph.RestoreScale(zGraph.GraphPane);

        }
        /// <summary>
        /// Sets both axis titles and plots y against x.
        /// </summary>
        public void GraphXYPlot(string xlabel, string ylabel)
        {
            strLegendLabel = "xy plot";

            zGraph.GraphPane.YAxis.Title.Text = ylabel;
            zGraph.GraphPane.XAxis.Title.Text = xlabel;
            zGraph.GraphPane.AddCurve(strLegendLabel, x, y, Color.Navy , symbol);
            zGraph.RestoreScale(zGraph.GraphPane);
        }
        /// <summary>
        /// Plots px against x, so in GenerateGraphMajorMinor it shows the move index over time.
        /// </summary>
        public void GraphPosition(string label)
        {
            strLegendLabel = label;

			zGraph.GraphPane.YAxis.Title.Text = "mils";
			zGraph.GraphPane.AddCurve(strLegendLabel, x, px, Color.LimeGreen, symbol);
			zGraph.RestoreScale(zGraph.GraphPane);
        }

        public void GraphVelocity(string label)
		{
			strLegendLabel = label;

			zGraph.GraphPane.YAxis.Title.Text = "IPS";
			zGraph.GraphPane.AddCurve(strLegendLabel, x, y, Color.Green, symbol);
			zGraph.RestoreScale(zGraph.GraphPane);
		}

		public void GraphAcc(string label)
		{
			strLegendLabel = label;

			zGraph.GraphPane.YAxis.Title.Text = "IPSS";
			zGraph.GraphPane.AddCurve(strLegendLabel, x, ax, Color.Aquamarine, symbol);
			zGraph.RestoreScale(zGraph.GraphPane);
		}

        public void GraphXPosition()
		{
			strLegendLabel = "X-Pos";

			zGraph.GraphPane.YAxis.Title.Text = "mils";
			zGraph.GraphPane.AddCurve(strLegendLabel, x, px, Color.Blue, symbol);
			zGraph.RestoreScale(zGraph.GraphPane);
		}

		public void GraphXVelocity()
		{
			strLegendLabel = "X-Vel";

			zGraph.GraphPane.YAxis.Title.Text = "IPS";
			zGraph.GraphPane.AddCurve(strLegendLabel, x, y, Color.DeepSkyBlue, symbol);
			zGraph.RestoreScale(zGraph.GraphPane);
		}

		public void GraphXAcc()
		{
			strLegendLabel = "X-Acc";
            zGraph.GraphPane.YAxis.Title.Text = "IPSS";
			zGraph.GraphPane.AddCurve(strLegendLabel, x, ax, Color.LightBlue, symbol);
			zGraph.RestoreScale(zGraph.GraphPane);
		}

		/// <summary>
		/// Plots on the x1 time axis and leaves the axis title and scale to the caller.
		/// </summary>
		public void GraphYPosition()
		{
			strLegendLabel = "Y-Pos";
			zGraph.GraphPane.AddCurve(strLegendLabel, x1, py, Color.Red, symbol);
		}

		public void GraphYVelocity()
		{
			strLegendLabel = "Y-Vel";
			zGraph.GraphPane.AddCurve(strLegendLabel, x1, y1, Color.Red, symbol);
		}

		public void GraphYAcc()
		{
			strLegendLabel = "Y-Acc";
			zGraph.GraphPane.AddCurve(strLegendLabel, x1, ay, Color.Red, symbol);
		}

		/// <summary>
		/// Scales dwells down in windows of 80 moves by how many moves in the window step both axes
		/// at once. Diagonal moves weigh 0.7071 and others weigh 1.
		/// </summary>
		private void AdjustDwells(uint nNumMoves, ref uint[] pDwell, int[] StepX, int[] StepY)
		{
			uint BufferSize = 80;
			var index = 0U;
			var ic = (uint)0;
			var ie = BufferSize;
			var a = 0.0;

			var icX = index;
			var icY = index;

			for (var j = 0u; j < nNumMoves; ++j)
			{
				icX = icY = index;

				// Sums the weights for the window, never reading past nNumMoves.
				for (; icX < ie && icX < nNumMoves; icX++)
					if (StepX[icX] != 0 && StepY[icX] != 0)
						a += 0.7071;
					else ++a;

				// Averages the weights over the window size: 40 diagonal plus 40 straight moves
				// give (28.284 + 40) / 80 = 0.8536.
				if (a != 0.0) a /= BufferSize;

				var k = 0.0;
				for (icY = index; icY < ie && icY < nNumMoves; icY++)
				{
					// Only an average from 0.7 to 1.0 scales the dwells; 0.8536 turns 1000 into
					// 853 after truncation, and all-straight windows stay unchanged at 1.0.
					if (a >= 0.7 && a <= 1.0) k = a*pDwell[icY];
					else k = pDwell[icY];

					if ((uint)k <= pDwell[icY]) pDwell[icY] = (uint)k;
				}

				// Together with ++j this moves j forward by one full window.
				j += BufferSize-1;

				// increment
				ic += BufferSize;
				index = ic;

				// increment
				ie = ic + BufferSize;
				a = 0.0;
				// Shrinks the divisor to the count left in the last partial window: with 200 moves
				// the third window covers 160 to 199 and divides by 40. The first window still
				// divides by 80 even when there are fewer moves, so 50 straight moves give 0.625
				// and nothing is scaled.
				if (ie > nNumMoves) { BufferSize -= ie - nNumMoves; }
			}
		}
	}
}
