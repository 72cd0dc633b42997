/*
 * Draws each area entry onto the top-down 2D map: a translucent quad over the area's X/Z
 * footprint, then a point at its position. In a picking pass (pickingGroupId other than -1) the
 * quad is skipped and the point is drawn in a color from PickingUtil.ToColor. That color encodes
 * the group id and the entry's index, so a click on it resolves to that entry. In a normal pass,
 * selected or hovered points get a small white dot drawn on top.
 */
using LibFoundation.Math;
using LibLevelEditor.UI.InteractiveRenderControl;
using LibLevelEditor.UI.InteractiveRenderControl.RenderGroups;
using LibLevelEditor.Utils;
using LibNitro.G3D;
using LibNitroKart.MKDS;
using LibNitroKart.MKDS.NKM;
using System.Collections.Generic;
using System.Drawing;
using Tao.OpenGl;

namespace MarioKartToolbox.UI.InteractiveRenderControl.RenderGroups.Course {
    public class AREARenderGroup2D : PointRenderGroup<Area.AreaEntry> {
        private readonly Color _pointColor;
        private readonly Color _areaColor;

        public AREARenderGroup2D(Area area, Color color) : base(area) {
            _pointColor = color;
            // Alpha 64 out of 255 is about a quarter opacity, so overlapping areas and the map
            // beneath them stay visible.
            _areaColor = Color.FromArgb(64, color);
        }
        
        public override void Render(RenderContext context, List<SelectedObject> selection, SelectedObject mouseOverSelection, int pickingGroupId) {
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);

            // The index i goes into the picking color, so it must advance once per entry in the
            // same order that Entries enumerates.
            int i = 0;
            foreach(Area.AreaEntry point in _gameDataSection.Entries) {
                // The quad is drawn only in the normal pass, so in a picking pass just the
                // position point can be clicked.
                if(pickingGroupId == -1) {
                    Gl.glBegin(Gl.GL_QUADS);
                    Gl.glColor4f(_areaColor.R / 255.0f, _areaColor.G / 255.0f, _areaColor.B / 255.0f, _areaColor.A / 255.0f);
                    // Four corners of GetCube are used with their Y dropped, which flattens the
                    // box to its footprint on the X/Z plane.
                    Vector3[] cube = point.GetCube();
                    Vector3 v1 = cube[3];
                    Vector3 v2 = cube[5];
                    Vector3 v3 = cube[1];
                    Vector3 v4 = cube[0];
                    Gl.glVertex2f(v1.X, v1.Z);
                    Gl.glVertex2f(v2.X, v2.Z);
                    Gl.glVertex2f(v3.X, v3.Z);
                    Gl.glVertex2f(v4.X, v4.Z);
                    Gl.glEnd();
                }

                Vector3 pos = point.Position;

                if(pickingGroupId != -1) {
                    Color pickId = PickingUtil.ToColor(pickingGroupId, 0, i);
                    Gl.glColor4f(pickId.R / 255.0f, pickId.G / 255.0f, pickId.B / 255.0f, 1.0f);
                } else {
                    Gl.glColor3f(_pointColor.R / 255.0f, _pointColor.G / 255.0f, _pointColor.B / 255.0f);
                }

                // The picking point is one pixel larger than the visible one, which makes the
                // target slightly easier to hit.
                Gl.glPointSize(pickingGroupId != -1 ? 6.0f : 5.0f);
                Gl.glBegin(Gl.GL_POINTS);
                Gl.glVertex2f(pos.X, pos.Z);
                // Point size cannot change inside glBegin/glEnd, so the batch is closed, a 2px
                // white dot is drawn, and a 5px batch in the point color is reopened for the glEnd
                // below. Selection is tested first, so a point that is both selected and hovered
                // gets the solid white dot.
                if(pickingGroupId == -1 && selection.Contains(new SelectedObject(point))) {
                    Gl.glEnd();
                    Gl.glPointSize(2.0f);
                    Gl.glBegin(Gl.GL_POINTS);
                    Gl.glColor3f(1.0f, 1.0f, 1.0f);
                    Gl.glVertex2f(pos.X, pos.Z);
                    Gl.glEnd();
                    Gl.glPointSize(5.0f);
                    Gl.glBegin(Gl.GL_POINTS);
                    Gl.glColor3f(_pointColor.R / 255.0f, _pointColor.G / 255.0f, _pointColor.B / 255.0f);
                } else if(pickingGroupId == -1 && mouseOverSelection == new SelectedObject(point)) {
                    Gl.glEnd();
                    Gl.glPointSize(2.0f);
                    Gl.glBegin(Gl.GL_POINTS);
                    Gl.glColor4f(1.0f, 1.0f, 1.0f, 0.6f);
                    Gl.glVertex2f(pos.X, pos.Z);
                    Gl.glEnd();
                    Gl.glPointSize(5.0f);
                    Gl.glBegin(Gl.GL_POINTS);
                    Gl.glColor3f(_pointColor.R / 255.0f, _pointColor.G / 255.0f, _pointColor.B / 255.0f);
                }

                Gl.glEnd();

                i++;
            }
        }
    }
}
