using System;

namespace ZenriVel.PixelEditor.Core
{
    public partial class PreviewClass
    {
        public PreviewVBO vbo { get { throw new NotImplementedException(); } }

        /// <summary>SKELETON (issue 5): rebuilds the vertex data of every pixel, scaled to a window of this size.</summary>
        public void UpdateVBO(int width, int height) { throw new NotImplementedException(); }
    }

    /// <summary>SKELETON (issue 5): the vertex buffer of a preview's pixels.</summary>
    public class PreviewVBO
    {
        public bool BuffersCreated { get { throw new NotImplementedException(); } }
        public void SendVertexData() { throw new NotImplementedException(); }
    }
}
