/*
 * Draws a garland fill that sweeps across the buffer. Each row, or each column for the sideways
 * fills, is a band placed behind a moving front, so the bands stack up as the front passes. A
 * phase r comes either from a state advanced by speed each frame or, in once_fit_to_duration mode,
 * directly from buffer.TimeRatio. AdjustForGarlandType then bumps pixel positions in a repeating
 * pattern to draw the adornments. Settings round-trip through Parms2String and String2Parms as
 * five positional fields.
 */
using System;
using System.Diagnostics;

namespace ZenriVel.PixelEditor.Effects
{
    internal sealed class EffectGarland : JalneVia
    {
        /// <summary>
        /// This value selects the case in AdjustForGarlandType. 0, or any value without a case,
        /// leaves the bands flat.
        /// </summary>
        private IntRange m_GarlandType = new IntRange(0, 4, "Flat", "Adorned");               // 0 - flat, 1 - single adorn, 2 - double adorn, 3- short adorn, 4 - long adorn
        public IntRange e_GarlandType { get { return m_GarlandType; } }
        public enum GarlandFill
        {
            bottom_to_top, top_to_bottom, left_to_right, right_to_left
        };
        public GarlandFill e_Garland_Fill { get; set; }
        private IntRange m_Spacing = new IntRange(0, 100, "Tight", "Apart");                     // 0 - minimum spacing, 100 - max spacing
        public IntRange e_Spacing { get { return m_Spacing; } }
        public RepeatMode e_Repeat_Mode { get; set; }
        private IntRange m_Speed = new IntRange(0, speedMax, "Slow", "Fast");                   // 0 - slow, 50 - fast
        public IntRange e_Speed { get { return m_Speed; } }


        /// <summary>
        /// String2Parms reads these fields back by position: type, spacing, repeat mode, speed,
        /// fill.
        /// </summary>
        public override String Parms2String()
        {
            return
                e_GarlandType.ToString() + parmsep +
                e_Spacing.ToString() + parmsep +
                e_Repeat_Mode.ToString() + parmsep +
                e_Speed.ToString() + parmsep +
                e_Garland_Fill.ToString();

        }

        public override void String2Parms(String parmString)
        {
            // Resetting first lets missing trailing fields, and enum fields that fail to parse,
            // keep their defaults.
            ResetParms();
            String[] splitParms = parmString.Split(parmsepch);
            if (splitParms.Length > 0)
            {
                e_GarlandType.FromString(splitParms[0]);
            }
            if (splitParms.Length > 1)
            {
                e_Spacing.FromString(splitParms[1]);
            }
            RepeatMode tryRepeatMode;
            if (splitParms.Length > 2 && Enum.TryParse(splitParms[2], out tryRepeatMode))
            {
                e_Repeat_Mode = tryRepeatMode;
            }
            if (splitParms.Length > 3)
            {
                e_Speed.FromString(splitParms[3]);
            }
            GarlandFill tryFill;
            if (splitParms.Length > 4 && Enum.TryParse(splitParms[4], out tryFill))
            {
                e_Garland_Fill = tryFill;
            }
        }

        public override void ImportParms(String programNameVersion, System.Collections.Generic.Dictionary<String, String> dicParms)
        {
            String newparm;
            // Only ImportXlights3 is mapped, and only type, spacing and speed. Fill and repeat
            // mode keep their current values.
            switch (programNameVersion)
            {
                case ImportXlights3:
                    // SLIDER_Garlands_Type -> GarlandType
                    if (dicParms.TryGetValue("SLIDER_Garlands_Type", out newparm))
                    {
                        this.e_GarlandType.SetLockedValue(newparm);
                    }
                    // SLIDER_Garlands_Spacing -> Spacing
                    if (dicParms.TryGetValue("SLIDER_Garlands_Spacing", out newparm))
                    {
                        this.e_Spacing.SetLockedValue(newparm);
                    }
                    // SLIDER_Speed -> Speed
                    if (dicParms.TryGetValue("SLIDER_Speed", out newparm))
                    {
                        this.e_Speed.SetLockedValue(newparm);
                    }
                    break;
            }
        }

        public override void ResetParms()
        {
            e_GarlandType.SetLockedValue(0);
            e_Spacing.SetLockedValue(0);
            e_Repeat_Mode = RepeatMode.once_at_speed;
            e_Speed.SetLockedValue(12);
            e_Garland_Fill = GarlandFill.bottom_to_top;
        }
        /// <summary>
        /// This is the front's accumulated progress. It survives ResetState unless a new effect
        /// starts, and it is ignored in once_fit_to_duration mode.
        /// </summary>
        private Double state = 0;
        public override void ResetState(bool newEffect)
        {
            if (newEffect)
            {
                state = 0;
            }
        }
        public override void Render()
        {
            int height = buffer.height;
            int width = buffer.width;
            buffer.Clear();
            int r;
            double speed = e_Speed.GetValue(buffer.TimeRatio);
            int spacing = e_Spacing.GetValue(buffer.TimeRatio);
            int garlandType = e_GarlandType.GetValue(buffer.TimeRatio);
            // This is the gap between successive bands. Spacing 0 gives 2.
            int repeatRate = Math.Max(1, spacing + 2);
            switch (e_Garland_Fill)
            {
                // An unmatched fill returns right after the clear, which leaves the frame blank.
                default: return;

                case GarlandFill.bottom_to_top:
                case GarlandFill.top_to_bottom:
                    // The step scales with height, just as the limit below does. A full cycle
                    // therefore takes 200*repeatRate/speed frames whatever the buffer size.
                    state += speed * height / 50;
                    // Height 10 with spacing 0 gives 10*2*4 = 80, so r runs from 20 down to 0 over
                    // one cycle.
                    int non_flat_limit = Math.Max(1, height * repeatRate * 4);
                    if (e_Repeat_Mode == RepeatMode.once_fit_to_duration)
                    {
                        // Duration maps linearly onto r. With height 10 and limit 80, TimeRatio 0
                        // gives 40/4 + 10 = 20, 0.5 gives 15 and 1 gives 10. The product is cast
                        // to int before the division by 4.
                        r = ((int)(Math.Max(0, non_flat_limit - height * 4) * (1 - buffer.TimeRatio)) / 4) + height;
                        Trace.WriteLine("Garland.Render GarlandsState=" + r + " limit=" + non_flat_limit);
                    }
                    else
                    {
                        // In repeat_at_speed mode the cycle wraps. In other modes, once state passes the
                        // limit, r stays 0, which leaves the grid fully covered.
                        if (e_Repeat_Mode == RepeatMode.repeat_at_speed || state < non_flat_limit)
                        {
                            // state is truncated to long before the modulo. With limit 80, state 0
                            // gives r = 20 and state 79 gives 0.
                            r = (non_flat_limit - (int)(((long)state) % non_flat_limit)) / 4;
                        }
                        else
                        {
                            r = 0;
                        }
                    }
                    for (int vertical = 0; vertical < height; vertical++)
                    {
                        // Row v trails row v-1 by repeatRate. With r at 20 and repeatRate 2, row 6
                        // lands at 8, while row 0 at 20 is past the buffer and is skipped.
                        int movementVar = r - vertical * repeatRate;
                        // This is the lowest position row v may take. Row 0 can only land on the
                        // last cell, and each later row may land one cell earlier.
                        int overdrawn = height - vertical - 1;
                        // Each row's blend ratio runs from 0 for row 0 up toward 1 for the last
                        // row.
                        double colorRatio = ((double)vertical) / height;
                        for (int lateralVar = 0; lateralVar < width; lateralVar++)
                        {
                            int alteredMovVar = AdjustForGarlandType(movementVar, lateralVar, garlandType);
                            //check for pixel not fully overdrawn by previous onion rings
                            if (alteredMovVar < overdrawn)
                            {
                                alteredMovVar = overdrawn;
                            }
                            //check for pixel not undrawable
                            if (alteredMovVar < height)
                            {
                                //invert vertical if going top to bottom
                                if (e_Garland_Fill == GarlandFill.top_to_bottom)
                                {
                                    // Positions are computed as for bottom_to_top and then
                                    // mirrored, so y becomes height-1-y.
                                    alteredMovVar = height - alteredMovVar - 1;
                                }
                                buffer.SetColorBlend(lateralVar, alteredMovVar, colorRatio, false);
                            }
                        }
                    }
                    return;

                case GarlandFill.left_to_right:
                case GarlandFill.right_to_left:
                    // The same scheme is used with width as the travel axis and columns as the
                    // bands. non_flat_limit is the variable declared in the vertical case, because
                    // all sections of a switch share one scope.
                    state += speed * width / 50;
                    non_flat_limit = Math.Max(1, width * repeatRate * 4);
                    if (e_Repeat_Mode == RepeatMode.once_fit_to_duration)
                    {
                        r = ((int)(Math.Max(0, non_flat_limit - width * 4) * (1 - buffer.TimeRatio)) / 4) + width;
                        Trace.WriteLine("Garland.Render GarlandsState=" + r + " limit=" + non_flat_limit);
                    }
                    else
                    {
                        if (e_Repeat_Mode == RepeatMode.repeat_at_speed || state < non_flat_limit)
                        {
                            r = (non_flat_limit - (int)(((long)state) % non_flat_limit)) / 4;
                        }
                        else
                        {
                            r = 0;
                        }
                    }
                    for (int lateralVar = 0; lateralVar < width; lateralVar++)
                    {
                        // Column v trails the previous column by repeatRate, and its floor is
                        // width-v-1, mirroring the row logic.
                        int movementVar = r - lateralVar * repeatRate;
                        int overdrawn = width - lateralVar - 1;
                        double colorRatio = ((double)lateralVar) / width;
                        for (int vertical = 0; vertical < height; vertical++)
                        {
                            int alteredMovVar = AdjustForGarlandType(movementVar, vertical, garlandType);
                            //check for pixel not fully overdrawn by previous onion rings
                            if (alteredMovVar < overdrawn)
                            {
                                alteredMovVar = overdrawn;
                            }
                            //check for pixel not undrawable
                            if (alteredMovVar < width)
                            {
                                //invert horizontal if going right to left
                                if (e_Garland_Fill == GarlandFill.right_to_left)
                                {
                                    // right_to_left mirrors the column, so x becomes width-1-x.
                                    alteredMovVar = width - alteredMovVar - 1;
                                }
                                buffer.SetColorBlend(alteredMovVar, vertical, colorRatio, false);
                            }
                        }
                    }
                    return;
            }
        }

        /// <summary>
        /// Adds a bump to a band position based on the cross-axis index, repeating per period. Type
        /// 1 gives 0,1,2,1,0 over 5 cells. Type 2 gives 0,2,4,2,0. Type 3 gives 0,2,4,6,4,2 over 6
        /// cells. Type 4 gives 0,2,0,2,0. A bump moves that pixel further along the travel axis,
        /// above its floor, and off the buffer once it reaches the size.
        /// </summary>
        private int AdjustForGarlandType(int movementVar, int lateralVar, int garlandType)
        {
            int adjustedMovVar = movementVar;
            switch (garlandType)
            {
                case 1: // single adorned
                    switch (lateralVar % 5)
                    {
                        case 2:
                            adjustedMovVar += 2;
                            break;

                        case 1:
                        case 3:
                            adjustedMovVar += 1;
                            break;
                    } // end switch(lateralVar % 5)
                    break;

                case 2 : //Double adorned
                    switch (lateralVar % 5)
                    {
                        case 2:
                            adjustedMovVar += 4;
                            break;

                        case 1:
                        case 3:
                            adjustedMovVar += 2;
                            break;

                    } //end switch(lateralVar % 5)
                    break;

                case 3: //Short adorned
                    switch (lateralVar % 6)
                    {
                        case 3:
                            adjustedMovVar += 6;
                            break;

                        case 2:
                        case 4:
                            adjustedMovVar += 4;
                            break;

                        case 1:
                        case 5:
                            adjustedMovVar += 2;
                            break;

                    } // end switch(lateralVar % 6)
                    break;

                case 4: //Long adorned
                    switch (lateralVar % 5)
                    {
                        case 1:
                        case 3:
                            adjustedMovVar += 2;
                            break;
                    } //end switch(lateralVar % 5)
                    break;
            } // end switch(garlandType)
            return adjustedMovVar;
        }

    }
}
