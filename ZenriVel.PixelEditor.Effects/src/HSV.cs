/*
 * Converts colours between RGB and HSV, with hue, saturation and value each a fraction from 0 to
 * 1. HSV2Color picks one of six hue sectors and builds the channels from the value and the lowest
 * channel level. Color2HSV takes hue from Color.GetHue and the other two from the channel maximum
 * and minimum.
 */
using System;
using System.Drawing;

namespace ZenriVel.PixelEditor.Effects
{
    /// <summary>
    /// Each component is a fraction in 0..1; hue 0.5 stands for 180 degrees.
    /// </summary>
    public struct HSVValue
    {
        public double hue;
        public double saturation;
        public double value;
    }

    public static class HSV
    {
        public static Color HSV2Color(HSVValue hsv)
        {
            double r, g, b;

            if (hsv.saturation == 0)
            {
                r = hsv.value;
                g = hsv.value;
                b = hsv.value;
            }
            else
            {
                // Scaling to 0..6 gives the sector in i and the position inside it in f. E.g. hue
                // 0.25 gives h 1.5, sector 1 and f 0.5, so red drops to value*(1-s*0.5) while
                // green stays at the full value.
                double h = hsv.hue * 6;
                int i = (int)h;
                double f = h - i;

                double lowest = hsv.value * (1 - hsv.saturation);
                // Hue 1.0 gives i of 6, which the modulo folds back into sector 0.
                switch (i % 6)
                {
                    case 0:
                        r = hsv.value;
                        g = hsv.value * (1 - (hsv.saturation * (1 - f)));
                        b = lowest;
                        break;
                    case 1:
                        r = hsv.value * (1 - (hsv.saturation * f));
                        g = hsv.value;
                        b = lowest;
                        break;
                    case 2:
                        r = lowest;
                        g = hsv.value;
                        b = hsv.value * (1 - (hsv.saturation * (1 - f)));
                        break;
                    case 3:
                        r = lowest;
                        g = hsv.value * (1 - (hsv.saturation * f));
                        b = hsv.value;
                        break;
                    case 4:
                        r = hsv.value * (1 - (hsv.saturation * (1 - f)));
                        g = lowest;
                        b = hsv.value;
                        break;
                    default: // case 5:
                        r = hsv.value;
                        g = lowest;
                        b = hsv.value * (1 - (hsv.saturation * f));
                        break;
                }
            }

            // Channels are truncated, not rounded: a channel of 0.5 gives 127.
            return Color.FromArgb((byte)(r * 255), (byte)(g * 255), (byte)(b * 255));
        }

        public static HSVValue Color2HSV(Color color)
        {
            HSVValue result = new HSVValue();
            int max = Math.Max(color.R, Math.Max(color.G, color.B));
            int min = Math.Min(color.R, Math.Min(color.G, color.B));

            // GetHue returns degrees from 0 to 360, so dividing by 360 gives the 0..1 hue.
            result.hue = color.GetHue() / 360;
            // Black gives zero so the division by max is never by zero; e.g. max 200 and min 50
            // give 0.75.
            result.saturation = (max == 0) ? 0 : (1d - (1d * min / max));
            result.value = max / 255d;

            return result;
        }
    }
}
