/*
 * Shows an imported 3D model in a HelixToolkit viewport with three movable planes. While a plane
 * is held with the mouse, every mesh in the model is cut by it, and the cut is drawn as colored
 * tubes appended after the viewport's base children. The field _view1BaseChildLastIndex marks
 * where those base children end, so each redraw or cancel removes only slice tubes. The last-moved
 * flags record which plane was used, and AcceptSlice turns that plane's tubes into 2D device-unit
 * polylines for a print job view. Loading wires up the owner window, the viewport service and the
 * mouse gestures, then starts the file open command.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Interop;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using HelixToolkit.Wpf;

using Import3D.Model;
using Import3D.ViewModel;

using File = System.IO.File;

namespace Import3D
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        private MainViewModel _vm;
        #region Private Properties
        /// <summary>
        /// Index of the last viewport child that belongs to the base scene; every child after it is
        /// a slice tube. It is set on load and moved forward by AcceptSlice.
        /// </summary>
        private int _view1BaseChildLastIndex;

        #endregion

        #region Public interface

        public MainWindow()
        {
            InitializeComponent();

            Closing += (s, e) => ViewModelLocator.Cleanup();

            Loaded += MainWindow_Loaded;

            _yzMoving = false;
            _xzMoving = false;
            _xyMoving = false;

            _yzLastMoved = false;
            _xzLastMoved = false;
            _xyLastMoved = false;
            // Walks up at most five parents from the clicked element. If one of them is the window
            // itself, DragMove is called, so pressing on window content drags the window. The walk
            // stops at the first element with no FrameworkElement parent.
            MouseDown += (o, e) =>
            {
                // DragMove needs the left button to be down, so any other button, or a left button
                // already released, is ignored.
                if (e.ChangedButton != MouseButton.Left || Mouse.LeftButton != MouseButtonState.Pressed)
                    return;

                //  If the source of this mouse down is actually a depth-2 child of this form, then act like
                //  the user grabbed the form's title bar.

                var src = e.OriginalSource as FrameworkElement;

                for (int ii = 0; ii < 5; ++ii)
                {
                    if (src == null || src.Parent == null) return;
                    if (src.Parent == this)
                    {
                        DragMove();
                        break;
                    }
                    src = src.Parent as FrameworkElement;
                }
            };
        }

        #endregion


        #region Private Methods

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Without a MainViewModel as DataContext, all setup is skipped, including the
            // automatic file open.
            _vm = DataContext as MainViewModel;
            if (_vm == null) return;

            //  Make the calling app's window the owner of this window.

            ICommandLine cl = SimpleIoc.Default.GetInstance<ICommandLine>();
            WindowInteropHelper x = new WindowInteropHelper(this);

            // A zero handle means no owner was passed, so the window stays unowned.
            if (cl.OwnerWindowHandle != IntPtr.Zero)
            x.Owner = cl.OwnerWindowHandle;

            //  Tell the viewport service some important WPF things.

            IViewportService vps = SimpleIoc.Default.GetInstance<IViewportService>();
            vps.Viewport = View1;
            vps.TheMainWindow = this;
            vps.GridLines = Grid;

            // A plain left drag rotates the view and a Ctrl+left drag pans it.
            View1.RotateGesture.Modifiers = ModifierKeys.None;
            View1.RotateGesture.MouseAction = MouseAction.LeftClick;
            View1.PanGesture.Modifiers = ModifierKeys.Control;
            View1.PanGesture.MouseAction = MouseAction.LeftClick;

            // Recorded once the XAML children exist and before any slice tube is added, so later
            // removals stop at this index.
            _view1BaseChildLastIndex = View1.Children.Count - 1;

            // Opening a file is the first thing the user sees once the window has loaded.
            _vm.FileOpenCommand.Execute(null);
        }

        //  Engraver slices.

        private bool _yzMoving;
        private bool _yzLastMoved;

        /// <summary>
        /// Redraws the slice on each move only while the plane holds capture, then reports the
        /// plane's X translation to the view model.
        /// </summary>
        private void PlaneYZManipulator_OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!_yzMoving) return;

            DrawYZSlice();

            var transform = PlaneYZ.GetTransform();
            double offset = transform.OffsetX;
            ((MainViewModel) DataContext).ShowSliceOffset(offset);
        }

        /// <summary>
        /// Capture makes this plane the only last-moved one, and AcceptSlice picks its 2D
        /// projection from these flags.
        /// </summary>
        private void PlaneYZManipulator_OnGotMouseCapture(object sender, MouseEventArgs e)
        {
            _yzMoving = true;
            _yzLastMoved = true;
            _xyLastMoved = false;
            _xzLastMoved = false;
        }

        private void PlaneYZManipulator_OnLostMouseCapture(object sender, MouseEventArgs e)
        {
            _yzMoving = false;
        }

        /// <summary>
        /// Sets the same flags as capture so the flags agree when called from outside. Old tubes
        /// are removed, the intersection flag is cleared, and then each GeometryModel3D in the
        /// loaded model adds its own contours.
        /// </summary>
        public void DrawYZSlice()
        {
            _yzLastMoved = true;
            _xyLastMoved = false;
            _xzLastMoved = false;
            // Children are removed from the end backwards so that the indices still to be visited
            // are not shifted.
            for (int ii = View1.Children.Count - 1; ii > _view1BaseChildLastIndex; --ii)
                View1.Children.RemoveAt(ii);
            ((MainViewModel)DataContext).SliceIntersectsObject = false;
            LoadedModel.Traverse<GeometryModel3D>(AddYZContours);
        }

        /// <summary>
        /// Tube diameter is the largest bounds extent divided by this value. For example, a mesh of
        /// 50 x 20 x 10 gives tubes 0.5 wide.
        /// </summary>
        const double ContourThicknessDivider = 100.0;

        /// <summary>
        /// The cutting plane lies at the YZ plane's origin X plus its current X offset, with its
        /// normal along X. Segments with ends within 1e-6 of each other are joined into polylines,
        /// and each non-empty polyline becomes a red tube.
        /// </summary>
        private void AddYZContours(GeometryModel3D model, Transform3D transform)
        {
            var bounds = model.Bounds;
            var dimension = Math.Max(bounds.SizeX, bounds.SizeY);
            dimension = Math.Max(bounds.SizeZ, dimension);
            double thickness = dimension / ContourThicknessDivider;
            double yzOrigin = PlaneYZ.Origin.X + PlaneYZ.GetTransform().OffsetX;
            var segments = MeshGeometryHelper.GetContourSegments(model.Geometry as MeshGeometry3D,
                new Point3D(yzOrigin, 0, 0), new Vector3D(1.0, 0, 0));
            bool foundIntersection = false;
            foreach (var polyline in MeshGeometryHelper.CombineSegments(segments, 1e-6))
            {
                if (polyline.Count == 0) continue;

                View1.Children.Add(new TubeVisual3D { Path = new Point3DCollection(polyline), Diameter = thickness, Fill = _xAxisBrush });
                foundIntersection = true;
            }
            // This only ever sets the flag to true, so a hit on any one mesh stays set while later
            // meshes are traversed. The flag is reset only in the Draw methods.
            if (foundIntersection)
                ((MainViewModel)DataContext).SliceIntersectsObject = true;
        }

        private bool _xyMoving;
        private bool _xyLastMoved;

        /// <summary>
        /// Same as the YZ handler, but it reports the Z offset of the XY plane.
        /// </summary>
        private void PlaneXYManipulator_OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!_xyMoving) return;

            DrawXYSlice();

            var transform = PlaneXY.GetTransform();
            double offset = transform.OffsetZ;
            ((MainViewModel) DataContext).ShowSliceOffset(offset);
        }

        private void PlaneXYManipulator_OnGotMouseCapture(object sender, MouseEventArgs e)
        {
            _xyMoving = true;
            _yzLastMoved = false;
            _xyLastMoved = true;
            _xzLastMoved = false;
        }

        private void PlaneXYManipulator_OnLostMouseCapture(object sender, MouseEventArgs e)
        {
            _xyMoving = false;
        }

        /// <summary>
        /// Same sequence as DrawYZSlice, but it marks XY as the last-moved plane.
        /// </summary>
        public void DrawXYSlice()
        {
            _yzLastMoved = false;
            _xyLastMoved = true;
            _xzLastMoved = false;
            for (int ii = View1.Children.Count - 1; ii > _view1BaseChildLastIndex; --ii)
                View1.Children.RemoveAt(ii);
            ((MainViewModel)DataContext).SliceIntersectsObject = false;
            LoadedModel.Traverse<GeometryModel3D>(AddXYContours);
        }

        /// <summary>
        /// Cuts each mesh with a plane normal to Z, at the XY plane's origin Z plus its Z offset,
        /// and draws blue tubes.
        /// </summary>
        private void AddXYContours(GeometryModel3D model, Transform3D transform)
        {
            var bounds = model.Bounds;
            var dimension = Math.Max(bounds.SizeX, bounds.SizeY);
            dimension = Math.Max(bounds.SizeZ, dimension);
            double thickness = dimension / ContourThicknessDivider;
            double xyOrigin = PlaneXY.Origin.Z + PlaneXY.GetTransform().OffsetZ;
            var segments = MeshGeometryHelper.GetContourSegments(model.Geometry as MeshGeometry3D,
                new Point3D(0, 0, xyOrigin), new Vector3D(0, 0, 1.0));
            bool foundIntersection = false;
            foreach (var polyline in MeshGeometryHelper.CombineSegments(segments, 1e-6))
            {
                if (polyline.Count == 0) continue;

                View1.Children.Add(new TubeVisual3D { Path = new Point3DCollection(polyline), Diameter = thickness, Fill = _zAxisBrush });
                foundIntersection = true;
            }
            if (foundIntersection)
                ((MainViewModel)DataContext).SliceIntersectsObject = true;
        }

        private bool _xzMoving;
        private bool _xzLastMoved;

        /// <summary>
        /// Same as the YZ handler, but it reports the Y offset of the XZ plane.
        /// </summary>
        private void PlaneXZManipulator_OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!_xzMoving) return;

            DrawXZSlice();

            var transform = PlaneXZ.GetTransform();
            double offset = transform.OffsetY;
            ((MainViewModel) DataContext).ShowSliceOffset(offset);
        }

        private void PlaneXZManipulator_OnGotMouseCapture(object sender, MouseEventArgs e)
        {
            _xzMoving = true;
            _yzLastMoved = false;
            _xyLastMoved = false;
            _xzLastMoved = true;
        }

        private void PlaneXZManipulator_OnLostMouseCapture(object sender, MouseEventArgs e)
        {
            _xzMoving = false;
        }

        /// <summary>
        /// Same sequence as DrawYZSlice, but it marks XZ as the last-moved plane.
        /// </summary>
        public void DrawXZSlice()
        {
            _yzLastMoved = false;
            _xyLastMoved = false;
            _xzLastMoved = true;
            for (int ii = View1.Children.Count - 1; ii > _view1BaseChildLastIndex; --ii)
                View1.Children.RemoveAt(ii);
            ((MainViewModel)DataContext).SliceIntersectsObject = false;
            LoadedModel.Traverse<GeometryModel3D>(AddXZContours);
        }

        /// <summary>
        /// Cuts each mesh with a plane normal to Y, at the XZ plane's origin Y plus its Y offset,
        /// and draws green tubes.
        /// </summary>
        private void AddXZContours(GeometryModel3D model, Transform3D transform)
        {
            var bounds = model.Bounds;
            var dimension = Math.Max(bounds.SizeX, bounds.SizeY);
            dimension = Math.Max(bounds.SizeZ, dimension);
            double thickness = dimension / ContourThicknessDivider;
            double xzOrigin = PlaneXZ.Origin.Y + PlaneXZ.GetTransform().OffsetY;
            var segments = MeshGeometryHelper.GetContourSegments(model.Geometry as MeshGeometry3D,
                new Point3D(0, xzOrigin, 0), new Vector3D(0, 1, 0));
            bool foundIntersection = false;
            foreach (var polyline in MeshGeometryHelper.CombineSegments(segments, 1e-6))
            {
                if (polyline.Count == 0) continue;

                View1.Children.Add(new TubeVisual3D { Path = new Point3DCollection(polyline), Diameter = thickness, Fill = _yAxisBrush });
                foundIntersection = true;
            }
            if (foundIntersection)
                ((MainViewModel) DataContext).SliceIntersectsObject = true;
        }

        /// <summary>
        /// Each tube color matches the axis normal to its plane: red for X (YZ plane), green for Y
        /// (XZ plane) and blue for Z (XY plane).
        /// </summary>
        private readonly System.Windows.Media.Brush _xAxisBrush = System.Windows.Media.Brushes.Red;
        private readonly System.Windows.Media.Brush _yAxisBrush = System.Windows.Media.Brushes.Green;
        private readonly System.Windows.Media.Brush _zAxisBrush = System.Windows.Media.Brushes.Blue;

        /// <summary>
        /// Builds the engraver model and a slice model, projects the current tubes to 2D and
        /// returns the print view's render result. If the machine ID is not supported, it reports
        /// this, requests an application shutdown and returns false.
        /// </summary>
        public bool AcceptSlice(string modelName, string axisName, double axisValue, string axisUnits)
        {
            //  Find out what the user has selected for the axes.

            int n = (View1.Children.Count - _view1BaseChildLastIndex) - 1;
            // Takes the children after the base index. For example, 12 children with a base index
            // of 7 give n = 4, so children 8 to 11 are taken.
            var x = View1.Children
                .Skip(_view1BaseChildLastIndex+1)
                .Take(n)
                .ToArray();
            // Moving the base index to the end makes the accepted tubes part of the base scene, so
            // later redraws and CancelSlice leave them in place.
            _view1BaseChildLastIndex = View1.Children.Count - 1;

            var cl = SimpleIoc.Default.GetInstance<ICommandLine>();

            EngraverModel engraverModel = null;

            // An ArgumentOutOfRangeException while the engraver model is built or the machine ID
            // is set is treated as an unsupported machine.
            try { engraverModel =
                new EngraverModel(EngraverModel.BuildEngraverSpecs()) { MachineID = cl.MachineID }; }

            catch (System.ArgumentOutOfRangeException)
            {
                Messenger.Default.Send(new NotificationMessage(
                    $"Unsupported machine ID {cl.MachineID}"));

                // ReSharper disable once PossibleNullReferenceException
                System.Windows.Application.Current.Shutdown(-1);
            }

            if (engraverModel == null)
                return false;

            engraverModel.MachineID = cl.MachineID;

            // The slice area is the engraver field size in inches times 16000. For example, a 4 x
            // 4 inch field gives 64000 x 64000.
            var sliceModel = new SliceViewModel(
                        engraverModel.FieldWidthInches * 16000.0f,
                        engraverModel.FieldHeightInches * 16000.0f);

            var printJobView = new PrintJobView(cl, engraverModel, sliceModel,
                modelName, axisName,
                axisValue, axisUnits);

            // Children that are not tubes are skipped.
            foreach (var obj3d in x)
            {
                var tube3d = obj3d as TubeVisual3D;
                if (tube3d == null) continue;

                // XY keeps X and Y, XZ keeps X and Z, and YZ keeps Z and Y, each scaled by
                // DeviceUnitsPerArtworkUnit. Only the first flag that is set counts, and if no
                // flag is set, no polylines are added.
                if (_xyLastMoved)
                {
                    var polyline = ( from point3D in tube3d.Path
                                     select new PointF(
                                    (float)point3D.X * _vm.DeviceUnitsPerArtworkUnit,
                                    (float)point3D.Y * _vm.DeviceUnitsPerArtworkUnit))
                                    .ToList();

                    sliceModel.PolylinesDeviceUnits.Add(polyline);
                }

                else if (_xzLastMoved)
                {
                    var polyline = (from point3D in tube3d.Path
                                    select new PointF(
                                    (float)point3D.X * _vm.DeviceUnitsPerArtworkUnit,
                                    (float)point3D.Z * _vm.DeviceUnitsPerArtworkUnit))
                                    .ToList();

                    sliceModel.PolylinesDeviceUnits.Add(polyline);
                }
                else if (_yzLastMoved)
                {
                    var polyline = (from point3D in tube3d.Path
                                    select new PointF(
                                    (float)point3D.Z * _vm.DeviceUnitsPerArtworkUnit,
                                    (float)point3D.Y * _vm.DeviceUnitsPerArtworkUnit))
                                    .ToList();

                    sliceModel.PolylinesDeviceUnits.Add(polyline);
                }
            }

            // No polylines means no tube was found for the chosen plane, so a translated message
            // is sent and shutdown is requested.
            if (sliceModel.PolylinesDeviceUnits.Count == 0)
            {
                Messenger.Default.Send(new NotificationMessage(_vm.Translate["no-intersect"]));

                // ReSharper disable once PossibleNullReferenceException
                Application.Current.Shutdown(-1);
            }

            return printJobView.RenderModel();
        }

        /// <summary>
        /// Removes only the tubes that were not accepted. The last-moved flags and
        /// SliceIntersectsObject are left as they are.
        /// </summary>
        public void CancelSlice()
        {
            //  Clear the slice display.

            for (int ii = View1.Children.Count - 1; ii > _view1BaseChildLastIndex; --ii)
                View1.Children.RemoveAt(ii);
        }
        #endregion

    }
}
