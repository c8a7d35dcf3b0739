using System;
using System.Drawing;
using System.Windows.Forms;
using ServoGUI.GUI;
using ServoGUI.Properties;
using ServoGUI.SERVO;
using SuperCpu.UsbApi;

namespace ServoGUI
{
    /// <summary>
    /// The main window. The machine reaches its servos over the SuperCPU's USB connection, shared by the control service
    /// (UseSharedUsbArchitecture), or else over the CAN interface the settings name (CanInterface, a MachineType). It
    /// goes online when the window loads and offline when it closes; each servo found gets its panel, servos X and Y
    /// together the X/Y capture. Over the SuperCPU the motion generator is there too, and always the trajectory viewer.
    /// </summary>
    public class MainForm : Form
    {
        private readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };
        private readonly ToolStripStatusLabel connection = new ToolStripStatusLabel("Not connected", Resources.imagesCA9Y1262);
        private readonly Machine machine;
        private MotionControl motion;
        private bool xyCaptureAdded;

        public MainForm()
        {
            Text = "ServoGUI";
            ClientSize = new Size(1100, 800);
            Controls.Add(tabs);
            Controls.Add(new StatusStrip { Items = { connection } });

            var settings = new MotionControlSettings();
            MachineType type = Settings.Default.UseSharedUsbArchitecture ? MachineType.SuperCPU : (MachineType)Settings.Default.CanInterface;
            if (type == MachineType.SuperCPU)
            {
                var usb = new UsbComm();
                usb.UsbConnectionChanged += (sender, e) => BeginInvoke((Action)(() => connection.Text = e.Connected ? "Connected to the SuperCPU" : "Not connected"));
                machine = new Machine(type, usb);
                motion = new MotionControl(usb, settings, machine);
                AddTab("Motion", motion);
            }
            else
            {
                machine = new Machine(type);
            }
            AddTab("Trajectories", new TrajGraphs(settings));

            // Servos are found on the CAN bus's thread, which waits for the servo's panel: the panel sees all its messages.
            machine.ServoAdded += (sender, e) => Invoke((Action)(() => AddServo(((ServoAddedEventArgs)e).Servo)));
            Load += (sender, e) =>
            {
                if (machine.Start() && type == MachineType.USB_CAN)
                    connection.Text = "USB-CAN adapter open";
            };
            FormClosing += (sender, e) =>
            {
                motion?.Stop();
                machine.Shutdown();
            };
        }

        private void AddTab(string name, Control view)
        {
            var page = new TabPage(name) { AutoScroll = true };
            page.Controls.Add(view);
            tabs.TabPages.Add(page);
        }

        private void AddServo(Servo servo)
        {
            var panel = new MotorControl(servo);
            AddTab(servo.Name, panel);
            // The servo's updates come on the CAN bus's thread, and the panel's InvokeRequired hands them to this window's
            // thread only once the panel has its handle: Mono makes none for a tab not shown yet.
            IntPtr handle = panel.Handle;
            Servo x = machine.ServoList[0];
            Servo y = machine.ServoList[1];
            if (!xyCaptureAdded && x != null && y != null)
            {
                xyCaptureAdded = true;
                AddTab("X/Y Capture", new DualDataCapturePlotter(x, y));
            }
        }
    }
}
