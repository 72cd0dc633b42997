/*
 * The GL view that the render control draws into, on OpenTK's GLControl, with the settings of the
 * Windows control it replaces. The pixel format is fixed when it is built: 32-bit RGBA, a 24-bit
 * depth buffer, no stencil or accumulation buffer, double-buffered, which is what the designer
 * sets. The context is made with the window and made current before every event that leads to a
 * render (its own mouse, resize and paint events, and its parent's invalidation and paint), since
 * nothing on the render path calls MakeCurrent.
 */
using System;
using System.Windows.Forms;
using OpenTK;
using OpenTK.Graphics;
using Tao.OpenGl;

namespace LibLevelEditor.OpenGl
{
    public class SimpleOpenGlControl : GLControl
    {
        private Control _parent;

        public SimpleOpenGlControl()
            : base(new GraphicsMode(new ColorFormat(8, 8, 8, 8), 24, 0, 0, ColorFormat.Empty, 2))
        {
        }

        public int AccumBits { get; set; }
        public int ColorBits { get; set; } = 32;
        public int DepthBits { get; set; } = 24;
        public int StencilBits { get; set; }

        /// <summary>
        /// Throw on a GL error after each paint.
        /// </summary>
        public bool AutoCheckErrors { get; set; }

        /// <summary>
        /// Wait for GL to finish before the buffers are swapped.
        /// </summary>
        public bool AutoFinish { get; set; }

        public bool AutoMakeCurrent { get; set; } = true;
        public bool AutoSwapBuffers { get; set; } = true;

        /// <summary>
        /// Drops the GL context together with the window it draws into.
        /// </summary>
        public void DestroyContexts()
        {
            if (IsHandleCreated)
                DestroyHandle();
        }

        private void MakeCurrentIfReady(object sender = null, EventArgs e = null)
        {
            if (IsHandleCreated && !IsDisposed && !Context.IsCurrent)
                MakeCurrent();
        }

        protected override void OnParentChanged(EventArgs e)
        {
            if (_parent != null)
            {
                _parent.Invalidated -= MakeCurrentIfReady;
                _parent.Paint -= MakeCurrentIfReady;
            }
            _parent = Parent;
            if (_parent != null)
            {
                _parent.Invalidated += MakeCurrentIfReady;
                _parent.Paint += MakeCurrentIfReady;
            }
            base.OnParentChanged(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (AutoMakeCurrent)
                MakeCurrentIfReady();
            base.OnPaint(e);
            if (AutoFinish)
                Gl.glFinish();
            if (AutoCheckErrors)
            {
                int error = Gl.glGetError();
                if (error != Gl.GL_NO_ERROR)
                    throw new InvalidOperationException("OpenGL error " + error);
            }
            if (AutoSwapBuffers)
                SwapBuffers();
        }

        protected override void OnResize(EventArgs e)
        {
            MakeCurrentIfReady();
            base.OnResize(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            MakeCurrentIfReady();
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            MakeCurrentIfReady();
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            MakeCurrentIfReady();
            base.OnMouseUp(e);
        }
    }
}
