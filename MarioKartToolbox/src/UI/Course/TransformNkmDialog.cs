/*
 * Lets the user edit a rotation, offset and scale in a property grid, then applies them to every
 * point list of the course data whose checkbox is ticked. The nested Transformation object is the
 * property grid's selected object, so its values are live user input until Apply is pressed.
 * Positions go through Apply, Euler rotations through Rotate, and area direction vectors through
 * RotateVectorOnY. The course data is changed in place and the dialog closes.
 */
using LibFoundation.Math;
using LibLevelEditor.Utils;
using LibNitroKart.MKDS.NKM;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MarioKartToolbox.UI.Course
{
    public partial class TransformNkmDialog : Form
    {
        private NKMD _mapData;

        /// <summary>
        /// Shared by the property grid, which writes it, and button1_Click, which reads it at the
        /// moment Apply is pressed.
        /// </summary>
        private Transformation _transformation;

        /// <summary>
        /// The numeric value of each member is used directly as the Y angle, so only these four
        /// quarter turns can be picked.
        /// </summary>
        public enum RotationOption
        {
            NoRotation = 0,
            Rotate90 = 90,
            Rotate180 = 180,
            Rotate270 = 270
        }

        public class Transformation
        {
            public RotationOption Rotation { get; set; }

            public Vector3 Offset { get; set; }

            /// <summary>
            /// Rotates first, then adds the offset, then scales component-wise, so the offset is
            /// scaled too: point (1,0,0) with no rotation, Offset (10,0,0) and ScaleFactor (2,2,2)
            /// becomes (11,0,0) and then (22,0,0).
            /// </summary>
            public Vector3 Apply(Vector3 point)
            {
                point = MathUtil.RotatePoint(point, new Vector3(0, (float)Rotation, 0));
                point += Offset;
                point = point * ScaleFactor;

                return point;
            }

            /// <summary>
            /// The 2D point is placed on the X/Z plane with Y set to 0 and follows the same order
            /// as the 3D overload; Offset.Y and ScaleFactor.Y only affect the Y that is dropped on
            /// return.
            /// </summary>
            public Vector2 Apply(Vector2 point)
            {
                Vector3 point3D = new Vector3(point.X, 0, point.Y);

                point3D = MathUtil.RotatePoint(point3D, new Vector3(0, (float)Rotation, 0));
                point3D += Offset;
                point3D = point3D * ScaleFactor;

                return new Vector2(point3D.X, point3D.Z);
            }

            /// <summary>
            /// Defaults to (1,1,1) so an untouched dialog does not scale anything.
            /// </summary>
            public Vector3 ScaleFactor { get; set; } = new Vector3(1, 1, 1);

            /// <summary>
            /// Adds the angle to the Y component of an Euler rotation without wrapping, so 300 plus
            /// Rotate90 gives 390.
            /// </summary>
            public Vector3 Rotate(Vector3 rotation)
            {
                return rotation + new Vector3(0, (float)Rotation, 0);
            }

            /// <summary>
            /// Turns a direction vector by whole quarter turns, using no trigonometry, and never
            /// offsets or scales it.
            /// </summary>
            public Vector3 RotateVectorOnY(Vector3 vector)
            {
                int rotations = 0;
                switch (Rotation)
                {
                    case RotationOption.Rotate90:
                        rotations = 1;
                        break;

                    case RotationOption.Rotate180:
                        rotations = 2;
                        break;

                    case RotationOption.Rotate270:
                        rotations = 3;
                        break;
                }

                // Each pass maps (x,y,z) to (z,y,-x): (1,0,0) becomes (0,0,-1) after one pass and
                // (-1,0,0) after two. NoRotation, or any value outside the enum, gives zero
                // passes.
                for(int i = 0; i < rotations; i++)
                {
                    vector = new Vector3(vector.Z, vector.Y, -vector.X);
                }

                return vector;
            }
        }

        public TransformNkmDialog(NKMD mapData)
        {
            _mapData = mapData;

            _transformation = new Transformation();

            // Must run before the property grid is used, because it creates propertyGrid1.
            InitializeComponent();
            propertyGrid1.SelectedObject = _transformation;
            propertyGrid1.ExpandAllGridItems();


        }

        /// <summary>
        /// Each ticked category is rewritten entry by entry. No copy is kept, so nothing is undone
        /// once the dialog closes.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if(epoiCheckbox.Checked)
            {
                _mapData.EnemyPoint.Entries.ForEach(x =>
                {
                    x.Position = _transformation.Apply(x.Position);
                });
            }

            if (ipoiCheckbox.Checked)
            {
                _mapData.ItemPoint.Entries.ForEach(x =>
                {
                    x.Position = _transformation.Apply(x.Position);
                });
            }

            if (cpoiCheckbox.Checked)
            {
                _mapData.CheckPoint.Entries.ForEach(x =>
                {
                    // Both ends of each checkpoint go through the same transform so the line
                    // between them stays consistent.
                    x.Point1 = _transformation.Apply(x.Point1);
                    x.Point2 = _transformation.Apply(x.Point2);
                });
            }

            if (ktpsCheckbox.Checked)
            {
                _mapData.KartPointStart.Entries.ForEach(x =>
                {
                    x.Position = _transformation.Apply(x.Position);
                    // Points that carry a rotation also get the Y angle added, so they keep facing
                    // the same way relative to the moved course.
                    x.Rotation = _transformation.Rotate(x.Rotation);
                });
            }

            if (ktpjCheckbox.Checked)
            {
                _mapData.KartPointJugem.Entries.ForEach(x =>
                {
                    x.Position = _transformation.Apply(x.Position);
                    x.Rotation = _transformation.Rotate(x.Rotation);
                });
            }

            if (ktp2Checkbox.Checked)
            {
                _mapData.KartPointSecond.Entries.ForEach(x =>
                {
                    x.Position = _transformation.Apply(x.Position);
                    x.Rotation = _transformation.Rotate(x.Rotation);
                });
            }

            if (objiCheckbox.Checked)
            {
                _mapData.ObjectInformation.Entries.ForEach(x =>
                {
                    x.Position = _transformation.Apply(x.Position);
                    x.Rotation = _transformation.Rotate(x.Rotation);
                });
            }

            if (poitCheckbox.Checked)
            {
                _mapData.Point.Entries.ForEach(x =>
                {
                    x.Position = _transformation.Apply(x.Position);
                });
            }

            if (ktpcCheckbox.Checked)
            {
                _mapData.KartPointCannon.Entries.ForEach(x =>
                {
                    x.Position = _transformation.Apply(x.Position);
                    x.Rotation = _transformation.Rotate(x.Rotation);
                });
            }

            if (ktpmCheckbox.Checked)
            {
                _mapData.KartPointMission.Entries.ForEach(x =>
                {
                    x.Position = _transformation.Apply(x.Position);
                    x.Rotation = _transformation.Rotate(x.Rotation);
                });
            }

            if(areaCheckbox.Checked)
            {
                _mapData.Area.Entries.ForEach(x =>
                {
                    x.Position = _transformation.Apply(x.Position);

                    // The extent is only scaled, never rotated or offset, while the direction
                    // vectors below are only rotated.
                    x.LengthVector *= _transformation.ScaleFactor;

                    x.XVector = _transformation.RotateVectorOnY(x.XVector);
                    x.ZVector = _transformation.RotateVectorOnY(x.ZVector);
                });
            }

            if(cameCheckbox.Checked)
            {
                _mapData.Camera.Entries.ForEach(x =>
                {
                    x.Position = _transformation.Apply(x.Position);

                    // Only these three camera types have their viewpoints moved. Other types keep
                    // their viewpoint values unchanged.
                    if (x.Type == LibNitroKart.MKDS.NKM.Came.CameraType.CatchUpLakitu || 
                    x.Type == LibNitroKart.MKDS.NKM.Came.CameraType.DemoCamera || 
                    x.Type == LibNitroKart.MKDS.NKM.Came.CameraType.PathCamera)
                    {
                        x.Viewpoint1 = _transformation.Apply(x.Viewpoint1);
                        x.Viewpoint2 = _transformation.Apply(x.Viewpoint2);
                    }

                    x.Rotation = _transformation.Rotate(x.Rotation);
                });
            }


            Close();
        }
    }
}
