/*
 * Shows two servo axes as one X–Y plot: the X servo's traces give horizontal coordinates and the Y
 * servo's give vertical ones. The Trigger button writes the trigger delay and arms capture on both
 * servos, and each servo's trace-received event sets a ready flag. Once both flags are set,
 * PlotData reads the traces and rebuilds every curve. The checkboxes only toggle visibility or
 * markers on curves that already exist, and the Paint handler keeps one unit on the Y axis the
 * same screen length as one unit on X.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZedGraph;
using System.Drawing.Drawing2D;
using ServoGUI.SERVO;
using CommonCS;

namespace ServoGUI.GUI
{
    public partial class DualDataCapturePlotter : UserControl
    {
        private Servo xaxis;
        private Servo yaxis;

        /// <summary>
        /// These 1024-entry arrays are replaced by the arrays GetTraces returns. Each PlotData loop
        /// still indexes 0–1023, so the returned traces must have at least 1024 entries or indexing
        /// throws.
        /// </summary>
        double[] TimeX = new double[1024];
        double[] DataAX = new double[1024];
        double[] DataBX = new double[1024];
        double[] DataCX = new double[1024];
        double[] DataDX = new double[1024];
        /// <summary>
        /// FollowX and FollowY stay as field arrays and are written in place, holding the command
        /// position plus the scaled following error.
        /// </summary>
        double[] FollowX = new double[1024];

        double[] TimeY = new double[1024];
        double[] DataAY = new double[1024];
        double[] DataBY = new double[1024];
        double[] DataCY = new double[1024];
        double[] DataDY = new double[1024];
        double[] FollowY = new double[1024];

        /// <summary>
        /// Each flag is set by its axis's trace event and cleared by the Trigger button. A plot is
        /// drawn only when both are true, and they stay true until the next trigger, so every later
        /// trace event replots.
        /// </summary>
        bool xready;
        bool yready;

        private LineItem commandLine;
        private LineItem encoderLine;
        private LineItem errorLine;
        private LineItem torqueLine;

        /// <summary>
        /// Per-sample two-point segments that PlotData adds. They are grouped here so
        /// UpdateVisibility can toggle each kind with one checkbox.
        /// </summary>
        private List<LineItem> ErrorLines = new List<LineItem>();
        private List<LineItem> FeedForwardLines = new List<LineItem>();
        private List<LineItem> TorqueLines = new List<LineItem>();

        public DualDataCapturePlotter(Servo servox, Servo servoy)
        {
            this.xaxis = servox;
            this.yaxis = servoy;

            // The handlers are subscribed before InitializeComponent runs, so the null checks in
            // PlotData guard an event that arrives before the controls exist.
            xaxis.traceReceivedUpdate += new Servo.TraceReceived(xaxis_traceReceivedUpdate);
            yaxis.traceReceivedUpdate += new Servo.TraceReceived(yaxis_traceReceivedUpdate);

            InitializeComponent();
            zedGraphControl1.GraphPane.XAxis.Title.Text = xaxis.Name;
            zedGraphControl1.GraphPane.YAxis.Title.Text = yaxis.Name;
        }

        /// <summary>
        /// Rebuilds the graph from the latest traces of both axes. Series A is drawn as the command
        /// path, B as the linear position, C as the feed-forward segments and D as the torque
        /// segments.
        /// </summary>
        private void PlotData()
        {
            if (null == zedGraphControl1)
                return;
            if (null == zedGraphControl1.GraphPane)
                return;

            zedGraphControl1.GraphPane.CurveList.Clear();

            xaxis.GetTraces(out TimeX, out DataAX, out DataBX, out DataCX, out DataDX);
            yaxis.GetTraces(out TimeY, out DataAY, out DataBY, out DataCY, out DataDY);

            // Sample 0 of every series is overwritten with sample 1, so the first point repeats
            // the second.
            DataAX[0] = DataAX[1];
            DataBX[0] = DataBX[1];
            DataCX[0] = DataCX[1];
            DataDX[0] = DataDX[1];

            DataAY[0] = DataAY[1];
            DataBY[0] = DataBY[1];
            DataCY[0] = DataCY[1];
            DataDY[0] = DataDY[1];

            
            // The error is magnified about the command point. With multiplier 10, A = 5.0 and B =
            // 5.2, Follow = 10 × 0.2 + 5.0 = 7.0.
            for (int i = 0; i < 1024; i++)
            {
                double multiplier = (double)ErrorMultiplierBox.Value;
                double diffx = DataBX[i] - DataAX[i];
                double diffy = DataBY[i] - DataAY[i];
                FollowX[i] = multiplier * diffx + DataAX[i];
                FollowY[i] = multiplier * diffy + DataAY[i];
            }
            

            // Both axis ranges are fitted to the command path alone, so linear-position or error
            // points outside it can fall off the view.
            zedGraphControl1.GraphPane.XAxis.Scale.Min = DataAX.Min();
            zedGraphControl1.GraphPane.XAxis.Scale.Max = DataAX.Max();
            zedGraphControl1.GraphPane.YAxis.Scale.Min = DataAY.Min();
            zedGraphControl1.GraphPane.YAxis.Scale.Max = DataAY.Max();

            zedGraphControl1.IsPrintKeepAspectRatio = true;

            // The order of these three AddCurve calls fixes their CurveList indexes 0, 1 and 2,
            // which the marker checkbox uses to pick symbol shapes.
            commandLine = zedGraphControl1.GraphPane.AddCurve("Command Position", DataAX, DataAY, Color.Red, SymbolType.Default);
            encoderLine = zedGraphControl1.GraphPane.AddCurve("Linear Position", DataBX, DataBY, Color.Blue, SymbolType.Default);
            errorLine = zedGraphControl1.GraphPane.AddCurve("Error Expand", FollowX, FollowY, Color.Green, SymbolType.Default);


            // Each sample adds three segments starting at the command point. The first ends at the
            // magnified error point, the second at the command point offset by C, and the third at
            // the command point offset by D. That makes 3072 extra curves per plot.
            for (int i = 0; i < 1024; i++)
            {
                double[] px1 = new double[2];
                double[] py1 = new double[2];
                px1[0] = DataAX[i];
                py1[0] = DataAY[i];

                px1[1] = FollowX[i];
                py1[1] = FollowY[i];

                LineItem Errorcurve = zedGraphControl1.GraphPane.AddCurve("", px1, py1, Color.Aqua, SymbolType.Default);
                ErrorLines.Add(Errorcurve);

                double[] px2 = new double[2];
                double[] py2 = new double[2];

                px2[0] = DataAX[i];
                px2[1] = DataAX[i] + DataCX[i];
                py2[0] = DataAY[i];
                py2[1] = DataAY[i] + DataCY[i];

                LineItem FeedForwardcurve = zedGraphControl1.GraphPane.AddCurve("", px2, py2, Color.DarkGreen, SymbolType.Default);
                FeedForwardLines.Add(FeedForwardcurve);

                double[] px3 = new double[2];
                double[] py3 = new double[2];

                px3[0] = DataAX[i];
                px3[1] = DataAX[i] + DataDX[i];
                py3[0] = DataAY[i];
                py3[1] = DataAY[i] + DataDY[i];

                LineItem curve = zedGraphControl1.GraphPane.AddCurve("", px3, py3, Color.Violet, SymbolType.Default);
                TorqueLines.Add(curve);
            }
            // New curves start visible, so the checkbox states must be applied before the redraw.
            UpdateVisibility();

            zedGraphControl1.AxisChange();
            zedGraphControl1.Invalidate();
            
        }

        void yaxis_traceReceivedUpdate()
        {
            yready = true;
            if (xready)
            {
                PlotData();
            }
        }

        void xaxis_traceReceivedUpdate()
        {
            xready = true;
            if (yready)
            {
                PlotData();
            }
        }

        /// <summary>
        /// Arms a synchronized capture on both servos with the same trigger, sources, delay and
        /// sample divider.
        /// </summary>
        private void vistaButton1_Click(object sender, EventArgs e)
        {
            int trigger = 20;
            int sourceA = 4;
            int sourceB = 2;
            int sourceC = 77;
            int sourceD = 8;

            // The delay in seconds is scaled by 10000. For example, 1.0 s gives 10000 and the
            // control's minimum of 0.1 s gives 1000.
            UInt32 delay10us = (UInt32)(m_FpgaTriggerDelay.Value * 10000);

            xaxis.WriteRegister(Servo.regs.TRIGGER_TIME,delay10us);
            yaxis.WriteRegister(Servo.regs.TRIGGER_TIME,delay10us);

            // The flags are cleared before arming, so no plot appears until both axes report their
            // new traces.
            xready = false;
            yready = false;

            // Combo entry i was built in the Load handler for a divider of i + 1. If nothing is
            // selected, SelectedIndex is -1 and the divider becomes 0.
            int divider = SampleTimeComboBox.SelectedIndex + 1;

            xaxis.SetupTrace(trigger, sourceA, sourceB, sourceC, sourceD, divider);
            yaxis.SetupTrace(trigger, sourceA, sourceB, sourceC, sourceD, divider);

            xaxis.GotNewTraceData = false;
            yaxis.GotNewTraceData = false;
        }

        private void DualDataCapturePlotter_Load(object sender, EventArgs e)
        {
            double period;
            double freq = 10000;

            double frequency;

            List<string> WFSampleListItems = new List<string>();

            for (int index = 0; index < 255; index++)
            {
                period = (float)(index + 1) / freq;

                frequency = 1 / period;

                string Time = string.Format("{0:0.##}", frequency);

                string SampleTime = string.Format("{0:0.##}", 1024.0 * (1 / frequency));

                string TimeSample = "Sample @" + Time + " Hz (" + SampleTime + "sec)";

                WFSampleListItems.Add(TimeSample);
            }
            SampleTimeComboBox.DataSource = WFSampleListItems;
        
        }

        /// <summary>
        /// Marker shapes follow CurveList order. Curve 0 (command) gets circles, 1 (linear) squares
        /// and 2 (error expand) diamonds. Index 3, the first error segment, gets triangles, and
        /// later curves keep their symbols. Unchecking resets every curve to the default symbol.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            CurveList cl = this.zedGraphControl1.GraphPane.CurveList;
            int index = 0;
            foreach (LineItem li in cl)
            {
                if (checkBox1.Checked)
                {
                    switch (index)
                    {
                        case 0:
                            li.Symbol = new Symbol(SymbolType.Circle, li.Color);
                            break;
                        case 1:
                            li.Symbol = new Symbol(SymbolType.Square, li.Color);
                            break;
                        case 2:
                            li.Symbol = new Symbol(SymbolType.Diamond, li.Color);
                            break;
                        case 3:
                            li.Symbol = new Symbol(SymbolType.Triangle, li.Color);
                            break;
                        default:
                            break;
                    }
                    index++;
                }
                else
                {
                    li.Symbol = new Symbol(SymbolType.Default, li.Color);
                }
            }
            zedGraphControl1.AxisChange();
            zedGraphControl1.Refresh();
        }
        /// <summary>
        /// Returns early before the first plot, when no curves exist yet. The Torque checkbox does
        /// not take part here; only the three main curves and the three segment lists are toggled.
        /// </summary>
        private void UpdateVisibility()
        {
            if (null == commandLine)
                return;
            commandLine.IsVisible = ShowCommandCheckBox.Checked;
            encoderLine.IsVisible = LinearPositionCheckBox.Checked;
            errorLine.IsVisible = ErrorCheckBox.Checked;

            foreach (LineItem li in ErrorLines)
            {
                li.IsVisible = ErrorLinesCheckBox.Checked;
            }

            foreach (LineItem li in FeedForwardLines)
            {
                li.IsVisible = FeedForwardCheckBox.Checked;
            }

            foreach (LineItem li in TorqueLines)
            {
                li.IsVisible = TorqueLinesCheckBox.Checked;
            }
        }

        private void ShowCommandCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateVisibility();
            zedGraphControl1.AxisChange();
            zedGraphControl1.Refresh();
        }

        private void LinearPositionCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateVisibility();
            zedGraphControl1.AxisChange();
            zedGraphControl1.Refresh();
        }

        private void ErrorCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateVisibility();
            zedGraphControl1.AxisChange();
            zedGraphControl1.Refresh();
        }

        private void TorqueCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateVisibility();
            zedGraphControl1.AxisChange();
            zedGraphControl1.Refresh();
        }

        private void ErrorLinesCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateVisibility();
            zedGraphControl1.AxisChange();
            zedGraphControl1.Refresh();
        }

        private void TorqueLinesCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateVisibility();
            zedGraphControl1.AxisChange();
            zedGraphControl1.Refresh();
        }

        private void FeedForwardCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateVisibility();
            zedGraphControl1.AxisChange();
            zedGraphControl1.Refresh();
        }

        private void zedGraphControl1_Resize(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs on each repaint. It keeps the X range and recenters the Y range so both axes have
        /// equal units per pixel. For a chart 800 × 400 px with X spanning 10 and a Y center of 3,
        /// aspect = 2 and the Y span = 5, giving Y from 0.5 to 5.5.
        /// </summary>
        private void zedGraphControl1_Paint(object sender, PaintEventArgs e)
        {
            RectangleF rect = zedGraphControl1.GraphPane.CalcChartRect(e.Graphics);
            double aspect = rect.Width / rect.Height;

            double Xmin = zedGraphControl1.GraphPane.XAxis.Scale.Min;
            double Xmax = zedGraphControl1.GraphPane.XAxis.Scale.Max;
            double dx = Xmax - Xmin;

            double Ymin = zedGraphControl1.GraphPane.YAxis.Scale.Min;
            double Ymax = zedGraphControl1.GraphPane.YAxis.Scale.Max;

            double Ycenter = (Ymax + Ymin) / 2;

            double dyreduced = dx / aspect;
            Ymin = Ycenter - dyreduced / 2;
            Ymax = Ycenter + dyreduced / 2;

            zedGraphControl1.GraphPane.YAxis.Scale.Min = Ymin;
            zedGraphControl1.GraphPane.YAxis.Scale.Max = Ymax;
        }

        /// <summary>
        /// Exports the captured samples as CSV, with the default file name carrying the current
        /// short date. Any '/' in the date is replaced with '-' so it is legal in a file name. Any
        /// exception, such as a locked file, is shown in a message box instead of being thrown.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            try
            {
                DateTime dtn = DateTime.Now;

                string myDate = dtn.ToShortDateString();
                myDate = myDate.Replace('/', '-');

                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.FileName = "DualPlotData_" + myDate + ".csv";
                saveFileDialog.Filter = "Dual Plot Motor Data Settings(*.csv)|*.csv";
                saveFileDialog.Title = "Save Dual Servo Data to File";

                if (saveFileDialog.ShowDialog() == DialogResult.OK && saveFileDialog.FileName != "")
                {
                    System.IO.StreamWriter sw = new System.IO.StreamWriter(new System.IO.FileStream(saveFileDialog.FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write));
                    sw.WriteLine("time,X-Command,X-Linear,Y-Command,Y-Linear");
                    // The row count follows TimeX, so the X and Y data arrays must be at least as
                    // long. Time is divided by 1000 before writing, and only the command and
                    // linear-position series are saved.
                    for (int index = 0; index < TimeX.Length; index++)
                    {
                        sw.WriteLine( (TimeX[index]/1000) + "," + DataAX[index] + "," + DataBX[index] + "," + DataAY[index] + "," + DataBY[index]);
                    }
                    sw.Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Save Dual Servo Data to File", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void numericUpDown1_ValueChanged(object sender, EventArgs e)
        {

        }
    }
}
