using System;
using ZenriVel.PixelEditor.Effects;

namespace ZenriVel.PixelEditor.Core
{
    /// <summary>
    /// SKELETON (issue 3): one or two effects of the library mixed onto a prop or group. The
    /// effect string (Parms2String / String2Parms) is the one format used by the effect
    /// generator, the clipboard, the grid's events and the .lpe file; it never holds a tab, a
    /// newline, '^' or '~'.
    /// </summary>
    public class rgbEffectsMixClass : IPropPlayback
    {
        public rgbEffectsMixClass() { throw new NotImplementedException(); }
        public rgbEffectsMixClass(IPropOrGroup prop) { throw new NotImplementedException(); }

        public IPropOrGroup PropOrGroup { get; set; }
        public long expectedTicks { get { throw new NotImplementedException(); } }
        public int RecommendedThumbnailFrame { get { throw new NotImplementedException(); } }

        public void String2Parms(string effectString, long startTick, long durationTicks) { throw new NotImplementedException(); }
        public string Parms2String() { throw new NotImplementedException(); }
        public string ShortName() { throw new NotImplementedException(); }
        public bool IsNone() { throw new NotImplementedException(); }
        public void Restart() { throw new NotImplementedException(); }
        public void DoTick(int tick) { throw new NotImplementedException(); }
        public rgbArrayClass GetFrame(MixChannel channel) { throw new NotImplementedException(); }
        public void LoadXlights3Parms(string[] fields) { throw new NotImplementedException(); }

        /// <summary>Which effects make the output: the first (left), the second (right) or both mixed.</summary>
        public MixChannel Channel { get; set; }
        public MixBrightnessMode BrightnessMode { get; set; }

        /// <summary>The effect in slot 0 or 1; null when the slot is empty.</summary>
        public EffectBaseClass GetEffect(int slot) { throw new NotImplementedException(); }
        /// <summary>Puts a new effect of the library (by name) with its default parameters into a slot; null or "" empties it.</summary>
        public EffectBaseClass SetEffect(int slot, string effectName) { throw new NotImplementedException(); }
        /// <summary>The palette of a slot, in PaletteClass.Palette2String form.</summary>
        public string GetPalette(int slot) { throw new NotImplementedException(); }
        public void SetPalette(int slot, string paletteString) { throw new NotImplementedException(); }
    }
}
