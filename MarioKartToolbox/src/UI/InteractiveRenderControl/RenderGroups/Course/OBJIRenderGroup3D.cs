/*
 * Renders course object entries in 3D. Initialize fills a cache with one model object per distinct
 * ObjectID. Render draws each entry through its cached object or, when the cache has none for that
 * ID, as a colored cube at the entry's transform. Until Initialize runs, the cache is empty and
 * every entry falls back to the cube. Selected and hovered entries are redrawn through the same
 * per-entry routine for an outline overlay, and in the picking pass each entry's color encodes its
 * position in the entry list.
 */
using System.Collections.Generic;
using System.Drawing;
using LibFoundation.Math;
using LibLevelEditor.Data;
using LibLevelEditor.OpenGl;
using LibLevelEditor.UI.InteractiveRenderControl;
using LibLevelEditor.UI.InteractiveRenderControl.RenderGroups;
using LibLevelEditor.Utils;
using LibNitro.G3D;
using LibNitroKart.MKDS.Course;
using LibNitroKart.MKDS.NKM;
using MarioKartToolbox.MarioKart.MKDS.Objects;
using Tao.OpenGl;

namespace MarioKartToolbox.UI.InteractiveRenderControl.RenderGroups.Course
{
    public class OBJIRenderGroup3D : PointRenderGroup<Obji.ObjiEntry>
    {
        private readonly MKDSCourse _courseInfo;
        /// <summary>
        /// Keyed by ObjectID. IDs for which GetObjectById returned null are absent, so their
        /// entries use the cube.
        /// </summary>
        private Dictionary<ushort, MKDSObject> _mkdsObjects = new Dictionary<ushort, MKDSObject>();

        public OBJIRenderGroup3D(Obji objects, MKDSCourse courseInfo) : base(objects)
        {
            _courseInfo = courseInfo;
        }

        public override void Initialize(TextureManager texManager)
        {
            // Clearing first drops objects from an earlier call, so the cache matches the IDs
            // present now.
            _mkdsObjects.Clear();
            foreach (Obji.ObjiEntry entry in _gameDataSection.Entries)
                if (!_mkdsObjects.ContainsKey(entry.ObjectID))
                {
                    MKDSObject obj = MKDSObject.GetObjectById(entry.ObjectID, _courseInfo);
                    if (obj != null)
                    {
                        // Each object is initialized once per ID and then shared by all entries
                        // with that ID.
                        obj.Initialize(texManager);
                        _mkdsObjects.Add(entry.ObjectID, obj);
                    }
                }
        }

        public override void Render(RenderContext context, List<SelectedObject> selection,
            SelectedObject mouseOverSelection, int pickingGroupId)
        {
            // index follows the entry's position, which the picking color carries back to that
            // entry.
            int index = 0;
            foreach (Obji.ObjiEntry entry in _gameDataSection.Entries)
            {
                if (pickingGroupId != -1)
                {
                    Color pickingCol = PickingUtil.ToColor(pickingGroupId, 0, index);
                    Gl.glColor4f(pickingCol.R / 255f, pickingCol.G / 255f, pickingCol.B / 255f, 1f);
                }

                Render(context, entry, pickingGroupId != -1);

                // Happens only outside the picking pass. Hover takes precedence over selection and
                // uses white; selection uses light yellow. The lambda lets DrawSelected redraw the
                // entry in either picking mode.
                if ((selection.Contains(new SelectedObject(entry)) ||
                    mouseOverSelection == new SelectedObject(entry)) && pickingGroupId == -1)
                    RenderUtil.DrawSelected(context,
                        mouseOverSelection == new SelectedObject(entry)
                            ? Color.FromArgb(102, 255, 255, 255)
                            : Color.FromArgb(102, 255, 255, 200),
                        mouseOverSelection == new SelectedObject(entry)
                            ? Color.FromArgb(255, 255, 255)
                            : Color.FromArgb(255, 255, 200),
                        picking => Render(context, entry, picking));
                index++;
            }
        }

        private void Render(RenderContext context, Obji.ObjiEntry entry, bool picking)
        {
            if (_mkdsObjects.ContainsKey(entry.ObjectID))
            {
                // The cast requires CommandContext to be a DS3DGl whenever picking is requested.
                if (picking)
                    ((DS3DGl)context.CommandContext).BeginPicking();
                Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);
                // Both the command context's position matrix and the GL matrix stack are saved and
                // restored, so changes made by the object do not carry over to the next entry.
                Matrix44 mat = context.CommandContext.GetCurPosMtx();
                Gl.glPushMatrix();
                _mkdsObjects[entry.ObjectID].Render(entry, context);
                context.CommandContext.LoadMatrix44(mat);
                Gl.glPopMatrix();
                if (picking)
                    ((DS3DGl)context.CommandContext).EndPicking();
            }
            else
            {
                Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);
                Gl.glPushMatrix();
                Matrix44 mat = context.CommandContext.GetCurPosMtx();
                context.CommandContext.Translate(entry.Position);
                // Rotations are applied in X, Y, Z order, with the Y angle negated.
                context.CommandContext.MultMatrix44(Matrix44.CreateRotationX(entry.Rotation.X));
                context.CommandContext.MultMatrix44(Matrix44.CreateRotationY(-entry.Rotation.Y));
                context.CommandContext.MultMatrix44(Matrix44.CreateRotationZ(entry.Rotation.Z));
                context.CommandContext.Scale(entry.Scale);
                // The extra factor of 10 enlarges the cube on top of the entry's own scale.
                context.CommandContext.Scale(new Vector3(10));
                Color main = ConfigManager.Config.CourseEditor.SectionColors.ObjiColor;
                // The border is the configured color at 75% brightness, so R 200 becomes 150.
                Color border = Color.FromArgb((int) (main.R * 0.75), (int) (main.G * 0.75), (int) (main.B * 0.75));
                RenderUtil.DrawCube(context, border, main, picking);
                Gl.glPopMatrix();
                context.CommandContext.LoadMatrix44(mat);
            }
        }
    }
}
