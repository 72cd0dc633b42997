/*
 * Renders a fixed portrait preview of the course intro camera in a 256 by 448 viewport centered in
 * the control. It fills a flat background, sets a perspective camera from position, target and
 * field of view, then draws every render group through that camera. The OpenGL modelview matrix is
 * copied into the DS command context, so groups drawing through the context share the camera.
 * Mouse and scroll input is ignored, and Render never returns a picking result.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using LibFoundation.Math;
using LibLevelEditor.OpenGl;
using LibLevelEditor.UI.InteractiveRenderControl;
using LibLevelEditor.UI.InteractiveRenderControl.RenderEntities;
using LibLevelEditor.UI.InteractiveRenderControl.RenderGroups;
using LibLevelEditor.Utils;
using LibNitro.G3D;
using LibNitro.Hardware;
using Tao.OpenGl;

namespace MarioKartToolbox.UI.InteractiveRenderControl.RenderEntities {
	using InteractiveRenderControl = LibLevelEditor.UI.InteractiveRenderControl.InteractiveRenderControl;

	public class CourseIntroRenderEntity3D : RenderEntity {
		/// <summary>
		/// Command context shared by all render groups drawn here. Its projection and modelview are
		/// reset, and the camera matrix reloaded, on every Render.
		/// </summary>
		private readonly RenderContext _context = new RenderContext(new DS3DGl());

		public CourseIntroRenderEntity3D() {
			CameraDestination = new Vector3();
			CameraPosition = new Vector3();
			CameraFov = 30f;
			BgColor = Color.FromArgb(51, 51, 51);
		}

		public override void Initialize(TextureManager texManager) {
			Gl.glEnable(Gl.GL_RESCALE_NORMAL);
			Gl.glEnable(Gl.GL_COLOR_MATERIAL);
			Gl.glEnable(Gl.GL_DEPTH_TEST);
			Gl.glEnable(Gl.GL_NORMALIZE);
			Gl.glDisable(Gl.GL_CULL_FACE);
			Gl.glFrontFace(Gl.GL_CCW);

			Gl.glEnable(Gl.GL_TEXTURE_2D);

			Gl.glClearDepth(1.0f);
			Gl.glEnable(Gl.GL_ALPHA_TEST);
			Gl.glAlphaFunc(Gl.GL_GEQUAL, 0);
			Gl.glEnable(Gl.GL_BLEND);
			Gl.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE_MINUS_SRC_ALPHA);
			Gl.glShadeModel(Gl.GL_SMOOTH);
			Gl.glDepthFunc(Gl.GL_LEQUAL);
			Gl.glEnable(Gl.GL_LINE_SMOOTH);
			Gl.glHint(Gl.GL_LINE_SMOOTH_HINT, Gl.GL_NICEST);
			Gl.glClearColor(.2f, .2f, .2f, 0f);

			base.Initialize(texManager);
		}

		public Vector3 CameraDestination { get; set; }

		public Vector3 CameraPosition { get; set; }

		public float CameraFov { get; set; }

		public override PickingResult Render(SimpleOpenGlControl glControl, RectangleF displayRect2D,
			List<SelectedObject> selection, bool picking, Vector2 point) {
			float aspect = 256 / 448f;
			Gl.glMatrixMode(Gl.GL_PROJECTION);
			Gl.glLoadIdentity();
			// The viewport is always 256 by 448 pixels, centered in the control. An 800 by 600
			// control gives an origin of (272, 76).
			Gl.glViewport(glControl.Width / 2 - 128, glControl.Height / 2 - 224, 256, 448);
			Glu.gluPerspective(CameraFov, aspect,
				4, 25600.0);
			Gl.glFogf(Gl.GL_FOG_DENSITY, 0.0f);
			Gl.glMatrixMode(Gl.GL_MODELVIEW);
			Gl.glLoadIdentity();
			_context.CommandContext.MatrixMode(DS3D.NtrMatrixMode.Projection);
			_context.CommandContext.Identity();
			_context.CommandContext.MatrixMode(DS3D.NtrMatrixMode.ModelView);
			_context.CommandContext.Identity();

			Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);

			Gl.glColor3f(1f, 1f, 1f);
			// Picking mode clears to opaque white, turns line smoothing off and skips the
			// background fill below.
			if (picking) {
				Gl.glClearColor(1f, 1f, 1f, 1f);
				Gl.glDisable(Gl.GL_LINE_SMOOTH);
			}
			else {
				Gl.glClearColor(.2f, .2f, .2f, 0);
				Gl.glEnable(Gl.GL_LINE_SMOOTH);
			}

			Gl.glClearStencil(0);
			Gl.glClear(Gl.GL_COLOR_BUFFER_BIT | Gl.GL_DEPTH_BUFFER_BIT | Gl.GL_STENCIL_BUFFER_BIT);
			if (!picking) {
				// The background rectangle is drawn in a 0..255 by 0..447 orthographic space with
				// depth writes off, so it does not hide what comes later. Both matrices are pushed
				// and popped so the perspective setup survives.
				Gl.glDepthMask(false);
				Gl.glMatrixMode(Gl.GL_PROJECTION);
				Gl.glPushMatrix();
				Gl.glLoadIdentity();
				Gl.glOrtho(0, 255, 447, 0, -1, 1);
				Gl.glMatrixMode(Gl.GL_MODELVIEW);
				Gl.glPushMatrix();
				Gl.glLoadIdentity();
				Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);
				Gl.glColor3f(BgColor.R / 255f, BgColor.G / 255f, BgColor.B / 255f);
				Gl.glRectf(0, 0, 255, 448);
				Gl.glColor3f(1f, 1f, 1f);
				Gl.glMatrixMode(Gl.GL_PROJECTION);
				Gl.glPopMatrix();
				Gl.glMatrixMode(Gl.GL_MODELVIEW);
				Gl.glPopMatrix();
				Gl.glDepthMask(true);
			}

			Glu.gluLookAt(CameraPosition.X, CameraPosition.Y, CameraPosition.Z, CameraDestination.X,
				CameraDestination.Y, CameraDestination.Z, 0, 1, 0);
			var model = new float[16];
			Gl.glGetFloatv(Gl.GL_MODELVIEW_MATRIX, model);
			// The gluLookAt result is read back and loaded into the DS command context so both
			// drawing paths use the same view.
			_context.CommandContext.LoadMatrix44(new Matrix44(model));
			var dispList = Gl.glGenLists(1);
			Gl.glNewList(dispList, Gl.GL_COMPILE);
			Gl.glLoadIdentity();
			Gl.glPushMatrix();
			// Exceptions from a group are swallowed so the remaining groups still draw. Groups get
			// an empty selection and picking id -1.
			foreach (RenderGroup renderGroup in RenderGroups) {
				try {
					renderGroup.Render(_context, new List<SelectedObject>(), null, -1);
				}
				catch {
				}
			}

			Gl.glPopMatrix();
			Gl.glEndList();
			// The compiled list is drawn twice: first only fragments with alpha exactly 1 pass,
			// then the alpha test accepts every fragment.
			Gl.glAlphaFunc(Gl.GL_EQUAL, 1f);
			Gl.glCallList(dispList);
			Gl.glAlphaFunc(Gl.GL_GEQUAL, 0);
			Gl.glCallList(dispList);

			Gl.glAlphaFunc(Gl.GL_GEQUAL, 0);
			Gl.glDeleteLists(dispList, 1);
			Gl.glMatrixMode(Gl.GL_PROJECTION);
			Gl.glLoadIdentity();
			Gl.glOrtho(0, 255, 447, 0, -1, 1);
			Gl.glMatrixMode(Gl.GL_MODELVIEW);
			Gl.glLoadIdentity();
			Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);
			Gl.glColor3f(.2f, .2f, .2f);
			// In a fresh orthographic space with y growing downward, this fills the band from y
			// 192 to 255 in the same dark gray as the clear color.
			Gl.glRectf(0, 192, 255, 255);
			return null;
		}

		public override void MouseDown(InteractiveRenderControl c, RectangleF displayRect2D, MouseEventArgs e) { }

		public override void MouseUp(InteractiveRenderControl c, RectangleF displayRect2D, MouseEventArgs e) { }

		public override void MouseMove(InteractiveRenderControl c, RectangleF displayRect2D, MouseEventArgs e) { }

		public override void Scroll(InteractiveRenderControl c, MouseEventArgs e) { }
	}
}
