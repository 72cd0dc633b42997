/*
 * Camera for the kart offset view. It orbits a target 5 units above the origin, zooms with the
 * wheel between distances 50 and 250, and rotates only with the right mouse button.
 */
using System.Windows.Forms;
using LibFoundation.Math;
using LibLevelEditor.UI.InteractiveRenderControl;
using LibLevelEditor.UI.InteractiveRenderControl.RenderEntities;

namespace MarioKartToolbox.UI.InteractiveRenderControl.RenderEntities {
	using InteractiveRenderControl = LibLevelEditor.UI.InteractiveRenderControl.InteractiveRenderControl;

	public class KartOffsetRenderEntity3D : RenderEntity3D {
		public KartOffsetRenderEntity3D() {
			CameraDistance = 100f;
			CameraDestination = new Vector3(0f, 5f, 0f);
			MousePlane = Mouse3DPlane.XZ;
		}

		public override void Scroll(InteractiveRenderControl c, MouseEventArgs e) {
			float dist;
			// Shift makes each wheel step ten times larger: a delta of 120 moves 57.6 normally and
			// 576 with Shift, before clamping.
			if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
				dist = ((float) e.Delta / 10) * 32 * (3 / 2f);
			else
				dist = ((float) e.Delta / 100) * 32 * (3 / 2f);
			// Zooming is skipped while a selected object is being dragged with the left button.
			if (_leftDownObject == null || !c.SelectedObjects.Contains(_leftDownObject) || !_leftDown ||
			    (Control.MouseButtons & MouseButtons.Left) == 0) {
				CameraDistance -= dist;
				if (CameraDistance < 50) CameraDistance = 50;
				if (CameraDistance > 250) CameraDistance = 250;
			}

			c.Invalidate();
		}

		protected override void HandleCameraControl(InteractiveRenderControl c, MouseEventArgs e) {
			if ((e.Button & MouseButtons.Right) != 0)
				HandleCameraRotate(e);
		}
	}
}
