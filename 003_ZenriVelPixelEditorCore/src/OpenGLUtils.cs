using System;
using OpenTK;

namespace ZenriVel.PixelEditor.Core
{
    /// <summary>SKELETON (issue 5).</summary>
    public static class OpenGLUtils
    {
        public static float PixelScalingFactor { get { throw new NotImplementedException(); } }
        public static void SetupViewport(GLControl control) { throw new NotImplementedException(); }
    }
}
