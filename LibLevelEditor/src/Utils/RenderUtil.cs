/*
 * Shapes the render groups draw. The 3D shapes go through the command context, whose current
 * matrix places them (GL's modelview is left at identity in 3D); the 2D arrow is drawn flat with
 * GL in the current colour.
 */
using System;
using System.Drawing;
using LibFoundation.Math;
using LibNitro.G3D;
using LibNitro.Hardware;
using Tao.OpenGl;

namespace LibLevelEditor.Utils
{
    public static class RenderUtil
    {
        /// <summary>
        /// Corner i of the cube from -1 to 1: bit 0 picks X, bit 1 Y, bit 2 Z.
        /// </summary>
        private static Vector3 Corner(int i) => new Vector3((i & 1) != 0 ? 1 : -1, (i & 2) != 0 ? 1 : -1, (i & 4) != 0 ? 1 : -1);

        private static readonly int[] CubeFaces = { 0, 1, 3, 2, 4, 5, 7, 6, 0, 1, 5, 4, 2, 3, 7, 6, 0, 2, 6, 4, 1, 3, 7, 5 };

        private static void SetColor(Color color) => Gl.glColor4f(color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f);

        /// <summary>
        /// A cube from -1 to 1 with solid faces and bordered edges. When picking, it keeps the
        /// current colour and has no border.
        /// </summary>
        public static void DrawCube(RenderContext context, Color solid, Color border, bool picking)
        {
            var cc = context.CommandContext;
            if (!picking)
                SetColor(solid);
            cc.Begin(DS3D.NtrPrimitiveType.Quads);
            foreach (int i in CubeFaces)
                cc.Vertex(Corner(i));
            cc.End();
            if (picking)
                return;

            SetColor(border);
            Gl.glBegin(Gl.GL_LINES);
            for (int i = 0; i < 8; i++)
            {
                for (int bit = 1; bit < 8; bit <<= 1)
                {
                    if ((i & bit) != 0)
                        continue;
                    cc.Vertex(Corner(i));
                    cc.Vertex(Corner(i | bit));
                }
            }
            Gl.glEnd();
        }

        /// <summary>
        /// Highlights an object by drawing it twice more through render, flat (picking): filled in
        /// fill, then as lines in line.
        /// </summary>
        public static void DrawSelected(RenderContext context, Color fill, Color line, Action<bool> render)
        {
            SetColor(fill);
            render(true);
            Gl.glPolygonMode(Gl.GL_FRONT_AND_BACK, Gl.GL_LINE);
            SetColor(line);
            render(true);
            Gl.glPolygonMode(Gl.GL_FRONT_AND_BACK, Gl.GL_FILL);
        }

        /// <summary>
        /// The edges of a box given by its 8 corners in any order: each corner is joined to its
        /// three nearest corners.
        /// </summary>
        public static void DrawWireframeCube(RenderContext context, Color color, bool picking, Vector3[] cube)
        {
            if (!picking)
                SetColor(color);
            Gl.glBegin(Gl.GL_LINES);
            for (int i = 0; i < cube.Length; i++)
            {
                int[] order = new int[cube.Length];
                for (int j = 0; j < order.Length; j++)
                    order[j] = j;
                Array.Sort(order, (a, b) => (cube[a] - cube[i]).Length.CompareTo((cube[b] - cube[i]).Length));
                // order[0] is the corner itself; only edges to a higher index are drawn, once each.
                for (int k = 1; k <= 3 && k < order.Length; k++)
                {
                    if (order[k] <= i)
                        continue;
                    context.CommandContext.Vertex(cube[i]);
                    context.CommandContext.Vertex(cube[order[k]]);
                }
            }
            Gl.glEnd();
        }

        /// <summary>
        /// A flat arrow from position along direction (a unit vector), with a head of headSize.
        /// </summary>
        public static void DrawArrow2d(Vector2 position, Vector2 direction, float length, float headSize)
        {
            float tipX = position.X + direction.X * length, tipY = position.Y + direction.Y * length;
            // The head's two strokes go back from the tip at 45 degrees either side of the shaft.
            float backX = -direction.X * headSize * 0.7071f, backY = -direction.Y * headSize * 0.7071f;
            float sideX = -direction.Y * headSize * 0.7071f, sideY = direction.X * headSize * 0.7071f;
            Gl.glBegin(Gl.GL_LINES);
            Gl.glVertex2f(position.X, position.Y);
            Gl.glVertex2f(tipX, tipY);
            Gl.glVertex2f(tipX, tipY);
            Gl.glVertex2f(tipX + backX + sideX, tipY + backY + sideY);
            Gl.glVertex2f(tipX, tipY);
            Gl.glVertex2f(tipX + backX - sideX, tipY + backY - sideY);
            Gl.glEnd();
        }

        /// <summary>
        /// The same arrow for a point of the top-down view, which lies at its (X, Z).
        /// </summary>
        public static void DrawArrow2d(Vector3 position, Vector2 direction, float length, float headSize)
        {
            DrawArrow2d(new Vector2(position.X, position.Z), direction, length, headSize);
        }
    }
}
