/*
 * Links the preview's visuals to a PreviewVM taken from root's DataContext and to the tool chosen
 * in App.VM.UIVM. On each change of DataContext it moves its PropertyChanged subscription to the
 * new view model, passes it the viewport's size and redraws the scroll and the tiles. From then
 * on, scroll-position properties move the scroll transform, and image or duplication properties
 * rebuild the tiles. The mouse handlers share dragStart, dragging and draggingImage. The press
 * captures the mouse and picks the kind of drag, each move shows the shadow image, the zoom
 * rectangle or the pan, and the release ends the capture and commits a move or a zoom.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Shapes;
using Control.ViewModel;

namespace Control.View.Controls
{
    /// <summary>
    /// The preview of the selected page on the engraving field, with its rulers, the head's caret and the duplicates
    /// of the page's image. The mouse pans, zooms (wheel, or a rectangle with the zoom tool), moves the image with the
    /// move tool, deletes or restores a duplicate with the duplicate tool and sets the head's target with the focus tool.
    /// </summary>
    public partial class PreviewControl : UserControl
    {
        private PreviewVM vm;
        private Point dragStart;
        private bool dragging;
        private bool draggingImage;

        public PreviewControl()
        {
            InitializeComponent();
            root.DataContextChanged += (sender, args) =>
            {
                // The old view model is unsubscribed, so it stops calling into this control once
                // it is replaced.
                if (vm != null)
                    vm.PropertyChanged -= OnVMPropertyChanged;
                vm = root.DataContext as PreviewVM;
                if (vm == null)
                    return;
                vm.PropertyChanged += OnVMPropertyChanged;
                // Viewport_SizeChanged only reaches the view model present at that time, so a new
                // view model gets the current size here.
                vm.ViewportWidth = viewport.ActualWidth;
                vm.ViewportHeight = viewport.ActualHeight;
                Scroll();
                UpdateDuplication();
            };
        }

        private void OnVMPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            switch (args.PropertyName)
            {
                case "ScrollPositionPixelsX":
                case "ScrollPositionPixelsY":
                    Scroll();
                    break;
                case "Uri":
                case "PreviewDuplication":
                case "ImageSizePixelsX":
                case "ImageSizePixelsY":
                case "DuplicationGapPixelsX":
                case "DuplicationGapPixelsY":
                    UpdateDuplication();
                    break;
            }
        }

        private void Scroll()
        {
            // The offset is negated: a scroll position of 100 pixels moves the content 100 pixels
            // left.
            scroll.X = -vm.ScrollPositionPixelsX;
            scroll.Y = -vm.ScrollPositionPixelsY;
        }

        /// <summary>Shows the page's image once for each tile of its duplication that is not deleted.</summary>
        public void UpdateDuplication()
        {
            // The tiles are rebuilt from scratch each time, so with no view model the preview
            // shows none.
            tiles.Children.Clear();
            if (vm == null)
                return;
            var dup = vm.PreviewDuplication;
            for (int row = 0; row < dup.Rows; row++)
                for (int col = 0; col < dup.Cols; col++)
                {
                    if (dup.DeletedTiles.Contains(new CommonCS.PointT<int>(col + 1, row + 1)))   // tiles count from 1
                        continue;
                    // Each tile is placed by its margin. For example, with an image 200 pixels
                    // wide and a gap of 10, the tile with col 2 starts at 2 × 210 = 420.
                    var image = new Image
                    {
                        Width = vm.ImageSizePixelsX,
                        Height = vm.ImageSizePixelsY,
                        Stretch = System.Windows.Media.Stretch.Fill,
                        HorizontalAlignment = HorizontalAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Top,
                        Margin = new Thickness(col * (vm.ImageSizePixelsX + vm.DuplicationGapPixelsX), row * (vm.ImageSizePixelsY + vm.DuplicationGapPixelsY), 0, 0),
                    };
                    image.SetBinding(Image.SourceProperty, new Binding("Source") { Source = shadowImage });   // one download asked for a missing preview
                    tiles.Children.Add(image);
                }
        }

        private Point FieldPosition(MouseEventArgs e)
        {
            return e.GetPosition(field);
        }

        private void Viewport_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (vm == null)
                return;
            vm.ViewportWidth = e.NewSize.Width;
            vm.ViewportHeight = e.NewSize.Height;
        }

        private void Viewport_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            vm?.OnWheelDelta(e.Delta, FieldPosition(e));
        }

        private void Viewport_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (vm == null)
                return;
            Focus();
            e.Handled = true;   // the preview's own press: the window does not take it for a drag of itself
            dragStart = e.GetPosition(viewport);
            draggingImage = App.VM.UIVM.MoveChecked && tiles.IsMouseOver;   // read before the viewport holds the mouse
            // dragging is true only if the capture succeeds. Without it, the later moves and the
            // release do nothing.
            dragging = viewport.CaptureMouse();
            if (App.VM.UIVM.FillChecked && e.ChangedButton == MouseButton.Left)
            {
                Point tile = e.GetPosition(tiles);   // the duplicate tool deletes or restores the tile clicked (tiles count from 1)
                // For example, with an image 200 pixels wide and a gap of 10, a click at x 430
                // gives floor(430 / 210) + 1 = column 3. A click at 205, inside the gap, gives
                // column 1, so a gap counts with the tile on its left.
                vm.FillPanelDuplication.ToggleDeleted((int)System.Math.Floor(tile.X / (vm.ImageSizePixelsX + vm.DuplicationGapPixelsX)) + 1,
                                                      (int)System.Math.Floor(tile.Y / (vm.ImageSizePixelsY + vm.DuplicationGapPixelsY)) + 1);
            }
            if (App.VM.UIVM.FocusChecked && e.ChangedButton == MouseButton.Left)
            {
                // The click's position on the field is turned into inches and becomes the head's
                // target.
                Point inches = vm.ScreenToEngraver(FieldPosition(e));
                vm.Server.ConnectedMachine.TargetCaretPositionInchesX = inches.X;
                vm.Server.ConnectedMachine.TargetCaretPositionInchesY = inches.Y;
            }
        }

        private void Viewport_MouseMove(object sender, MouseEventArgs e)
        {
            if (vm == null)
                return;
            // The pointer's position is reported on every move, whether or not a drag is under
            // way.
            vm.CurrentPosition = FieldPosition(e);
            if (!dragging)
                return;
            Vector offset = e.GetPosition(viewport) - dragStart;
            if (draggingImage)
            {
                // During an image drag dragStart stays where it was pressed, so the offset is the
                // whole distance since the press, and the shadow image follows it.
                vm.ShadowImageOffset = offset;
                vm.ShadowImageVisibility = Visibility.Visible;
            }
            else if (App.VM.UIVM.ZoomChecked)
            {
                // A Rect built from two points has a positive size even when the drag goes up and
                // to the left.
                Rect rect = new Rect(dragStart, e.GetPosition(viewport));
                vm.SelectionRect = rect;
                // The selection is drawn at the drag's viewport rectangle, shifted by the current
                // scroll position.
                Canvas.SetLeft(selection, rect.X + vm.ScrollPositionPixelsX);
                Canvas.SetTop(selection, rect.Y + vm.ScrollPositionPixelsY);
                selection.Width = rect.Width;
                selection.Height = rect.Height;
                selection.Visibility = Visibility.Visible;
            }
            else
            {
                // In a pan, dragStart is reset after each move, so each offset is only the step
                // since the last move. Dragging 30 pixels right lowers the scroll position by 30,
                // and the content follows the mouse.
                vm.ScrollPositionPixelsX -= offset.X;
                vm.ScrollPositionPixelsY -= offset.Y;
                dragStart = e.GetPosition(viewport);
            }
        }

        private void Viewport_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // A release without a captured press is ignored.
            if (vm == null || !dragging)
                return;
            dragging = false;
            viewport.ReleaseMouseCapture();
            Vector offset = e.GetPosition(viewport) - dragStart;
            if (draggingImage)
            {
                // The shadow is hidden and reset, and the image is then moved by the whole offset
                // since the press.
                vm.ShadowImageVisibility = Visibility.Hidden;
                vm.ShadowImageOffset = new Vector();
                vm.RelocateByMouseOffset(offset);
            }
            else if (App.VM.UIVM.ZoomChecked)
            {
                selection.Visibility = Visibility.Collapsed;
                // The zoom rectangle runs from the press, shifted by the scroll position, to the
                // release's field position. A pan needs no step here, since each move already
                // scrolled.
                vm.OnMouseUp(e.ChangedButton == MouseButton.Left, new Rect(dragStart + new Vector(vm.ScrollPositionPixelsX, vm.ScrollPositionPixelsY), FieldPosition(e)));
            }
        }
    }
}
