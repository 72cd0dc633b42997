/*
 * Wavefront OBJ model: vertex positions and polygon faces, each face carrying the material that
 * the last usemtl line before it names. Texture coordinates, normals, groups and material
 * libraries are skipped when reading and are not written.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using LibFoundation.Math;

namespace LibLevelEditor.IO
{
    public class OBJ
    {
        /// <summary>
        /// The material of faces that come before any usemtl line.
        /// </summary>
        public const string DefaultMaterial = "default";

        public List<Vector3> Vertices { get; } = new List<Vector3>();
        public List<OBJFace> Faces { get; } = new List<OBJFace>();

        public OBJ()
        {
        }

        public OBJ(byte[] data)
        {
            string material = DefaultMaterial;
            using (var reader = new StringReader(Encoding.UTF8.GetString(data)))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string[] parts = line.Split(new[] {' ', '\t'}, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 0) continue;
                    switch (parts[0])
                    {
                        case "v":
                            Vertices.Add(new Vector3(ParseFloat(parts[1]), ParseFloat(parts[2]), ParseFloat(parts[3])));
                            break;
                        case "usemtl":
                            // The name is the rest of the line, so it may hold spaces.
                            material = line.Trim().Substring(parts[0].Length).Trim();
                            break;
                        case "f":
                            var face = new OBJFace {Material = material, VertexIndices = new int[parts.Length - 1]};
                            for (int i = 1; i < parts.Length; i++)
                            {
                                // "v", "v/vt", "v//vn" and "v/vt/vn" all start with the vertex
                                // number, which counts from 1, or back from the last vertex read
                                // so far when negative.
                                int index = int.Parse(parts[i].Split('/')[0], CultureInfo.InvariantCulture);
                                face.VertexIndices[i - 1] = index < 0 ? Vertices.Count + index : index - 1;
                            }
                            Faces.Add(face);
                            break;
                    }
                }
            }
        }

        private static float ParseFloat(string text) => float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);

        /// <summary>
        /// Writes the vertices, then the faces with a usemtl line wherever the material changes.
        /// </summary>
        public byte[] Write()
        {
            var text = new StringBuilder();
            foreach (Vector3 v in Vertices)
                text.Append(string.Format(CultureInfo.InvariantCulture, "v {0:R} {1:R} {2:R}\n", v.X, v.Y, v.Z));
            string material = null;
            foreach (OBJFace face in Faces)
            {
                if (face.Material != material)
                    text.Append("usemtl ").Append(material = face.Material).Append('\n');
                text.Append('f');
                foreach (int index in face.VertexIndices)
                    text.Append(' ').Append((index + 1).ToString(CultureInfo.InvariantCulture));
                text.Append('\n');
            }
            return Encoding.UTF8.GetBytes(text.ToString());
        }

        /// <summary>
        /// A polygon: indices into Vertices (from 0), in order around the polygon.
        /// </summary>
        public class OBJFace
        {
            public string Material { get; set; }
            public int[] VertexIndices { get; set; }
        }
    }
}
