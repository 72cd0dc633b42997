/*
 * Builds small synthetic game files for the tests with the project's own writers: a cartridge
 * image from parts (a header with a game code, a main program and its RAM address, a banner title,
 * then the files through NDS.FromFileSystem), BMG message files and sound archives; Build() makes
 * the whole sample image the tests and a person open, and Main writes it to a file.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using LibFoundation.FileSystem;
using LibNitro.FND;
using LibNitro.IO;
using LibNitro.Rom;
using LibNitroKart.MKDS;
using LibNitroKart.MKDS.CharacterKart;
using LibNitroKart.MKDS.MissionRun;
using LibNitroKart.MKDS.Rom;

namespace Tests
{
    public static class SampleImage
    {
        /// <summary>
        /// A moduleParamsOffset, when given, goes into a footer after the main program.
        /// </summary>
        public static byte[] BuildNds(string gameCode, uint ramAddress, byte[] arm9, string title, FSDirectory files,
            uint? moduleParamsOffset = null)
        {
            int banner = 0x200 + arm9.Length + (moduleParamsOffset == null ? 0 : 12);
            var rom = new byte[banner + 0x840];
            Encoding.ASCII.GetBytes(gameCode, 0, 4, rom, 0x0C);
            IOUtil.WriteU32LE(rom, 0x20, 0x200);
            IOUtil.WriteU32LE(rom, 0x28, ramAddress);
            IOUtil.WriteU32LE(rom, 0x2C, (uint) arm9.Length);
            IOUtil.WriteU32LE(rom, 0x68, (uint) banner);
            arm9.CopyTo(rom, 0x200);
            if (moduleParamsOffset != null)
            {
                IOUtil.WriteU32LE(rom, 0x200 + arm9.Length, NDS.NitroFooter.Marker);
                IOUtil.WriteU32LE(rom, 0x204 + arm9.Length, moduleParamsOffset.Value);
            }
            IOUtil.WriteU16LE(rom, banner, 1);
            Encoding.Unicode.GetBytes(title).CopyTo(rom, banner + 0x340);
            var nds = new NDS(rom);
            nds.FromFileSystem(files);
            return nds.Write();
        }

        /// <summary>
        /// An empty message file (UTF-16, 8-byte INF1 entries) written out again with the messages.
        /// </summary>
        public static byte[] BuildBmg(params string[] messages)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write(Encoding.ASCII.GetBytes("MESGbmg1"));
            writer.Write(0x60);
            writer.Write(2);
            writer.Write((byte) 2);
            writer.Write(new byte[15]);
            writer.Write(Encoding.ASCII.GetBytes("INF1"));
            writer.Write(32);
            writer.Write((ushort) 0);
            writer.Write((ushort) 8);
            writer.Write(new byte[20]);
            writer.Write(Encoding.ASCII.GetBytes("DAT1"));
            writer.Write(32);
            writer.Write(new byte[24]);
            var bmg = new BMG(stream.ToArray());
            foreach (string message in messages) bmg.Messages.Add(new BMG.BMGMessage(message));
            return bmg.Write();
        }

        /// <summary>
        /// A sound archive's SYMB or INFO block whose sequence list holds these records (null:
        /// empty record).
        /// </summary>
        public static byte[] SdatBlock(string magic, params byte[][] records)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write(Encoding.ASCII.GetBytes(magic));
            writer.Write(0);
            writer.Write(0x40);
            writer.Write(new byte[7 * 4 + 24]);
            writer.Write(records.Length);
            int at = 0x44 + records.Length * 4;
            foreach (byte[] record in records)
            {
                writer.Write(record == null ? 0 : at);
                at += record?.Length ?? 0;
            }
            foreach (byte[] record in records.Where(r => r != null))
                writer.Write(record);
            byte[] block = stream.ToArray();
            BitConverter.GetBytes(block.Length).CopyTo(block, 4);
            return block;
        }

        /// <summary>
        /// A sound archive of the two blocks; symb may be null.
        /// </summary>
        public static byte[] BuildSdat(byte[] symb, byte[] info)
        {
            var header = new byte[0x40];
            Encoding.ASCII.GetBytes("SDAT").CopyTo(header, 0);
            BitConverter.GetBytes(symb == null ? 0 : 0x40).CopyTo(header, 0x10);
            BitConverter.GetBytes(0x40 + (symb?.Length ?? 0)).CopyTo(header, 0x18);
            return header.Concat(symb ?? new byte[0]).Concat(info).ToArray();
        }

        public const string Title = "SAMPLE KART\nTest Builder";

        public const uint RamAddress = 0x02000000;

        /// <summary>
        /// Internal course names live in the main program from here on.
        /// </summary>
        private const uint NameStrings = 0x02100000;

        /// <summary>
        /// Bytes that the sequence jump table branches to, one per course.
        /// </summary>
        private const uint SequenceIndexBytes = 0x02026000;

        public static string CourseName(int id) => id == 1 ? "sample_course" : $"course_{id:D2}";

        /// <summary>
        /// Display names are common.bmg messages; course 1's is message 76.
        /// </summary>
        public static string CourseDisplayName(int message) => $"Course {message}";

        public static readonly MissionRunList.MissionRunListEntry[] Missions =
        {
            new MissionRunList.MissionRunListEntry {MissionId = 1, CourseId = 1, Task = MissionTask.CollectCoins, Name = "mr01"},
            new MissionRunList.MissionRunListEntry {MissionId = 2, CourseId = 1, Task = MissionTask.BossFight, Name = "mr02"},
        };

        public static void Main(string[] args) => File.WriteAllBytes(args.Length > 0 ? args[0] : "sample.nds", Build());

        /// <summary>
        /// A US image (AMCE) with the main program's tables, the mission files and the message
        /// archives.
        /// </summary>
        public static byte[] Build()
        {
            var files = new FSMemoryDirectory("/", null);
            var data = new FSMemoryDirectory("data", files);
            new FSMemoryDirectory("Scene", data);
            new FSMemoryFile("sound_data.sdat", new FSMemoryDirectory("sound", data), BuildSdat(
                SdatBlock("SYMB", Encoding.ASCII.GetBytes("SEQ_TITLE\0"), null, Encoding.ASCII.GetBytes("SEQ_COURSE\0")),
                SdatBlock("INFO", new byte[12], null, new byte[12])));
            AddArchive(files, "/data/Scene/Menu.carc", ("mission.mr", MissionList()));
            AddArchive(files, "/data/Main2D.carc", ("missionTable.mtbl", MissionTableFile()));
            AddArchive(files, "/data/Main2D_us.carc",
                ("common.bmg", BuildBmg(Enumerable.Range(0, 83).Select(CourseDisplayName).ToArray())));
            AddArchive(files, "/data/CharacterKartSelect_us.carc",
                ("kart_select.bmg", BuildBmg(Enumerable.Range(0, 42).Select(i => $"Kart {i}").ToArray())));
            AddArchive(files, "/data/Scene/Menu_us.carc",
                ("mission.bmg", BuildBmg(Enumerable.Range(0, 63).Select(i => $"Mission text {i}").ToArray())));
            AddKartArchives(files);
            return BuildNds("AMCE", RamAddress, MainProgram(), Title, files);
        }

        /// <summary>
        /// The kart archives with zeroed kart files of the sizes their classes read (no models) and
        /// an empty tire model folder.
        /// </summary>
        private static void AddKartArchives(FSDirectory files)
        {
            const int offsetRecord = 16 + 4 + 4 * 12 + 13 * 12; // tire name, front size, 4 tires, 13 seats
            AddArchive(files, CharacterKartLocator.KartModelMenuArchive,
                (CharacterKartLocator.KartOffsetDataFile.Name, new KartOffsetData(new byte[37 * offsetRecord]).Write()),
                (CharacterKartLocator.KartMenuParamFile.Name, new byte[37 * 12]),
                (CharacterKartLocator.CharMenuParamFile.Name, new byte[13 * 2]),
                (CharacterKartLocator.KartAppearFile.Name, Encoding.ASCII.GetBytes("NKKT").Concat(new byte[] {2, 3, 0, 1, 0, 1, 1, 0}).ToArray()),
                ("kart/tire/", null));
            AddArchive(files, CharacterKartLocator.KartModelMainAArchive,
                (CharacterKartLocator.KartPhysicalParamFile.Name, new byte[37 * 0x98]),
                (CharacterKartLocator.CharPhysicalParamFile.Name, new byte[13 * 8]));
            AddArchive(files, CharacterKartLocator.KartModelMainBArchive);
        }

        /// <summary>
        /// Packs the named files into a compressed archive at path, making the folders on the way; a
        /// path ending in / with no bytes makes an empty folder.
        /// </summary>
        public static void AddArchive(FSDirectory root, string path, params (string Path, byte[] Data)[] contents)
        {
            var archive = new FSMemoryDirectory("/", null);
            foreach (var (filePath, bytes) in contents)
            {
                if (bytes == null) Folder(archive, filePath + "-");
                else new FSMemoryFile(filePath.Split('/').Last(), Folder(archive, filePath), bytes);
            }
            new FSMemoryFile(path.Split('/').Last(), Folder(root, path), LZ77.Compress(NARC.FromFileSystem(archive).Write()));
        }

        private static FSDirectory Folder(FSDirectory root, string filePath)
        {
            FSDirectory folder = root;
            foreach (string name in filePath.Trim('/').Split('/').Reverse().Skip(1).Reverse())
                folder = folder.GetEntryByName(name) as FSDirectory ?? new FSMemoryDirectory(name, folder);
            return folder;
        }

        private static byte[] MissionList()
        {
            var list = new MissionRunList(new byte[4]);
            list.Entries.AddRange(Missions);
            return list.Write();
        }

        /// <summary>
        /// Seven worlds of nine fields; mission 1 is world 1 field 1, mission 2 world 1's boss.
        /// </summary>
        private static byte[] MissionTableFile()
        {
            var cells = new byte[7 * 9];
            cells[0] = 1;
            cells[8] = 2;
            return Encoding.ASCII.GetBytes("NKMT").Concat(new byte[] {7, 0, 9, 0}).Concat(cells).ToArray();
        }

        /// <summary>
        /// A main program large enough for every table MKDSARM9 reads, filled through its own
        /// setters so that the US address mapping applies.
        /// </summary>
        private static byte[] MainProgram()
        {
            var program = new byte[0x16C000];
            for (int id = 0; id < MKDSARM9.MKDS_NR_COURSES; id++)
                Encoding.ASCII.GetBytes(CourseName(id) + "\0").CopyTo(program, NameStrings + id * 0x20 - RamAddress);
            var arm9 = new MKDSARM9(program, RamAddress, MKDSRegion.US);
            for (int id = 0; id < MKDSARM9.MKDS_NR_COURSES; id++)
                arm9.SetCourseNameEntry(id, new MKDSARM9.CourseNameEntry {NameAddress = NameStrings + (uint) id * 0x20});
            program = arm9.Write();
            for (int id = 0; id < MKDSARM9.MKDS_NR_COURSES; id++)
            {
                // Each jump-table word is an ARM branch to a byte holding the course's sequence index.
                uint entry = 0x0202554C + (uint) id * 4, target = SequenceIndexBytes + (uint) id;
                IOUtil.WriteU32LE(program, (int) (entry - RamAddress), 0xEA000000 | ((target - entry - 8) >> 2));
                program[target - RamAddress] = (byte) (id % 53);
            }
            arm9 = new MKDSARM9(program, RamAddress, MKDSRegion.US);
            for (int i = 0; i < 53; i++)
                arm9.SetSequenceTableEntry(i, new MKDSARM9.SequenceTableEntry {SequenceId = (byte) i, SoundEffectsBankId = 1});
            foreach (KCLCollisionType type in MKDSConst.KCLCollisionTypes.Take(0x17))
                foreach (KCLCollisionType.KCLEffect variant in type.BasicEffects)
                    arm9.SetSoundEffectArchiveIdFromCollisionType(type.Type, variant.Type, (ushort) variant.Type);
            program = arm9.Write();
            // Collision sound effects 0 to 31 (MKDSARM9's tables, unshifted in US there): road id
            // i plays sequence i * 4 + state, wall id i plays sequence i.
            for (int id = 0; id < 0x20; id++)
            {
                for (int state = 0; state < 4; state++)
                    IOUtil.WriteU32LE(program, 0x02153600 - (int) RamAddress + id * 16 + state * 4, (uint) (id * 4 + state));
                IOUtil.WriteU32LE(program, 0x02153800 - (int) RamAddress + id * 4, (uint) id);
            }
            return program;
        }
    }
}
