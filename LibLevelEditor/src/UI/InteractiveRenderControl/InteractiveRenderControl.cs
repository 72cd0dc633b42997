/*
 * Hosts an OpenGL child control and drives one selected RenderEntity out of an observable list.
 * Choosing an entity initializes it against a shared TextureManager, and only after that do paint,
 * resize, invalidate and mouse events reach it. Every draw and every mouse event is given the
 * rectangle from GetDisplayRect, which derives world bounds from Viewport, ViewportOffset and the
 * GL control's size. The selected objects are held here and passed to the entity on each render.
 * Delete and Escape edit that list and raise SelectionChanged and SectionChanged so listeners can
 * refresh.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LibFoundation.Math;
using LibLevelEditor.OpenGl;
using LibLevelEditor.UI.InteractiveRenderControl.RenderEntities;
using LibLevelEditor.UI.InteractiveRenderControl.RenderGroups;

namespace LibLevelEditor.UI.InteractiveRenderControl
{
    public class InteractiveRenderControl : UserControl
    {
        /// <summary>
        /// One texture manager lives for the whole control and is reused each time an entity is
        /// initialized; InitializeEntity unbinds all its textures first.
        /// </summary>
        private readonly TextureManager _textureManager = new TextureManager();

        /// <summary>
        /// Gate for Render and the mouse handlers; it is false while no entity is selected and
        /// while one is being initialized.
        /// </summary>
        private bool _initialized;
        private RenderEntity _selectedRenderEntity;
        /// <summary>
        /// Backing field for Viewport, always kept between MinimumViewport and MaximumViewport by
        /// its setter.
        /// </summary>
        private float _viewport;

        private IContainer components;
        private OpenGl.SimpleOpenGlControl simpleOpenGlControl1;

        #region UI

        public event EventHandler SelectionChanged;
        public event EventHandler SectionChanged;

        public OpenGl.SimpleOpenGlControl GlControl => simpleOpenGlControl1;

        #endregion

        #region Construction

        public InteractiveRenderControl()
        {
            RenderEntities = new ObservableCollection<RenderEntity>();
            // Subscribing before any entity is added lets the first Add select that entity
            // automatically.
            RenderEntities.CollectionChanged += RenderEntities_CollectionChanged;

            SelectedObjects = new List<SelectedObject>();
            // The limits must be set before Viewport, because its setter clamps against them; with
            // both still 0, any start value would clamp to 0.
            MaximumViewport = 8192.0f;
            MinimumViewport = 256.0f;
            Viewport = MaximumViewport;
            ViewportOffset = new Vector2(0.0f, 0.0f);

            InitializeComponent();

            MouseWheel += OnMouseWheel;
            Invalidated += InteractiveRenderControl_Invalidated;
        }

        /// <summary>
        /// Delete and Escape are handled here, and the key is still passed to the base afterwards,
        /// so other key handling goes on as usual.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Delete)
            {
                // Each selected object is offered to every group of the current entity, and the
                // bool each group returns is ignored.
                foreach (var selectedObject in SelectedObjects)
                {
                    foreach (RenderGroup renderGroup in SelectedRenderEntity.RenderGroups)
                        renderGroup.RemoveObject(selectedObject.Object);
                }

                // The list is cleared after the loop, not inside it, so it stays unchanged while
                // it is being enumerated.
                SelectedObjects.Clear();
                NotifySelectionChanged();
                // Deleting changes the section data, so SectionChanged is raised as well; Escape
                // only drops the selection.
                NotifySectionChanged();

                Render();
            }
            else if (keyData == Keys.Escape)
            {
                SelectedObjects.Clear();
                NotifySelectionChanged();

                Render();
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Any Invalidate call redraws at once through Render.
        /// </summary>
        private void InteractiveRenderControl_Invalidated(object sender, InvalidateEventArgs e)
        {
            Render();
        }

        private void OnMouseWheel(object sender, MouseEventArgs e)
        {
            if (!_initialized)
                return;

            SelectedRenderEntity.Scroll(this, e);
        }

        /// <summary>
        /// The first entity added becomes selected, since Count is 1 right after that add. Removing
        /// the selected entity clears the selected objects and sets the selection to null, which
        /// stops rendering until another entity is chosen.
        /// </summary>
        private void RenderEntities_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add && RenderEntities.Count == 1)
                SelectedRenderEntity = RenderEntities[0];
            else if (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems.Contains(SelectedRenderEntity))
            {
                SelectedObjects.Clear();
                SelectedRenderEntity = null;
            }
        }

        #endregion

        #region Properties

        public List<SelectedObject> SelectedObjects { get; private set; }
        public ObservableCollection<RenderEntity> RenderEntities { get; private set; }

        /// <summary>
        ///     The set of render groups to be rendered.
        /// </summary>
        public RenderEntity SelectedRenderEntity
        {
            get { return _selectedRenderEntity; }
            // Only null or a member of RenderEntities is accepted; any other value throws
            // ArgumentException before the field changes. Every accepted set, even to the same
            // entity, runs InitializeEntity again.
            set
            {
                if (RenderEntities.Contains(value) || value == null)
                {
                    _selectedRenderEntity = value;
                }
                else
                {
                    throw new ArgumentException();
                }

                InitializeEntity();
            }
        }

        /// <summary>
        ///     Viewport will maximal be this value.
        /// </summary>
        public float MaximumViewport { get; set; }

        /// <summary>
        ///     Viewport will minimal be this value.
        /// </summary>
        public float MinimumViewport { get; set; }

        /// <summary>
        ///     Distance in game units from topleft to bottomright.
        /// </summary>
        public float Viewport
        {
            get { return _viewport; }
            // Out-of-range values are clamped rather than rejected: with the constructor's limits,
            // setting 10000 stores 8192 and setting 100 stores 256.
            set
            {
                if (value > MaximumViewport)
                    _viewport = MaximumViewport;
                else if (value < MinimumViewport)
                    _viewport = MinimumViewport;
                else
                    _viewport = value;
            }
        }

        /// <summary>
        ///     Offset the viewport relative to the default.
        /// </summary>
        public Vector2 ViewportOffset { get; set; }

        /// <summary>
        ///     Toggle Fog.
        /// </summary>
        public bool FogEnabled { get; set; }

        public float FogDensity { get; set; }

        public Color FogColor { get; set; }

        public float FogAlpha { get; set; }

        #endregion

        #region Functions

        /// <summary>
        /// Load runs initialization again for an entity that was selected before the control
        /// loaded.
        /// </summary>
        private void InteractiveRenderControl_Load(object sender, EventArgs e)
        {
            InitializeEntity();
        }

        /// <summary>
        /// _initialized is cleared first, so an empty selection leaves the control not drawing. It
        /// reloads the GL entry points and unbinds the 2D texture and all managed textures before
        /// the entity binds its own, then draws once.
        /// </summary>
        private void InitializeEntity()
        {
            _initialized = false;
            if (_selectedRenderEntity == null)
                return;

            Tao.OpenGl.Gl.ReloadFunctions();
            Tao.OpenGl.Gl.glBindTexture(Tao.OpenGl.Gl.GL_TEXTURE_2D, 0);
            _textureManager.UnbindAllTextures();

            _selectedRenderEntity.Initialize(_textureManager);

            _initialized = true;
            Render();
        }

        /// <summary>
        /// Uses the larger of the two units-per-pixel ratios, so 2*Viewport always spans the
        /// shorter side, and centres the rectangle on the origin. Example: Viewport 8192 on a
        /// 375x307 control gives 53.37 per pixel from the height, so the rectangle is about 20013
        /// by 16384 with its corner at (-10007, -8192). With the flag set, ViewportOffset shifts
        /// only that corner.
        /// </summary>
        public RectangleF GetDisplayRect(bool addViewportOffset)
        {
            var widthRatio = Viewport/simpleOpenGlControl1.Width;
            widthRatio *= 2;
            var heightRatio = Viewport/simpleOpenGlControl1.Height;
            heightRatio *= 2;
            var ratio = widthRatio > heightRatio ? widthRatio : heightRatio;

            if (addViewportOffset)
            {
                return new RectangleF(-(ratio*simpleOpenGlControl1.Width)/2 + ViewportOffset.X,
                    -(ratio*simpleOpenGlControl1.Height)/2 + ViewportOffset.Y, ratio*simpleOpenGlControl1.Width,
                    ratio*simpleOpenGlControl1.Height);
            }

            return new RectangleF(-(ratio*simpleOpenGlControl1.Width)/2, -(ratio*simpleOpenGlControl1.Height)/2,
                ratio*simpleOpenGlControl1.Width, ratio*simpleOpenGlControl1.Height);
        }

        /// <summary>
        /// Draws nothing until an entity is initialized, then renders it with the offset display
        /// rectangle and the current selection.
        /// </summary>
        private void Render()
        {
            if (!_initialized)
                return;

            SelectedRenderEntity.Render(simpleOpenGlControl1, GetDisplayRect(true), SelectedObjects, false, default(Vector2));

            // Copy from buffer to screen.
            simpleOpenGlControl1.Refresh();
        }

        private void simpleOpenGlControl1_Resize(object sender, EventArgs e)
        {
            Render();
            Render(); // totally needed to avoid artifacts
        }

        private void InteractiveRenderControl_Paint(object sender, PaintEventArgs e)
        {
            Render();
        }

        /// <summary>
        /// Mouse events reach the entity only once it is initialized, each with the display
        /// rectangle recomputed for the current size and viewport.
        /// </summary>
        private void simpleOpenGlControl1_MouseDown(object sender, MouseEventArgs e)
        {
            if (!_initialized)
                return;

            SelectedRenderEntity.MouseDown(this, GetDisplayRect(true), e);
        }

        private void simpleOpenGlControl1_MouseUp(object sender, MouseEventArgs e)
        {
            if (!_initialized)
                return;

            SelectedRenderEntity.MouseUp(this, GetDisplayRect(true), e);
        }

        public void DestroyGl()
        {
            simpleOpenGlControl1.DestroyContexts();
        }

        private void simpleOpenGlControl1_MouseMove(object sender, MouseEventArgs e)
        {
            if (!_initialized)
                return;

            SelectedRenderEntity.MouseMove(this, GetDisplayRect(true), e);
        }

        public void NotifySelectionChanged()
        {
            // Handlers receive this control as sender and null as event args.
            SelectionChanged?.Invoke(this, null);
        }

        public void NotifySectionChanged()
        {
            SectionChanged?.Invoke(this, null);
        }

        #endregion

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Wires the GL control's mouse and resize events and this control's Load and Paint events.
        /// The GL control fills the whole control, so its size is the one GetDisplayRect uses.
        /// </summary>
        private void InitializeComponent()
        {
            simpleOpenGlControl1 = new OpenGl.SimpleOpenGlControl();
            SuspendLayout();
            // 
            // simpleOpenGlControl1
            // 
            simpleOpenGlControl1.AccumBits = 0;
            simpleOpenGlControl1.AutoCheckErrors = false;
            simpleOpenGlControl1.AutoFinish = false;
            simpleOpenGlControl1.AutoMakeCurrent = true;
            simpleOpenGlControl1.AutoSwapBuffers = true;
            simpleOpenGlControl1.BackColor = Color.Black;
            simpleOpenGlControl1.ColorBits = 32;
            simpleOpenGlControl1.DepthBits = 24;
            simpleOpenGlControl1.Dock = DockStyle.Fill;
            simpleOpenGlControl1.Location = new Point(0, 0);
            simpleOpenGlControl1.Name = "simpleOpenGlControl1";
            simpleOpenGlControl1.Size = new Size(375, 307);
            simpleOpenGlControl1.StencilBits = 0;
            simpleOpenGlControl1.TabIndex = 0;
            simpleOpenGlControl1.VSync = false;
            simpleOpenGlControl1.MouseDown += simpleOpenGlControl1_MouseDown;
            simpleOpenGlControl1.MouseMove += simpleOpenGlControl1_MouseMove;
            simpleOpenGlControl1.MouseUp += simpleOpenGlControl1_MouseUp;
            simpleOpenGlControl1.Resize += simpleOpenGlControl1_Resize;
            // 
            // InteractiveRenderControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(simpleOpenGlControl1);
            DoubleBuffered = true;
            Name = "InteractiveRenderControl";
            Size = new Size(375, 307);
            Load += InteractiveRenderControl_Load;
            Paint += InteractiveRenderControl_Paint;
            ResumeLayout(false);
        }

        #endregion
    }
}
