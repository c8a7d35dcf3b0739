using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ServoGUI;
using ServoGUI.SERVO;
using Xunit;

namespace Tests.ServoGUI
{
    using Control = System.Windows.Forms.Control;

    /// <summary>
    /// The servo tool's main window as Program.Main shows it: its Machine over the SuperCPU's USB connection (UsbComm,
    /// HttpTransfer and the control-service stand-in, which the tests start on 127.0.0.1:2223), or over the USB-CAN
    /// adapter's stand-in; servos found get their panels, driven here as their buttons drive them.
    /// </summary>
    public class MainFormTests : IDisposable
    {
        ControlServiceProcess controlService;
        MainForm form;

        void StartControlService()
        {
            controlService = new ControlServiceProcess();
        }

        /// <summary>
        /// Runs the window's events until the condition holds: the CAN threads hand servos and replies to it.
        /// </summary>
        internal static void WaitFor(Func<bool> condition, string what, int milliseconds = 20000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.ElapsedMilliseconds < milliseconds, "timed out waiting for " + what);
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Runs the window's events for a while: what the servos were asked has come back by then.
        /// </summary>
        internal static void Pump(int milliseconds)
        {
            var watch = Stopwatch.StartNew();
            WaitFor(() => watch.ElapsedMilliseconds > milliseconds, "");
        }

        internal static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        internal static Control[] Descendants(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(Descendants(child))).ToArray();
        }

        /// <summary>
        /// Clicks a button that opens a file dialog, and answers the dialog: the file name typed, Open or Save clicked.
        /// </summary>
        internal static void ChooseFile(Button button, string path)
        {
            // Mono's dialog starts on the desktop when it knows no other folder, and refuses any file while that is missing
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (sender, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && Descendants(f).OfType<Button>().Any(b => b.Text == "Open" || b.Text == "Save"));
                if (dialog == null)
                    return;
                timer.Stop();
                Descendants(dialog).OfType<ComboBox>().First(box => box.GetType() == typeof(ComboBox) && box.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                Descendants(dialog).OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
            };
            timer.Start();
            button.PerformClick();
            timer.Dispose();
        }

        void Show()
        {
            form = new MainForm();
            form.Show();
        }

        string Status
        {
            get { return form.Controls.OfType<StatusStrip>().Single().Items[0].Text; }
        }

        string[] Tabs
        {
            get { return form.Controls.OfType<TabControl>().Single().TabPages.Cast<TabPage>().Select(p => p.Text).ToArray(); }
        }

        /// <summary>
        /// The servo's panel, its tab shown.
        /// </summary>
        MotorControl Panel(string servo)
        {
            WaitFor(() => Tabs.Contains(servo), servo + "'s panel");
            TabControl tabs = form.Controls.OfType<TabControl>().Single();
            tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(p => p.Text == servo);
            Application.DoEvents();
            return tabs.SelectedTab.Controls.OfType<MotorControl>().Single();
        }

        void Click(Control panel, string button)
        {
            Find<Button>(panel, button).PerformClick();
        }

        [Fact]
        public void ServosFoundBehindTheSuperCpuGetTheirPanelsAndTheXYCapture()
        {
            StartControlService();
            Show();

            WaitFor(() => Tabs.Length == 5, "the servos' panels");
            Assert.Equal(new[] { "Motion", "Trajectories", "X-Axis", "X/Y Capture", "Y-Axis" }, Tabs.OrderBy(t => t, StringComparer.Ordinal));
            Assert.Equal("Connected to the SuperCPU", Status);
            // the CAN thread hands its updates to the panels' thread, though their tabs have not been shown
            foreach (MotorControl panel in Descendants(form).OfType<MotorControl>())
            {
                bool handedOver = false;
                var can = new Thread(() => handedOver = panel.InvokeRequired);
                can.Start();
                can.Join();
                Assert.True(handedOver, panel.Servo.Name);
            }
            // the servo's answer to READ_ALL reaches its panel
            WaitFor(() => Find<Label>(Panel("Y-Axis"), "titleLabel").Text == "Firmware: V1.2.3", "the firmware version");
            Assert.Equal(new uint[] { 100, 101 }, Machine.Instance.ServoList.Where(s => s != null).Select(s => s.Address));
        }

        [Fact]
        public void ParametersWrittenAreReadBackAndOutliveAResetOnlyWhenStored()
        {
            StartControlService();
            Show();
            MotorControl panel = Panel("X-Axis");
            MotorParams parameters = panel.Servo.MotorParameters;
            WaitFor(() => parameters.EncoderCountsPerInch == 2540 && parameters.PidP == 200, "the servo's settings");

            // written, then read back as the servo holds it: until a reset brings back what was stored
            parameters.PidP = 321;
            Click(panel, "WriteFlashButton");
            Click(panel, "ResetButton");
            WaitFor(() => parameters.PidP == 200, "the gain stored before");
            Assert.Equal(10, parameters.Velocity, 3);

            uint shown = 0;
            Descendants(panel).Single(c => c.GetType().Name == "PropertyGridView").Invalidated += (sender, e) => shown = parameters.PidP;   // the gain the grid redraws with
            parameters.PidP = 321;
            Click(panel, "WriteFlashButton");
            Click(panel, "SaveFlashButton");
            Click(panel, "ReadFlashButton");       // Read Data reads,
            Click(panel, "ReadFlashButton");       // then clears what was read,
            Click(panel, "ReadFlashButton");       // then reads again
            WaitFor(() => parameters.PidP == 321 && shown == 321, "the stored gain after the reset, in the grid");
        }

        [Fact]
        public void ATraceOfAStepOpensTheTraceWindowWithTheServosResponse()
        {
            StartControlService();
            Show();
            MotorControl panel = Panel("X-Axis");
            Servo servo = panel.Servo;
            CheckBox servoOn = Find<CheckBox>(panel, "ServoOnOffCheckBox");
            servoOn.Checked = !servoOn.Checked;
            WaitFor(() => servo.MotorEnabled, "the servo on");

            Find<ComboBox>(panel, "TriggerSourceComboBox").SelectedItem = Servo.TriggerType.MOTION_START;   // not one kept from before
            Find<ComboBox>(panel, "DataSourceAcomboBox").SelectedItem = Servo.DataSourceType.LINEAR_ENCODER;
            Find<ComboBox>(panel, "DataSourceBcomboBox").SelectedItem = Servo.DataSourceType.COMMAND_POSITION;
            Click(panel, "SetupTriggerButton");
            Click(panel, "StepPlusButton");        // a step to 1000
            WaitFor(() => Application.OpenForms.OfType<FormTrace>().Any(), "the trace window");

            double[] time, linear, command, c, d;
            servo.GetTraces(out time, out linear, out command, out c, out d);
            Assert.Equal(102.3, time.Last(), 6);   // 1024 samples 100 µs apart, in ms
            Assert.All(command, position => Assert.Equal(1000, position));
            Assert.InRange(linear[0], 0, 10);
            Assert.InRange(linear.Last(), 950, 1050);   // the servo got there
            Application.OpenForms.OfType<FormTrace>().Single().Close();
        }

        [Fact]
        public void WithoutTheControlServiceTheToolShowsItIsNotConnectedUntilTheServiceRuns()
        {
            Show();
            Pump(3000);
            Assert.Equal("Not connected", Status);
            Assert.Equal(new[] { "Motion", "Trajectories" }, Tabs);

            StartControlService();
            WaitFor(() => Status == "Connected to the SuperCPU" && Tabs.Length == 5, "the connection");
            controlService.Dispose();
            WaitFor(() => Status == "Not connected", "the lost connection");
        }

        [Fact]
        public void ServosOnTheUsbCanAdapterGetTheirPanelsWhenTheSettingsSaySo()
        {
            var settings = typeof(MainForm).Assembly.GetType("ServoGUI.Properties.Settings");
            object defaults = settings.GetProperty("Default").GetValue(null);
            settings.GetProperty("UseSharedUsbArchitecture").SetValue(defaults, false);
            try
            {
                Show();
                WaitFor(() => Tabs.Length == 4, "the servos' panels");
                Assert.Equal(new[] { "Trajectories", "X-Axis", "X/Y Capture", "Y-Axis" }, Tabs.OrderBy(t => t, StringComparer.Ordinal));
                Assert.Equal("USB-CAN adapter open", Status);
                WaitFor(() => Find<Label>(Panel("X-Axis"), "titleLabel").Text == "Firmware: V1.2.3", "the firmware version");
            }
            finally
            {
                settings.GetProperty("UseSharedUsbArchitecture").SetValue(defaults, true);
            }
        }

        public void Dispose()
        {
            form?.Close();
            File.Delete("X-Axis_gui.dat");
            controlService?.Dispose();
        }
    }
}
