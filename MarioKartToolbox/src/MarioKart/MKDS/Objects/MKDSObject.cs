/*
 * A course object that the 3D course view draws with its own models instead of a cube. Each kind
 * loads its models from the course's main archive, binds their textures in Initialize and draws
 * one OBJI entry in Render.
 */
using LibLevelEditor.OpenGl;
using LibNitro.G3D;
using LibNitroKart.MKDS.Course;
using static LibNitroKart.MKDS.NKM.Obji;

namespace MarioKartToolbox.MarioKart.MKDS.Objects
{
    public abstract class MKDSObject
    {
        public abstract void Initialize(TextureManager texManager);

        public abstract void Render(ObjiEntry objiObject, RenderContext context);

        /// <summary>
        /// The object drawn for an OBJI object id, or null (drawn as a cube) when the id has no
        /// class here or the course's main archive lacks its model files. The ids are read from
        /// the class names and were not checked against a game image.
        /// </summary>
        public static MKDSObject GetObjectById(ushort id, MKDSCourse course)
        {
            var archive = course.MainArchive;
            switch (id)
            {
                case 0x0001:
                    return archive.ContainsEntry("/MapObj/beach_waterC.nsbmd") ? new MKDSBeachWater0001(archive) : null;
                case 0x01B2:
                    return archive.ContainsEntry("/MapObj/sanbo_b.nsbmd") && archive.ContainsEntry("/MapObj/sanbo_h.nsbmd")
                        ? new MKDSPokey01B2(archive) : null;
                default:
                    return null;
            }
        }
    }
}
