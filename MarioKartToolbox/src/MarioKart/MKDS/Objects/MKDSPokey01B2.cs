/*
 * Draws a stacked cactus map object from a body model and a head model loaded from the archive.
 * Initialize builds and texture-binds both render objects and must run before Render. Render
 * applies the object's position, rotation and scale, and stacks three body segments with the head
 * on top. Both the GL matrix and the command-context matrix are restored afterwards.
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
    public class MKDSPokey01B2 : MKDSObject
    {
        NSBMD mBodyModel;
        NSBMD mHeadModel;

        RenderObj mBodyRenderObject;
        RenderObj mHeadRenderObject;

        public MKDSPokey01B2(FSDirectory mainArchive)
        {
            mBodyModel = new NSBMD(~mainArchive["/MapObj/sanbo_b.nsbmd"]);
            mHeadModel = new NSBMD(~mainArchive["/MapObj/sanbo_h.nsbmd"]);
        }

        public override void Initialize(TextureManager TexManager)
        {
            mBodyRenderObject = new RenderObj(mBodyModel.ModelSet.models[0]);
            TexManager.BindTextures(mBodyRenderObject, mBodyModel.TexPlttSet);

            mHeadRenderObject = new RenderObj(mHeadModel.ModelSet.models[0]);
            TexManager.BindTextures(mHeadRenderObject, mHeadModel.TexPlttSet);
        }

        public override void Render(ObjiEntry objiObject, RenderContext Context)
        {
            Matrix44 posMtx = Context.CommandContext.GetCurPosMtx();
            Gl.glPushMatrix();
            Context.CommandContext.Translate(objiObject.Position);
            // This 10-unit lift is applied before rotation and scaling, so it is always straight
            // up in world space.
            Context.CommandContext.Translate(new Vector3(0, 10, 0));
            Context.CommandContext.MultMatrix44(Matrix44.CreateRotationX(objiObject.Rotation.X));
            // The Y rotation is negated, unlike X and Z.
            Context.CommandContext.MultMatrix44(Matrix44.CreateRotationY(-objiObject.Rotation.Y));
            Context.CommandContext.MultMatrix44(Matrix44.CreateRotationZ(objiObject.Rotation.Z));
            Context.CommandContext.Scale(objiObject.Scale);
            // A factor of 16 on top of the object's own scale, so later offsets are multiplied by
            // 16 and the object scale.
            Context.CommandContext.Scale(new Vector3(16));

            for(int i = 0; i < 3; i++)
            {
                try
                {
                    Context.Sbc.Draw(mBodyRenderObject);
                } catch { }
                // Each step is taken in scaled space; with unit object scale, 1.3 becomes 20.8
                // world units, and after three steps the head sits 3.9 model units above the base.
                Context.CommandContext.Translate(new Vector3(0, 1.3f, 0));
            }

            // Unlike the body draws, the head draw is not wrapped in a try block.
            Context.Sbc.Draw(mHeadRenderObject);

            Gl.glPopMatrix();
            Context.CommandContext.LoadMatrix44(posMtx);
        }
    }
}
