/*
 * The item routes (IPOI points, IPAT routes) and the enemy routes that computer drivers follow
 * (EPOI points, EPAT routes). Both route sections share one entry type, and each pair converts
 * into the other.
 */
using LibEndianBinaryIO;
using LibFoundation.Math;
using LibLevelEditor.Data;

namespace LibNitroKart.MKDS.NKM
{
    public class Ipoi : NkmSection<Ipoi.IpoiEntry>
    {
        /// <summary>
        /// 0x14 bytes: fx32 position, fx32 point size, u32 unknown.
        /// </summary>
        public class IpoiEntry : NkmEntry, IRoutePoint
        {
            public Vector3 Position { get; set; }
            public float PointSize { get; set; }
            public uint Unknown { get; set; }

            protected override void Read(EndianBinaryReaderEx er)
            {
                Position = er.ReadVecFx32();
                PointSize = er.ReadFx32();
                Unknown = er.ReadUInt32();
            }

            protected override void Write(EndianBinaryWriterEx ew)
            {
                ew.WriteVecFx32(Position);
                ew.WriteFx32(PointSize);
                ew.Write(Unknown);
            }
        }

        /// <summary>
        /// A new EPOI with the positions and sizes of these points; the enemy-only fields are 0.
        /// </summary>
        public Epoi ToEpoi()
        {
            var epoi = new Epoi();
            foreach (IpoiEntry entry in Entries)
                epoi.Entries.Add(new Epoi.EpoiEntry {Position = entry.Position, PointSize = entry.PointSize});
            return epoi;
        }
    }

    public class Epoi : NkmSection<Epoi.EpoiEntry>
    {
        public class EpoiEntry : EnemyRoutePointEntry
        {
        }

        /// <summary>
        /// A new IPOI with the positions and sizes of these points.
        /// </summary>
        public Ipoi ToIpoi()
        {
            var ipoi = new Ipoi();
            foreach (EpoiEntry entry in Entries)
                ipoi.Entries.Add(new Ipoi.IpoiEntry {Position = entry.Position, PointSize = entry.PointSize});
            return ipoi;
        }
    }

    /// <summary>
    /// A point of a route that computer drivers follow (EPOI, MEPO), 0x18 bytes: fx32 position,
    /// fx32 point size, s16 drifting, s16 unknown, u32 unknown.
    /// </summary>
    public abstract class EnemyRoutePointEntry : NkmEntry, IRoutePoint
    {
        public Vector3 Position { get; set; }
        public float PointSize { get; set; }
        public short Drifting { get; set; }
        public short Unknown1 { get; set; }
        public uint Unknown2 { get; set; }

        protected override void Read(EndianBinaryReaderEx er)
        {
            Position = er.ReadVecFx32();
            PointSize = er.ReadFx32();
            Drifting = er.ReadInt16();
            Unknown1 = er.ReadInt16();
            Unknown2 = er.ReadUInt32();
        }

        protected override void Write(EndianBinaryWriterEx ew)
        {
            ew.WriteVecFx32(Position);
            ew.WriteFx32(PointSize);
            ew.Write(Drifting);
            ew.Write(Unknown1);
            ew.Write(Unknown2);
        }
    }

    /// <summary>
    /// An IPAT or EPAT route, 0x0C bytes: s16 first point, s16 number of points, three u8 next and
    /// three u8 previous routes (255 for none), s16 section order.
    /// </summary>
    public class IpatEpatEntry : NkmEntry, IRouteSection
    {
        public short StartIndex { get; set; }
        public short Length { get; set; }
        public byte[] GoesTo { get; set; } = {255, 255, 255};
        public byte[] ComesFrom { get; set; } = {255, 255, 255};
        public short SectionOrder { get; set; }

        protected override void Read(EndianBinaryReaderEx er)
        {
            StartIndex = er.ReadInt16();
            Length = er.ReadInt16();
            GoesTo = er.ReadBytes(3);
            ComesFrom = er.ReadBytes(3);
            SectionOrder = er.ReadInt16();
        }

        protected override void Write(EndianBinaryWriterEx ew)
        {
            ew.Write(StartIndex);
            ew.Write(Length);
            ew.Write(GoesTo, 0, 3);
            ew.Write(ComesFrom, 0, 3);
            ew.Write(SectionOrder);
        }

        internal IpatEpatEntry Copy() => new IpatEpatEntry
        {
            StartIndex = StartIndex, Length = Length, GoesTo = (byte[]) GoesTo.Clone(),
            ComesFrom = (byte[]) ComesFrom.Clone(), SectionOrder = SectionOrder
        };
    }

    public class Ipat : NkmSection<IpatEpatEntry>
    {
        /// <summary>
        /// A new EPAT with copies of these routes.
        /// </summary>
        public Epat ToEpat()
        {
            var epat = new Epat();
            foreach (IpatEpatEntry entry in Entries) epat.Entries.Add(entry.Copy());
            return epat;
        }
    }

    public class Epat : NkmSection<IpatEpatEntry>
    {
        /// <summary>
        /// A new IPAT with copies of these routes.
        /// </summary>
        public Ipat ToIpat()
        {
            var ipat = new Ipat();
            foreach (IpatEpatEntry entry in Entries) ipat.Entries.Add(entry.Copy());
            return ipat;
        }
    }
}
