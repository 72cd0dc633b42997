/*
 * STAG: the course's stage settings, one record. Colours are the console's 15-bit colours
 * (5 bits each of red, green and blue), shown as System.Drawing colours.
 */
using System.Drawing;
using LibEndianBinaryIO;
using LibNitro.GFX;

namespace LibNitroKart.MKDS.NKM
{
    /// <summary>
    /// 0x28 bytes after the name: u16 course id, u16 laps, u8 pole position, u8 fog on, u8 fog
    /// table mode, u8 fog slope, 8 unknown bytes, fx32 fog density, u16 fog colour, u16 fog alpha
    /// (0 to 31), four u16 collision colours (the colours of a KCL value's StagColorId 0 to 3), 8
    /// unknown bytes. The layout is the plain reading of the field names, not checked against a
    /// game image.
    /// </summary>
    public class Stag : NkmEntry, INkmBlock
    {
        public ushort CourseId { get; set; }
        public ushort NrLaps { get; set; }
        public byte PolePosition { get; set; }
        public bool FogEnabled { get; set; }
        public byte FogTableGenMode { get; set; }
        public byte FogSlope { get; set; }
        public byte[] Unknown1 { get; set; } = new byte[8];
        public float FogDensity { get; set; }
        public Color FogColor { get; set; }
        public ushort FogAlpha { get; set; }
        public Color KclColor1 { get; set; }
        public Color KclColor2 { get; set; }
        public Color KclColor3 { get; set; }
        public Color KclColor4 { get; set; }
        public byte[] Unknown2 { get; set; } = new byte[8];

        protected override void Read(EndianBinaryReaderEx er)
        {
            CourseId = er.ReadUInt16();
            NrLaps = er.ReadUInt16();
            PolePosition = er.ReadByte();
            FogEnabled = er.ReadByte() != 0;
            FogTableGenMode = er.ReadByte();
            FogSlope = er.ReadByte();
            Unknown1 = er.ReadBytes(8);
            FogDensity = er.ReadFx32();
            FogColor = ReadColor(er);
            FogAlpha = er.ReadUInt16();
            KclColor1 = ReadColor(er);
            KclColor2 = ReadColor(er);
            KclColor3 = ReadColor(er);
            KclColor4 = ReadColor(er);
            Unknown2 = er.ReadBytes(8);
        }

        protected override void Write(EndianBinaryWriterEx ew)
        {
            ew.Write(CourseId);
            ew.Write(NrLaps);
            ew.Write(PolePosition);
            ew.Write((byte) (FogEnabled ? 1 : 0));
            ew.Write(FogTableGenMode);
            ew.Write(FogSlope);
            ew.Write(Unknown1, 0, 8);
            ew.WriteFx32(FogDensity);
            WriteColor(ew, FogColor);
            ew.Write(FogAlpha);
            WriteColor(ew, KclColor1);
            WriteColor(ew, KclColor2);
            WriteColor(ew, KclColor3);
            WriteColor(ew, KclColor4);
            ew.Write(Unknown2, 0, 8);
        }

        void INkmBlock.WriteBlock(EndianBinaryWriterEx ew)
        {
            ew.Write(System.Text.Encoding.ASCII.GetBytes("STAG"));
            WriteTo(ew);
        }

        /// <summary>
        /// The console's 15-bit colours, widened and narrowed as GFXUtil does: 31 is 255.
        /// </summary>
        private static Color ReadColor(EndianBinaryReaderEx er) =>
            Color.FromArgb((int) GFXUtil.ConvertColorFormat(er.ReadUInt16(), ColorFormat.XBGR1555, ColorFormat.ARGB8888));

        private static void WriteColor(EndianBinaryWriterEx ew, Color color) =>
            ew.Write((ushort) GFXUtil.ConvertColorFormat((uint) color.ToArgb(), ColorFormat.ARGB8888, ColorFormat.XBGR1555));
    }
}
