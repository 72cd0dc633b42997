/*
 * Draws each area in 3D as a small solid cube at its position, plus a wireframe box built from the
 * entry's GetCube corners. In a picking pass the per-entry picking color is set first, and drawing
 * is wrapped in the DS3DGl BeginPicking/EndPicking calls. Selected or hovered entries are drawn
 * again through RenderUtil.DrawSelected, which calls back into the same private Render with its
 * own picking flag.
 */
using LibFoundation.Math;
using LibLevelEditor.OpenGl;
using LibLevelEditor.UI.InteractiveRenderControl;
using LibLevelEditor.UI.InteractiveRenderControl.RenderGroups;
using LibLevelEditor.Utils;
using static LibNitro.Hardware.DS3D;
using LibNitro.G3D;
using LibNitroKart.MKDS;
using LibNitroKart.MKDS.NKM;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Tao.OpenGl;
using static LibLevelEditor.Utils.RenderUtil;

namespace MarioKartToolbox.UI.InteractiveRenderControl.RenderGroups.Course {
    public class AREARenderGroup3D : PointRenderGroup<Area.AreaEntry> {
        private readonly Color _solidColor;
        private readonly Color _borderColor;

        public AREARenderGroup3D(Area area, Color solidColor, Color borderColor) : base(area) {
            // The solid fill gets alpha 64 out of 255, while the border color keeps its own alpha.
            _solidColor = Color.FromArgb(64, solidColor);
            _borderColor = borderColor;
        }

        public override void Render(RenderContext context, List<SelectedObject> selection, SelectedObject mouseOverSelection, int pickingGroupId) {
            int i = 0;
            foreach(Area.AreaEntry area in _gameDataSection.Entries) {
                // The picking color is set here, before the private Render, which receives only a
                // flag saying whether this is a picking pass.
                if(pickingGroupId != -1) {
                    Color pickId = PickingUtil.ToColor(pickingGroupId, 0, i);
                    Gl.glColor4f(pickId.R / 255.0f, pickId.G / 255.0f, pickId.B / 255.0f, 1.0f);
                }

                Render(context, area, pickingGroupId != -1);

                // A hovered entry is tinted pure white and a selected one pale yellow
                // (255,255,200), and hover wins when both apply.
                if(selection.Contains(new SelectedObject(area)) || mouseOverSelection == new SelectedObject(area)) {
                    if(pickingGroupId == -1)
                        RenderUtil.DrawSelected(context,
                            mouseOverSelection == new SelectedObject(area) ? Color.FromArgb(102, 255, 255, 255) : Color.FromArgb(102, 255, 255, 200),
                            mouseOverSelection == new SelectedObject(area) ? Color.FromArgb(255, 255, 255, 255) : Color.FromArgb(255, 255, 255, 200),
                            (bool picking) => { Render(context, area, picking); });
                }
                i++;
            }
        }

        /// <summary>
        /// Both the GL matrix stack and the command context's position matrix are saved and
        /// restored around each part. This keeps the marker's translate and scale from leaking into
        /// the wireframe box or into later entries.
        /// </summary>
        private void Render(RenderContext context, Area.AreaEntry entry, bool picking) {
            if(picking)
                ((DS3DGl)context.CommandContext).BeginPicking();

            Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);

            Gl.glPushMatrix();

            Matrix44 oldPos = context.CommandContext.GetCurPosMtx();

            context.CommandContext.Translate(entry.Position);
            // Scaling by 10 gives every marker the same size whatever the area's extent.
            context.CommandContext.Scale(new Vector3(10.0f));

            RenderUtil.DrawCube(context, _solidColor, _borderColor, picking);

            Gl.glPopMatrix();

            context.CommandContext.LoadMatrix44(oldPos);

            Gl.glPushMatrix();

            Matrix44 oldPos2 = context.CommandContext.GetCurPosMtx();

            // The wireframe box is drawn straight from the cube corners, with no translation
            // applied, so the corners already hold their final positions.
            RenderUtil.DrawWireframeCube(context, _solidColor, picking, entry.GetCube());

            Gl.glPopMatrix();

            context.CommandContext.LoadMatrix44(oldPos2);

            if(picking)
                ((DS3DGl)context.CommandContext).EndPicking();
        }
    }
}
