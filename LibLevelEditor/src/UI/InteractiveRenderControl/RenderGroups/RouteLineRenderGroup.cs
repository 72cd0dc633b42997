/*
 * Base for groups that draw lines between points. It holds the point section, the path section and
 * a line color, and routes editing to the paths: GetObject indexes into the path entries and
 * RemoveObject deletes paths. Drawing is left to subclasses through the abstract Render.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibFoundation.Math;
using LibLevelEditor.Data;
using LibNitro.G3D;

namespace LibLevelEditor.UI.InteractiveRenderControl.RenderGroups
{
    /// <summary>
    ///     A generic render group for lines between points.
    /// </summary>
    public abstract class RouteLineRenderGroup<TPoint, TPath> : RenderGroup where TPoint : GameDataSectionEntry, IPoint, new()
                                                             where TPath : GameDataSectionEntry, new()
    {
        #region Members

        protected readonly GameDataSection<TPoint> _points;
        protected readonly GameDataSection<TPath> _paths;
        protected System.Drawing.Color _lineColor;

        #endregion

        #region Construction

        /// <summary>
        ///     Create a new route line render group.
        /// </summary>
        /// <param name="points">The GameDataSection containing the points.</param>
        /// <param name="paths">The GameDataSection containing the paths between the points.</param>
        protected RouteLineRenderGroup(GameDataSection<TPoint> points, GameDataSection<TPath> paths, System.Drawing.Color lineColor)
        {
            _points = points;
            _paths = paths;
            _lineColor = lineColor;
        }

        #endregion

        #region Functions

        /// <summary>
        /// Indexes paths, not points, and returns null past the end.
        /// </summary>
        public override object GetObject(int index)
        {
            if (_paths.Entries.Count <= index)
                return null;
            return _paths[index];
        }

        /// <summary>
        /// Objects that are not TPath are refused with false and leave both sections unchanged.
        /// </summary>
        public override bool RemoveObject(object obj)
        {
            if (!(obj is TPath path))
                return false;
            _paths.Entries.Remove(path);
            return true;
        }

        #endregion
    }
}
