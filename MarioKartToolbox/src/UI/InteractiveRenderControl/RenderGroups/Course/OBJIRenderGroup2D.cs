/*
 * Draws course objects in the 2D view: an object whose ObjectID has a bundled map icon is drawn as
 * a textured quad rotated by its Y rotation, and any other object as a coloured point with
 * selection and hover markers. Initialize uploads every icon bitmap from the resource set into a
 * GL texture keyed by object id, and Render looks textures up by ObjectID, so Initialize must run
 * first. Icons keep a constant on-screen pixel size by dividing out the projection's zoom.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using LibFoundation.Math;
using LibLevelEditor.OpenGl;
using LibLevelEditor.UI.InteractiveRenderControl;
using LibLevelEditor.UI.InteractiveRenderControl.RenderGroups;
using LibLevelEditor.Utils;
using LibNitro;
using LibNitro.G3D;
using LibNitroKart.MKDS.NKM;
using Tao.OpenGl;
using Tao.Platform.Windows;

namespace MarioKartToolbox.UI.InteractiveRenderControl.RenderGroups.Course
{
    public class OBJIRenderGroup2D : PointRenderGroup<Obji.ObjiEntry>
    {
        private Color _pointColor;
        /// <summary>
        /// Maps an ObjectID to the GL texture name holding its icon.
        /// </summary>
        private readonly Dictionary<UInt16, int> _objectIcons = new Dictionary<ushort, int>();

        public OBJIRenderGroup2D(Obji objects, Color pointColor)
            : base(objects)
        {
            _pointColor = pointColor;
        }

        public override void Initialize(TextureManager texManager)
        {
            _objectIcons.Clear();
            // Walks every resource in the icon set; each key must contain an underscore followed
            // by a hex number.
            foreach (System.Collections.DictionaryEntry entry in MarioKartToolbox.MarioKart.MKDS.Objects.OBJIMapIcons.ResourceManager.GetResourceSet(CultureInfo.CurrentCulture, true, true))
            {
                var icon = (Bitmap) entry.Value;
                
                // 32bpp ARGB is laid out in memory as B, G, R, A, which matches the GL_BGRA_EXT
                // upload below.
                BitmapData data = icon.LockBits(new Rectangle(0, 0, icon.Width, icon.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

                // Modulate multiplies texture colour by the current colour, which is why Render
                // sets white before drawing an icon.
                Gl.glTexEnvf(Gl.GL_TEXTURE_ENV, Gl.GL_TEXTURE_ENV_MODE, Gl.GL_MODULATE);

                // The hex after the first underscore is parsed and its two bytes swapped: "1234"
                // parses to 0x1234 and becomes key 0x3412. Render rebuilds the name from
                // BitConverter.GetBytes(ObjectID), which on little-endian gives "1234" again for
                // 0x3412. Two names giving the same key make Add throw.
                var key = System.BitConverter.ToUInt16(System.BitConverter.GetBytes(ushort.Parse(((string)entry.Key).Split('_')[1], NumberStyles.HexNumber)).Reverse().ToArray(), 0);

                var tex = texManager.AllocTexture();

                _objectIcons.Add(key, tex);
                Gl.glBindTexture(Gl.GL_TEXTURE_2D, tex);
                Gl.glTexImage2D(Gl.GL_TEXTURE_2D, 0, Gl.GL_RGBA8, icon.Width, icon.Height, 0, Gl.GL_BGRA_EXT, Gl.GL_UNSIGNED_BYTE, data.Scan0);

                // glTexImage2D has already copied the pixels, so the bitmap can be unlocked.
                icon.UnlockBits(data);

                // Clamping stops edge wrap and nearest filtering keeps icon pixels sharp.
                Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_WRAP_S, Gl.GL_CLAMP);
                Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_WRAP_T, Gl.GL_CLAMP);
                Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MIN_FILTER, Gl.GL_NEAREST);
                Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MAG_FILTER, Gl.GL_NEAREST);
            }
        }

        public override void Render(RenderContext context, List<SelectedObject> selection, SelectedObject mouseOverSelection, int pickingGroupId)
        {
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);
            // Points are one pixel larger when picking than when drawn normally.
            Gl.glPointSize(pickingGroupId != -1 ? 6 : 5);

            Gl.glBegin(Gl.GL_POINTS);

            // Set once here and restored after every marker and icon.
            if (pickingGroupId == -1)
                Gl.glColor3f(_pointColor.R / 255f, _pointColor.G / 255f, _pointColor.B / 255f);

            int i = 0;
            foreach (var obj in _gameDataSection.Entries)
            {
                if (pickingGroupId != -1)
                {
                    Color pickColor = PickingUtil.ToColor(pickingGroupId, 0, i);
                    Gl.glColor4f(pickColor.R / 255f, pickColor.G / 255f, pickColor.B / 255f, 1f);
                }

                if (!_objectIcons.ContainsKey(obj.ObjectID))
                {
                    Gl.glVertex2f(obj.Position.X, obj.Position.Z);

                    // A selected point gets a white 2 px dot; only if it is not selected does
                    // hover add a 60% white dot; the point colour is then restored for later
                    // vertices.
                    if (pickingGroupId == -1 && selection.Contains(new SelectedObject(obj, 0)))
                    {
                        Gl.glEnd();
                        Gl.glPointSize(2);
                        Gl.glBegin(Gl.GL_POINTS);
                        Gl.glColor3f(1, 1, 1);
                        Gl.glVertex2f(obj.Position.X, obj.Position.Z);
                        Gl.glEnd();
                        Gl.glPointSize(5);
                        Gl.glBegin(Gl.GL_POINTS);
                        Gl.glColor3f(_pointColor.R / 255f, _pointColor.G / 255f, _pointColor.B / 255f);
                    }
                    else if (pickingGroupId == -1 && mouseOverSelection == new SelectedObject(obj, 0))
                    {
                        Gl.glEnd();
                        Gl.glPointSize(2);
                        Gl.glBegin(Gl.GL_POINTS);
                        Gl.glColor4f(1f, 1f, 1f, 0.6f);
                        Gl.glVertex2f(obj.Position.X, obj.Position.Z);
                        Gl.glEnd();
                        Gl.glPointSize(5);
                        Gl.glBegin(Gl.GL_POINTS);
                        Gl.glColor3f(_pointColor.R / 255f, _pointColor.G / 255f, _pointColor.B / 255f);
                    }
                }
                else
                {
                    // The bitmap is loaded again only for its width and height and is disposed
                    // after the quad is drawn.
                    var bitmap = (Bitmap) MarioKartToolbox.MarioKart.MKDS.Objects.OBJIMapIcons.ResourceManager.GetObject("OBJ_"+BitConverter.ToString(BitConverter.GetBytes(obj.ObjectID), 0).Replace("-",""));
                    // Transforms and texture binding cannot change inside glBegin/glEnd, so the
                    // point batch is closed first.
                    Gl.glEnd();

                    // While picking, no texture is bound and the quad fills with the pick colour,
                    // making the whole icon area clickable.
                    if (pickingGroupId == -1)
                    {
                        Gl.glColor3f(1, 1, 1);
                        Gl.glBindTexture(Gl.GL_TEXTURE_2D, _objectIcons[obj.ObjectID]);
                    }
                    Gl.glPushMatrix();
                    Gl.glTranslatef(obj.Position.X, obj.Position.Z, 0);
                    // glRotatef takes degrees, so Rotation.Y turns the icon about the screen axis.
                    Gl.glRotatef(obj.Rotation.Y, 0, 0, 1);

                    int[] vp = new int[4];
                    float[] matrix = new float[16];
                    Gl.glGetIntegerv(Gl.GL_VIEWPORT, vp);
                    Gl.glGetFloatv(Gl.GL_PROJECTION_MATRIX, matrix);
                    
                    // For an orthographic projection matrix[0] is 2 divided by the view width, so
                    // this is world units per viewport pixel: a 400-unit view in an 800 px
                    // viewport gives 0.005, then 1/0.005/800*2 = 0.5.
                    float zoom = 1/matrix[0]/vp[2]*2;
                    Gl.glScalef(zoom, zoom, 1);
                    
                    Gl.glBegin(Gl.GL_QUADS);
                    // Quad centred on the object, one unit per bitmap pixel before scaling.
                    Gl.glTexCoord2f(0f, 0f); Gl.glVertex2f(-bitmap.Width / 2f, -bitmap.Height / 2f);
                    Gl.glTexCoord2f(1f, 0f); Gl.glVertex2f(  bitmap.Width / 2f, -bitmap.Height / 2f);
                    Gl.glTexCoord2f(1f, 1f); Gl.glVertex2f(  bitmap.Width / 2f,  bitmap.Height / 2f);
                    Gl.glTexCoord2f(0f, 1f); Gl.glVertex2f(-bitmap.Width / 2f,  bitmap.Height / 2f);
                    Gl.glEnd();
                    bitmap.Dispose();

                    Gl.glPopMatrix();
                    // Restores point colour and unbinds the texture before the point batch is
                    // reopened.
                    if (pickingGroupId == -1)
                    {
                        Gl.glColor3f(_pointColor.R / 255f, _pointColor.G / 255f, _pointColor.B / 255f);
                        Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);
                    }
                    Gl.glBegin(Gl.GL_POINTS);
                }

                i++;
            }

            // Closes the last point batch, which the icon branch always reopens.
            Gl.glEnd();
        }
    }
}
