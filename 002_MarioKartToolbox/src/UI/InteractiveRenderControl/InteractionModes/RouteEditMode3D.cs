using System;
using System.Collections.Generic;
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

		private ConnectedRoute<T> GetRouteByPoint(List<ConnectedRoute<T>> routes, T point) {
			return routes.Find(a => a.Points.Contains(point));
		}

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
			else if (aIndex == aRoute.Points.Count - 1 || bIndex == 0) {
				if (bIndex == 0) {
					ConnectedRoute<T> tmp = aRoute;
					aRoute = bRoute;
					bRoute = tmp;
					int tmpIndex = aIndex;
					aIndex = bIndex;
					bIndex = tmpIndex;
				}

				var newRoute = bRoute.Split(bIndex);
				routes.Add(newRoute);
				aRoute.AddNext(newRoute);
				newRoute.AddPrev(aRoute);
			}
			else {
				routes.Add(aRoute.Split(aIndex + 1));
				Connect(routes, a, b);
			}
		}
	}
}
