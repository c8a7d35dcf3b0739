/*
 * Keeps one rectangle, clippingRectangle, as its only state, and hosts two thumbs over the adorned
 * element. Dragging the invisible move thumb shifts the rectangle and keeps its size, and dragging
 * the small corner thumb changes its size. Both drags go through Change, which stores the new
 * rectangle, requests a new layout and drawing, and raises CropChanged. ArrangeOverride then
 * places the thumbs from the stored rectangle and OnRender outlines it in red, so the visuals
 * follow each change.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;

namespace Control.View.Controls
{
    /// <summary>
    /// A rectangle over an element that the user moves (dragging inside it) and sizes (dragging its corner); CropChanged
    /// tells each change of ClippingRectangle.
    /// </summary>
    public class CroppingAdorner : Adorner
    {
        private readonly VisualCollection visuals;
        /// <summary>
        /// Opacity 0 draws nothing but leaves the thumb hit-testable over the whole rectangle, so
        /// only the red outline is seen.
        /// </summary>
        private readonly Thumb moveThumb = new Thumb { Opacity = 0, Cursor = System.Windows.Input.Cursors.SizeAll };
        private readonly Thumb sizeThumb = new Thumb { Width = 10, Height = 10, Cursor = System.Windows.Input.Cursors.SizeNWSE };
        private Rect clippingRectangle;

        public event RoutedEventHandler CropChanged;

        public CroppingAdorner(UIElement adornedElement, Rect rect) : base(adornedElement)
        {
            clippingRectangle = rect;
            // The thumbs become visual children of this adorner. sizeThumb comes second, so it
            // lies above moveThumb and takes presses at the corner.
            visuals = new VisualCollection(this) { moveThumb, sizeThumb };
            moveThumb.DragDelta += (sender, args) => Change(new Rect(clippingRectangle.X + args.HorizontalChange, clippingRectangle.Y + args.VerticalChange,
                                                                     clippingRectangle.Width, clippingRectangle.Height));
            // The size is clamped at 1. For example, width 20 with a change of -30 gives 1 rather
            // than -10, so the Rect never receives a negative size.
            sizeThumb.DragDelta += (sender, args) => Change(new Rect(clippingRectangle.X, clippingRectangle.Y,
                                                                     Math.Max(1, clippingRectangle.Width + args.HorizontalChange),
                                                                     Math.Max(1, clippingRectangle.Height + args.VerticalChange)));
        }

        public Rect ClippingRectangle => clippingRectangle;

        private void Change(Rect rect)
        {
            clippingRectangle = rect;
            // The rectangle changes outside layout, so the thumbs need a new arrange and the
            // outline a new render.
            InvalidateArrange();
            InvalidateVisual();
            CropChanged?.Invoke(this, new RoutedEventArgs());
        }

        protected override int VisualChildrenCount => visuals.Count;

        protected override Visual GetVisualChild(int index)
        {
            return visuals[index];
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            moveThumb.Arrange(clippingRectangle);
            // The 10 by 10 handle is offset by half its size, so it is centred on the bottom-right
            // corner.
            sizeThumb.Arrange(new Rect(clippingRectangle.Right - 5, clippingRectangle.Bottom - 5, 10, 10));
            return finalSize;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(null, new Pen(Brushes.Red, 2), clippingRectangle);
        }
    }
}
