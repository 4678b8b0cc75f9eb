/*
 * Simulates fire as a grid of heat values. Every frame, row 0 is refilled with random heat, and
 * each following row is built from the averaged heat of the row before it, randomly cooled or
 * warmed. The heat values index a 200-colour palette, which the static constructor builds once and
 * all instances share; it runs from black through red toward yellow. Colours can be hue-shifted
 * before they are written to the buffer. The grid is reused between frames and reallocated only
 * when the buffer size changes.
 */
namespace ZenriVel.PixelEditor.Effects
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Linq;

    internal sealed class EffectFire : JalneVia
    {
        #region Parameter Values

        private IntRange m_Height = new IntRange(10, 100, "Low", "High");
        public IntRange e_Height
        {
            get
            {
                return m_Height;
            }
        }

        private IntRange m_Hue_Shift = new IntRange(0, 360, "0°", "360°");
        public IntRange e_Hue_Shift
        {
            get
            {
                return m_Hue_Shift;
            }
        }

        #endregion

        #region Public Methods

        public override string Parms2String()
        {
            return e_Height.ToString() + parmsep + e_Hue_Shift.ToString();
        }

        public override void String2Parms(string parmString)
        {
            ResetParms();
            string[] tokens = parmString.Split(parmsepch);
            if (tokens.Length > 0)
            {
                e_Height.FromString(tokens[0]);
            }
            if (tokens.Length > 1)
            {
                e_Hue_Shift.FromString(tokens[1]);
            }
        }

        public override void ImportParms(string programNameVersion, Dictionary<string, string> dicParms)
        {
            switch (programNameVersion)
            {
                case ImportXlights3:
                    {
                        string value;

                        if (dicParms.TryGetValue("SLIDER_Fire_Height", out value))
                        {
                            e_Height.SetLockedValue(value);
                        }

                        if (dicParms.TryGetValue("SLIDER_Fire_HueShift", out value))
                        {
                            // The imported slider is a percentage; multiplying by 360 / 100 gives
                            // degrees, so 50 becomes 180.
                            e_Hue_Shift.SetLockedValue(Convert.ToInt32(value) * 360 / 100);
                        }
                    }
                    break;
            }
        }

        public override void ResetParms()
        {
            e_Height.SetLockedValue(50);
            e_Hue_Shift.SetLockedValue(0);
        }

        public override void ResetState(bool newEffect)
        {
        }

        /// <summary>
        /// Colours come from FirePalette, never from the buffer's palette.
        /// </summary>
        public override int MaxColorsUsed
        {
            get { return 0; }
        }

        /// <summary>
        /// Runs once for the type and fills the shared palette. Entries 0 to 99 are full-saturation
        /// red, with value rising from 0 to 0.99. Entries 100 to 199 are at full brightness, with
        /// hue stepping up by 0.00166666 per entry, to about 0.165 of a turn by the last entry.
        /// </summary>
        static EffectFire()
        {
            // Red fires
            HSVValue scratch;
            scratch.hue = 0;
            scratch.saturation = 1.0;
            for (int ii = 0; ii < 100; ii++)
            {
                scratch.value = (double)ii / 100;
                FirePalette.Add(HSV.HSV2Color(scratch));
            }
            // Yellow fires
            scratch.value = 1.0;
            for (int ii = 0; ii < 100; ii++)
            {
                FirePalette.Add(HSV.HSV2Color(scratch));
                scratch.hue = scratch.hue + 0.00166666;
            }
        }

        public override void Render()
        {
            int height = buffer.height;
            int width = buffer.width;

            // This also keeps the MidHeat division from dividing by zero.
            if (height <= 0)
            {
                return;
            }

            // The grid is reallocated only when either dimension differs from the existing one.
            if (FireBuffer == null
                || FireBuffer.GetUpperBound(0) != width - 1
                || FireBuffer.GetUpperBound(1) != height - 1)
            {
                FireBuffer = new int[width, height];
                Trace.WriteLine("Allocating new fire buffer of size " + width.ToString() + " x " + height.ToString());
            }

            // prime the first line
            for (int ii = 0; ii < width; ii++)
            {
                // Even columns get 190 to 199 and odd columns get 100 to 149; both ranges stay
                // below 200, the palette size.
                FireBuffer[ii, 0] = (ii % 2 == 0)
                    ? (190 + random.Next(10))
                        : (100 + random.Next(50));
            }

            // Propogate what we already created
            int jj;
            int fireHeight = e_Height.GetValue(buffer.TimeRatio);

            int hueshiftdegrees = e_Hue_Shift.GetValue(buffer.TimeRatio);
            double hueShift = hueshiftdegrees / 360.0;

            // The integer step by which heat changes per row. A taller buffer or a higher fire
            // height gives a smaller step, so heat carries further. Height 20 and fire height 50
            // give 25500/20/50 = 25.
            int MidHeat = 25500 / height / fireHeight;
            for (jj = 1; jj < height; jj++)
            {
                for (int ii = 0; ii < width; ii++)
                {
                    int totalHeat = 0;
                    int heatDivisors = 0;

                    // -1 marks a neighbour outside the grid so that the average counts only real
                    // cells; every real cell holds 0 or more.
                    int leftHeat = ii > 0
                        ? FireBuffer[ii - 1, jj - 1]
                            : -1;

                    int rightHeat = ((ii + 1) < width)
                        ? FireBuffer[ii + 1, jj - 1]
                            : -1;

                    int lowerHeat1 = FireBuffer[ii, jj - 1];
                    int lowerHeat2 = FireBuffer[ii, jj - 1]; // yes, center is included twice

                    if (leftHeat >= 0)
                    {
                        totalHeat += leftHeat;
                        heatDivisors++;
                    }
                    if (rightHeat >= 0)
                    {
                        totalHeat += rightHeat;
                        heatDivisors++;
                    }
                    if (lowerHeat1 >= 0)
                    {
                        totalHeat += lowerHeat1;
                        heatDivisors++;
                    }
                    if (lowerHeat2 >= 0)
                    {
                        totalHeat += lowerHeat2;
                        heatDivisors++;
                    }

                    // average the four heats
                    int newHeat = heatDivisors > 0
                        ? totalHeat / heatDivisors
                            : 0;

                    // let it die a little
                    if (newHeat > 0)
                    {
                        // One cell in five gains MidHeat and the rest lose it. A cell whose
                        // average is 0 stays 0, because this adjustment is skipped.
                        newHeat += random.Next(100) < 20 ? MidHeat : -MidHeat;
                        if (newHeat < 0)
                        {
                            newHeat = 0;
                        }
                        // Clamping keeps the heat a valid palette index.
                        if (newHeat >= FirePalette.Count)
                        {
                            newHeat = FirePalette.Count - 1;
                        }
                    }
                    FireBuffer[ii, jj] = newHeat;
                }
            }

            // Now draw
            for (int jjj = 0; jjj < height; jjj++)
            {
                for (int iii = 0; iii < width; iii++)
                {
                    Color ourColor = FirePalette[FireBuffer[iii, jjj]];
                    // A shift of 0 skips the HSV round trip. A shift of 360 degrees becomes 1.0,
                    // which the wrap below brings back to the unshifted hue.
                    if (hueshiftdegrees > 0)
                    {
                        HSVValue hsv = HSV.Color2HSV(ourColor);
                        // Hue is a fraction of a turn here, so a single subtraction of 1.0 keeps
                        // it below 1.0.
                        hsv.hue += hueShift;
                        if (hsv.hue >= 1.0)
                        {
                            hsv.hue -= 1.0;
                        }
                        ourColor = HSV.HSV2Color(hsv);
                    }
                    buffer.SetColor(iii, jjj, ourColor);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Dropping the grid reference means a later Render allocates a fresh one.
                FireBuffer = null;
            }
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Heat per cell, indexed [column, row]; every value stays within 0 to 199.
        /// </summary>
        private int[,] FireBuffer;
        static List<Color> FirePalette = new List<Color>();
    }
}
