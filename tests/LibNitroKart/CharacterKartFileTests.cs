/*
 * Checks that the kart and character parameter files read and write back unchanged. Files supplies
 * the theory's rows: each is a name, sample bytes and a delegate that parses the bytes with one
 * file class and writes them again. Pattern gives plain sample data, and KartOffsetBytes builds
 * the one file with names and nested records. The facts check the 152-byte kart physics record,
 * the refusal of a wrong signature and the lookup in the mission table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using LibNitroKart.MKDS;
using LibNitroKart.MKDS.CharacterKart;
using LibNitroKart.MKDS.MissionRun;
using Xunit;

namespace Tests.LibNitroKart
{
    public class CharacterKartFileTests
    {
        /// <summary>
        /// Bytes whose fixed-point values survive the float round trip: every second byte is 0.
        /// </summary>
        private static byte[] Pattern(int length) =>
            Enumerable.Range(0, length).Select(i => (byte) (i % 2 == 0 ? i % 5 + 1 : 0)).ToArray();

        /// <summary>
        /// Builds 37 karts of 224 bytes each, 8288 bytes in all. Each kart is a name padded to 16
        /// bytes, then one int, then four tires of three ints, then 13 rows of three ints: 4 + 48 +
        /// 156 = 208 bytes.
        /// </summary>
        private static byte[] KartOffsetBytes()
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            for (int kart = 0; kart < 37; kart++)
            {
                // The padding after the name is the only padding. Everything after the name is 208
                // bytes, a multiple of 16, so every kart starts aligned, and both "tire_0" and
                // "tire_10" take exactly 16 bytes.
                w.Write(Encoding.ASCII.GetBytes("tire_" + kart + "\0"));
                while (ms.Position % 16 != 0) w.Write((byte) 0);
                w.Write(0x1800 + kart);
                // front left, front right (its mirror), rear left, rear right
                foreach (int x in new[] {-0x3000, 0x3000, -0x2800, 0x2800})
                    foreach (int v in new[] {x, 0x800, 0x4000})
                        w.Write(v);
                for (int c = 0; c < 13; c++)
                    foreach (int v in new[] {c * 16, 0x200, -c * 32})
                        w.Write(v);
            }
            return ms.ToArray();
        }

        /// <summary>
        /// Rows for the theory. Each size is a whole number of records, for example two 152-byte
        /// kart physics records or 37 kart menu entries of 12 bytes.
        /// </summary>
        public static IEnumerable<object[]> Files()
        {
            yield return new object[] {"CharMenuParam", Pattern(26), (Func<byte[], byte[]>) (d => new CharMenuParam(d).Write())};
            yield return new object[] {"CharPhysicalParam", Pattern(13 * 8), (Func<byte[], byte[]>) (d => new CharPhysicalParam(d).Write())};
            yield return new object[] {"KartAIparam", Pattern(5760), (Func<byte[], byte[]>) (d => new KartAIparam(d).Write())};
            yield return new object[] {"KartMenuParam", Pattern(37 * 12), (Func<byte[], byte[]>) (d => new KartMenuParam(d).Write())};
            yield return new object[] {"KartPhysicalParam", Pattern(2 * 152), (Func<byte[], byte[]>) (d => new KartPhysicalParam(d).Write())};
            yield return new object[] {"KartOffsetData", KartOffsetBytes(), (Func<byte[], byte[]>) (d => new KartOffsetData(d).Write())};
            yield return new object[] {"StaffGhostTime", Pattern(32 * 4), (Func<byte[], byte[]>) (d => new StaffGhostTime(d).Write())};
            yield return new object[]
            {
                "KartAppear", Encoding.ASCII.GetBytes("NKKT").Concat(new byte[] {2, 3, 1, 0, 1, 0, 1, 1}).ToArray(),
                (Func<byte[], byte[]>) (d => new KartAppear(d).Write())
            };
            // After the NKMT signature come the 16-bit values 2 and 3, then the ids in two rows of
            // three: 5 6 7 and 8 9 10.
            yield return new object[]
            {
                "MissionTable", Encoding.ASCII.GetBytes("NKMT").Concat(new byte[] {2, 0, 3, 0, 5, 6, 7, 8, 9, 10}).ToArray(),
                (Func<byte[], byte[]>) (d => new MissionTable(d).Write())
            };
        }

        [Theory]
        [MemberData(nameof(Files))]
        public void FileWritesBackTheBytesItWasReadFrom(string kind, byte[] data, Func<byte[], byte[]> roundTrip)
        {
            // kind names the failing row in the assertion message.
            Assert.True(data.SequenceEqual(roundTrip(data)), kind);
        }

        [Fact]
        public void KartPhysicalRecordIs152BytesWithAShortWeight()
        {
            var data = new byte[152];
            data[12] = 0x00;
            data[13] = 0x18; // Weight, fixed point with 12 fraction bits in 16 bits: 1.5
            // 0x1800 little-endian is 6144, and 6144 / 4096 = 1.5. The extra 151 bytes make 303 in
            // all, one byte short of a second record, so only one entry is read.
            var param = new KartPhysicalParam(data.Concat(new byte[151]).ToArray());
            Assert.Single(param.Entries);
            Assert.Equal(1.5f, param.Entries[0].Weight);
        }

        [Fact]
        public void WrongSignatureIsRefused()
        {
            var data = Encoding.ASCII.GetBytes("XXXX").Concat(new byte[] {1, 0, 1, 0, 5}).ToArray();
            // Same layout as a valid mission table, but with XXXX in place of NKMT.
            Assert.Throws<InvalidDataException>(() => new MissionTable(data));
        }

        [Fact]
        public void MissionLevelIsFoundByRowAndColumn()
        {
            var table = new MissionTable(Encoding.ASCII.GetBytes("NKMT").Concat(new byte[] {2, 0, 3, 0, 5, 6, 7, 8, 9, 10}).ToArray());
            // 9 is the second id of the second row, so it is found at row 1, column 1, counting
            // from 0. 42 is in no cell and throws.
            table.GetMissionLevel(9, out int level, out int subLevel);
            Assert.Equal((1, 1), (level, subLevel));
            Assert.Throws<KeyNotFoundException>(() => table.GetMissionLevel(42, out level, out subLevel));
        }
    }
}
