/*
 * Implements IViewportService over a MainWindow. The view model calls it, and it passes the calls
 * on to the window's Helix 3D elements. TheMainWindow, GridLines and Viewport are read without
 * checks, so they must be set before Model or the plane methods are used. Setting Model stores the
 * model's bounds in BoundingBox, which ResetTransforms then uses. SetXOffset, SetYOffset and
 * SetZOffset each move one plane along its axis, keep its other two offsets, and have the window
 * draw that slice again.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using HelixToolkit.Wpf;
using Import3D.ViewModel;

namespace Import3D
{
    /// <summary>
    /// The view model's hold on the window's 3D scene: the loaded model, the grid under it, the three slicing planes
    /// and the camera.
    /// </summary>
    public class ViewportService : IViewportService
    {
        MainWindow _mainWindow;
        Model3D _model;

        public MainWindow TheMainWindow
        {
            get { return _mainWindow; }
            set
            {
                // The handlers cast DataContext only when a capture happens, so by then it must be
                // a MainViewModel.
                _mainWindow = value;

                // The plane the user takes hold of sets the slice's axis.
                value.PlaneYZManipulator.GotMouseCapture += (s, e) => ((MainViewModel)value.DataContext).SliceAxis = "X";
                value.PlaneXZManipulator.GotMouseCapture += (s, e) => ((MainViewModel)value.DataContext).SliceAxis = "Y";
                value.PlaneXYManipulator.GotMouseCapture += (s, e) => ((MainViewModel)value.DataContext).SliceAxis = "Z";
            }
        }

        public HelixViewport3D Viewport { get; set; }

        public GridLinesVisual3D GridLines { get; set; }

        public Rect3D BoundingBox { get; set; }

        public double UnitsPerTick
        {
            // This is the grid's minor spacing, as set by the Model setter.
            get { return GridLines.MinorDistance; }
        }

        /// <summary>Shows the model and sizes the grid, the planes and their handles to it.</summary>
        public Model3D Model
        {
            get { return _model; }
            set
            {
                _model = value;
                _mainWindow.LoadedModel.Content = value;
                BoundingBox = value.Bounds;
                // size is the model's largest dimension, and everything below is scaled to it.
                double size = Math.Max(BoundingBox.SizeX, Math.Max(BoundingBox.SizeY, BoundingBox.SizeZ));
                // The grid is centred under the model in X and Y, at the model's lowest Z.
                GridLines.Center = new Point3D(BoundingBox.X + BoundingBox.SizeX / 2, BoundingBox.Y + BoundingBox.SizeY / 2, BoundingBox.Z);
                GridLines.Length = GridLines.Width = 2 * size;
                // The spacing is the largest power of ten not above half the size. For example,
                // size 350 gives log10(175) = 2.24, which floors to 2, so the spacing is 100.
                GridLines.MinorDistance = Math.Pow(10, Math.Floor(Math.Log10(size / 2)));
                // The line thickness grows with the model: size 500 gives 1.
                GridLines.Thickness = size / 500;
                foreach (var plane in new[] { _mainWindow.PlaneYZ, _mainWindow.PlaneXZ, _mainWindow.PlaneXY })
                    plane.Length = plane.Width = 1.5 * size;
                foreach (var manipulator in new[] { _mainWindow.PlaneYZManipulator, _mainWindow.PlaneXZManipulator, _mainWindow.PlaneXYManipulator })
                {
                    manipulator.Length = size;
                    manipulator.Diameter = size / 50;
                }
            }
        }

        public void ZoomExtents()
        {
            Viewport.ZoomExtents();
        }

        /// <summary>Paints the model, whose file gives no colours, one light grey.</summary>
        public void ChangeColor()
        {
            var material = new DiffuseMaterial(Brushes.LightGray);
            // One material instance is shared by every GeometryModel3D under LoadedModel. It is
            // set as the back material too, so faces seen from behind are also grey.
            _mainWindow.LoadedModel.Traverse<GeometryModel3D>((model, transform) =>
            {
                model.Material = material;
                model.BackMaterial = material;
            });
        }

        /// <summary>Puts the three planes through the middle of the model.</summary>
        public void ResetTransforms()
        {
            // The three planes share one transform. The offset methods replace a plane's transform
            // instead of changing it, so moving one plane leaves the other two in place.
            var middle = new TranslateTransform3D(BoundingBox.X + BoundingBox.SizeX / 2, BoundingBox.Y + BoundingBox.SizeY / 2, BoundingBox.Z + BoundingBox.SizeZ / 2);
            _mainWindow.PlaneYZ.Transform = middle;
            _mainWindow.PlaneXZ.Transform = middle;
            _mainWindow.PlaneXY.Transform = middle;
        }

        public void SetXOffset(double offset)
        {
            // The plane's current offsets are read, so only X changes.
            var transform = _mainWindow.PlaneYZ.GetTransform();
            _mainWindow.PlaneYZ.Transform = new TranslateTransform3D(offset, transform.OffsetY, transform.OffsetZ);
            _mainWindow.DrawYZSlice();
        }

        public void SetYOffset(double offset)
        {
            var transform = _mainWindow.PlaneXZ.GetTransform();
            _mainWindow.PlaneXZ.Transform = new TranslateTransform3D(transform.OffsetX, offset, transform.OffsetZ);
            _mainWindow.DrawXZSlice();
        }

        public void SetZOffset(double offset)
        {
            var transform = _mainWindow.PlaneXY.GetTransform();
            _mainWindow.PlaneXY.Transform = new TranslateTransform3D(transform.OffsetX, transform.OffsetY, offset);
            _mainWindow.DrawXYSlice();
        }

        public bool AcceptSlice(string modelName, string axisName, double axisValue, string axisUnits)
        {
            return _mainWindow.AcceptSlice(modelName, axisName, axisValue, axisUnits);
        }

        public void CancelSlice()
        {
            _mainWindow.CancelSlice();
        }
    }
}
