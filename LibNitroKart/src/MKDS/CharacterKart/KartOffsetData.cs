/*
 * Parses and rebuilds a little-endian table of 37 kart entries. Each entry is a tire block
 * followed by 13 character position vectors. The tire block holds an ASCII name, padding, a front
 * scale and four tire position vectors. The constructors and Write methods walk the same fixed
 * layout in the same order, and the counts are never stored in the data. Tire positions are kept
 * as left/right pairs mirrored across X, so setting either side recomputes the other.
 */
using LibEndianBinaryIO;
using LibFoundation.Math;
using LibNitro.IO;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;

namespace LibNitroKart.MKDS.CharacterKart
{
    public class KartOffsetData
    {
        /// <summary>
        /// Write emits whatever this array holds, in array order, so its length and order decide
        /// the output layout.
        /// </summary>
        public KartEntry[] Karts = new KartEntry[37];

        public KartOffsetData(byte[] data)
        {
            var er = new EndianBinaryReaderEx(new MemoryStream(data), Endianness.LittleEndian);

            for (int i = 0; i < 37; i++)
                Karts[i] = new KartEntry(er);
        }

        public byte[] Write()
        {
            var ms = new MemoryStream();
            var ew = new EndianBinaryWriterEx(ms, Endianness.LittleEndian);
            foreach (var kart in Karts)
                kart.Write(ew);
            // The bytes are copied out of the stream before the writer is closed.
            var data = ms.ToArray();
            ew.Close();
            return data;
        }

        public class KartEntry
        {
            public KartTires Tires;
            /// <summary>
            /// Thirteen character positions follow the tire block, read and written in index order.
            /// </summary>
            public KartCharacter[] Characters = new KartCharacter[13];

            public KartEntry(EndianBinaryReaderEx er)
            {
                Tires = new KartTires(er);

                for (int i = 0; i < 13; i++)
                    Characters[i] = new KartCharacter(er);
            }

            public void Write(EndianBinaryWriterEx ew)
            {
                Tires.Write(ew);
                foreach (var character in Characters)
                    character.Write(ew);
            }

            public class KartTires
            {
                [Category("Tires")]
                [Description("Name of the NSBMD file of the tires.")]
                public string Name { get; set; }

                [Category("Tires")]
                [Description("Dimension of the front tires.")]
                [DisplayName("Front Tires Size")]
                public float FrontScale { get; set; }

                /// <summary>
                /// RefreshProperties.All makes a property grid reload every value after an edit,
                /// because setting this also replaces the hidden FrontRight.
                /// </summary>
                [Category("Tires")]
                [Description("Left front tires position. The game will automatically mirror this value.")]
                [DisplayName("Front Tires Position")]
                [RefreshProperties(RefreshProperties.All)]
                public Vector3 FrontLeft
                {
                    get { return _frontLeft; }
                    set
                    {
                        _frontLeft = value;
                        // Keeps the pair mirrored: setting (1, 2, 3) here stores (-1, 2, 3) as the
                        // right tire.
                        _frontRight = new Vector3(-value.X, value.Y, value.Z);
                    }
                }

                /// <summary>
                /// Hidden from property grids because it is edited through FrontLeft; its own
                /// setter mirrors back the other way.
                /// </summary>
                [Browsable(false)]
                public Vector3 FrontRight
                {
                    get { return _frontRight; }
                    set
                    {
                        _frontRight = value;
                        _frontLeft = new Vector3(-value.X, value.Y, value.Z);
                    }
                }

                [Category("Tires")]
                [Description("Left rear tires position. The game will automatically mirror this value.")]
                [DisplayName("Rear Tires Position")]
                [RefreshProperties(RefreshProperties.All)]
                public Vector3 RearLeft
                {
                    get { return _rearLeft; }
                    set
                    {
                        _rearLeft = value;
                        _rearRight = new Vector3(-value.X, value.Y, value.Z);
                    }
                }

                [Browsable(false)]
                public Vector3 RearRight
                {
                    get { return _rearRight; }
                    set
                    {
                        _rearRight = value;
                        _rearLeft = new Vector3(-value.X, value.Y, value.Z);
                    }
                }

                private Vector3 _frontLeft;
                private Vector3 _frontRight;
                private Vector3 _rearLeft;
                private Vector3 _rearRight;

                public KartTires(EndianBinaryReaderEx er)
                {
                    Name = er.ReadStringNT(Encoding.ASCII);
                    er.ReadPadding(0x10);

                    FrontScale = er.ReadFx32();
                    // Each right vector is read after its left one and overwrites it through the
                    // mirroring setter, so the file's right values win: left (1, 2, 3) then right
                    // (-5, 2, 3) leaves left as (5, 2, 3).
                    FrontLeft = er.ReadVecFx32();
                    FrontRight = er.ReadVecFx32();
                    RearLeft = er.ReadVecFx32();
                    RearRight = er.ReadVecFx32();
                }

                public void Write(EndianBinaryWriterEx ew)
                {
                    ew.Write(Name, Encoding.ASCII, true);
                    ew.WritePadding(0x10, 0);

                    ew.WriteFx32(FrontScale);
                    // Both vectors come from one mirrored pair, so the written left is always the
                    // right with X negated, whatever the file held.
                    ew.WriteVecFx32(_frontLeft);
                    ew.WriteVecFx32(FrontRight);
                    ew.WriteVecFx32(_rearLeft);
                    ew.WriteVecFx32(RearRight);
                }

                public Vector3 GetTirePositionById(int id)
                {
                    // Only the upper bound is checked: ids 0 to 3 map to front-left, front-right,
                    // rear-left and rear-right, while negative ids reach the default branch and
                    // get a zero vector.
                    if (id >= 4)
                        throw new IndexOutOfRangeException();

                    switch (id)
                    {
                        case 0: return FrontLeft;
                        case 1: return FrontRight;
                        case 2: return RearLeft;
                        case 3: return RearRight;
                        default: return new Vector3(0, 0, 0);
                    }
                }

                public void SetTirePositionById(int id, Vector3 position)
                {
                    // Negative ids pass this check and match no case, so nothing changes; a valid
                    // id also updates its mirrored partner.
                    if (id >= 4)
                        throw new IndexOutOfRangeException();

                    switch (id)
                    {
                        case 0:
                            FrontLeft = position;
                            break;
                        case 1:
                            FrontRight = position;
                            break;
                        case 2:
                            RearLeft = position;
                            break;
                        case 3:
                            RearRight = position;
                            break;
                    }
                }
            }

            public class KartCharacter
            {
                public Vector3 Position { get; set; }

                public KartCharacter(EndianBinaryReaderEx er)
                {
                    // Raw values are scaled by 16, so a raw (0.5, 1, -2) becomes (8, 16, -32);
                    // Write divides by 16 again.
                    Position = er.ReadVecFx32() * 16;
                }

                public void Write(EndianBinaryWriterEx ew)
                {
                    ew.WriteVecFx32(Position / 16);
                }
            }
        }
    }
}
