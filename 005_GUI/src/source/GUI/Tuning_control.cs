/*
 * A WinForms user control for servo tuning. It lays out seven ZedGraph charts in tabs, exposes its
 * trackbars through read-only properties, and turns button clicks into events for its owner.
 * Best-error values reach it through AddErrorPointToGraph, which groups them by register type on
 * the fitness chart and keeps them in one running list. Each Add…PointToGraph call appends a
 * parameter value and redraws that parameter's chart, with the running error list drawn over it on
 * the second Y axis. UpdateGraphs instead plots TuningData as error against parameter value,
 * sorted by parameter. Message may be called from any thread and marshals itself onto the UI
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using ZedGraph;
using ServoGUI.SERVO;

namespace ServoGUI.GUI
{

    public class TuningControl : UserControl
    {

        /// <summary>
        /// Tuning samples filled by the owner; UpdateGraphs reads them, and the Clear Graph button
        /// empties the list.
        /// </summary>
        public List<TuneData> TuningData = new List<TuneData>();
        /// <summary>
        /// Every best error in arrival order, whatever register type it came with; UpdateGraph
        /// draws it in red on each parameter chart.
        /// </summary>
        private List<uint> besterrorList  = new List<uint >();
        /// <summary>
        /// Per-parameter histories, one value per Add…PointToGraph call, indexed by arrival order
        /// for the X axis.
        /// </summary>
        private List<uint> pList = new List<uint>();
        private List<uint> iList = new List<uint>(); 
        private List<uint> ilList = new List<uint>();
        private List<uint> dList = new List<uint>();
        private List<uint> vffList = new List<uint>();
        private List<uint> affList = new List<uint>();

        /// <summary>
        /// One list per Servo.autoTuneRegisterType value, built in the constructor. It is indexed
        /// by the enum's integer value, so that value must fall in 0..count-1.
        /// </summary>
        private List<List<uint>> MultiGraph = new List<List<uint>>();

        /// <summary>
        /// 0 while idle and 1 while auto-tuning, toggled only by AutoTuneButton_Click; the sweep
        /// button doesn't change it.
        /// </summary>
        int running;

        /// <summary>
        /// The state is 0 (stop), 1 (start) or 2 (sweep); count is nonzero only for a sweep.
        /// </summary>
        public delegate void AutoTuneButtonDelegate(int state, int count);
        public event AutoTuneButtonDelegate AutoTuneButtonPushed;

        public event EventHandler StepResponseButtonPushed;
        public event EventHandler TrajectoryResponseButtonPushed;

        public delegate void OpenLoopTorqueButtonDelegate(int torque);
        public event OpenLoopTorqueButtonDelegate OpenLoopTorqueButtonPushed;

        /// <summary>
        /// The frequencies are the spin-box values times 100, truncated to int.
        /// </summary>
        public delegate void OpenLoopFreqButtonDelegate(int torque, int StartFrequenct, int StopFrequency);
        public event OpenLoopFreqButtonDelegate OpenLoopFreqButtonPushed;

        public event OpenLoopFreqButtonDelegate OpenLoopSweepFreqButtonPushed;

        /// <summary>
        /// Sets titles, fonts, fills and grids on a chart and clears its curves. The X range starts
        /// at 0..1 until data is drawn. The red second Y axis is only switched on when overlayerror
        /// is true; otherwise it is left as it was.
        /// </summary>
        public void InitGraph(ZedGraphControl z, string title, string xname, string yname, bool overlayerror)
        {
            z.GraphPane.CurveList.Clear();

            z.GraphPane.Title.Text = title;
            z.GraphPane.XAxis.Title.Text = xname;
            z.GraphPane.YAxis.Title.Text = yname;
            z.GraphPane.Title.FontSpec.Size = 12;
            z.GraphPane.Title.FontSpec.IsBold = true;
            z.GraphPane.XAxis.Title.FontSpec.Size = 10;
            z.GraphPane.XAxis.Scale.FontSpec.Size = 10;

            z.GraphPane.YAxis.Title.FontSpec.Size = 10;
            z.GraphPane.YAxis.Scale.FontSpec.Size = 10;
            z.GraphPane.YAxis.MajorTic.IsOpposite = false;
            z.GraphPane.YAxis.MinorTic.IsOpposite = false;
            z.GraphPane.YAxis.MajorGrid.IsZeroLine = false;
            z.GraphPane.YAxis.Scale.FontSpec.FontColor = Color.Blue;
            z.GraphPane.YAxis.Title.FontSpec.FontColor = Color.Blue;

            z.GraphPane.YAxis.Scale.Align = AlignP.Inside;
            z.GraphPane.Fill = new Fill(Color.LightGray, Color.DarkGray, 0F);
            z.GraphPane.Chart.Fill = new Fill(Color.White, Color.White, 90F);
            z.GraphPane.XAxis.MajorGrid.IsVisible = false;
            z.GraphPane.YAxis.MajorGrid.IsVisible = false;
            z.GraphPane.XAxis.Scale.Min = 0.0;
            z.GraphPane.XAxis.Scale.Max = 1.0;
            z.GraphPane.Legend.IsVisible = false;
            z.GraphPane.IsFontsScaled = false;
            z.GraphPane.YAxis.MajorGrid.PenWidth = 1;
            z.GraphPane.YAxis.MajorGrid.IsVisible = true;
            z.GraphPane.XAxis.MajorGrid.PenWidth = 1;
            z.GraphPane.XAxis.MajorGrid.IsVisible = true;

            if (overlayerror)
            {
                z.GraphPane.Y2Axis.MajorTic.IsOpposite = false;
                z.GraphPane.Y2Axis.MinorTic.IsOpposite = false;
                z.GraphPane.Y2Axis.MajorGrid.IsZeroLine = false;
                z.GraphPane.Y2Axis.Scale.FontSpec.FontColor = Color.Red;
                z.GraphPane.Y2Axis.Title.FontSpec.FontColor = Color.Red;
                z.GraphPane.Y2Axis.Scale.Align = AlignP.Inside;
                z.GraphPane.Y2Axis.IsVisible = true;
            }

            // AxisChange recomputes the scales and Invalidate repaints; without them the new
            // settings would not show until the next redraw.
            z.AxisChange();
            z.Invalidate();
        }


        public TuningControl()
        {
            InitializeComponent();
            // The fitness chart is fed only by UpdateMultiGraph; the six below are the
            // per-parameter charts in the order ShowGraph uses.
            InitGraph(zedGraphControl1, "Auto Tune Fitness", "trial", "Best Error (Fitness)", false);
            InitGraph(zedGraphControl2, "Proportional Gain", "Kp", "Error", false);
            InitGraph(zedGraphControl3, "Integral Gain", "Ki", "Error", false);
            InitGraph(zedGraphControl4, "Integrator Limit", "Limit", "Error", false);
            InitGraph(zedGraphControl5, "Derivative Gain", "Kd", "Error", false);
            InitGraph(zedGraphControl6, "Velocity Feed Forward", "Vff", "Error", false);
            InitGraph(zedGraphControl7, "Acceleration Feed Forward", "Aff", "Error", false);

            m_InfoTextBox.Text = "";
            // The loop variable is unused; the loop just creates one empty series per enum value
            // so AddErrorPointToGraph can index MultiGraph directly.
            foreach (int i in Enum.GetValues(typeof(Servo.autoTuneRegisterType)))
            {
                MultiGraph.Add(new List<uint>());
            }
        }

        /// <summary>
        /// Draws one blue diamond curve for each register type that has data, named by its enum
        /// name, with X as the sample index within that type. The X maximum starts at 0 and grows
        /// to the longest series' last index: series of 3 and 5 points give a range of 0..4.
        /// Enum.GetNames(...)[i] matches MultiGraph[i] only if the enum values run 0, 1, 2… in
        /// declaration order.
        /// </summary>
        private void UpdateMultiGraph(ZedGraphControl z)
        {
            if (z == null) return;
            if (z.GraphPane == null) return;

            z.GraphPane.CurveList.Clear();

            z.GraphPane.XAxis.Scale.Min = 0.0;
            z.GraphPane.XAxis.Scale.Max = 0.0;

            for (int i = 0; i < MultiGraph.Count; i++)
            {
                if (MultiGraph[i].Count > 0)
                {
                    double[] x = new double[MultiGraph[i].Count];
                    double[] y = new double[MultiGraph[i].Count];

                    for (int j = 0; j < MultiGraph[i].Count; j++)
                    {
                        x[j] = Convert.ToDouble(j);
                        y[j] = Convert.ToDouble(MultiGraph[i][j]);
                    }

                    z.GraphPane.XAxis.Scale.Min = 0.0;
                    if (z.GraphPane.XAxis.Scale.Max < x[x.Length - 1])
                    {
                        z.GraphPane.XAxis.Scale.Max = x[x.Length - 1];
                    }

                    string name = Enum.GetNames(typeof(Servo.autoTuneRegisterType))[i];

                    z.GraphPane.AddCurve(name, x, y, Color.Blue, SymbolType.Diamond);

                }
            }

            z.AxisChange();
            z.Invalidate();

        }

        /// <summary>
        /// Plots dataList against its own index and, when overlayerror is set, adds besterrorList
        /// against its index on the Y2 axis. Both lists grow one entry per call from their own Add
        /// methods, so point n of each comes from the nth call. dataList must hold at least one
        /// entry, because the X maximum reads x[x.Length - 1].
        /// </summary>
        private void UpdateGraph(ZedGraphControl z, List<uint> dataList, bool overlayerror)
        {
            if (z == null) return;
            if (z.GraphPane == null) return;

            z.GraphPane.CurveList.Clear();

            double[] x = new double[dataList.Count];
            double[] y = new double[dataList.Count];

            for (int i = 0; i < dataList.Count; i++)
            {
                x[i] = Convert.ToDouble(i);
                y[i] = Convert.ToDouble(dataList[i]);
            }

            z.GraphPane.XAxis.Scale.Min = 0.0;
            z.GraphPane.XAxis.Scale.Max = x[x.Length - 1];

            z.GraphPane.AddCurve("Data", x, y, Color.Blue, SymbolType.Default);

            if (overlayerror)
            {
                double[] x1 = new double[besterrorList.Count];
                double[] y1 = new double[besterrorList.Count];

                for (int i = 0; i < besterrorList.Count; i++)
                {
                    x1[i] = Convert.ToDouble(i);
                    y1[i] = Convert.ToDouble(besterrorList[i]);
                }

                // IsY2Axis puts the error curve on the right-hand scale, so errors and parameter
                // values of very different sizes don't share one Y range.
                LineItem l = z.GraphPane.AddCurve("Data", x1, y1, Color.Red, SymbolType.Default);
                l.IsY2Axis = true;
            }

            z.AxisChange();
            z.Invalidate();
        }

        /// <summary>
        /// Linear scan for the smallest value. data must hold at least one entry, since data[0] is
        /// read before the loop.
        /// </summary>
        private int Min(List<int> data)
        {
            int min = data[0];
            int entries = data.Count;
            for (int i = 1; i < entries; i++)
            {
                if (data[i] < min)
                {
                    min = data[i];
                }
            }
            return min;
        }

        /// <summary>
        /// Same scan as Min, keeping the largest value; it also needs a non-empty list.
        /// </summary>
        private int Max(List<int> data)
        {
            int max = data[0];
            int entries = data.Count;
            for (int i = 1; i < entries; i++)
            {
                if (data[i] > max)
                {
                    max = data[i];
                }
            }
            return max;
        }


        /// <summary>
        /// Draws a scatter of error (Y) against parameter value (X) with the X range set to the
        /// data's min..max. It expects error and data to have equal counts, as ShowGraph builds
        /// them.
        /// </summary>
        private void UpdateGraphSpecial(ZedGraphControl z, List<int> error, List<int> data)
        {
            if (z.GraphPane == null) return;

            z.GraphPane.CurveList.Clear();

            double[] x = new double[data.Count];
            double[] y = new double[error.Count];
            for (int i = 0; i < error.Count; i++)
            {
                x[i] = Convert.ToDouble(data[i]);
                y[i] = Convert.ToDouble(error[i]);
            }

            z.GraphPane.XAxis.Scale.Min = (double)Min(data);
            z.GraphPane.XAxis.Scale.Max = (double)Max(data);

            z.GraphPane.AddCurve("Data", x, y, Color.Blue, SymbolType.Circle);

            z.AxisChange();
            z.Invalidate();
        }

        /// <summary>
        /// Bubble sort of x in ascending order that swaps y in step, so each (x, y) pair stays
        /// together. Example: x=[3,1,2], y=[30,10,20]; the first pass swaps twice to give [1,2,3]
        /// and [10,20,30], and the second pass finds no swap and stops. Because the test is strict
        /// &gt;, equal x values keep their original order. y must be at least as long as x.
        /// </summary>
        public void DoubleListSort(List<int> x, List<int> y)
        {
            bool done = false;
            int count = x.Count;

            while (!done)
            {
                done = true;
                for (int i = 0; i < count - 1; i++)
                {
                    if (x[i] > x[i + 1])
                    {
                        done = false;
                        int tmp = x[i];
                        x[i] = x[i + 1];
                        x[i + 1] = tmp;

                        tmp = y[i];
                        y[i] = y[i + 1];
                        y[i + 1] = tmp;
                    }
                }
            }

        }

        /// <summary>
        /// which picks the TuneData field and target chart: 0 Kp→chart 2, 1 Ki→3, 2 Kil→4, 3 Kd→5,
        /// 4 Vff→6, 5 Aff→7. Errors and parameter values are collected in pairs, then sorted by
        /// parameter so the curve runs left to right.
        /// </summary>
        public void ShowGraph(List<TuneData> list, int which)
        {
            List<int> error = new List<int>();
            List<int> data = new List<int>();

            foreach (TuneData tn in list)
            {
                error.Add(tn.Error);

                switch (which)
                {
                    case 0:
                        data.Add((int)tn.Kp);
                        break;
                    case 1:
                        data.Add((int)tn.Ki);
                        break;
                    case 2:
                        data.Add((int)tn.Kil);
                        break;
                    case 3:
                        data.Add((int)tn.Kd);
                        break;
                    case 4:
                        data.Add((int)tn.Vff);
                        break;
                    case 5:
                        data.Add((int)tn.Aff);
                        break;
                }
            }

            DoubleListSort(data, error);

            switch (which)
            {
                case 0:
                    UpdateGraphSpecial(zedGraphControl2, error, data);
                    break;
                case 1:
                    UpdateGraphSpecial(zedGraphControl3, error, data);
                    break;
                case 2:
                    UpdateGraphSpecial(zedGraphControl4, error, data);
                    break;
                case 3:
                    UpdateGraphSpecial(zedGraphControl5, error, data);
                    break;
                case 4:
                    UpdateGraphSpecial(zedGraphControl6, error, data);
                    break;
                case 5:
                    UpdateGraphSpecial(zedGraphControl7, error, data);
                    break;
            }
        }

        /// <summary>
        /// Redraws all six parameter charts from TuningData. Each ShowGraph call builds its own
        /// lists, so TuningData itself is not reordered.
        /// </summary>
        public void UpdateGraphs()
        {
            ShowGraph(TuningData, 0);
            ShowGraph(TuningData, 1);
            ShowGraph(TuningData, 2);
            ShowGraph(TuningData, 3);
            ShowGraph(TuningData, 4);
            ShowGraph(TuningData, 5);
        }




        /// <summary>
        /// The same error goes into two places: its register type's series on the fitness chart and
        /// the shared list that is overlaid on every parameter chart. Only the fitness chart is
        /// redrawn here; the overlays update at the next Add…PointToGraph call.
        /// </summary>
        public void AddErrorPointToGraph(uint besterror, Servo.autoTuneRegisterType lastvar)
        {
            MultiGraph[(int)lastvar].Add(besterror);
            besterrorList.Add(besterror);
            UpdateMultiGraph(zedGraphControl1);
        }

        /// <summary>
        /// This and the five methods below share one pattern: append, then redraw that parameter's
        /// chart with the error overlay.
        /// </summary>
        public void AddPPointToGraph(uint val)
        {
            pList.Add(val);
            UpdateGraph(zedGraphControl2, pList, true);
        }

        public void AddIPointToGraph(uint val)
        {
            iList.Add(val);
            UpdateGraph(zedGraphControl3, iList, true);
        }

        public void AddILPointToGraph(uint val)
        {
            ilList.Add(val);
            UpdateGraph(zedGraphControl4, ilList, true);
        }

        public void AddDPointToGraph(uint val)
        {
            dList.Add(val);
            UpdateGraph(zedGraphControl5, dList, true);
        }

        public void AddVFFPointToGraph(uint val)
        {
            vffList.Add(val);
            UpdateGraph(zedGraphControl6, vffList, true);
        }

        public void AddAFFPointToGraph(uint val)
        {
            affList.Add(val);
            UpdateGraph(zedGraphControl7, affList, true);
        }

        /// <summary>
        /// These properties hand out the designer-created trackbars so the owner can set their
        /// ranges and read or write their values; they all start with Min, Max and Value of 0.
        /// </summary>
        public PELVEBEX_TrackBar KpBar { get { return kpTrackBar; } }

        public PELVEBEX_TrackBar KiBar { get { return kiTrackBar; } }

        public PELVEBEX_TrackBar KilBar { get { return ilTrackBar; } }

        public PELVEBEX_TrackBar KdBar { get { return kdTrackBar; } }

        public PELVEBEX_TrackBar VffBar { get { return vffTrackBar; } }

        public PELVEBEX_TrackBar AffBar { get { return affTrackBar; } }

        public PELVEBEX_TrackBar DffBar { get { return dffTrackBar; } }

        public PELVEBEX_TrackBar DualKpBar { get { return dualKpTrackBar; } }

        public PELVEBEX_TrackBar DualKiBar { get { return dualKiTrackBar; } }

        public PELVEBEX_TrackBar DualKdBar { get { return dualKdTrackBar; } }

        public PELVEBEX_TrackBar DualKilBar { get { return dualItegratorLimitTrackBar; } }

        public PELVEBEX_TrackBar ObsAlphaBar { get { return obsAlphaTrackBar; } }
        public PELVEBEX_TrackBar ObsBetaBar { get { return obsBetaTrackBar; } }

        public PELVEBEX_TrackBar CurrKiBar { get { return currKiTrackBar; } }
        public PELVEBEX_TrackBar CurrKpBar { get { return currKpTrackBar; } }
        public PELVEBEX_TrackBar CurrIlBar { get { return currIlTrackBar; } }
        public PELVEBEX_TrackBar CurrKdBar { get { return currKdTrackBar; } }


        /// <summary>
        /// With no subscriber, the click does nothing and the button keeps its look. Otherwise the
        /// button flips between start and stop, and the new running state (1 or 0) is passed with a
        /// count of 0.
        /// </summary>
        private void AutoTuneButton_Click(object sender, EventArgs e)
        {
            if (AutoTuneButtonPushed == null) return;

            if (running == 0)
            {
                AutoTuneButton.Text = "STOP AUTOTUNE";
                AutoTuneButton.BackColor = Color.Red;
                running = 1;
            }
            else
            {
                AutoTuneButton.Text = "START AUTOTUNE";
                AutoTuneButton.BackColor = SystemColors.Control;
                running = 0;
            }

            AutoTuneButtonPushed(running, 0);

        }

        private void ClearGraph(ZedGraphControl z)
        {
            z.GraphPane.CurveList.Clear();
            z.AxisChange();
            z.Invalidate();
        }

        /// <summary>
        /// Empties TuningData, the error list, every per-parameter list and every MultiGraph series
        /// (keeping the series themselves, so enum indexing still works), then blanks all seven
        /// charts.
        /// </summary>
        private void ClearGraphButton_Click(object sender, EventArgs e)
        {
            TuningData.Clear();

            besterrorList.Clear();
            pList.Clear();
            iList.Clear();
            ilList.Clear();
            dList.Clear();
            vffList.Clear();
            affList.Clear();

            for (int j = 0; j < MultiGraph.Count; j++)
            {
                MultiGraph[j].Clear();
            }
            ClearGraph(zedGraphControl1);
            ClearGraph(zedGraphControl2);
            ClearGraph(zedGraphControl3);
            ClearGraph(zedGraphControl4);
            ClearGraph(zedGraphControl5);
            ClearGraph(zedGraphControl6);
            ClearGraph(zedGraphControl7);
        }

        private void StepResponseButton_Click(object sender, EventArgs e)
        {
            if (StepResponseButtonPushed != null)
            {
                StepResponseButtonPushed(this, null);
            }
        }

        private void TrajectoryResponse_Click(object sender, EventArgs e)
        {
            if (TrajectoryResponseButtonPushed != null)
            {
                TrajectoryResponseButtonPushed(this, null);
            }
        }

        private void tabPage1_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Adding zedGraphControl1 to tabPage2's controls moves it there from tabPage1, because a
        /// WinForms control has only one parent.
        /// </summary>
        private void tabPage2_Click(object sender, EventArgs e)
        {
            tabPage2.Controls.Add(zedGraphControl1);
        }

        /// <summary>
        /// Clears all data first so the sweep's points start at index 0, then signals state 2 with
        /// the chosen count (1..255 from the spin box).
        /// </summary>
        private void m_SweepButton_Click(object sender, EventArgs e)
        {
            int count = (int)m_SweepCountNumericUpDown.Value;
            ClearGraphButton_Click(this, null);
            AutoTuneButtonPushed(2, count);
        }

        private void kpTrackBar_Load(object sender, EventArgs e)
        {

        }


        private void m_SweepCountNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            int count = (int)m_SweepCountNumericUpDown.Value;
        }

        /// <summary>
        /// Frequencies are scaled by 100 and truncated: a start of 1.5 and a stop of 100 are sent
        /// as 150 and 10000. Torque is sent as the whole-number spin-box value.
        /// </summary>
        private void m_OpenLoopFreqButton_Click(object sender, EventArgs e)
        {
            if (OpenLoopFreqButtonPushed != null)
            {
                OpenLoopFreqButtonPushed((int)m_TorqueFreqNumericUpDown.Value, (int)((double)m_StartFreqNumericUpDown.Value * 100.0), (int)((double)m_StopFreqNumericUpDown.Value * 100.0));
            }
        }

        private void m_OpenLoopStepButton_Click_1(object sender, EventArgs e)
        {
            if (OpenLoopTorqueButtonPushed != null)
            {
                OpenLoopTorqueButtonPushed((int)m_TorqueFreqNumericUpDown.Value);
            }
        }

        public delegate void LabelUpdateEventhandler(string str);

        /// <summary>
        /// When called off the UI thread, BeginInvoke queues the same call on the UI thread and
        /// returns at once. On the UI thread, text containing BESTVAL or TESTVAL replaces that
        /// line; any other text replaces the error line. The box turns green only when the error
        /// line is null or empty, and an error stays shown until a later non-BEST/TEST message
        /// replaces it, an empty one included. Null fields add nothing to the joined text.
        /// </summary>
        public void Message(string str)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new LabelUpdateEventhandler(Message), new object[] { str });
            }
            else
            {
                if (str.Contains("BESTVAL"))
                {
                    BestVal = str;
                }
                else if (str.Contains("TESTVAL"))
                {
                    TestVal = str;
                }
                else
                {
                    ErrorStr = str;
                }

                if (string.IsNullOrEmpty(ErrorStr))
                {
                    m_InfoTextBox.BackColor = System.Drawing.Color.Green;
                }
                else
                {
                    m_InfoTextBox.BackColor = System.Drawing.Color.LightCoral;
                }
                m_InfoTextBox.Text = BestVal + "\r\n" + TestVal + "\r\n" + ErrorStr;

            }
        }

        /// <summary>
        /// These three strings hold the latest best-value, test-value and error lines that Message
        /// shows.
        /// </summary>
        private string BestVal;
        private string TestVal;
        private string ErrorStr;
        private IContainer components;
        private Panel panel1;
        private PELVEBEX_TrackBar kpTrackBar;
        private ZedGraphControl zedGraphControl1;
        private PELVEBEX_TrackBar vffTrackBar;
        private PELVEBEX_TrackBar kdTrackBar;
        private PELVEBEX_TrackBar ilTrackBar;
        private PELVEBEX_TrackBar kiTrackBar;
        private Button AutoTuneButton;
        private Button ClearGraphButton;
        private Button StepResponseButton;
        private Button TrajectoryResponse;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private ZedGraphControl zedGraphControl2;
        private TabPage tabPage3;
        private ZedGraphControl zedGraphControl3;
        private TabPage tabPage4;
        private ZedGraphControl zedGraphControl4;
        private TabPage tabPage5;
        private ZedGraphControl zedGraphControl5;
        private TabPage tabPage6;
        private ZedGraphControl zedGraphControl6;
        private PELVEBEX_TrackBar affTrackBar;
        private TabPage tabPage7;
        private ZedGraphControl zedGraphControl7;
        private Button m_SweepButton;
        private Label label2;
        private NumericUpDown m_SweepCountNumericUpDown;
        private PELVEBEX_TrackBar obsBetaTrackBar;
        private PELVEBEX_TrackBar obsAlphaTrackBar;
        private PELVEBEX_TrackBar dualKiTrackBar;
        private PELVEBEX_TrackBar dualKpTrackBar;
        private PELVEBEX_TrackBar dualKdTrackBar;
        private PELVEBEX_TrackBar dualItegratorLimitTrackBar;
        private Button m_SweepFreqButton;
        private Label label1;
        private NumericUpDown m_TorqueFreqNumericUpDown;
        private Label label3;
        private NumericUpDown m_StopFreqNumericUpDown;
        private Button m_OpenLoopStepButton;
        private PELVEBEX_TrackBar currIlTrackBar;
        private PELVEBEX_TrackBar currKiTrackBar;
        private PELVEBEX_TrackBar currKpTrackBar;
        private Label m_InfoTextBox;
        private PELVEBEX_TrackBar currKdTrackBar;
        private PELVEBEX_TrackBar dffTrackBar;
        private NumericUpDown m_StartFreqNumericUpDown;
        private Label label4;
        private Button button1;

        /// <summary>
        /// Same scaling as the Open Loop Freq button but raises OpenLoopSweepFreqButtonPushed.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (OpenLoopSweepFreqButtonPushed != null)
            {
                OpenLoopSweepFreqButtonPushed((int)m_TorqueFreqNumericUpDown.Value, (int)((double)m_StartFreqNumericUpDown.Value * 100.0), (int)((double)m_StopFreqNumericUpDown.Value * 100.0));
            }
        }

        /// <summary>
        /// Disposes the designer's component container before the base control's own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: it creates and places every child control and wires the click handlers,
        /// with layout suspended until the end. Left-side trackbars anchor bottom-right and
        /// right-side ones top-right. The frequency spin boxes allow two decimals, which the *100
        /// scaling in the click handlers turns into whole numbers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panel1 = new System.Windows.Forms.Panel();
            this.currKdTrackBar = new PELVEBEX_TrackBar();
            this.dffTrackBar = new PELVEBEX_TrackBar();
            this.m_InfoTextBox = new System.Windows.Forms.Label();
            this.currIlTrackBar = new PELVEBEX_TrackBar();
            this.currKiTrackBar = new PELVEBEX_TrackBar();
            this.currKpTrackBar = new PELVEBEX_TrackBar();
            this.m_OpenLoopStepButton = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.m_StopFreqNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.m_SweepFreqButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.m_TorqueFreqNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.dualKdTrackBar = new PELVEBEX_TrackBar();
            this.dualItegratorLimitTrackBar = new PELVEBEX_TrackBar();
            this.obsBetaTrackBar = new PELVEBEX_TrackBar();
            this.obsAlphaTrackBar = new PELVEBEX_TrackBar();
            this.dualKiTrackBar = new PELVEBEX_TrackBar();
            this.dualKpTrackBar = new PELVEBEX_TrackBar();
            this.label2 = new System.Windows.Forms.Label();
            this.m_SweepCountNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.m_SweepButton = new System.Windows.Forms.Button();
            this.affTrackBar = new PELVEBEX_TrackBar();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.zedGraphControl1 = new ZedGraph.ZedGraphControl();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.zedGraphControl2 = new ZedGraph.ZedGraphControl();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.zedGraphControl3 = new ZedGraph.ZedGraphControl();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.zedGraphControl4 = new ZedGraph.ZedGraphControl();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.zedGraphControl5 = new ZedGraph.ZedGraphControl();
            this.tabPage6 = new System.Windows.Forms.TabPage();
            this.zedGraphControl6 = new ZedGraph.ZedGraphControl();
            this.tabPage7 = new System.Windows.Forms.TabPage();
            this.zedGraphControl7 = new ZedGraph.ZedGraphControl();
            this.StepResponseButton = new System.Windows.Forms.Button();
            this.TrajectoryResponse = new System.Windows.Forms.Button();
            this.ClearGraphButton = new System.Windows.Forms.Button();
            this.AutoTuneButton = new System.Windows.Forms.Button();
            this.vffTrackBar = new PELVEBEX_TrackBar();
            this.kdTrackBar = new PELVEBEX_TrackBar();
            this.ilTrackBar = new PELVEBEX_TrackBar();
            this.kiTrackBar = new PELVEBEX_TrackBar();
            this.kpTrackBar = new PELVEBEX_TrackBar();
            this.m_StartFreqNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_StopFreqNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_TorqueFreqNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_SweepCountNumericUpDown)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.tabPage5.SuspendLayout();
            this.tabPage6.SuspendLayout();
            this.tabPage7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_StartFreqNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.button1);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.m_StartFreqNumericUpDown);
            this.panel1.Controls.Add(this.currKdTrackBar);
            this.panel1.Controls.Add(this.dffTrackBar);
            this.panel1.Controls.Add(this.m_InfoTextBox);
            this.panel1.Controls.Add(this.currIlTrackBar);
            this.panel1.Controls.Add(this.currKiTrackBar);
            this.panel1.Controls.Add(this.currKpTrackBar);
            this.panel1.Controls.Add(this.m_OpenLoopStepButton);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.m_StopFreqNumericUpDown);
            this.panel1.Controls.Add(this.m_SweepFreqButton);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.m_TorqueFreqNumericUpDown);
            this.panel1.Controls.Add(this.dualKdTrackBar);
            this.panel1.Controls.Add(this.dualItegratorLimitTrackBar);
            this.panel1.Controls.Add(this.obsBetaTrackBar);
            this.panel1.Controls.Add(this.obsAlphaTrackBar);
            this.panel1.Controls.Add(this.dualKiTrackBar);
            this.panel1.Controls.Add(this.dualKpTrackBar);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.m_SweepCountNumericUpDown);
            this.panel1.Controls.Add(this.m_SweepButton);
            this.panel1.Controls.Add(this.affTrackBar);
            this.panel1.Controls.Add(this.tabControl1);
            this.panel1.Controls.Add(this.StepResponseButton);
            this.panel1.Controls.Add(this.TrajectoryResponse);
            this.panel1.Controls.Add(this.ClearGraphButton);
            this.panel1.Controls.Add(this.AutoTuneButton);
            this.panel1.Controls.Add(this.vffTrackBar);
            this.panel1.Controls.Add(this.kdTrackBar);
            this.panel1.Controls.Add(this.ilTrackBar);
            this.panel1.Controls.Add(this.kiTrackBar);
            this.panel1.Controls.Add(this.kpTrackBar);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(902, 707);
            this.panel1.TabIndex = 0;
            // 
            // currKdTrackBar
            // 
            this.currKdTrackBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.currKdTrackBar.BackColor = System.Drawing.SystemColors.ControlDark;
            this.currKdTrackBar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.currKdTrackBar.EnableCheckBox = false;
            this.currKdTrackBar.Location = new System.Drawing.Point(44, 655);
            this.currKdTrackBar.Max = 0;
            this.currKdTrackBar.Min = 0;
            this.currKdTrackBar.MinimumSize = new System.Drawing.Size(150, 45);
            this.currKdTrackBar.Name = "currKdTrackBar";
            this.currKdTrackBar.Size = new System.Drawing.Size(419, 45);
            this.currKdTrackBar.TabIndex = 49;
            this.currKdTrackBar.Title = "Torque Kd";
            this.currKdTrackBar.Value = 0;
            // 
            // dffTrackBar
            // 
            this.dffTrackBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.dffTrackBar.BackColor = System.Drawing.SystemColors.ControlDark;
            this.dffTrackBar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.dffTrackBar.EnableCheckBox = false;
            this.dffTrackBar.Location = new System.Drawing.Point(44, 451);
            this.dffTrackBar.Max = 0;
            this.dffTrackBar.Min = 0;
            this.dffTrackBar.MinimumSize = new System.Drawing.Size(150, 45);
            this.dffTrackBar.Name = "dffTrackBar";
            this.dffTrackBar.Size = new System.Drawing.Size(419, 45);
            this.dffTrackBar.TabIndex = 27;
            this.dffTrackBar.Title = "DFF";
            this.dffTrackBar.Value = 0;
            // 
            // m_InfoTextBox
            // 
            this.m_InfoTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.m_InfoTextBox.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.m_InfoTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_InfoTextBox.Location = new System.Drawing.Point(7, 3);
            this.m_InfoTextBox.Name = "m_InfoTextBox";
            this.m_InfoTextBox.Size = new System.Drawing.Size(456, 70);
            this.m_InfoTextBox.TabIndex = 48;
            // 
            // currIlTrackBar
            // 
            this.currIlTrackBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.currIlTrackBar.BackColor = System.Drawing.SystemColors.ControlDark;
            this.currIlTrackBar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.currIlTrackBar.EnableCheckBox = false;
            this.currIlTrackBar.Location = new System.Drawing.Point(44, 604);
            this.currIlTrackBar.Max = 0;
            this.currIlTrackBar.Min = 0;
            this.currIlTrackBar.MinimumSize = new System.Drawing.Size(150, 45);
            this.currIlTrackBar.Name = "currIlTrackBar";
            this.currIlTrackBar.Size = new System.Drawing.Size(419, 45);
            this.currIlTrackBar.TabIndex = 47;
            this.currIlTrackBar.Title = "Torque IL";
            this.currIlTrackBar.Value = 0;
            // 
            // currKiTrackBar
            // 
            this.currKiTrackBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.currKiTrackBar.BackColor = System.Drawing.SystemColors.ControlDark;
            this.currKiTrackBar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.currKiTrackBar.EnableCheckBox = false;
            this.currKiTrackBar.Location = new System.Drawing.Point(44, 553);
            this.currKiTrackBar.Max = 0;
            this.currKiTrackBar.Min = 0;
            this.currKiTrackBar.MinimumSize = new System.Drawing.Size(150, 45);
            this.currKiTrackBar.Name = "currKiTrackBar";
            this.currKiTrackBar.Size = new System.Drawing.Size(419, 45);
            this.currKiTrackBar.TabIndex = 46;
            this.currKiTrackBar.Title = "Torque Ki";
            this.currKiTrackBar.Value = 0;
            // 
            // currKpTrackBar
            // 
            this.currKpTrackBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.currKpTrackBar.BackColor = System.Drawing.SystemColors.ControlDark;
            this.currKpTrackBar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.currKpTrackBar.EnableCheckBox = false;
            this.currKpTrackBar.Location = new System.Drawing.Point(44, 502);
            this.currKpTrackBar.Max = 0;
            this.currKpTrackBar.Min = 0;
            this.currKpTrackBar.MinimumSize = new System.Drawing.Size(150, 45);
            this.currKpTrackBar.Name = "currKpTrackBar";
            this.currKpTrackBar.Size = new System.Drawing.Size(419, 45);
            this.currKpTrackBar.TabIndex = 45;
            this.currKpTrackBar.Title = "Torque Kp";
            this.currKpTrackBar.Value = 0;
            // 
            // m_OpenLoopStepButton
            // 
            this.m_OpenLoopStepButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_OpenLoopStepButton.Location = new System.Drawing.Point(469, 656);
            this.m_OpenLoopStepButton.Name = "m_OpenLoopStepButton";
            this.m_OpenLoopStepButton.Size = new System.Drawing.Size(94, 44);
            this.m_OpenLoopStepButton.TabIndex = 44;
            this.m_OpenLoopStepButton.Text = "Open Loop Step";
            this.m_OpenLoopStepButton.UseVisualStyleBackColor = true;
            this.m_OpenLoopStepButton.Click += new System.EventHandler(this.m_OpenLoopStepButton_Click_1);
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(679, 682);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 13);
            this.label3.TabIndex = 43;
            this.label3.Text = "Stop Freq";
            // 
            // m_StopFreqNumericUpDown
            // 
            this.m_StopFreqNumericUpDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_StopFreqNumericUpDown.DecimalPlaces = 2;
            this.m_StopFreqNumericUpDown.Location = new System.Drawing.Point(736, 680);
            this.m_StopFreqNumericUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.m_StopFreqNumericUpDown.Minimum = new decimal(new int[] {
            25,
            0,
            0,
            131072});
            this.m_StopFreqNumericUpDown.Name = "m_StopFreqNumericUpDown";
            this.m_StopFreqNumericUpDown.Size = new System.Drawing.Size(60, 20);
            this.m_StopFreqNumericUpDown.TabIndex = 42;
            this.m_StopFreqNumericUpDown.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // m_SweepFreqButton
            // 
            this.m_SweepFreqButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_SweepFreqButton.Location = new System.Drawing.Point(802, 654);
            this.m_SweepFreqButton.Name = "m_SweepFreqButton";
            this.m_SweepFreqButton.Size = new System.Drawing.Size(94, 20);
            this.m_SweepFreqButton.TabIndex = 41;
            this.m_SweepFreqButton.Text = "Open Loop Freq";
            this.m_SweepFreqButton.UseVisualStyleBackColor = true;
            this.m_SweepFreqButton.Click += new System.EventHandler(this.m_OpenLoopFreqButton_Click);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(569, 677);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 13);
            this.label1.TabIndex = 39;
            this.label1.Text = "Torque";
            // 
            // m_TorqueFreqNumericUpDown
            // 
            this.m_TorqueFreqNumericUpDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_TorqueFreqNumericUpDown.Location = new System.Drawing.Point(625, 670);
            this.m_TorqueFreqNumericUpDown.Maximum = new decimal(new int[] {
            5000,
            0,
            0,
            0});
            this.m_TorqueFreqNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_TorqueFreqNumericUpDown.Name = "m_TorqueFreqNumericUpDown";
            this.m_TorqueFreqNumericUpDown.Size = new System.Drawing.Size(51, 20);
            this.m_TorqueFreqNumericUpDown.TabIndex = 38;
            this.m_TorqueFreqNumericUpDown.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // dualKdTrackBar
            // 
            this.dualKdTrackBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.dualKdTrackBar.BackColor = System.Drawing.SystemColors.ControlDark;
            this.dualKdTrackBar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.dualKdTrackBar.EnableCheckBox = false;
            this.dualKdTrackBar.Location = new System.Drawing.Point(469, 435);
            this.dualKdTrackBar.Max = 0;
            this.dualKdTrackBar.Min = 0;
            this.dualKdTrackBar.MinimumSize = new System.Drawing.Size(150, 45);
            this.dualKdTrackBar.Name = "dualKdTrackBar";
            this.dualKdTrackBar.Size = new System.Drawing.Size(419, 45);
            this.dualKdTrackBar.TabIndex = 37;
            this.dualKdTrackBar.Title = "Dual Kd";
            this.dualKdTrackBar.Value = 0;
            // 
            // dualItegratorLimitTrackBar
            // 
            this.dualItegratorLimitTrackBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.dualItegratorLimitTrackBar.BackColor = System.Drawing.SystemColors.ControlDark;
            this.dualItegratorLimitTrackBar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.dualItegratorLimitTrackBar.EnableCheckBox = false;
            this.dualItegratorLimitTrackBar.Location = new System.Drawing.Point(469, 387);
            this.dualItegratorLimitTrackBar.Max = 0;
            this.dualItegratorLimitTrackBar.Min = 0;
            this.dualItegratorLimitTrackBar.MinimumSize = new System.Drawing.Size(150, 45);
            this.dualItegratorLimitTrackBar.Name = "dualItegratorLimitTrackBar";
            this.dualItegratorLimitTrackBar.Size = new System.Drawing.Size(419, 45);
            this.dualItegratorLimitTrackBar.TabIndex = 36;
            this.dualItegratorLimitTrackBar.Title = "Dual IL";
            this.dualItegratorLimitTrackBar.Value = 0;
            // 
            // obsBetaTrackBar
            // 
            this.obsBetaTrackBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.obsBetaTrackBar.BackColor = System.Drawing.SystemColors.ControlDark;
            this.obsBetaTrackBar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.obsBetaTrackBar.EnableCheckBox = false;
            this.obsBetaTrackBar.Location = new System.Drawing.Point(469, 531);
            this.obsBetaTrackBar.Max = 0;
            this.obsBetaTrackBar.Min = 0;
            this.obsBetaTrackBar.MinimumSize = new System.Drawing.Size(150, 45);
            this.obsBetaTrackBar.Name = "obsBetaTrackBar";
            this.obsBetaTrackBar.Size = new System.Drawing.Size(419, 45);
            this.obsBetaTrackBar.TabIndex = 35;
            this.obsBetaTrackBar.Title = "Obs Beta";
            this.obsBetaTrackBar.Value = 0;
            // 
            // obsAlphaTrackBar
            // 
            this.obsAlphaTrackBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.obsAlphaTrackBar.BackColor = System.Drawing.SystemColors.ControlDark;
            this.obsAlphaTrackBar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.obsAlphaTrackBar.EnableCheckBox = false;
            this.obsAlphaTrackBar.Location = new System.Drawing.Point(469, 483);
            this.obsAlphaTrackBar.Max = 0;
            this.obsAlphaTrackBar.Min = 0;
            this.obsAlphaTrackBar.MinimumSize = new System.Drawing.Size(150, 45);
            this.obsAlphaTrackBar.Name = "obsAlphaTrackBar";
            this.obsAlphaTrackBar.Size = new System.Drawing.Size(419, 45);
            this.obsAlphaTrackBar.TabIndex = 34;
            this.obsAlphaTrackBar.Title = "Obs Alpha";
            this.obsAlphaTrackBar.Value = 0;
            // 
            // dualKiTrackBar
            // 
            this.dualKiTrackBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.dualKiTrackBar.BackColor = System.Drawing.SystemColors.ControlDark;
            this.dualKiTrackBar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.dualKiTrackBar.EnableCheckBox = false;
            this.dualKiTrackBar.Location = new System.Drawing.Point(469, 339);
            this.dualKiTrackBar.Max = 0;
            this.dualKiTrackBar.Min = 0;
            this.dualKiTrackBar.MinimumSize = new System.Drawing.Size(150, 45);
            this.dualKiTrackBar.Name = "dualKiTrackBar";
            this.dualKiTrackBar.Size = new System.Drawing.Size(419, 45);
            this.dualKiTrackBar.TabIndex = 33;
            this.dualKiTrackBar.Title = "Dual Ki";
            this.dualKiTrackBar.Value = 0;
            // 
            // dualKpTrackBar
            // 
            this.dualKpTrackBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.dualKpTrackBar.BackColor = System.Drawing.SystemColors.ControlDark;
            this.dualKpTrackBar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.dualKpTrackBar.EnableCheckBox = false;
            this.dualKpTrackBar.Location = new System.Drawing.Point(469, 291);
            this.dualKpTrackBar.Max = 0;
            this.dualKpTrackBar.Min = 0;
            this.dualKpTrackBar.MinimumSize = new System.Drawing.Size(150, 45);
            this.dualKpTrackBar.Name = "dualKpTrackBar";
            this.dualKpTrackBar.Size = new System.Drawing.Size(419, 45);
            this.dualKpTrackBar.TabIndex = 32;
            this.dualKpTrackBar.Title = "Dual Kp";
            this.dualKpTrackBar.Value = 0;
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(605, 582);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(71, 13);
            this.label2.TabIndex = 31;
            this.label2.Text = "Sweep Count";
            // 
            // m_SweepCountNumericUpDown
            // 
            this.m_SweepCountNumericUpDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_SweepCountNumericUpDown.Location = new System.Drawing.Point(682, 580);
            this.m_SweepCountNumericUpDown.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.m_SweepCountNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_SweepCountNumericUpDown.Name = "m_SweepCountNumericUpDown";
            this.m_SweepCountNumericUpDown.Size = new System.Drawing.Size(120, 20);
            this.m_SweepCountNumericUpDown.TabIndex = 29;
            this.m_SweepCountNumericUpDown.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.m_SweepCountNumericUpDown.ValueChanged += new System.EventHandler(this.m_SweepCountNumericUpDown_ValueChanged);
            // 
            // m_SweepButton
            // 
            this.m_SweepButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_SweepButton.Location = new System.Drawing.Point(808, 578);
            this.m_SweepButton.Name = "m_SweepButton";
            this.m_SweepButton.Size = new System.Drawing.Size(80, 20);
            this.m_SweepButton.TabIndex = 27;
            this.m_SweepButton.Text = "Sweep";
            this.m_SweepButton.UseVisualStyleBackColor = true;
            this.m_SweepButton.Click += new System.EventHandler(this.m_SweepButton_Click);
            // 
            // affTrackBar
            // 
            this.affTrackBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.affTrackBar.BackColor = System.Drawing.SystemColors.ControlDark;
            this.affTrackBar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.affTrackBar.EnableCheckBox = false;
            this.affTrackBar.Location = new System.Drawing.Point(469, 243);
            this.affTrackBar.Max = 0;
            this.affTrackBar.Min = 0;
            this.affTrackBar.MinimumSize = new System.Drawing.Size(150, 45);
            this.affTrackBar.Name = "affTrackBar";
            this.affTrackBar.Size = new System.Drawing.Size(419, 45);
            this.affTrackBar.TabIndex = 26;
            this.affTrackBar.Title = "AFF";
            this.affTrackBar.Value = 0;
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Controls.Add(this.tabPage4);
            this.tabControl1.Controls.Add(this.tabPage5);
            this.tabControl1.Controls.Add(this.tabPage6);
            this.tabControl1.Controls.Add(this.tabPage7);
            this.tabControl1.Location = new System.Drawing.Point(3, 76);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(460, 369);
            this.tabControl1.TabIndex = 25;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.zedGraphControl1);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(452, 343);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Fitness";
            this.tabPage1.UseVisualStyleBackColor = true;
            this.tabPage1.Click += new System.EventHandler(this.tabPage1_Click);
            // 
            // zedGraphControl1
            // 
            this.zedGraphControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zedGraphControl1.Location = new System.Drawing.Point(3, 3);
            this.zedGraphControl1.Name = "zedGraphControl1";
            this.zedGraphControl1.ScrollGrace = 0D;
            this.zedGraphControl1.ScrollMaxX = 0D;
            this.zedGraphControl1.ScrollMaxY = 0D;
            this.zedGraphControl1.ScrollMaxY2 = 0D;
            this.zedGraphControl1.ScrollMinX = 0D;
            this.zedGraphControl1.ScrollMinY = 0D;
            this.zedGraphControl1.ScrollMinY2 = 0D;
            this.zedGraphControl1.Size = new System.Drawing.Size(446, 337);
            this.zedGraphControl1.TabIndex = 20;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.zedGraphControl2);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(452, 297);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Kp";
            this.tabPage2.UseVisualStyleBackColor = true;
            this.tabPage2.Click += new System.EventHandler(this.tabPage2_Click);
            // 
            // zedGraphControl2
            // 
            this.zedGraphControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zedGraphControl2.Location = new System.Drawing.Point(3, 3);
            this.zedGraphControl2.Name = "zedGraphControl2";
            this.zedGraphControl2.ScrollGrace = 0D;
            this.zedGraphControl2.ScrollMaxX = 0D;
            this.zedGraphControl2.ScrollMaxY = 0D;
            this.zedGraphControl2.ScrollMaxY2 = 0D;
            this.zedGraphControl2.ScrollMinX = 0D;
            this.zedGraphControl2.ScrollMinY = 0D;
            this.zedGraphControl2.ScrollMinY2 = 0D;
            this.zedGraphControl2.Size = new System.Drawing.Size(446, 291);
            this.zedGraphControl2.TabIndex = 0;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.zedGraphControl3);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new System.Drawing.Size(452, 297);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "Ki";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // zedGraphControl3
            // 
            this.zedGraphControl3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zedGraphControl3.Location = new System.Drawing.Point(0, 0);
            this.zedGraphControl3.Name = "zedGraphControl3";
            this.zedGraphControl3.ScrollGrace = 0D;
            this.zedGraphControl3.ScrollMaxX = 0D;
            this.zedGraphControl3.ScrollMaxY = 0D;
            this.zedGraphControl3.ScrollMaxY2 = 0D;
            this.zedGraphControl3.ScrollMinX = 0D;
            this.zedGraphControl3.ScrollMinY = 0D;
            this.zedGraphControl3.ScrollMinY2 = 0D;
            this.zedGraphControl3.Size = new System.Drawing.Size(452, 297);
            this.zedGraphControl3.TabIndex = 0;
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.zedGraphControl4);
            this.tabPage4.Location = new System.Drawing.Point(4, 22);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Size = new System.Drawing.Size(452, 297);
            this.tabPage4.TabIndex = 3;
            this.tabPage4.Text = "Integrator Limit";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // zedGraphControl4
            // 
            this.zedGraphControl4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zedGraphControl4.Location = new System.Drawing.Point(0, 0);
            this.zedGraphControl4.Name = "zedGraphControl4";
            this.zedGraphControl4.ScrollGrace = 0D;
            this.zedGraphControl4.ScrollMaxX = 0D;
            this.zedGraphControl4.ScrollMaxY = 0D;
            this.zedGraphControl4.ScrollMaxY2 = 0D;
            this.zedGraphControl4.ScrollMinX = 0D;
            this.zedGraphControl4.ScrollMinY = 0D;
            this.zedGraphControl4.ScrollMinY2 = 0D;
            this.zedGraphControl4.Size = new System.Drawing.Size(452, 297);
            this.zedGraphControl4.TabIndex = 0;
            // 
            // tabPage5
            // 
            this.tabPage5.Controls.Add(this.zedGraphControl5);
            this.tabPage5.Location = new System.Drawing.Point(4, 22);
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.Size = new System.Drawing.Size(452, 297);
            this.tabPage5.TabIndex = 4;
            this.tabPage5.Text = "Kd";
            this.tabPage5.UseVisualStyleBackColor = true;
            // 
            // zedGraphControl5
            // 
            this.zedGraphControl5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zedGraphControl5.Location = new System.Drawing.Point(0, 0);
            this.zedGraphControl5.Name = "zedGraphControl5";
            this.zedGraphControl5.ScrollGrace = 0D;
            this.zedGraphControl5.ScrollMaxX = 0D;
            this.zedGraphControl5.ScrollMaxY = 0D;
            this.zedGraphControl5.ScrollMaxY2 = 0D;
            this.zedGraphControl5.ScrollMinX = 0D;
            this.zedGraphControl5.ScrollMinY = 0D;
            this.zedGraphControl5.ScrollMinY2 = 0D;
            this.zedGraphControl5.Size = new System.Drawing.Size(452, 297);
            this.zedGraphControl5.TabIndex = 0;
            // 
            // tabPage6
            // 
            this.tabPage6.Controls.Add(this.zedGraphControl6);
            this.tabPage6.Location = new System.Drawing.Point(4, 22);
            this.tabPage6.Name = "tabPage6";
            this.tabPage6.Size = new System.Drawing.Size(452, 297);
            this.tabPage6.TabIndex = 5;
            this.tabPage6.Text = "Velocity FF";
            this.tabPage6.UseVisualStyleBackColor = true;
            // 
            // zedGraphControl6
            // 
            this.zedGraphControl6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zedGraphControl6.Location = new System.Drawing.Point(0, 0);
            this.zedGraphControl6.Name = "zedGraphControl6";
            this.zedGraphControl6.ScrollGrace = 0D;
            this.zedGraphControl6.ScrollMaxX = 0D;
            this.zedGraphControl6.ScrollMaxY = 0D;
            this.zedGraphControl6.ScrollMaxY2 = 0D;
            this.zedGraphControl6.ScrollMinX = 0D;
            this.zedGraphControl6.ScrollMinY = 0D;
            this.zedGraphControl6.ScrollMinY2 = 0D;
            this.zedGraphControl6.Size = new System.Drawing.Size(452, 297);
            this.zedGraphControl6.TabIndex = 0;
            // 
            // tabPage7
            // 
            this.tabPage7.Controls.Add(this.zedGraphControl7);
            this.tabPage7.Location = new System.Drawing.Point(4, 22);
            this.tabPage7.Name = "tabPage7";
            this.tabPage7.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage7.Size = new System.Drawing.Size(452, 297);
            this.tabPage7.TabIndex = 6;
            this.tabPage7.Text = "Acc FF";
            this.tabPage7.UseVisualStyleBackColor = true;
            // 
            // zedGraphControl7
            // 
            this.zedGraphControl7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zedGraphControl7.Location = new System.Drawing.Point(3, 3);
            this.zedGraphControl7.Name = "zedGraphControl7";
            this.zedGraphControl7.ScrollGrace = 0D;
            this.zedGraphControl7.ScrollMaxX = 0D;
            this.zedGraphControl7.ScrollMaxY = 0D;
            this.zedGraphControl7.ScrollMaxY2 = 0D;
            this.zedGraphControl7.ScrollMinX = 0D;
            this.zedGraphControl7.ScrollMinY = 0D;
            this.zedGraphControl7.ScrollMinY2 = 0D;
            this.zedGraphControl7.Size = new System.Drawing.Size(446, 291);
            this.zedGraphControl7.TabIndex = 1;
            // 
            // StepResponseButton
            // 
            this.StepResponseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.StepResponseButton.Location = new System.Drawing.Point(510, 602);
            this.StepResponseButton.Name = "StepResponseButton";
            this.StepResponseButton.Size = new System.Drawing.Size(143, 24);
            this.StepResponseButton.TabIndex = 24;
            this.StepResponseButton.Text = "Get Step Response";
            this.StepResponseButton.UseVisualStyleBackColor = true;
            this.StepResponseButton.Click += new System.EventHandler(this.StepResponseButton_Click);
            // 
            // TrajectoryResponse
            // 
            this.TrajectoryResponse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.TrajectoryResponse.Location = new System.Drawing.Point(659, 602);
            this.TrajectoryResponse.Name = "TrajectoryResponse";
            this.TrajectoryResponse.Size = new System.Drawing.Size(143, 24);
            this.TrajectoryResponse.TabIndex = 23;
            this.TrajectoryResponse.Text = "Get Trajectory Response";
            this.TrajectoryResponse.UseVisualStyleBackColor = true;
            this.TrajectoryResponse.Click += new System.EventHandler(this.TrajectoryResponse_Click);
            // 
            // ClearGraphButton
            // 
            this.ClearGraphButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ClearGraphButton.Location = new System.Drawing.Point(480, 576);
            this.ClearGraphButton.Name = "ClearGraphButton";
            this.ClearGraphButton.Size = new System.Drawing.Size(74, 24);
            this.ClearGraphButton.TabIndex = 22;
            this.ClearGraphButton.Text = "Clear Graph";
            this.ClearGraphButton.UseVisualStyleBackColor = true;
            this.ClearGraphButton.Click += new System.EventHandler(this.ClearGraphButton_Click);
            // 
            // AutoTuneButton
            // 
            this.AutoTuneButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.AutoTuneButton.Location = new System.Drawing.Point(808, 604);
            this.AutoTuneButton.Name = "AutoTuneButton";
            this.AutoTuneButton.Size = new System.Drawing.Size(80, 22);
            this.AutoTuneButton.TabIndex = 21;
            this.AutoTuneButton.Text = "Start Tuning";
            this.AutoTuneButton.UseVisualStyleBackColor = true;
            this.AutoTuneButton.Click += new System.EventHandler(this.AutoTuneButton_Click);
            // 
            // vffTrackBar
            // 
            this.vffTrackBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.vffTrackBar.BackColor = System.Drawing.SystemColors.ControlDark;
            this.vffTrackBar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.vffTrackBar.EnableCheckBox = false;
            this.vffTrackBar.Location = new System.Drawing.Point(469, 195);
            this.vffTrackBar.Max = 0;
            this.vffTrackBar.Min = 0;
            this.vffTrackBar.MinimumSize = new System.Drawing.Size(150, 45);
            this.vffTrackBar.Name = "vffTrackBar";
            this.vffTrackBar.Size = new System.Drawing.Size(419, 45);
            this.vffTrackBar.TabIndex = 19;
            this.vffTrackBar.Title = "VFF";
            this.vffTrackBar.Value = 0;
            // 
            // kdTrackBar
            // 
            this.kdTrackBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.kdTrackBar.BackColor = System.Drawing.SystemColors.ControlDark;
            this.kdTrackBar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.kdTrackBar.EnableCheckBox = false;
            this.kdTrackBar.Location = new System.Drawing.Point(469, 147);
            this.kdTrackBar.Max = 0;
            this.kdTrackBar.Min = 0;
            this.kdTrackBar.MinimumSize = new System.Drawing.Size(150, 45);
            this.kdTrackBar.Name = "kdTrackBar";
            this.kdTrackBar.Size = new System.Drawing.Size(419, 45);
            this.kdTrackBar.TabIndex = 18;
            this.kdTrackBar.Title = "Kd";
            this.kdTrackBar.Value = 0;
            // 
            // ilTrackBar
            // 
            this.ilTrackBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ilTrackBar.BackColor = System.Drawing.SystemColors.ControlDark;
            this.ilTrackBar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ilTrackBar.EnableCheckBox = false;
            this.ilTrackBar.Location = new System.Drawing.Point(469, 99);
            this.ilTrackBar.Max = 0;
            this.ilTrackBar.Min = 0;
            this.ilTrackBar.MinimumSize = new System.Drawing.Size(150, 45);
            this.ilTrackBar.Name = "ilTrackBar";
            this.ilTrackBar.Size = new System.Drawing.Size(419, 45);
            this.ilTrackBar.TabIndex = 17;
            this.ilTrackBar.Title = "Integrator L";
            this.ilTrackBar.Value = 0;
            // 
            // kiTrackBar
            // 
            this.kiTrackBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.kiTrackBar.BackColor = System.Drawing.SystemColors.ControlDark;
            this.kiTrackBar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.kiTrackBar.EnableCheckBox = false;
            this.kiTrackBar.Location = new System.Drawing.Point(469, 51);
            this.kiTrackBar.Max = 0;
            this.kiTrackBar.Min = 0;
            this.kiTrackBar.MinimumSize = new System.Drawing.Size(150, 45);
            this.kiTrackBar.Name = "kiTrackBar";
            this.kiTrackBar.Size = new System.Drawing.Size(419, 45);
            this.kiTrackBar.TabIndex = 16;
            this.kiTrackBar.Title = "Ki";
            this.kiTrackBar.Value = 0;
            // 
            // kpTrackBar
            // 
            this.kpTrackBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.kpTrackBar.BackColor = System.Drawing.SystemColors.ControlDark;
            this.kpTrackBar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.kpTrackBar.EnableCheckBox = false;
            this.kpTrackBar.Location = new System.Drawing.Point(469, 3);
            this.kpTrackBar.Max = 0;
            this.kpTrackBar.Min = 0;
            this.kpTrackBar.MinimumSize = new System.Drawing.Size(150, 45);
            this.kpTrackBar.Name = "kpTrackBar";
            this.kpTrackBar.Size = new System.Drawing.Size(419, 45);
            this.kpTrackBar.TabIndex = 15;
            this.kpTrackBar.Title = "Kp";
            this.kpTrackBar.Value = 0;
            this.kpTrackBar.Load += new System.EventHandler(this.kpTrackBar_Load);
            // 
            // m_StartFreqNumericUpDown
            // 
            this.m_StartFreqNumericUpDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_StartFreqNumericUpDown.DecimalPlaces = 2;
            this.m_StartFreqNumericUpDown.Location = new System.Drawing.Point(736, 654);
            this.m_StartFreqNumericUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.m_StartFreqNumericUpDown.Minimum = new decimal(new int[] {
            25,
            0,
            0,
            131072});
            this.m_StartFreqNumericUpDown.Name = "m_StartFreqNumericUpDown";
            this.m_StartFreqNumericUpDown.Size = new System.Drawing.Size(60, 20);
            this.m_StartFreqNumericUpDown.TabIndex = 50;
            this.m_StartFreqNumericUpDown.Value = new decimal(new int[] {
            25,
            0,
            0,
            131072});
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(679, 656);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(53, 13);
            this.label4.TabIndex = 52;
            this.label4.Text = "Start Freq";
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.Location = new System.Drawing.Point(802, 677);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(94, 20);
            this.button1.TabIndex = 53;
            this.button1.Text = "Sweep Freq";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // TuningControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.MinimumSize = new System.Drawing.Size(902, 661);
            this.Name = "TuningControl";
            this.Size = new System.Drawing.Size(902, 707);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_StopFreqNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_TorqueFreqNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_SweepCountNumericUpDown)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.tabPage4.ResumeLayout(false);
            this.tabPage5.ResumeLayout(false);
            this.tabPage6.ResumeLayout(false);
            this.tabPage7.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_StartFreqNumericUpDown)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
