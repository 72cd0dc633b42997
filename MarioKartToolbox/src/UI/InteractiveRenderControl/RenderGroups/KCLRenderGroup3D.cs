using LibLevelEditor.UI.InteractiveRenderControl;
using static LibNitro.Hardware.DS3D;
using LibNitroKart.MKDS;
using System.Collections.Generic;
using Tao.OpenGl;
using LibLevelEditor.UI.InteractiveRenderControl.RenderGroups;
using LibNitro.G3D;
using LibFoundation.Math;

namespace MarioKartToolbox.UI.InteractiveRenderControl.RenderGroups {
    public class KCLRenderGroup3D : RenderGroup {
        private readonly KCL _collision;

        public KCLRenderGroup3D(KCL collision) {
            _collision = collision;
        }

        public override void Render(RenderContext context, List<SelectedObject> selection, SelectedObject mouseOverSelection, int pickingGroupId) {
            if(pickingGroupId!=-1)
                return;

            // Pushing all attribute bits lets the 2px line width and line polygon mode be undone
            // by the glPopAttrib at the end.
            Gl.glPushAttrib(Gl.GL_ALL_ATTRIB_BITS);
            Gl.glLineWidth(2);
            Gl.glPolygonMode(Gl.GL_FRONT_AND_BACK, Gl.GL_LINE);
            Gl.glPushMatrix();

            Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);

            foreach(KCL.KCLPlane plane in _collision.Planes) {
                Gl.glColor4f(1.0f, 1.0f, 1.0f, 1.0f);

                // Each plane is turned into a triangle by the collision data and sent through the
                // command context as a single Triangles primitive.
                Triangle tri = _collision.GetTriangle(plane);
                context.CommandContext.Begin(NtrPrimitiveType.Triangles);
                context.CommandContext.Vertex(tri.PointA);
                context.CommandContext.Vertex(tri.PointB);
                context.CommandContext.Vertex(tri.PointC);
                context.CommandContext.End();
            }

            Gl.glPopMatrix();
            Gl.glPopAttrib();
        }
    }
}
