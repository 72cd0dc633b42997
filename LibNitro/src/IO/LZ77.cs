/*
 * LZ77 compression type 0x10, the one every .carc archive uses: a header word (0x10, then the
 * unpacked size in 24 bits), then groups of one flag byte and eight items, highest flag bit first.
 * A clear bit is a literal byte; a set bit is two bytes holding length - 3 (4 bits) and
 * distance - 1 (12 bits). Both methods keep all state local, so they may run in parallel.
 */
using System.IO;

namespace LibNitro.IO
{
    public static class LZ77
    {
        public static byte[] Decompress(byte[] data)
        {
            if (data.Length < 4 || data[0] != 0x10)
                throw new InvalidDataException("Not LZ77 (type 0x10) compressed data");
            var result = new byte[IOUtil.ReadU32LE(data, 0) >> 8];
            int src = 4, dst = 0;
            while (dst < result.Length)
            {
                byte flags = data[src++];
                for (int bit = 0x80; bit != 0 && dst < result.Length; bit >>= 1)
                {
                    if ((flags & bit) == 0)
                    {
                        result[dst++] = data[src++];
                        continue;
                    }
                    int length = (data[src] >> 4) + 3;
                    int distance = (((data[src] & 0xF) << 8) | data[src + 1]) + 1;
                    src += 2;
                    for (; length > 0 && dst < result.Length; length--, dst++)
                        result[dst] = result[dst - distance];
                }
            }
            return result;
        }

        /// <summary>
        /// Greedy longest match over the last 4096 bytes, found through chains of earlier positions
        /// with the same first two bytes. A distance of 1 is never used, so the output can also be
        /// unpacked into video memory, which is written 16 bits at a time.
        /// </summary>
        public static byte[] Compress(byte[] data)
        {
            var output = new MemoryStream();
            output.Write(new byte[] { 0x10, (byte) data.Length, (byte) (data.Length >> 8), (byte) (data.Length >> 16) }, 0, 4);
            var head = new int[0x10000];
            for (int i = 0; i < head.Length; i++) head[i] = -1;
            var previous = new int[data.Length];
            int pos = 0;
            while (pos < data.Length)
            {
                long flagsPos = output.Position;
                output.WriteByte(0);
                byte flags = 0;
                for (int bit = 0x80; bit != 0 && pos < data.Length; bit >>= 1)
                {
                    int length = FindMatch(data, pos, head, previous, out int distance);
                    if (length >= 3)
                    {
                        flags |= (byte) bit;
                        output.WriteByte((byte) (((length - 3) << 4) | ((distance - 1) >> 8)));
                        output.WriteByte((byte) (distance - 1));
                    }
                    else
                    {
                        output.WriteByte(data[pos]);
                        length = 1;
                    }
                    for (; length > 0; length--, pos++)
                    {
                        if (pos + 1 >= data.Length) continue;
                        int key = data[pos] | (data[pos + 1] << 8);
                        previous[pos] = head[key];
                        head[key] = pos;
                    }
                }
                output.Position = flagsPos;
                output.WriteByte(flags);
                output.Position = output.Length;
            }
            while (output.Length % 4 != 0) output.WriteByte(0);
            return output.ToArray();
        }

        private static int FindMatch(byte[] data, int pos, int[] head, int[] previous, out int distance)
        {
            distance = 0;
            if (pos + 2 >= data.Length) return 0;
            int best = 0, max = System.Math.Min(18, data.Length - pos);
            for (int candidate = head[data[pos] | (data[pos + 1] << 8)]; candidate >= 0 && pos - candidate <= 0x1000; candidate = previous[candidate])
            {
                if (pos - candidate < 2) continue;
                int length = 2;
                while (length < max && data[candidate + length] == data[pos + length]) length++;
                if (length <= best) continue;
                best = length;
                distance = pos - candidate;
                if (best == max) break;
            }
            return best;
        }
    }
}
