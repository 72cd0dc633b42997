/*
 * Draws POIT routes in the 2D view as one line strip per path, closing the strip to its first
 * point when the path loops. Paths store no start index: each path's points follow the previous
 * path's in the point list, so the running offset i is the sum of earlier NrPoit values. In
 * picking mode each path gets a colour from its index.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LibFoundation.Math;
using LibNitro;
using LibNitroKart.MKDS.NKM;
using Tao.OpenGl;
using RenderContext = LibNitro.G3D.RenderContext;
using LibLevelEditor.UI.InteractiveRenderControl.RenderGroups;
using LibLevelEditor.UI.InteractiveRenderControl;
using Path = LibNitroKart.MKDS.NKM.Path;
using LibLevelEditor.Utils;

namespace MarioKartToolbox.UI.InteractiveRenderControl.RenderGroups.Course
{
    public class POITLineRenderGroup2D : RouteLineRenderGroup<Poit.PoitEntry, Path.PathEntry>
    {
        public POITLineRenderGroup2D(Poit points, LibNitroKart.MKDS.NKM.Path paths, Color lineColor) 
            : base(points, paths, lineColor)
        {
        }

        public override void Render(RenderContext context, List<SelectedObject> selection, SelectedObject mouseOverSelection, int pickingGroupId)
        {
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);

            Gl.glLineWidth(1.5f);
            
            if (pickingGroupId == -1)
                Gl.glColor3f(_lineColor.R / 255f, _lineColor.G / 255f, _lineColor.B / 255f);

            // i is the offset of the current path's first point; pathId counts paths for the
            // picking colour.
            int i = 0;
            int pathId = 0;
            foreach (Path.PathEntry path in _paths.Entries)
            {
                if (pickingGroupId != -1)
                {
                    Color pickColor = PickingUtil.ToColor(pickingGroupId, 0, pathId);
                    Gl.glColor4f(pickColor.R / 255f, pickColor.G / 255f, pickColor.B / 255f, 1f);
                }

                pathId++;
                // Stops drawing this and all later paths, since their offsets only grow: with 5
                // points and paths of 3 and 4, the second needs 7 and nothing more is drawn; the
                // previous strip was already ended.
                if (_points.Entries.Count < path.NrPoit + i)
                {
                    return;
                }

                Gl.glBegin(Gl.GL_LINE_STRIP); 
                {
                    for (int j = 0; j < path.NrPoit; j++)
                    {
                        Gl.glVertex2f(_points[i + j].Position.X, _points[i + j].Position.Z);
                        
                        // After the last vertex of a looping path the first is repeated: 3 points
                        // give 0, 1, 2, 0.
                        if (j+1 >= path.NrPoit && path.Loop)
                        {
                            Gl.glVertex2f(_points[i].Position.X, _points[i].Position.Z);
                        }
                    }
                }
                Gl.glEnd();
                // Advances the offset to where the next path's points begin.
                i += path.NrPoit;
            }
        }
    }
}
