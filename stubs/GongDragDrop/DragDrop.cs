// Stand-in for gong-wpf-dragdrop's DragDrop (not served by any registry): the attached properties that turn on the
// dragging of a list's items (IsDragSource) and the dropping on a list (IsDropTarget), handing each drag-over and drop
// to the list's DropHandler (DefaultDropHandler when none is set) with the index before which the items would go;
// and DefaultDropHandler, which accepts, as a move, the items dragged from such a list. No insertion mark is drawn.
// XAML names the namespace as for the real library: xmlns:dd="urn:gong-wpf-dragdrop".
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("urn:gong-wpf-dragdrop", "GongSolutions.Wpf.DragDrop")]

namespace GongSolutions.Wpf.DragDrop
{
    public static class DragDrop
    {
        private const string DataFormat = "GongSolutions.Wpf.DragDrop";

        public static readonly DependencyProperty IsDragSourceProperty = DependencyProperty.RegisterAttached(
            "IsDragSource", typeof(bool), typeof(DragDrop), new PropertyMetadata(false, OnIsDragSourceChanged));

        public static readonly DependencyProperty IsDropTargetProperty = DependencyProperty.RegisterAttached(
            "IsDropTarget", typeof(bool), typeof(DragDrop), new PropertyMetadata(false, OnIsDropTargetChanged));

        public static readonly DependencyProperty DropHandlerProperty = DependencyProperty.RegisterAttached(
            "DropHandler", typeof(IDropTarget), typeof(DragDrop));

        public static bool GetIsDragSource(UIElement element) { return (bool)element.GetValue(IsDragSourceProperty); }
        public static void SetIsDragSource(UIElement element, bool value) { element.SetValue(IsDragSourceProperty, value); }
        public static bool GetIsDropTarget(UIElement element) { return (bool)element.GetValue(IsDropTargetProperty); }
        public static void SetIsDropTarget(UIElement element, bool value) { element.SetValue(IsDropTargetProperty, value); }
        public static IDropTarget GetDropHandler(UIElement element) { return (IDropTarget)element.GetValue(DropHandlerProperty); }
        public static void SetDropHandler(UIElement element, IDropTarget value) { element.SetValue(DropHandlerProperty, value); }

        public static IDropTarget DefaultDropHandler { get; } = new MoveDropHandler();

        private class MoveDropHandler : IDropTarget
        {
            public void DragOver(IDropInfo dropInfo)
            {
                dropInfo.Effects = dropInfo.DragInfo != null ? DragDropEffects.Move : DragDropEffects.None;
            }

            /// <summary>Nothing: the suite's lists hand their drops to their own handler.</summary>
            public void Drop(IDropInfo dropInfo)
            {
            }
        }

        private class DragInfo : IDragInfo
        {
            public IEnumerable SourceItems { get; set; }
        }

        private class DropInfo : IDropInfo
        {
            public IDragInfo DragInfo { get; set; }
            public int InsertIndex { get; set; }
            public DragDropEffects Effects { get; set; }
        }

        // The item the left button was pressed on, and where: a drag starts when the mouse has moved far enough.
        private static object pressedItem;
        private static Point pressedAt;

        private static void OnIsDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var list = (ItemsControl)d;
            list.PreviewMouseLeftButtonDown -= OnSourceMouseDown;
            list.PreviewMouseMove -= OnSourceMouseMove;
            if ((bool)e.NewValue)
            {
                list.PreviewMouseLeftButtonDown += OnSourceMouseDown;
                list.PreviewMouseMove += OnSourceMouseMove;
            }
        }

        private static void OnIsDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var list = (ItemsControl)d;
            list.AllowDrop = (bool)e.NewValue;
            list.DragOver -= OnTargetDragOver;
            list.Drop -= OnTargetDrop;
            if ((bool)e.NewValue)
            {
                list.DragOver += OnTargetDragOver;
                list.Drop += OnTargetDrop;
            }
        }

        private static void OnSourceMouseDown(object sender, MouseButtonEventArgs e)
        {
            var list = (ItemsControl)sender;
            DependencyObject container = ItemsControl.ContainerFromElement(list, (DependencyObject)e.OriginalSource);
            pressedItem = container == null ? null : list.ItemContainerGenerator.ItemFromContainer(container);
            pressedAt = e.GetPosition(list);
        }

        private static void OnSourceMouseMove(object sender, MouseEventArgs e)
        {
            var list = (ItemsControl)sender;
            if (pressedItem == null || e.LeftButton != MouseButtonState.Pressed)
                return;
            Vector moved = e.GetPosition(list) - pressedAt;
            if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance
                && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
                return;
            var listBox = list as ListBox;
            IEnumerable items = listBox != null && listBox.SelectedItems.Contains(pressedItem)
                ? listBox.SelectedItems.Cast<object>().OrderBy(item => list.Items.IndexOf(item)).ToList()
                : new[] { pressedItem };
            pressedItem = null;
            System.Windows.DragDrop.DoDragDrop(list, new DataObject(DataFormat, new DragInfo { SourceItems = items }), DragDropEffects.Move);
        }

        private static void OnTargetDragOver(object sender, DragEventArgs e)
        {
            IDropInfo dropInfo = CreateDropInfo((ItemsControl)sender, e);
            (GetDropHandler((UIElement)sender) ?? DefaultDropHandler).DragOver(dropInfo);
            e.Effects = dropInfo.Effects;
            e.Handled = true;
        }

        private static void OnTargetDrop(object sender, DragEventArgs e)
        {
            IDropInfo dropInfo = CreateDropInfo((ItemsControl)sender, e);
            (GetDropHandler((UIElement)sender) ?? DefaultDropHandler).Drop(dropInfo);
            e.Handled = true;
        }

        /// <summary>
        /// The insert index: that of the item under the mouse, or the next one when the mouse is on the item's second
        /// half (its right half in a panel whose Orientation is horizontal, its lower half in any other, as in a vertical
        /// stack or the thumbnails' columns); the end when no item is there.
        /// </summary>
        private static IDropInfo CreateDropInfo(ItemsControl list, DragEventArgs e)
        {
            var dropInfo = new DropInfo { DragInfo = e.Data.GetData(DataFormat) as IDragInfo, InsertIndex = list.Items.Count };
            var container = ItemsControl.ContainerFromElement(list, (DependencyObject)e.OriginalSource) as FrameworkElement;
            if (container == null)
                return dropInfo;
            DependencyObject panel = VisualTreeHelper.GetParent(container);
            bool vertical = panel.GetType().GetProperty("Orientation")?.GetValue(panel) as Orientation? != Orientation.Horizontal;
            Point at = e.GetPosition(container);
            bool secondHalf = vertical ? at.Y > container.ActualHeight / 2 : at.X > container.ActualWidth / 2;
            dropInfo.InsertIndex = list.ItemContainerGenerator.IndexFromContainer(container) + (secondHalf ? 1 : 0);
            return dropInfo;
        }
    }
}
