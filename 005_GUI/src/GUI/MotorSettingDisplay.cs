/*
 * Shows named values as "name: value" lines in a label that fills the control. Each property reads
 * or writes one entry of a dictionary, and each write rebuilds the whole text from all of its
 * entries. Names never set do not appear and read as 0.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ServoGUI.GUI
{
    /// <summary>
    /// The servo settings a trace was taken with, one line each: motion, feed forwards, and the gains of the torque,
    /// inner and outer loops.
    /// </summary>
    public class MotorSettingDisplay : UserControl
    {
        private readonly Label text = new Label { Dock = DockStyle.Fill };
        /// <summary>
        /// Every value is stored as a double; the int properties cast it back, which is exact for
        /// any int stored.
        /// </summary>
        private readonly Dictionary<string, double> values = new Dictionary<string, double>();

        public MotorSettingDisplay()
        {
            Controls.Add(text);
        }

        private double Get(string name)
        {
            // TryGetValue leaves value at its default when the name is absent, so an unset
            // property reads 0.
            double value;
            values.TryGetValue(name, out value);
            return value;
        }

        private void Set(string name, double value)
        {
            // The indexer adds or replaces, so setting a property again changes its line instead
            // of adding a second one.
            values[name] = value;
            // Rebuilt from every entry on each set, in the dictionary's enumeration order; doubles
            // are formatted with the current culture.
            text.Text = string.Join("\n", values.Select(v => v.Key + ": " + v.Value));
        }

        public double Velocity { get { return Get("Velocity"); } set { Set("Velocity", value); } }
        public double Acceleration { get { return Get("Acceleration"); } set { Set("Acceleration", value); } }
        public int Vff { get { return (int)Get("Vff"); } set { Set("Vff", value); } }
        public int Aff { get { return (int)Get("Aff"); } set { Set("Aff", value); } }
        public int Dff { get { return (int)Get("Dff"); } set { Set("Dff", value); } }
        /// <summary>
        /// The key carries the space, so the label reads "Torque Kp: 12".
        /// </summary>
        public int TorqueKp { get { return (int)Get("Torque Kp"); } set { Set("Torque Kp", value); } }
        public int TorqueKi { get { return (int)Get("Torque Ki"); } set { Set("Torque Ki", value); } }
        public int TorqueIL { get { return (int)Get("Torque IL"); } set { Set("Torque IL", value); } }
        public int TorqueKd { get { return (int)Get("Torque Kd"); } set { Set("Torque Kd", value); } }
        public int InnerKp { get { return (int)Get("Inner Kp"); } set { Set("Inner Kp", value); } }
        public int InnerKi { get { return (int)Get("Inner Ki"); } set { Set("Inner Ki", value); } }
        public int InnerIL { get { return (int)Get("Inner IL"); } set { Set("Inner IL", value); } }
        public int InnerKd { get { return (int)Get("Inner Kd"); } set { Set("Inner Kd", value); } }
        public int OuterKp { get { return (int)Get("Outer Kp"); } set { Set("Outer Kp", value); } }
        public int OuterKi { get { return (int)Get("Outer Ki"); } set { Set("Outer Ki", value); } }
        public int OuterIL { get { return (int)Get("Outer IL"); } set { Set("Outer IL", value); } }
        public int OuterKd { get { return (int)Get("Outer Kd"); } set { Set("Outer Kd", value); } }
    }
}
