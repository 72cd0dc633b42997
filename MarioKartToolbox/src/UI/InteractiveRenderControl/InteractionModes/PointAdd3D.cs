/*
 * Places new points of one section type by clicking on the course. A click on empty space drops a
 * point where the mouse ray meets the collision data, appends it to the section and makes it the
 * only selection. A plain click on an existing point of that type selects just that point.
 */
using System.Drawing;
using System.Windows.Forms;
using LibFoundation.Math;
using LibLevelEditor.Data;
using LibLevelEditor.UI.InteractiveRenderControl;
using LibLevelEditor.UI.InteractiveRenderControl.InteractionModes;
using LibLevelEditor.UI.InteractiveRenderControl.RenderEntities;
using LibNitroKart.MKDS;

namespace MarioKartToolbox.UI.InteractiveRenderControl.InteractionModes {
	using InteractiveRenderControl = LibLevelEditor.UI.InteractiveRenderControl.InteractiveRenderControl;

	public class PointAdd3D<T> : InteractionMode where T : GameDataSectionEntry, IPoint, new() {
		private readonly GameDataSection<T> _points;
		private readonly KCL _kcl;

		public PointAdd3D(GameDataSection<T> points, KCL kcl) {
			_points = points;
			_kcl = kcl;
		}

		public override void OnObjectClick(InteractiveRenderEntity entity, InteractiveRenderControl c,
			SelectedObject obj) {
			// With Shift held the click is left alone, so the current selection is kept. Objects
			// of other types are ignored as well.
			if ((Control.ModifierKeys & Keys.Shift) == 0) {
				if (!(obj.Object is T)) return;
				c.SelectedObjects.Clear();
				c.SelectedObjects.Add(obj);
				c.NotifySelectionChanged();
			}
		}

		public override void OnVoidClick(InteractiveRenderEntity entity, InteractiveRenderControl c,
			RectangleF displayRect2D, MouseEventArgs e) {
			entity.GetMouseRay(c.GlControl, e.Location, out Vector3 origin, out Vector3 end);
			if (!_kcl.FindIntersection(origin, (end - origin).Normalize(), out Vector3 intersection, true))
				return;
			var pointEntry = new T {
				Position = intersection
			};
			// New points always go to the end of the section's entry list, and the section change
			// is announced before the selection is replaced.
			_points.Entries.Add(pointEntry);
			c.NotifySectionChanged();
			c.SelectedObjects.Clear();
			// The new point is selected with sub index 0.
			c.SelectedObjects.Add(new SelectedObject(pointEntry, 0));
			c.NotifySelectionChanged();
		}
	}
}
