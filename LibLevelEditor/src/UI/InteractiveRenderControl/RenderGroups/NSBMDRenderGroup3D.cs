/*
 * Draws a single NITRO model in 3D, optionally animated. Initialize builds the RenderObj, binds
 * its textures and attaches one AnmObj per given animation. Between renders the caller advances
 * the animations with IncreaseAnimations or rewinds them with ResetAnimations. Render scales
 * uniformly, then restores both the GL matrix stack and the command context's position matrix.
 */
using System.Collections.Generic;
using System.Linq;
using LibFoundation.Math;
using LibNitro.G3D;
using LibNitro.G3D.BinRes;
using LibNitro.G3D.BinRes.MDL0;

namespace LibLevelEditor.UI.InteractiveRenderControl.RenderGroups
{
    /// <summary>
    ///     Render group for rendering an NSBMD (from the NITRO engine) in 3D.
    /// </summary>
    public class NSBMDRenderGroup3D : RenderGroup
    {
        private readonly Model _model;
        private readonly TEX0 _textures;
        private readonly AnmCommon[] _animations;
        private readonly float _scale;

        private RenderObj _renderObject;
        private AnmObj[] _animationObjects;

        /// <summary>
        ///     Create a new NSBMD render group.
        /// </summary>
        /// <param name="model">MDL0 of the NSBMD.</param>
        /// <param name="textures">TEX0 of the NSBMD.</param>
        /// <param name="animations">Animations that need to be rendered.</param>
        public NSBMDRenderGroup3D(Model model, TEX0 textures, float scale = 1.0f, params AnmCommon[] animations)
        {
            _model = model;
            _textures = textures;
            _scale = scale;
            // When no animations are passed, params gives an empty array, so Initialize creates no
            // animation objects.
            _animations = animations;
        }

        public override void Initialize(OpenGl.TextureManager texManager)
        {
            _renderObject = new RenderObj(_model);
            texManager.BindTextures(_renderObject, _textures);

            _animationObjects = new AnmObj[_animations.Length];
            for (var i = 0; i < _animations.Length; i++)
            {
                _animationObjects[i] = new AnmObj(_animations[i], _model, _textures);
                _renderObject.AddAnmObj(_animationObjects[i]);
            }
        }

        /// <summary>
        /// Does nothing until Initialize has created the animation objects.
        /// </summary>
        public void ResetAnimations()
        {
            if (_animationObjects == null)
                return;

            foreach (var obj in _animationObjects)
            {
                obj.Frame = 0;
            }
        }

        /// <summary>
        /// Zero or negative steps are ignored. Each animation wraps on its own frame count: frame
        /// 58 of 60 plus 5 gives 63 % 60 = 3. It iterates the array that Initialize creates.
        /// </summary>
        public void IncreaseAnimations(int nrFrames)
        {
            if (nrFrames <= 0)
                return;

            foreach (var obj in _animationObjects)
            {
                obj.Frame = (obj.Frame + nrFrames) % obj.ResAnm.NrFrames;
            }
        }

        public override void Render(RenderContext context, List<SelectedObject> selection, SelectedObject mouseOverSelection, int pickingGroupId)
        {
            Tao.OpenGl.Gl.glBindTexture(Tao.OpenGl.Gl.GL_TEXTURE_2D, 0);
            Tao.OpenGl.Gl.glPushMatrix();

            // Saved before the scale, so the final LoadMatrix44 undoes the scaling in the command
            // context, just as glPopMatrix does for the GL stack.
            var mtx = context.CommandContext.GetCurPosMtx();

            context.CommandContext.Scale(new Vector3(_scale));

            // Picking starts after the scale, so the picking pass uses the same scaled transform
            // as the normal draw.
            if (pickingGroupId != -1)
            {
                ((OpenGl.DS3DGl)context.CommandContext).BeginPicking();
                Tao.OpenGl.Gl.glColor4f(1, 1, 1, 1);
            }

            // Loaded again right after Draw, so the scaled matrix is as it was before the model
            // drew.
            var renderObjMtx = context.CommandContext.GetCurPosMtx();

            context.Sbc.Draw(_renderObject);
            context.CommandContext.LoadMatrix44(renderObjMtx);
            
            context.CommandContext.LoadMatrix44(mtx);
            Tao.OpenGl.Gl.glPopMatrix();

            if (pickingGroupId != -1)
                ((OpenGl.DS3DGl)context.CommandContext).EndPicking();
        }
    }
}
