/*
 * Shows the course's 2D global map image as a textured quad stretched over the rectangle given by
 * ARM9 GlobalMapCoords, with a border and two draggable corner handles. The constructor decodes
 * the palette, character and screen files into a bitmap. Initialize must then upload it to a
 * texture before Render can bind _texId. If decoding throws, _mapLoaded stays false and only the
 * border and handles are drawn. Picking sub-index 0 is the min corner, 1 is the max corner and 2
 * is the textured quad. SetObjectPosition moves one corner, or the whole rectangle, according to
 * that sub-index.
 */
using LibLevelEditor;
using LibLevelEditor.OpenGl;
using LibLevelEditor.UI.InteractiveRenderControl;
using LibLevelEditor.UI.InteractiveRenderControl.RenderGroups;
using LibLevelEditor.Utils;
using LibNitroKart.MKDS;
using LibNitroKart.MKDS.Course;
using LibNitroKart.MKDS.Rom;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Tao.OpenGl;
using LibNitro.G2D;
using LibFoundation.Math;
using LibNitro.G3D;

namespace MarioKartToolbox.UI.InteractiveRenderControl.RenderGroups.Course {
    public class GlobalMapRenderGroup : RenderGroup{
        private Bitmap _map;
        private int _texId;
        private readonly MKDSCourse _course;
        private readonly Color _pointsColor;
        private bool _mapLoaded;
        private float _opacity;

        /// <summary>
        /// The setter clamps into [0,1]: 1.5 is stored as 1 and -0.2 as 0.
        /// </summary>
        public float Opacity {
            get => _opacity;
            set {
                _opacity = value;
                if(_opacity > 1f)
                    _opacity = 1f;
                if(_opacity < 0f)
                    _opacity = 0f;
            }
        }

        public GlobalMapRenderGroup(MKDSCourse course, Color pointsColor) {
            Opacity = 1f;
            _course = course;
            _pointsColor = pointsColor;

            // Any exception, such as a missing archive entry or bad data, is swallowed and leaves
            // _mapLoaded false.
            try {
                LibNitro.Hardware.NitroGraphicDecoder decoder = new LibNitro.Hardware.NitroGraphicDecoder();

                NCLR palette = new NCLR(~_course.TexArchive["/Map2D/global.NCLR"]);
                NCGR characters = new NCGR(~_course.TexArchive["/Map2D/global.NCGR"]);
                NSCR screen = new NSCR(~_course.TexArchive["/Map2D/global1.NSCR"]);

                decoder.SetImageData(characters.Character.CharacterData, characters.Character.PixelFormat, LibNitro.Hardware.CharFormat.Normal);
                decoder.SetPalette(palette.Palette.Palette, false);
                decoder.SetMapData(screen.Screen.ScreenData, LibNitro.Hardware.MapFormat.Text, LibNitro.Hardware.BgFormat.Size_32x32Text);
                Bitmap map = decoder.Decode(screen.Screen.Width, screen.Screen.Height);
                // Only the top-left 256x192 pixels of the decoded screen are kept, which is the
                // size of one DS screen.
                _map = map.Clone(new Rectangle(0, 0, 256, 192), map.PixelFormat);
                map.Dispose();

                _mapLoaded = true;
            } catch(Exception) { }
        }

        public override void Initialize(TextureManager texManager) {
            // No texture is allocated when decoding failed, and Render checks the same flag before
            // binding _texId.
            if(!_mapLoaded)
                return;
            _texId = texManager.AllocTexture();
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, _texId);
            Gl.glColor3f(1.0f, 1.0f, 1.0f);
            // 32bpp ARGB is stored in memory as B,G,R,A bytes, which is why the upload below
            // passes GL_BGRA.
            BitmapData mapData = _map.LockBits(new Rectangle(0, 0, _map.Width, _map.Height),
                                ImageLockMode.ReadOnly,
                                PixelFormat.Format32bppArgb);
            Gl.glTexImage2D(Gl.GL_TEXTURE_2D, 0, Gl.GL_RGBA8, _map.Width, _map.Height, 0, Gl.GL_BGRA, Gl.GL_UNSIGNED_BYTE, mapData.Scan0);
            _map.UnlockBits(mapData);
            // Nearest filtering keeps the pixel art sharp when zoomed, and clamping stops the
            // edges from wrapping.
            Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MIN_FILTER, Gl.GL_NEAREST);
            Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MAG_FILTER, Gl.GL_NEAREST);
            Gl.glTexParameterf(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_WRAP_S, Gl.GL_CLAMP);
            Gl.glTexParameterf(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_WRAP_T, Gl.GL_CLAMP);
        }
        
        public override void Render(RenderContext context, List<SelectedObject> selection, SelectedObject mouseOverSelection, int pickingGroupId) {
            // The coordinates are read each frame, so changes made through SetObjectPosition show
            // on the next draw.
            MKDSARM9.SubMapCoords map = _course.ARM9Data.GlobalMapCoords;

            if(_mapLoaded) {
                // In a picking pass the texture is unbound, so the quad fills with the flat
                // picking color.
                if(pickingGroupId == -1) {
                    Gl.glBindTexture(Gl.GL_TEXTURE_2D, _texId);
                } else {
                    Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);
                }

                // The picking color uses 2 where the corner handles use 0 and 1, so a click on the
                // quad yields sub-index 2.
                Color texColor = pickingGroupId != -1 ? PickingUtil.ToColor(pickingGroupId, 2, 0) : Color.White;
                Gl.glColor4f(texColor.R / 255.0f, texColor.G / 255.0f, texColor.B / 255.0f, pickingGroupId == -1 ? _opacity : 1.0f);

                Gl.glBegin(Gl.GL_QUADS);
                // Texture coordinate (0,0) is placed at MinX,MinY, so the image's first row lies
                // along MinY.
                Gl.glTexCoord2f(0, 0);
                Gl.glVertex2f(map.MinX, map.MinY);
                Gl.glTexCoord2f(0, 1);
                Gl.glVertex2f(map.MinX, map.MaxY);
                Gl.glTexCoord2f(1, 1);
                Gl.glVertex2f(map.MaxX, map.MaxY);
                Gl.glTexCoord2f(1, 0);
                Gl.glVertex2f(map.MaxX, map.MinY);
                Gl.glEnd();
            }

            Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);
            // The border is drawn only in the normal pass, so it is never pickable.
            if(pickingGroupId == -1) {
                Gl.glColor4f(_pointsColor.R / 255.0f, _pointsColor.G / 255.0f, _pointsColor.B / 255.0f, 1.0f);
                Gl.glLineWidth(1.0f);
                Gl.glBegin(Gl.GL_LINE_STRIP);
                Gl.glVertex2f(map.MinX, map.MinY);
                Gl.glVertex2f(map.MinX, map.MaxY);
                Gl.glVertex2f(map.MaxX, map.MaxY);
                Gl.glVertex2f(map.MaxX, map.MinY);
                Gl.glVertex2f(map.MinX, map.MinY);
                Gl.glEnd();
            }

            Gl.glPointSize(pickingGroupId != -1 ? 6.0f : 5.0f);
            Gl.glBegin(Gl.GL_POINTS);
            // i is 0 for the min corner and 1 for the max corner, and it becomes the handle's
            // sub-index in the picking color and in SelectedObject.
            for(int i = 0; i < 2; i++) {
                Color pickId = pickingGroupId != -1 ? PickingUtil.ToColor(pickingGroupId, i, 0) : _pointsColor;
                Gl.glColor4f(pickId.R / 255.0f, pickId.G / 255.0f, pickId.B / 255.0f, 1.0f);
                Gl.glVertex2f((i == 0) ? map.MinX : map.MaxX, (i == 0) ? map.MinY : map.MaxY);

                // As in the area view, the batch is closed to change point size and then reopened.
                // Selection and hover are separate ifs here, so both dots can be drawn for the
                // same handle.
                if(pickingGroupId == -1 && selection.Contains(new SelectedObject(map, i))) {
                    Gl.glEnd();
                    Gl.glPointSize(2.0f);
                    Gl.glBegin(Gl.GL_POINTS);
                    Gl.glColor3f(1.0f, 1.0f, 1.0f);
                    Gl.glVertex2f((i == 0) ? map.MinX : map.MaxX, (i == 0) ? map.MinY : map.MaxY);
                    Gl.glEnd();
                    Gl.glPointSize(5.0f);
                    Gl.glBegin(Gl.GL_POINTS);
                }

                if(pickingGroupId == -1 && mouseOverSelection == new SelectedObject(map, i)) {
                    Gl.glEnd();
                    Gl.glPointSize(2.0f);
                    Gl.glBegin(Gl.GL_POINTS);
                    Gl.glColor4f(1.0f, 1.0f, 1.0f, 0.6f);
                    Gl.glVertex2f((i == 0) ? map.MinX : map.MaxX, (i == 0) ? map.MinY : map.MaxY);
                    Gl.glEnd();
                    Gl.glPointSize(5.0f);
                    Gl.glBegin(Gl.GL_POINTS);
                }
            }
            // Closes whichever points batch is open, either the one begun before the loop or one
            // reopened inside it.
            Gl.glEnd();
        }

        /// <summary>
        /// There is a single object, so every index returns the same coordinates.
        /// </summary>
        public override object GetObject(int index) {
            return _course.ARM9Data.GlobalMapCoords;
        }

        /// <summary>
        /// SubIndex 1 reports the max corner, and any other value, including 2 for the quad,
        /// reports the min corner. The map's Y value is placed in Z and Y is set to 0.
        /// </summary>
        public override bool GetObjectPosition(SelectedObject obj, out Vector3 position) {
            if(!_course.ARM9Data.GlobalMapCoords.Equals(obj.Object)) {
                position = new Vector3();
                return false;
            }

            MKDSARM9.SubMapCoords map = _course.ARM9Data.GlobalMapCoords;
            (short, int, short) tuple = obj.SubIndex == 1 ? (map.MaxX, 0, map.MaxY) : (map.MinX, 0, map.MinY);
            position = (Vector3)tuple;

            return true;
        }

        /// <summary>
        /// Case 2 moves the whole rectangle so that its min corner lands on position. For example,
        /// with min (10,20), max (110,120) and position (15,25), offset is (-5,-5), giving newMin
        /// (15,25) and newMax (115,125). Each axis is written only when both new ends fit in a
        /// short, so the rectangle keeps its size. Cases 0 and 1 move one corner per axis under the
        /// same range check. The result is true for any matching object, even when nothing is
        /// written.
        /// </summary>
        public override bool SetObjectPosition(SelectedObject obj, Vector3 position) {
            if(!_course.ARM9Data.GlobalMapCoords.Equals(obj.Object))
                return false;

            MKDSARM9.SubMapCoords map = _course.ARM9Data.GlobalMapCoords;

            switch(obj.SubIndex) {
                case 2:
                    var minTuple = (map.MinX, 0, map.MinY);
                    var maxTuple = (map.MaxX, 0, map.MaxY);

                    var offset = (Vector3)minTuple - position;

                    var newMin = ((Vector3)minTuple - offset);
                    var newMax = ((Vector3)maxTuple - offset);

                    if(newMax.X >= short.MinValue && newMax.X <= short.MaxValue && newMin.X >= short.MinValue && newMin.X <= short.MaxValue) {
                        // Casting to short truncates fractions toward zero.
                        map.MaxX = (short)newMax.X;
                        map.MinX = (short)newMin.X;
                    }

                    if(newMax.Z >= short.MinValue && newMax.Z <= short.MaxValue && newMin.Z >= short.MinValue && newMin.Z <= short.MaxValue) {
                        map.MaxY = (short)newMax.Z;
                        map.MinY = (short)newMin.Z;
                    }

                    break;
                case 0:
                    if(position.X >= short.MinValue && position.X <= short.MaxValue)
                        map.MinX = (short)position.X;
                    if(position.Z >= short.MinValue && position.Z <= short.MaxValue)
                        map.MinY = (short)position.Z;
                    break;
                case 1:
                    if(position.X >= short.MinValue && position.X <= short.MaxValue)
                        map.MaxX = (short)position.X;
                    if(position.Z >= short.MinValue && position.Z <= short.MaxValue)
                        map.MaxY = (short)position.Z;
                    break;
            }

            return true;
        }
    }
}
