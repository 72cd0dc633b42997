/*
 * Draws enemy and item routes: a click on the ground adds a point after the selected one (or
 * starts a route), a click on a point of another route links the selected point's route to it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LibFoundation.Math;
using LibLevelEditor.Data;
using LibLevelEditor.UI.InteractiveRenderControl;
using LibLevelEditor.UI.InteractiveRenderControl.InteractionModes;
using LibLevelEditor.UI.InteractiveRenderControl.RenderEntities;
using LibLevelEditor.UI.InteractiveRenderControl.RenderGroups;
using LibLevelEditor.UI.Util;
using LibNitroKart.MKDS;
using LibNitroKart.MKDS.NKM;

namespace MarioKartToolbox.UI.InteractiveRenderControl.InteractionModes {
	using InteractiveRenderControl = LibLevelEditor.UI.InteractiveRenderControl.InteractiveRenderControl;

	/// <summary>
	/// Rebuilds the routes from the point and path sections on every click, edits them as connected
	/// routes, then writes them back, so no route state is kept between clicks.
	/// </summary>
	public class RouteEditMode3D<T, S> : InteractionMode where T : GameDataSectionEntry, IRoutePoint, new()
		where S : GameDataSectionEntry, IRouteSection, new() {
		private readonly GameDataSection<T> _points;
		private readonly GameDataSection<S> _paths;
		private readonly KCL _kcl;

		public RouteEditMode3D(GameDataSection<T> points, GameDataSection<S> paths, KCL kcl) {
			_points = points;
			_paths = paths;
			_kcl = kcl;
		}

		/// <summary>
		/// Yields a point only when exactly one object is selected and it is of the point type.
		/// Otherwise it yields null, which both click handlers treat as nothing selected.
		/// </summary>
		private static T GetSelectedPoint(InteractiveRenderControl c) =>
			c.SelectedObjects.Count == 1 ? c.SelectedObjects[0].Object as T : null;

		private static void Select(InteractiveRenderControl c, T point) {
			c.SelectedObjects.Clear();
			c.SelectedObjects.Add(new SelectedObject(point));
			c.NotifySelectionChanged();
		}

		public override void OnObjectClick(InteractiveRenderEntity entity, InteractiveRenderControl c,
			SelectedObject obj) {
			if (!(obj.Object is T point)) return;
			T current = GetSelectedPoint(c);
			var routes = ConnectedRoute<T>.FromNkm(_points, _paths).ToList();
			// Routes are linked only when the clicked point lies in a different route from the
			// selected one. A click on a point of the same route, or with nothing selected, only
			// changes the selection.
			if (current != null && GetRouteByPoint(routes, current) != GetRouteByPoint(routes, point)) {
				Connect(routes, current, point);
				ConnectedRoute<T>.ToNkm(routes.ToArray(), _points, _paths);
				c.NotifySectionChanged();
			}
			Select(c, point);
		}

		public override void OnVoidClick(InteractiveRenderEntity entity, InteractiveRenderControl c,
			RectangleF displayRect2D, MouseEventArgs e) {
			entity.GetMouseRay(c.GlControl, e.Location, out Vector3 origin, out Vector3 end);
			if (!_kcl.FindIntersection(origin, (end - origin).Normalize(), out Vector3 intersection, true))
				return;
			var point = new T { Position = intersection };
			T current = GetSelectedPoint(c);
			var routes = ConnectedRoute<T>.FromNkm(_points, _paths).ToList();
			// If nothing is selected, or the selected point is in no route, a new route is started
			// and the point becomes its first entry. Otherwise the point is inserted directly
			// after the selected point.
			ConnectedRoute<T> route = current == null ? null : GetRouteByPoint(routes, current);
			if (route == null) {
				route = new ConnectedRoute<T>();
				routes.Add(route);
			}
			route.Points.Insert(current == null ? 0 : route.Points.IndexOf(current) + 1, point);
			ConnectedRoute<T>.ToNkm(routes.ToArray(), _points, _paths);
			c.NotifySectionChanged();
			Select(c, point);
		}

		private static ConnectedRoute<T> GetRouteByPoint(List<ConnectedRoute<T>> routes, T point) {
			return routes.Find(a => a.Points.Contains(point));
		}

		/// <summary>
		/// Links a's route and b's route at the two points. If a ends its route and b starts one,
		/// they are chained a then b. If a starts its route and b ends one, they are chained b then
		/// a. Otherwise routes are split first.
		/// </summary>
		private void Connect(List<ConnectedRoute<T>> routes, T a, T b) {
			ConnectedRoute<T> aRoute = GetRouteByPoint(routes, a);
			ConnectedRoute<T> bRoute = GetRouteByPoint(routes, b);
			int aIndex = aRoute.Points.IndexOf(a);
			int bIndex = bRoute.Points.IndexOf(b);
			if (aIndex == aRoute.Points.Count - 1 && bIndex == 0) {
				aRoute.AddNext(bRoute);
				bRoute.AddPrev(aRoute);
			}
			else if (aIndex == 0 && bIndex == bRoute.Points.Count - 1) {
				bRoute.AddNext(aRoute);
				aRoute.AddPrev(bRoute);
			}
			else if (aIndex == aRoute.Points.Count - 1) {
				var newRoute = bRoute.Split(bIndex);
				routes.Add(newRoute);
				aRoute.AddNext(newRoute);
				newRoute.AddPrev(aRoute);
			}
			else {
				// The recursive call ends only if Split(aIndex + 1) leaves a as the last point of
				// aRoute, so the next call takes an earlier branch. Example: a at index 1 of [p0,
				// p1, p2] splits at 2.
				routes.Add(aRoute.Split(aIndex + 1));
				Connect(routes, a, b);
			}
		}
	}
}
