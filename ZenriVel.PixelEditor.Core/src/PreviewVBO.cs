using System;
using System.Collections.Generic;
using System.Drawing;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

namespace ZenriVel.PixelEditor.Core
{
    public partial class PreviewClass
    {
        private readonly PreviewVBO m_vbo = new PreviewVBO();

        public PreviewVBO vbo { get { return m_vbo; } }

        /// <summary>
        /// Rebuilds the vertex data of every pixel in preview units, AspectRatio wide and one high
        /// from the preview's bottom left corner; PaintPreview fits those units to the window.
        /// </summary>
        public void UpdateVBO(int width, int height)
        {
            var vertices = new List<float>();
            m_vbo.Props.Clear();
            foreach (PropClass prop in Props)
            {
                m_vbo.Props.Add(prop);
                for (int i = 0; i < prop.PixelCount; i++)
                {
                    PointF p = prop.PixelLocation(i);
                    vertices.Add(p.X * (float)AspectRatio);
                    vertices.Add(p.Y);
                }
            }
            m_vbo.Vertices = vertices.ToArray();
        }
    }

    /// <summary>
    /// The vertex buffer of a preview's pixels, in GL buffer objects shared by every context: the
    /// places, sent once by SendVertexData, and the colours, sent for each frame by Draw.
    /// </summary>
    public class PreviewVBO
    {
        private int[] m_Buffers = new int[2];

        /// <summary>The props whose pixels the vertices hold, in order.</summary>
        internal List<PropClass> Props = new List<PropClass>();
        internal float[] Vertices = new float[0];

        /// <summary>
        /// Makes the buffers the first time a current GL context is there to ask; false when there
        /// is none yet or the driver gives none.
        /// </summary>
        public bool BuffersCreated
        {
            get
            {
                if (m_Buffers[0] == 0 && GraphicsContext.CurrentContext != null) GL.GenBuffers(2, m_Buffers);
                return m_Buffers[0] != 0;
            }
        }

        public void SendVertexData()
        {
            if (!BuffersCreated) return;
            GL.BindBuffer(BufferTarget.ArrayBuffer, m_Buffers[0]);
            GL.BufferData(BufferTarget.ArrayBuffer, (IntPtr)(Vertices.Length * sizeof(float)), Vertices, BufferUsageHint.StaticDraw);
            GL.BindBuffer(BufferTarget.ArrayBuffer, 0);
        }

        /// <summary>
        /// Draws every pixel as a GL point in the colour given (three bytes a pixel, in vertex order),
        /// each prop with its own point size.
        /// </summary>
        internal void Draw(byte[] colors, float[] pointSizes)
        {
            if (!BuffersCreated) return;
            GL.BindBuffer(BufferTarget.ArrayBuffer, m_Buffers[1]);
            GL.BufferData(BufferTarget.ArrayBuffer, (IntPtr)colors.Length, colors, BufferUsageHint.StreamDraw);
            GL.ColorPointer(3, ColorPointerType.UnsignedByte, 0, IntPtr.Zero);
            GL.BindBuffer(BufferTarget.ArrayBuffer, m_Buffers[0]);
            GL.VertexPointer(2, VertexPointerType.Float, 0, IntPtr.Zero);
            GL.BindBuffer(BufferTarget.ArrayBuffer, 0);
            GL.EnableClientState(ArrayCap.VertexArray);
            GL.EnableClientState(ArrayCap.ColorArray);
            int first = 0;
            for (int p = 0; p < Props.Count; p++)
            {
                GL.PointSize(pointSizes[p]);
                GL.DrawArrays(PrimitiveType.Points, first, Props[p].PixelCount);
                first += Props[p].PixelCount;
            }
            GL.DisableClientState(ArrayCap.ColorArray);
            GL.DisableClientState(ArrayCap.VertexArray);
        }
    }
}
