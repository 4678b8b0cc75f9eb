using System;

namespace ZenriVel.PixelEditor.Core
{
    /// <summary>SKELETON (issue 3): dimming curves read from a folder of curve files.</summary>
    public static class DimmingCurveCollection
    {
        public static void WriteDefaultCurveFiles(string folder) { throw new NotImplementedException(); }
        public static void LoadCurves(string folder) { throw new NotImplementedException(); }
    }
}
