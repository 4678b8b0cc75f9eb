using System;

namespace ZenriVel.PixelEditor.Core
{
    /// <summary>SKELETON (issue 5): the vertex buffer of a preview's pixels.</summary>
    public class PreviewVBO
    {
        public bool BuffersCreated { get { throw new NotImplementedException(); } }
        public void SendVertexData() { throw new NotImplementedException(); }
    }
}
