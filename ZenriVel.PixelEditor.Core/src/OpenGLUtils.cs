using System.Drawing;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace ZenriVel.PixelEditor.Core
{
    /// <summary>Settings every GL window shares.</summary>
    public static class OpenGLUtils
    {
        /// <summary>
        /// Screen pixels per Windows Forms pixel: the display's scaling, 1.0 where there is none.
        /// </summary>
        public static float PixelScalingFactor
        {
            get
            {
                using (Graphics g = Graphics.FromHwnd(System.IntPtr.Zero))
                {
                    return g.DpiX / 96.0f;
                }
            }
        }

        /// <summary>
        /// Makes the viewport cover the whole control and leaves the projection plain, so each
        /// painter puts its own GL.Ortho on the model view. A control without its window has no
        /// context yet; its Load sets the viewport later.
        /// </summary>
        public static void SetupViewport(GLControl control)
        {
            if (!control.IsHandleCreated) return;
            control.MakeCurrent();
            float scale = PixelScalingFactor;
            GL.Viewport(0, 0, (int)(control.Width * scale), (int)(control.Height * scale));
            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadIdentity();
            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadIdentity();
        }
    }
}
