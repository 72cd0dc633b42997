/*
 * Draws MEPO routes in the 2D view as line segments: consecutive points within each path, links
 * from a path's last point to the first point of each path it goes to, and links from its first
 * point to the last point of each path it comes from. Each path is the contiguous slice
 * StartIndex..StartIndex+Length-1 of the point list. In picking mode each path gets its own colour
 * from its index, so the path and all its links pick as one item.
 */
using System.Collections.Generic;
using System.Drawing;
using LibFoundation.Math;
using LibLevelEditor.UI.InteractiveRenderControl;
using LibLevelEditor.UI.InteractiveRenderControl.RenderGroups;
using LibLevelEditor.Utils;
using LibNitro;
using LibNitro.G3D;
using LibNitroKart.MKDS.NKM;
using Tao.OpenGl;

namespace MarioKartToolbox.UI.InteractiveRenderControl.RenderGroups.Course
{
    public class MEPOLineRenderGroup2D : RouteLineRenderGroup<Mepo.MepoEntry, Mepa.MepaEntry>
    {
        public MEPOLineRenderGroup2D(Mepo miniGameEnemyPoints, Mepa miniGameEnemyPointPaths, Color lineColor)
            : base(miniGameEnemyPoints, miniGameEnemyPointPaths, lineColor)
        {
        }

        public override void Render(RenderContext context, List<SelectedObject> selection, SelectedObject mouseOverSelection, int pickingGroupId)
        {
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);

            Gl.glLineWidth(1.5f);
            // A single GL_LINES batch holds every segment; each vertex pair is one line.
            Gl.glBegin(Gl.GL_LINES);

            // Outside picking the colour is set once for the whole batch.
            if (pickingGroupId == -1)
                Gl.glColor3f(_lineColor.R/255f, _lineColor.G/255f, _lineColor.B/255f);

            int i = 0;
            for (int pathId = 0; pathId < _paths.Entries.Count; pathId++)
            {
                // i still equals pathId here because it is incremented afterwards.
                if (pickingGroupId != -1)
                {
                    Color pickColor = PickingUtil.ToColor(pickingGroupId, 0, i);
                    Gl.glColor4f(pickColor.R / 255f, pickColor.G / 255f, pickColor.B / 255f, 1f);
                }

                i++;
                // Skips a path whose slice runs past the point list: with 10 points, StartIndex 8
                // and Length 3 need 11, so the path is not drawn; i was already advanced, keeping
                // picking ids aligned.
                if (_points.Entries.Count < _paths[pathId].StartIndex + _paths[pathId].Length)
                    continue;

                //main wire
                for (int pointId = _paths[pathId].StartIndex; pointId < _paths.Entries[pathId].StartIndex + _paths[pathId].Length - 1; pointId++)
                {
                    // Each step joins pointId to pointId+1, so a path of length 1 draws no main
                    // wire.
                    Gl.glVertex2f(_points[pointId].Position.X, _points[pointId].Position.Z);
                    Gl.glVertex2f(_points[pointId + 1].Position.X, _points[pointId + 1].Position.Z);
                }

                //goes to path
                for (int j = 0; j < 8; j++)
                {
                    // Each of the 8 GoesTo slots is drawn only if it is not byte.MaxValue, names
                    // an existing path and that path's start point exists; the line runs from this
                    // path's last point to the target's first point.
                    if (_paths[pathId].GoesTo[j] != byte.MaxValue && _paths[pathId].GoesTo[j] < _paths.Entries.Count && _paths[_paths[pathId].GoesTo[j]].StartIndex < _points.Entries.Count)
                    {
                        Gl.glVertex2f(_points[_paths[pathId].StartIndex + _paths[pathId].Length - 1].Position.X, _points[_paths[pathId].StartIndex + _paths[pathId].Length - 1].Position.Z);
                        Gl.glVertex2f(_points[_paths[_paths[pathId].GoesTo[j]].StartIndex].Position.X, _points[_paths[_paths[pathId].GoesTo[j]].StartIndex].Position.Z);
                    }
                }

                //comes from path
                for (int j = 0; j < 8; j++)
                {
                    // ComesFrom slots need the source path's last point to exist; the line runs
                    // from this path's first point to the source's last point, so a link listed on
                    // both ends is drawn twice.
                    if (_paths[pathId].ComesFrom[j] != byte.MaxValue && _paths[pathId].ComesFrom[j] < _paths.Entries.Count && _paths[_paths[pathId].ComesFrom[j]].StartIndex + _paths[_paths[pathId].ComesFrom[j]].Length - 1 < _points.Entries.Count)
                    {
                        Gl.glVertex2f(_points[_paths[pathId].StartIndex].Position.X, _points[_paths[pathId].StartIndex].Position.Z);
                        Gl.glVertex2f(_points[_paths[_paths[pathId].ComesFrom[j]].StartIndex + _paths[_paths[pathId].ComesFrom[j]].Length - 1].Position.X, _points[_paths[_paths[pathId].ComesFrom[j]].StartIndex + _paths[_paths[pathId].ComesFrom[j]].Length - 1].Position.Z);
                    }
                }

            }
            Gl.glEnd();
        }
    }
}
