using System;
using System.Drawing;
using System.Windows.Forms;

namespace ServoGUI
{
    /// <summary>
    /// A tuning variable's bar: a check box with its Title (EnableCheckBox: the variable takes part in auto-tuning), the
    /// Min and Max of its range, a track bar for its Value and the value in figures. DataChanged tells of each change
    /// made on the bar; values set from code widen the range to hold them. SetupValue is the servo's value at setup.
    /// </summary>
    public class PELVEBEX_TrackBar : UserControl
    {
        private readonly CheckBox enable = new CheckBox { Location = new Point(3, 10), Width = 100 };
        private readonly NumericUpDown min = Limit(105);
        private readonly TrackBar bar = new TrackBar { Location = new Point(180, 2), Size = new Size(160, 28), AutoSize = false, TickStyle = TickStyle.None };
        private readonly NumericUpDown max = Limit(342);
        private readonly Label value = new Label { Location = new Point(180, 28), Size = new Size(160, 15), TextAlign = ContentAlignment.MiddleCenter };
        private bool setting;
        private int setupValue;

        public event EventHandler DataChanged;

        public PELVEBEX_TrackBar()
        {
            Controls.AddRange(new Control[] { enable, min, bar, max, value });
            enable.CheckedChanged += Changed;
            min.ValueChanged += Changed;
            max.ValueChanged += Changed;
            bar.ValueChanged += Changed;
            Changed(null, EventArgs.Empty);
        }

        private static NumericUpDown Limit(int x)
        {
            return new NumericUpDown { Location = new Point(x, 8), Width = 72, Minimum = int.MinValue, Maximum = int.MaxValue };
        }

        private void Changed(object sender, EventArgs e)
        {
            bar.Minimum = Math.Min(Min, Max);
            bar.Maximum = Math.Max(Min, Max);
            value.Text = bar.Value.ToString();
            if (!setting && sender != null)
                DataChanged?.Invoke(this, EventArgs.Empty);
        }

        private void Set(Action change)
        {
            setting = true;
            change();
            setting = false;
        }

        public string Title
        {
            get { return enable.Text; }
            set { enable.Text = value; }
        }

        public bool EnableCheckBox
        {
            get { return enable.Checked; }
            set { Set(() => enable.Checked = value); }
        }

        public int Min
        {
            get { return (int)min.Value; }
            set { Set(() => min.Value = value); }
        }

        public int Max
        {
            get { return (int)max.Value; }
            set { Set(() => max.Value = value); }
        }

        public int Value
        {
            get { return bar.Value; }
            set
            {
                Set(() =>
                {
                    min.Value = Math.Min(Min, value);
                    max.Value = Math.Max(Max, value);
                    bar.Value = value;
                });
            }
        }

        public int SetupValue
        {
            get { return setupValue; }
            set
            {
                setupValue = value;
                Value = value;
            }
        }
    }
}
