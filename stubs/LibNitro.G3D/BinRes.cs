/*
 * Stand-in for the console's 3D model runtime (see README.md): the model (BMD0), texture (BTX0)
 * and texture-animation (BTA0) files. Each constructor checks the file's signature and reads the
 * model list, the texture set and the animations from the block headers; textures are not decoded.
 */
using System.Collections.Generic;
using LibNitro.G3D.BinRes.MDL0;
using LibNitro.G3D.BinRes.SRT0;
using LibNitro.IO;

namespace LibNitro.G3D.BinRes
{
    public class NSBMD
    {
        public NSBMD(byte[] data)
        {
            int mdl0 = G3dFile.FindBlock(data, "BMD0", "MDL0");
            var models = new List<Model>();
            if (mdl0 >= 0)
            {
                G3dFile.ReadNames(data, mdl0 + 8, out int[] offsets);
                foreach (int offset in offsets)
                    models.Add(new Model(data, mdl0 + offset));
            }
            ModelSet = new ModelSet { models = models.ToArray() };
            int tex0 = G3dFile.FindBlock(data, "BMD0", "TEX0");
            TexPlttSet = tex0 >= 0 ? new TEX0() : null;
        }

        public ModelSet ModelSet { get; }

        /// <summary>
        /// The textures inside the model file, or null when it has none.
        /// </summary>
        public TEX0 TexPlttSet { get; }
    }

    public class ModelSet
    {
        public Model[] models;
    }

    public class NSBTX
    {
        public NSBTX(byte[] data)
        {
            TexPlttSet = G3dFile.FindBlock(data, "BTX0", "TEX0") >= 0 ? new TEX0() : null;
        }

        public TEX0 TexPlttSet { get; }
    }

    /// <summary>
    /// A texture and palette set. The stand-in keeps no texture data.
    /// </summary>
    public class TEX0
    {
    }

    public class NSBTA
    {
        public NSBTA(byte[] data)
        {
            int srt0 = G3dFile.FindBlock(data, "BTA0", "SRT0");
            var animations = new List<TexSRTAnm>();
            if (srt0 >= 0)
            {
                G3dFile.ReadNames(data, srt0 + 8, out int[] offsets);
                foreach (int offset in offsets)
                    animations.Add(new TexSRTAnm(data, srt0 + offset));
            }
            TexSRTAnmSet = new TexSRTAnmSet { TexSRTAnimations = animations.ToArray() };
        }

        public TexSRTAnmSet TexSRTAnmSet { get; }
    }

    public class TexSRTAnmSet
    {
        public TexSRTAnm[] TexSRTAnimations;
    }

    public abstract class AnmCommon
    {
        private int _nrFrames = 1;

        /// <summary>
        /// The animation's length in frames, never 0, since callers wrap frames with it.
        /// </summary>
        public int NrFrames
        {
            get => _nrFrames;
            protected set => _nrFrames = value > 0 ? value : 1;
        }
    }
}

namespace LibNitro.G3D.BinRes.SRT0
{
    public class TexSRTAnm : AnmCommon
    {
        /// <summary>
        /// The animation header holds its frame count at +4.
        /// </summary>
        public TexSRTAnm(byte[] data, int offset)
        {
            NrFrames = IOUtil.ReadU16LE(data, offset + 4);
        }
    }
}
