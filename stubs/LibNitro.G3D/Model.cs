/*
 * Stand-in for the console's 3D model runtime (see README.md): one model of a model file, with its
 * bounding box and its materials' names, colours and polygon attributes. Nodes, shapes and the
 * drawing code (SBC) are not read.
 */
using LibNitro.G3D.BinRes;
using LibNitro.IO;

namespace LibNitro.G3D.BinRes.MDL0
{
    public class Model
    {
        /// <summary>
        /// The model header: the materials' offset at +8, the model info from +0x14.
        /// </summary>
        public Model(byte[] data, int offset)
        {
            int info = offset + 0x14;
            this.info = new ModelInfo
            {
                boxX = Fx16(data, info + 0x18),
                boxY = Fx16(data, info + 0x1A),
                boxZ = Fx16(data, info + 0x1C),
                boxW = Fx16(data, info + 0x1E),
                boxH = Fx16(data, info + 0x20),
                boxD = Fx16(data, info + 0x22),
                boxPosScale = (int) IOUtil.ReadU32LE(data, info + 0x24) / 4096f
            };
            int mat = offset + (int) IOUtil.ReadU32LE(data, offset + 8);
            string[] names = G3dFile.ReadNames(data, mat + 4, out int[] offsets);
            var list = new Material[names.Length];
            for (int i = 0; i < list.Length; i++)
            {
                int m = mat + offsets[i];
                list[i] = new Material
                {
                    diffAmb = IOUtil.ReadU32LE(data, m + 4),
                    specEmi = IOUtil.ReadU32LE(data, m + 8),
                    polyAttr = IOUtil.ReadU32LE(data, m + 0xC)
                };
            }
            materials = new MaterialSet { dict = new ResDict { names = names }, materials = list };
        }

        public ModelInfo info;
        public MaterialSet materials;

        private static float Fx16(byte[] data, int offset) => (short) IOUtil.ReadU16LE(data, offset) / 4096f;

        /// <summary>
        /// Colours are BGR555: diffuse and specular in the low half of their word, ambient and
        /// emission in the high half.
        /// </summary>
        public void SetAllDiffuse(ushort color)
        {
            foreach (var m in materials.materials)
                m.diffAmb = (m.diffAmb & ~0x7FFFu) | (color & 0x7FFFu);
        }

        public void SetAllAmbient(ushort color)
        {
            foreach (var m in materials.materials)
                m.diffAmb = (m.diffAmb & ~0x7FFF0000u) | ((color & 0x7FFFu) << 16);
        }

        public void SetAllSpecular(ushort color)
        {
            foreach (var m in materials.materials)
                m.specEmi = (m.specEmi & ~0x7FFFu) | (color & 0x7FFFu);
        }

        public void SetAllEmission(ushort color)
        {
            foreach (var m in materials.materials)
                m.specEmi = (m.specEmi & ~0x7FFF0000u) | ((color & 0x7FFFu) << 16);
        }
    }

    public class ModelInfo
    {
        public float boxX, boxY, boxZ, boxW, boxH, boxD, boxPosScale;
    }

    public class MaterialSet
    {
        public ResDict dict;
        public Material[] materials;
    }

    public class ResDict
    {
        public string[] names;
    }

    public class Material
    {
        public uint diffAmb;
        public uint specEmi;
        public uint polyAttr;
    }
}
