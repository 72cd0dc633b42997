/*
 * The main program's static module, read and written by RAM address (address - load address =
 * offset). Its module parameters are nine words: autoload list start and end, autoload start,
 * static bss start and end, the end address of the compressed part (0 when not compressed), SDK
 * version, and the markers 0x2106C0DE and 0xDEC00621. When the module is compressed it is unpacked
 * here and the compressed end is set to 0, so Write returns a plain module the game loads as it is.
 */
using LibNitro.IO;

namespace LibNitro.Rom
{
    public class ARM9
    {
        private const int CompressedEndField = 0x14;

        private readonly uint _ramAddress;

        private readonly byte[] _data;

        /// <summary>
        /// Finds the module parameters by their two markers.
        /// </summary>
        public ARM9(byte[] data, uint ramAddress) : this(data, ramAddress, FindModuleParams(data))
        {
        }

        public ARM9(byte[] data, uint ramAddress, uint moduleParamsOffset)
        {
            _ramAddress = ramAddress;
            _data = (byte[]) data.Clone();
            if (moduleParamsOffset == uint.MaxValue) return;
            uint compressedEnd = IOUtil.ReadU32LE(data, (int) moduleParamsOffset + CompressedEndField);
            if (compressedEnd == 0) return;
            _data = UncompressBackward(data, (int) (compressedEnd - ramAddress));
            IOUtil.WriteU32LE(_data, (int) moduleParamsOffset + CompressedEndField, 0);
        }

        /// <summary>
        /// Offset of the module parameters, or uint.MaxValue when the markers are not found.
        /// </summary>
        private static uint FindModuleParams(byte[] data)
        {
            for (int i = 0x1C; i + 8 <= data.Length; i += 4)
            {
                if (IOUtil.ReadU32LE(data, i) == 0x2106C0DE && IOUtil.ReadU32LE(data, i + 4) == 0xDEC00621)
                    return (uint) (i - 0x1C);
            }
            return uint.MaxValue;
        }

        /// <summary>
        /// Backward LZ: the last 8 bytes before end hold the packed length (24 bits, counted back
        /// from end) with the length of this trailer and its padding in the top byte, and then the
        /// number of bytes unpacking adds. The packed bytes are read from the trailer down, one flag
        /// byte (highest bit first) before eight items: a literal byte, or two bytes holding
        /// length - 3 (4 bits) and distance - 3 (12 bits) that copy from above. The output is
        /// written from its end down; everything before the packed part is kept as it is.
        /// </summary>
        private static byte[] UncompressBackward(byte[] data, int end)
        {
            uint lengths = IOUtil.ReadU32LE(data, end - 8);
            int start = end - (int) (lengths & 0xFFFFFF);
            int src = end - (int) (lengths >> 24);
            var result = new byte[end + IOUtil.ReadU32LE(data, end - 4)];
            System.Array.Copy(data, result, start);
            int dst = result.Length;
            while (src > start)
            {
                byte flags = data[--src];
                for (int bit = 0x80; bit != 0 && src > start; bit >>= 1)
                {
                    if ((flags & bit) == 0)
                    {
                        result[--dst] = data[--src];
                        continue;
                    }
                    int high = data[--src], low = data[--src];
                    int distance = (((high & 0xF) << 8) | low) + 3;
                    for (int length = (high >> 4) + 3; length > 0; length--, dst--)
                        result[dst - 1] = result[dst - 1 + distance];
                }
            }
            return result;
        }

        private int Offset(uint address) => (int) (address - _ramAddress);

        public byte ReadByte(uint address) => _data[Offset(address)];

        public ushort ReadU16LE(uint address) => IOUtil.ReadU16LE(_data, Offset(address));

        public short ReadS16LE(uint address) => (short) ReadU16LE(address);

        public uint ReadU32LE(uint address) => IOUtil.ReadU32LE(_data, Offset(address));

        public void WriteByte(uint address, byte value) => _data[Offset(address)] = value;

        public void WriteU16LE(uint address, ushort value) => IOUtil.WriteU16LE(_data, Offset(address), value);

        public void WriteS16LE(uint address, short value) => WriteU16LE(address, (ushort) value);

        public void WriteU32LE(uint address, uint value) => IOUtil.WriteU32LE(_data, Offset(address), value);

        /// <summary>
        /// The module unpacked, with every change made through the writers.
        /// </summary>
        public byte[] Write() => (byte[]) _data.Clone();
    }
}
