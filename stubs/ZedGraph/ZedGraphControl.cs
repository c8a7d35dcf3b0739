// Stand-in: ZedGraph's Windows Forms control, which no registry serves (see GraphPane.cs). It draws its GraphPane; the
// scroll, zoom and edit settings the designers set are kept and not acted on.
using System.Windows.Forms;

namespace ZedGraph
{
    public class ZedGraphControl : UserControl
    {
        public ZedGraphControl()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
        }

        public GraphPane GraphPane { get; } = new GraphPane();

        public MouseButtons EditButtons { get; set; }
        public Keys PanModifierKeys { get; set; }
        public double ScrollGrace { get; set; }
        public double ScrollMaxX { get; set; }
        public double ScrollMaxY { get; set; }
        public double ScrollMaxY2 { get; set; }
        public double ScrollMinX { get; set; }
        public double ScrollMinY { get; set; }
        public double ScrollMinY2 { get; set; }
        public bool IsScrollY2 { get; set; }
        public bool IsShowHScrollBar { get; set; }
        public bool IsShowVScrollBar { get; set; }
        public bool IsShowPointValues { get; set; }
        public bool IsPrintKeepAspectRatio { get; set; }
        public bool IsEnableZoom { get; set; } = true;

        /// <summary>
        /// Fits the bounds not set to the curves.
        /// </summary>
        public void AxisChange()
        {
            GraphPane.AxisChange();
        }

        /// <summary>
        /// Lets every bound of the pane follow the curves again.
        /// </summary>
        public void RestoreScale(GraphPane pane)
        {
            foreach (Axis axis in new[] { pane.XAxis, pane.YAxis, pane.Y2Axis })
            {
                axis.Scale.MinAuto = true;
                axis.Scale.MaxAuto = true;
            }
            pane.AxisChange();
            Invalidate();
        }

        /// <summary>
        /// The Paint handlers run with the pane laid out for the control's size, before the pane is drawn.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            GraphPane.Rect = ClientRectangle;
            base.OnPaint(e);
            GraphPane.Draw(e.Graphics);
        }
    }
}
