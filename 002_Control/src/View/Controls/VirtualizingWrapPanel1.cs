/*
 * Implements IScrollInfo, so the ScrollViewer that hosts it reads the extent, viewport and offset
 * from the panel, counted in columns across and in rows down. MeasureOverride takes the item size
 * from the first child, the rows from the available height and the columns from the child count.
 * It then clamps the current offset again, which also notifies the owner and requests an arrange.
 * ArrangeOverride puts child i in column i / rows and row i % rows, shifted left by offset
 * columns. Vertical scrolling does nothing, and VerticalOffset stays 0.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Control.View.Controls
{
    /// <summary>
    /// The thumbnails' panel: items of one size in columns, top to bottom then left to right, scrolled sideways a column
    /// at a time (its offsets count columns).
    /// </summary>
    public class VirtualizingWrapPanel1 : Panel, IScrollInfo
    {
        /// <summary>
        /// The item size is 1 by 1 until a child is measured, and it keeps its last value once the
        /// children are gone.
        /// </summary>
        private Size item = new Size(1, 1);
        private Size viewport;
        private int rows = 1;
        private int columns;
        private double offset;

        protected override Size MeasureOverride(Size availableSize)
        {
            foreach (UIElement child in InternalChildren)
                child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            if (InternalChildren.Count > 0)
                item = InternalChildren[0].DesiredSize;
            viewport = availableSize;
            // For example, a height of 250 with items 100 high gives 2 rows. A height of 50 gives
            // 0, which is raised to 1.
            rows = Math.Max(1, (int)(availableSize.Height / Math.Max(1, item.Height)));
            // This is ceiling division: 5 items in 2 rows need 3 columns.
            columns = (InternalChildren.Count + rows - 1) / rows;
            SetHorizontalOffset(offset);
            ScrollOwner?.InvalidateScrollInfo();
            return new Size(double.IsInfinity(availableSize.Width) ? columns * item.Width : availableSize.Width, rows * item.Height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            for (int i = 0; i < InternalChildren.Count; i++)
                InternalChildren[i].Arrange(new Rect(new Point((i / rows - offset) * item.Width, i % rows * item.Height), item));
            return finalSize;
        }

        public void LineLeft() => SetHorizontalOffset(offset - 1);
        public void LineRight() => SetHorizontalOffset(offset + 1);
        public void PageLeft() => SetHorizontalOffset(offset - ViewportWidth);
        public void PageRight() => SetHorizontalOffset(offset + ViewportWidth);
        public void MouseWheelUp() => LineLeft();
        public void MouseWheelDown() => LineRight();
        public void MouseWheelLeft() => LineLeft();
        public void MouseWheelRight() => LineRight();
        public void LineUp() { }
        public void LineDown() { }
        public void PageUp() { }
        public void PageDown() { }

        public void SetHorizontalOffset(double value)
        {
            // The value is rounded to a whole column and clamped. With 10 columns and 4 visible,
            // 8.3 becomes min(8, 6) = 6. With fewer columns than are visible, the upper bound is
            // negative and the result is 0.
            offset = Math.Max(0, Math.Min(Math.Round(value), ExtentWidth - ViewportWidth));
            ScrollOwner?.InvalidateScrollInfo();
            InvalidateArrange();
        }

        public void SetVerticalOffset(double value) { }

        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            // The column is the index of the visual's container divided by rows. When no container
            // is found, IndexOf returns -1.
            int column = InternalChildren.IndexOf(ItemsControl.ContainerFromElement(ItemsControl.GetItemsOwner(this), visual) as UIElement) / rows;
            if (column < offset)
                SetHorizontalOffset(column);
            else if (column >= offset + ViewportWidth)
                SetHorizontalOffset(column - ViewportWidth + 1);
            return rectangle;
        }

        public bool CanVerticallyScroll { get; set; }
        public bool CanHorizontallyScroll { get; set; }
        public double ExtentWidth => columns;
        public double ExtentHeight => rows;
        /// <summary>
        /// At least one column counts as visible, even when the panel is narrower than an item.
        /// </summary>
        public double ViewportWidth => Math.Max(1, Math.Floor(viewport.Width / Math.Max(1, item.Width)));
        public double ViewportHeight => rows;
        public double HorizontalOffset => offset;
        public double VerticalOffset => 0;
        public ScrollViewer ScrollOwner { get; set; }
    }
}
