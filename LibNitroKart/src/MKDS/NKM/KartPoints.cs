/*
 * The kart points: KTPS (start positions), KTPJ (respawn points), KTP2 (the second lap line point),
 * KTPC (cannon targets) and KTPM (mission start points). Each section has its own entry type so
 * that the editor can tell their render groups apart.
 */
using LibEndianBinaryIO;
using LibFoundation.Math;
using LibLevelEditor.Data;

namespace LibNitroKart.MKDS.NKM
{
    /// <summary>
    /// 0x1C bytes: fx32 position, fx32 rotation (degrees), s16 unknown, s16 index.
    /// </summary>
    public abstract class KartPointEntry : NkmEntry, IRotatedPoint
    {
        public Vector3 Position { get; set; }
        public Vector3 Rotation { get; set; }
        public short Unknown { get; set; }
        public short Index { get; set; }

        protected override void Read(EndianBinaryReaderEx er)
        {
            Position = er.ReadVecFx32();
            Rotation = er.ReadVecFx32();
            Unknown = er.ReadInt16();
            Index = er.ReadInt16();
        }

        protected override void Write(EndianBinaryWriterEx ew)
        {
            ew.WriteVecFx32(Position);
            ew.WriteVecFx32(Rotation);
            ew.Write(Unknown);
            ew.Write(Index);
        }
    }

    public class Ktps : NkmSection<Ktps.KtpsEntry>
    {
        public class KtpsEntry : KartPointEntry
        {
        }
    }

    public class Ktp2 : NkmSection<Ktp2.Ktp2Entry>
    {
        public class Ktp2Entry : KartPointEntry
        {
        }
    }

    public class Ktpc : NkmSection<Ktpc.KtpcEntry>
    {
        public class KtpcEntry : KartPointEntry
        {
        }
    }

    public class Ktpm : NkmSection<Ktpm.KtpmEntry>
    {
        public class KtpmEntry : KartPointEntry
        {
        }
    }

    public class Ktpj : NkmSection<Ktpj.KtpjEntry>
    {
        /// <summary>
        /// 0x20 bytes: fx32 position, fx32 rotation (degrees), s16 EPOI and s16 IPOI point to
        /// continue from, s32 respawn id (which CPOI's RespawnID names).
        /// </summary>
        public class KtpjEntry : NkmEntry, IRotatedPoint
        {
            public Vector3 Position { get; set; }
            public Vector3 Rotation { get; set; }
            public short EnemyPointID { get; set; }
            public short ItemPointID { get; set; }
            public int Index { get; set; }

            protected override void Read(EndianBinaryReaderEx er)
            {
                Position = er.ReadVecFx32();
                Rotation = er.ReadVecFx32();
                EnemyPointID = er.ReadInt16();
                ItemPointID = er.ReadInt16();
                Index = er.ReadInt32();
            }

            protected override void Write(EndianBinaryWriterEx ew)
            {
                ew.WriteVecFx32(Position);
                ew.WriteVecFx32(Rotation);
                ew.Write(EnemyPointID);
                ew.Write(ItemPointID);
                ew.Write(Index);
            }
        }
    }
}
