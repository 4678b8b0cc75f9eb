// Stand-in for OpenTK's GLControl (OpenTK.GLControl is not served; OpenTK 2.0.0 is): a UserControl with its
// own OpenGL context on the control's X11 window under Mono.
using System;
using System.Reflection;
using System.Windows.Forms;
using OpenTK.Graphics;
using OpenTK.Platform;

namespace OpenTK
{
    /// <summary>
    /// A control that OpenGL draws on. The context is made when the control gets its window, so
    /// Load (raised by UserControl after that) finds it ready; each control has its own context,
    /// and MakeCurrent chooses which one the GL calls go to.
    /// </summary>
    public class GLControl : UserControl
    {
        private static bool toolkitReady;
        private IGraphicsContext context;
        private IWindowInfo window;
        private bool vsync;

        public GLControl()
        {
            // GL draws the whole window, so Windows Forms must neither erase it nor paint it
            // through an off-screen buffer that would cover the GL picture.
            SetStyle(ControlStyles.Opaque | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.DoubleBuffer, false);
        }

        public bool VSync
        {
            get { return vsync; }
            set
            {
                vsync = value;
                if (context != null) context.SwapInterval = value ? 1 : 0;
            }
        }

        /// <summary>Makes this control's context the one GL calls go to.</summary>
        public void MakeCurrent()
        {
            if (context == null) throw new InvalidOperationException("The GLControl has no context before its window exists.");
            context.MakeCurrent(window);
        }

        public void SwapBuffers()
        {
            MakeCurrent();
            context.SwapBuffers();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            if (!toolkitReady)
            {
                Toolkit.Init(new ToolkitOptions { Backend = PlatformBackend.PreferX11 });
                toolkitReady = true;
            }
            // Mono's X11 driver keeps its display connection, root window and screen in static fields.
            Type x11 = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11");
            BindingFlags flags = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
            IntPtr display = (IntPtr)x11.GetField("DisplayHandle", flags).GetValue(null);
            IntPtr root = (IntPtr)x11.GetField("RootWindow", flags).GetValue(null);
            int screen = (int)x11.GetField("ScreenNo", flags).GetValue(null);
            window = Utilities.CreateX11WindowInfo(display, screen, Handle, root, IntPtr.Zero);
            context = new GraphicsContext(GraphicsMode.Default, window);
            context.MakeCurrent(window);
            ((IGraphicsContextInternal)context).LoadAll();
            context.SwapInterval = vsync ? 1 : 0;
            base.OnHandleCreated(e);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            if (context != null)
            {
                context.Dispose();
                context = null;
            }
            base.OnHandleDestroyed(e);
        }

        protected override void OnResize(EventArgs e)
        {
            if (context != null)
            {
                // Mesa draws the first frame after a resize at the old size unless the new size
                // is taken up by a swap first.
                context.Update(window);
                context.MakeCurrent(window);
                context.SwapBuffers();
            }
            base.OnResize(e);
        }
    }
}
