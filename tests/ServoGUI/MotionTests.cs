using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ServoGUI;
using ServoGUI.GUI;
using ServoGUI.SERVO;
using Xunit;
using ZedGraph;

namespace Tests.ServoGUI
{
    using Control = System.Windows.Forms.Control;

    /// <summary>
    /// The main window's motion views as Program.Main shows them: the motion generator (Engraver.dll played by
    /// stubs/Engraver), the trajectory viewer, a servo's auto-tune window and the X/Y capture; with the control-service
    /// stand-in where they reach the SuperCPU.
    /// </summary>
    public class MotionTests : IDisposable
    {
        /// <summary>
        /// A GUID-named folder under the temp path, so the motion files and captures of one test
        /// never meet those of another; Dispose deletes it with everything in it.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        ControlServiceProcess controlService;
        MainForm form;

        public MotionTests()
        {
            Directory.CreateDirectory(folder);
        }

        void Show(bool withControlService)
        {
            if (withControlService)
                controlService = new ControlServiceProcess();
            form = new MainForm();
            form.Show();
            // With the service running, the X/Y Capture tab is the sign the test waits on before
            // going on, and the wait is labelled as waiting for the servos.
            if (withControlService)
                MainFormTests.WaitFor(() => Tab<Control>("X/Y Capture") != null, "the servos");
        }

        /// <summary>
        /// The view on the tab, its tab shown.
        /// </summary>
        T Tab<T>(string name) where T : Control
        {
            // The form must hold exactly one TabControl; Single throws on none or several.
            TabControl tabs = form.Controls.OfType<TabControl>().Single();
            // Pages can appear after the form is shown, so this waits until a page with the
            // caption exists instead of failing at once.
            MainFormTests.WaitFor(() => tabs.TabPages.Cast<TabPage>().Any(p => p.Text == name), name);
            tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(p => p.Text == name);
            // DoEvents lets the window process the page change before the page's controls are
            // read.
            Application.DoEvents();
            // The shown page must hold exactly one control of type T at its top level.
            return tabs.SelectedTab.Controls.OfType<T>().Single();
        }

        static void Click(Control parent, string button)
        {
            // PerformClick runs the button's Click handlers on the test thread before returning.
            MainFormTests.Find<Button>(parent, button).PerformClick();
        }

        static void Type(Control parent, string box, string text)
        {
            // Setting Text raises TextChanged as typing would, but no key events are sent.
            MainFormTests.Find<TextBox>(parent, box).Text = text;
        }

        static CurveItem Curve(Control parent, string graph, string label)
        {
            // The curve is found by its legend label, and Single throws when no curve or several
            // curves carry it.
            return MainFormTests.Find<ZedGraphControl>(parent, graph).GraphPane.CurveList.Single(c => c.Label == label);
        }

        static string[] List(MotionControl motion)
        {
            // Each item is cast to string, so a list holding other objects throws here.
            return MainFormTests.Find<ListBox>(motion, "motionListBox").Items.Cast<string>().ToArray();
        }

        /// <summary>
        /// A motion file as the engraver writes it: the number of lines that follow, a header, then a step a line: X and
        /// Y quarter mils, dwell (ns), laser, minor dwell, margin. Steps of 25 µs run at 10 in/s.
        /// </summary>
        string MotionFile(string name, params int[][] moves)
        {
            // Each move {x, y, count} becomes count identical lines. For example, {1, 0, 200}
            // gives 200 lines of "1 0 25000 1 25000 0", tab-separated.
            var steps = moves.SelectMany(move => Enumerable.Repeat(move[0] + "\t" + move[1] + "\t25000\t1\t25000\t0", move[2])).ToArray();
            string path = Path.Combine(folder, name);
            // The first line counts the steps plus the header line: 300 steps write "301".
            File.WriteAllLines(path, new[] { (steps.Length + 1).ToString(), "X\tY\tDwell\tLaser\tMinorDwell\tMargin" }.Concat(steps));
            return path;
        }

        [Fact]
        public void TheTrajectoriesTabDrawsAMotionFileAndStepsToTheNextAndPreviousFiles()
        {
            // The files are numbered .1 and .2, and the viewer's Next goes from the first to the
            // second.
            string first = MotionFile("path.1.txt", new[] { 1, 0, 200 }, new[] { 0, 1, 100 });
            MotionFile("path.2.txt", new[] { 1, 1, 50 });
            Show(false);
            TrajGraphs view = Tab<TrajGraphs>("Trajectories");
            MainFormTests.ChooseFile(MainFormTests.Find<Button>(view, "BtnLoadMotionData"), first);

            // 200 steps of X, then 100 of Y, 25 µs each, at 10 in/s
            Assert.Equal(200, Curve(view, "zgPosition", "X-Pos").Y.Last());
            Assert.Equal(100, Curve(view, "zgPosition", "Y-Pos").Y.Last());
            // 300 steps of 25 µs take 7.5 ms, so the X curve ends at time 7.5.
            Assert.Equal(7.5, Curve(view, "zgPosition", "X-Pos").X.Last(), 6);
            MainFormTests.Find<TabControl>(view, "tabControl").SelectedIndex = 1;
            // Page 1 holds the velocity graph. A quarter mil per 25 µs is 0.00025 in / 0.000025 s
            // = 10 in/s, and sample 100 falls within the 200 X steps.
            Assert.Equal(10, Curve(view, "zgVelocity", "X-Vel").Y[100], 6);
            MainFormTests.Find<TabControl>(view, "tabControl").SelectedIndex = 3;
            CurveItem path = Curve(view, "zedGraphXYPlot", "xy plot");
            // Page 3 holds the XY path, which ends at the summed steps (200, 100).
            Assert.Equal(new double[] { 200, 100 }, new[] { path.X.Last(), path.Y.Last() });

            Click(view, "NextButton");
            Assert.Equal(new double[] { 50, 50 }, new[] { Curve(view, "zedGraphXYPlot", "xy plot").X.Last(), Curve(view, "zedGraphXYPlot", "xy plot").Y.Last() });
            Click(view, "NextButton");          // there is no path.3.txt
            // Once the next file is missing, Next is disabled.
            Assert.False(MainFormTests.Find<Button>(view, "NextButton").Enabled);
            // It takes two Prev clicks to come back to path.1.txt, whose path ends at X 200.
            Click(view, "PrevButton");
            Click(view, "PrevButton");
            Assert.Equal(200, Curve(view, "zedGraphXYPlot", "xy plot").X.Last());
        }

        [Fact]
        public void GenerateMotionPacksTheMoveForwardAndBackAndDrawsItsProfile()
        {
            Show(false);
            MotionControl motion = Tab<MotionControl>("Motion");
            Type(motion, "DistanceTextBox", "1000");
            Type(motion, "SpeedTextBox", "10");
            Type(motion, "PercentJTextBox", "50");
            Type(motion, "Time2RampTextBox", "20");
            Type(motion, "txtRepeat", "1");
            MainFormTests.Find<CheckBox>(motion, "chxDisplay").Checked = true;
            MainFormTests.Find<CheckBox>(motion, "BxHex2").Checked = true;
            // The inputs ask for 1000 mils at 10 in/s with a 20 ms ramp, 50 % jerk and one repeat.
            // The display and hex boxes are ticked so the packets are listed as hex.
            Click(motion, "BtnGenerateMotion");

            // 1000 mils: 4000 quarter-mil steps, a packet each: X forward (control word 1), then back (2)
            string[] list = List(motion);
            // 4000 packets of 14 bytes each give 56000 bytes.
            Assert.Equal("Uncompressed Data - Number of packets: 4000 - Number of Bytes: 56000", list[0]);
            // Index 1 precedes the packets, so the first packet is at index 2. Its 16-bit
            // little-endian words are control 1, X 1, Y 0 and steps 1, then four dwell bytes and a
            // zero word.
            Assert.Matches("^ +0 +01 00 01 00 00 00 01 00 ([0-9A-F]{2} ){4}00 00 $", list[2]);
            // The forward packets take indexes 2 to 4001, so "Reverse" stands at 4002.
            Assert.Equal("Reverse", list[4002]);
            // The last backward packet is again numbered 3999 and carries control word 2.
            Assert.Matches("^ +3999 +02 00 01 00 00 00 01 00 ([0-9A-F]{2} ){4}00 00 $", list.Last());
            MainFormTests.Find<TabControl>(motion, "tabControl").SelectedIndex = 1;
            double[] speeds = Curve(motion, "zgVelocity", "Major axis Vel").Y;
            // Page 1 holds the velocity profile.
            Assert.InRange(speeds.Max(), 9.9, 10.1);                            // in/s, cruising
            Assert.InRange(Curve(motion, "zgVelocity", "Major axis Vel").X.Last(), 119, 121);   // 100 ms + a 20 ms ramp
        }

        [Fact]
        public void AMoveIsCutToTheTravelAndItsJerkKeptFromOneToAHundredPercent()
        {
            Show(false);
            MotionControl motion = Tab<MotionControl>("Motion");
            // -40000 asks for more travel than the generator allows, and it writes the largest
            // allowed distance back into the box.
            Type(motion, "DistanceTextBox", "-40000");
            Type(motion, "SpeedTextBox", "10");
            Type(motion, "PercentJTextBox", "0");
            Type(motion, "Time2RampTextBox", "20");
            Click(motion, "BtnGenerateMotion");

            Assert.Equal("-36000", MainFormTests.Find<TextBox>(motion, "DistanceTextBox").Text);
            // A jerk percentage of 0 is raised to the lowest allowed value, 1.
            Assert.Equal("1", MainFormTests.Find<TextBox>(motion, "PercentJTextBox").Text);
            // 36000 mils at four quarter-mil steps a mil give 144000 packets. The trailing space
            // keeps a longer number from matching.
            Assert.Contains("Number of packets: 144000 ", List(motion)[0]);
        }

        [Fact]
        public void SendMotionAndTheFpgaFeedsRunTheirPacketsOnTheFpga()
        {
            string file = MotionFile("path.1.txt", new[] { 1, 0, 200 }, new[] { 0, 1, 100 });
            MotionFile("path.2.txt", new[] { 1, 1, 50 });
            string hex = Path.Combine(folder, "feed.hex");
            // two packets of 5 positions in X as hex text: a line a packet, other text ignored, "xx;" ends a line
            File.WriteAllLines(hex, new[] { "01 00 05 00 00 00 01 00 10 27 00 00 00 00", "; no packet", "01 00 05 00 00 00 01 00 10 27 00 00 00 00; comment" });
            Show(true);
            MotionControl motion = Tab<MotionControl>("Motion");
            Label status = MainFormTests.Find<Label>(motion, "lbPosition");

            // Compression is ticked before the file is loaded and packaged.
            MainFormTests.Find<CheckBox>(motion, "chBxPacketCompression").Checked = true;
            MainFormTests.ChooseFile(MainFormTests.Find<Button>(motion, "BtnLoadMotionData"), file);
            Click(motion, "btnGenFileMotion");
            // compressed, the steps in X make one packet, those in Y another
            Assert.Equal("Packaged Compressed Data  Steps: 300 - Number of bytes: 28", List(motion)[0]);
            Click(motion, "btnSendMData");
            // After the run, X and Y stand at the file's totals, the count shows the two packets
            // run, and FPGA state 0 shows it has stopped.
            MainFormTests.WaitFor(() => status.Text == "X: 200 Y: 100 Count: 2 FPGA State: 0", "the motion run");
            // Homing moves both axes back to zero but leaves the count.
            Click(motion, "HomeXY");
            MainFormTests.WaitFor(() => status.Text.StartsWith("X: 0 Y: 0 "), "home");
            Click(motion, "NextButton");        // path.2.txt: one diagonal packet
            Click(motion, "btnGenFileMotion");
            // 50 diagonal steps in one 14-byte packet.
            Assert.Equal("Packaged Compressed Data  Steps: 50 - Number of bytes: 14", List(motion)[0]);
            MainFormTests.Find<TabControl>(motion, "tabControl").SelectedIndex = 3;
            CurveItem path = Curve(motion, "zedGraphXYPlot", "xy plot");
            Assert.Equal(new double[] { 50, 50 }, new[] { path.X.Last(), path.Y.Last() });

            MainFormTests.Find<TextBox>(motion, "FPGAFileText").Text = hex;
            // Force feed sends the hex file's two packets of 5 X positions, taking X from 0 to 10
            // and the count from 2 to 4.
            Click(motion, "FPGAForceFeed");
            Start(motion, "X: 10 Y: 0 Count: 4 FPGA State: 0");
            Type(motion, "textBoxFPGAByteCount", "14");
            // Fourteen bytes are one packet, so X goes from 10 to 15 and the count to 5.
            Click(motion, "buttonByteFeed");    // the file's first 14 bytes: one packet
            Start(motion, "X: 15 Y: 0 Count: 5 FPGA State: 0");
        }

        /// <summary>
        /// Start, until the FPGA has run what the feed's thread sends, and the status line tells so.
        /// </summary>
        static void Start(MotionControl motion, string status)
        {
            // Start is clicked again on every poll with 100 ms of pumping between, so a click that
            // comes before the feed's thread has delivered its packets is simply repeated.
            MainFormTests.WaitFor(() =>
            {
                Click(motion, "btnStart");
                MainFormTests.Pump(100);
                return MainFormTests.Find<Label>(motion, "lbPosition").Text == status;
            }, status);
        }

        [Fact]
        public void AutoTuningTriesTheGainsRangeAndWritesTheBestGainToTheServo()
        {
            Show(true);
            MotorControl panel = Tab<MotorControl>("X-Axis");
            Servo servo = panel.Servo;
            // Waits until the servo's settings have been read, which shows as its P gain reading
            // 200.
            MainFormTests.WaitFor(() => servo.MotorParameters.PidP == 200, "the servo's settings");
            // The servo starts off, and ^= true flips the box so that it switches on.
            MainFormTests.Find<CheckBox>(panel, "ServoOnOffCheckBox").Checked ^= true;
            MainFormTests.WaitFor(() => servo.MotorEnabled, "the servo on");
            Click(panel, "AutoTuneButton");
            // The panel's auto-tune button opens exactly one TuningForm.
            TuningControl tuning = Application.OpenForms.OfType<TuningForm>().Single().TheTuningControl;
            // Only the Kp bar takes part in tuning, searched from 100 to 1000.
            tuning.KpBar.EnableCheckBox = true;
            tuning.KpBar.Min = 100;
            tuning.KpBar.Max = 1000;
            Click(tuning, "AutoTuneButton");    // Start Tuning

            // ten trials over the range, each with its error (the window notes the gain under test when it takes the
            // error); a better gain than the servo's 200 goes to the servo and the bar
            MainFormTests.WaitFor(() => tuning.TuningData.Count == 10, "the trials");
            // Every trial's Kp lies inside the range set on the bar.
            Assert.All(tuning.TuningData, trial => Assert.InRange(trial.Kp, 100, 1000));
            // The winning gain replaces 200 on the servo and shows on the bar.
            MainFormTests.WaitFor(() => servo.MotorParameters.PidP != 200 && tuning.KpBar.Value == servo.MotorParameters.PidP, "the best gain");
            Click(tuning, "AutoTuneButton");    // Stop
            // Stopping the tuning switches the servo off again.
            MainFormTests.WaitFor(() => !servo.MotorEnabled, "the servo off");
            Application.OpenForms.OfType<TuningForm>().Single().Close();
        }

        [Fact]
        public void TheTuningWindowsOpenLoopSweepTracesTheTorqueAndTheMotorItDrives()
        {
            Show(true);
            MotorControl panel = Tab<MotorControl>("X-Axis");
            Servo servo = panel.Servo;
            Click(panel, "AutoTuneButton");
            TuningControl tuning = Application.OpenForms.OfType<TuningForm>().Single().TheTuningControl;
            // The numeric box is set to 500, and the torque trace below then peaks at -500 and
            // 500.
            MainFormTests.Find<NumericUpDown>(tuning, "m_TorqueFreqNumericUpDown").Value = 500;
            Click(tuning, "button1");           // Sweep, open loop: the servo on, its trace set up and triggered
            MainFormTests.WaitFor(() => Application.OpenForms.OfType<FormTrace>().Any(), "the trace window");

            double[] time, linear, torque, motor, d;
            // Five traces come back: time, linear, torque, motor and d.
            servo.GetTraces(out time, out linear, out torque, out motor, out d);
            // the torque (mA) swings both ways at its set peak, and the motor it drives moves
            Assert.Equal(new double[] { -500, 500 }, new[] { torque.Min(), torque.Max() });
            // The message carries the reached maximum, for the test output when it fails.
            Assert.True(linear.Max() > 100, "the motor moved " + linear.Max());
            Application.OpenForms.OfType<FormTrace>().Single().Close();
            Application.OpenForms.OfType<TuningForm>().Single().Close();
        }

        [Fact]
        public void TheXYCaptureTracesBothServosFollowingTheFpgaAndSavesTheTraces()
        {
            Show(true);
            foreach (string axis in new[] { "X-Axis", "Y-Axis" })
            {
                MotorControl panel = Tab<MotorControl>(axis);
                // Each axis is set to follow mode and switched on before the capture starts.
                Click(panel, "m_FollowModeButton");
                MainFormTests.Find<CheckBox>(panel, "ServoOnOffCheckBox").Checked ^= true;
                MainFormTests.WaitFor(() => panel.Servo.MotorEnabled, axis + " on");
            }
            DualDataCapturePlotter capture = Tab<DualDataCapturePlotter>("X/Y Capture");
            MainFormTests.Find<CheckBox>(capture, "ErrorCheckBox").Checked ^= true;     // before the first trace too
            MainFormTests.Find<NumericUpDown>(capture, "m_FpgaTriggerDelay").Value = 0.1m;     // its least: 10 ms after the start
            // vistaButton1 is no Button, so it is clicked by invoking the protected
            // Control.OnClick through reflection, which raises its Click event.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(MainFormTests.Find<Control>(capture, "vistaButton1"), new object[] { EventArgs.Empty });

            MotionControl motion = Tab<MotionControl>("Motion");
            // XYAxis moves both servos along the diagonal.
            MainFormTests.Find<ComboBox>(motion, "cbMotion").SelectedItem = MotionControl.Motion.XYAxis;
            Type(motion, "DistanceTextBox", "100");
            Type(motion, "SpeedTextBox", "10");
            Type(motion, "PercentJTextBox", "50");
            Type(motion, "Time2RampTextBox", "5");
            Click(motion, "BtnGenerateMotion");
            Click(motion, "btnSendMData");

            // commanded and linear positions of X against Y: the diagonal of 100 mils, 254 encoder counts
            ZedGraphControl graph = MainFormTests.Find<ZedGraphControl>(capture, "zedGraphControl1");
            // Waits up to 60 s, far beyond the default, for the graph to reach 3 + 3 × 1024
            // curves.
            MainFormTests.WaitFor(() => graph.GraphPane.CurveList.Count == 3 + 3 * 1024, "the traces", 60000);
            CurveItem command = Curve(capture, "zedGraphControl1", "Command Position");
            Assert.InRange(command.Y[0], 0, 253);               // on the way
            // At 2.54 counts a mil, the 100-mil diagonal ends at 254 counts on both axes.
            Assert.Equal(new double[] { 254, 254 }, new[] { command.X.Last(), command.Y.Last() });
            CurveItem linear = Curve(capture, "zedGraphControl1", "Linear Position");
            // The measured position may settle within a band around 254, here 240 to 270.
            Assert.InRange(linear.X.Last(), 240, 270);
            Assert.InRange(linear.Y.Last(), 240, 270);

            string csv = Path.Combine(folder, "capture.csv");
            // The Motion tab was shown last, so the capture tab is selected again before its save
            // button is used.
            Tab<DualDataCapturePlotter>("X/Y Capture");
            MainFormTests.ChooseFile(MainFormTests.Find<Button>(capture, "button1"), csv);
            string[] lines = File.ReadAllLines(csv);
            // A header plus one line for each of the 1024 samples.
            Assert.Equal(1025, lines.Length);
            Assert.Equal("time,X-Command,X-Linear,Y-Command,Y-Linear", lines[0]);
            // The last sample is at 1023 × 100 µs = 0.1023 s, with X commanded to 254.
            Assert.StartsWith("0.1023,254,", lines.Last());   // 1024 samples 100 µs apart, in seconds
        }

        public void Dispose()
        {
            // form and controlService stay null when Show was never reached or ran without the
            // service.
            form?.Close();
            controlService?.Dispose();
            Directory.Delete(folder, true);
        }
    }
}
