/*
 * Converts a track's flat point and path tables into linked ConnectedRoute objects and back again.
 * FromNkm makes one route per path entry, copies that path's slice of points, then turns the
 * path's index lists into Prev and Next references. ToNkm reverses this: it joins the routes'
 * points in array order and records each route's start, length and link indices. Between the two,
 * AddPrev, AddNext and Split can relink or cut routes.
 */
using LibLevelEditor.Data;
using System;
using System.Collections.Generic;

namespace LibNitroKart.MKDS.NKM
{
    /// <summary>
    /// Each side has three link slots to match the three index fields of a path entry, and a null
    /// slot means no link.
    /// </summary>
    public class ConnectedRoute<T> where T : GameDataSectionEntry, IRoutePoint
    {
        public readonly List<T> Points = new List<T>();
        public readonly ConnectedRoute<T>[] Next = new ConnectedRoute<T>[3];
        public readonly ConnectedRoute<T>[] Prev = new ConnectedRoute<T>[3];

        /// <summary>
        /// Fills the first empty Prev slot, so earlier links keep their positions; returns false
        /// and changes nothing when all three slots are taken.
        /// </summary>
        public bool AddPrev(ConnectedRoute<T> prev)
        {
            for (int i = 0; i < Prev.Length; i++)
            {
                if (Prev[i] == null)
                {
                    Prev[i] = prev;
                    return true;
                }
            }

            return false;
        }

        public bool AddNext(ConnectedRoute<T> next)
        {
            for (int i = 0; i < Next.Length; i++)
            {
                if (Next[i] == null)
                {
                    Next[i] = next;
                    return true;
                }
            }

            return false;
        }

        public void ClearPrev()
        {
            for (int i = 0; i < Prev.Length; i++) Prev[i] = null;
        }

        public void ClearNext()
        {
            for (int i = 0; i < Next.Length; i++) Next[i] = null;
        }

        /// <summary>
        /// Example: with 5 points, Split(2) keeps points 0 and 1 here and moves points 2, 3 and 4
        /// to the returned route.
        /// </summary>
        public ConnectedRoute<T> Split(int idx)
        {
            var newRoute = new ConnectedRoute<T>();
            newRoute.Points.AddRange(Points.GetRange(idx, Points.Count - idx));
            Points.RemoveRange(idx, Points.Count - idx);

            // The new route must copy the outgoing links before ClearNext wipes them, so this
            // order matters.
            Next.CopyTo(newRoute.Next, 0);
            // The successors now follow the new route, so their links back move to it too.
            foreach (var next in newRoute.Next)
            {
                if (next == null) continue;
                for (int k = 0; k < next.Prev.Length; k++)
                    if (next.Prev[k] == this) next.Prev[k] = newRoute;
            }

            ClearNext();
            AddNext(newRoute);
            newRoute.AddPrev(this);

            return newRoute;
        }

        public static ConnectedRoute<T>[] FromNkm<S>(GameDataSection<T> points, GameDataSection<S> paths)
            where S : GameDataSectionEntry, IRouteSection
        {
            var routes = new ConnectedRoute<T>[paths.Entries.Count];

            // Populate route points
            for (int r = 0; r < paths.Entries.Count; r++)
            {
                routes[r] = new ConnectedRoute<T>();
                routes[r].Points.AddRange(points.Entries.GetRange(paths[r].StartIndex, paths[r].Length));
            }

            // Setup next/prev connections
            for (int r = 0; r < paths.Entries.Count; r++)
            {
                for (int n = 0; n < 3; n++)
                {
                    // The value 255 marks an unused slot, and a used link keeps its slot position
                    // n.
                    if (paths[r].ComesFrom[n] != 255)
                        routes[r].Prev[n] = routes[paths[r].ComesFrom[n]];
                    if (paths[r].GoesTo[n] != 255)
                        routes[r].Next[n] = routes[paths[r].GoesTo[n]];
                }
            }

            return routes;
        }

        public static void ToNkm<S>(ConnectedRoute<T>[] routes, GameDataSection<T> points, GameDataSection<S> paths)
            where S : GameDataSectionEntry, IRouteSection, new()
        {
            var newPaths = new S[routes.Length];
            var newPoints = new List<T>();

            // Setup points and paths
            for (int r = 0; r < routes.Length; r++)
            {
                newPaths[r] = new S();
                // The running point count makes each route's points follow the previous route's
                // points in the rebuilt table.
                newPaths[r].StartIndex = (short)newPoints.Count;
                newPaths[r].Length = (short)routes[r].Points.Count;
                for (int n = 0; n < 3; n++)
                {
                    // A link is stored as the linked route's position in the routes array, so that
                    // array's order decides the path numbering.
                    if (routes[r].Prev[n] != null) newPaths[r].ComesFrom[n] = (byte)Array.IndexOf(routes, routes[r].Prev[n]);
                    else newPaths[r].ComesFrom[n] = 255;
                    if (routes[r].Next[n] != null) newPaths[r].GoesTo[n] = (byte)Array.IndexOf(routes, routes[r].Next[n]);
                    else newPaths[r].GoesTo[n] = 255;
                }

                newPoints.AddRange(routes[r].Points);
            }

            // Export
            points.Entries.Clear();
            points.Entries.AddRange(newPoints);
            paths.Entries.Clear();
            paths.Entries.AddRange(newPaths);
        }
    }
}
