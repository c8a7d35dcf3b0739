// Stand-in for HelixToolkit.Wpf's HelixViewport3D (HelixToolkit is not served by any registry): a Viewport3D whose
// Children hold the scene, with a perspective camera that the mouse turns (RotateGesture) and moves (PanGesture),
// and ZoomExtents to show the whole scene.
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Media3D;

[assembly: XmlnsDefinition("http://helix-toolkit.org/wpf", "HelixToolkit.Wpf")]

namespace HelixToolkit.Wpf
{
    /// <summary>
    /// Unlike HelixToolkit's HelixViewport3D, which also zooms with the mouse wheel, this stub
    /// handles no wheel. The camera moves only through ZoomExtents and the rotate and pan drags.
    /// </summary>
    [ContentProperty("Children")]
    public class HelixViewport3D : Border
    {
        readonly Viewport3D _viewport = new Viewport3D();
        // From the +X/+Y/+Z side: a handle running along +X, +Y or +Z from a plane lies in front of it.
        readonly PerspectiveCamera _camera = new PerspectiveCamera(new Point3D(100, 100, 100), new Vector3D(-100, -100, -100), new Vector3D(0, 0, 1), 45);
        MouseGesture _dragGesture;
        System.Windows.Point _lastPosition;

        public HelixViewport3D()
        {
            Background = Brushes.White;
            _viewport.Camera = _camera;
            Child = _viewport;
        }

        public Visual3DCollection Children => _viewport.Children;

        /// <summary>
        /// This is get-only here, whereas HelixToolkit's RotateGesture and PanGesture are
        /// dependency properties that can be set.
        /// </summary>
        public MouseGesture RotateGesture { get; } = new MouseGesture(MouseAction.RightClick);

        public MouseGesture PanGesture { get; } = new MouseGesture(MouseAction.RightClick, ModifierKeys.Shift);

        /// <summary>Points the camera, in its present direction, at the middle of the scene from where all of it shows.</summary>
        public void ZoomExtents()
        {
            var bounds = Rect3D.Empty;
            foreach (var visual in Children)
                bounds.Union(new MatrixTransform3D(visual.GetTransform()).TransformBounds(VisualTreeHelper.GetDescendantBounds(visual)));
            if (bounds.IsEmpty) return;
            var center = bounds.Location + new Vector3D(bounds.SizeX / 2, bounds.SizeY / 2, bounds.SizeZ / 2);
            var look = _camera.LookDirection;
            look.Normalize();
            look *= new Vector3D(bounds.SizeX, bounds.SizeY, bounds.SizeZ).Length / 2 / Math.Sin(_camera.FieldOfView * Math.PI / 360);
            _camera.LookDirection = look;
            _camera.Position = center - look;
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            _dragGesture = RotateGesture.Matches(this, e) ? RotateGesture : PanGesture.Matches(this, e) ? PanGesture : null;
            if (_dragGesture == null) return;
            _lastPosition = e.GetPosition(this);
            CaptureMouse();
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_dragGesture == null) return;
            var position = e.GetPosition(this);
            var delta = position - _lastPosition;
            _lastPosition = position;
            var target = _camera.Position + _camera.LookDirection;
            var right = Vector3D.CrossProduct(_camera.LookDirection, _camera.UpDirection);
            right.Normalize();
            if (_dragGesture == RotateGesture)
            {
                var rotation = Matrix3D.Identity;
                rotation.Rotate(new Quaternion(new Vector3D(0, 0, 1), -delta.X / 2));
                rotation.Rotate(new Quaternion(right, -delta.Y / 2));
                _camera.LookDirection = rotation.Transform(_camera.LookDirection);
                _camera.UpDirection = rotation.Transform(_camera.UpDirection);
                _camera.Position = target - _camera.LookDirection;
            }
            else
            {
                var up = Vector3D.CrossProduct(right, _camera.LookDirection);
                up.Normalize();
                double unitsPerPixel = 2 * _camera.LookDirection.Length * Math.Tan(_camera.FieldOfView * Math.PI / 360) / ActualWidth;
                _camera.Position += (up * delta.Y - right * delta.X) * unitsPerPixel;
            }
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            if (_dragGesture == null) return;
            _dragGesture = null;
            ReleaseMouseCapture();
        }
    }
}
