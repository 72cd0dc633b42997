/*
 * Draws entries that carry a rotation as 2D dots in the X/Z plane. Each entry can optionally get
 * an arrow showing its Y rotation, and selected or hovered entries get white inner dots. Each
 * entry is drawn in its own glBegin/glEnd block, because the arrow is drawn between points. In
 * picking mode arrows and highlights are skipped, and each dot gets a color from its index.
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
    public class RotatedPointRenderGroup2D<T> : PointRenderGroup<T>
        where T : GameDataSectionEntry, IRotatedPoint, new()
    {
        protected Color _pointColor;

        public RotatedPointRenderGroup2D(GameDataSection<T> gameDataSection, Color pointColor)
            : base(gameDataSection)
        {
            _pointColor = pointColor;
        }

        public override void Render(RenderContext context, List<SelectedObject> selection,
            SelectedObject mouseOverSelection, int pickingGroupId)
        {
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);

            int j = 0;
            foreach (T point in _gameDataSection.Entries)
            {
                // The color set here also applies to the arrow drawn below.
                if (pickingGroupId != -1)
                {
                    // Point is the only thing in this file
                    // Therefore we don't need an index in the group
                    var pickingColor = PickingUtil.ToColor(pickingGroupId, 0, j);
                    Gl.glColor4f(pickingColor.R / 255f, pickingColor.G / 255f, pickingColor.B / 255f, 1f);
                }
                else
                    Gl.glColor3f(_pointColor.R / 255f, _pointColor.G / 255f, _pointColor.B / 255f);

                Vector3 position = point.Position;
                if (pickingGroupId == -1 && ConfigManager.Config.CourseEditor.Show2D.ShowAngle)
                {
                    // The heading is Rotation.Y in degrees shifted by -90, turned into the
                    // direction (cos, -sin). Y = 90 gives (1, 0) and Y = 0 gives (0, 1). The arrow
                    // is drawn with the arguments 50 and 25.
                    RenderUtil.DrawArrow2d(position, new Vector2(
                        (float) Math.Cos(MathUtil.DegToRad(point.Rotation.Y - 90)),
                        (float) -Math.Sin(MathUtil.DegToRad(point.Rotation.Y - 90))), 50,
                        25);
                }
                // Point size can only be set outside a glBegin/glEnd block, so it is set for every
                // entry before its batch opens.
                Gl.glPointSize(pickingGroupId != -1 ? 6 : 5);
                Gl.glBegin(Gl.GL_POINTS);
                Gl.glVertex2f(position.X, position.Z);

                // Selected entries get an opaque white 2-pixel dot and hovered ones a 60% white
                // dot. Selection is checked first, so a point that is both shows only the selected
                // mark.
                if (pickingGroupId == -1 && selection.Contains(new SelectedObject(point, 0)))
                {
                    Gl.glEnd();
                    Gl.glPointSize(2);
                    Gl.glBegin(Gl.GL_POINTS);
                    Gl.glColor3f(1f, 1f, 1f);
                    Gl.glVertex2f(position.X, position.Z);
                }
                else if (pickingGroupId == -1 && mouseOverSelection == new SelectedObject(point, 0))
                {
                    Gl.glEnd();
                    Gl.glPointSize(2);
                    Gl.glBegin(Gl.GL_POINTS);
                    Gl.glColor4f(1f, 1f, 1f, 0.6f);
                    Gl.glVertex2f(position.X, position.Z);
                }

                Gl.glEnd();
                j++;
            }
        }
    }
}
