// Stand-in for HelixToolkit.Wpf's TranslateManipulator (HelixToolkit is not served by any registry): a bar along
// Direction that the left mouse button drags along that direction; it captures the mouse while dragged and sets
// TargetTransform to the translation reached.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace HelixToolkit.Wpf
{
    public class TranslateManipulator : UIElement3D
    {
        public static readonly DependencyProperty DirectionProperty = Register("Direction", typeof(Vector3D), new Vector3D(0, 0, 1));
        public static readonly DependencyProperty ColorProperty = Register("Color", typeof(Color), Colors.Gray);
        public static readonly DependencyProperty LengthProperty = Register("Length", typeof(double), 2.0);
        public static readonly DependencyProperty DiameterProperty = Register("Diameter", typeof(double), 0.2);
        public static readonly DependencyProperty TargetTransformProperty = DependencyProperty.Register("TargetTransform", typeof(Transform3D), typeof(TranslateManipulator),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        readonly GeometryModel3D _model = new GeometryModel3D();
        Viewport3D _viewport;
        Point3D _axisOrigin;
        Vector3D _startOffset;
        double _startPosition;

        public TranslateManipulator()
        {
            Visual3DModel = _model;
            Update();
        }

        public Vector3D Direction { get { return (Vector3D)GetValue(DirectionProperty); } set { SetValue(DirectionProperty, value); } }
        public Color Color { get { return (Color)GetValue(ColorProperty); } set { SetValue(ColorProperty, value); } }
        public double Length { get { return (double)GetValue(LengthProperty); } set { SetValue(LengthProperty, value); } }
        public double Diameter { get { return (double)GetValue(DiameterProperty); } set { SetValue(DiameterProperty, value); } }
        public Transform3D TargetTransform { get { return (Transform3D)GetValue(TargetTransformProperty); } set { SetValue(TargetTransformProperty, value); } }

        static DependencyProperty Register(string name, Type type, object defaultValue)
        {
            return DependencyProperty.Register(name, type, typeof(TranslateManipulator), new PropertyMetadata(defaultValue, (d, e) => ((TranslateManipulator)d).Update()));
        }

        void Update()
        {
            var mesh = new MeshGeometry3D();
            // The bar runs from the origin to Direction times Length without normalizing
            // Direction, so a Direction of length 2 with Length 2 gives a bar 4 long; it is a
            // four-sided bar, while HelixToolkit normalizes Direction and draws an arrow.
            MeshBuilder.AddPrism(mesh, new Point3D(), new Point3D() + Direction * Length, Diameter);
            _model.Geometry = mesh;
            _model.Material = new DiffuseMaterial(new SolidColorBrush(Color));
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            DependencyObject node = this;
            while (node != null && !(node is Viewport3D))
                node = VisualTreeHelper.GetParent(node);
            _viewport = (Viewport3D)node;
            var offset = TargetTransform == null ? new Matrix3D() : TargetTransform.Value;
            _startOffset = new Vector3D(offset.OffsetX, offset.OffsetY, offset.OffsetZ);
            _axisOrigin = new Point3D() + _startOffset;
            var position = PositionOnAxis(e.GetPosition(_viewport));
            if (position == null) return;
            _startPosition = position.Value;
            CaptureMouse();
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!IsMouseCaptured) return;
            var position = PositionOnAxis(e.GetPosition(_viewport));
            if (position == null) return;
            var direction = Direction;
            direction.Normalize();
            TargetTransform = new TranslateTransform3D(_startOffset + direction * (position.Value - _startPosition));
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (IsMouseCaptured) ReleaseMouseCapture();
        }

        /// <summary>Where on the axis (as distance from its origin) the ray from the camera through the mouse passes closest.</summary>
        double? PositionOnAxis(Point point)
        {
            // Only a PerspectiveCamera is handled here: with any other camera, or a zero
            // ActualWidth, the result is null and a press starts no drag, whereas HelixToolkit's
            // manipulators also work under an orthographic camera.
            var camera = _viewport.Camera as PerspectiveCamera;
            double width = _viewport.ActualWidth, height = _viewport.ActualHeight;
            if (camera == null || width == 0) return null;
            var look = camera.LookDirection;
            look.Normalize();
            var right = Vector3D.CrossProduct(look, camera.UpDirection);
            right.Normalize();
            var up = Vector3D.CrossProduct(right, look);
            double tan = Math.Tan(camera.FieldOfView * Math.PI / 360);
            var ray = look + right * ((2 * point.X / width - 1) * tan) + up * ((1 - 2 * point.Y / height) * tan * height / width);
            var axis = Direction;
            axis.Normalize();
            var w = _axisOrigin - camera.Position;
            double b = Vector3D.DotProduct(axis, ray), c = ray.LengthSquared, d = Vector3D.DotProduct(axis, w), f = Vector3D.DotProduct(ray, w);
            double denominator = c - b * b;
            if (Math.Abs(denominator) < 1e-12 * c) return null;
            return (b * f - c * d) / denominator;
        }
    }
}
