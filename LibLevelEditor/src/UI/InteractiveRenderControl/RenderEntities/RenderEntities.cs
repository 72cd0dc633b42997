/*
 * Draws ordered groups of editor objects with OpenGL and turns mouse input into hover, click, drag
 * and camera actions. RenderEntity holds the group list and passes object lookups and position
 * reads and writes to the groups. InteractiveRenderEntity adds the mouse handlers and a single
 * Render. That Render either draws normally, or draws a picking image and reads back the pixel
 * under the cursor to find the group, index and sub-index there. RenderEntity2D (orthographic pan
 * and zoom) and RenderEntity3D (perspective orbit camera) supply projection setup, camera control,
 * object dragging and mouse rays. MouseDown records the pressed object and start point that later
 * MouseMove and MouseUp calls compare against, so presses must come before moves and releases.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LibFoundation.Math;
using LibLevelEditor.Data;
using LibLevelEditor.OpenGl;
using LibLevelEditor.UI.InteractiveRenderControl.InteractionModes;
using LibLevelEditor.UI.InteractiveRenderControl.RenderGroups;
using LibLevelEditor.Utils;
using LibNitro.G3D;
using LibNitro.Hardware;
using Tao.OpenGl;

namespace LibLevelEditor.UI.InteractiveRenderControl.RenderEntities
{
    /// <summary>
    /// Shared mouse handling for 2D and 3D entities. Every mouse event runs a picking render at the
    /// cursor before acting on it.
    /// </summary>
    public abstract class InteractiveRenderEntity : RenderEntity
    {
        /// <summary>
        /// Set when the left button goes down. Together with _leftDownObject it decides whether a
        /// move drags an object or moves the camera.
        /// </summary>
        protected bool _leftDown;
        /// <summary>
        /// Object under the cursor at the left press, or null over empty space. In normal renders
        /// it is highlighted in preference to the hover object.
        /// </summary>
        protected SelectedObject _leftDownObject;
        /// <summary>
        /// Object under the cursor, refreshed on every MouseMove.
        /// </summary>
        protected SelectedObject _hoverObject;

        /// <summary>
        /// Press location, kept fixed so that MouseUp can measure the total travel and tell a click
        /// from a drag.
        /// </summary>
        private Point _leftFirst = new Point(0, 0);
        /// <summary>
        /// Last position used for left-drag deltas. Each pan or drag step updates it, so each step
        /// moves only by the distance since the previous event.
        /// </summary>
        protected Point _leftLast = new Point(0, 0);
        /// <summary>
        /// Last position used for right-drag rotation deltas.
        /// </summary>
        protected Point _rightLast = new Point(0, 0);

        /// <summary>
        /// Drawing context shared by all groups. PrepareRender resets its matrices before every
        /// render.
        /// </summary>
        protected readonly RenderContext _context = new RenderContext(new DS3DGl());
        /// <summary>
        /// Receives object and empty-space clicks detected in MouseUp.
        /// </summary>
        public InteractionMode InteractionMode { get; set; } = new PointerMode3D();
        /// <summary>
        /// Optional ground lookup used by 3D XZ dragging while Ctrl is held.
        /// </summary>
        public ICollision Collision { get; set; }

        protected InteractiveRenderEntity()
        {

        }

        /// <summary>
        /// Subclass hooks: camera control, object dragging, per-render GL setup, and conversion of
        /// a screen point into a near/far ray.
        /// </summary>
        protected abstract void HandleCameraControl(InteractiveRenderControl c, MouseEventArgs e);
        protected abstract void HandleObjectMove(InteractiveRenderControl c, MouseEventArgs e);
        protected abstract void PrepareRender(SimpleOpenGlControl glControl, RectangleF displayRect2D, bool picking);
        public abstract void GetMouseRay(SimpleOpenGlControl glControl, Point point, out Vector3 near, out Vector3 far);

        public override void MouseDown(InteractiveRenderControl c, RectangleF displayRect2D, MouseEventArgs e)
        {
            if ((e.Button & MouseButtons.Left) != 0)
            {
                // Both points start at the press, so the first drag delta is measured from where
                // the button went down.
                _leftFirst = _leftLast = e.Location;
                _leftDown = true;
                var result = Render(c.GlControl, displayRect2D, null, true, new Vector2(e.X, e.Y));
                // A hit whose group returns a null object still produces a SelectedObject.
                // MouseMove filters that case out with HasNullObject.
                _leftDownObject = result != null ? new SelectedObject(GetObject(result.GroupId, result.Index), result.SubIndex) : null;
                c.Invalidate();
            }
            if ((e.Button & MouseButtons.Right) != 0)
            {
                _rightLast = e.Location;
            }
        }

        public override void MouseUp(InteractiveRenderControl c, RectangleF displayRect2D, MouseEventArgs e)
        {
            // A release counts as a click only if it is within 2 pixels of the press on both axes.
            // For example, press (10,10) and release (12,8) is a click, but release (13,10) is
            // not.
            if (_leftDown && (e.Button & MouseButtons.Left) != 0 && Math.Abs(e.X - _leftFirst.X) < 3 && Math.Abs(e.Y - _leftFirst.Y) < 3)
            {
                _leftDown = false;
                // The cursor is picked again at release, and the result is compared with the
                // object recorded at press.
                var result = Render(c.GlControl, displayRect2D, null, true, new Vector2(e.X, e.Y));

                if (result != null)
                {
                    object o = GetObject(result.GroupId, result.Index);

                    if (o != null)
                    {
                        var selectedObj = new SelectedObject(o, result.SubIndex);
                        // The click is reported only when the same object was under the cursor at
                        // both press and release. Pressing on one object and releasing on another
                        // reports nothing.
                        if (selectedObj == _leftDownObject)
                        {
                            InteractionMode.OnObjectClick(this, c, selectedObj);
                        }
                    }
                }
                else
                {
                    // Nothing was under the cursor, so the release counts as a click on empty
                    // space.
                    InteractionMode.OnVoidClick(this, c, displayRect2D, e);
                }
            }

            // Cleared on every release, which ends any object drag that was in progress.
            _leftDownObject = null;
            c.Invalidate();
        }

        public override void MouseMove(InteractiveRenderControl c, RectangleF displayRect2D, MouseEventArgs e)
        {
            var result = Render(c.GlControl, displayRect2D, null, true, new Vector2(e.X, e.Y));
            _hoverObject = result != null ? new SelectedObject(GetObject(result.GroupId, result.Index), result.SubIndex) : null;

            // Dragging moves objects only when the pressed object is real, is already in the
            // control's selection, and the left button is still held. Every other move goes to
            // camera control.
            if (!SelectedObject.HasNullObject(_leftDownObject) &&
                c.SelectedObjects.Contains(_leftDownObject) &&
                _leftDown && (e.Button & MouseButtons.Left) != 0)
            {
                HandleObjectMove(c, e);
            }
            else
            {
                HandleCameraControl(c, e);
            }

            c.Invalidate();
        }

        /// <summary>
        /// Normal renders are compiled into a display list and drawn in two alpha passes. Picking
        /// renders draw straight into the buffer, read one pixel and clear it, so the picking
        /// colours never reach the screen.
        /// </summary>
        public override PickingResult Render(SimpleOpenGlControl glControl, RectangleF displayRect2D, List<SelectedObject> selection, bool picking, Vector2 point)
        {
            PrepareRender(glControl, displayRect2D, picking);

            PickingResult result = null;

            int displayList = 0;
            if (!picking)
            {
                displayList = Gl.glGenLists(1);
                Gl.glNewList(displayList, Gl.GL_COMPILE);
            }

            Gl.glLoadIdentity();
            Gl.glPushMatrix();

            int renderGroupCount = MathUtil.GetNearest2Power(RenderGroups.Count);

            // Disabled groups still advance the counter. This keeps each group id equal to the
            // group's index in RenderGroups, which GetObject relies on.
            int i = 0;
            foreach (RenderGroup renderGroup in RenderGroups)
            {
                if (!renderGroup.Enabled)
                {
                    i++;
                    continue;
                }

                // In picking mode the group receives its index so the picking colours can identify
                // it. In normal mode it receives -1.
                int groupId = picking ? i : -1;
                // A null selection becomes an empty list. The highlight goes to the pressed
                // object, or to the hovered object if nothing is pressed. Picking renders get no
                // highlight.
                renderGroup.Render(_context, selection ?? new List<SelectedObject>(), !picking ? _leftDownObject ?? _hoverObject : null, groupId);

                i++;
            }

            Gl.glPopMatrix();

            if (!picking)
            {
                // The compiled list is drawn twice. The first pass keeps only fully opaque
                // fragments (alpha exactly 1). The second keeps every fragment with alpha above 0,
                // so partly transparent pixels blend over what the first pass drew. The alpha test
                // is then left at greater-than-zero, matching Initialize.
                Gl.glEndList();

                Gl.glAlphaFunc(Gl.GL_EQUAL, 1f);
                Gl.glCallList(displayList);

                Gl.glAlphaFunc(Gl.GL_GREATER, 0f);
                Gl.glCallList(displayList);

                Gl.glAlphaFunc(Gl.GL_GREATER, 0f);
                Gl.glDeleteLists(displayList, 1);
            }

            if (picking)
            {
                var pixel = new byte[4];
                // Window Y is flipped because GL reads pixels from a bottom-left origin while
                // mouse coordinates start at the top-left.
                Gl.glReadPixels((int)point.X, glControl.Height - (int)point.Y, 1, 1, Gl.GL_BGRA, Gl.GL_UNSIGNED_BYTE, pixel);
                Gl.glClear(Gl.GL_COLOR_BUFFER_BIT | Gl.GL_DEPTH_BUFFER_BIT | Gl.GL_STENCIL_BUFFER_BIT);

                // BGRA bytes read little-endian give an 0xAARRGGBB value. An opaque white pixel
                // means the picking clear colour was hit, so no object lies under the cursor.
                uint argb = LibNitro.IO.IOUtil.ReadU32LE(pixel, 0);
                if (argb != 0xFFFFFFFF)
                {
                    result = PickingUtil.FromArgb(argb);
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Base for anything the control can render and feed mouse input to. It holds the render groups
    /// and answers object and position queries through them.
    /// </summary>
    public abstract class RenderEntity
    {
        /// <summary>
        /// The order of this list defines group ids: picking results and GetObject both index into
        /// it.
        /// </summary>
        public List<RenderGroup> RenderGroups { get; } = new List<RenderGroup>();
        public Color BgColor { get; set; } = Color.White;

        protected RenderEntity()
        {

        }

        public abstract PickingResult Render(SimpleOpenGlControl glControl, RectangleF displayRect2D,
            List<SelectedObject> selection, bool picking, Vector2 point);

        public abstract void MouseDown(InteractiveRenderControl c, RectangleF displayRect2D, MouseEventArgs e);
        public abstract void MouseUp(InteractiveRenderControl c, RectangleF displayRect2D, MouseEventArgs e);
        public abstract void MouseMove(InteractiveRenderControl c, RectangleF displayRect2D, MouseEventArgs e);
        public abstract void Scroll(InteractiveRenderControl c, MouseEventArgs e);

        /// <summary>
        /// Null groups are ignored, so every entry in RenderGroups is non-null.
        /// </summary>
        public void AddRenderGroup(RenderGroup group)
        {
            if(group != null)
                RenderGroups.Add(group);
        }

        /// <summary>
        /// Subclasses set up GL state first and then call this to initialize every group with the
        /// texture manager.
        /// </summary>
        public virtual void Initialize(TextureManager texManager)
        {
            foreach (RenderGroup renderGroup in RenderGroups)
            {
                renderGroup.Initialize(texManager);
            }
        }

        public virtual object GetObject(int group, int index)
        {
            // A group id past the end throws IndexOutOfRangeException. A negative id passes this
            // check and fails in the List indexer instead.
            if (RenderGroups.Count <= group)
            {
                throw new IndexOutOfRangeException();
            }

            return RenderGroups[group].GetObject(index);
        }

        /// <summary>
        /// Asks each group in order and stops at the first that knows the object. The result is the
        /// zero vector and false when no group does.
        /// </summary>
        public virtual bool GetObjectPosition(SelectedObject obj, out Vector3 position)
        {
            foreach (RenderGroup renderGroup in RenderGroups)
            {
                if (renderGroup.GetObjectPosition(obj, out position))
                    return true;
            }
            position = new Vector3(0, 0, 0);
            return false;
        }
        /// <summary>
        /// The first group that accepts the new position handles it. Later groups are not asked.
        /// </summary>
        public virtual bool SetObjectPosition(SelectedObject obj, Vector3 position)
        {
            foreach (RenderGroup renderGroup in RenderGroups)
            {
                if (renderGroup.SetObjectPosition(obj, position))
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Top-down orthographic view of the area in displayRect2D. Screen X maps to world X and screen
    /// Y maps to world Z, as HandleObjectMove shows.
    /// </summary>
    public class RenderEntity2D : InteractiveRenderEntity
    {
        public override void Initialize(TextureManager texManager)
        {
            Gl.glEnable(Gl.GL_COLOR_MATERIAL); //Enables opengl track other vertex color besides diffuse color for materials
            Gl.glEnable(Gl.GL_DEPTH_TEST);
            // With the depth test set to always pass, whatever is drawn later covers what was
            // drawn earlier at the same pixel.
            Gl.glDepthFunc(Gl.GL_ALWAYS);
            Gl.glDisable(Gl.GL_CULL_FACE);
            Gl.glEnable(Gl.GL_TEXTURE_2D);
            Gl.glClearDepth(1);
            Gl.glEnable(Gl.GL_ALPHA_TEST);
            Gl.glAlphaFunc(Gl.GL_GREATER, 0f);

            Gl.glEnable(Gl.GL_LINE_SMOOTH);
            Gl.glEnable(Gl.GL_BLEND);
            Gl.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE_MINUS_SRC_ALPHA);

            Gl.glClearColor(1f, 1f, 1f, 0f);    //Clear color is white, alpha 0

            base.Initialize(texManager);
        }

        protected override void PrepareRender(SimpleOpenGlControl glControl, RectangleF displayRect2D, bool picking)
        {
            Gl.glMatrixMode(Gl.GL_PROJECTION);
            Gl.glLoadIdentity();
            Gl.glViewport(0, 0, glControl.Width, glControl.Height);

            RectangleF dR = displayRect2D;

            // The rectangle's Bottom (larger Y) goes to the bottom of the screen, so world
            // coordinates grow downward like mouse Y. The depth range ±8192 bounds drawable
            // heights.
            Gl.glOrtho(dR.Left, dR.Right, dR.Bottom, dR.Top, -8192, 8192);

            Gl.glMatrixMode(Gl.GL_MODELVIEW);
            Gl.glLoadIdentity();

            // The DS command context starts each render with an identity model matrix, matching
            // the identity GL model-view.
            _context.CommandContext.MatrixMode(DS3D.NtrMatrixMode.Model);
            _context.CommandContext.Identity();

            _context.Glb.Flag |= Glb.GlbFlag.ColorMaterial;

            if (picking)
            {
                // The picking background is opaque white so that Render's 0xFFFFFFFF check means
                // empty space. Smoothing is turned off because blended edge pixels would mix two
                // picking colours into a value that matches neither object.
                Gl.glClearColor(1f, 1f, 1f, 1f);
                Gl.glDisable(Gl.GL_LINE_SMOOTH);
                Gl.glDisable(Gl.GL_POINT_SMOOTH); //No AA in selection mode
            }
            else
            {
                Gl.glClearColor(BgColor.R / 255f, BgColor.G / 255f, BgColor.B / 255f, 0f);
                Gl.glEnable(Gl.GL_LINE_SMOOTH);
                Gl.glEnable(Gl.GL_POINT_SMOOTH);
            }

            Gl.glClear(Gl.GL_COLOR_BUFFER_BIT | Gl.GL_DEPTH_BUFFER_BIT); //Clear the z-buffer

            Gl.glColor4f(1, 1, 1, 1);

            Gl.glEnable(Gl.GL_TEXTURE_2D);
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);

            Gl.glColor4f(1f, 1f, 1f, 1f);

            Gl.glDisable(Gl.GL_CULL_FACE);
            Gl.glEnable(Gl.GL_ALPHA_TEST);
            Gl.glEnable(Gl.GL_BLEND);
            Gl.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE_MINUS_SRC_ALPHA);
            Gl.glAlphaFunc(Gl.GL_GREATER, 0f);
        }

        /// <summary>
        /// Pans only while the left button is held, converting the pixel delta into world units.
        /// For example, with a 200-unit-wide display rect on a 400-pixel control, a 10-pixel drag
        /// to the right lowers ViewportOffset.X by 5.
        /// </summary>
        protected override void HandleCameraControl(InteractiveRenderControl c, MouseEventArgs e)
        {
            if (!_leftDown || (e.Button & MouseButtons.Left) == 0) return;
            var displayRect = c.GetDisplayRect(true);
            c.ViewportOffset -= new Vector2(
                (e.X - _leftLast.X) * displayRect.Width / c.GlControl.Width,
                (e.Y - _leftLast.Y) * displayRect.Height / c.GlControl.Height);
            _leftLast = e.Location;
        }

        protected override void HandleObjectMove(InteractiveRenderControl c, MouseEventArgs e)
        {
            // Uses the same pixel-to-world scale as panning. Horizontal drag changes X, vertical
            // drag changes Z, and Y is left unchanged. If no group knows the object, the move
            // starts from the zero vector.
            GetObjectPosition(_leftDownObject, out Vector3 pos);
            var displayRect = c.GetDisplayRect(true);
            float x = (e.X - _leftLast.X) * displayRect.Width / c.GlControl.Width;
            float z = (e.Y - _leftLast.Y) * displayRect.Height / c.GlControl.Height;
            SetObjectPosition(_leftDownObject, pos + new Vector3(x, 0, z));
            _leftLast = e.Location;
            c.NotifySelectionChanged();
        }
        public override void Scroll(InteractiveRenderControl c, MouseEventArgs e)
        {
            var displayRect = c.GetDisplayRect(true);
            // The wheel delta becomes a count of notches. Negative counts enlarge the visible area
            // by 1.5 per notch (zoom out), and positive counts shrink it (zoom in). For example, a
            // width of 300 becomes 200 after one notch forward.
            int delta = e.Delta / SystemInformation.MouseWheelScrollDelta;
            // The cursor is converted from this control's coordinates into the GL child control's
            // coordinates.
            Point cursor = c.GlControl.PointToClient(c.PointToScreen(e.Location));
            // The world point currently under the cursor, which the zoom keeps fixed.
            float anchorX = cursor.X * displayRect.Width / c.GlControl.Width + displayRect.X;
            float anchorY = cursor.Y * displayRect.Height / c.GlControl.Height + displayRect.Y;
            float scrollX, scrollY;
            if (delta < 0)
            {
                delta = -delta;
                float factor = (float)(Math.Pow(1.5, delta));
                scrollX = displayRect.Width * factor;
                scrollY = displayRect.Height * factor;
            }
            else
            {
                float factor = (float)(Math.Pow(1.5, delta));
                scrollX = displayRect.Width / factor;
                scrollY = displayRect.Height / factor;
            }

            // The shorter screen side is clamped between twice the minimum and twice the maximum
            // viewport, and the other side is recomputed from the control's aspect ratio.
            if (c.GlControl.Width <= c.GlControl.Height)
            {
                if (scrollX > c.MaximumViewport * 2)
                {
                    scrollX = c.MaximumViewport * 2;
                    scrollY = scrollX * c.GlControl.Height / c.GlControl.Width;
                }
                if (scrollX < c.MinimumViewport * 2)
                {
                    scrollX = c.MinimumViewport * 2;
                    scrollY = scrollX * c.GlControl.Height / c.GlControl.Width;
                }
            }
            else
            {
                if (scrollY > c.MaximumViewport * 2)
                {
                    scrollY = c.MaximumViewport * 2;
                    scrollX = scrollY * c.GlControl.Width / c.GlControl.Height;
                }
                if (scrollY < c.MinimumViewport * 2)
                {
                    scrollY = c.MinimumViewport * 2;
                    scrollX = scrollY * c.GlControl.Width / c.GlControl.Height;
                }
            }

            // The new area is first centred on the anchor, then shifted so the anchor sits under
            // the cursor again. Example: control width 400, cursor X 100, new width 200, anchor
            // 50. This gives left -50 and cursorX 0, so the shift is 50 and the final span is
            // 0..200, where pixel 100 maps back to 50.
            float scrollLeft = anchorX - scrollX / 2;
            float scrollTop = anchorY - scrollY / 2;
            float scrollRight = anchorX + scrollX / 2;
            float scrollBottom = anchorY + scrollY / 2;

            float cursorX = cursor.X * scrollX / c.GlControl.Width + scrollLeft;
            scrollLeft += (-cursorX + anchorX);
            scrollRight += (-cursorX + anchorX);

            float cursorZ = cursor.Y * scrollY / c.GlControl.Height + scrollTop;
            scrollTop += (-cursorZ + anchorY);
            scrollBottom += (-cursorZ + anchorY);

            // ViewportOffset becomes the centre of the new area, and Viewport becomes half the
            // extent of the shorter side.
            float offsetX = (scrollRight - scrollLeft) / 2;
            float offsetY = (scrollBottom - scrollTop) / 2;
            c.ViewportOffset = new Vector2(scrollLeft + offsetX, scrollTop + offsetY);
            c.Viewport = (c.GlControl.Width <= c.GlControl.Height ? offsetX : offsetY);
            c.Invalidate();
        }

        public override void GetMouseRay(SimpleOpenGlControl glControl, Point point, out Vector3 near, out Vector3 far)
        {
            // Returns a vertical ray at the raw pixel coordinates, spanning the full float range
            // in Y. No screen-to-world conversion is done.
            near = new Vector3(point.X, float.MaxValue, point.Y);
            far = new Vector3(point.X, float.MinValue, point.Y);
        }
    }

    /// <summary>
    /// Perspective view from an orbit camera. The camera sits CameraDistance away from
    /// CameraDestination, at angles given in degrees by CameraRotation: X turns around the vertical
    /// axis and Y sets the elevation.
    /// </summary>
    public class RenderEntity3D : InteractiveRenderEntity
    {
        /// <summary>
        /// The plane in which dragged objects move. XZ keeps the object's height, and XY moves it
        /// parallel to the screen.
        /// </summary>
        public enum Mouse3DPlane
        {
            XY,
            XZ
        }

        private Vector3 _cameraDestination;
        private Vector3 _cameraRotation;

        /// <summary>
        /// Cached sines and cosines of CameraRotation, used by the camera, panning and drag maths.
        /// They must be refreshed whenever the rotation changes.
        /// </summary>
        private float _camRotXSin;
        private float _camRotXCos;
        private float _camRotYSin;
        private float _camRotYCos;

        /// <summary>
        /// Matrices from the last PrepareRender, used by GetMouseRay. Rays therefore follow the
        /// camera of the most recent render, and these arrays hold zeros until the first one.
        /// </summary>
        private readonly double[] _lastProjMtx = new double[16];
        private readonly double[] _lastMdlMtx = new double[16];

        public RenderEntity3D()
        {
            CameraDestination = new Vector3(0, 0, 0);
            CameraRotation = new Vector3(0, 0, 0);
            Collision = null;
            MousePlane = Mouse3DPlane.XZ;
            BgColor = Color.FromArgb(51, 51, 51);
        }

        public Mouse3DPlane MousePlane { get; set; }
        public float CameraDistance { get; set; } = 250;

        public override void Initialize(TextureManager texManager)
        {
            Gl.glEnable(Gl.GL_RESCALE_NORMAL);
            Gl.glEnable(Gl.GL_COLOR_MATERIAL);     //Enables opengl track other vertex color besides diffuse color for materials
            Gl.glEnable(Gl.GL_DEPTH_TEST);     //enable 'depth testing'
            Gl.glEnable(Gl.GL_NORMALIZE);
            Gl.glDisable(Gl.GL_CULL_FACE);
            Gl.glFrontFace(Gl.GL_CCW);

            //Sets up actual render environment
            Gl.glEnable(Gl.GL_TEXTURE_2D);         //Enables texturing
            Gl.glClearDepth(1);                //The z-buffer depth
            Gl.glEnable(Gl.GL_ALPHA_TEST);     //Enables alpha testing (the rest of transparency)
            Gl.glAlphaFunc(Gl.GL_GREATER, 0f); //Sets alpha testing style

            Gl.glEnable(Gl.GL_BLEND);
            Gl.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE_MINUS_SRC_ALPHA); //Sets blending for transparency

            Gl.glShadeModel(Gl.GL_SMOOTH);              //Enables smooth color shading
            Gl.glDepthFunc(Gl.GL_LEQUAL);             //Sets the type of depth testing

            //AA
            Gl.glEnable(Gl.GL_LINE_SMOOTH);
            Gl.glHint(Gl.GL_LINE_SMOOTH_HINT, Gl.GL_NICEST);

            Gl.glClearColor(BgColor.R / 255f, BgColor.G / 255f, BgColor.B / 255f, 0f);

            base.Initialize(texManager);
        }

        public Vector3 CameraDestination
        {
            get => _cameraDestination;
            set => _cameraDestination = value;
        }
        public Vector3 CameraRotation
        {
            get => _cameraRotation;
            set
            {
                _cameraRotation = value;
                UpdateCamRotSinCos();
            }
        }

        private void UpdateCamRotSinCos()
        {
            // Rotations are stored in degrees and converted to radians here.
            _camRotXSin = (float)Math.Sin(CameraRotation.X * Math.PI / 180);
            _camRotXCos = (float)Math.Cos(CameraRotation.X * Math.PI / 180);
            _camRotYSin = (float)Math.Sin(CameraRotation.Y * Math.PI / 180);
            _camRotYCos = (float)Math.Cos(CameraRotation.Y * Math.PI / 180);
        }

        protected override void PrepareRender(SimpleOpenGlControl glControl, RectangleF displayRect2D, bool picking)
        {
            float aspect = glControl.Width / (float)glControl.Height;

            Gl.glMatrixMode(Gl.GL_PROJECTION);
            Gl.glLoadIdentity();
            Gl.glViewport(0, 0, glControl.Width, glControl.Height);
            // A 30° vertical field of view with depth clipped to 4..25600. GetObjectMoveOffsetXY
            // uses the half angle, 15°.
            Glu.gluPerspective(30, aspect, 4, 25600);
            Gl.glGetDoublev(Gl.GL_PROJECTION_MATRIX, _lastProjMtx);

            Gl.glFogf(Gl.GL_FOG_DENSITY, 0);
            Gl.glMatrixMode(Gl.GL_MODELVIEW);

            Gl.glLoadIdentity();

            // The DS projection stays at identity because the GL projection already holds the
            // perspective. The DS model matrix is later loaded with the camera's look-at matrix.
            _context.CommandContext.MatrixMode(DS3D.NtrMatrixMode.Projection);
            _context.CommandContext.Identity();

            _context.CommandContext.MatrixMode(DS3D.NtrMatrixMode.Model);
            _context.CommandContext.Identity();
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, 0);
            Gl.glColor3f(1, 1, 1); //Sets color to white

            if (picking)
            {
                Gl.glClearColor(1f, 1f, 1f, 1f);
                Gl.glDisable(Gl.GL_LINE_SMOOTH);
            }
            else
            {
                Gl.glClearColor(BgColor.R / 255f, BgColor.G / 255f, BgColor.B / 255f, 0f);
                Gl.glEnable(Gl.GL_LINE_SMOOTH);
            }

            Gl.glClearStencil(0);                 //Clear the stencil 
            Gl.glClear(Gl.GL_COLOR_BUFFER_BIT | Gl.GL_DEPTH_BUFFER_BIT | Gl.GL_STENCIL_BUFFER_BIT); //Clear the z-buffer

            // The eye lies on a sphere around the destination. For example, with distance 250,
            // destination at the origin and rotation (0,0), the eye is at (250,0,0); with rotation
            // (90,0) it is at (0,0,250).
            float eyeX = CameraDistance * _camRotXCos * _camRotYCos + CameraDestination.X;
            float eyeY = CameraDistance * _camRotYSin + CameraDestination.Y;
            float eyeZ = CameraDistance * _camRotXSin * _camRotYCos + CameraDestination.Z;

            // When the elevation cosine turns negative, the camera has passed over a pole, so the
            // up vector flips to -Y and the view follows the orbit instead of snapping upright.
            double upY = _camRotYCos < 0 ? -1 : 1;

            Glu.gluLookAt(eyeX, eyeY, eyeZ,
                          CameraDestination.X, CameraDestination.Y, CameraDestination.Z,
                          0, upY, 0);

            // The look-at matrix is kept in double precision for unprojection and copied as floats
            // into the DS context, so group drawing builds on the camera transform.
            Gl.glGetDoublev(Gl.GL_MODELVIEW_MATRIX, _lastMdlMtx);

            var glmat = new float[16];
            Gl.glGetFloatv(Gl.GL_MODELVIEW_MATRIX, glmat);

            _context.CommandContext.LoadMatrix44(new Matrix44(glmat));
        }

        /// <summary>
        /// A held left button pans and takes priority. A held right button rotates. This is reached
        /// only when MouseMove decided no object drag is under way.
        /// </summary>
        protected override void HandleCameraControl(InteractiveRenderControl c, MouseEventArgs e)
        {
            if (_leftDown && (e.Button & MouseButtons.Left) != 0)
            {
                HandleCameraTranslate(e);
                return;
            }

            if ((e.Button & MouseButtons.Right) != 0)
            {
                HandleCameraRotate(e);
            }
        }
        /// <summary>
        /// Moves the destination 1.2 world units per pixel along the camera's right and up
        /// directions, whatever the zoom. For example, at rotation (0,0), dragging 10 pixels right
        /// adds 12 to Z.
        /// </summary>
        private void HandleCameraTranslate(MouseEventArgs e)
        {
            float transX = e.X - _leftLast.X;
            transX *= 1.2f;

            float transY = e.Y - _leftLast.Y;
            transY *= 1.2f;

            _cameraDestination.X -= transX * _camRotXSin;
            _cameraDestination.X -= transY * _camRotXCos * _camRotYSin;
            _cameraDestination.Y += transY * _camRotYCos;
            _cameraDestination.Z += transX * _camRotXCos;
            _cameraDestination.Z -= transY * _camRotXSin * _camRotYSin;
            _leftLast = e.Location;
        }
        /// <summary>
        /// Turns 0.1° per pixel on each axis. The fields are changed directly rather than through
        /// the property, so the sine/cosine cache is refreshed here.
        /// </summary>
        protected void HandleCameraRotate(MouseEventArgs e)
        {
            _cameraRotation.X += (e.X - _rightLast.X) / 10f;
            _cameraRotation.Y += (e.Y - _rightLast.Y) / 10f;
            MathUtil.NormalizeRot(ref _cameraRotation);
            UpdateCamRotSinCos();
            _rightLast = e.Location;
        }

        protected override void HandleObjectMove(InteractiveRenderControl c, MouseEventArgs e)
        {
            GetObjectPosition(_leftDownObject, out Vector3 pos);
            Vector3 moveOffset;
            if (MousePlane == Mouse3DPlane.XZ)
            {
                moveOffset = GetObjectMoveOffsetXZ(c, e, pos);
            }
            else
            {
                moveOffset = GetObjectMoveOffsetXY(c, e, pos);
            }
            SetObjectPosition(_leftDownObject, pos + moveOffset);
            _leftLast = e.Location;
            c.NotifySelectionChanged();
        }

        /// <summary>
        /// Moves the object parallel to the screen so it keeps pace with the cursor at its own
        /// depth. The eye-to-object vector is projected onto the view direction to get that depth,
        /// and each pixel then covers 2·tan(15°)·depth/height world units. For example, at depth
        /// 250 and height 500, one pixel is about 0.27 units. Screen Y is negated because it grows
        /// downward.
        /// </summary>
        private Vector3 GetObjectMoveOffsetXY(InteractiveRenderControl c, MouseEventArgs e, Vector3 oldPos)
        {
            float dragX = e.X - _leftLast.X;
            float dragY = e.Y - _leftLast.Y;
            Vector3 diff = new Vector3(
                CameraDistance * _camRotXCos * _camRotYCos + CameraDestination.X,
                CameraDistance * _camRotYSin + CameraDestination.Y,
                CameraDistance * _camRotXSin * _camRotYCos + CameraDestination.Z) - oldPos;
            float distance = (diff.X * _camRotXCos + diff.Z * _camRotXSin) * _camRotYCos + diff.Y * _camRotYSin;

            dragX *= 2 * (float)Math.Tan(15.0 / 180 * Math.PI) * ((float)c.GlControl.Width / c.GlControl.Height) / c.GlControl.Width * distance;
            dragY *= -(2 * (float)Math.Tan(15.0 / 180 * Math.PI) / c.GlControl.Height) * distance;

            return new Vector3(
                dragX * _camRotXSin - dragY * _camRotXCos * _camRotYSin,
                dragY * _camRotYCos,
                -(dragX * _camRotXCos + dragY * _camRotXSin * _camRotYSin));
        }

        private Vector3 GetObjectMoveOffsetXZ(InteractiveRenderControl c, MouseEventArgs e, Vector3 oldPos)
        {
            // The mouse ray is intersected with a horizontal plane at the object's current height.
            GetMouseRay(c.GlControl, e.Location, out var near, out var far);
            near.Y -= oldPos.Y;
            far.Y -= oldPos.Y;
            Vector3 normal = new Vector3(0, 1, 0);
            Vector3 point = new Vector3(0, oldPos.Y, 0);

            Vector3 dLine = far - near;
            float denominator = normal.Dot(near);
            float r = normal.Dot(dLine);

            var p = near + ((point - denominator) / r) * dLine;
            Vector3 destOffset;
            // A NaN intersection, such as 0/0 from a ray lying in the plane, leaves the object
            // where it is.
            if (float.IsNaN(p.X) || float.IsNaN(p.Y) || float.IsNaN(p.Z))
            {
                destOffset = new Vector3(0, 0, 0);
            }
            else
            {
                destOffset = p - oldPos;
            }

            //Collision hack
            if (Collision != null && (Control.ModifierKeys & Keys.Control) != 0)
            {
                float y = Collision.GetYForPoint(oldPos + new Vector3(destOffset.X, 1, destOffset.Z));
                if (!float.IsNaN(y))
                    destOffset.Y = y - oldPos.Y;
            }

            return destOffset;
        }

        public override void GetMouseRay(SimpleOpenGlControl glControl, Point point, out Vector3 near, out Vector3 far)
        {
            // Unprojects the cursor at window depths 0 and 1, giving the points where the ray
            // meets the near and far planes. Window Y is flipped to GL's bottom-left origin.
            Glu.gluUnProject(point.X, glControl.Height - point.Y, 0,
                                _lastMdlMtx, _lastProjMtx, new[] { 0, 0, glControl.Width, glControl.Height },
                                out double nx, out double ny, out double nz);

            near = new Vector3((float)nx, (float)ny, (float)nz);

            Glu.gluUnProject(point.X, glControl.Height - point.Y, 1,
                                _lastMdlMtx, _lastProjMtx, new[] { 0, 0, glControl.Width, glControl.Height },
                                out double fx, out double fy, out double fz);

            far = new Vector3((float)fx, (float)fy, (float)fz);
        }

        public override void Scroll(InteractiveRenderControl c, MouseEventArgs e)
        {
            // One wheel notch (delta 120) moves 57.6 units, or ten times that (576) with Shift
            // held.
            float scroll = (Control.ModifierKeys & Keys.Shift) == Keys.Shift
                                        ? e.Delta / 10f * 32f * 1.5f
                                        : e.Delta / 100f * 32f * 1.5f;
            
            // Zooming is skipped while a selected object is being dragged with the left button.
            // The live Control.MouseButtons state is checked as well as _leftDown.
            if (_leftDownObject == null || !c.SelectedObjects.Contains(_leftDownObject) ||
                !_leftDown || (Control.MouseButtons & MouseButtons.Left) == 0)
            {
                GetMouseRay(c.GlControl, e.Location, out Vector3 nearV, out Vector3 farV);
                Vector3 ray = (farV - nearV).Normalize();

                // Zoom moves the destination along the ray through the cursor rather than changing
                // CameraDistance. The camera therefore moves toward the point under the cursor and
                // keeps its orbit radius.
                _cameraDestination += scroll * ray;
            }

            c.Invalidate();
        }
    }
}
