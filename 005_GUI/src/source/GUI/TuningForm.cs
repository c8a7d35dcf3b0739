using System;
using System.Windows.Forms;

namespace ServoGUI.GUI
{
    /// <summary>
    /// A servo's auto-tuning window, holding its TuningControl. FormClosing tells the servo's panel that it closes.
    /// </summary>
    public class TuningForm : Form
    {
        public new event EventHandler FormClosing;

        public TuningForm(string servoName)
        {
            Text = "Auto Tune " + servoName;
            ClientSize = TheTuningControl.Size;
            TheTuningControl.Dock = DockStyle.Fill;
            Controls.Add(TheTuningControl);
        }

        public TuningControl TheTuningControl { get; } = new TuningControl();

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            FormClosing?.Invoke(this, e);
        }
    }
}
