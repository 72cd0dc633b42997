/*
 * Course collision (course_collision.kcl): triangles, called planes, with a 16-bit collision value
 * each (KCLBinding.KCLValue), and a spatial index the game uses to find the planes near a point.
 * A plane is stored as one corner, the face normal, three edge normals and the height from that
 * corner to the opposite edge; GetTriangle rebuilds the corners. The editor's own ray casts test
 * every plane and do not use the index. Values are kept as stored, so an unchanged file writes
 * back the same bytes; FromOBJ replaces the planes and the index.
 *
 * Layout, from general knowledge of the format and not checked against a game image: a 0x3C-byte
 * header of u32 offsets of the positions, the normals, the planes less 0x10 (planes are numbered
 * from 1) and the index; fx32 thickness; fx32 vector area minimum; u32 X, Y and Z masks; u32
 * block, Y and Z shifts; fx32 sphere radius. Then the positions (fx32 vectors), the normals (fx16
 * vectors, padded to 4 bytes), the planes (0x10 bytes: fx32 height, u16 position, u16 face normal,
 * u16 edge normals A, B and C, u16 collision value) and the index to the end of the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LibEndianBinaryIO;
using LibFoundation.Math;
using LibLevelEditor.Data;
using LibLevelEditor.IO;

namespace LibNitroKart.MKDS
{
    public class KCL : ICollision
    {
        private const int HeaderSize = 0x3C;

        /// <summary>
        /// Index cubes are split while they hold more planes than this and are larger than
        /// 1 &lt;&lt; MinCubeShift units.
        /// </summary>
        private const int MaxPlanesPerCube = 16;
        private const int MinCubeShift = 5;

        private int _thickness;
        private int[] _areaMin;
        private uint[] _masks;
        private uint[] _shifts;
        private int _sphereRadius;
        private int[] _positions;
        private short[] _normals;
        private byte[] _spatialIndex;

        public KCLPlane[] Planes { get; private set; }

        public KCL(byte[] data)
        {
            var er = new EndianBinaryReaderEx(new MemoryStream(data), Endianness.LittleEndian);
            uint positionsOffset = er.ReadUInt32();
            uint normalsOffset = er.ReadUInt32();
            uint planesOffset = er.ReadUInt32() + 0x10;
            uint indexOffset = er.ReadUInt32();
            _thickness = er.ReadInt32();
            _areaMin = er.ReadInt32s(3);
            _masks = er.ReadUInt32s(3);
            _shifts = er.ReadUInt32s(3);
            _sphereRadius = er.ReadInt32();

            er.BaseStream.Position = positionsOffset;
            _positions = er.ReadInt32s((int) (normalsOffset - positionsOffset) / 12 * 3);
            er.BaseStream.Position = normalsOffset;
            _normals = er.ReadInt16s((int) (planesOffset - normalsOffset) / 6 * 3);
            er.BaseStream.Position = planesOffset;
            Planes = new KCLPlane[(indexOffset - planesOffset) / 0x10];
            for (int i = 0; i < Planes.Length; i++)
            {
                Planes[i] = new KCLPlane
                {
                    Length = er.ReadInt32(), PositionIndex = er.ReadUInt16(), NormalIndex = er.ReadUInt16(),
                    NormalAIndex = er.ReadUInt16(), NormalBIndex = er.ReadUInt16(), NormalCIndex = er.ReadUInt16(),
                    CollisionType = er.ReadUInt16()
                };
            }
            er.BaseStream.Position = indexOffset;
            _spatialIndex = er.ReadBytes((int) (data.Length - indexOffset));
        }

        public byte[] Write()
        {
            var stream = new MemoryStream();
            var ew = new EndianBinaryWriterEx(stream, Endianness.LittleEndian);
            stream.Position = HeaderSize;
            ew.Write(_positions, 0, _positions.Length);
            uint normalsOffset = (uint) stream.Position;
            ew.Write(_normals, 0, _normals.Length);
            ew.WritePadding(4, 0);
            uint planesOffset = (uint) stream.Position;
            foreach (KCLPlane plane in Planes)
            {
                ew.Write(plane.Length);
                ew.Write(plane.PositionIndex);
                ew.Write(plane.NormalIndex);
                ew.Write(plane.NormalAIndex);
                ew.Write(plane.NormalBIndex);
                ew.Write(plane.NormalCIndex);
                ew.Write(plane.CollisionType);
            }
            uint indexOffset = (uint) stream.Position;
            ew.Write(_spatialIndex);

            stream.Position = 0;
            ew.Write((uint) HeaderSize);
            ew.Write(normalsOffset);
            ew.Write(planesOffset - 0x10);
            ew.Write(indexOffset);
            ew.Write(_thickness);
            ew.Write(_areaMin, 0, 3);
            ew.Write(_masks, 0, 3);
            ew.Write(_shifts, 0, 3);
            ew.Write(_sphereRadius);
            return stream.ToArray();
        }

        private Vector3 GetPosition(int index) =>
            new Vector3(_positions[index * 3] / 4096f, _positions[index * 3 + 1] / 4096f, _positions[index * 3 + 2] / 4096f);

        private Vector3 GetNormal(int index) =>
            new Vector3(_normals[index * 3] / 4096f, _normals[index * 3 + 1] / 4096f, _normals[index * 3 + 2] / 4096f);

        private static Vector3 Cross(Vector3 a, Vector3 b) =>
            new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);

        /// <summary>
        /// Corner B lies along edge normal B's edge and corner C along edge normal A's, each as far
        /// from corner A as makes the height along edge normal C.
        /// </summary>
        public Triangle GetTriangle(KCLPlane plane)
        {
            Vector3 a = GetPosition(plane.PositionIndex);
            Vector3 normal = GetNormal(plane.NormalIndex);
            Vector3 normalC = GetNormal(plane.NormalCIndex);
            Vector3 crossA = Cross(GetNormal(plane.NormalAIndex), normal);
            Vector3 crossB = Cross(GetNormal(plane.NormalBIndex), normal);
            float height = plane.Length / 4096f;
            return new Triangle(a, a + crossB * (height / crossB.Dot(normalC)), a + crossA * (height / crossA.Dot(normalC)));
        }

        public bool FindIntersection(Vector3 origin, Vector3 direction, out Vector3 intersection, bool groundOnly) =>
            FindIntersection(origin, direction, out intersection, out _, groundOnly);

        /// <summary>
        /// The nearest plane the ray hits, from either side. With groundOnly only planes whose
        /// collision type is driven on (KCLCollisionType.Effect.Road) count.
        /// </summary>
        public bool FindIntersection(Vector3 origin, Vector3 direction, out Vector3 intersection, out KCLPlane plane, bool groundOnly)
        {
            float nearest = float.PositiveInfinity;
            plane = null;
            foreach (KCLPlane candidate in Planes)
            {
                if (groundOnly && MKDSConst.KCLCollisionTypes[KCLBinding.KCLValue.FromUInt16(candidate.CollisionType).Type].ExpectedEffect != KCLCollisionType.Effect.Road)
                    continue;
                Triangle tri = GetTriangle(candidate);
                Vector3 edge1 = tri.PointB - tri.PointA, edge2 = tri.PointC - tri.PointA;
                Vector3 p = Cross(direction, edge2);
                float det = edge1.Dot(p);
                if (det == 0) continue;
                Vector3 toOrigin = origin - tri.PointA;
                float u = toOrigin.Dot(p) / det;
                if (u < 0 || u > 1) continue;
                Vector3 q = Cross(toOrigin, edge1);
                float v = direction.Dot(q) / det;
                if (v < 0 || u + v > 1) continue;
                float t = edge2.Dot(q) / det;
                if (t < 0 || t >= nearest) continue;
                nearest = t;
                plane = candidate;
            }
            intersection = plane == null ? default(Vector3) : origin + direction * nearest;
            return plane != null;
        }

        public float GetYForPoint(Vector3 point) =>
            FindIntersection(point, new Vector3(0, -1, 0), out Vector3 hit, true) ? hit.Y : float.NaN;

        public static string GetConversionFileFilters() => "Wavefront OBJ (*.obj)|*.obj";

        /// <summary>
        /// One triangle a plane, its material named "kcl_" and the collision value in four hex
        /// digits, which KCLBinding.KCLValue.FromName reads back.
        /// </summary>
        public OBJ ToOBJ()
        {
            var obj = new OBJ();
            foreach (KCLPlane plane in Planes)
            {
                Triangle tri = GetTriangle(plane);
                obj.Vertices.AddRange(new[] {tri.PointA, tri.PointB, tri.PointC});
                int last = obj.Vertices.Count - 1;
                obj.Faces.Add(new OBJ.OBJFace {Material = "kcl_" + plane.CollisionType.ToString("X4"), VertexIndices = new[] {last - 2, last - 1, last}});
            }
            return obj;
        }

        /// <summary>
        /// Replaces the planes with the model's faces (polygons split into fans of triangles) whose
        /// material's binding collides, each with its binding's value, and rebuilds the index.
        /// Faces without area are left out. Thickness and sphere radius stay as they were.
        /// </summary>
        public void FromOBJ(OBJ obj, Dictionary<string, KCLBinding> bindings)
        {
            var positions = new List<int>();
            var normals = new List<short>();
            var positionIndices = new Dictionary<(int, int, int), int>();
            var normalIndices = new Dictionary<(int, int, int), int>();
            var planes = new List<KCLPlane>();
            var triangles = new List<Triangle>();

            ushort AddVector<T>(List<T> list, Dictionary<(int, int, int), int> indices, (int, int, int) key, Func<int, T> convert)
            {
                if (!indices.TryGetValue(key, out int index))
                {
                    indices.Add(key, index = indices.Count);
                    list.AddRange(new[] {convert(key.Item1), convert(key.Item2), convert(key.Item3)});
                }
                return (ushort) index;
            }
            int Fixed(float value) => (int) Math.Round(value * 4096.0);
            ushort AddPosition(Vector3 v) => AddVector(positions, positionIndices, (Fixed(v.X), Fixed(v.Y), Fixed(v.Z)), x => x);
            ushort AddNormal(Vector3 v) => AddVector(normals, normalIndices, (Fixed(v.X), Fixed(v.Y), Fixed(v.Z)), x => (short) x);

            foreach (OBJ.OBJFace face in obj.Faces)
            {
                KCLBinding binding = bindings[face.Material];
                if (!binding.Collide) continue;
                for (int i = 2; i < face.VertexIndices.Length; i++)
                {
                    Vector3 a = obj.Vertices[face.VertexIndices[0]];
                    Vector3 b = obj.Vertices[face.VertexIndices[i - 1]];
                    Vector3 c = obj.Vertices[face.VertexIndices[i]];
                    Vector3 faceNormal = Cross(b - a, c - a);
                    if (faceNormal.Length == 0) continue;
                    Vector3 normal = faceNormal.Normalize();
                    // Each edge normal points away from the corner opposite its edge.
                    Vector3 normalC = Cross(normal, b - c).Normalize();
                    planes.Add(new KCLPlane
                    {
                        Length = Fixed((b - a).Dot(normalC)), PositionIndex = AddPosition(a), NormalIndex = AddNormal(normal),
                        NormalAIndex = AddNormal(Cross(normal, c - a).Normalize()),
                        NormalBIndex = AddNormal(Cross(b - a, normal).Normalize()), NormalCIndex = AddNormal(normalC),
                        CollisionType = binding.Value.Raw
                    });
                    triangles.Add(new Triangle(a, b, c));
                }
            }

            Planes = planes.ToArray();
            _positions = positions.ToArray();
            _normals = normals.ToArray();
            BuildSpatialIndex(triangles);
        }

        /// <summary>
        /// The index covers a box from the area minimum whose sides are powers of two (the masks
        /// hold the bits outside it). The box is cut into root cubes of 1 &lt;&lt; shifts[0] units,
        /// numbered X first, then Y (shifted by shifts[1]), then Z (by shifts[2]). A node is a u32:
        /// with the top bit set, it is a leaf whose list of u16 plane numbers, ended by 0, starts 2
        /// bytes after the offset in the other bits; else the offset is that of its eight child
        /// cubes, numbered X bit first, then Y, then Z. Offsets count from the start of the node's
        /// own list. A cube holds every plane whose bounds, widened by the thickness, touch it.
        /// </summary>
        private void BuildSpatialIndex(List<Triangle> triangles)
        {
            float margin = _thickness / 4096f;
            var points = triangles.SelectMany(t => new[] {t.PointA, t.PointB, t.PointC}).ToList();
            var boxMin = new float[triangles.Count, 3];
            var boxMax = new float[triangles.Count, 3];
            var widthShifts = new int[3];
            for (int axis = 0; axis < 3; axis++)
            {
                int min = points.Count == 0 ? 0 : (int) Math.Floor(points.Min(p => p[axis]) - margin);
                int max = points.Count == 0 ? 0 : (int) Math.Ceiling(points.Max(p => p[axis]) + margin);
                _areaMin[axis] = min * 4096;
                widthShifts[axis] = MinCubeShift;
                while ((1 << widthShifts[axis]) <= max - min) widthShifts[axis]++;
                for (int i = 0; i < triangles.Count; i++)
                {
                    Triangle t = triangles[i];
                    boxMin[i, axis] = Math.Min(t.PointA[axis], Math.Min(t.PointB[axis], t.PointC[axis])) - margin - min;
                    boxMax[i, axis] = Math.Max(t.PointA[axis], Math.Max(t.PointB[axis], t.PointC[axis])) + margin - min;
                }
            }

            // At most eight root cubes along each side.
            int shift = Math.Max(MinCubeShift, widthShifts.Max() - 3);
            for (int axis = 0; axis < 3; axis++)
            {
                widthShifts[axis] = Math.Max(widthShifts[axis], shift);
                _masks[axis] = ~((1u << widthShifts[axis]) - 1);
            }
            _shifts = new[] {(uint) shift, (uint) (widthShifts[0] - shift), (uint) (widthShifts[0] + widthShifts[1] - 2 * shift)};

            var all = Enumerable.Range(0, triangles.Count).ToList();
            Node Build(List<int> candidates, int x, int y, int z, int cubeShift)
            {
                int size = 1 << cubeShift;
                var inside = candidates.Where(i =>
                    boxMin[i, 0] <= x + size && boxMax[i, 0] >= x && boxMin[i, 1] <= y + size && boxMax[i, 1] >= y &&
                    boxMin[i, 2] <= z + size && boxMax[i, 2] >= z).ToList();
                if (inside.Count <= MaxPlanesPerCube || cubeShift <= MinCubeShift) return new Node {Planes = inside};
                int half = size / 2;
                return new Node
                {
                    Children = Enumerable.Range(0, 8)
                        .Select(c => Build(inside, x + (c & 1) * half, y + (c >> 1 & 1) * half, z + (c >> 2 & 1) * half, cubeShift - 1))
                        .ToArray()
                };
            }
            var roots = new List<Node>();
            for (int z = 0; z < 1 << widthShifts[2]; z += 1 << shift)
            for (int y = 0; y < 1 << widthShifts[1]; y += 1 << shift)
            for (int x = 0; x < 1 << widthShifts[0]; x += 1 << shift)
                roots.Add(Build(all, x, y, z, shift));

            // Node lists first, breadth first, then the plane lists.
            var lists = new List<Node[]> {roots.ToArray()};
            var listOffsets = new Dictionary<Node[], int>();
            int offset = 0;
            for (int i = 0; i < lists.Count; i++)
            {
                listOffsets.Add(lists[i], offset);
                offset += lists[i].Length * 4;
                lists.AddRange(lists[i].Where(node => node.Children != null).Select(node => node.Children));
            }
            var stream = new MemoryStream();
            var ew = new EndianBinaryWriterEx(stream, Endianness.LittleEndian);
            var planeLists = new List<Node>();
            foreach (Node[] list in lists)
            {
                foreach (Node node in list)
                {
                    if (node.Children != null)
                    {
                        ew.Write((uint) (listOffsets[node.Children] - listOffsets[list]));
                        continue;
                    }
                    ew.Write(0x80000000 | (uint) (offset - 2 - listOffsets[list]));
                    offset += (node.Planes.Count + 1) * 2;
                    planeLists.Add(node);
                }
            }
            foreach (Node node in planeLists)
            {
                foreach (int plane in node.Planes) ew.Write((ushort) (plane + 1));
                ew.Write((ushort) 0);
            }
            _spatialIndex = stream.ToArray();
        }

        private class Node
        {
            public List<int> Planes;
            public Node[] Children;
        }

        public class KCLPlane
        {
            /// <summary>
            /// The height from the stored corner to the opposite edge, fx32.
            /// </summary>
            public int Length { get; set; }
            public ushort PositionIndex { get; set; }
            public ushort NormalIndex { get; set; }
            public ushort NormalAIndex { get; set; }
            public ushort NormalBIndex { get; set; }
            public ushort NormalCIndex { get; set; }
            public ushort CollisionType { get; set; }
        }
    }
}
