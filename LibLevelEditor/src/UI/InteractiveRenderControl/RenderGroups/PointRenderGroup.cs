/*
 * Turns a GameDataSection of IPoint entries into an editable render group. The abstract base maps
 * edits onto the section's Entries list: lookup by index, reading and writing Position, appending
 * new entries and removing them. PointRenderGroup2D draws each entry as a GL point at (X, Z) for a
 * top-down view, and PointRenderGroup3D draws each as a scaled cube, rotated when the entry has a
 * rotation. In picking mode both color each entry from the group id and its list index, the same
 * index GetObject takes. In normal mode, selected and hovered entries get an extra highlight.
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
    /// Extension methods let a section be turned into a point group directly, for example
    /// section.Create2DRenderGroup(color).
    /// </summary>
    public static class PointRenderGroup
    {
        /// <summary>
        ///     Extension method for easily creating 2D point render groups out of GameDataSections.
        /// </summary>
        /// <typeparam name="T">The type of the entry in the section.</typeparam>
        /// <param name="section">The section.</param>
        public static PointRenderGroup2D<T> Create2DRenderGroup<T>(this GameDataSection<T> section, System.Drawing.Color pointColor) where T : GameDataSectionEntry, IPoint, new()
        {
            return new PointRenderGroup2D<T>(section, pointColor);
        }

        /// <summary>
        ///     Extension method for easily creating 3D point render groups out of GameDataSections.
        /// </summary>
        /// <typeparam name="T">The type of the entry in the section.</typeparam>
        /// <param name="section">The section.</param>
        public static PointRenderGroup3D<T> Create3DRenderGroup<T>(this GameDataSection<T> section, System.Drawing.Color pointColor, System.Drawing.Color borderColor) where T : GameDataSectionEntry, IPoint, new()
        {
            return new PointRenderGroup3D<T>(section, pointColor, borderColor);
        }
    }

    /// <summary>
    ///     A generic render group for points.
    /// </summary>
    public abstract class PointRenderGroup<T> : RenderGroup where T : GameDataSectionEntry, IPoint, new()
    {
        #region Members

        /// <summary>
        /// Every edit this group makes goes straight to this section's Entries list.
        /// </summary>
        protected readonly GameDataSection<T> _gameDataSection;

        #endregion

        #region Construction

        protected PointRenderGroup(GameDataSection<T> gameDataSection)
        {
            _gameDataSection = gameDataSection;
        }

        #endregion

        #region Functions

        /// <summary>
        /// Returns null when the index is past the end instead of throwing.
        /// </summary>
        public override object GetObject(int index)
        {
            if (_gameDataSection.Entries.Count <= index)
                return null;
            return _gameDataSection[index];
        }

        /// <summary>
        /// Only entries of this section report a position, and SubIndex is not looked at; any other
        /// object gets a zero vector and false.
        /// </summary>
        public override bool GetObjectPosition(SelectedObject obj, out Vector3 position)
        {
            if (!_gameDataSection.Entries.Contains(obj.Object))
            {
                position = new Vector3();
                return false;
            }

            position = ((T)obj.Object).Position;
            return true;
        }

        /// <summary>
        /// Writes Position on the entry itself; objects from other sections are refused with false.
        /// </summary>
        public override bool SetObjectPosition(SelectedObject obj, Vector3 position)
        {
            if (!_gameDataSection.Entries.Contains(obj.Object))
                return false;

            ((T)obj.Object).Position = position;
            return true;
        }

        /// <summary>
        /// Appends a new T at the end of Entries and returns it so the caller can select it.
        /// </summary>
        public override object AddAtPosition(Vector3 position)
        {
            var item = new T
            {
                Position = position
            };
            _gameDataSection.Entries.Add(item);
            return item;
        }

        public override bool RemoveObject(object obj)
        {
            return _gameDataSection.Entries.Remove(obj as T);
        }

        #endregion
    }

    /// <summary>
    ///     A render group for rendering points in a GameDataSection in 2D.
    /// </summary>
    public class PointRenderGroup2D<T> : PointRenderGroup<T> where T : GameDataSectionEntry, IPoint, new()
    {
        #region Members
        
        protected System.Drawing.Color _pointColor;

        #endregion

        #region Construction

        public PointRenderGroup2D(GameDataSection<T> gameDataSection, System.Drawing.Color pointColor)
            : base(gameDataSection)
        {
            _pointColor = pointColor;
        }

        #endregion

        #region Functions

        /// <summary>
        /// Picking points are 6 pixels against 5 when drawing normally, so the pick area around
        /// each point is slightly larger than what is shown.
        /// </summary>
        public override void Render(RenderContext context, List<SelectedObject> selection, SelectedObject mouseOverSelection, int pickingGroupId)
        {
            Tao.OpenGl.Gl.glBindTexture(Tao.OpenGl.Gl.GL_TEXTURE_2D, 0);

            // Draw the points.
            Tao.OpenGl.Gl.glPointSize(pickingGroupId != -1 ? 6 : 5);
            Tao.OpenGl.Gl.glBegin(Tao.OpenGl.Gl.GL_POINTS);

            // In normal mode one color is set for the whole batch; in picking mode each entry gets
            // its own color inside the loop instead.
            if (pickingGroupId == -1)
                Tao.OpenGl.Gl.glColor3f(_pointColor.R / 255.0f, _pointColor.G / 255.0f, _pointColor.B / 255.0f);

            // i counts entries in list order, so the picking color encodes the same index that
            // GetObject expects.
            var i = 0;
            foreach (T t in _gameDataSection.Entries)
            {
                if (pickingGroupId != -1)
                {
                    var color = Utils.PickingUtil.ToColor(pickingGroupId, 0, i);
                    Tao.OpenGl.Gl.glColor4f(color.R / 255.0f, color.G / 255.0f, color.B / 255.0f, 1.0f);
                }

                Vector3 pos = t.Position;
                // Y is dropped and the point is placed at (X, Z), the same plane the 2D model
                // group lays on screen.
                Tao.OpenGl.Gl.glVertex2f(pos.X, pos.Z);

                // Point size cannot change between glBegin and glEnd. So the batch is closed, a
                // 2-pixel white dot is drawn on top of the point, and a new batch opens with the
                // normal size and color for the entries that follow. A selected entry gets this
                // even when it is also hovered, because the hover case is an else.
                if (pickingGroupId == -1 && selection.Contains(new SelectedObject(t, 0)))
                {
                    Tao.OpenGl.Gl.glEnd();

                    Tao.OpenGl.Gl.glPointSize(2);
                    Tao.OpenGl.Gl.glBegin(Tao.OpenGl.Gl.GL_POINTS);
                    Tao.OpenGl.Gl.glColor3f(1, 1, 1);
                    Tao.OpenGl.Gl.glVertex2f(pos.X, pos.Z);
                    Tao.OpenGl.Gl.glEnd();

                    Tao.OpenGl.Gl.glPointSize(5);
                    Tao.OpenGl.Gl.glBegin(Tao.OpenGl.Gl.GL_POINTS);
                    Tao.OpenGl.Gl.glColor3f(_pointColor.R / 255.0f, _pointColor.G / 255.0f, _pointColor.B / 255.0f);
                }
                else if (pickingGroupId == -1 && mouseOverSelection == new SelectedObject(t, 0))
                {
                    Tao.OpenGl.Gl.glEnd();

                    Tao.OpenGl.Gl.glPointSize(2);
                    Tao.OpenGl.Gl.glBegin(Tao.OpenGl.Gl.GL_POINTS);
                    Tao.OpenGl.Gl.glColor4f(1, 1, 1, 0.6f);
                    Tao.OpenGl.Gl.glVertex2f(pos.X, pos.Z);
                    Tao.OpenGl.Gl.glEnd();

                    Tao.OpenGl.Gl.glPointSize(5);
                    Tao.OpenGl.Gl.glBegin(Tao.OpenGl.Gl.GL_POINTS);
                    Tao.OpenGl.Gl.glColor3f(_pointColor.R / 255.0f, _pointColor.G / 255.0f, _pointColor.B / 255.0f);
                }

                i++;
            }

            // Closes the last batch, which is still open whether or not the final entry was
            // highlighted.
            Tao.OpenGl.Gl.glEnd();
        }

        #endregion
    }

    /// <summary>
    ///     A render group for rendering points in a GameDataSection in 3D.
    /// </summary>
    public class PointRenderGroup3D<T> : PointRenderGroup<T> where T : GameDataSectionEntry, IPoint, new()
    {
        #region Members

        private readonly System.Drawing.Color _solidColor;
        private readonly System.Drawing.Color _borderColor;

        #endregion

        #region Construction

        public PointRenderGroup3D(GameDataSection<T> gameDataSection, System.Drawing.Color solidColor, System.Drawing.Color borderColor)
            : base(gameDataSection)
        {
            _solidColor = solidColor;
            _borderColor = borderColor;
        }

        #endregion

        #region Functions

        public override void Render(RenderContext context, List<SelectedObject> selection, SelectedObject mouseOverSelection,
            int pickingGroupId)
        {
            // Every entry is drawn first, and the highlight pass runs only when not picking, so a
            // picking pass never contains highlight colors.
            int i = 0;
            foreach (T t in _gameDataSection.Entries)
            {
                if (pickingGroupId != -1)
                {
                    var color = Utils.PickingUtil.ToColor(pickingGroupId, 0, i);
                    Tao.OpenGl.Gl.glColor4f(color.R / 255.0f, color.G / 255.0f, color.B / 255.0f, 1.0f);
                }

                Render(context, t, pickingGroupId != -1);
                if (selection.Contains(new SelectedObject(t, 0)) ||
                    mouseOverSelection == new SelectedObject(t, 0))
                {
                    if (pickingGroupId == -1)
                    {
                        // Hover wins over selection for color: a hovered entry gets pure white, a
                        // selected one pale yellow (255, 255, 200), and the first color has alpha
                        // 102. The callback draws the same cube again without the shadow stretch
                        // and passes on the picking flag that DrawSelected gives it.
                        Utils.RenderUtil.DrawSelected(context,
                            mouseOverSelection == new SelectedObject(t, 0)
                                ? System.Drawing.Color.FromArgb(102, 255, 255, 255)
                                : System.Drawing.Color.FromArgb(102, 255, 255, 200),
                            mouseOverSelection == new SelectedObject(t, 0)
                                ? System.Drawing.Color.FromArgb(255, 255, 255)
                                : System.Drawing.Color.FromArgb(255, 255, 200), picking => { Render(context, t, picking, false); });
                    }
                }

                i++;
            }
        }

        /// <summary>
        /// Runs inside a pushed GL matrix and a saved command-context matrix, both restored at the
        /// end, so one entry's transform never carries over to the next. The order is translate,
        /// then for IRotatedPoint entries rotate by X, negated Y and Z, then scale by 10.
        /// </summary>
        private void Render(RenderContext context, T obj, bool picking, bool shadow = false)
        {
            Tao.OpenGl.Gl.glBindTexture(Tao.OpenGl.Gl.GL_TEXTURE_2D, 0);

            Tao.OpenGl.Gl.glPushMatrix();

            var mtx = context.CommandContext.GetCurPosMtx();

            context.CommandContext.Translate(obj.Position);

            if (obj is IRotatedPoint rp)
            {
                Vector3 rotation = rp.Rotation;
                context.CommandContext.MultMatrix44(Matrix44.CreateRotationX(rotation.X));
                context.CommandContext.MultMatrix44(Matrix44.CreateRotationY(-rotation.Y));
                context.CommandContext.MultMatrix44(Matrix44.CreateRotationZ(rotation.Z));
            }

            context.CommandContext.Scale(new Vector3(10));

            if (shadow)
            {
                // With shadow set, the cube is stretched 25 times along Y and moved down by one
                // scaled unit.
                context.CommandContext.Scale(new Vector3(1, 25, 1));
                context.CommandContext.Translate(new Vector3(0, -1, 0));
            }

            Utils.RenderUtil.DrawCube(context, _solidColor, _borderColor, picking);
            
            Tao.OpenGl.Gl.glPopMatrix();
            context.CommandContext.LoadMatrix44(mtx);
        }

        #endregion
    }
}
