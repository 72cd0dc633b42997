/*
 * Draws the four tires of the kart chosen by KartId, using tire models from the kart/tire
 * directory and positions from the shared kart offset data. It also lets tire positions be picked,
 * highlighted and moved. Models and textures are loaded by file name in the constructor, paired by
 * that name in Initialize, and looked up by the kart entry's tire name when rendering. A tire is
 * identified by its kart entry plus a sub index 0 to 3.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using LibFoundation.FileSystem;
using LibFoundation.Math;
using LibLevelEditor.OpenGl;
using LibLevelEditor.UI.InteractiveRenderControl;
using LibLevelEditor.UI.InteractiveRenderControl.RenderGroups;
using LibLevelEditor.Utils;
using LibNitro.G3D;
using LibNitro.G3D.BinRes;
using LibNitro.G3D.BinRes.MDL0;
using LibNitroKart.MKDS.CharacterKart;
using Tao.OpenGl;

namespace MarioKartToolbox.UI.InteractiveRenderControl.RenderGroups.CharacterKart {
	public class TiresRenderGroup3D : RenderGroup {
		public int KartId;
		private KartOffsetData _data;
		/// <summary>
		/// Keyed by file name with the extension removed, so a model and its texture share one key.
		/// </summary>
		private Dictionary<string, Model> _models = new Dictionary<string, Model>();
		private Dictionary<string, TEX0> _textures = new Dictionary<string, TEX0>();
		private Dictionary<string, RenderObj> _renderObjects = new Dictionary<string, RenderObj>();

		public TiresRenderGroup3D(FSDirectory kartModelMenu, KartOffsetData data) {
			_data = data;
			foreach (var file in ((kartModelMenu["kart/tire"] as FSDirectory).EnumerateFiles())) {
				if (file.Name.EndsWith(".nsbmd")) {
					var model = new NSBMD(~file);
					model.ModelSet.models[0].SetAllDiffuse(0x7FFF);
					model.ModelSet.models[0].SetAllAmbient(0x1CE7);
					model.ModelSet.models[0].SetAllSpecular(0x0000);
					model.ModelSet.models[0].SetAllEmission(0x210C);
					_models.Add(file.Name.Replace(".nsbmd", ""), model.ModelSet.models[0]);
				}
				else if (file.Name.EndsWith(".nsbtx")) {
					byte[] nsbtxData = ~file;
					var nsbtex = new NSBTX(nsbtxData);
					_textures.Add(file.Name.Replace(".nsbtx", ""), nsbtex.TexPlttSet);
				}
			}
		}

		public override void Initialize(TextureManager texManager) {
			foreach (var name in _models.Keys) {
				_renderObjects.Add(name, new RenderObj(_models[name]));
				// Every model needs a texture file of the same name, or the dictionary lookup
				// throws KeyNotFoundException.
				texManager.BindTextures(_renderObjects[name], _textures[name]);
			}
		}

		public override void Render(RenderContext context, List<SelectedObject> selection,
			SelectedObject mouseOverSelection, int pickingGroupId) {
			KartOffsetData.KartEntry entry = _data.Karts[KartId];
			for (int tireId = 0; tireId < 4; tireId++) {
				Color col;
				// In picking passes the color is set from an id built from the group, tire index
				// and kart id, so a picked color leads back to this tire.
				if (pickingGroupId != -1) {
					col = PickingUtil.ToColor(pickingGroupId, tireId, KartId);
					Gl.glColor4f(col.R / 255f, col.G / 255f, col.B / 255f, 1.0f);
				}

				Render(context, entry, tireId, pickingGroupId != -1);
				// Selected or hovered tires get a highlight pass that redraws the tire: white for
				// hover, pale yellow for selection. No highlight is drawn while picking.
				if ((selection.Contains(new SelectedObject(entry, tireId)) ||
				    mouseOverSelection == new SelectedObject(entry, tireId)) && pickingGroupId == -1) {
					RenderUtil.DrawSelected(context,
						mouseOverSelection == new SelectedObject(entry, tireId)
							? Color.FromArgb(102, 255, 255, 255)
							: Color.FromArgb(102, 255, 255, 200),
						mouseOverSelection == new SelectedObject(entry, tireId)
							? Color.FromArgb(255, 255, 255)
							: Color.FromArgb(255, 255, 200),
						(picking) => { Render(context, entry, tireId, picking); });
				}
			}
		}

		private void Render(RenderContext context, KartOffsetData.KartEntry entry, int tireId, bool picking = false) {
			if (tireId >= 4)
				return;
			var tireEntry = entry.Tires;
			// A tire whose model name was not loaded is skipped without drawing.
			if (_renderObjects.ContainsKey(tireEntry.Name)) {
				RenderObj renderObj = _renderObjects[tireEntry.Name];
				if (picking) ((DS3DGl) context.CommandContext).BeginPicking();
				Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);
				Matrix44 curMtx = context.CommandContext.GetCurPosMtx();
				Gl.glPushMatrix();
				context.CommandContext.Translate(tireEntry.GetTirePositionById(tireId));
				// Tires 0 and 1 get the extra FrontScale before the common 16x scale. The command
				// context matrix is saved and restored around the draw.
				if (tireId < 2)
					context.CommandContext.Scale(new Vector3(tireEntry.FrontScale));
				context.CommandContext.Scale(new Vector3(16f));
				context.Sbc.Draw(renderObj);
				Gl.glPopMatrix();
				context.CommandContext.LoadMatrix44(curMtx);
				if (picking) ((DS3DGl) context.CommandContext).EndPicking();
			}
		}

		public override object GetObject(int index) {
			// The index maps directly to a kart entry; an index past the end gives null.
			if (index >= _data.Karts.Length)
				return null;
			return _data.Karts[index];
		}

		public override bool SetObjectPosition(SelectedObject obj, Vector3 position) {
			// Only entries in this data's kart list can be moved, and the sub index picks which
			// tire position changes.
			if (obj == null || !_data.Karts.ToList().Contains(obj.Object as KartOffsetData.KartEntry))
				return false;
			(obj.Object as KartOffsetData.KartEntry)?.Tires?.SetTirePositionById(obj.SubIndex, position);
			return true;
		}

		public override bool GetObjectPosition(SelectedObject obj, out Vector3 position) {
			position = new Vector3();
			if (obj == null || !_data.Karts.ToList().Contains(obj.Object as KartOffsetData.KartEntry))
				return false;
			var tires = (obj.Object as KartOffsetData.KartEntry)?.Tires;
			int id = obj.SubIndex;
			// Returns true even when the entry has no tire data, leaving the position at zero.
			if (tires != null)
				position = tires.GetTirePositionById(id);
			return true;
		}
	}
}
