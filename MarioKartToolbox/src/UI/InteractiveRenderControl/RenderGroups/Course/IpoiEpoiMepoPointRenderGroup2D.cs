/*
 * Draws route points as 2D dots in the X/Z plane. Each point can optionally get a translucent disc
 * of radius PointSize, and selected or hovered points get white inner dots. Drawing mostly runs
 * inside one GL_POINTS batch. Any step that needs another primitive or a different point size
 * first ends that batch and reopens it afterwards, restoring size 5 and the point color. In
 * picking mode the discs and highlights are skipped, and each point gets a unique color from its
 * index in the section.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LibFoundation.Math;
using LibLevelEditor.Data;
using LibLevelEditor.UI.InteractiveRenderControl;
using LibLevelEditor.UI.InteractiveRenderControl.RenderGroups;
using LibLevelEditor.Utils;
using LibNitro.G3D;
using Tao.OpenGl;

namespace MarioKartToolbox.UI.InteractiveRenderControl.RenderGroups.Course
{
    public class IpoiEpoiMepoPointRenderGroup2D<T> : PointRenderGroup2D<T>
        where T : GameDataSectionEntry, IRoutePoint, new()
    {
        public IpoiEpoiMepoPointRenderGroup2D(GameDataSection<T> gameDataSection, Color pointColor)
            : base(gameDataSection, pointColor)
        {
        }

        public override void Render(RenderContext context, List<SelectedObject> selection,
            SelectedObject mouseOverSelection,
            int pickingGroupId)
        {
            const int segCount = 32;

            Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);
            // Picking dots are drawn one pixel larger than normal dots, 6 pixels against 5.
            Gl.glPointSize(pickingGroupId != -1 ? 6 : 5);
            Gl.glLineWidth(1);
            Gl.glBegin(Gl.GL_POINTS);

            if (pickingGroupId == -1)
                Gl.glColor3f(_pointColor.R / 255f, _pointColor.G / 255f, _pointColor.B / 255f);

            int j = 0;
            foreach (T point in _gameDataSection.Entries)
            {
                Vector3 position = point.Position;

                // The disc is drawn only outside picking, only when the config flag is set, and
                // only when PointSize is non-negative. The open GL_POINTS batch must be ended
                // first because glBegin calls cannot nest.
                if (pickingGroupId == -1 && ConfigManager.Config.CourseEditor.Show2D.ShowPointSize &&
                    point.PointSize >= 0)
                {
                    Gl.glEnd();
                    // Pass 0 fills the disc with triangles at alpha 0.35. Pass 1 traces its rim as
                    // a line strip at alpha 0.8.
                    for (int p = 0; p < 2; p++)
                    {
                        if (p == 0)
                        {
                            Gl.glBegin(Gl.GL_TRIANGLES);
                            Gl.glColor4f(_pointColor.R / 255f, _pointColor.G / 255f, _pointColor.B / 255f, 0.35f);
                        }
                        else
                        {
                            Gl.glBegin(Gl.GL_LINE_STRIP);
                            Gl.glColor4f(_pointColor.R / 255f, _pointColor.G / 255f, _pointColor.B / 255f, 0.8f);
                        }

                        for (int i = 0; i < segCount; i++)
                        {
                            // Each of the 32 segments spans 2π/32 radians, which is 11.25°.
                            // Segment 3, for instance, runs from 33.75° to 45°.
                            double angLow = (2 * Math.PI / segCount) * i;
                            double angHigh = (2 * Math.PI / segCount) * (i + 1);

                            // The fill emits one triangle per segment, going rim, center, rim. The
                            // outline emits both rim vertices of each segment, so consecutive
                            // segments repeat their shared vertex in the strip.
                            if (p == 0)
                            {
                                Gl.glVertex2f((float) (position.X + Math.Cos(angLow) * point.PointSize),
                                    (float) (position.Z + Math.Sin(angLow) * point.PointSize));
                                Gl.glVertex2f(position.X, position.Z);
                                Gl.glVertex2f((float) (position.X + Math.Cos(angHigh) * point.PointSize),
                                    (float) (position.Z + Math.Sin(angHigh) * point.PointSize));
                            }
                            else
                            {
                                Gl.glVertex2f((float) (position.X + Math.Cos(angLow) * point.PointSize),
                                    (float) (position.Z + Math.Sin(angLow) * point.PointSize));
                                Gl.glVertex2f((float) (position.X + Math.Cos(angHigh) * point.PointSize),
                                    (float) (position.Z + Math.Sin(angHigh) * point.PointSize));
                            }
                        }

                        Gl.glEnd();
                    }

                    // Reopens the point batch and restores the opaque point color, which the disc
                    // passes replaced with translucent ones.
                    Gl.glBegin(Gl.GL_POINTS);
                    Gl.glColor3f(_pointColor.R / 255f, _pointColor.G / 255f, _pointColor.B / 255f);
                }

                if (pickingGroupId != -1)
                {
                    // Point is the only thing in this file
                    // Therefore we don't need an index in the group
                    var pickingColor = PickingUtil.ToColor(pickingGroupId, 0, j);
                    Gl.glColor4f(pickingColor.R / 255f, pickingColor.G / 255f, pickingColor.B / 255f, 1f);
                }

                Gl.glVertex2f(position.X, position.Z);

                // A selected point gets an opaque white 2-pixel dot on top, and a hovered point
                // gets a 60% white one. Selection is checked first, so a point that is both shows
                // only the selected mark. Point size can only change outside glBegin/glEnd, hence
                // the batch is closed and reopened around it.
                if (pickingGroupId == -1 && selection.Contains(new SelectedObject(point, 0)))
                {
                    Gl.glEnd();
                    Gl.glPointSize(2);
                    Gl.glBegin(Gl.GL_POINTS);
                    Gl.glColor3f(1f, 1f, 1f);
                    Gl.glVertex2f(position.X, position.Z);
                    Gl.glEnd();
                    Gl.glPointSize(5);
                    Gl.glBegin(Gl.GL_POINTS);
                    Gl.glColor3f(_pointColor.R / 255f, _pointColor.G / 255f, _pointColor.B / 255f);
                }
                else if (pickingGroupId == -1 && mouseOverSelection == new SelectedObject(point, 0))
                {
                    Gl.glEnd();
                    Gl.glPointSize(2);
                    Gl.glBegin(Gl.GL_POINTS);
                    Gl.glColor4f(1f, 1f, 1f, 0.6f);
                    Gl.glVertex2f(position.X, position.Z);
                    Gl.glEnd();
                    Gl.glPointSize(5);
                    Gl.glBegin(Gl.GL_POINTS);
                    Gl.glColor3f(_pointColor.R / 255f, _pointColor.G / 255f, _pointColor.B / 255f);
                }

                j++;
            }

            Gl.glEnd();
        }
    }
}
