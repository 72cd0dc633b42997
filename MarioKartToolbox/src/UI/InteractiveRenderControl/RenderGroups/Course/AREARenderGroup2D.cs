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
            _areaColor = Color.FromArgb(64, color);
        }
        
        public override void Render(RenderContext context, List<SelectedObject> selection, SelectedObject mouseOverSelection, int pickingGroupId) {
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);

            int i = 0;
            foreach(Area.AreaEntry point in _gameDataSection.Entries) {
                if(pickingGroupId == -1) {
                    Gl.glBegin(Gl.GL_QUADS);
                    Gl.glColor4f((float)_areaColor.R / (float)255.0, (float)_areaColor.G / (float)255.0, (float)_areaColor.B / (float)255.0, (float)_areaColor.A / (float)255.0);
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
                    Gl.glColor4f((float)pickId.R / (float)255.0, (float)pickId.G / (float)255.0, (float)pickId.B / (float)255.0, 1.0f);
                } else {
                    Gl.glColor3f((float)_pointColor.R / (float)255.0, (float)_pointColor.G / (float)255.0, (float)_pointColor.B / (float)255.0);
                }

                Gl.glPointSize(pickingGroupId != -1 ? 6.0f : 5.0f);
                Gl.glBegin(Gl.GL_POINTS);
                Gl.glVertex2f(pos.X, pos.Z);
                if(pickingGroupId == -1 && selection.Contains(new SelectedObject(point))) {
                    Gl.glEnd();
                    Gl.glPointSize(2.0f);
                    Gl.glBegin(Gl.GL_POINTS);
                    Gl.glColor3f(1.0f, 1.0f, 1.0f);
                    Gl.glVertex2f(pos.X, pos.Z);
                    Gl.glEnd();
                    Gl.glPointSize(5.0f);
                    Gl.glBegin(Gl.GL_POINTS);
                    Gl.glColor3f((float)_pointColor.R / (float)255.0, (float)_pointColor.G / (float)255.0, (float)_pointColor.B / (float)255.0);
                } else if(pickingGroupId == -1 && mouseOverSelection == new SelectedObject(point)) {
                    Gl.glEnd();
                    Gl.glPointSize(2.0f);
                    Gl.glBegin(Gl.GL_POINTS);
                    Gl.glColor4f(1.0f, 1.0f, 1.0f, 0.6f);
                    Gl.glVertex2f(pos.X, pos.Z);
                    Gl.glEnd();
                    Gl.glPointSize(5.0f);
                    Gl.glBegin(Gl.GL_POINTS);
                    Gl.glColor3f((float)_pointColor.R / (float)255.0, (float)_pointColor.G / (float)255.0, (float)_pointColor.B / (float)255.0);
                }

                Gl.glEnd();

                i++;
            }
        }
    }
}
