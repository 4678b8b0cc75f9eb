/*
 * Fills the whole buffer with the first palette colour and scales each pixel's HSV value by a
 * horizontal and a vertical fade factor, so the two fades multiply together. The two fade choices
 * are enum properties. Parms2String and String2Parms turn them into separator-joined text and
 * back, and ImportParms can set them from imported checkbox values. Render keeps no state between
 * frames, so ResetState has nothing to reset.
 */
namespace ZenriVel.PixelEditor.Effects
{
    using System;
    using System.Collections.Generic;

    internal sealed class EffectColorWash : JalneVia
    {
        #region Parameter Enums

        /// <summary>
        /// Horizontal fade shapes. full leaves the value untouched; each other member scales it by
        /// column position, as traced in Render.
        /// </summary>
        public enum ColorWashHorizontal
        {
            full,
            left_to_right,
            center_on,
            center_off,
            right_to_left
        };

        public enum ColorWashVertical
        {
            full,
            top_to_bottom,
            center_on,
            center_off,
            bottom_to_top
        };

        #endregion

        #region Parameter Values

        public ColorWashHorizontal e_Horizontal_Fade
        {
            get;
            set;
        }
        public ColorWashVertical e_Vertical_Fade
        {
            get;
            set;
        }

        #endregion

        #region Public Methods

        public override string Parms2String()
        {
            return e_Horizontal_Fade.ToString()
                + parmsep + e_Vertical_Fade.ToString();
        }

        /// <summary>
        /// ResetParms runs first so that a missing token keeps the full default.
        /// </summary>
        public override void String2Parms(string parmString)
        {
            ResetParms();

            string[] tokens = parmString.Split(parmsepch);

            if (tokens.Length > 0)
            {
                ColorWashHorizontal converted;
                // Enum.TryParse sets the out value to the enum default when parsing fails, so an
                // unreadable token becomes full rather than keeping the current setting.
                Enum.TryParse(tokens[0], out converted);
                e_Horizontal_Fade = converted;
            }
            if (tokens.Length > 1)
            {
                ColorWashVertical converted;
                Enum.TryParse(tokens[1], out converted);
                e_Vertical_Fade = converted;
            }
        }

        /// <summary>
        /// Only the ImportXlights3 name is handled, and any other program name changes nothing. A
        /// checkbox with any value except "0" selects center_on. A checkbox that is absent or "0"
        /// does not reset the fade back to full.
        /// </summary>
        public override void ImportParms(string programNameVersion, Dictionary<string, string> dicParms)
        {
            switch (programNameVersion)
            {
                case ImportXlights3:
                    {
                        string value;

                        if (dicParms.TryGetValue("CHECKBOX_ColorWash_HFade", out value))
                        {
                            if (value != "0")
                            {
                                e_Horizontal_Fade = ColorWashHorizontal.center_on;
                            }
                        }
                        if (dicParms.TryGetValue("CHECKBOX_ColorWash_VFade", out value))
                        {
                            if (value != "0")
                            {
                                e_Vertical_Fade = ColorWashVertical.center_on;
                            }
                        }
                        break;
                    }
            }
        }

        public override void ResetParms()
        {
            e_Horizontal_Fade = ColorWashHorizontal.full;
            e_Vertical_Fade = ColorWashVertical.full;
        }

        public override void ResetState(bool newEffect)
        {
        }

        /// <summary>
        /// Render reads only palette entry 0.
        /// </summary>
        public override int MaxColorsUsed
        {
            get { return 1; }
        }

        public override void Render()
        {
            int height = buffer.height;
            int width = buffer.width;
            // Palette colour 0 is converted to HSV once. Each pixel starts from it, and only the
            // value channel is scaled.
            HSVValue hsv = buffer.GetHSV(0);

            // Half extents, which are also the centre. On a 1-pixel axis this is 0, so the center
            // fades divide by at least half a pixel: that pixel is all centre.
            double hh = (height - 1) / 2.0;
            double hw = (width - 1) / 2.0;

            for (int ii = 0; ii < width; ii++)
            {
                for (int jj = 0; jj < height; jj++)
                {
                    // HSVValue is a struct, so curr is a fresh copy and scaling it leaves hsv
                    // intact for the next pixel.
                    HSVValue curr = hsv;

                    switch (e_Horizontal_Fade)
                    {
                        case ColorWashHorizontal.left_to_right:
                            // The factor is 1 at column 0 and falls to 1/width at the last column;
                            // with width 4 the columns get 1, 0.75, 0.5 and 0.25.
                            curr.value *= (1.0 - ((double)ii / width));
                            break;
                        case ColorWashHorizontal.center_on:
                            // The factor is 1 at the centre and 0 at both edges; with width 5, hw
                            // is 2 and the columns get 0, 0.5, 1, 0.5 and 0.
                            curr.value *= (1.0 - (Math.Abs(hw - ii) / Math.Max(hw, 0.5)));
                            break;
                        case ColorWashHorizontal.center_off:
                            // This is the inverse of center_on: 0 at the centre and 1 at both
                            // edges.
                            curr.value *= (Math.Abs(hw - ii) / Math.Max(hw, 0.5));
                            break;
                        case ColorWashHorizontal.right_to_left:
                            // The factor is 0 at column 0 and rises to (width-1)/width at the last
                            // column.
                            curr.value *= ((double)ii / width);
                            break;
                        default:
                            break;
                    }
                    switch (e_Vertical_Fade)
                    {
                        case ColorWashVertical.top_to_bottom:
                            // Row 0 gets factor 0, rising to (height-1)/height at the last row.
                            curr.value *= ((double)jj / height);
                            break;
                        case ColorWashVertical.center_on:
                            curr.value *= (1.0 - (Math.Abs(hh - jj) / Math.Max(hh, 0.5)));
                            break;
                        case ColorWashVertical.center_off:
                            curr.value *= (Math.Abs(hh - jj) / Math.Max(hh, 0.5));
                            break;
                        case ColorWashVertical.bottom_to_top:
                            // Row 0 keeps its full value, falling to 1/height at the last row.
                            curr.value *= (1.0 - ((double)jj / height));
                            break;
                        default:
                            break;
                    }

                    buffer.SetHSV(ii, jj, curr);
                }
            }
        }

        #endregion
    }
}
