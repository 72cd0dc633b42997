/*
 * Opens the generated sample image as a game image and checks its names, region, messages and
 * mission data. It does this both straight from the image and from a project folder that is
 * exported from it and then rebuilt. Each test gets its own temp directory holding a fresh
 * sample.nds, and Dispose removes the directory with everything in it. AssertNames runs the same
 * checks on the file-backed image and on both kinds of project folder through their common MKDS
 * type. Two further facts check that an unknown game code is refused and how address shifts move
 * US addresses.
 */
using System;
using System.IO;
using System.Linq;
using LibFoundation.FileSystem;
using LibNitro.FND;
using LibNitro.IO;
using LibNitro.Rom;
using LibNitroKart.MKDS;
using LibNitroKart.MKDS.MissionRun;
using LibNitroKart.MKDS.Rom;
using Xunit;

namespace Tests.LibNitroKart
{
    public class RomTests : IDisposable
    {
        /// <summary>
        /// A random directory for each test instance; Dispose deletes it together with the exported
        /// project inside.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string _imagePath;

        public RomTests()
        {
            Directory.CreateDirectory(_dir);
            _imagePath = Path.Combine(_dir, "sample.nds");
            File.WriteAllBytes(_imagePath, SampleImage.Build());
        }

        public void Dispose() => Directory.Delete(_dir, true);

        /// <summary>
        /// Checks the game name, the course's internal name found through the ARM9 name table, and
        /// its English message. It also checks the mission list and the mission table, both read
        /// from inside the compressed archives.
        /// </summary>
        private static void AssertNames(MKDS rom)
        {
            Assert.Equal("SAMPLE KART", rom.GameName.Split('\n')[0]);
            Assert.Equal("sample_course", rom.ARM9.GetNTString(rom.ARM9.GetCourseNameEntry(1).NameAddress));
            MKDSMessageFiles.Init(rom, MKDSLanguage.English);
            Assert.Equal(SampleImage.CourseDisplayName(76), MKDSMessageFiles.GetCourseMessageById(1));

            var missions = new MissionRunList(~rom.GetArchiveContents("/data/Scene/Menu.carc")["mission.mr"]);
            var table = new MissionTable(~rom.GetArchiveContents("/data/Main2D.carc")["missionTable.mtbl"]);
            Assert.Equal(new[] {"mr01", "mr02"}, missions.Entries.Select(m => m.Name));
            table.GetMissionLevel(missions.Entries[1].MissionId, out int world, out int field);
            // The second mission's id maps to world 0, field 8 in the mission table.
            Assert.Equal((0, 8), (world, field));
            Assert.Equal(MissionTask.BossFight, missions.Entries[1].Task);
        }

        [Fact]
        public void ImageOpensWithItsRegionNamesAndMissions()
        {
            var rom = new MKDSRomFile(_imagePath);
            Assert.Equal(MKDSRegion.US, rom.ARM9.Region);
            AssertNames(rom);

            // An Italian message archive that cannot be read leaves Italian unloaded, and the
            // default language falls back to English.
            new FSMemoryFile("Main2D_it.carc", (FSDirectory) rom.FSRoot["/data"], new byte[16]);
            // Italian is requested after an unreadable 16-byte Main2D_it.carc has been added.
            MKDSMessageFiles.Init(rom, MKDSLanguage.Italian);
            Assert.Equal(SampleImage.CourseDisplayName(76), MKDSMessageFiles.GetCourseMessageById(1));
            // MKDSMessageFiles is used through static calls, so English is set back for whatever
            // runs after this test.
            MKDSMessageFiles.Init(rom, MKDSLanguage.English);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ExportedProjectOpensAndBuildsTheSameImage(bool unpackArchives)
        {
            var rom = new MKDSRomFile(_imagePath);
            string projectDir = Path.Combine(_dir, "project");
            // Exports the image into a project folder with the archives either kept packed or
            // unpacked, and the matching folder class opens it.
            NDSProjectFile.Create("sample", rom.Rom, projectDir, unpackArchives);

            string projectPath = Path.Combine(projectDir, "sample.nkproj");
            MKDSRomFolder project = unpackArchives ? new MKDSRomArcFolder(projectPath) : new MKDSRomFolder(projectPath);
            AssertNames(project);

            var built = new MemoryStream();
            project.Build(built);
            var image = new NDS(built.ToArray()).ToFileSystem();
            var original = rom.Rom.ToFileSystem();
            // Unpacks one archive file through LZ77 and NARC and returns the bytes of its first
            // file. This way archive contents are compared rather than their packed bytes.
            byte[] FirstFile(FSDirectory root, string path) => ~new NARC(LZ77.Decompress(~root[path])).ToFileSystem().EnumerateFiles().First();
            foreach (string path in new[] {"/data/Main2D.carc", "/data/Scene/Menu.carc", "/data/Main2D_us.carc"})
                Assert.Equal(FirstFile(original, path), FirstFile(image, path));
            // The rebuilt image's main program equals the original's byte for byte.
            Assert.Equal(rom.Rom.MainRom, new NDS(built.ToArray()).MainRom);
        }

        [Fact]
        public void UnknownGameCodeIsRefused()
        {
            byte[] image = File.ReadAllBytes(_imagePath);
            // Overwrites the 4-byte game code at header offset 0x0C.
            System.Text.Encoding.ASCII.GetBytes("XXXX").CopyTo(image, 0x0C);
            File.WriteAllBytes(_imagePath, image);
            var error = Assert.Throws<Exception>(() => new MKDSRomFile(_imagePath));
            Assert.Equal("Unknown Game Code! (XXXX)", error.Message);
        }

        [Fact]
        public void UsAddressesShiftAfterTheMovedModules()
        {
            var transformer = new AddressTransformer();
            transformer.AddShift(0x02167F00, -8);
            transformer.AddShift(0x02169780, -32);
            transformer.AddInvalidRegion(0x02169768, 24);
            // 0x02154228 is below both shift starts and stays put. 0x021685A4 is past 0x02167F00
            // only and moves by 8 to 0x0216859C. 0x0216B288 is past both starts and moves by 32 to
            // 0x0216B268, not by 40, so the later shift replaces the earlier one instead of adding
            // to it.
            Assert.Equal(0x02154228, transformer.TransformAddress(0x02154228));
            Assert.Equal(0x0216859C, transformer.TransformAddress(0x021685A4));
            Assert.Equal(0x0216B268, transformer.TransformAddress(0x0216B288));
            // 0x02169770 lies in the 24-byte invalid region from 0x02169768 to 0x02169780, so it
            // has no target.
            Assert.Throws<ArgumentOutOfRangeException>(() => transformer.TransformAddress(0x02169770));
        }
    }
}
