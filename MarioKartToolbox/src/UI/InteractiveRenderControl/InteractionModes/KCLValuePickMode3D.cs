/*
 * Shows the collision type under the mouse: a click on empty space casts the view ray into the
 * course collision data and, on a hit, reports the plane's collision type in a message box. Clicks
 * on objects do nothing.
 */
using System.Drawing;
using System.Windows.Forms;
using LibFoundation.Math;
using LibLevelEditor.UI.InteractiveRenderControl;
using LibLevelEditor.UI.InteractiveRenderControl.InteractionModes;
using LibLevelEditor.UI.InteractiveRenderControl.RenderEntities;
using LibNitroKart.MKDS;
using static LibNitroKart.MKDS.KCLBinding;

namespace MarioKartToolbox.UI.InteractiveRenderControl.InteractionModes {
	using InteractiveRenderControl = LibLevelEditor.UI.InteractiveRenderControl.InteractiveRenderControl;

	public class KCLValuePickMode3D : InteractionMode {
		private readonly KCL _kcl;

		public KCLValuePickMode3D(KCL kcl) {
			_kcl = kcl;
		}

		public override void OnObjectClick(InteractiveRenderEntity entity, InteractiveRenderControl c,
			SelectedObject obj) { }

		public override void OnVoidClick(InteractiveRenderEntity entity, InteractiveRenderControl c,
			RectangleF displayRect2D, MouseEventArgs e) {
			entity.GetMouseRay(c.GlControl, e.Location, out Vector3 origin, out Vector3 end);
			// The ray direction is the normalized difference of its far and near points, and the
			// hit position is discarded. When the ray hits no collision plane, the click is
			// ignored and no dialog appears.
			if (!_kcl.FindIntersection(origin, (end - origin).Normalize(), out Vector3 _, out KCL.KCLPlane plane, false))
				return;
			MessageBox.Show(KCLValue.FromUInt16(plane.CollisionType).ToString(), "Picked KCL Value",
				MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
	}
}
