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
        private static NKMD EmptyMap() => new NKMD(new byte[] {0x4E, 0x4B, 0x4D, 0x44, 37, 0, 8, 0});

        [Fact]
        public void MapWithEverySectionWritesBackByteForByte()
        {
            NKMD map = EmptyMap();
            var position = new Vector3(-1200.5f, 30, 4000.25f);
            map.ObjectInformation = new Obji();
            map.ObjectInformation.Entries.Add(new Obji.ObjiEntry {Position = position, ObjectID = 0x65, Args = new ushort[] {1, 2, 3, 4, 5, 6, 7, 8}});
            map.Path = new Path();
            map.Path.Entries.Add(new Path.PathEntry {Loop = true, NrPoit = 1});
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
            map.Camera.Entries.Add(new Came.CameEntry {Position = position, FieldOfViewBeginSine = 0.5f, Type = Came.CameraType.DemoCamera});

            byte[] data = map.Write();
            Assert.Equal(8 + 19 * 4, data[6]);
            // An odd fx32 past 4096 units, which a float cannot hold: the first object's X.
            BitConverter.GetBytes(0x01000001).CopyTo(data, data[6] + 8);

            NKMD read = new NKMD(data);
            Assert.Equal(data, read.Write());
            Assert.Equal(2.5f, read.EnemyPoint[0].PointSize);
            Assert.Contains("MiniGameEnemyPath", JsonConvert.SerializeObject(read, Formatting.Indented));

            read.ObjectInformation[0].Position = new Vector3(1, 2, 3);
            Assert.Equal(new Vector3(1, 2, 3), new NKMD(read.Write()).ObjectInformation[0].Position);
        }

        [Fact]
        public void MapWithoutSomeSectionsWritesBackWithoutThem()
        {
            NKMD map = EmptyMap();
            map.Path = new Path();
            map.Camera = new Came();
            map.Camera.Entries.Add(new Came.CameEntry {Type = Came.CameraType.PathCamera, NextCamera = 0});

            byte[] data = map.Write();
            NKMD read = new NKMD(data);

            Assert.Null(read.Stage);
            Assert.Null(read.ObjectInformation);
            Assert.Empty(read.Path.Entries);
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

            var second = first.Split(1);

            Assert.Same(second, first.Next[0]);
            Assert.Same(next, second.Next[0]);
            Assert.Same(second, next.Prev[0]);
        }
    }
}
