/*
 * Draws each entry of the section as a 3D model placed at the entry's position and rotation,
 * scaled by 16. Initialize must run before Render, because it builds the render object from the
 * model and binds its textures. The public Render sets the transform for each entry. For selected
 * or hovered entries it also passes RenderUtil.DrawSelected a callback that redraws the same
 * model. The private Render does the actual draw and wraps it in picking begin/end when asked.
 * Both methods save and restore the GL matrix stack and the command context matrix, so each entry
 * starts from the same transform.
 */
using System.Collections.Generic;
using System.Drawing;
using LibFoundation.Math;
using LibLevelEditor.OpenGl;
using LibLevelEditor.UI.InteractiveRenderControl;
using LibLevelEditor.UI.InteractiveRenderControl.RenderGroups;
using LibLevelEditor.Utils;
using LibNitro.G3D;
using LibNitro.G3D.BinRes;
using LibNitro.G3D.BinRes.MDL0;
using LibNitroKart.MKDS.NKM;
using static LibNitroKart.MKDS.NKM.Ktps;

namespace MarioKartToolbox.UI.InteractiveRenderControl.RenderGroups.Course
{
    public class KTPSRenderGroup3D : PointRenderGroup<KtpsEntry>
    {
        private readonly Model _model;
        private readonly TEX0 _textures;
        /// <summary>
        /// Null until Initialize runs.
        /// </summary>
        private RenderObj _renderObject;

        public KTPSRenderGroup3D(Ktps ktpsSection, Model model, TEX0 textures) : base(ktpsSection)
        {
            _model = model;
            _textures = textures;
        }

        public override void Initialize(TextureManager texManager)
        {
            _renderObject = new RenderObj(_model);
            texManager.BindTextures(_renderObject, _textures);
        }

        public override void Render(RenderContext context, List<SelectedObject> selection,
            SelectedObject mouseOverSelection, int pickingGroupId)
        {
            int j = 0;
            foreach (KtpsEntry point in _gameDataSection.Entries)
            {
                // In picking mode the model is drawn in a color derived from the entry's index, so
                // the picked color maps back to that entry.
                if (pickingGroupId != -1)
                {
                    // Point is the only thing in this file
                    // Therefore we don't need an index in the group
                    var pickingColor = PickingUtil.ToColor(pickingGroupId, 0, j);
                    Tao.OpenGl.Gl.glColor4f(pickingColor.R / 255f, pickingColor.G / 255f, pickingColor.B / 255f, 1f);
                }

                Tao.OpenGl.Gl.glPushMatrix();

                // Saves the command context matrix so it can be restored after this entry, since
                // glPushMatrix only covers the GL stack.
                Matrix44 prev = context.CommandContext.GetCurPosMtx();
                context.CommandContext.Translate(point.Position);

                Vector3 rot = point.Rotation;
                // Rotations are applied in X, Y, Z order, with the Y angle negated.
                context.CommandContext.MultMatrix44(Matrix44.CreateRotationX(rot.X));
                context.CommandContext.MultMatrix44(Matrix44.CreateRotationY(-rot.Y));
                context.CommandContext.MultMatrix44(Matrix44.CreateRotationZ(rot.Z));

                Render(context, point, pickingGroupId != -1);

                if (selection.Contains(new SelectedObject(point, 0)) ||
                    mouseOverSelection == new SelectedObject(point, 0))
                {
                    // The highlight is drawn only in normal mode. Hover uses a white tint and
                    // selection a slightly yellow one, both with a fill alpha of 102.
                    if (pickingGroupId == -1)
                    {
                        RenderUtil.DrawSelected(context, mouseOverSelection == new SelectedObject(point, 0)
                                ? Color.FromArgb(102, 255, 255, 255)
                                : Color.FromArgb(102, 255, 255, 200),
                            mouseOverSelection == new SelectedObject(point, 0)
                                ? Color.FromArgb(255, 255, 255)
                                : Color.FromArgb(255, 255, 200),
                            picking =>
                            {
                                Render(context, point, picking);
                            });
                    }
                }

                Tao.OpenGl.Gl.glPopMatrix();
                context.CommandContext.LoadMatrix44(prev);

                j++;
            }
        }

        private void Render(RenderContext context, KtpsEntry point, bool picking)
        {
            Tao.OpenGl.Gl.glBindTexture(Tao.OpenGl.Gl.GL_TEXTURE_2D, 0);

            Tao.OpenGl.Gl.glPushMatrix();

            Matrix44 prev = context.CommandContext.GetCurPosMtx();
            // The scale of 16 applies only to this draw and is undone by reloading prev.
            context.CommandContext.Scale(new Vector3(16f));

            // Picking mode needs the command context to be a DS3DGl; any other type makes this
            // cast throw.
            if (picking)
                ((DS3DGl) context.CommandContext).BeginPicking();
            
            Matrix44 prevmtx = context.CommandContext.GetCurPosMtx();
            context.Sbc.Draw(_renderObject);
            context.CommandContext.LoadMatrix44(prevmtx);

            context.CommandContext.LoadMatrix44(prev);

            Tao.OpenGl.Gl.glPopMatrix();
            
            if (picking)
                ((DS3DGl) context.CommandContext).EndPicking();
        }
    }
}
