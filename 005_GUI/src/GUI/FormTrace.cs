/*
 * Plots one, two or four sampled traces against time in a ZedGraph chart, and lists the min, max,
 * average and span of each trace in labels below the chart. Every constructor runs the same steps
 * in order. It may first convert raw channels to velocity or acceleration in place. It then builds
 * the controls and decides whether the second trace needs its own Y2 axis. Next, DisplayInit
 * resets the pane, DisplayData copies the samples into fields and adds curves, and DisplayStats
 * fills the labels. The button handlers later read those fields to open derivative or FFT windows,
 * or to write a CSV file.
 */
namespace ServoGUI
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;
    using ServoGUI.SERVO;
    using ServoGUI.GUI;

    public partial class FormTrace : System.Windows.Forms.Form
    {
        /// <summary>
        /// True when channel B is drawn on the same Y axis as A. DisplayInit and DisplayData both
        /// read it, so each constructor must set it before calling them.
        /// </summary>
        private bool singleAxis = true;
        /// <summary>
        /// Copies of the time base and the channels made by DisplayData. The derivative, save and
        /// FFT handlers read these copies instead of the caller's arrays.
        /// </summary>
        double[] time;
        double[] dataA;
        double[] dataB;
        double[] dataC;
        double[] dataD;
        /// <summary>
        /// Per-sample first differences, not divided by the time step, built by DisplayData. The C
        /// and D arrays are only allocated by the four-channel DisplayData, and the derivative
        /// handler uses that to pick which constructor to call.
        /// </summary>
        double[] dataA_1stderiv;
        double[] dataB_1stderiv;
        double[] dataC_1stderiv;
        double[] dataD_1stderiv;
        /// <summary>
        /// Constant arrays holding each channel's overall minimum or maximum at every sample, drawn
        /// as flat dashed lines for RAW traces.
        /// </summary>
        double[] dataA_Lo;
        double[] dataA_Hi;
        double[] dataB_Lo;
        double[] dataB_Hi;
        double[] dataC_Lo;
        double[] dataC_Hi;
        double[] dataD_Lo;
        double[] dataD_Hi;
        /// <summary>
        /// Kept so derivative windows reuse the same chart title.
        /// </summary>
        string lastTitle;
        /// <summary>
        /// Curve names, including any unit suffix added by the conversion. They are used again for
        /// derivative legends and CSV headers, where a null cname or dname becomes an empty column
        /// header.
        /// </summary>
        string aname;
        string bname;
        string cname;
        string dname;
        /// <summary>
        /// The servo whose parameters drive the unit conversions. It is only assigned by the typed
        /// constructors.
        /// </summary>
        IServo themotor;

      /// <summary>
      /// Plots one integer trace with a blank title.
      /// </summary>
      public FormTrace(int[] time, int[] data)
        {
            // The controls must exist before DisplayInit touches zgc.
            this.InitializeComponent();

            this.DisplayInit("");
            // This overload keeps its converted arrays local, so the time and data fields read by
            // the button handlers stay unassigned for this window.
            this.DisplayData(time, data);
        }

        /// <summary>
        /// Two-channel window for servo data sources. Velocity and acceleration channels are
        /// converted in place, so the caller's arrays are changed.
        /// </summary>
        public FormTrace(double[] time, double[] dataA, double[] dataB, Servo.DataSourceType typeA, Servo.DataSourceType typeB,
          IServo motor, string title)
        {
            themotor = motor;
            this.lastTitle = title;
            string nameA = typeA.ToString();
            string nameB = typeB.ToString();

            // The conversion runs before the controls are built because it only touches the
            // arrays. The returned name carries the unit suffix.
            nameA = ConvertDataBasedOnType(time, dataA, typeA, motor, nameA);
            nameB = ConvertDataBasedOnType(time, dataB, typeB, motor, nameB);

            this.aname = nameA;
            this.bname = nameB;

            this.InitializeComponent();

            // The axis choice uses the converted values, so units rather than raw counts decide
            // whether B gets its own axis.
            singleAxis = UseSameScale(dataA, dataB);
            this.DisplayInit(title);
            this.DisplayData(time, dataA, dataB, nameA, nameB);
            // The labels show statistics of the converted data, in the same units as the legend.
            this.DisplayStats(dataA, dataB, null, null, nameA, nameB, null, null);
        }

        /// <summary>
        /// Copies the servo's tuning parameters into the side panel. Each gain is cast to int, so
        /// any fractional part is dropped, for example 12.7 shows as 12.
        /// </summary>
        public void ShowMotorSettings(IServo motor)
        {
            m_motorSettingDisplay.Velocity = motor.MotorParameters.Velocity;
            m_motorSettingDisplay.Acceleration = motor.MotorParameters.Acceleration;
            m_motorSettingDisplay.Vff = (int)motor.MotorParameters.VelocityFeedForward;
            m_motorSettingDisplay.Aff = (int)motor.MotorParameters.AccelerationFeedForward;
            m_motorSettingDisplay.Dff = (int)motor.MotorParameters.DecelerationFeedForward;
            m_motorSettingDisplay.TorqueKp = (int)motor.MotorParameters.CurrentLoopKp;
            m_motorSettingDisplay.TorqueKi = (int)motor.MotorParameters.CurrentLoopKi;
            m_motorSettingDisplay.TorqueIL = (int)motor.MotorParameters.CurrentLoopIntegralLimit;
            m_motorSettingDisplay.TorqueKd = (int)motor.MotorParameters.CurrentLoopKd;
            m_motorSettingDisplay.InnerKp = (int)motor.MotorParameters.PidP;
            m_motorSettingDisplay.InnerKi = (int)motor.MotorParameters.PidI;
            m_motorSettingDisplay.InnerIL = (int)motor.MotorParameters.PidIL;
            m_motorSettingDisplay.InnerKd = (int)motor.MotorParameters.PidD;
            m_motorSettingDisplay.OuterKp = (int)motor.MotorParameters.PositionLoopKp;
            m_motorSettingDisplay.OuterKi = (int)motor.MotorParameters.PositionLoopKi;
            m_motorSettingDisplay.OuterIL = (int)motor.MotorParameters.PositionLoopIntegralLimit;
            m_motorSettingDisplay.OuterKd = (int)motor.MotorParameters.PositionLoopKd;
        }

        /// <summary>
        /// Four-channel window for servo data sources. It always uses a separate Y2 axis and fills
        /// the motor settings panel.
        /// </summary>
        public FormTrace(double[] time, double[] dataA, double[] dataB, double[] dataC,
            double[] dataD,
            Servo.DataSourceType typeA, Servo.DataSourceType typeB,
            Servo.DataSourceType typeC, Servo.DataSourceType typeD,
            IServo motor,
            string title)
        {
            themotor = motor;
            string nameA = typeA.ToString();
            string nameB = typeB.ToString();
            string nameC = typeC.ToString();
            string nameD = typeD.ToString();

            nameA = ConvertDataBasedOnType(time, dataA, typeA, motor, nameA);
            nameB = ConvertDataBasedOnType(time, dataB, typeB, motor, nameB);
            nameC = ConvertDataBasedOnType(time, dataC, typeC, motor, nameC);
            nameD = ConvertDataBasedOnType(time, dataD, typeD, motor, nameD);

            this.lastTitle = title;
            this.aname = nameA;
            this.bname = nameB;
            this.cname = nameC;
            this.dname = nameD;

            this.InitializeComponent();
            ShowMotorSettings(themotor);

            // Forced false so DisplayInit makes Y2 visible. DisplayData hides it again if channel
            // B's name contains EMPTY.
            singleAxis = false;
            this.DisplayInit(title);
            this.DisplayData(time, dataA, dataB, dataC, dataD, nameA, nameB, nameC, nameD);
            // A channel whose type converts to 0 gets a blank statistics label instead of figures.
            this.DisplayStats(
                Convert.ToInt32(typeA) == 0 ? null : dataA,
                Convert.ToInt32(typeB) == 0 ? null : dataB,
                Convert.ToInt32(typeC) == 0 ? null : dataC,
                Convert.ToInt32(typeD) == 0 ? null : dataD,
                nameA, nameB, nameC, nameD);
        }

        /// <summary>
        /// Converts one channel in place when its type is VELOCITY or ACCELERATION and returns the
        /// name with a unit suffix. Other types pass through unchanged. The step is taken from the
        /// first two time samples, so time needs at least two entries and a uniform spacing.
        /// </summary>
        private string ConvertDataBasedOnType(double[] time, double[] dataA, Servo.DataSourceType typeA, IServo motor, string nameA)
        {
            switch (typeA)
            {
                case Servo.DataSourceType.VELOCITY:
                    ConvertToVelocity(dataA, motor, time[1] - time[0]);
                    nameA = nameA + " (Inches per Second)";
                    break;
                case Servo.DataSourceType.ACCELERATION:
                    ConvertToAcceleration(dataA, motor, time[1] - time[0]);
                    nameA = nameA + " (G's)";
                    break;
                default:
                    break;
            }
            return nameA;
        }

        public FormTrace(double[] time, double[] dataA, double[] dataB, string nameA, string nameB, string title)
        {
            this.lastTitle = title;
            this.aname = nameA;
            this.bname = nameB;
            this.InitializeComponent();

            singleAxis = UseSameScale(dataA, dataB);
            this.DisplayInit(title);
            this.DisplayData(time, dataA, dataB, nameA, nameB);
            this.DisplayStats(dataA, dataB, null, null, nameA, nameB, null, null);
        }

        public FormTrace(double[] time, double[] dataA, double[] dataB, double[] dataC, double[] dataD, string nameA, string nameB,
           string nameC, string nameD, string title)
        {
            this.lastTitle = title;
            this.aname = nameA;
            this.bname = nameB;
            this.cname = nameC;
            this.dname = nameD;

            this.InitializeComponent();

            singleAxis = UseSameScale(dataA, dataB);
            this.DisplayInit(title);
            this.DisplayData(time, dataA, dataB, dataC, dataD, nameA, nameB, nameC, nameD);
            this.DisplayStats(dataA, dataB, null, null, nameA, nameB, null, null);
        }

        /// <summary>
        /// Turns position counts into inches per second by forward difference. deltatime arrives in
        /// milliseconds. Example: counts 100 then 150 with a 1 ms step give 50 counts / 0.001 s =
        /// 50000 counts/s. With 1000 encoder counts per inch, the result is 50 in/s.
        /// </summary>
        public void ConvertToVelocity(double[] data, IServo motor, double deltatime)
        {
            double value;
            // Converts milliseconds to seconds so the rate comes out per second.
            deltatime = deltatime/1000.0;

            int i;
            for (i = 0; i < data.Length - 1; i++)
            {
                value = (data[i + 1] - data[i])/deltatime;
                value = value / motor.MotorParameters.EncoderCountsPerInch;
                // Overwriting data[i] is fine because the next pass reads only data[i+1] and
                // data[i+1]+1, which are still raw counts.
                data[i] = value;
            }
            // The last sample has no successor, so it repeats the previous velocity. The array
            // must hold at least two samples.
            data[data.Length - 1] = data[data.Length - 2];
        }

        /// <summary>
        /// Converts position counts to velocity first, then differences samples two steps apart and
        /// scales the result by a fixed factor for display in G's.
        /// </summary>
        public void ConvertToAcceleration(double[] data, IServo motor, double deltatime)
        {
            double value;
            int delta = 2;
            ConvertToVelocity(data, motor, deltatime);
            deltatime = deltatime/1000.0;
            for (int i = 0; i < data.Length - delta; i++)
            {
                // Dividing by deltatime*delta accounts for the two-sample spacing. Writing data[i]
                // in place is fine because later passes read only indices above i, which still
                // hold velocity values.
                value = (data[i + delta] - data[i])/(deltatime*delta);
                value = value * 0.00259;
                data[i] = value;
            }
            // The loop stops at index Length-3. The last entry is then copied from the one before
            // it.
            data[data.Length - 1] = data[data.Length - 2];
        }

        /// <summary>
        /// Fills the four statistics labels. A null channel clears its label, so callers pass null
        /// for channels they do not want summarised. The G5 format keeps five significant digits,
        /// for example 1234.567 shows as 1234.6.
        /// </summary>
        public void DisplayStats(double[] dataA, double[] dataB, double[] dataC, double[] dataD,
             string nameA, string nameB, string nameC, string nameD)
        {
            double min, max, avg;
            string format = "G5";

            if (dataA != null)
            {
                this.CalcStats(dataA, out min, out max, out avg);
                DataLabel1.Text = nameA + " min=" + min.ToString(format) + " max=" + max.ToString(format) + " avg=" + avg.ToString(format) + " span=" + (max - min).ToString(format);
            }
            else {
                DataLabel1.Text = "";
            }
            if (dataB != null)
            {
                this.CalcStats(dataB, out min, out max, out avg);
                DataLabel2.Text = nameB + " min=" + min.ToString(format) + " max=" + max.ToString(format) + " avg=" + avg.ToString(format) + " span=" + (max - min).ToString(format);
            }
            else {
                DataLabel2.Text = "";
            }
            if (dataC != null)
            {
                this.CalcStats(dataC, out min, out max, out avg);
                DataLabel3.Text = nameC + " min=" + min.ToString(format) + " max=" + max.ToString(format) + " avg=" + avg.ToString(format) + " span=" + (max - min).ToString(format);
            }
            else {
                DataLabel3.Text = "";
            }
            if (dataD != null)
            {
                this.CalcStats(dataD, out min, out max, out avg);
                DataLabel4.Text = nameD + " min=" + min.ToString(format) + " max=" + max.ToString(format) + " avg=" + avg.ToString(format) + " span=" + (max - min).ToString(format);
            }
            else {
                DataLabel4.Text = "";
            }
        }

        /// <summary>
        /// Decides whether two value ranges can share one axis. It returns false unless one range
        /// has an endpoint strictly inside the other. Otherwise it returns true when the smaller
        /// span exceeds 10 percent of the larger. Example: A 0..100 with B 50..70 gives 20 &gt; 10,
        /// so true. A 0..100 with B 50..60 gives 10 &gt; 10, which is false.
        /// </summary>
        private bool ApproxEqual(double amin, double amax, double bmin, double bmax)
        {
            double spanA = amax - amin;
            double spanB = bmax - bmin;
            double diff = Math.Abs(spanA - spanB);

            bool winBLimits = false;
            if ((amin > bmin) && (amin < bmax)) winBLimits = true;
            else if ((amax > bmin) && (amax < bmax)) winBLimits = true;
            else if ((bmin > amin) && (bmin < amax)) winBLimits = true;
            else if ((bmax > amin) && (bmax < amax)) winBLimits = true;
            else return false;

            double span = spanA;
            double other = spanB;
            if (spanB > span)
            {
                span = spanB;
                other = spanA;
            }
            if ((span * .1) < other)
                return true;

            return false;
        }

        /// <summary>
        /// A true result means both channels are plotted on the primary Y axis and Y2 is hidden.
        /// </summary>
        private bool UseSameScale(double[] dataA, double[] dataB)
        {
            double minA, maxA, avgA;
            double minB, maxB, avgB;

            this.CalcStats(dataA, out minA, out maxA, out avgA);
            this.CalcStats(dataB, out minB, out maxB, out avgB);

            if (this.ApproxEqual(minA, maxA, minB, maxB))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Computes the minimum, maximum and mean in one pass. Min and max start from large
        /// sentinels rather than the first element. An empty array leaves both sentinels in place
        /// and makes avg 0/0, which is NaN.
        /// </summary>
        public void CalcStats(double[] data, out double min, out double max, out double avg)
        {
            min = 9.999999999e+9;
            max = -9.999999999e+9;
            avg = 0.0;
            int i;
            for (i = 0; i < data.Length; i++)
            {
                if (data[i] < min) min = data[i];
                if (data[i] > max) max = data[i];
                avg += data[i];
            }
            avg /= data.Length;
        }

        /// <summary>
        /// Resets the pane and styles the axes: blue for YAxis, red for Y2Axis. Y2 is shown only
        /// when singleAxis is false at call time. The 0..1 X range is a placeholder that
        /// DisplayData replaces with the real time span.
        /// </summary>
        private void DisplayInit(string title)
        {
            zgc.Show();
            zgc.GraphPane.CurveList.Clear();
            zgc.GraphPane.Title.Text = title;
            zgc.GraphPane.XAxis.Title.Text = "Time (ms)";
            zgc.GraphPane.YAxis.Title.Text = "Analog Value";
            zgc.GraphPane.Title.FontSpec.Size = 25;
            zgc.GraphPane.Title.FontSpec.IsBold = true;
            zgc.GraphPane.Title.FontSpec.StringAlignment = System.Drawing.StringAlignment.Near;
            zgc.GraphPane.Title.FontSpec.IsDropShadow = true;
            zgc.GraphPane.Title.FontSpec.DropShadowColor = System.Drawing.Color.Aqua;
            zgc.GraphPane.XAxis.Title.FontSpec.Size = 10;
            zgc.GraphPane.XAxis.Scale.FontSpec.Size = 10;
            zgc.GraphPane.YAxis.Title.FontSpec.Size = 10;
            zgc.GraphPane.YAxis.Scale.FontSpec.Size = 10;
            zgc.GraphPane.YAxis.MajorTic.IsOpposite = false; // YA Axis
            zgc.GraphPane.YAxis.MinorTic.IsOpposite = false; // YA Axis
            zgc.GraphPane.YAxis.MajorGrid.IsZeroLine = false;
            zgc.GraphPane.YAxis.Scale.FontSpec.FontColor = System.Drawing.Color.Blue; // YA Axis
            zgc.GraphPane.YAxis.Title.FontSpec.FontColor = System.Drawing.Color.Blue; // YA Axis
            zgc.GraphPane.YAxis.Scale.Align = ZedGraph.AlignP.Inside; // YA Axis

            if (singleAxis == false)
            {
                zgc.GraphPane.Y2Axis.MajorTic.IsOpposite = false; // YB Axis
                zgc.GraphPane.Y2Axis.MinorTic.IsOpposite = false; // YB Axis
                zgc.GraphPane.Y2Axis.MajorGrid.IsZeroLine = false;
                zgc.GraphPane.Y2Axis.Scale.FontSpec.FontColor = System.Drawing.Color.Red; // YB Axis
                zgc.GraphPane.Y2Axis.Title.FontSpec.FontColor = System.Drawing.Color.Red; // YB Axis
                zgc.GraphPane.Y2Axis.Scale.Align = ZedGraph.AlignP.Inside; // YB Axis
                zgc.GraphPane.Y2Axis.IsVisible = true;
            }
            else {
                zgc.GraphPane.Y2Axis.IsVisible = false;
            }

            zgc.GraphPane.Fill = new ZedGraph.Fill(System.Drawing.Color.LightGray, System.Drawing.Color.DarkGray, 0);
            zgc.GraphPane.Chart.Fill = new ZedGraph.Fill(System.Drawing.Color.White, System.Drawing.Color.White, 90);
            zgc.GraphPane.XAxis.MajorGrid.IsVisible = false;
            zgc.GraphPane.YAxis.MajorGrid.IsVisible = false;
            zgc.GraphPane.XAxis.Scale.Min = 0;
            zgc.GraphPane.XAxis.Scale.Max = 1;
            zgc.GraphPane.Legend.IsVisible = false;
            zgc.GraphPane.IsFontsScaled = false;
            zgc.GraphPane.YAxis.MajorGrid.PenWidth = 1.0f;
            zgc.GraphPane.YAxis.MajorGrid.IsVisible = true;
            zgc.GraphPane.XAxis.MajorGrid.PenWidth = 1.0f;
            zgc.GraphPane.XAxis.MajorGrid.IsVisible = true;
            // AxisChange recomputes the scales after the settings change, and Invalidate asks for
            // a repaint.
            zgc.AxisChange();
            zgc.Invalidate();
        }

        /// <summary>
        /// Single-trace plot that converts both integer arrays to double. It indexes _data by
        /// time's length, so data must be at least as long as time.
        /// </summary>
        private void DisplayData(int[] _time, int[] _data)
        {
            zgc.GraphPane.CurveList.Clear();
            double[] time = new double[_time.Length];
            double[] data = new double[_data.Length];
            for (int i = 0; i < time.Length; i++)
            {
                time[i] = Convert.ToDouble(_time[i]);
                data[i] = Convert.ToDouble(_data[i]);
            }

            zgc.GraphPane.XAxis.Scale.Min = 0;
            zgc.GraphPane.XAxis.Scale.Max = time[time.Length - 1];
            zgc.GraphPane.AddCurve("Data", time, data, System.Drawing.Color.Blue, ZedGraph.SymbolType.Default);
            zgc.AxisChange();
            zgc.Invalidate();
        }
       
        /// <summary>
        /// Copies two channels into the fields, tracks each channel's range and builds per-sample
        /// differences in one loop. It then adds the curves, plus range lines when either name
        /// contains RAW. The loop runs over time's length, so both data arrays must be at least
        /// that long, and at least two samples are needed.
        /// </summary>
        private void DisplayData(double[] _time, double[] _dataA, double[] _dataB,
            string nameA, string nameB)
        {
            zgc.GraphPane.CurveList.Clear();
            time = new double[_time.Length];
            dataA = new double[_dataA.Length];
            dataB = new double[_dataB.Length];
            dataA_1stderiv = new double[_dataA.Length];
            dataB_1stderiv = new double[_dataB.Length];
            dataA_Lo = new double[_time.Length];
            dataA_Hi = new double[_time.Length];
            dataB_Lo = new double[_time.Length];
            dataB_Hi = new double[_time.Length];

            double minA = _dataA[0];
            double maxA = _dataA[0];
            double minB = _dataB[0];
            double maxB = _dataB[0];

            int i;
            for (i = 0; i < time.Length; i++)
            {
                time[i] = Convert.ToDouble(_time[i]);
                dataA[i] = Convert.ToDouble(_dataA[i]);
                dataB[i] = Convert.ToDouble(_dataB[i]);

                if (minA > dataA[i]) minA = dataA[i];
                if (maxA < dataA[i]) maxA = dataA[i];
                if (minB > dataB[i]) minB = dataB[i];
                if (maxB < dataB[i]) maxB = dataB[i];

                // Difference i-1 is stored once sample i is known, so after the loop only the
                // final slot is unset.
                if (i > 0) dataA_1stderiv[i - 1] = dataA[i] - dataA[i - 1];
                if (i > 0) dataB_1stderiv[i - 1] = dataB[i] - dataB[i - 1];
            }
            // Repeats the last difference so the derivative array matches the time length.
            dataA_1stderiv[time.Length - 1] = dataA_1stderiv[time.Length - 2];
            dataB_1stderiv[time.Length - 1] = dataB_1stderiv[time.Length - 2];

            int j;
            for (j = 0; j < time.Length; j++)
            {
                dataA_Lo[j] = minA;
                dataA_Hi[j] = maxA;
                dataB_Lo[j] = minB;
                dataB_Hi[j] = maxB;
            }

            zgc.GraphPane.XAxis.Scale.Min = 0;
            zgc.GraphPane.XAxis.Scale.Max = time[time.Length - 1];
            zgc.GraphPane.Legend.IsVisible = true;
            zgc.GraphPane.Legend.Position = ZedGraph.LegendPos.Right;
            zgc.GraphPane.AddCurve(nameA, time, dataA, System.Drawing.Color.Blue, ZedGraph.SymbolType.Default);
            ZedGraph.LineItem aplot = zgc.GraphPane.AddCurve(nameB, time, dataB, System.Drawing.Color.Red, ZedGraph.SymbolType.Default);
            // When the scales differ, B moves to Y2, whose red styling matches B's red curve.
            if (singleAxis == false)
                aplot.IsY2Axis = true;

            // RAW traces get dashed lines at their overall min and max to show the span at a
            // glance.
            if ((nameA.Contains("RAW") == true) || (nameB.Contains("RAW") == true))
            {
                zgc.GraphPane.AddCurve("A Low", time, dataA_Lo, System.Drawing.Color.Blue, ZedGraph.SymbolType.HDash);
                zgc.GraphPane.AddCurve("A High", time, dataA_Hi, System.Drawing.Color.Blue, ZedGraph.SymbolType.HDash);
                aplot = zgc.GraphPane.AddCurve("B Low", time, dataB_Lo, System.Drawing.Color.Red, ZedGraph.SymbolType.HDash);
                if (singleAxis == false)
                    aplot.IsY2Axis = true;
                aplot = zgc.GraphPane.AddCurve("B High", time, dataB_Hi, System.Drawing.Color.Red, ZedGraph.SymbolType.HDash);
                if (singleAxis == false)
                    aplot.IsY2Axis = true;
            }

            zgc.AxisChange();
            zgc.Invalidate();
        }

        /// <summary>
        /// Four-channel variant of the two-channel plot. A channel whose name contains EMPTY is not
        /// drawn, but its arrays are still copied and its statistics still computed. B always goes
        /// on Y2, and C and D share the primary axis with A.
        /// </summary>
        private void DisplayData(double[] _time, double[] _dataA, double[] _dataB, double[] _dataC, double[] _dataD,
             string nameA, string nameB, string nameC, string nameD)
        {
            zgc.GraphPane.CurveList.Clear();
            time = new double[_time.Length];
            dataA = new double[_dataA.Length];
            dataB = new double[_dataB.Length];
            dataC = new double[_dataA.Length];
            dataD = new double[_dataB.Length];
            dataA_1stderiv = new double[_dataA.Length];
            dataB_1stderiv = new double[_dataB.Length];
            dataC_1stderiv = new double[_dataC.Length];
            dataD_1stderiv = new double[_dataD.Length];
            dataA_Lo = new double[_time.Length];
            dataA_Hi = new double[_time.Length];
            dataB_Lo = new double[_time.Length];
            dataB_Hi = new double[_time.Length];
            dataC_Lo = new double[_time.Length];
            dataC_Hi = new double[_time.Length];
            dataD_Lo = new double[_time.Length];
            dataD_Hi = new double[_time.Length];

            double minA = _dataA[0];
            double maxA = _dataA[0];
            double minB = _dataB[0];
            double maxB = _dataB[0];
            double minC = _dataC[0];
            double maxC = _dataC[0];
            double minD = _dataD[0];
            double maxD = _dataD[0];

            int i;
            for (i = 0; i < time.Length; i++)
            {
                time[i] = Convert.ToDouble(_time[i]);
                dataA[i] = Convert.ToDouble(_dataA[i]);
                dataB[i] = Convert.ToDouble(_dataB[i]);
                dataC[i] = Convert.ToDouble(_dataC[i]);
                dataD[i] = Convert.ToDouble(_dataD[i]);

                if (minA > dataA[i]) minA = dataA[i];
                if (maxA < dataA[i]) maxA = dataA[i];
                if (minB > dataB[i]) minB = dataB[i];
                if (maxB < dataB[i]) maxB = dataB[i];
                if (minC > dataC[i]) minC = dataC[i];
                if (maxC < dataC[i]) maxC = dataC[i];
                if (minD > dataD[i]) minD = dataD[i];
                if (maxD < dataD[i]) maxD = dataD[i];

                if (i > 0) dataA_1stderiv[i - 1] = dataA[i] - dataA[i - 1];
                if (i > 0) dataB_1stderiv[i - 1] = dataB[i] - dataB[i - 1];
                if (i > 0) dataC_1stderiv[i - 1] = dataC[i] - dataC[i - 1];
                if (i > 0) dataD_1stderiv[i - 1] = dataD[i] - dataD[i - 1];
            }
            dataA_1stderiv[time.Length - 1] = dataA_1stderiv[time.Length - 2];
            dataB_1stderiv[time.Length - 1] = dataB_1stderiv[time.Length - 2];
            dataC_1stderiv[time.Length - 1] = dataC_1stderiv[time.Length - 2];
            dataD_1stderiv[time.Length - 1] = dataD_1stderiv[time.Length - 2];

            int j;
            for (j = 0; j < time.Length; j++)
            {
                dataA_Lo[j] = minA;
                dataA_Hi[j] = maxA;
                dataB_Lo[j] = minB;
                dataB_Hi[j] = maxB;
                dataC_Lo[j] = minC;
                dataC_Hi[j] = maxC;
                dataD_Lo[j] = minD;
                dataD_Hi[j] = maxD;
            }

            zgc.GraphPane.XAxis.Scale.Min = 0;
            zgc.GraphPane.XAxis.Scale.Max = time[time.Length - 1];
            zgc.GraphPane.Legend.IsVisible = true;
            zgc.GraphPane.Legend.Position = ZedGraph.LegendPos.Right;
            if (!nameA.Contains("EMPTY"))
            {
                zgc.GraphPane.AddCurve(nameA, time, dataA, System.Drawing.Color.Blue, ZedGraph.SymbolType.Default);
            }
            if (!nameB.Contains("EMPTY"))
            {
                ZedGraph.LineItem aplot;
                aplot = zgc.GraphPane.AddCurve(nameB, time, dataB, System.Drawing.Color.Red, ZedGraph.SymbolType.Default);
                aplot.IsY2Axis = true;
            }
            else
            {
                // Without a B curve, Y2 would show an empty scale, so it is hidden.
                zgc.GraphPane.Y2Axis.IsVisible = false;
            }

            if (!nameC.Contains("EMPTY"))
            {
                zgc.GraphPane.AddCurve(nameC, time, dataC, System.Drawing.Color.Green, ZedGraph.SymbolType.Default);
            }
            if (!nameD.Contains("EMPTY"))
            {
                zgc.GraphPane.AddCurve(nameD, time, dataD, System.Drawing.Color.Purple, ZedGraph.SymbolType.Default);
            }

            // The range lines are only built for A and B, never for C or D.
            if ((nameA.Contains("RAW") == true) || (nameB.Contains("RAW") == true))
            {
                zgc.GraphPane.AddCurve("A Low", time, dataA_Lo, System.Drawing.Color.Blue, ZedGraph.SymbolType.HDash);
                zgc.GraphPane.AddCurve("A High", time, dataA_Hi, System.Drawing.Color.Blue, ZedGraph.SymbolType.HDash);
                ZedGraph.LineItem aplot = zgc.GraphPane.AddCurve("B Low", time, dataB_Lo, System.Drawing.Color.Red, ZedGraph.SymbolType.HDash);
                if (singleAxis == false) aplot.IsY2Axis = true;
                aplot = zgc.GraphPane.AddCurve("B High", time, dataB_Hi, System.Drawing.Color.Red, ZedGraph.SymbolType.HDash);
                if (singleAxis == false) aplot.IsY2Axis = true;
            }

            zgc.AxisChange();
            zgc.Invalidate();
        }

        /// <summary>
        /// Opens a new window plotting the stored first differences. The four-channel constructor
        /// is chosen when the C difference array exists, which only the four-channel DisplayData
        /// creates. The new window builds its own differences from these, so pressing the button
        /// there gives second differences.
        /// </summary>
        private void ShowDerivativeButton_Click(object sender, EventArgs e)
        {
            FormTrace ft = dataC_1stderiv == null
                ? new FormTrace(time, dataA_1stderiv, dataB_1stderiv, "d/dt-" + aname, "d/dt-" + bname, lastTitle)
                : new FormTrace(time, dataA_1stderiv, dataB_1stderiv, dataC_1stderiv, dataD_1stderiv, "d/dt-" + aname, "d/dt-" + bname,
                 "d/dt-" + cname, "d/dt-" + dname, lastTitle);
            ft.Text = "derivatives";
            ft.Show();
        }

        /// <summary>
        /// Writes the stored samples to a CSV file with one row per time sample, converting time
        /// from milliseconds to seconds. Columns for C and D are left empty when those channels
        /// were never set.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            try
            {
                DateTime tnow = DateTime.Now;
                string todaysdate = tnow.ToShortDateString();
                // The short date can contain slashes, which are not allowed in file names.
                todaysdate = todaysdate.Replace('/', '-');
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.FileName = "MotorData_" + todaysdate + ".csv";
                dlg.Filter = "Motor Data Settings(*.csv)|*.csv";
                dlg.Title = "Save Servo Data to File";

                if (dlg.ShowDialog() == DialogResult.OK && dlg.FileName != "")
                {
                    System.IO.StreamWriter sw = new System.IO.StreamWriter(new System.IO.FileStream(dlg.FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write));
                    sw.WriteLine("time," + aname + "," + bname + "," + cname + "," + dname);
                    for (int i = 0; i < time.Length; i++)
                    {
                        sw.WriteLine((time[i] / 1000.0) + "," + dataA[i] + "," + dataB[i] + "," + (dataC != null ? dataC[i].ToString() : "") + "," + (dataD != null ? dataD[i].ToString() : ""));
                    }
                    sw.Close();
                }
            }
            catch (System.Exception ex)
            {
                // Any file or data error is reported in a message box instead of escaping the
                // click handler.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Applies a Hanning window to channels A and B and opens three windows: the windowed data,
        /// then the magnitude and phase of each channel's FFT. The sampling period is fixed here,
        /// so the frequency axis is correct only when samples really are 0.1 ms apart.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            double TS = 0.0001;  // Sampling period
            double[] Mag = new double[1024];
            double[] Phase = new double[1024];
            double[] Frequency = new double[512];

            double N = 1024;
            // TT is the analysed record length, 1024 × 0.0001 = 0.1024 s. The bin spacing 1/TT is
            // about 9.77 Hz, so bin 511 sits near 4990 Hz, below the 5000 Hz limit at half the
            // sample rate.
            double TT = N * TS;

            double maxfreq = (N / 2.0) * (1.0 / TT);
            double deltaf = 1.0 / TT;
            double DF = maxfreq / 512.0;
            int i;
            for (i = 0; i < 512; i++)
            {
                Frequency[i] = i * (1.0 / TT);
            }

            // The buffers are at least 1024 long, so shorter records are zero-padded. Only the
            // first 1024 samples are windowed, and any samples beyond that keep their raw values.
            double[] winA = new double[Math.Max(1024, dataA.Length)];
            double[] winB = new double[Math.Max(1024, dataB.Length)];
            Array.Copy(dataA, winA, dataA.Length);
            Array.Copy(dataB, winB, dataB.Length);
            for (i = 0; i < 1024; i++)
            {
                // The Hanning weight 0.5·(1−cos(2πi/1024)) is 0 at i=0 and 1 at i=512.
                winA[i] = winA[i] * (0.5 * (1 - Math.Cos(2.0 * Math.PI * i / 1024.0)));
                winB[i] = winB[i] * (0.5 * (1 - Math.Cos(2.0 * Math.PI * i / 1024.0)));
            }

            string namea = "dataA";
            string nameb = "dataB";
            string namec = "Hanning Function applied to data";

            // The window plot uses the stored time base, so it shows only as many points as time
            // has, even when the buffer was padded.
            FormTrace ft = new FormTrace(time, winA, winB, namea, nameb, namec);
            ft.Text = "DATAA and DATAB with Hanning ";
            ft.Show();

            FFT ffted = new FFT();
            ffted.PerformFFT(winA, Mag, Phase);

            namea = "Magnitude";
            nameb = "Phase";
            namec = "DATAA";
            // DisplayData copies Mag and Phase into new arrays, so running the second FFT into the
            // same buffers does not change this window. Only the first 512 bins are plotted
            // because Frequency sets the loop length.
            ft = new FormTrace(Frequency, Mag, Phase, namea, nameb, namec);
            ft.Text = "Mag and Phase ";
            ft.Show();

            ffted.PerformFFT(winB, Mag, Phase);

            namea = "Magnitude";
            nameb = "Phase";
            namec = "DATAB";
            ft = new FormTrace(Frequency, Mag, Phase, namea, nameb, namec);
            ft.Text = "Mag and Phase ";
            ft.Show();
        }

        /// <summary>
        /// Switches the X axis to logarithmic, then AxisChange recomputes the scale and Refresh
        /// redraws at once.
        /// </summary>
        public void SetLogScale()
        {
            this.zgc.GraphPane.XAxis.Type = ZedGraph.AxisType.Log;
            zgc.AxisChange();
            zgc.Refresh();
        }

        /// <summary>
        /// Restores the linear X axis the same way.
        /// </summary>
        public void SetLinearScale()
        {
            this.zgc.GraphPane.XAxis.Type = ZedGraph.AxisType.Linear;
            zgc.AxisChange();
            zgc.Refresh();
        }

        private void m_LogButton_Click(object sender, EventArgs e)
        {
            this.SetLogScale();
        }

        private void m_LinButton_Click(object sender, EventArgs e)
        {
            this.SetLinearScale();
        }

        /// <summary>
        /// When checked, the first four curves in the pane get circle, square, diamond and triangle
        /// markers in their own colours, and later curves keep their current symbol. When
        /// unchecked, every curve goes back to the default symbol. Example: a two-channel RAW plot
        /// marks A, B, A Low and A High, but not the B range lines.
        /// </summary>
        private void showMarkersCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            ZedGraph.CurveList yo = this.zgc.GraphPane.CurveList;
            int i = 0;
            // The cast to LineItem assumes every curve was added with AddCurve, which is how all
            // curves in this class are created.
            foreach (ZedGraph.LineItem lit in (List<ZedGraph.CurveItem>)yo)
            {
                if (this.showMarkersCheckBox.Checked)
                {
                    switch (i++)
                    {
                        case 0:
                            lit.Symbol = new ZedGraph.Symbol(ZedGraph.SymbolType.Circle, lit.Color);
                            break;
                        case 1:
                            lit.Symbol = new ZedGraph.Symbol(ZedGraph.SymbolType.Square, lit.Color);
                            break;
                        case 2:
                            lit.Symbol = new ZedGraph.Symbol(ZedGraph.SymbolType.Diamond, lit.Color);
                            break;
                        case 3:
                            lit.Symbol = new ZedGraph.Symbol(ZedGraph.SymbolType.Triangle, lit.Color);
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    lit.Symbol = new ZedGraph.Symbol(ZedGraph.SymbolType.Default, lit.Color);
                }
            }
            zgc.AxisChange();
            zgc.Refresh();
        }
    }
}
