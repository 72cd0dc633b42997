/*
 * Draws checkpoint data in the 2D view for display only. Each checkpoint entry becomes a segment
 * between its two points, with an arrow at its middle. Each checkpoint path is drawn as two rails
 * joining the matching ends of consecutive checkpoints, plus rails into the first checkpoint of
 * every path it links to. The four colors given at construction are chosen per entry by whether it
 * has a key point. The picking pass draws nothing, so checkpoints cannot be picked through this
 * group.
 */
using System.Collections.Generic;
using System.Drawing;
using LibFoundation.Math;
using LibLevelEditor.Utils;
using LibNitro.G3D;
using LibNitroKart.MKDS.NKM;
using LibLevelEditor.Data;
using LibLevelEditor.UI.InteractiveRenderControl;
using LibLevelEditor.UI.InteractiveRenderControl.RenderGroups;
using Tao.OpenGl;
using Color = System.Drawing.Color;

namespace MarioKartToolbox.UI.InteractiveRenderControl.RenderGroups.Course
{
    public class CPOILineRenderGroup2D : RenderGroup
    {
        /// <summary>
        /// Checkpoints are addressed by index; each path refers to a run of them by StartIndex and
        /// Length.
        /// </summary>
        private readonly Cpoi _checkPoints;
        private readonly Cpat _checkPointPaths;
        /// <summary>
        /// The point1 and point2 colors are used for ordinary checkpoints and for every rail. The
        /// keypoint colors replace them only on checkpoints whose KeyPointID is not -1.
        /// </summary>
        private readonly Color _point1Color;
        private readonly Color _point2Color;
        private readonly Color _keypoint1Color;
        private readonly Color _keypoint2Color;

        public CPOILineRenderGroup2D(Cpoi checkPoints, Cpat checkPointPaths, Color point1Color, Color point2Color, Color keypoint1Color, Color keypoint2Color)
        {
            _checkPoints = checkPoints;
            _checkPointPaths = checkPointPaths;
            _point1Color = point1Color;
            _point2Color = point2Color;
            _keypoint1Color = keypoint1Color;
            _keypoint2Color = keypoint2Color;
        }

        public override void Render(RenderContext context, List<SelectedObject> selection,
            SelectedObject mouseOverSelection, int pickingGroupId)
        {
            if (pickingGroupId != -1)
                return;

            // Unbinds any texture so the lines show only the vertex colors.
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);

            foreach (Cpoi.CpoiEntry entry in _checkPoints.Entries)
            {
                // glLineWidth is not allowed inside a Begin/End pair, and each entry closes its
                // pair before the arrow call, so the width is set again for every entry.
                Gl.glLineWidth(2f);
                Gl.glBegin(Gl.GL_LINES);

                Vector2 pos1 = entry.Point1;
                Vector2 pos2 = entry.Point2;
                // KeyPointID -1 marks an ordinary checkpoint; any other value switches both ends
                // to the keypoint colors.
                Color color1 = (entry.KeyPointID == -1) ? _point1Color : _keypoint1Color;
                Color color2 = (entry.KeyPointID == -1) ? _point2Color : _keypoint2Color;

                Gl.glColor3f(color1.R / 255f, color1.G / 255f, color1.B / 255f);
                Gl.glVertex2f(pos1.X, pos1.Y);

                Gl.glColor3f(color2.R / 255f, color2.G / 255f, color2.B / 255f);
                Gl.glVertex2f(pos2.X, pos2.Y);

                Vector2 center = new Vector2((pos1.X + pos2.X) / 2f, (pos1.Y + pos2.Y) / 2f);
                Vector2 normal = (pos1 - pos2).Normalize();
                // right is normal turned a quarter turn: normal (1, 0) gives right (0, 1), so the
                // arrow points across the checkpoint line.
                Vector2 right = new Vector2(-normal.Y, normal.X);
                
                // This is set after the last vertex, so it colors no point of the line but stays
                // the current GL color when DrawArrow2d runs. Halving truncates toward zero: R
                // going from 255 to 100 gives 255 + (int)(-77.5) = 178.
                Gl.glColor3f((color1.R + (int)((color2.R-color1.R)*0.5f)) / 255f, 
                    (color1.G + (int)((color2.G-color1.G)*0.5f)) / 255f, 
                    (color1.B + (int)((color2.B-color1.B)*0.5f)) / 255f);
                
                Gl.glEnd();
                
                RenderUtil.DrawArrow2d(center, right, 100f, 50f);
            }
            // All path rails and links share one GL_LINES pair, where every two vertices form one
            // segment.
            Gl.glLineWidth(2f);
            Gl.glBegin(Gl.GL_LINES);
            for (int i = 0; i < _checkPointPaths.Entries.Count; i++)
            {
                // Skips a path whose end, StartIndex + Length, lies past the checkpoint count or
                // below zero. For example, StartIndex 4 and Length 3 need at least 7 entries.
                if (_checkPoints.Entries.Count < _checkPointPaths[i].StartIndex + _checkPointPaths[i].Length ||
                    _checkPointPaths[i].StartIndex + _checkPointPaths[i].Length < 0)
                    continue;

                // Joins checkpoint j to j + 1 for each neighbouring pair in the run: StartIndex 4
                // and Length 3 give 4–5 and 5–6.
                for (int j = _checkPointPaths[i].StartIndex;
                    j < _checkPointPaths.Entries[i].StartIndex + _checkPointPaths[i].Length - 1;
                    j++)
                {
                    // Each pair gives two segments: one along the Point1 ends in the point1 color
                    // and one along the Point2 ends in the point2 color.
                    Gl.glColor3f(_point1Color.R / 255f, _point1Color.G / 255f, _point1Color.B / 255f);
                    Gl.glVertex2f(_checkPoints[j].Point1.X, _checkPoints[j].Point1.Y);
                    Gl.glVertex2f(_checkPoints[j + 1].Point1.X, _checkPoints[j + 1].Point1.Y);
                    Gl.glColor3f(_point2Color.R / 255f, _point2Color.G / 255f, _point2Color.B / 255f);
                    Gl.glVertex2f(_checkPoints[j].Point2.X, _checkPoints[j].Point2.Y);
                    Gl.glVertex2f(_checkPoints[j + 1].Point2.X, _checkPoints[j + 1].Point2.Y);
                }

                // A path has up to three successor slots; -1 marks an empty one, and indices at or
                // past the path count are ignored. Each link joins this path's last checkpoint (6
                // in the example above) to the target path's first checkpoint, again on both
                // rails.
                for (int j = 0; j < 3; j++)
                    if (_checkPointPaths[i].GoesTo[j] != -1 && _checkPointPaths[i].GoesTo[j] < _checkPointPaths.Entries.Count)
                    {
                        Gl.glColor3f(_point1Color.R / 255f, _point1Color.G / 255f, _point1Color.B / 255f);
                        Gl.glVertex2f(_checkPoints[_checkPointPaths[i].StartIndex + _checkPointPaths[i].Length-1].Point1.X,
                            _checkPoints[_checkPointPaths[i].StartIndex + _checkPointPaths[i].Length-1].Point1.Y);
                        Gl.glVertex2f(_checkPoints[_checkPointPaths[_checkPointPaths[i].GoesTo[j]].StartIndex].Point1.X,
                            _checkPoints[_checkPointPaths[_checkPointPaths[i].GoesTo[j]].StartIndex].Point1.Y);
                        Gl.glColor3f(_point2Color.R / 255f, _point2Color.G / 255f, _point2Color.B / 255f);
                        Gl.glVertex2f(_checkPoints[_checkPointPaths[i].StartIndex + _checkPointPaths[i].Length-1].Point2.X,
                            _checkPoints[_checkPointPaths[i].StartIndex + _checkPointPaths[i].Length-1].Point2.Y);
                        Gl.glVertex2f(_checkPoints[_checkPointPaths[_checkPointPaths[i].GoesTo[j]].StartIndex].Point2.X,
                            _checkPoints[_checkPointPaths[_checkPointPaths[i].GoesTo[j]].StartIndex].Point2.Y);
                    }
            }

            Gl.glEnd();
        }
    }
}
