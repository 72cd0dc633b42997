/*
 * Draws a beach water map object with a single model. The constructor loads the model from the
 * archive and sets its emission. Initialize must run before Render to build the render object and
 * bind textures. Render draws the model at a fixed transform and restores both matrix stacks
 * afterwards.
 */
using LibFoundation.FileSystem;
using LibFoundation.Math;
using LibLevelEditor.OpenGl;
using LibNitro.G3D;
using LibNitro.G3D.BinRes;
using static LibNitroKart.MKDS.NKM.Obji;
using Tao.OpenGl;

namespace MarioKartToolbox.MarioKart.MKDS.Objects
{
    public class MKDSBeachWater0001 : MKDSObject
    {
        NSBMD mModel;
        RenderObj mRenderObject;

        public MKDSBeachWater0001(FSDirectory mainArchive)
        {
            // The value 10570 is passed through unchanged to SetAllEmission.
            mModel = new NSBMD(~mainArchive["/MapObj/beach_waterC.nsbmd"]);
            mModel.ModelSet.models[0].SetAllEmission(10570);
        }

        public override void Initialize(TextureManager TexManager)
        {
            mRenderObject = new RenderObj(mModel.ModelSet.models[0]);
            TexManager.BindTextures(mRenderObject, mModel.TexPlttSet);
        }

        public override void Render(ObjiEntry objiObject, RenderContext Context)
        {
            // The command-context matrix is saved separately from the GL stack, because the
            // translate and scale below change both and both must be restored.
            Matrix44 posMtx = Context.CommandContext.GetCurPosMtx();
            Gl.glPushMatrix();

            // The object's own position is not applied; the model sits 120 units above the current
            // origin, scaled by 16.
            Context.CommandContext.Translate(new Vector3(0, 120, 0));
            Context.CommandContext.Scale(new Vector3(16));

            try
            {
                // Draw failures are swallowed so one object cannot stop the rest of the scene from
                // rendering.
                Context.Sbc.Draw(mRenderObject);
            } catch { }

            Gl.glPopMatrix();
            Context.CommandContext.LoadMatrix44(posMtx);
        }
    }
}
