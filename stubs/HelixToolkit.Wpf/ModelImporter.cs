// Stand-in for HelixToolkit.Wpf's ModelImporter (HelixToolkit is not served by any registry): reads the geometry
// only (no materials, textures or normals) of .stl (ASCII and binary), .obj, .3ds and .lwo (LWOB and LWO2) files
// into one mesh; a file from which no triangle is read fails.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Media.Media3D;

namespace HelixToolkit.Wpf
{
    public class ModelImporter
    {
        /// <summary>A group holding one GeometryModel3D, without material, with all the file's triangles.</summary>
        public Model3DGroup Load(string path)
        {
            var mesh = new MeshGeometry3D();
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".stl": ReadStl(File.ReadAllBytes(path), mesh); break;
                case ".obj": ReadObj(path, mesh); break;
                case ".3ds":
                    using (var reader = new BinaryReader(File.OpenRead(path)))
                        Read3ds(reader, reader.BaseStream.Length, mesh);
                    break;
                case ".lwo": ReadLwo(File.ReadAllBytes(path), mesh); break;
                default: throw new InvalidOperationException("File format not supported: " + path);
            }
            if (mesh.TriangleIndices.Count < 3) throw new InvalidDataException("No triangles could be read from " + path);
            var group = new Model3DGroup();
            group.Children.Add(new GeometryModel3D(mesh, null));
            return group;
        }

        static void AddPolygon(MeshGeometry3D mesh, IList<int> polygon)
        {
            for (int i = 2; i < polygon.Count; i++)
            {
                mesh.TriangleIndices.Add(polygon[0]);
                mesh.TriangleIndices.Add(polygon[i - 1]);
                mesh.TriangleIndices.Add(polygon[i]);
            }
        }

        static double Number(string text)
        {
            return double.Parse(text, CultureInfo.InvariantCulture);
        }

        // Binary: 80-byte header, triangle count, then per triangle a normal, three vertices (floats) and 2 bytes.
        // ASCII: "vertex x y z" three times a facet.
        static void ReadStl(byte[] bytes, MeshGeometry3D mesh)
        {
            if (bytes.Length >= 84 && 84 + 50L * BitConverter.ToUInt32(bytes, 80) == bytes.Length)
            {
                for (int at = 84 + 12; at < bytes.Length; at += 50)
                    for (int k = at; k < at + 36; k += 12)
                    {
                        mesh.TriangleIndices.Add(mesh.Positions.Count);
                        mesh.Positions.Add(new Point3D(BitConverter.ToSingle(bytes, k), BitConverter.ToSingle(bytes, k + 4), BitConverter.ToSingle(bytes, k + 8)));
                    }
                return;
            }
            var words = Encoding.ASCII.GetString(bytes).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i + 3 < words.Length; i++)
                if (string.Equals(words[i], "vertex", StringComparison.OrdinalIgnoreCase))
                {
                    mesh.TriangleIndices.Add(mesh.Positions.Count);
                    mesh.Positions.Add(new Point3D(Number(words[i + 1]), Number(words[i + 2]), Number(words[i + 3])));
                }
        }

        // "v x y z" vertices and "f v1[/vt/vn] v2 v3..." faces, indices from 1 or, if negative, back from the last vertex.
        static void ReadObj(string path, MeshGeometry3D mesh)
        {
            foreach (var line in File.ReadLines(path))
            {
                var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length > 3 && words[0] == "v")
                    mesh.Positions.Add(new Point3D(Number(words[1]), Number(words[2]), Number(words[3])));
                else if (words.Length > 3 && words[0] == "f")
                    AddPolygon(mesh, words.Skip(1).Select(word => int.Parse(word.Split('/')[0], CultureInfo.InvariantCulture))
                        .Select(index => index < 0 ? mesh.Positions.Count + index : index - 1).ToList());
            }
        }

        // Chunks of id (2 bytes), length (4, header included), data: main 4D4D > editor 3D3D > object 4000 (name, then
        // chunks) > triangle mesh 4100 > vertices 4110 (count, floats) and faces 4120 (count, 3 indices and flags).
        static void Read3ds(BinaryReader reader, long end, MeshGeometry3D mesh)
        {
            int first = mesh.Positions.Count;
            while (reader.BaseStream.Position + 6 <= end)
            {
                long start = reader.BaseStream.Position;
                int id = reader.ReadUInt16();
                long chunkEnd = start + Math.Max(6, reader.ReadUInt32());
                switch (id)
                {
                    case 0x4D4D:
                    case 0x3D3D:
                    case 0x4100:
                        Read3ds(reader, chunkEnd, mesh);
                        break;
                    case 0x4000:
                        while (reader.ReadByte() != 0) { }
                        Read3ds(reader, chunkEnd, mesh);
                        break;
                    case 0x4110:
                        first = mesh.Positions.Count;
                        for (int n = reader.ReadUInt16(); n > 0; n--)
                            mesh.Positions.Add(new Point3D(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle()));
                        break;
                    case 0x4120:
                        for (int n = reader.ReadUInt16(); n > 0; n--)
                        {
                            AddPolygon(mesh, new[] { first + reader.ReadUInt16(), first + reader.ReadUInt16(), first + reader.ReadUInt16() });
                            reader.ReadUInt16();
                        }
                        break;
                }
                reader.BaseStream.Position = chunkEnd;
            }
        }

        // IFF "FORM" <size> "LWO2"|"LWOB", then big-endian chunks of id, size, data (padded to even): PNTS holds the
        // points (3 floats each) that the next POLS numbers from 0. LWO2 POLS: type ("FACE"), then per polygon a count
        // (low 10 bits) and indices of 2 bytes, or 4 if the first is FF. LWOB POLS: count, 2-byte indices, surface,
        // and if the surface is negative the count of detail polygons that follow.
        static void ReadLwo(byte[] bytes, MeshGeometry3D mesh)
        {
            bool lwo2 = Encoding.ASCII.GetString(bytes, 8, 4) == "LWO2";
            int first = 0;
            for (int at = 12; at + 8 <= bytes.Length;)
            {
                string id = Encoding.ASCII.GetString(bytes, at, 4);
                int data = at + 8, end = data + BigEndian32(bytes, at + 4);
                if (id == "PNTS")
                {
                    first = mesh.Positions.Count;
                    for (int i = data; i + 12 <= end; i += 12)
                        mesh.Positions.Add(new Point3D(Float(bytes, i), Float(bytes, i + 4), Float(bytes, i + 8)));
                }
                else if (id == "POLS" && (!lwo2 || Encoding.ASCII.GetString(bytes, data, 4) == "FACE"))
                {
                    for (int i = lwo2 ? data + 4 : data; i < end;)
                    {
                        int count = BigEndian16(bytes, i) & (lwo2 ? 0x3FF : 0xFFFF);
                        i += 2;
                        var polygon = new List<int>();
                        for (int k = 0; k < count; k++)
                        {
                            bool wide = lwo2 && bytes[i] == 0xFF;
                            polygon.Add(first + (wide ? BigEndian32(bytes, i) & 0xFFFFFF : BigEndian16(bytes, i)));
                            i += wide ? 4 : 2;
                        }
                        if (!lwo2)
                            i += (short)BigEndian16(bytes, i) < 0 ? 4 : 2;
                        AddPolygon(mesh, polygon);
                    }
                }
                at = end + (end & 1);
            }
        }

        static int BigEndian16(byte[] bytes, int at)
        {
            return bytes[at] << 8 | bytes[at + 1];
        }

        static int BigEndian32(byte[] bytes, int at)
        {
            return bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3];
        }

        static float Float(byte[] bytes, int at)
        {
            return BitConverter.ToSingle(BitConverter.GetBytes(BigEndian32(bytes, at)), 0);
        }
    }
}
