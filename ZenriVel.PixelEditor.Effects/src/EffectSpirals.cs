/*
 * Draws slanted colored bands that wrap across the buffer width and slide sideways over time.
 * Render adds to the state field in proportion to width and speed and derives a start column from
 * it. For each band it then fills adjacent columns, shifting each row by a slope taken from the
 * rotation range. The band count is the palette size times the repeat range, and the thickness can
 * pulse with the effect tick. Blend and the 3D trail change only how each pixel's color is chosen.
 * Parameters round-trip by position through Parms2String and String2Parms.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ZenriVel.PixelEditor.Effects
{
    internal sealed class EffectSpirals:JalneVia 
    {
        public enum SpiralDirection
        {
            left_to_right,
            right_to_left
        }

        public enum Spiral_3D
        {
            none,
            trail_left,
            trail_right
        }

        /// <summary>
        /// Accumulated horizontal travel. It is kept across frames and zeroed only by ResetState
        /// for a new effect.
        /// </summary>
        private double state;
        private IntRange m_Palette_Repeat = new IntRange(1, 5, "1", "5");
        private IntRange m_Rotation = new IntRange(-100, 100, "Left", "Right");
        private IntRange m_Thickness = new IntRange(0, 100, "Thin", "Fat");
        private IntRange m_Thickness_Change = new IntRange(0, 15, "None", "Max");
        private IntRange m_Speed = new IntRange(0, speedMax, "Slow", "Fast");

        public IntRange e_Palette_Repeat => m_Palette_Repeat;

        public SpiralDirection e_Direction {get;set;}

        public IntRange e_Rotation => m_Rotation;

        public IntRange e_Thickness => m_Thickness;

        public IntRange e_Thickness_Change => m_Thickness_Change;

        public IntRange e_Speed => m_Speed;

        public Spiral_3D e_Show_3D {get;set;}

        public bool e_Blend {get;set;}

        public override string Parms2String()
        {
            // String2Parms reads these same eight positions, so the order here must match it.
            return e_Palette_Repeat + parmsep + e_Direction + parmsep + e_Rotation + parmsep + 
                   e_Thickness + parmsep + e_Thickness_Change + parmsep + e_Blend + parmsep + 
                   e_Show_3D + parmsep + e_Speed;
        }

        public override void String2Parms(string parmString)
        {
            ResetParms();
            string[] p = parmString.Split(parmsepch);
            if (p.Length > 0) e_Palette_Repeat.FromString(p[0]);
            // An unknown name leaves v at its default, left_to_right.
            if (p.Length > 1) { Enum.TryParse(p[1], out SpiralDirection v); e_Direction = v; }
            if (p.Length > 2) e_Rotation.FromString(p[2]);
            if (p.Length > 3) e_Thickness.FromString(p[3]);
            if (p.Length > 4) e_Thickness_Change.FromString(p[4]);
            if (p.Length > 5) e_Blend = Convert.ToBoolean(p[5]);
            if (p.Length > 6)
            {
                // The 3D field also accepts boolean text: true maps to trail_left and false to
                // none. Any other text is parsed as a Spiral_3D name and falls back to none.
                switch (p[6].ToLower())
                {
                    case "false":
                        e_Show_3D = Spiral_3D.none;
                        break;
                    
                    case "true":
                        e_Show_3D = Spiral_3D.trail_left;
                        break;
                    
                    default:
                        Enum.TryParse(p[6], out Spiral_3D v1); e_Show_3D = v1;
                        break;
                }
            }
            if (p.Length > 7) e_Speed.FromString(p[7]);
        }

        public override void ImportParms 
        (string programNameVersion, Dictionary<string,string> dicParms)
        {
            string tmp;
            bool grow, shrink;
            switch (programNameVersion)
            {
                case ImportXlights3:
                    if (dicParms.TryGetValue("SLIDER_Spirals_Count", out tmp))
                        e_Palette_Repeat.SetLockedValue(tmp);
                    if (dicParms.TryGetValue("SLIDER_Speed", out tmp))
                        e_Speed.SetLockedValue(Convert.ToInt32(tmp) * 5 / 2);
                    if (dicParms.TryGetValue("SLIDER_Spirals_Direction", out tmp))
                    {
                        switch (tmp)
                        {
                            case "-1":
                                e_Direction = SpiralDirection.right_to_left;
                                break;
                            case "0":
                                // Direction 0 means no movement, so speed becomes 0 and the
                                // direction is left unchanged.
                                e_Speed.SetLockedValue(0);
                                break;
                            case "1":
                                e_Direction = SpiralDirection.left_to_right;
                                break;
                        }
                    }
                    if (dicParms.TryGetValue("SLIDER_Spirals_Rotation", out tmp))
                        e_Rotation.SetLockedValue(tmp);
                    if (dicParms.TryGetValue("SLIDER_Spirals_Thickness", out tmp))
                        e_Thickness.SetLockedValue(tmp);
                    if (dicParms.TryGetValue("CHECKBOX_Spirals_Blend", out tmp))
                        e_Blend = tmp != "0";
                    if (dicParms.TryGetValue("CHECKBOX_Spirals_3D", out tmp))
                        e_Show_3D = (tmp == "0") ? Spiral_3D.none : Spiral_3D.trail_left;
                    grow = false;
                    shrink = false;
                    if (dicParms.TryGetValue("CHECKBOX_Spirals_Grow", out tmp))
                        grow = tmp != "0";
                    if (dicParms.TryGetValue("CHECKBOX_Spirals_Shrink", out tmp))
                        shrink = tmp != "0";
                    // The change is set only when both boxes are on; either one alone leaves it
                    // unchanged.
                    if (grow && shrink)
                        e_Thickness_Change.SetLockedValue(15);
                    break;
            }
        }

        public override void ResetParms()
        {
            e_Palette_Repeat.SetLockedValue(1);
            e_Direction = SpiralDirection.left_to_right;
            e_Rotation.SetLockedValue(20);
            e_Thickness.SetLockedValue(50);
            e_Thickness_Change.SetLockedValue(0);
            e_Blend = false;
            e_Show_3D = Spiral_3D.none;
            e_Speed.SetLockedValue(12);
        }

        public override void ResetState(bool newEffect)
        {
            if (newEffect)
                state = 0;
        }

        public override void Render()
        {
            HSVValue hsv;
            Color pixelColor;

            int h = buffer.height;
            int w = buffer.width;

            // With w = 50 and speed 12, state grows by 12 per frame.
            state += w * (double) e_Speed.GetValue(buffer.TimeRatio) / 50;

            buffer.Clear();

            int colorCount = buffer.ColorCount;
            // With 3 colors and repeat 2 there are 6 bands, each 50/6 = 8 columns wide on a
            // 50-wide buffer. More bands than columns gives a length of 0.
            int repeat = colorCount * e_Palette_Repeat.GetValue(buffer.TimeRatio);
            int repeatLength = w / repeat;

            // Thickness 50 gives 8*50/100 + 1 = 5 columns, and the +1 keeps at least one column.
            int thickness = repeatLength * e_Thickness.GetValue(buffer.TimeRatio) / 100 + 1;

            bool directionLTOR = e_Direction == SpiralDirection.left_to_right;
            // state is truncated before the sign and the division are applied, so state 125 gives
            // start 12 or -12.
            long start = (long)state * (directionLTOR ? 1 : -1) / 10;
            int rotation = e_Rotation.GetValue(buffer.TimeRatio);
            int thicknessChange = e_Thickness_Change.GetValue(buffer.TimeRatio);
            // The slope is the column shift per row: rotation 20 gives tan(0.25) ≈ 0.26. The
            // extremes ±100 give ±1.25, which is under pi/2, so tan stays finite.
            double grade_x = Math.Tan(rotation / 80.0);

            // Pulses thickness between its set value and the full band width along a sine that
            // runs faster as thicknessChange rises. With thickness 5, band width 8 and progress
            // 0.5, the thickness becomes 6.
            if (thicknessChange > 0)
            {
                double dif = repeatLength - thickness;
                double progress = Math.Sin((double)buffer.EffectTick / (17 - thicknessChange)) / 2 + 0.5;
                thickness += (int)(dif * progress);
            }

            for (int r = 0; r < repeat; r++)
            {
                // Bands start evenly spaced: 6 bands on a 50-wide buffer begin at start, +8, +16
                // and so on.
                long rS = start + r * w / repeat;
                int c = r % colorCount;
                pixelColor = buffer.GetColor(c);
                for (int t = 0; t < thickness; t++)
                {
                    // Negative rotation walks the columns in reverse, which flips the edge the 3D
                    // shading counts from.
                    int ts = (rotation >= 0) ? t : thickness - t - 1;
                    long rS2 = rS + ts;
                    for (int h2 = 0; h2 < h; h2++)
                    {
                        // C#'s % keeps the sign of the dividend, so a negative result is moved
                        // into range: -3 with w = 50 becomes 47. The row shift is truncated to a
                        // whole column.
                        int w2 = (int)((rS2 + (long)(h2 * grade_x)) % w);
                        if (w2 < 0) w2 += w;

                        // The color comes from the row instead of the band: the blend position is
                        // near 1 at row 0 and 0 at row h - 1.
                        if (e_Blend) pixelColor = buffer.GetMultiColorBlend((double)(h - h2 - 1) / h, false);
                        if (e_Show_3D != Spiral_3D.none)
                        {
                            hsv = HSV.Color2HSV(pixelColor);
                            // Brightness scales by distance/thickness: with thickness 5, column 0
                            // gets 0.2 under trail_left and 1.0 under trail_right.
                            double distance = e_Show_3D == Spiral_3D.trail_left ? ts +1 : thickness - ts;
                            hsv.value = hsv.value * (distance / thickness);
                            buffer.SetHSV(w2, h2, hsv);
                        }
                        else buffer.SetColor(w2, h2, pixelColor);
                    }
                }
            }
        }
    }
}
