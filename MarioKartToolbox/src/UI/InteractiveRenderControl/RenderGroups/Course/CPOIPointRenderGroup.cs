/*
 * Draws the two endpoints of each checkpoint as GL points in the 2D top view and maps picks back
 * to them so they can be selected and dragged. Each entry gives two pickable items: sub-index 0
 * for Point1 and 1 for Point2, with the entry's list position as the object index. Point colours
 * depend on whether the entry has a key point. Stored points are 2D; they map to the world X and Z
 * axes, with world Y read as zero and ignored on write.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LibFoundation.Math;
using LibNitro;
using LibNitro.G3D;
using LibLevelEditor.UI.InteractiveRenderControl;
using LibLevelEditor.UI.InteractiveRenderControl.RenderGroups;
using LibLevelEditor.Utils;
using LibNitroKart.MKDS.NKM;
using Tao.OpenGl;

namespace MarioKartToolbox.UI.InteractiveRenderControl.RenderGroups.Course
{
    public class CPOIPointRenderGroup : RenderGroup
    {
        private readonly Cpoi _checkpoints;

        /// <summary>
        /// Colours for Point1 and Point2 of ordinary checkpoints.
        /// </summary>
        private readonly Color _point1Color, _point2Color;
        /// <summary>
        /// Colours for Point1 and Point2 of checkpoints whose KeyPointID is not -1.
        /// </summary>
        private readonly Color _keypoint1Color, _keypoint2Color;

        public CPOIPointRenderGroup(Cpoi checkpoints, Color point1Color, Color point2Color, Color keypoint1Color, Color keypoint2Color)
        {
            _checkpoints = checkpoints;

            _point1Color = point1Color;
            _point2Color = point2Color;
            _keypoint1Color = keypoint1Color;
            _keypoint2Color = keypoint2Color;
        }

        public override void Render(RenderContext context, List<SelectedObject> selection, SelectedObject mouseOverSelection, int pickingGroupId)
        {
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);
            // Points are one pixel larger when picking than when drawn normally.
            Gl.glPointSize(pickingGroupId != -1 ? 6 : 5);

            Gl.glBegin(Gl.GL_POINTS);

            // Running entry index, used in the picking colour so it matches the index GetObject
            // receives.
            int i = 0;
            foreach (Cpoi.CpoiEntry check in _checkpoints.Entries)
            {
                // j is 0 for Point1 and 1 for Point2; in picking mode the colour encodes group, j
                // and entry index instead of the configured colours.
                for (int j = 0; j < 2; j++)
                {
                    // Color
                    Color color = (pickingGroupId != -1) 
                        ? PickingUtil.ToColor(pickingGroupId, j, i)
                        : ((check.KeyPointID != -1) 
                            ? ((j==0) ? _keypoint1Color : _keypoint2Color)
                            : ((j == 0) ? _point1Color : _point2Color));

                    Gl.glColor4f(color.R / 255f, color.G / 255f, color.B / 255f, 1f);

                    Gl.glVertex2f((j == 0) ? check.Point1.X : check.Point2.X, (j == 0)? check.Point1.Y : check.Point2.Y);
                    
                    // Point size cannot change inside glBegin/glEnd, so the batch is closed, a 2
                    // px white dot is drawn over the point and the batch is reopened at size 5;
                    // the next vertex always sets its own colour first.
                    if (pickingGroupId == -1 && selection.Contains(new SelectedObject(check, j)))
                    {
                        Gl.glEnd();
                        Gl.glPointSize(2);
                        Gl.glBegin(Gl.GL_POINTS);
                        Gl.glColor3f(1, 1, 1);
                        Gl.glVertex2f((j == 0) ? check.Point1.X : check.Point2.X, (j == 0) ? check.Point1.Y : check.Point2.Y);
                        Gl.glEnd();
                        Gl.glPointSize(5);
                        Gl.glBegin(Gl.GL_POINTS);
                    }

                    // Hover uses the same overlay in 60% white; a point both selected and hovered
                    // gets both dots.
                    if (pickingGroupId == -1 && mouseOverSelection == new SelectedObject(check, j))
                    {
                        Gl.glEnd();
                        Gl.glPointSize(2);
                        Gl.glBegin(Gl.GL_POINTS);
                        Gl.glColor4f(1f, 1f, 1f, 0.6f);
                        Gl.glVertex2f((j == 0) ? check.Point1.X : check.Point2.X, (j == 0) ? check.Point1.Y : check.Point2.Y);
                        Gl.glEnd();
                        Gl.glPointSize(5);
                        Gl.glBegin(Gl.GL_POINTS);
                    }
                }


                i++;
            }

            Gl.glEnd();
        }

        public override object GetObject(int index)
        {
            // An index at or past the entry count returns null.
            if (_checkpoints.Entries.Count <= index)
                return null;
            return _checkpoints[index];
        }

        public override bool GetObjectPosition(SelectedObject obj, out Vector3 position)
        {
            // Fails with a zero position when the object is not an entry of this list.
            if (!_checkpoints.Entries.Contains(obj.Object))
            {
                position = new Vector3();
                return false;
            }

            // SubIndex 1 reads Point2 and any other value reads Point1; for example a Point2 of
            // (10, -4) yields (10, 0, -4).
            position = (obj.SubIndex == 1)
                ? (((Cpoi.CpoiEntry)obj.Object).Point2.X, 0, ((Cpoi.CpoiEntry) obj.Object).Point2.Y)
                : (((Cpoi.CpoiEntry) obj.Object).Point1.X, 0, ((Cpoi.CpoiEntry) obj.Object).Point1.Y);

            return true;
        }

        public override bool SetObjectPosition(SelectedObject obj, Vector3 position)
        {
            if (!_checkpoints.Entries.Contains(obj.Object))
                return false;

            // Only X and Z of the new position are stored; its Y is discarded.
            if (obj.SubIndex == 1)
            {
                ((Cpoi.CpoiEntry) obj.Object).Point2 = (position.X, position.Z);
            }
            else
            {
                ((Cpoi.CpoiEntry)obj.Object).Point1 = (position.X, position.Z);
            }


            return true;
        }
    }
}
