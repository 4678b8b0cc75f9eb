using System;
using System.Drawing;

namespace ZenriVel.PixelEditor.Core
{
    /// <summary>SKELETON (issue 5): drawing previews and effects with OpenGL, and the lights.</summary>
    public static class SharedOutput
    {
        public static bool FastPlaybackMarker { get; set; }
        public static bool ShowBackgroundImageOnPlayback { get; set; }
        public static void SetBackground(string filename) { throw new NotImplementedException(); }
        public static void PaintPreview(SequenceClass seq, int tick, Size size, bool lights) { throw new NotImplementedException(); }
        public static RectangleF SetScaleForEffectPlayback(IPropOrGroup prop, Size size) { throw new NotImplementedException(); }
        public static void PaintMix(IPropPlayback item, MixChannel channel, RectangleF area, bool lights) { throw new NotImplementedException(); }
    }
}
