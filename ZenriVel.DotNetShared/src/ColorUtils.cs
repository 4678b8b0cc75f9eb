using System;
using System.Drawing;

namespace ZenriVel.DotNetShared
{
    public static class ColorUtils
    {
        /// <summary>
        /// Blends two colours part by part: ratio 0 gives c1, 1 gives c2; the ratio is clamped to
        /// 0..1.
        /// </summary>
        public static Color Get2ColorBlend(Color c1, Color c2, double ratio)
        {
            ratio = Math.Max(0.0, Math.Min(1.0, ratio));
            return Color.FromArgb(
                Blend(c1.A, c2.A, ratio),
                Blend(c1.R, c2.R, ratio),
                Blend(c1.G, c2.G, ratio),
                Blend(c1.B, c2.B, ratio));
        }

        public static Color Get2ColorBlend(ColorPair pair, double ratio)
        {
            return Get2ColorBlend(pair.startColor, pair.endColor, ratio);
        }

        private static int Blend(int from, int to, double ratio)
        {
            return (int)Math.Round(from + (to - from) * ratio);
        }
    }
}
