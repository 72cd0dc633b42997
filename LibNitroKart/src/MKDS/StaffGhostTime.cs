/*
 * Holds little-endian 32-bit values read from raw bytes and writes them back in the same form. The
 * count is data.Length / 4, so trailing bytes are dropped; for example, 10 bytes give two values.
 */
using System.IO;
using LibEndianBinaryIO;

namespace LibNitroKart.MKDS {
    public class StaffGhostTime {
        public uint[] TrackTimes;

        public StaffGhostTime(byte[] data) {
            using (var ms = new MemoryStream(data))
            using (var br = new EndianBinaryReaderEx(ms, Endianness.LittleEndian))
                TrackTimes = br.ReadUInt32s(data.Length / 4);
        }

        public byte[] Write() {
            var ms = new MemoryStream();

            using (var bw = new EndianBinaryWriterEx(ms, Endianness.LittleEndian)) {
                bw.Write(TrackTimes, 0, TrackTimes.Length);

                return ms.ToArray();
            }
        }
    }
}
