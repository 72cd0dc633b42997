/*
 * Loads the kart body models from the kart model menu directory into slots 0 to 36 and draws the
 * one chosen by KartId at 16x scale over a gray ground grid. Models are loaded and relit in the
 * constructor, and paired with their textures as render objects in Initialize. Render draws only
 * outside picking passes, so karts cannot be picked.
 */
using System.Collections.Generic;
using LibFoundation.FileSystem;
using LibFoundation.Math;
using LibLevelEditor.OpenGl;
using LibLevelEditor.UI.InteractiveRenderControl;
using LibLevelEditor.UI.InteractiveRenderControl.RenderGroups;
using LibNitro.G3D;
using LibNitro.G3D.BinRes;
using LibNitro.G3D.BinRes.MDL0;
using LibNitroKart.MKDS.CharacterKart;
using Tao.OpenGl;

namespace MarioKartToolbox.UI.InteractiveRenderControl.RenderGroups.CharacterKart {
	public class KartRenderGroup3D : RenderGroup {
		public int KartId;

		/// <summary>
		/// Center of the model's bounding box, multiplied by its position scale. Example: boxX -2
		/// with boxW 4 gives an x center of 0 before scaling.
		/// </summary>
		public Vector3 CurrentKartCenter {
			get {
				var mInfo = _models[KartId].info;
				return new Vector3(mInfo.boxX + mInfo.boxW / 2.0f, mInfo.boxY + mInfo.boxH / 2.0f,
					mInfo.boxZ + mInfo.boxD / 2.0f) * mInfo.boxPosScale;
			}
		}

		/// <summary>
		/// Indexed by kart id. A slot's model and texture stay null when either its .nsbmd or its
		/// .nsbtx file is absent.
		/// </summary>
		private Model[] _models = new Model[37];
		private TEX0[] _textures = new TEX0[37];
		private RenderObj[] _renderObjects = new RenderObj[37];

		public KartRenderGroup3D(FSDirectory kartModelMenu) {
			for (int i = 0; i < 37; i++) {
				string name = CharacterKartLocator.GetKartPath(i) + ".nsbmd";
				string tex = CharacterKartLocator.GetKartPath(i) + ".nsbtx";
				byte[] nsbmd = ~kartModelMenu[name];
				byte[] nsbtx = ~kartModelMenu[tex];
				if (nsbmd != null && nsbtx != null) {
					var model = new NSBMD(nsbmd);
					// Every loaded model gets the same diffuse, ambient, specular and emission
					// colors, replacing those of its own materials.
					model.ModelSet.models[0].SetAllDiffuse(0x7FFF);
					model.ModelSet.models[0].SetAllAmbient(0x1CE7);
					model.ModelSet.models[0].SetAllSpecular(0x0000);
					model.ModelSet.models[0].SetAllEmission(0x210C);
					_models[i] = model.ModelSet.models[0];
					int j = 0;
					foreach (string matName in _models[i].materials.dict.names) {
						// Materials named kart_tire get their polygon attributes set to zero. j
						// keeps the material index in step with the dictionary names.
						if (matName == "kart_tire")
							_models[i].materials.materials[j].polyAttr = 0x000000;
						j++;
					}

					var nsbtex = new NSBTX(nsbtx);
					_textures[i] = nsbtex.TexPlttSet;
				}
			}
		}

		public override void Initialize(TextureManager texManager) {
			for (int i = 0; i < 37; i++) {
				_renderObjects[i] = new RenderObj(_models[i]);
				texManager.BindTextures(_renderObjects[i], _textures[i]);
			}
		}

		public override void Render(RenderContext context, List<SelectedObject> selection,
			SelectedObject mouseOverSelection, int pickingGroupId) {
			// Nothing is drawn in picking passes. The ground is a 32 by 32 half-transparent gray
			// quad at y 0 with a black outline.
			if (pickingGroupId != -1) return;
			Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);
			Gl.glColor4f(.5f, .5f, .5f, .5f);
			Gl.glBegin(Gl.GL_QUADS);
			context.CommandContext.Vertex((-16f, 0f, -16f));
			context.CommandContext.Vertex((-16f, 0f, 16f));
			context.CommandContext.Vertex((16f, 0f, 16f));
			context.CommandContext.Vertex((16f, 0f, -16f));
			Gl.glEnd();
			Gl.glColor4f(0f, 0f, 0f, 1f);
			Gl.glLineWidth(1.5f);
			Gl.glBegin(Gl.GL_LINE_STRIP);
			context.CommandContext.Vertex((-16f, 0f, -16f));
			context.CommandContext.Vertex((-16f, 0f, 16f));
			context.CommandContext.Vertex((16f, 0f, 16f));
			context.CommandContext.Vertex((16f, 0f, -16f));
			context.CommandContext.Vertex((-16f, 0f, -16f));
			Gl.glEnd();
			Gl.glBegin(Gl.GL_LINES);
			// Grid lines run every 8 units from -16 to 16, five in each direction.
			for (int x = -16; x <= 16; x += 8) {
				context.CommandContext.Vertex(((float) x, 0f, 16f));
				context.CommandContext.Vertex(((float) x, 0f, -16f));
			}

			for (int z = -16; z <= 16; z += 8) {
				context.CommandContext.Vertex((16f, 0f, (float) z));
				context.CommandContext.Vertex((-16f, 0f, (float) z));
			}

			Gl.glEnd();
			Gl.glPushMatrix();
			// The 16x scale goes through the command context and is undone by reloading the saved
			// matrix. glPushMatrix and glPopMatrix restore OpenGL's own stack.
			Matrix44 curMtx = context.CommandContext.GetCurPosMtx();
			context.CommandContext.Scale(new Vector3(16f));
			Matrix44 scale = context.CommandContext.GetCurPosMtx();
			context.Sbc.Draw(_renderObjects[KartId]);
			context.CommandContext.LoadMatrix44(scale);
			context.CommandContext.LoadMatrix44(curMtx);
			Gl.glPopMatrix();
		}
	}
}
