/*
 * Draws a round gauge: a dial with a gradient fill, a red arc around the recommended value, eleven
 * ticks with a label on every other one, the caption, the value in figures and a needle. Angle
 * places every value on the scale by clamping it into the range and mapping it linearly onto 270
 * degrees that start at 135 degrees, and OnCircle turns an angle and a radius into a point.
 * Setting Value repaints at once, while the other properties show on the next paint.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ServoGUI.Widgets
{
    /// <summary>
    /// A round dial: a needle at Value over a 270 degree scale from MinValue to MaxValue, a red band of ThresholdPercent
    /// of the range around RecommendedValue, the DialText and the value in figures. Glossiness (percent) lightens the
    /// dial towards its top.
    /// </summary>
    public class AquaGauge : Control
    {
        /// <summary>
        /// Backing field for Value; OnPaint reads it directly, both for the needle and for the
        /// figures.
        /// </summary>
        private float value;

        public AquaGauge()
        {
            // ResizeRedraw repaints the whole dial at its new size, and double buffering keeps
            // frequent Value changes from flickering.
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        public Color DialColor { get; set; } = Color.Lavender;
        public string DialText { get; set; } = "";
        public float Glossiness { get; set; }
        public float MaxValue { get; set; } = 100;
        public float MinValue { get; set; }
        public float RecommendedValue { get; set; }
        public float ThresholdPercent { get; set; }

        public float Value
        {
            get { return value; }
            set
            {
                this.value = value;
                // Only Value repaints by itself; changing a colour, the range or the band shows
                // only when the control is next painted.
                Invalidate();
            }
        }

        /// <summary>
        /// Where a value stands on the scale, in degrees clockwise from the X axis.
        /// </summary>
        private float Angle(float v)
        {
            // With MinValue 0 and MaxValue 100, a value of 0 gives 135 (lower left), 50 gives 270
            // (straight up, as screen Y grows downward) and 100 gives 405 (lower right); values
            // outside the range are clamped, so the needle stops at the ends.
            return 135f + 270f * (Math.Max(MinValue, Math.Min(MaxValue, v)) - MinValue) / (MaxValue - MinValue);
        }

        private PointF OnCircle(PointF center, float radius, float angle)
        {
            // Degrees to radians; with Y pointing down, growing angles run clockwise on screen.
            double a = angle * Math.PI / 180;
            return new PointF(center.X + radius * (float)Math.Cos(a), center.Y + radius * (float)Math.Sin(a));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // The smaller side minus 2 leaves a one-pixel margin for the outline, so the dial
            // square starts at (1,1).
            float size = Math.Min(Width, Height) - 2;
            float radius = size / 2;
            var dial = new RectangleF(1, 1, size, size);
            var center = new PointF(1 + radius, 1 + radius);
            // A 90 degree gradient runs from the top, in DialColor lightened by Glossiness/100,
            // down to plain DialColor at the bottom.
            using (var brush = new LinearGradientBrush(dial, ControlPaint.Light(DialColor, Glossiness / 100f), DialColor, 90f))
            {
                g.FillEllipse(brush, dial);
            }
            g.DrawEllipse(Pens.SlateGray, dial);

            // Half of ThresholdPercent of the range on each side: ThresholdPercent 10 over 0..100
            // gives 5, so the arc runs from Angle(R-5) to Angle(R+5); near the ends the clamping
            // in Angle shortens it.
            float band = ThresholdPercent / 200f * (MaxValue - MinValue);
            float from = Angle(RecommendedValue - band);
            using (var red = new Pen(Color.Red, 3))
            {
                // Drawn 8 pixels inside the rim, with the sweep taken as the difference of the two
                // clamped angles.
                g.DrawArc(red, RectangleF.Inflate(dial, -8, -8), from, Angle(RecommendedValue + band) - from);
            }

            // The font scales with the dial, but never below 6 points.
            using (var font = new Font(Font.FontFamily, Math.Max(6f, size / 18)))
            using (var centered = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                for (int i = 0; i <= 10; i++)
                {
                    // 27 degrees times 10 steps spans the same 270 degrees as Angle; ticks 0, 5
                    // and 10 are long (14 px), the rest short (9 px), and even ticks get labels,
                    // such as 0, 20, ..., 100 for a 0..100 range.
                    float angle = 135f + 27f * i;
                    g.DrawLine(Pens.Black, OnCircle(center, radius - 4, angle), OnCircle(center, radius - (i % 5 == 0 ? 14 : 9), angle));
                    if (i % 2 == 0)
                        g.DrawString((MinValue + (MaxValue - MinValue) * i / 10).ToString("0.#"), font, Brushes.Black, OnCircle(center, radius - 24, angle), centered);
                }
                // The caption sits a third of the radius below the centre, and the value 0.6 of
                // the radius below it.
                g.DrawString(DialText, font, Brushes.Black, center.X, center.Y + radius / 3, centered);
                g.DrawString(value.ToString("0.##"), font, Brushes.DarkBlue, center.X, center.Y + radius * 0.6f, centered);
            }
            using (var needle = new Pen(Color.DarkRed, 2))
            {
                // The needle is drawn after the text so it lies on top, and the hub drawn next
                // covers its base.
                g.DrawLine(needle, center, OnCircle(center, radius - 16, Angle(value)));
            }
            g.FillEllipse(Brushes.DimGray, center.X - 4, center.Y - 4, 8, 8);
            base.OnPaint(e);
        }
    }
}
