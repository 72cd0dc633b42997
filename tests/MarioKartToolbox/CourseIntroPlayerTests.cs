/*
 * The course intro player steps along the map's camera links, back to a camera that leads to
 * camera 0 too.
 */
using LibNitroKart.MKDS.NKM;
using MarioKartToolbox.MarioKart.MKDS;
using MarioKartToolbox.UI.InteractiveRenderControl.RenderEntities;
using MarioKartToolbox.UI.InteractiveRenderControl.RenderGroups;
using Xunit;

namespace Tests.Toolbox
{
    public class CourseIntroPlayerTests
    {
        [Fact]
        public void StepsBackFromCameraZero()
        {
            var map = new NKMD(new byte[] {0x4E, 0x4B, 0x4D, 0x44, 37, 0, 8, 0}) {Camera = new Came()};
            map.Camera.Entries.Add(new Came.CameEntry {Type = Came.CameraType.DemoCamera, Duration = 10});
            map.Camera.Entries.Add(new Came.CameEntry {Type = Came.CameraType.DemoCamera, Duration = 10, NextCamera = 0,
                FirstIntroCamera = Came.CameIntroCamera.FirtCamera});
            // The player resets the animations of the entity's first two groups (the course models).
            var entity = new CourseIntroRenderEntity3D();
            entity.AddRenderGroup(new KCLRenderGroup3D(null));
            entity.AddRenderGroup(new KCLRenderGroup3D(null));

            using (var player = MKDSCourseIntroPlayer.FromNkm(map, null, entity))
            {
                Assert.True(player.GotoNextCamera());
                Assert.True(player.GotoPreviousCamera());
                Assert.False(player.GotoPreviousCamera());
                Assert.True(player.GotoNextCamera());
            }
        }
    }
}
