/*
 * POIT: the points of the PATH routes.
 */
using LibEndianBinaryIO;
using LibFoundation.Math;
using LibLevelEditor.Data;

namespace LibNitroKart.MKDS.NKM
{
    public class Poit : NkmSection<Poit.PoitEntry>
    {
        /// <summary>
        /// 0x14 bytes: fx32 position, u16 point index, s16 duration, u32 unknown.
        /// </summary>
        public class PoitEntry : NkmEntry, IPoint
        {
            public Vector3 Position { get; set; }
            public ushort Index { get; set; }
            public short Duration { get; set; }
            public uint Unknown { get; set; }

            /// <summary>
            /// Reads the fields in file order: three fx32 coordinates take 12 bytes, then 2 + 2 + 4
            /// bytes follow, for 0x14 in all. NkmEntry.ReadFrom measures this length to keep the
            /// record's original bytes.
            /// </summary>
            protected override void Read(EndianBinaryReaderEx er)
            {
                Position = er.ReadVecFx32();
                Index = er.ReadUInt16();
                Duration = er.ReadInt16();
                Unknown = er.ReadUInt32();
            }

            /// <summary>
            /// Must write the same fields in the same order as Read. Otherwise no record would
            /// match its kept bytes, and every record would be written anew.
            /// </summary>
            protected override void Write(EndianBinaryWriterEx ew)
            {
                ew.WriteVecFx32(Position);
                ew.Write(Index);
                ew.Write(Duration);
                ew.Write(Unknown);
            }
        }
    }
}
