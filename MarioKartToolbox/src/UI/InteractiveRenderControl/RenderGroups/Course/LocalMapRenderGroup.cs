/*
 * Shows a course's local map image as a textured quad in the X/Z plane. The quad fills the
 * rectangle stored in LocalMapCoords, and that rectangle can be edited by dragging either of its
 * two corners or the whole map. The constructor decodes the bitmap from three archive files,
 * Initialize uploads it as a texture, and Render draws the quad, its outline and the two corner
 * handles. Picking sub-indices tie the parts together: 0 is the min corner, 1 the max corner and 2
 * the map quad. SetObjectPosition uses the same values to decide whether to move one corner or the
 * whole rectangle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using LibFoundation.Math;
using LibLevelEditor.OpenGl;
using LibLevelEditor.UI.InteractiveRenderControl;
using LibLevelEditor.UI.InteractiveRenderControl.RenderGroups;
using LibLevelEditor.Utils;
using LibNitro.G2D;
using LibNitro.G3D;
using LibNitro.Hardware;
using LibNitroKart.MKDS.Course;
using Tao.OpenGl;
using Vector3 = LibFoundation.Math.Vector3;

namespace MarioKartToolbox.UI.InteractiveRenderControl.RenderGroups.Course
{
    public class LocalMapRenderGroup : RenderGroup
    {
        private Bitmap _map;
        /// <summary>
        /// Multiplies the quad's alpha in normal mode. The Opacity setter keeps it within 0 to 1.
        /// </summary>
        private float _opacity = 1f;
        private int _texId;
        private readonly MKDSCourse _course;
        private readonly Color _pointsColor;
        /// <summary>
        /// Stays false if any step of decoding fails. In that case no texture is created, and
        /// Render draws only the outline and the corner handles.
        /// </summary>
        private bool _mapLoaded;

        /// <summary>
        /// Out-of-range values are clamped rather than rejected: 1.5 becomes 1 and -0.2 becomes 0.
        /// </summary>
        public float Opacity
        {
            get => _opacity;
            set
            {
                _opacity = value;
                if (_opacity > 1f)
                    _opacity = 1f;
                if (_opacity < 0f)
                    _opacity = 0f;
            }
        }

        public LocalMapRenderGroup(MKDSCourse course, Color pointsColor)
        {
            _course = course;
            _pointsColor = pointsColor;

            try
            {
                // The palette, character and screen data are read from fixed archive paths. A
                // missing file or a decode error falls into the empty catch below.
                NCLR lclr = new NCLR(~_course.TexArchive["/Map2D/local.NCLR"]);
                NCGR lcgr = new NCGR(~_course.TexArchive["/Map2D/local.NCGR"]);
                NSCR lscr = new NSCR(~_course.TexArchive["/Map2D/local2.NSCR"]);

                NitroGraphicDecoder dec = new NitroGraphicDecoder();
                // Tiles are decoded as 8x8 characters and laid out by the screen map at the
                // screen's width and height.
                dec.SetImageData(lcgr.Character.CharacterData, lcgr.Character.PixelFormat, CharFormat.Char8x8);
                dec.SetPalette(lclr.Palette.Palette);
                dec.SetMapData(lscr.Screen.ScreenData);
                _map = dec.Decode(lscr.Screen.Width, lscr.Screen.Height);
                _mapLoaded = true;
            }
            catch { }
        }

        public override void Initialize(TextureManager texManager)
        {
            // Without a decoded map no texture is allocated, and _texId stays 0.
            if (!_mapLoaded)
                return;
            _texId = texManager.AllocTexture();
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, _texId);

            Gl.glColor3f(1, 1, 1);

            // The bitmap is locked as 32-bit ARGB, whose bytes lie in memory as B, G, R, A. That
            // order matches GL_BGRA with unsigned bytes.
            BitmapData d = _map.LockBits(new Rectangle(0, 0, _map.Width, _map.Height), ImageLockMode.ReadOnly,
                PixelFormat.Format32bppArgb);
            Gl.glTexImage2D(Gl.GL_TEXTURE_2D, 0, Gl.GL_RGBA8, _map.Width, _map.Height, 0, Gl.GL_BGRA,
                Gl.GL_UNSIGNED_BYTE, d.Scan0);
            _map.UnlockBits(d);

            // Nearest filtering keeps the tile pixels sharp when zoomed.
            Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MIN_FILTER, Gl.GL_NEAREST);
            Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MAG_FILTER, Gl.GL_NEAREST);
            Gl.glTexParameterf(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_WRAP_S, Gl.GL_REPEAT);
            Gl.glTexParameterf(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_WRAP_T, Gl.GL_REPEAT);
        }

        public override void Render(RenderContext context, List<SelectedObject> selection,
            SelectedObject mouseOverSelection, int pickingGroupId)
        {
            var coords = _course.ARM9Data.LocalMapCoords;

            if (_mapLoaded)
            {
                // The picking pass draws the quad untextured in a flat picking color, so the
                // texture cannot change the color that is read back.
                if (pickingGroupId == -1)
                    Gl.glBindTexture(Gl.GL_TEXTURE_2D, _texId);
                else
                    Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);
                // Sub-index 2 marks the whole map, which SetObjectPosition treats as a move of
                // both corners.
                Color pickingCol = pickingGroupId != -1 ? PickingUtil.ToColor(pickingGroupId, 2, 0) : Color.White;
                Gl.glColor4f(pickingCol.R / 255f, pickingCol.G / 255f, pickingCol.B / 255f, pickingGroupId == -1 ? _opacity : 1);
                Gl.glBegin(Gl.GL_QUADS);
                // Texture coordinate (0,0) is pinned to (MinX, MinY) and (1,1) to (MaxX, MaxY), so
                // the image stretches to whatever rectangle coords holds.
                Gl.glTexCoord2f(0, 0);
                Gl.glVertex2f(coords.MinX, coords.MinY);
                Gl.glTexCoord2f(0, 1);
                Gl.glVertex2f(coords.MinX, coords.MaxY);
                Gl.glTexCoord2f(1, 1);
                Gl.glVertex2f(coords.MaxX, coords.MaxY);
                Gl.glTexCoord2f(1, 0);
                Gl.glVertex2f(coords.MaxX, coords.MinY);
                Gl.glEnd();
            }

            Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);

            // The outline closes by returning to the first corner. It is not drawn in the picking
            // pass.
            if (pickingGroupId == -1)
            {
                Gl.glColor4f(_pointsColor.R / 255f, _pointsColor.G / 255f, _pointsColor.B / 255f, 1);
                Gl.glLineWidth(1f);
                Gl.glBegin(Gl.GL_LINE_STRIP);
                Gl.glVertex2f(coords.MinX, coords.MinY);
                Gl.glVertex2f(coords.MinX, coords.MaxY);
                Gl.glVertex2f(coords.MaxX, coords.MaxY);
                Gl.glVertex2f(coords.MaxX, coords.MinY);
                Gl.glVertex2f(coords.MinX, coords.MinY);
                Gl.glEnd();
            }

            Gl.glPointSize(pickingGroupId != -1 ? 6 : 5);
            Gl.glBegin(Gl.GL_POINTS);
            // i = 0 is the min corner and i = 1 the max corner, matching the sub-indices that
            // GetObjectPosition and SetObjectPosition use.
            for (int i = 0; i < 2; i++)
            {
                Color pickingCol = pickingGroupId != -1 ? PickingUtil.ToColor(pickingGroupId, i, 0) : _pointsColor;
                Gl.glColor4f(pickingCol.R / 255f, pickingCol.G / 255f, pickingCol.B / 255f, 1);
                Gl.glVertex2f(i == 0 ? coords.MinX : coords.MaxX, i == 0 ? coords.MinY : coords.MaxY);
                
                // The selected and hovered checks are separate ifs, so a corner that is both gets
                // both dots.
                if (pickingGroupId == -1 && selection.Contains(new SelectedObject(coords, i)))
                {
                    Gl.glEnd();
                    Gl.glPointSize(2);
                    Gl.glBegin(Gl.GL_POINTS);
                    Gl.glColor3f(1f, 1f, 1f);
                    Gl.glVertex2f(i == 0 ? coords.MinX : coords.MaxX, i == 0 ? coords.MinY : coords.MaxY);
                    Gl.glEnd();
                    Gl.glPointSize(5);
                    Gl.glBegin(Gl.GL_POINTS);
                }
                if (pickingGroupId == -1 && mouseOverSelection == new SelectedObject(coords, i))
                {
                    Gl.glEnd();
                    Gl.glPointSize(2);
                    Gl.glBegin(Gl.GL_POINTS);
                    Gl.glColor4f(1f, 1f, 1f, 0.6f);
                    Gl.glVertex2f(i == 0 ? coords.MinX : coords.MaxX, i == 0 ? coords.MinY : coords.MaxY);
                    Gl.glEnd();
                    Gl.glPointSize(5);
                    Gl.glBegin(Gl.GL_POINTS);
                }
            }

            Gl.glEnd();
        }

        /// <summary>
        /// The group holds a single object, whatever the index.
        /// </summary>
        public override object GetObject(int index)
        {
            // Only one
            return _course.ARM9Data.LocalMapCoords;
        }

        public override bool GetObjectPosition(SelectedObject obj, out Vector3 position)
        {
            if (!_course.ARM9Data.LocalMapCoords.Equals(obj.Object))
            {
                position = new Vector3();
                return false;
            }

            var coords = _course.ARM9Data.LocalMapCoords;
            // Any sub-index other than 1, including 2 for the whole map, reports the min corner.
            // The map's Y value is placed in Z.
            position = obj.SubIndex == 1
                ? ((float) coords.MaxX, 0, (float) coords.MaxY)
                : ((float) coords.MinX, 0, (float) coords.MinY);
            return true;
        }

        public override bool SetObjectPosition(SelectedObject obj, Vector3 position)
        {
            if (!_course.ARM9Data.LocalMapCoords.Equals(obj.Object))
                return false;

            var coords = _course.ARM9Data.LocalMapCoords;
            switch (obj.SubIndex)
            {
                // Moves the rectangle so its min corner lands on position while keeping its size.
                // Since offset = start - position, newMin = position and newMax = end - start +
                // position. For example, with min (0,0), max (100,50) and position (10,20), the
                // offset is (-10,-20), giving min (10,20) and max (110,70).
                case 2: // Both
                    var start = ((float) coords.MinX, 0, (float) coords.MinY);
                    var end = ((float) coords.MaxX, 0, (float) coords.MaxY);

                    Vector3 offset = start - position;
                    Vector3 newMin = (start - offset);
                    Vector3 newMax = (end - offset);

                    // Each axis is updated only if both of its new values fit in a short. An
                    // out-of-range drag leaves that axis unchanged, while the other axis may still
                    // move.
                    if (newMax.X >= short.MinValue && newMax.X <= short.MaxValue &&
                        (newMin.X >= short.MinValue && newMin.X <= short.MaxValue))
                    {
                        coords.MaxX = (short) newMax.X;
                        coords.MinX = (short) newMin.X;
                    }

                    if (newMax.Z >= short.MinValue && newMax.Z <= short.MaxValue &&
                        (newMin.Z >= short.MinValue && newMin.Z <= short.MaxValue))
                    {
                        coords.MaxY = (short) newMax.Z;
                        coords.MinY = (short) newMin.Z;
                    }

                    break;
                // Corner drags set each axis on its own, skipping any axis whose value falls
                // outside the short range. The cast drops any fractional part.
                case 0:
                    if (position.X >= short.MinValue && position.X <= short.MaxValue)
                        coords.MinX = (short) position.X;

                    if (position.Z >= short.MinValue && position.Z <= short.MaxValue)
                        coords.MinY = (short) position.Z;
                    break;
                case 1:
                    if (position.X >= short.MinValue && position.X <= short.MaxValue)
                        coords.MaxX = (short) position.X;

                    if (position.Z >= short.MinValue && position.Z <= short.MaxValue)
                        coords.MaxY = (short) position.Z;
                    break;
            }

            // Returns true for any sub-index once the object matches, even one that no case
            // handles.
            return true;
        }
    }
}
