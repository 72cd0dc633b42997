/*
 * The render control as the editors use it: a form under Xvfb holding it with a 3D or 2D entity and
 * a point group; clicks picked through the real colour read-back, the Delete key, removing the
 * entity, and the command context's matrices.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using LibFoundation.Math;
using LibLevelEditor.Data;
using LibLevelEditor.UI.InteractiveRenderControl;
using LibLevelEditor.UI.InteractiveRenderControl.RenderEntities;
using LibLevelEditor.UI.InteractiveRenderControl.RenderGroups;
using LibNitro.G3D;
using LibNitro.Hardware;
using Tao.OpenGl;
using Xunit;

namespace Tests.LibLevelEditor
{
    public class RenderControlTests
    {
        /// <summary>
        /// A minimal section entry. Its Position is left at its default, and the test expects it to
        /// be drawn at the control's centre.
        /// </summary>
        private class TestPoint : GameDataSectionEntry, IPoint
        {
            public Vector3 Position { get; set; }
        }

        /// <summary>
        /// Records every vertex after transformation instead of drawing it, so a test can read the
        /// last vertex's final coordinates.
        /// </summary>
        internal class RecordingContext : CommandContext
        {
            public Vector3 Last;
            public readonly List<Vector3> Vertices = new List<Vector3>();
            public override void Begin(DS3D.NtrPrimitiveType type) { }
            public override void End() { }
            protected override void EmitVertex(Vector3 vertex) => Vertices.Add(Last = vertex);
        }

        /// <summary>
        /// Sends a left-button press and release at the same point through reflection, as a real
        /// click would, without going through the message loop.
        /// </summary>
        private static void Click(Control gl, int x, int y)
        {
            var e = new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
            Reflect.Call(gl, "OnMouseDown", e);
            Reflect.Call(gl, "OnMouseUp", e);
        }

        /// <summary>
        /// The same steps run once for the 3D entity and once for the 2D entity.
        /// </summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void PointIsDrawnPickedDeletedAndUnselected(bool in3D)
        {
            var section = new GameDataSection<TestPoint>();
            var point = new TestPoint();
            section.Entries.Add(point);
            RenderEntity entity = in3D ? (RenderEntity) new RenderEntity3D() : new RenderEntity2D();
            entity.AddRenderGroup(in3D
                ? (RenderGroup) section.Create3DRenderGroup(Color.Red, Color.Red)
                : section.Create2DRenderGroup(Color.Red));
            using (var form = new Form { ClientSize = new Size(200, 160) })
            {
                var control = new InteractiveRenderControl { Dock = DockStyle.Fill };
                form.Controls.Add(control);
                control.RenderEntities.Add(entity);
                form.Show();
                // Lets the form create and lay out the GL control before its size is read.
                Application.DoEvents();
                var gl = control.GlControl;
                int cx = gl.Width / 2, cy = gl.Height / 2;

                // Draws the entity once directly so that the read-back below sees it.
                entity.Render(gl, control.GetDisplayRect(true), control.SelectedObjects, false, default(Vector2));
                var pixel = new byte[4];
                // GL rows count from the bottom, so window row cy is read as gl.Height - cy. The
                // bytes arrive as blue, green, red and alpha, so 0, 0, 255, 255 is the opaque red
                // of the group.
                Gl.glReadPixels(cx, gl.Height - cy, 1, 1, Gl.GL_BGRA, Gl.GL_UNSIGNED_BYTE, pixel);
                Assert.Equal(new byte[] { 0, 0, 255, 255 }, pixel);

                Click(gl, cx, cy);
                Assert.Same(point, Assert.Single(control.SelectedObjects).Object);
                // Clicking near the corner hits no point, which clears the selection.
                Click(gl, 2, 2);
                Assert.Empty(control.SelectedObjects);

                Click(gl, cx, cy);
                var key = new Message();
                // Delete goes through ProcessCmdKey and removes the selected entry from its
                // section. The Message argument is left empty.
                Reflect.Call(control, "ProcessCmdKey", key, Keys.Delete);
                Assert.Empty(section.Entries);
                Assert.Empty(control.SelectedObjects);

                // Removing the entity drops its selection; wheel and Delete then do nothing.
                section.Entries.Add(point);
                Click(gl, cx, cy);
                control.RenderEntities.Remove(entity);
                // OnMouseWheel is protected on Control, so it is invoked through reflection. A
                // delta of 120 is one wheel notch.
                typeof(Control).GetMethod("OnMouseWheel", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.None, 0, cx, cy, 120) });
                Reflect.Call(control, "ProcessCmdKey", key, Keys.Delete);
                Assert.Empty(control.SelectedObjects);
                Assert.Single(section.Entries);
            }
        }

        [Fact]
        public void VertexIsTransformedByTheCurrentPositionMatrix()
        {
            var context = new RecordingContext();
            context.MatrixMode(DS3D.NtrMatrixMode.Model);
            context.Translate(new Vector3(10, 0, 0));
            Matrix44 saved = context.GetCurPosMtx();
            // The matrices act on a vertex in reverse order of the calls. (1,0,0) is scaled to
            // (2,0,0), the Y rotation turns it to (0,0,2), and the translation gives (10,0,2), as
            // asserted.
            context.MultMatrix44(Matrix44.CreateRotationY(90));
            context.Scale(new Vector3(2));

            context.Vertex(new Vector3(1, 0, 0));
            Assert.Equal(10, context.Last.X, 4);
            Assert.Equal(2, context.Last.Z, 4);

            // Loading the saved matrix keeps only the translation. Setting the projection matrix
            // to the identity leaves the position matrix alone, so (0,1,0) becomes (10,1,0).
            context.LoadMatrix44(saved);
            context.MatrixMode(DS3D.NtrMatrixMode.Projection);
            context.Identity();
            context.MatrixMode(DS3D.NtrMatrixMode.ModelView);
            context.Vertex(new Vector3(0, 1, 0));
            Assert.Equal((10f, 1f, 0f), (context.Last.X, context.Last.Y, context.Last.Z));
        }
    }
}
