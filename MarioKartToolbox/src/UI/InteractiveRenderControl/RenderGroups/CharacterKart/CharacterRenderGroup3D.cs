/*
 * Loads thirteen character kart models and textures in a player and a CPU variant, then draws the
 * one picked by CharacterId and KartId at the position stored in the kart offset data, so it can
 * be picked, highlighted and moved. The constructor reads the model and texture bytes from the
 * given directories and overwrites the material lighting of every loaded model. Initialize must
 * run after that to wrap each model in a RenderObj and bind its textures through the
 * TextureManager. Render looks up the current character entry on every call, so a change to
 * CharacterId, KartId or ShowCpuModel shows on the next frame without reloading.
 */
using LibFoundation.FileSystem;
using LibFoundation.Math;
using LibNitro;
using LibNitro.G3D;
using LibNitro.G3D.BinRes;
using LibNitro.G3D.BinRes.MDL0;
using LibNitroKart.MKDS;
using LibLevelEditor.OpenGl;
using LibLevelEditor.UI.InteractiveRenderControl;
using LibLevelEditor.UI.InteractiveRenderControl.RenderGroups;
using LibLevelEditor.Utils;
using Tao.OpenGl;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using LibNitroKart.MKDS.CharacterKart;

namespace MarioKartToolbox.UI.InteractiveRenderControl.RenderGroups.CharacterKart
{
    public class CharacterRenderGroup3D : RenderGroup
    {
        /// <summary>
        /// Shared kart offset table; SetObjectPosition writes straight into its character entries.
        /// </summary>
        private readonly KartOffsetData _data;

        /// <summary>
        /// Indexed by character id 0..12; a slot stays null when that character's model or texture
        /// file was not found.
        /// </summary>
        private Model[] _playerModels = new Model[13];
        private TEX0[] _playerTextures = new TEX0[13];
        private RenderObj[] _playerRenderObjects = new RenderObj[13];

        /// <summary>
        /// CPU counterparts of the player arrays, with the same indexing.
        /// </summary>
        private Model[] _cpuModels = new Model[13];
        private TEX0[] _cpuTextures = new TEX0[13];
        private RenderObj[] _cpuRenderObjects = new RenderObj[13];

        public Vector3 CharacterOffset = (0, 0, 0);

        /// <summary>
        /// When true, the private Render draws the CPU model instead of the player model for the
        /// same CharacterId.
        /// </summary>
        public bool ShowCpuModel = false;
        /// <summary>
        /// CharacterId indexes both model arrays and the Characters of the selected kart, and
        /// KartId indexes _data.Karts, so both must be valid indices when Render or the position
        /// methods run.
        /// </summary>
        public int CharacterId = 0;
        public int KartId = 0;

        public CharacterRenderGroup3D(FSDirectory kartModelMenu, FSDirectory kartModelMainA, FSDirectory kartModelMainB, KartOffsetData data)
        {
            _data = data;

            // Both loaders only fill the model and texture arrays; no GL work happens until
            // Initialize.
            InitializePlayerModels(kartModelMenu, kartModelMainA, kartModelMainB);
            InitializeCpuModels(kartModelMenu, kartModelMainA, kartModelMainB);
        }

        private void InitializePlayerModels(FSDirectory kartModelMenu, FSDirectory kartModelMainA, FSDirectory kartModelMainB)
        {
            for (int i = 0; i < 13; i++)
            {
                string mdlPath = CharacterKartLocator.GetPlayerCharacterPath(i) + ".nsbmd";
                string texPath = CharacterKartLocator.GetPlayerCharacterPath(i) + ".nsbtx";

                // Character 12 is read from kartModelMainB and every other character from
                // kartModelMenu; kartModelMainA is not read for player models.
                byte[] mdl = (i == 12) ? ~kartModelMainB[mdlPath] : ~kartModelMenu[mdlPath];
                byte[] tex = (i == 12) ? ~kartModelMainB[texPath] : ~kartModelMenu[texPath];
                
                // A missing model or texture leaves both slots for this id null.
                if (mdl == null || tex == null)
                    continue;

                NSBMD nsbmd = new NSBMD(mdl);
                // Only the first model of the set is kept, and its material diffuse, ambient,
                // specular and emission values are all overwritten, so every character is lit the
                // same whatever its file specifies.
                nsbmd.ModelSet.models[0].SetAllDiffuse(0x7FFF);
                nsbmd.ModelSet.models[0].SetAllAmbient(0x1CE7);
                nsbmd.ModelSet.models[0].SetAllSpecular(0x0000);
                nsbmd.ModelSet.models[0].SetAllEmission(0x2108);
                _playerModels[i] = nsbmd.ModelSet.models[0];

                _playerTextures[i] = new NSBTX(tex).TexPlttSet;
            }
        }
        private void InitializeCpuModels(FSDirectory kartModelMenu, FSDirectory kartModelMainA, FSDirectory kartModelMainB)
        {
            for (int i = 0; i < 13; i++)
            {
                string mdlPath = CharacterKartLocator.GetCpuCharacterPath(i) + ".nsbmd";
                string texPath = CharacterKartLocator.GetCpuCharacterPath(i) + ".nsbtx";

                // CPU files come from kartModelMainA when it has the entry and otherwise from
                // kartModelMainB; kartModelMenu is not read here.
                byte[] mdl = kartModelMainA.ContainsEntry(mdlPath) ? ~kartModelMainA[mdlPath] : ~kartModelMainB[mdlPath];
                byte[] tex = kartModelMainA.ContainsEntry(texPath) ? ~kartModelMainA[texPath] : ~kartModelMainB[texPath];
                
                if (mdl == null || tex == null)
                    continue;

                NSBMD nsbmd = new NSBMD(mdl);
                nsbmd.ModelSet.models[0].SetAllDiffuse(0x7FFF);
                nsbmd.ModelSet.models[0].SetAllAmbient(0x1CE7);
                nsbmd.ModelSet.models[0].SetAllSpecular(0x0000);
                nsbmd.ModelSet.models[0].SetAllEmission(0x2108);
                _cpuModels[i] = nsbmd.ModelSet.models[0];

                _cpuTextures[i] = new NSBTX(tex).TexPlttSet;
            }
        }

        /// <summary>
        /// Creates a RenderObj and binds textures for all thirteen slots of both variants,
        /// including slots left null by the loaders.
        /// </summary>
        public override void Initialize(TextureManager texManager)
        {
            for (int i = 0; i < 13; i++)
            {
                _playerRenderObjects[i] = new RenderObj(_playerModels[i]);
                _cpuRenderObjects[i] = new RenderObj(_cpuModels[i]);
                texManager.BindTextures(_playerRenderObjects[i], _playerTextures[i]);
                texManager.BindTextures(_cpuRenderObjects[i], _cpuTextures[i]);
            }
        }

        public override void Render(RenderContext context, List<SelectedObject> selection, SelectedObject mouseOverSelection, int pickingGroupId)
        {
            KartOffsetData.KartEntry.KartCharacter character = _data.Karts[KartId].Characters[CharacterId];

            // In picking mode the colour encodes the group id, sub-index 0 and CharacterId, so a
            // click on the model resolves to this character.
            if (pickingGroupId != -1)
            {
                Color pickColor = PickingUtil.ToColor(pickingGroupId, 0, CharacterId);
                Gl.glColor4f(pickColor.R / 255f, pickColor.G / 255f, pickColor.B / 255f, 1f);
            }

            Render(context, character, pickingGroupId != -1);

            // The highlight is drawn only outside picking, when the character is selected or
            // hovered; it is identified as SelectedObject(character, 0).
            if ((selection.Contains(new SelectedObject(character, 0)) || mouseOverSelection == new SelectedObject(character, 0)) && pickingGroupId == -1)
            {
                // Hover uses white fill and outline, selection uses a yellow-tinted fill and
                // outline; the callback redraws the model so DrawSelected can render it in picking
                // or normal mode as it needs.
                RenderUtil.DrawSelected(context,
                    mouseOverSelection == new SelectedObject(character, 0)
                        ? Color.FromArgb(102, 255, 255, 255)
                        : Color.FromArgb(102, 255, 255, 200),
                    mouseOverSelection == new SelectedObject(character, 0)
                        ? Color.FromArgb(255, 255, 255)
                        : Color.FromArgb(255, 255, 255, 200),
                    picking => Render(context, character, picking));
            }
        }

        /// <summary>
        /// Chooses the CPU or player RenderObj by ShowCpuModel, then draws it at the character's
        /// position.
        /// </summary>
        private void Render(RenderContext context, KartOffsetData.KartEntry.KartCharacter character, bool picking = false)
        {
            RenderObj renderObj = ShowCpuModel ? _cpuRenderObjects[CharacterId] : _playerRenderObjects[CharacterId];

            // The command context must be a DS3DGl here, since the cast is unchecked.
            if (picking)
                ((DS3DGl)context.CommandContext).BeginPicking();
            
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);

            // The command context's position matrix is saved and reloaded alongside the GL
            // push/pop, so the translation and scale apply only to this model.
            Matrix44 curMtx = context.CommandContext.GetCurPosMtx();
            Gl.glPushMatrix();
            context.CommandContext.Translate(character.Position);
            // Uniform scale of 16 on all three axes.
            context.CommandContext.Scale(new Vector3(16, 16, 16));
            context.Sbc.Draw(renderObj);
            Gl.glPopMatrix();
            context.CommandContext.LoadMatrix44(curMtx);

            if (picking)
                ((DS3DGl)context.CommandContext).EndPicking();
        }

        /// <summary>
        /// Any index below the kart's character count returns the currently shown character, not
        /// the character at that index; a larger index returns null.
        /// </summary>
        public override object GetObject(int index)
        {
            if (index >= _data.Karts[KartId].Characters.Length)
                return null;

            return _data.Karts[KartId].Characters[CharacterId];
        }

        public override bool SetObjectPosition(SelectedObject obj, Vector3 position)
        {
            // Only an object found in the current kart's Characters is moved; null or any other
            // object returns false with nothing changed.
            if (obj == null || !_data.Karts[KartId].Characters.ToList().Contains(obj.Object))
                return false;

            (obj.Object as KartOffsetData.KartEntry.KartCharacter).Position = position;

            return true;
        }

        public override bool GetObjectPosition(SelectedObject obj, out Vector3 position)
        {
            // On the same failed check the position is set to zero and false is returned.
            if (obj == null || !_data.Karts[KartId].Characters.ToList().Contains(obj.Object))
            {
                position = (0,0,0);
                return false;
            }

            position = (obj.Object as KartOffsetData.KartEntry.KartCharacter).Position;

            return true;
        }
    }
}
