// Stand-ins for HelixToolkit.Wpf's scene elements (HelixToolkit is not served by any registry): the default lights,
// and grid lines, rectangle and tube, each a ModelVisual3D that builds its mesh from its properties.
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace HelixToolkit.Wpf
{
    public class DefaultLights : ModelVisual3D
    {
        public DefaultLights()
        {
            var lights = new Model3DGroup();
            lights.Children.Add(new AmbientLight(Color.FromRgb(64, 64, 64)));
            lights.Children.Add(new DirectionalLight(Color.FromRgb(192, 192, 192), new Vector3D(-1, -2, -3)));
            lights.Children.Add(new DirectionalLight(Color.FromRgb(96, 96, 96), new Vector3D(2, 1, 1)));
            Content = lights;
        }
    }

    /// <summary>A mesh filled with one brush on both faces, built again whenever a property changes.</summary>
    public abstract class MeshElement3D : ModelVisual3D
    {
        readonly GeometryModel3D _model = new GeometryModel3D();

        protected MeshElement3D()
        {
            Content = _model;
            Update();
        }

        public static readonly DependencyProperty FillProperty = Register<MeshElement3D>("Fill", typeof(Brush), Brushes.Blue);

        public Brush Fill
        {
            get { return (Brush)GetValue(FillProperty); }
            set { SetValue(FillProperty, value); }
        }

        protected static DependencyProperty Register<TOwner>(string name, System.Type type, object defaultValue)
        {
            return DependencyProperty.Register(name, type, typeof(TOwner), new PropertyMetadata(defaultValue, (d, e) => ((MeshElement3D)d).Update()));
        }

        void Update()
        {
            var material = new DiffuseMaterial(Fill);
            _model.Geometry = Tessellate();
            _model.Material = material;
            _model.BackMaterial = material;
        }

        protected abstract MeshGeometry3D Tessellate();
    }

    /// <summary>Lines every MinorDistance over a Length (along X) by Width (along Y) area of the XY plane.</summary>
    public class GridLinesVisual3D : MeshElement3D
    {
        public static readonly DependencyProperty CenterProperty = Register<GridLinesVisual3D>("Center", typeof(Point3D), new Point3D());
        public static readonly DependencyProperty LengthProperty = Register<GridLinesVisual3D>("Length", typeof(double), 200.0);
        public static readonly DependencyProperty WidthProperty = Register<GridLinesVisual3D>("Width", typeof(double), 100.0);
        public static readonly DependencyProperty MinorDistanceProperty = Register<GridLinesVisual3D>("MinorDistance", typeof(double), 10.0);
        public static readonly DependencyProperty ThicknessProperty = Register<GridLinesVisual3D>("Thickness", typeof(double), 0.1);

        public GridLinesVisual3D()
        {
            Fill = Brushes.Gray;
        }

        public Point3D Center { get { return (Point3D)GetValue(CenterProperty); } set { SetValue(CenterProperty, value); } }
        public double Length { get { return (double)GetValue(LengthProperty); } set { SetValue(LengthProperty, value); } }
        public double Width { get { return (double)GetValue(WidthProperty); } set { SetValue(WidthProperty, value); } }
        public double MinorDistance { get { return (double)GetValue(MinorDistanceProperty); } set { SetValue(MinorDistanceProperty, value); } }
        public double Thickness { get { return (double)GetValue(ThicknessProperty); } set { SetValue(ThicknessProperty, value); } }

        protected override MeshGeometry3D Tessellate()
        {
            var mesh = new MeshGeometry3D();
            var corner = Center - new Vector3D(Length / 2, Width / 2, 0);
            for (double y = 0; y <= Width; y += MinorDistance)
                MeshBuilder.AddQuad(mesh, corner + new Vector3D(0, y - Thickness / 2, 0), new Vector3D(Length, 0, 0), new Vector3D(0, Thickness, 0));
            for (double x = 0; x <= Length; x += MinorDistance)
                MeshBuilder.AddQuad(mesh, corner + new Vector3D(x - Thickness / 2, 0, 0), new Vector3D(Thickness, 0, 0), new Vector3D(0, Width, 0));
            return mesh;
        }
    }

    /// <summary>A Length by Width rectangle around Origin, square to Normal, its length along LengthDirection.</summary>
    public class RectangleVisual3D : MeshElement3D
    {
        public static readonly DependencyProperty OriginProperty = Register<RectangleVisual3D>("Origin", typeof(Point3D), new Point3D());
        public static readonly DependencyProperty NormalProperty = Register<RectangleVisual3D>("Normal", typeof(Vector3D), new Vector3D(0, 0, 1));
        public static readonly DependencyProperty LengthDirectionProperty = Register<RectangleVisual3D>("LengthDirection", typeof(Vector3D), new Vector3D(1, 0, 0));
        public static readonly DependencyProperty LengthProperty = Register<RectangleVisual3D>("Length", typeof(double), 10.0);
        public static readonly DependencyProperty WidthProperty = Register<RectangleVisual3D>("Width", typeof(double), 10.0);

        public Point3D Origin { get { return (Point3D)GetValue(OriginProperty); } set { SetValue(OriginProperty, value); } }
        public Vector3D Normal { get { return (Vector3D)GetValue(NormalProperty); } set { SetValue(NormalProperty, value); } }
        public Vector3D LengthDirection { get { return (Vector3D)GetValue(LengthDirectionProperty); } set { SetValue(LengthDirectionProperty, value); } }
        public double Length { get { return (double)GetValue(LengthProperty); } set { SetValue(LengthProperty, value); } }
        public double Width { get { return (double)GetValue(WidthProperty); } set { SetValue(WidthProperty, value); } }

        protected override MeshGeometry3D Tessellate()
        {
            var normal = Normal;
            normal.Normalize();
            var u = LengthDirection - normal * Vector3D.DotProduct(LengthDirection, normal);
            u.Normalize();
            var v = Vector3D.CrossProduct(normal, u);
            var mesh = new MeshGeometry3D();
            MeshBuilder.AddQuad(mesh, Origin - u * Length / 2 - v * Width / 2, u * Length, v * Width);
            return mesh;
        }
    }

    /// <summary>A tube of the given Diameter along Path.</summary>
    public class TubeVisual3D : MeshElement3D
    {
        public static readonly DependencyProperty PathProperty = Register<TubeVisual3D>("Path", typeof(Point3DCollection), null);
        public static readonly DependencyProperty DiameterProperty = Register<TubeVisual3D>("Diameter", typeof(double), 1.0);

        public Point3DCollection Path { get { return (Point3DCollection)GetValue(PathProperty); } set { SetValue(PathProperty, value); } }
        public double Diameter { get { return (double)GetValue(DiameterProperty); } set { SetValue(DiameterProperty, value); } }

        protected override MeshGeometry3D Tessellate()
        {
            var mesh = new MeshGeometry3D();
            // Each pair of neighbouring Path points gets its own four-sided bar, so a Path of 3
            // points gives 2 separate bars with no joint between them, unlike HelixToolkit's
            // TubeVisual3D, which builds one round tube along the whole path.
            for (int i = 1; Path != null && i < Path.Count; i++)
                MeshBuilder.AddPrism(mesh, Path[i - 1], Path[i], Diameter);
            return mesh;
        }
    }

    static class MeshBuilder
    {
        public static void AddQuad(MeshGeometry3D mesh, Point3D corner, Vector3D side1, Vector3D side2)
        {
            int first = mesh.Positions.Count;
            mesh.Positions.Add(corner);
            mesh.Positions.Add(corner + side1);
            mesh.Positions.Add(corner + side1 + side2);
            mesh.Positions.Add(corner + side2);
            foreach (int i in new[] { 0, 1, 2, 0, 2, 3 })
                mesh.TriangleIndices.Add(first + i);
        }

        /// <summary>Adds a four-sided bar from a to b, diameter across.</summary>
        public static void AddPrism(MeshGeometry3D mesh, Point3D a, Point3D b, double diameter)
        {
            var axis = b - a;
            var side = Vector3D.CrossProduct(axis, new Vector3D(0, 0, 1));
            if (side.Length < 1e-9 * axis.Length)
                side = Vector3D.CrossProduct(axis, new Vector3D(0, 1, 0));
            if (side.Length == 0) return;
            var other = Vector3D.CrossProduct(side, axis);
            side.Normalize();
            other.Normalize();
            var corners = new[] { side, other, -side, -other, side };
            for (int i = 0; i < 4; i++)
                AddQuad(mesh, a + corners[i] * diameter / 2, axis, (corners[i + 1] - corners[i]) * diameter / 2);
        }
    }
}
