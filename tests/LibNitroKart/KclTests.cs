/*
 * Course collision (KCL) made from an OBJ model: ray casts, ground height, the file round trip
 * and the collision value carried in material names.
 */
using System.Collections.Generic;
using System.Text;
using LibFoundation.Math;
using LibLevelEditor.IO;
using LibNitroKart.MKDS;
using Xunit;

namespace Tests.LibNitroKart
{
    public class KclTests
    {
        [Fact]
        public void CollisionFromObjAnswersRaysAndGroundHeight()
        {
            // A square road at height 10, split into two triangles, under a triangle at height 50
            // whose material does not collide.
            var obj = new OBJ(Encoding.ASCII.GetBytes(
                "v 0 10 0\nv 0 10 100\nv 100 10 100\nv 100 10 0\nv 0 50 0\nv 0 50 100\nv 100 50 100\n" +
                "usemtl road\nf 1 2 3 4\nusemtl ceiling\nf 5 6 7\n"));
            // Road faces collide with the value 0x0321. The ceiling is bound but marked not to
            // collide, so it adds no planes.
            var bindings = new Dictionary<string, KCLBinding>
            {
                ["road"] = new KCLBinding {MaterialName = "road", Collide = true, Value = KCLBinding.KCLValue.FromUInt16(0x0321)},
                ["ceiling"] = new KCLBinding {MaterialName = "ceiling", Collide = false}
            };
            KCL kcl = SampleImage.EmptyCollision();
            kcl.FromOBJ(obj, bindings);
            // The collision is written and parsed again, so the checks below run on the read file,
            // and a second Write has to match byte for byte.
            byte[] data = kcl.Write();
            kcl = new KCL(data);

            Assert.Equal(data, kcl.Write());
            // The quad 1 2 3 4 becomes two triangles, and the ceiling contributes none.
            Assert.Equal(2, kcl.Planes.Length);
            // The downward ray at x 20, z 70 passes through the ceiling triangle (where x is below
            // z) at height 50, but only the road at 10 is hit.
            Assert.True(kcl.FindIntersection(new Vector3(20, 100, 70), new Vector3(0, -1, 0), out Vector3 hit, out KCL.KCLPlane plane, false));
            Assert.Equal(10, hit.Y, 2);
            Assert.Equal(0x0321, plane.CollisionType);
            Assert.Equal(10, kcl.GetYForPoint(new Vector3(80, 60, 10)), 2);
            // x 150 lies outside the 0 to 100 square, so there is no ground below and the result
            // is NaN.
            Assert.True(float.IsNaN(kcl.GetYForPoint(new Vector3(150, 60, 50))));
        }

        [Fact]
        public void ExportedMaterialNamesGiveTheCollisionValueBack()
        {
            var obj = new OBJ(Encoding.ASCII.GetBytes("v 0 0 0\nv 0 0 1\nv 1 0 0\nusemtl a\nf 1 2 3\n"));
            KCL kcl = SampleImage.EmptyCollision();
            kcl.FromOBJ(obj, new Dictionary<string, KCLBinding> {["a"] = new KCLBinding {Collide = true, Value = KCLBinding.KCLValue.FromUInt16(0x1F2E)}});

            // After exporting and reparsing the OBJ, the collision value is carried only by the
            // face's material name.
            string material = new OBJ(kcl.ToOBJ().Write()).Faces[0].Material;

            Assert.Equal(0x1F2E, KCLBinding.KCLValue.FromName(material, false).Raw);
            // With true, the digits 2E1F give 0x1F2E, the two bytes swapped.
            Assert.Equal(0x1F2E, KCLBinding.KCLValue.FromName("wall_2E1F", true).Raw);
        }
    }
}
