// Stand-in for HelixToolkit.Wpf's MeshGeometryHelper (HelixToolkit is not served by any registry): where a plane cuts
// a triangle mesh, as segments and as the polylines they join into.
using System.Collections.Generic;
using System.Windows.Media.Media3D;

namespace HelixToolkit.Wpf
{
    public static class MeshGeometryHelper
    {
        /// <summary>
        /// The segments where the plane through the given point, square to normal, cuts the mesh's triangles: two points
        /// a segment. A vertex on the plane counts as lying on the normal's side; a triangle touching the plane only there
        /// gives no segment.
        /// </summary>
        public static IList<Point3D> GetContourSegments(MeshGeometry3D mesh, Point3D plane, Vector3D normal)
        {
            var segments = new List<Point3D>();
            var positions = mesh.Positions;
            var indices = mesh.TriangleIndices;
            for (int i = 0; i + 2 < indices.Count; i += 3)
            {
                var cut = new List<Point3D>(2);
                for (int k = 0; k < 3; k++)
                {
                    Point3D a = positions[indices[i + k]], b = positions[indices[i + (k + 1) % 3]];
                    double da = Vector3D.DotProduct(a - plane, normal), db = Vector3D.DotProduct(b - plane, normal);
                    if (da >= 0 != db >= 0)
                        cut.Add(a + (b - a) * (da / (da - db)));
                }
                if (cut.Count == 2 && cut[0] != cut[1])
                    segments.AddRange(cut);
            }
            return segments;
        }

        /// <summary>Joins segments (two points each) that meet within eps into polylines; a closed outline ends on its first point.</summary>
        public static IEnumerable<IList<Point3D>> CombineSegments(IList<Point3D> segments, double eps)
        {
            var open = new List<Point3D[]>();
            for (int i = 0; i + 1 < segments.Count; i += 2)
                open.Add(new[] { segments[i], segments[i + 1] });
            while (open.Count > 0)
            {
                var polyline = new List<Point3D>(open[0]);
                open.RemoveAt(0);
                for (bool grown = true; grown;)
                {
                    grown = false;
                    for (int i = 0; i < open.Count; i++)
                    {
                        Point3D first = polyline[0], last = polyline[polyline.Count - 1], a = open[i][0], b = open[i][1];
                        if (Near(a, last, eps)) polyline.Add(b);
                        else if (Near(b, last, eps)) polyline.Add(a);
                        else if (Near(b, first, eps)) polyline.Insert(0, a);
                        else if (Near(a, first, eps)) polyline.Insert(0, b);
                        else continue;
                        open.RemoveAt(i--);
                        grown = true;
                    }
                }
                yield return polyline;
            }
        }

        static bool Near(Point3D a, Point3D b, double eps)
        {
            return (a - b).LengthSquared <= eps * eps;
        }
    }
}
