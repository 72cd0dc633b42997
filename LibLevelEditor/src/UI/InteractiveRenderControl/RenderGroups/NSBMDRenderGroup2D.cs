/*
 * Draws one or more NITRO models flat from above. Each Model is paired by index with a TEX0, and
 * Initialize turns each pair into a RenderObj with bound textures. Render then draws them under a
 * transform that lays the model's X/Z plane on the screen. In picking mode the whole pass is
 * wrapped in the DS3DGl picking calls and drawn in white.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibNitro.G3D.BinRes;
using LibNitro.G3D.BinRes.MDL0;

namespace LibLevelEditor.UI.InteractiveRenderControl.RenderGroups
{
    /// <summary>
    ///     Render group for rendering an NSBMD (from the NITRO engine) in 2D.
    /// </summary>
    public class NSBMDRenderGroup2D : RenderGroup
    {
        private readonly Model[] _models;
        private readonly TEX0[] _textures;
        private readonly float _scale;

        private LibNitro.G3D.RenderObj[] _renderObjects;

        /// <summary>
        ///     Create a new NSBMD render group.
        /// </summary>
        /// <param name="model">MDL0 of the NSBMD.</param>
        /// <param name="textures">TEX0 of the NSBMD.</param>
        public NSBMDRenderGroup2D(Model model, TEX0 textures, float scale = 1.0f)
        {
            _models = new[] {model};
            _textures = new[] {textures};
            _scale = scale;
        }

        /// <summary>
        ///     Create a new NSBMD render group.
        /// </summary>
        /// <param name="models">MDL0 of the NSBMD.</param>
        /// <param name="textures">TEX0 of the NSBMD.</param>
        public NSBMDRenderGroup2D(Model[] models, TEX0[] textures, float scale = 1.0f)
        {
            // Models and textures are paired by index, so both arrays must be the same length.
            if (models.Length != textures.Length)
                throw new ArgumentException();

            _models = models;
            _textures = textures;
            _scale = scale;
        }

        /// <summary>
        /// Must run before Render, which uses the RenderObj array created here; calling it again
        /// rebuilds the objects and binds the textures again.
        /// </summary>
        public override void Initialize(OpenGl.TextureManager texManager)
        {
            _renderObjects = new LibNitro.G3D.RenderObj[_models.Length];

            for (var no = 0; no < _models.Length; no++)
            {
                _renderObjects[no] = new LibNitro.G3D.RenderObj(_models[no]);

                texManager.BindTextures(_renderObjects[no], _textures[no]);
            }
        }

        public override void Render(LibNitro.G3D.RenderContext context, List<SelectedObject> selection,
            SelectedObject mouseOverSelection, int pickingGroupId)
        {
            if (pickingGroupId != -1)
            {
                ((OpenGl.DS3DGl) context.CommandContext).BeginPicking();
                Tao.OpenGl.Gl.glColor4f(1, 1, 1, 1);
            }

            Tao.OpenGl.Gl.glBindTexture(Tao.OpenGl.Gl.GL_TEXTURE_2D, 0);
            // Depth testing uses LEQUAL only while the models draw; it is set back to ALWAYS at
            // the end.
            Tao.OpenGl.Gl.glDepthFunc(Tao.OpenGl.Gl.GL_LEQUAL);

            Tao.OpenGl.Gl.glPushMatrix();

            // Scaling and then rotating maps a model vertex (x, y, z) to (s*x, s*z, s*y). The
            // rotation gives (x, -z, y) and the negative Y scale flips it back, so the screen axes
            // are the model's X and Z, matching points drawn at (X, Z), and model height becomes
            // depth.
            Tao.OpenGl.Gl.glScalef(_scale, -_scale, _scale);
            Tao.OpenGl.Gl.glRotatef(90, 1, 0, 0);

            // Render the models.
            Tao.OpenGl.Gl.glEnable(Tao.OpenGl.Gl.GL_CULL_FACE);
            Tao.OpenGl.Gl.glCullFace(Tao.OpenGl.Gl.GL_BACK);
            foreach (var renderObj in _renderObjects)
            {
                // The command context's position matrix is saved before each Draw and loaded again
                // after it, so every model starts from the same transform.
                var mtx = context.CommandContext.GetCurPosMtx();
                context.Sbc.Draw(renderObj);
                context.CommandContext.LoadMatrix44(mtx);
            }

            Tao.OpenGl.Gl.glPopMatrix();

            Tao.OpenGl.Gl.glDisable(Tao.OpenGl.Gl.GL_CULL_FACE);
            // Depth testing is left at ALWAYS, so whatever is drawn after this group is not hidden
            // by the models.
            Tao.OpenGl.Gl.glDepthFunc(Tao.OpenGl.Gl.GL_ALWAYS);

            if (pickingGroupId != -1)
                ((OpenGl.DS3DGl) context.CommandContext).EndPicking();
        }
    }
}
