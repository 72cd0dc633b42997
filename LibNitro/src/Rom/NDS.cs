/*
 * Cartridge image: a 0x200-byte header, the main (ARM9) program with its optional 12-byte footer,
 * the sub (ARM7) program, the overlay tables of both, the file name table (FNT), the file
 * allocation table (FAT: start and end of each file by id), the banner (icon and titles) and the
 * files. Overlays are the files whose ids come before the first id in the name table; the named
 * files follow them. Write lays every part out again in that order, each on a 0x200-byte boundary,
 * and fixes the header's offsets, sizes, capacity and checksum.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using LibFoundation.FileSystem;
using LibNitro.FND;
using LibNitro.IO;

namespace LibNitro.Rom
{
    public class NDS
    {
        /// <summary>
        /// The raw header bytes, with the fields the program reads; public for XML project files.
        /// </summary>
        public class RomHeader
        {
            public byte[] Data = new byte[0x200];

            public string GameCode
            {
                get => Encoding.ASCII.GetString(Data, 0x0C, 4);
                set => Encoding.ASCII.GetBytes(value, 0, 4, Data, 0x0C);
            }

            /// <summary>
            /// RAM address the main program is loaded to.
            /// </summary>
            public uint MainRamAddress
            {
                get => IOUtil.ReadU32LE(Data, 0x28);
                set => IOUtil.WriteU32LE(Data, 0x28, value);
            }
        }

        /// <summary>
        /// The 12 bytes that may follow the main program: a marker, the offset of the program's
        /// module parameters, and a word kept as read.
        /// </summary>
        public class NitroFooter
        {
            public const uint Marker = 0xDEC00621;

            public uint _start_ModuleParamsOffset;

            public uint Unknown;
        }

        public RomHeader Header { get; set; }

        /// <summary>
        /// Null when the image has no footer after the main program.
        /// </summary>
        public NitroFooter StaticFooter { get; set; }

        /// <summary>
        /// The main program, without the footer.
        /// </summary>
        public byte[] MainRom { get; set; }

        public byte[] SubRom { get; set; }

        public byte[] MainOverlayTable { get; set; }

        public byte[] SubOverlayTable { get; set; }

        /// <summary>
        /// Files by id that come before the named files: the overlays of both programs.
        /// </summary>
        public List<byte[]> OverlayFiles { get; set; }

        /// <summary>
        /// Null when the image has none.
        /// </summary>
        public byte[] Banner { get; set; }

        private byte[] _nameTable;

        /// <summary>
        /// Named files, the first having the id OverlayFiles.Count.
        /// </summary>
        private List<byte[]> _files;

        /// <summary>
        /// The English title from the banner; its lines (name, maker) are split by '\n'.
        /// </summary>
        public string Title => Banner == null ? null : Encoding.Unicode.GetString(Banner, 0x340, 0x100).Split('\0')[0];

        /// <summary>
        /// An image to be filled from its parts (a project), then given its files by FromFileSystem.
        /// </summary>
        public NDS() { }

        public NDS(byte[] rom)
        {
            Header = new RomHeader { Data = IOUtil.ReadBytes(rom, 0, 0x200) };
            MainRom = Part(rom, 0x20, 0x2C);
            int footer = (int) (U32(0x20) + U32(0x2C));
            if (footer + 12 <= rom.Length && IOUtil.ReadU32LE(rom, footer) == NitroFooter.Marker)
            {
                StaticFooter = new NitroFooter
                {
                    _start_ModuleParamsOffset = IOUtil.ReadU32LE(rom, footer + 4),
                    Unknown = IOUtil.ReadU32LE(rom, footer + 8)
                };
            }
            SubRom = Part(rom, 0x30, 0x3C);
            MainOverlayTable = Part(rom, 0x50, 0x54);
            SubOverlayTable = Part(rom, 0x58, 0x5C);
            _nameTable = Part(rom, 0x40, 0x44);

            int fat = (int) U32(0x48), fileCount = (int) U32(0x4C) / 8;
            int firstNamed = _nameTable.Length >= 8 ? IOUtil.ReadU16LE(_nameTable, 4) : fileCount;
            var files = Enumerable.Range(0, fileCount).Select(id =>
            {
                uint start = IOUtil.ReadU32LE(rom, fat + id * 8);
                return IOUtil.ReadBytes(rom, (int) start, (int) (IOUtil.ReadU32LE(rom, fat + id * 8 + 4) - start));
            }).ToList();
            OverlayFiles = files.Take(firstNamed).ToList();
            _files = files.Skip(firstNamed).ToList();

            int banner = (int) U32(0x68);
            if (banner != 0) Banner = IOUtil.ReadBytes(rom, banner, BannerSize(IOUtil.ReadU16LE(rom, banner)));
        }

        private uint U32(int headerOffset) => IOUtil.ReadU32LE(Header.Data, headerOffset);

        private byte[] Part(byte[] rom, int offsetField, int sizeField) => IOUtil.ReadBytes(rom, (int) U32(offsetField), (int) U32(sizeField));

        /// <summary>
        /// The banner grew with later versions, which added titles in more languages.
        /// </summary>
        private static int BannerSize(ushort version)
        {
            switch (version)
            {
                case 2: return 0x940;
                case 3: return 0xA40;
                case 0x103: return 0x23C0;
                default: return 0x840;
            }
        }

        /// <summary>
        /// A new tree rooted at "/" on every call; edits reach the image only through FromFileSystem.
        /// </summary>
        public FSDirectory ToFileSystem() =>
            FileNameTable.Read(_nameTable, id => (byte[]) _files[id - OverlayFiles.Count].Clone());

        /// <summary>
        /// Takes the tree's names and files; they are numbered after the overlays, so files may be
        /// added, removed or change size.
        /// </summary>
        public void FromFileSystem(FSDirectory root)
        {
            _files = new List<byte[]>();
            _nameTable = FileNameTable.Build(root, OverlayFiles.Count, _files);
        }

        public byte[] Write()
        {
            byte[] header = (byte[]) Header.Data.Clone();
            var stream = new MemoryStream();
            stream.SetLength(System.Math.Max(0x200, IOUtil.ReadU32LE(header, 0x20)));
            stream.Position = stream.Length;
            var fat = new List<uint>();

            Place(stream, header, 0x20, 0x2C, MainRom);
            if (StaticFooter != null)
            {
                var writer = new BinaryWriter(stream);
                writer.Write(NitroFooter.Marker);
                writer.Write(StaticFooter._start_ModuleParamsOffset);
                writer.Write(StaticFooter.Unknown);
            }
            Place(stream, header, 0x50, 0x54, MainOverlayTable);
            foreach (var file in OverlayFiles) PlaceFile(stream, fat, file);
            Place(stream, header, 0x30, 0x3C, SubRom);
            Place(stream, header, 0x58, 0x5C, SubOverlayTable);
            Place(stream, header, 0x40, 0x44, _nameTable);
            int fatPos = Place(stream, header, 0x48, 0x4C, new byte[(OverlayFiles.Count + _files.Count) * 8]);
            IOUtil.WriteU32LE(header, 0x68, Banner == null ? 0 : (uint) Place(stream, header, -1, -1, Banner));
            foreach (var file in _files) PlaceFile(stream, fat, file);

            stream.Position = fatPos;
            foreach (uint value in fat) stream.Write(System.BitConverter.GetBytes(value), 0, 4);

            // Total used size, the capacity (128 KiB shifted left by the byte at 0x14) and the
            // header checksum.
            IOUtil.WriteU32LE(header, 0x80, (uint) stream.Length);
            while ((0x20000L << header[0x14]) < stream.Length) header[0x14]++;
            IOUtil.WriteU16LE(header, 0x15E, Crc16(header, 0x15E));
            stream.Position = 0;
            stream.Write(header, 0, header.Length);
            return stream.ToArray();
        }

        /// <summary>
        /// Writes a part on the next 0x200-byte boundary and stores its offset and size in the
        /// header (offset 0 for an empty part; a field of -1 is not stored). Returns the offset.
        /// </summary>
        private static int Place(MemoryStream stream, byte[] header, int offsetField, int sizeField, byte[] part)
        {
            while (stream.Length % 0x200 != 0) stream.WriteByte(0xFF);
            int offset = (int) stream.Length;
            stream.Write(part, 0, part.Length);
            if (offsetField >= 0) IOUtil.WriteU32LE(header, offsetField, part.Length == 0 ? 0 : (uint) offset);
            if (sizeField >= 0) IOUtil.WriteU32LE(header, sizeField, (uint) part.Length);
            return offset;
        }

        private static void PlaceFile(MemoryStream stream, List<uint> fat, byte[] file)
        {
            fat.Add((uint) Place(stream, null, -1, -1, file));
            fat.Add((uint) stream.Length);
        }

        /// <summary>
        /// CRC-16 with the reflected polynomial 0xA001, starting from 0xFFFF.
        /// </summary>
        private static ushort Crc16(byte[] data, int count)
        {
            int crc = 0xFFFF;
            for (int i = 0; i < count; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
            }
            return (ushort) crc;
        }
    }
}
