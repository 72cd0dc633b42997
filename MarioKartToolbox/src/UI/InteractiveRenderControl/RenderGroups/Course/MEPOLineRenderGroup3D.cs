/*
 * Draws the given point paths as pickable 3D lines, each path in a color that encodes its index
 * when picking and otherwise shows hover, selection or the line color. Consecutive points of a
 * path are joined. Each path has eight GoesTo and eight ComesFrom slots, which link its ends to
 * the neighbouring paths' ends.
 */
using System.Collections.Generic;
using System.Drawing;
using LibLevelEditor.UI.InteractiveRenderControl;
using LibLevelEditor.UI.InteractiveRenderControl.RenderGroups;
using LibLevelEditor.Utils;
using LibNitro.G3D;
using LibNitroKart.MKDS.NKM;
using Tao.OpenGl;

namespace MarioKartToolbox.UI.InteractiveRenderControl.RenderGroups.Course
{
    public class MEPOLineRenderGroup3D : RouteLineRenderGroup<Mepo.MepoEntry, Mepa.MepaEntry>
    {
        public MEPOLineRenderGroup3D(Mepo miniGameEnemyPoints, Mepa miniGameEnemyPointPaths, Color lineColor) :
            base(miniGameEnemyPoints, miniGameEnemyPointPaths, lineColor)
        {
        }

        public override void Render(RenderContext context, List<SelectedObject> selection,
            SelectedObject mouseOverSelection, int pickingGroupId)
        {
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);
            Gl.glLineWidth(pickingGroupId != -1 ? 4f : 2f);
            Gl.glBegin(Gl.GL_LINES);
            for (int i = 0; i < _paths.Entries.Count; i++)
            {
                if (pickingGroupId != -1)
                {
                    // The picking color encodes the path index i, so a hit selects the path.
                    Color pickingCol = PickingUtil.ToColor(pickingGroupId, 0, i);
                    Gl.glColor4f(pickingCol.R / 255f, pickingCol.G / 255f, pickingCol.B / 255f, 1f);
                }
                else if (mouseOverSelection == new SelectedObject(_paths[i]))
                    Gl.glColor3f(1f, 1f, 1f);
                else if (selection.Contains(new SelectedObject(_paths[i])))
                    Gl.glColor3f(1f, 1f, 200f / 255f);
                else
                    Gl.glColor3f(_lineColor.R / 255f, _lineColor.G / 255f, _lineColor.B / 255f);

                // Past this check StartIndex + Length fits the point list, which also keeps this
                // path's last point in range for the GoesTo links below.
                if (_points.Entries.Count < _paths[i].StartIndex + _paths[i].Length)
                    continue;

                for (int j = _paths[i].StartIndex; j < _paths.Entries[i].StartIndex + _paths[i].Length - 1; j++)
                {
                    context.CommandContext.Vertex(_points[j].Position);
                    context.CommandContext.Vertex(_points[j + 1].Position);
                }

                // 255 marks an empty slot. Only the target's first point needs a range check here,
                // since this path's end was checked above.
                for (int j = 0; j < 8; j++)
                    if (_paths[i].GoesTo[j] != 255 && _paths[i].GoesTo[j] < _paths.Entries.Count && _paths[_paths[i].GoesTo[j]].StartIndex < _points.Entries.Count)
                    {
                        context.CommandContext.Vertex(_points[_paths[i].StartIndex + _paths[i].Length - 1].Position);
                        context.CommandContext.Vertex(_points[_paths[_paths[i].GoesTo[j]].StartIndex].Position);
                    }

                // Joins this path's first point to the source path's last point, after checking
                // that source end against the point list. A link also present in the source's
                // GoesTo is emitted twice.
                for (int j = 0; j < 8; j++)
                    if (_paths[i].ComesFrom[j] != 255 && _paths[i].ComesFrom[j] < _paths.Entries.Count && _paths[_paths[i].ComesFrom[j]].StartIndex + _paths[_paths[i].ComesFrom[j]].Length - 1 < _points.Entries.Count)
                    {
                        context.CommandContext.Vertex(_points[_paths[i].StartIndex].Position);
                        context.CommandContext.Vertex(_points[_paths[_paths[i].ComesFrom[j]].StartIndex + _paths[_paths[i].ComesFrom[j]].Length - 1].Position);
                    }
            }

            Gl.glEnd();
        }
    }
}
