/*
 * The mission list (mission.mr in /data/Scene/Menu.carc): which course each mission runs on, the
 * base name of its map (MissionRun/<Name>_tool.nkm in the course archive) and its task.
 * The layout was not checked against a game image: a 32-bit entry count, then one 20-byte record
 * per mission (id, course id, task, one padding byte, 16-character name padded with NULs).
 */
using System.Collections.Generic;
using System.IO;
using LibEndianBinaryIO;
using LibEndianBinaryIO.Serialization;

namespace LibNitroKart.MKDS.MissionRun
{
    public class MissionRunList
    {
        public List<MissionRunListEntry> Entries { get; } = new List<MissionRunListEntry>();

        public MissionRunList(byte[] data)
        {
            using (var er = new EndianBinaryReaderEx(new MemoryStream(data), Endianness.LittleEndian))
            {
                uint count = er.ReadUInt32();
                for (int i = 0; i < count; i++)
                {
                    var entry = new MissionRunListEntry();
                    er.ReadObject(entry);
                    Entries.Add(entry);
                }
            }
        }

        public byte[] Write()
        {
            var ms = new MemoryStream();
            using (var ew = new EndianBinaryWriterEx(ms, Endianness.LittleEndian))
            {
                ew.Write((uint) Entries.Count);
                foreach (var entry in Entries)
                    ew.WriteObject(entry);
                return ms.ToArray();
            }
        }

        public class MissionRunListEntry
        {
            public byte MissionId { get; set; }

            public byte CourseId { get; set; }

            public MissionTask Task { get; set; }

            public byte Padding { get; set; }

            [BinaryFixedSize(16)]
            public string Name { get; set; }
        }
    }
}
