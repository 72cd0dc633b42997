/*
 * CAME: the cameras of the course intro, the replays and the mission starts.
 */
using LibEndianBinaryIO;
using LibFoundation.Math;
using LibLevelEditor.Data;

namespace LibNitroKart.MKDS.NKM
{
    public class Came : NkmSection<Came.CameEntry>
    {
        /// <summary>
        /// The camera kinds whose viewpoints are world positions. The numbers are not in the code
        /// and were not checked against a game image; other numbers read and write unchanged.
        /// </summary>
        public enum CameraType : short
        {
            /// <summary>
            /// Moves along its PATH route (LinkedRoute).
            /// </summary>
            PathCamera = 2,
            /// <summary>
            /// Stays at Position.
            /// </summary>
            DemoCamera = 4,
            CatchUpLakitu = 5,
            Pathcam = PathCamera,
            Democam = DemoCamera
        }

        public enum CameIntroCamera : byte
        {
            None = 0,
            /// <summary>
            /// The camera the course intro starts with.
            /// </summary>
            FirtCamera = 1
        }

        /// <summary>
        /// 0x4C bytes: fx32 position, rotation, viewpoint 1 and viewpoint 2; then for the start
        /// and the end of the shot an s16 field-of-view angle with its fx16 sine and cosine; s16
        /// field-of-view speed, s16 type, s16 route, s16 route speed, s16 viewpoint speed (the
        /// speeds are in 1/4096 steps a frame), s16 duration in frames, s16 next camera (-1 for
        /// none), u8 intro camera, u8 unknown.
        /// </summary>
        public class CameEntry : NkmEntry, IPoint
        {
            public Vector3 Position { get; set; }
            public Vector3 Rotation { get; set; }
            public Vector3 Viewpoint1 { get; set; }
            public Vector3 Viewpoint2 { get; set; }
            public short FieldOfViewBegin { get; set; }
            public float FieldOfViewBeginSine { get; set; }
            public float FieldOfViewBeginCosine { get; set; }
            public short FieldOfViewEnd { get; set; }
            public float FieldOfViewEndSine { get; set; }
            public float FieldOfViewEndCosine { get; set; }
            public short FovSpeed { get; set; }
            public CameraType Type { get; set; }
            public short LinkedRoute { get; set; } = -1;
            public short RouteSpeed { get; set; }
            public short PointSpeed { get; set; }
            public short Duration { get; set; }
            public short NextCamera { get; set; } = -1;
            public CameIntroCamera FirstIntroCamera { get; set; }
            public byte Unknown { get; set; }

            protected override void Read(EndianBinaryReaderEx er)
            {
                Position = er.ReadVecFx32();
                Rotation = er.ReadVecFx32();
                Viewpoint1 = er.ReadVecFx32();
                Viewpoint2 = er.ReadVecFx32();
                FieldOfViewBegin = er.ReadInt16();
                FieldOfViewBeginSine = er.ReadFx16();
                FieldOfViewBeginCosine = er.ReadFx16();
                FieldOfViewEnd = er.ReadInt16();
                FieldOfViewEndSine = er.ReadFx16();
                FieldOfViewEndCosine = er.ReadFx16();
                FovSpeed = er.ReadInt16();
                Type = (CameraType) er.ReadInt16();
                LinkedRoute = er.ReadInt16();
                RouteSpeed = er.ReadInt16();
                PointSpeed = er.ReadInt16();
                Duration = er.ReadInt16();
                NextCamera = er.ReadInt16();
                FirstIntroCamera = (CameIntroCamera) er.ReadByte();
                Unknown = er.ReadByte();
            }

            protected override void Write(EndianBinaryWriterEx ew)
            {
                ew.WriteVecFx32(Position);
                ew.WriteVecFx32(Rotation);
                ew.WriteVecFx32(Viewpoint1);
                ew.WriteVecFx32(Viewpoint2);
                ew.Write(FieldOfViewBegin);
                ew.WriteFx16(FieldOfViewBeginSine);
                ew.WriteFx16(FieldOfViewBeginCosine);
                ew.Write(FieldOfViewEnd);
                ew.WriteFx16(FieldOfViewEndSine);
                ew.WriteFx16(FieldOfViewEndCosine);
                ew.Write(FovSpeed);
                ew.Write((short) Type);
                ew.Write(LinkedRoute);
                ew.Write(RouteSpeed);
                ew.Write(PointSpeed);
                ew.Write(Duration);
                ew.Write(NextCamera);
                ew.Write((byte) FirstIntroCamera);
                ew.Write(Unknown);
            }
        }
    }
}
