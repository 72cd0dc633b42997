/*
 * Draws each point path as a 3D line strip. Path entries hold only a point count, so paths take
 * consecutive runs of the point list in order, with a running index marking each path's first
 * point. Colors follow picking, hover, selection, then line color.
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
    public class POITLineRenderGroup3D : RouteLineRenderGroup<Poit.PoitEntry, Path.PathEntry>
    {
        public POITLineRenderGroup3D(Poit points, Path paths, Color lineColor) : base(points, paths, lineColor)
        {
        }

        public override void Render(RenderContext context, List<SelectedObject> selection,
            SelectedObject mouseOverSelection, int pickingGroupId)
        {
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);

            Gl.glLineWidth(pickingGroupId != -1 ? 4f : 2f);
            int index = 0;
            int pathIndex = 0;
            foreach (Path.PathEntry path in _paths.Entries)
            {
                // This is a return, not a continue: once a path runs past the point list, it and
                // every later path are left undrawn.
                if (_points.Entries.Count < path.NrPoit + index)
                    return;

                if (pickingGroupId != -1)
                {
                    // pathIndex, not the point index, goes into the picking color, so a hit
                    // selects the path.
                    Color pickingCol = PickingUtil.ToColor(pickingGroupId, 0, pathIndex);
                    Gl.glColor4f(pickingCol.R / 255f, pickingCol.G / 255f, pickingCol.B / 255f, 1f);
                }
                else if (mouseOverSelection == new SelectedObject(path))
                    Gl.glColor3f(1f, 1f, 1f);
                else if (selection.Contains(new SelectedObject(path)))
                    Gl.glColor3f(1f, 1f, 200f / 255f);
                else
                    Gl.glColor3f(_lineColor.R / 255f, _lineColor.G / 255f, _lineColor.B / 255f);

                // Each path is its own strip, so consecutive paths are not joined.
                Gl.glBegin(Gl.GL_LINE_STRIP);
                for (int i = 0; i < path.NrPoit; i ++)
                {
                    context.CommandContext.Vertex(_points[index + i].Position);
                    // After the last point, a looping path repeats its first point to close the
                    // shape. For example, 3 points starting at index 5 give vertices 5, 6, 7, 5.
                    if (i + 1 >= path.NrPoit && path.Loop)
                        context.CommandContext.Vertex(_points[index].Position);
                }
                Gl.glEnd();

                // Advances to the next path's first point. A path with a count of 0 draws an empty
                // strip and shares its start with the next path.
                index += path.NrPoit;
                pathIndex++;
            }
        }
    }
}
