/*
 * Course map (NKM) reading and writing, and relinking routes.
 */
using System;
using LibFoundation.Math;
using LibNitroKart.MKDS.NKM;
using Newtonsoft.Json;
using Xunit;

namespace Tests.LibNitroKart
{
    public class NkmTests
    {
        [Fact]
        public void MapWithEverySectionWritesBackByteForByte()
        {
            NKMD map = SampleImage.CourseMap();

            byte[] data = map.Write();
            // Byte 6 is where the sections begin: an 8-byte header plus a 4-byte offset for each
            // of 19 sections, 84 bytes.
            Assert.Equal(8 + 19 * 4, data[6]);
            // An odd fx32 past 4096 units, which a float cannot hold: the first object's X.
            BitConverter.GetBytes(0x01000001).CopyTo(data, data[6] + 8);

            NKMD read = new NKMD(data);
            // The file comes back byte for byte even with the patched X, which a round trip
            // through a float alone could not give.
            Assert.Equal(data, read.Write());
            Assert.Equal(2.5f, read.EnemyPoint[0].PointSize);
            Assert.Contains("MiniGameEnemyPath", JsonConvert.SerializeObject(read, Formatting.Indented));

            read.ObjectInformation[0].Position = new Vector3(1, 2, 3);
            // An edited position survives a write and a fresh parse.
            Assert.Equal(new Vector3(1, 2, 3), new NKMD(read.Write()).ObjectInformation[0].Position);
        }

        [Fact]
        public void MapWithoutSomeSectionsWritesBackWithoutThem()
        {
            NKMD map = SampleImage.EmptyMap();
            map.Path = new Path();
            map.Camera = new Came();
            map.Camera.Entries.Add(new Came.CameEntry {Type = Came.CameraType.PathCamera, NextCamera = 0});

            byte[] data = map.Write();
            NKMD read = new NKMD(data);

            // Sections that were never set read back as null. The Path, set to an empty section,
            // reads back as empty rather than null.
            Assert.Null(read.Stage);
            Assert.Null(read.ObjectInformation);
            Assert.Empty(read.Path.Entries);
            // The camera was set as PathCamera and is compared with Pathcam, so the two enum
            // members share a value.
            Assert.Equal(Came.CameraType.Pathcam, read.Camera[0].Type);
            Assert.Equal(data, read.Write());
        }

        [Fact]
        public void SplitRouteLinksItsSuccessorsBackToTheSecondHalf()
        {
            var first = new ConnectedRoute<Ipoi.IpoiEntry>();
            var next = new ConnectedRoute<Ipoi.IpoiEntry>();
            first.Points.AddRange(new[] {new Ipoi.IpoiEntry(), new Ipoi.IpoiEntry()});
            first.AddNext(next);
            next.AddPrev(first);

            // Split(1) makes a new route from point 1 on. first keeps point 0 and now leads to the
            // new route, which takes over first's old link to next in both directions.
            var second = first.Split(1);

            Assert.Same(second, first.Next[0]);
            Assert.Same(next, second.Next[0]);
            Assert.Same(second, next.Prev[0]);
        }
    }
}
