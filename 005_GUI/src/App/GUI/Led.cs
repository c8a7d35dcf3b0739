/*
 * Paints a round lamp whose colour depends on Enabled and, while flashing, on whether tickIndex is
 * even. A WinForms Timer steps tickIndex through flashIntervals, setting each next interval and
 * repainting, so even entries are lit and odd ones dark. Setting Flash restarts the cycle at the
 * first interval.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ServoGUI
{
    /// <summary>
    /// A round lamp, lit in ColorOn while Enabled, else in ColorOff. With Flash on it blinks: lit and dark in turn for
    /// the FlashIntervals (milliseconds, "on off on off ..."); tickIndex tells which interval runs.
    /// </summary>
    public class Led : Control
    {
        /// <summary>
        /// Durations in milliseconds, read by the timer handler and by Flash.
        /// </summary>
        public int[] flashIntervals = { 500, 500 };
        public int tickIndex;
        private readonly Timer timer = new Timer();
        private bool flash;

        public Led()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            timer.Tick += (sender, e) =>
            {
                // Wraps around: with {500, 500} the index runs 0, 1, 0, ...; with three entries it
                // runs 0, 1, 2, 0, so entries 2 and 0 make two lit intervals in a row.
                tickIndex = (tickIndex + 1) % flashIntervals.Length;
                // The timer now waits for the interval that has just begun.
                timer.Interval = flashIntervals[tickIndex];
                Invalidate();
            };
        }

        public Color ColorOn { get; set; } = Color.Red;

        public Color ColorOff { get; set; } = SystemColors.Control;

        public string FlashIntervals
        {
            get { return string.Join(" ", flashIntervals); }
            // Splits on spaces and ignores repeated ones, so "200  800" gives {200, 800};
            // int.Parse throws on any word that is not a number. A running timer picks up the new
            // list on its next tick.
            set { flashIntervals = Array.ConvertAll(value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries), int.Parse); }
        }

        public bool Flash
        {
            get { return flash; }
            set
            {
                // Setting the same value again leaves a running blink undisturbed instead of
                // restarting it.
                if (flash == value)
                    return;
                flash = value;
                // Each start begins at the first, lit interval; the timer runs only while
                // flashing.
                tickIndex = 0;
                timer.Interval = flashIntervals[0];
                timer.Enabled = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Enabled decides whether the lamp is lit, so a change has to repaint.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // A disabled lamp is always dark, and an enabled lamp that is not flashing is always
            // lit.
            bool lit = Enabled && (!flash || tickIndex % 2 == 0);
            // One pixel less on each side keeps the outline inside the control.
            var rect = new Rectangle(0, 0, Width - 1, Height - 1);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (var brush = new SolidBrush(lit ? ColorOn : ColorOff))
            {
                e.Graphics.FillEllipse(brush, rect);
            }
            e.Graphics.DrawEllipse(Pens.DimGray, rect);
            base.OnPaint(e);
        }

        protected override void Dispose(bool disposing)
        {
            // The timer belongs to this control and is disposed with it.
            if (disposing)
                timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
