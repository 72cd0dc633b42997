/*
 * Builds small synthetic game files for the tests with the project's own writers: a cartridge
 * image from parts (a header with a game code, a main program and its RAM address, a banner title,
 * then the files through NDS.FromFileSystem), BMG message files and sound archives; Build() makes
 * the whole sample image the tests and a person open, and Main writes it to a file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using LibEndianBinaryIO;
using LibFoundation.FileSystem;
using LibFoundation.Math;
using LibLevelEditor.IO;
using LibNitro.FND;
using LibNitro.G2D;
using LibNitro.Hardware;
using LibNitro.IO;
using LibNitro.Rom;
using LibNitroKart.MKDS;
using LibNitroKart.MKDS.CharacterKart;
using LibNitroKart.MKDS.MissionRun;
using LibNitroKart.MKDS.NKM;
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
            // Each entry's attribute bytes hold its index, so that edits can be seen to keep them.
            for (int i = 0; i < messages.Length; i++)
                bmg.Messages.Add(new BMG.BMGMessage(messages[i]) {Attributes = BitConverter.GetBytes(i)});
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
        /// Words that the sequence jump table branches to, one per course.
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
        /// Course 1's staff ghost time, and its 50cc, 100cc and 150cc rank times, in milliseconds.
        /// </summary>
        public const uint StaffGhostMilliseconds = 83456;
        public static readonly uint[] RankMilliseconds = {100000, 90000, 80000};

        /// <summary>
        /// A US image (AMCE) with the main program's tables, the mission files, the message
        /// archives, and course 1 with its map, mission maps, collision, map and cup pictures, AI
        /// parameters, staff ghost and rank times.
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
            byte[] map = CourseMap().Write();
            AddArchive(files, $"/data/Course/{CourseName(1)}.carc", Missions.Select(m => ($"MissionRun/{m.Name}_tool.nkm", map))
                .Append(("course_map.nkm", map)).Append(("course_collision.kcl", Road(EmptyCollision(), 0).Write()))
                .Append(("course_model.nsbmd", Model)).Append(("course_model_V.nsbmd", Model))
                .Append(("course_model.nsbta", G3d("BTA0", "SRT0", new byte[] {0, 0, 0, 0, 60, 0, 0, 0}))).ToArray());
            AddArchive(files, $"/data/Course/{CourseName(1)}Tex.carc",
                Picture("Map2D/global", "Map2D/global1.NSCR").Concat(Picture("Map2D/local", "Map2D/local2.NSCR")).ToArray());
            // The main program's picture table gives course 1 picture 0, nitro01.
            AddFiles(files, Picture("data/CupPicture/select_cup_nitro01_m_b", "data/CupPicture/select_cup_nitro01_m_picture.NSCR"));
            AddFiles(files, ("data/Ghost/staff_ghost_time.bin", Words(StaffGhostMilliseconds, 0)),
                ("data/Ghost/rank_time.bin", Words(RankMilliseconds.Concat(new uint[3]).ToArray())));
            return BuildNds("AMCE", RamAddress, MainProgram(), Title, files);
        }

        /// <summary>
        /// A 3D file as the renderer stand-in reads it: a block holding one entry in its name
        /// dictionary, then an empty texture block.
        /// </summary>
        private static byte[] G3d(string file, string block, byte[] entry)
        {
            var stream = new MemoryStream();
            var w = new BinaryWriter(stream);
            w.Write(Encoding.ASCII.GetBytes(file));
            w.Write(new byte[10]);
            w.Write((ushort) 2);
            w.Write(0x18);
            w.Write(0x18 + 40 + entry.Length);
            w.Write(Encoding.ASCII.GetBytes(block));
            w.Write(40 + entry.Length);
            // The dictionary: one entry, its table 8 bytes on (unit 4, names 8 bytes on, the entry 40 bytes into the block).
            w.Write(new byte[] {0, 1, 0, 0, 0, 0, 8, 0, 4, 0, 8, 0, 40, 0, 0, 0});
            w.Write(Encoding.ASCII.GetBytes("entry".PadRight(16, '\0')));
            w.Write(entry);
            w.Write(Encoding.ASCII.GetBytes("TEX0"));
            w.Write(8);
            return stream.ToArray();
        }

        /// <summary>
        /// A model with no materials (their dictionary 0x40 bytes into the model) and its textures.
        /// </summary>
        private static byte[] Model => G3d("BMD0", "MDL0", new byte[0x50].Select((b, i) => i == 8 ? (byte) 0x40 : b).ToArray());

        /// <summary>
        /// The kart archives with zeroed kart files of the sizes their classes read, the first
        /// kart's model and an empty tire model folder.
        /// </summary>
        private static void AddKartArchives(FSDirectory files)
        {
            const int offsetRecord = 16 + 4 + 4 * 12 + 13 * 12; // tire name, front size, 4 tires, 13 seats
            AddArchive(files, CharacterKartLocator.KartModelMenuArchive,
                (CharacterKartLocator.KartOffsetDataFile.Name, new KartOffsetData(new byte[37 * offsetRecord]).Write()),
                (CharacterKartLocator.KartMenuParamFile.Name, new byte[37 * 12]),
                (CharacterKartLocator.CharMenuParamFile.Name, new byte[13 * 2]),
                (CharacterKartLocator.KartAppearFile.Name, Encoding.ASCII.GetBytes("NKKT").Concat(new byte[] {2, 3, 0, 1, 0, 1, 1, 0}).ToArray()),
                ("kart/tire/", null), ($"{CharacterKartLocator.GetKartPath(0)}.nsbmd", Model),
                ($"{CharacterKartLocator.GetKartPath(0)}.nsbtx", G3d("BTX0", "TEX0", new byte[0])));
            AddArchive(files, CharacterKartLocator.KartModelMainAArchive,
                (CharacterKartLocator.KartPhysicalParamFile.Name, new byte[37 * 0x98]),
                (CharacterKartLocator.CharPhysicalParamFile.Name, new byte[13 * 8]),
                ("kartAIparam.bin", new byte[5760]));
            AddArchive(files, CharacterKartLocator.KartModelMainBArchive);
        }

        /// <summary>
        /// Packs the named files into a compressed archive at path, making the folders on the way; a
        /// path ending in / with no bytes makes an empty folder.
        /// </summary>
        public static void AddArchive(FSDirectory root, string path, params (string Path, byte[] Data)[] contents)
        {
            var archive = new FSMemoryDirectory("/", null);
            AddFiles(archive, contents);
            AddFiles(root, (path, LZ77.Compress(NARC.FromFileSystem(archive).Write())));
        }

        public static void AddFiles(FSDirectory root, params (string Path, byte[] Data)[] contents)
        {
            foreach (var (filePath, bytes) in contents)
            {
                if (bytes == null) Folder(root, filePath + "-");
                else new FSMemoryFile(filePath.Split('/').Last(), Folder(root, filePath), bytes);
            }
        }

        private static byte[] Words(params uint[] words) => words.SelectMany(BitConverter.GetBytes).ToArray();

        /// <summary>
        /// A 256x192 picture's palette (name.NCLR), characters (name.NCGR: a blank and a filled
        /// tile) and screen, whose first entry shows the filled tile.
        /// </summary>
        private static (string, byte[])[] Picture(string name, string screen)
        {
            byte[] tiles = Enumerable.Repeat((byte) 0x11, 64).ToArray(), entries = new byte[32 * 24 * 2];
            Array.Clear(tiles, 0, 32);
            entries[0] = 1;
            return new[]
            {
                (name + ".NCLR", new NCLR(new ushort[] {0, 0x7FFF}).Write()),
                (name + ".NCGR", new NCGR(tiles, 8, 16, Textures.ImageFormat.Palette16).Write()),
                (screen, new NSCR(entries, 256, 192, NSCR.SCRN.ScreenColorMode.COLORS_16x16, NSCR.SCRN.ScreenType.Text).Write())
            };
        }

        /// <summary>
        /// A course map with no sections (version 37), to which callers add theirs.
        /// </summary>
        public static NKMD EmptyMap() => new NKMD(new byte[] {0x4E, 0x4B, 0x4D, 0x44, 37, 0, 8, 0});

        /// <summary>
        /// A course map with one entry in every section (the EPOI and EPAT ones made from IPOI and
        /// IPAT).
        /// </summary>
        public static NKMD CourseMap()
        {
            NKMD map = EmptyMap();
            var position = new Vector3(-1200.5f, 30, 4000.25f);
            map.ObjectInformation = new Obji();
            map.ObjectInformation.Entries.Add(new Obji.ObjiEntry {Position = position, ObjectID = 0x65, Args = new ushort[] {1, 2, 3, 4, 5, 6, 7, 8}});
            map.Path = new global::LibNitroKart.MKDS.NKM.Path();
            map.Path.Entries.Add(new global::LibNitroKart.MKDS.NKM.Path.PathEntry {Loop = true, NrPoit = 1});
            map.Point = new Poit();
            map.Point.Entries.Add(new Poit.PoitEntry {Position = position, Duration = 5});
            map.Stage = new Stag {NrLaps = 3, FogEnabled = true, FogColor = System.Drawing.Color.FromArgb(255, 0, 8)};
            map.KartPointStart = new Ktps();
            map.KartPointStart.Entries.Add(new Ktps.KtpsEntry {Position = position, Rotation = new Vector3(0, 90, 0)});
            map.KartPointJugem = new Ktpj();
            map.KartPointJugem.Entries.Add(new Ktpj.KtpjEntry {Position = position, EnemyPointID = 1, Index = 2});
            map.KartPointSecond = new Ktp2();
            map.KartPointSecond.Entries.Add(new Ktp2.Ktp2Entry {Index = 1});
            map.KartPointCannon = new Ktpc();
            map.KartPointCannon.Entries.Add(new Ktpc.KtpcEntry {Index = 2});
            map.KartPointMission = new Ktpm();
            map.KartPointMission.Entries.Add(new Ktpm.KtpmEntry {Index = 3});
            map.CheckPoint = new Cpoi();
            map.CheckPoint.Entries.Add(new Cpoi.CpoiEntry {Point1 = new Vector2(1, 2), Point2 = new Vector2(3, 4), KeyPointID = 0});
            map.CheckPointPath = new Cpat();
            map.CheckPointPath.Entries.Add(new Cpat.CpatEntry {Length = 1, GoesTo = new sbyte[] {0, -1, -1}});
            map.ItemPoint = new Ipoi();
            map.ItemPoint.Entries.Add(new Ipoi.IpoiEntry {Position = position, PointSize = 2.5f});
            map.ItemPath = new Ipat();
            map.ItemPath.Entries.Add(new IpatEpatEntry {Length = 1, GoesTo = new byte[] {0, 255, 255}});
            map.EnemyPoint = map.ItemPoint.ToEpoi();
            map.EnemyPath = map.ItemPath.ToEpat();
            map.MiniGameEnemyPoint = new Mepo();
            map.MiniGameEnemyPoint.Entries.Add(new Mepo.MepoEntry {Position = position});
            map.MiniGameEnemyPath = new Mepa();
            map.MiniGameEnemyPath.Entries.Add(new Mepa.MepaEntry {Length = 1});
            map.Area = new Area();
            map.Area.Entries.Add(new Area.AreaEntry {Position = position, Shape = AreaShapeType.Cylinder});
            map.Camera = new Came();
            map.Camera.Entries.Add(new Came.CameEntry {Position = position, FieldOfViewBeginSine = 0.5f, Type = Came.CameraType.DemoCamera,
                FirstIntroCamera = Came.CameIntroCamera.FirtCamera, Duration = 30});
            return map;
        }

        /// <summary>
        /// A collision file with no planes: every block starts right after the header; thickness
        /// 30, sphere radius 25.
        /// </summary>
        public static KCL EmptyCollision()
        {
            var stream = new MemoryStream();
            var ew = new EndianBinaryWriterEx(stream);
            ew.Write(new uint[] {0x3C, 0x3C, 0x2C, 0x3C}, 0, 4);
            ew.WriteFx32(30);
            stream.Position = 0x38;
            ew.WriteFx32(25);
            return new KCL(stream.ToArray());
        }

        /// <summary>
        /// Replaces the collision, as the collision dialog does, with a road at the height, made
        /// from an OBJ model: X from -x to x, Z from z0 to z1 (1000 units square by default).
        /// </summary>
        public static KCL Road(KCL kcl, float height, float x = 500, float z0 = -500, float z1 = 500)
        {
            kcl.FromOBJ(new OBJ(Encoding.ASCII.GetBytes(FormattableString.Invariant(
                    $"v {-x} {height} {z0}\nv {-x} {height} {z1}\nv {x} {height} {z1}\nv {x} {height} {z0}\nusemtl road\nf 1 2 3 4\n"))),
                new Dictionary<string, KCLBinding> {["road"] = new KCLBinding {MaterialName = "road", Collide = true}});
            return kcl;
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
            arm9.SetGlobalMapCoords(1, new MKDSARM9.SubMapCoords {MinX = -500, MinY = -500, MaxX = 500, MaxY = 500});
            arm9.SetLocalMapCoords(1, new MKDSARM9.SubMapCoords {MinX = -250, MinY = -250, MaxX = 250, MaxY = 250});
            program = arm9.Write();
            for (int id = 0; id < MKDSARM9.MKDS_NR_COURSES; id++)
            {
                // Each jump-table word is an ARM branch to a word whose low byte holds the course's
                // sequence index (a branch reaches whole words only).
                uint entry = 0x0202554C + (uint) id * 4, target = SequenceIndexBytes + (uint) id * 4;
                IOUtil.WriteU32LE(program, (int) (entry - RamAddress), 0xEA000000 | ((target - entry - 8) >> 2));
                program[target - RamAddress] = (byte) (id % 53);
            }
            // The course picture table's first word (EU and US alike) names course 1.
            IOUtil.WriteU32LE(program, 0x0215CF8C - (int) RamAddress, 1);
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
