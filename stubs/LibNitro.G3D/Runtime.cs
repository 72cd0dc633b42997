/*
 * Stand-in for the console's 3D model runtime (see README.md): a model instance with its
 * animations, the model drawer and the global 3D state. The drawer emits nothing: models are not
 * drawn.
 */
using System;
using System.Collections.Generic;
using LibNitro.G3D.BinRes;
using LibNitro.G3D.BinRes.MDL0;

namespace LibNitro.G3D
{
    public class RenderObj
    {
        /// <summary>
        /// The model may be null: callers make one for every slot, even where a model file is missing.
        /// </summary>
        public RenderObj(Model model)
        {
            _model = model;
        }

        private readonly Model _model;
        private readonly List<AnmObj> _anmObjs = new List<AnmObj>();

        public void AddAnmObj(AnmObj anmObj) => _anmObjs.Add(anmObj);
    }

    public class AnmObj
    {
        public AnmObj(AnmCommon anm, Model model, TEX0 textures)
        {
            ResAnm = anm;
        }

        public AnmCommon ResAnm { get; }
        public int Frame { get; set; }
    }

    /// <summary>
    /// Runs a model's drawing code (SBC) into the command context; the stand-in draws nothing.
    /// </summary>
    public class Sbc
    {
        public void Draw(RenderObj renderObj)
        {
        }
    }

    public class Glb
    {
        [Flags]
        public enum GlbFlag
        {
            ColorMaterial = 1
        }

        public GlbFlag Flag { get; set; }
    }
}
