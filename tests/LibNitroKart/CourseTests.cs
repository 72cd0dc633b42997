/*
 * A course of the sample image opened, edited and saved, as the course editor and the course
 * settings screen do it.
 */
using System;
using System.IO;
using LibFoundation.Math;
using LibNitroKart.MKDS;
using LibNitroKart.MKDS.Course;
using LibNitroKart.MKDS.NKM;
using LibNitroKart.MKDS.Rom;
using Xunit;

namespace Tests.LibNitroKart
{
    public class CourseTests : IDisposable
    {
        /// <summary>
        /// Each test gets a fresh temp file, since xUnit makes a new instance of the class for
        /// every test; Dispose removes it.
        /// </summary>
        private readonly string _path = System.IO.Path.GetTempFileName();

        public CourseTests() => File.WriteAllBytes(_path, SampleImage.Build());

        public void Dispose() => File.Delete(_path);

        /// <summary>
        /// Reads the image from disk on every call, so a second Open sees only what Save wrote.
        /// </summary>
        private MKDSRomCourse Open()
        {
            var rom = new MKDSRomFile(_path);
            MKDSMessageFiles.Init(rom, MKDSLanguage.English);
            return new MKDSRomCourse(rom, 1);
        }

        [Fact]
        public void EditedCourseSavesAndReopensWithTheEdits()
        {
            MKDSRomCourse course = Open();
            Assert.Equal(TimeSpan.FromMilliseconds(SampleImage.StaffGhostMilliseconds), course.StaffGhostTime);
            Assert.Equal(TimeSpan.FromMilliseconds(SampleImage.RankMilliseconds[2]), course.RankTimes[2]);
            Assert.Equal(500, course.ARM9Data.GlobalMapCoords.MaxX);
            Assert.NotNull(course.AIParameters);
            Assert.NotNull(course.CoursePictureScreen);

            // The edits touch the course map, the collision, the rank times and one mission map,
            // and the single Save below writes them all.
            course.MapData.ObjectInformation[0].Position = new Vector3(10, 20, 30);
            course.MapData.KartPointJugem.Entries.Add(new Ktpj.KtpjEntry {Position = new Vector3(1, 2, 3), Index = 7});
            SampleImage.Road(course.Collision, 40);
            course.RankTimes[2] = new TimeSpan(0, 0, 1, 2, 340);
            course.MissionRunMapData["mr02_tool.nkm"].Stage.NrLaps = 5;
            course.Save();

            course = Open();
            Assert.Equal(new Vector3(10, 20, 30), course.MapData.ObjectInformation[0].Position);
            // The new respawn point is the second entry, after the sample's one.
            Assert.Equal(7, course.MapData.KartPointJugem[1].Index);
            Assert.Equal(40, course.Collision.GetYForPoint(new Vector3(0, 100, 0)), 2);
            Assert.Equal(new TimeSpan(0, 0, 1, 2, 340), course.RankTimes[2]);
            // Rank time 0 was not edited and keeps its sample value.
            Assert.Equal(TimeSpan.FromMilliseconds(SampleImage.RankMilliseconds[0]), course.RankTimes[0]);
            Assert.Equal(5, course.MissionRunMapData["mr02_tool.nkm"].Stage.NrLaps);
            // mr01 was not edited, so its lap count is still the sample's 3.
            Assert.Equal(3, course.MissionRunMapData["mr01_tool.nkm"].Stage.NrLaps);
        }
    }
}
