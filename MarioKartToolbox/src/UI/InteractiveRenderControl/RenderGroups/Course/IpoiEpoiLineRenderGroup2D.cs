/*
 * Draws a network of paths as 2D line segments in the X/Z plane. For each path entry it joins the
 * consecutive points in the entry's index range. It then links the path's last point to the first
 * point of each path listed in GoesTo, and its first point to the last point of each path listed
 * in ComesFrom. All vertices go into one GL_LINES batch, so each pair of vertices is a separate
 * segment. In picking mode each path gets its own color, keyed by its index, so a click on any of
 * its segments resolves to that path.
 */
using System.Collections.Generic;
using System.Drawing;
using LibFoundation.Math;
using LibLevelEditor.Data;
using LibLevelEditor.UI.InteractiveRenderControl;
using LibLevelEditor.UI.InteractiveRenderControl.RenderGroups;
using LibLevelEditor.Utils;
using LibNitro.G3D;
using LibNitroKart.MKDS.NKM;
using Tao.OpenGl;

namespace MarioKartToolbox.UI.InteractiveRenderControl.RenderGroups.Course
{
    public class IpoiEpoiLineRenderGroup2D<T> : RouteLineRenderGroup<T, IpatEpatEntry>
        where T : GameDataSectionEntry, IPoint, new()
    {
        public IpoiEpoiLineRenderGroup2D(GameDataSection<T> enemyPoints, GameDataSection<IpatEpatEntry> enemyPointPaths, Color lineColor)
            : base(enemyPoints, enemyPointPaths, lineColor)
        {
        }

        public override void Render(RenderContext context, List<SelectedObject> selection,
            SelectedObject mouseOverSelection,
            int pickingGroupId)
        {
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);

            Gl.glLineWidth(1.5f);
            Gl.glBegin(Gl.GL_LINES);

            // In normal mode one color is set once for every line. In picking mode the color is
            // set per path inside the loop instead.
            if (pickingGroupId == -1)
                Gl.glColor3f(_lineColor.R / 255f, _lineColor.G / 255f, _lineColor.B / 255f);

            int j = 0;
            for (int i = 0; i < _paths.Entries.Count; i++)
            {
                if (pickingGroupId != -1)
                {
                    var col = PickingUtil.ToColor(pickingGroupId, 0, j);
                    Gl.glColor4f(col.R / 255f, col.G / 255f, col.B / 255f, 1f);
                }

                j++;

                // Skips a path whose range StartIndex..StartIndex+Length would run past the point
                // list, or whose end is negative. For example, with 10 points, StartIndex 8 and
                // Length 3, the end is 11, which is more than 10, so the path draws nothing, not
                // even its links.
                if (_points.Entries.Count < _paths[i].StartIndex + _paths[i].Length ||
                    _paths[i].StartIndex + _paths[i].Length < 0)
                    continue;

                // Emits Length-1 segments, so a path with Length 1 draws no internal segment but
                // can still be linked to other paths.
                for (int k = _paths[i].StartIndex; k < _paths.Entries[i].StartIndex + _paths[i].Length - 1; k++)
                {
                    Vector3 p1 = _points[k].Position;
                    Vector3 p2 = _points[k + 1].Position;

                    Gl.glVertex2f(p1.X, p1.Z);
                    Gl.glVertex2f(p2.X, p2.Z);
                }

                foreach (byte v in _paths[i].GoesTo)
                {
                    // 255 marks an unused link slot. The index must also name an existing path,
                    // and both endpoints must lie inside the point list.
                    if (v != 255 && v < _paths.Entries.Count &&
                        _points.Entries.Count > _paths[i].StartIndex + _paths[i].Length - 1
                        && _points.Entries.Count > _paths[v].StartIndex)
                    {
                        Vector3 p1 = _points[_paths[i].StartIndex + _paths[i].Length - 1].Position;
                        Vector3 p2 = _points[_paths[v].StartIndex].Position;

                        Gl.glVertex2f(p1.X, p1.Z);
                        Gl.glVertex2f(p2.X, p2.Z);
                    }
                }

                foreach (byte b in _paths[i].ComesFrom)
                {
                    // Mirrors the GoesTo check, with the ends swapped: here this path's first
                    // point and the other path's last point must both exist.
                    if (b != 255 && b < _paths.Entries.Count && _points.Entries.Count > _paths[i].StartIndex &&
                        _points.Entries.Count > _paths[b].StartIndex + _paths[b].Length - 1)
                    {
                        Vector3 p1 = _points[_paths[i].StartIndex].Position;
                        Vector3 p2 = _points[_paths[b].StartIndex + _paths[b].Length - 1].Position;

                        Gl.glVertex2f(p1.X, p1.Z);
                        Gl.glVertex2f(p2.X, p2.Z);
                    }
                }

            }

            Gl.glEnd();
        }
    }
}
