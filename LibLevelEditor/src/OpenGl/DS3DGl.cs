/*
 * The geometry command context drawn with OpenGL: each primitive and transformed vertex goes to GL
 * at once. While picking, models come out in the flat colour the caller set: no texture and no
 * lighting apply until EndPicking.
 */
using LibFoundation.Math;
using LibNitro.G3D;
using LibNitro.Hardware;
using Tao.OpenGl;

namespace LibLevelEditor.OpenGl
{
    public class DS3DGl : CommandContext
    {
        public override void Begin(DS3D.NtrPrimitiveType type)
        {
            Gl.glBegin(type == DS3D.NtrPrimitiveType.Quads ? Gl.GL_QUADS : Gl.GL_TRIANGLES);
        }

        public override void End()
        {
            Gl.glEnd();
        }

        protected override void EmitVertex(Vector3 vertex)
        {
            Gl.glVertex3f(vertex.X, vertex.Y, vertex.Z);
        }

        public void BeginPicking()
        {
            Gl.glPushAttrib(Gl.GL_ENABLE_BIT);
            Gl.glDisable(Gl.GL_TEXTURE_2D);
            Gl.glDisable(Gl.GL_LIGHTING);
        }

        public void EndPicking()
        {
            Gl.glPopAttrib();
        }
    }
}
