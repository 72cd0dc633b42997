/*
 * The routes of the enemies in mission and battle maps: MEPO points and MEPA routes.
 */
using LibEndianBinaryIO;
using LibLevelEditor.Data;

namespace LibNitroKart.MKDS.NKM
{
    public class Mepo : NkmSection<Mepo.MepoEntry>
    {
        /// <summary>
        /// Laid out as an EPOI point.
        /// </summary>
        public class MepoEntry : EnemyRoutePointEntry
        {
        }
    }

    public class Mepa : NkmSection<Mepa.MepaEntry>
    {
        /// <summary>
        /// 0x14 bytes: s16 first point, s16 number of points, eight u8 next and eight u8 previous
        /// routes (255 for none).
        /// </summary>
        public class MepaEntry : NkmEntry, IRouteSection
        {
            public short StartIndex { get; set; }
            public short Length { get; set; }
            public byte[] GoesTo { get; set; } = {255, 255, 255, 255, 255, 255, 255, 255};
            public byte[] ComesFrom { get; set; } = {255, 255, 255, 255, 255, 255, 255, 255};

            protected override void Read(EndianBinaryReaderEx er)
            {
                StartIndex = er.ReadInt16();
                Length = er.ReadInt16();
                GoesTo = er.ReadBytes(8);
                ComesFrom = er.ReadBytes(8);
            }

            protected override void Write(EndianBinaryWriterEx ew)
            {
                ew.Write(StartIndex);
                ew.Write(Length);
                ew.Write(GoesTo, 0, 8);
                ew.Write(ComesFrom, 0, 8);
            }
        }
    }
}
