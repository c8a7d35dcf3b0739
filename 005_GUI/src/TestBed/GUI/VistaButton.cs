/*
 * Draws a rounded rectangle with a vertical gradient and the control's Text centred on it. A
 * pressed flag, set on mouse down and cleared on mouse up, swaps the gradient's top colour; Click
 * itself comes from the Control base class.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace VistaButtonTest
{
    /// <summary>
    /// A glossy rounded button showing ButtonText; a click raises Click.
    /// </summary>
    public class VistaButton : Control
    {
        /// <summary>
        /// True from mouse down to mouse up; OnPaint chooses the top colour by it.
        /// </summary>
        private bool pressed;

        public VistaButton()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        public string ButtonText
        {
            get { return Text; }
            set
            {
                // ButtonText is another name for Text, which OnPaint draws.
                Text = value;
                Invalidate();
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Repaints so the pressed colour shows before the base class raises MouseDown.
            pressed = true;
            Invalidate();
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            pressed = false;
            Invalidate();
            base.OnMouseUp(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var rect = new Rectangle(0, 0, Width - 1, Height - 1);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (var path = new GraphicsPath())
            {
                // The corner radius is at most 8 and at most half the height, so on a 10-pixel
                // button it is 5 and the top and bottom arcs do not overlap.
                int r = System.Math.Min(8, Height / 2);
                // Four quarter arcs go clockwise from the top-left corner, and CloseFigure joins
                // their ends with straight sides.
                path.AddArc(rect.X, rect.Y, 2 * r, 2 * r, 180, 90);
                path.AddArc(rect.Right - 2 * r, rect.Y, 2 * r, 2 * r, 270, 90);
                path.AddArc(rect.Right - 2 * r, rect.Bottom - 2 * r, 2 * r, 2 * r, 0, 90);
                path.AddArc(rect.X, rect.Bottom - 2 * r, 2 * r, 2 * r, 90, 90);
                path.CloseFigure();
                // Top to bottom: White, or SteelBlue while pressed, fading to DimGray.
                using (var brush = new LinearGradientBrush(rect, pressed ? Color.SteelBlue : Color.White, Color.DimGray, 90f))
                {
                    e.Graphics.FillPath(brush, path);
                }
                e.Graphics.DrawPath(Pens.Black, path);
            }
            TextRenderer.DrawText(e.Graphics, Text, Font, rect, Color.Black, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            base.OnPaint(e);
        }
    }
}
