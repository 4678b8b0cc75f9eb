/*
 * Draws a curtain that opens or closes across the buffer from the left, the right or both sides,
 * or from the top, the bottom or both, with an optional curved swag along its leading edge. Render
 * first rebuilds the swag profile table when its length changes. It then works out how far the
 * curtain has travelled, either from a counter that grows by the speed value each frame or from
 * the effect's time ratio, and decides whether that distance is the covered or the uncovered part.
 * The covered extent goes to DrawCurtainHorizontal or DrawCurtainVertical: once for a single edge,
 * or twice with mirrored halves for center and middle. The counter, the colour index, and the
 * previous frame's limit and direction persist between frames; they detect wraparound and switch
 * direction.
 */
namespace ZenriVel.PixelEditor.Effects
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    
    internal sealed class EffectCurtain : JalneVia
    {
        #region Parameter Enums

        /// <summary>
        /// left, center and right curtains move across columns; bottom, middle and top move across
        /// rows.
        /// </summary>
        public enum CurtainEdge
        {
            left,
            center,
            right,
            bottom,
            middle,
            top
        };

        /// <summary>
        /// open and close have the values 0 and 1, which Render uses directly as the direction. The
        /// two-phase members reduce to their first direction with % 2.
        /// </summary>
        public enum CurtainMovement
        {
            open,
            close,
            open_then_close,
            close_then_open
        };

        /// <summary>
        /// The blend modes colour each curtain column or row from a blend across the whole palette.
        /// repeat_at_speed_rotate_colors instead paints a single palette colour and advances to the
        /// next one on wraparound.
        /// </summary>
        public enum CurtainRepeatMode
        {
            repeat_at_speed_blend_colors,
            repeat_at_speed_rotate_colors,
            once_at_speed,
            once_fit_to_duration
        };

        /// <summary>
        /// The progress counter, advanced by the speed value at the end of every Render; one pass
        /// of the curtain spans modSize units of it.
        /// </summary>
        private int state;
        /// <summary>
        /// The palette entry used in repeat_at_speed_rotate_colors mode, wrapped by
        /// buffer.ColorCount.
        /// </summary>
        private int colorIndex = 0;

        /// <summary>
        /// Both last-frame values are used to detect wraparound.
        /// </summary>
        private int LastCurtainDir = 0;
        private int LastXLimit = 0;
        #endregion

        #region Parameter Values

        public CurtainEdge e_Curtain_Edge
        {
            get;
            set;
        }
        public CurtainMovement e_Movement
        {
            get;
            set;
        }
        private IntRange m_Swag_Width = new IntRange(0, 10, "None", "Large");
        public IntRange e_Swag_Width
        {
            get
            {
                return m_Swag_Width;
            }
        }
        public CurtainRepeatMode e_Repeat_Mode
        {
            get;
            set;
        }
        private IntRange m_Speed = new IntRange(0, speedMax, "Slow", "Fast");
        public IntRange e_Speed
        {
            get
            {
                return m_Speed;
            }
        }

        #endregion

        #region Public Methods

        public override string Parms2String()
        {
            return e_Curtain_Edge.ToString()
                + parmsep + e_Movement.ToString()
                + parmsep + e_Swag_Width.ToString()
                + parmsep + e_Repeat_Mode.ToString()
                + parmsep + e_Speed.ToString();
        }

        /// <summary>
        /// ResetParms runs first, and each enum token is applied only if it parses, so an absent or
        /// unreadable token keeps its default.
        /// </summary>
        public override void String2Parms(string parmString)
        {
            ResetParms();

            string[] tokens = parmString.Split(parmsepch);
            CurtainEdge convertedEdge;
            if ((tokens.Length > 0) && Enum.TryParse(tokens[0], out convertedEdge))
            {
                e_Curtain_Edge = convertedEdge;
            }

            CurtainMovement convertedMovement;
            if ((tokens.Length > 1) && Enum.TryParse(tokens[1], out convertedMovement))
            {
                e_Movement = convertedMovement;
            }
            if (tokens.Length > 2)
            {
                e_Swag_Width.FromString(tokens[2]);
            }

            if (tokens.Length > 3)
            {
                string repeat_string = tokens[3];
                if (repeat_string == "repeat_at_speed")
                {
                    repeat_string = "repeat_at_speed_blend_colors"; // extend code for prev setting value
                }
                CurtainRepeatMode converted;
                if (Enum.TryParse(repeat_string, out converted))
                {
                    e_Repeat_Mode = converted;
                }
            }
            if (tokens.Length > 4)
            {
                e_Speed.FromString(tokens[4]);
            }
        }

        /// <summary>
        /// CHOICE_Curtain_Edge and CHOICE_Curtain_Effect are read with the indexer, so a missing
        /// key throws KeyNotFoundException; the other keys are optional. Spaces in the effect name
        /// become underscores so that "open then close" matches its enum member. When parsing
        /// fails, TryParse yields the enum defaults, left and open.
        /// </summary>
        public override void ImportParms(string programNameVersion, Dictionary<string, string> dicParms)
        {
            switch (programNameVersion)
            {
                case ImportXlights3:
                    {
                        string value;
                        CurtainEdge converted1;

                        Enum.TryParse(dicParms["CHOICE_Curtain_Edge"], out converted1);
                        e_Curtain_Edge = converted1;

                        CurtainMovement converted2;
                        Enum.TryParse(dicParms["CHOICE_Curtain_Effect"].Replace(' ', '_'), out converted2);
                        e_Movement = converted2;

                        if (dicParms.TryGetValue("SLIDER_Curtain_Swag", out value))
                        {
                            e_Swag_Width.SetLockedValue(value);
                        }

                        if (dicParms.TryGetValue("SLIDER_Speed", out value))
                        {
                            e_Speed.SetLockedValue(value);
                        }

                        // Fit-to-time wins over the repeat checkbox; with neither set, the curtain
                        // runs once at speed.
                        if (dicParms.TryGetValue("CHECKBOX_FitToTime", out value) && value != "0")
                        {
                            e_Repeat_Mode = CurtainRepeatMode.once_fit_to_duration;
                        }
                        else if (dicParms.TryGetValue("CHECKBOX_Curtain_Repeat", out value) && value != "0")
                        {
                            e_Repeat_Mode = CurtainRepeatMode.repeat_at_speed_blend_colors;
                        }
                        else
                        {
                            e_Repeat_Mode = CurtainRepeatMode.once_at_speed;
                        }
                    }
                    break;
            }
        }

        public override void ResetParms()
        {
            e_Curtain_Edge = CurtainEdge.center;
            e_Movement = CurtainMovement.open;
            e_Swag_Width.SetLockedValue(0);
            e_Speed.SetLockedValue(12);
            e_Repeat_Mode = CurtainRepeatMode.once_at_speed;
        }

        /// <summary>
        /// A new effect restarts the counter, the rotating colour and the wraparound reference.
        /// </summary>
        public override void ResetState(bool newEffect)
        {
            if (newEffect)
            {
                state = 0;
                colorIndex = 0;
                LastXLimit = 0;
            }
        }

        public override void Render()
        {
            int height = buffer.height;
            int width = buffer.width;
            int swagWidth = e_Swag_Width.GetValue(buffer.TimeRatio);

            // This is ten seconds' worth of frames: with 50 ms frames, 20 per second times 10
            // gives 200. At the default speed of 12, one pass takes about 17 frames.
            int modSize = ((1000 / (int)TimerMilliseconds) * 10);

            // Any pixel that no curtain covers in this frame stays cleared.
            buffer.Clear();

            int swaglen;
            double swagk;

            // The swag spans swaglen rows or columns, and its depth grows toward the far dimension
            // minus 1. Width 20, height 10 and swag width 4 on a left edge give swaglen 4*20/40 =
            // 2 and swagk 9/4 = 2.25.
            switch (e_Curtain_Edge)
            {
                case CurtainEdge.bottom:
                case CurtainEdge.middle:
                case CurtainEdge.top:
                    // A one-column buffer gets no swag on row-moving curtains; a one-row buffer
                    // gets none on column-moving ones.
                    swaglen = width > 1 ? (swagWidth * height) / 40 : 0;
                    swagk = (width - 1) / (double)(swaglen * swaglen);
                    break;
                default:
                    swaglen = height > 1 ? (swagWidth * width) / 40 : 0;
                    swagk = (height - 1) / (double)(swaglen * swaglen);
                    break;
            }

            // The table is rebuilt only when its length changes; with the numbers above it holds 0
            // and 2 (2.25 truncated). When swaglen is 0, the loop adds nothing, so swagk is never
            // used.
            if (swaglen != SwagArray.Count)
            {
                SwagArray.Clear();
                for (int i = 0; i < swaglen; ++i)
                {
                    SwagArray.Add((int)(swagk * i * i));
                }
            }

            // Calculate curtain size

            int CurtainDir;
            int yLimit;
            int xLimit;

            if (e_Movement == CurtainMovement.open || e_Movement == CurtainMovement.close)
            {
                // opening or closing curtain
                if (e_Repeat_Mode == CurtainRepeatMode.once_fit_to_duration)
                {
                    // Fit to duration ties the limit to elapsed time: halfway through the effect,
                    // a 20-column buffer has travelled 10 columns.
                    xLimit = (int)(buffer.TimeRatio * width);
                    yLimit = (int)(buffer.TimeRatio * height);
                }
                else if (e_Repeat_Mode == CurtainRepeatMode.repeat_at_speed_blend_colors
                    || e_Repeat_Mode == CurtainRepeatMode.repeat_at_speed_rotate_colors
                    || state < modSize)
                {
                    // The remainder restarts on each pass; width 20, modSize 200 and state 100
                    // give 100*21/200 = 10. Using width + 1 lets the limit reach the full width
                    // before the wrap.
                    xLimit = (state % modSize) * (width + 1) / modSize;
                    yLimit = (state % modSize) * (height + 1) / modSize;
                    // The limit dropping below last frame's value means the counter has wrapped
                    // into a new pass.
                    if ((xLimit < LastXLimit) && (e_Repeat_Mode == CurtainRepeatMode.repeat_at_speed_rotate_colors))
                    {
                        colorIndex = (colorIndex + 1) % buffer.ColorCount;
                    }
                }
                else
                {
                    // once only, but finished, force it to remain finished
                    xLimit = width;
                    // The full extent is read through CurtainDir below, so a finished open stays
                    // fully uncovered and a finished close stays fully covered.
                    yLimit = height;
                }
                // open gives 0 and close gives 1.
                CurtainDir = (int)e_Movement;
            }
            else
            {
                // open_then_close or close_then_open
                if (e_Repeat_Mode == CurtainRepeatMode.once_fit_to_duration)
                {
                    double ratio = buffer.TimeRatio;
                    // Each half of the duration is a full pass. With width 20, ratio 0.25 gives 10
                    // and ratio 0.5 gives 20. Ratio 0.55 gives 2, and that drop below the previous
                    // limit reverses the direction further down.
                    xLimit = ratio <= 0.5
                        ? (int)(ratio * 2.0 * width)
                        : (int)((ratio - 0.5) * 2.0 * width);
                        
                    yLimit = ratio <= 0.5
                        ? (int)(ratio * 2.0 * height)
                        : (int)((ratio - 0.5) * 2.0 * height);
                }
                else if (e_Repeat_Mode == CurtainRepeatMode.repeat_at_speed_blend_colors
                    || e_Repeat_Mode == CurtainRepeatMode.repeat_at_speed_rotate_colors
                    || state < modSize * 2)
                {
                    // Progress per pass is the same as in the single-movement branch; the
                    // once-at-speed mode allows two passes below modSize * 2.
                    xLimit = (state % modSize) * (width + 1) / modSize;
                    yLimit = (state % modSize) * (height + 1) / modSize;
                }
                else
                {
                    // once only, but finished, force it to remain finished
                    xLimit = 0;
                    // A zero limit is read through CurtainDir below: under direction 0 it means
                    // fully covered, and under direction 1 fully uncovered.
                    yLimit = 0;
                }

                if (state == 0)
                {
                    // On the first frame, open_then_close (2) starts opening with 0 and
                    // close_then_open (3) starts closing with 1, and the rotating colour restarts
                    // at entry 0.
                    CurtainDir = (int)e_Movement % 2;
                    colorIndex = 0;
                }
                else if (xLimit < LastXLimit)
                {
                    // A wrapped pass reverses the direction. In rotate mode the colour advances
                    // only when the new pass closes (direction 1).
                    CurtainDir = 1 - LastCurtainDir;
                    if ((e_Repeat_Mode == CurtainRepeatMode.repeat_at_speed_rotate_colors) && (CurtainDir != 0))
                    {
                        colorIndex = (colorIndex + 1) % buffer.ColorCount;
                    }
                }
                else
                {
                    CurtainDir = LastCurtainDir;
                }
                // Saved so that the next frame can keep or reverse this direction.
                LastCurtainDir = CurtainDir;
            }
            // Stored before the limit is flipped for drawing, because the wraparound test compares
            // raw progress.
            LastXLimit = xLimit; // Update new curtain limit

            #region Draw Curtains

            // Direction 0 opens, so progress turns into a covered part that shrinks from full;
            // xLimit 5 on a 20-column buffer leaves 15 columns covered.
            if (CurtainDir == 0)
            {
                xLimit = width - xLimit;
                yLimit = height - yLimit;
            }

            switch (e_Curtain_Edge)
            {
                case CurtainEdge.left:
                    {
                        DrawCurtainHorizontal(true, xLimit, width);
                    }
                    break;

                case CurtainEdge.center:
                    {
                        // Each half gets half the extent and half the buffer, rounded up. Width 21
                        // with xLimit 7 draws 4 columns from each side within halves of 11, so the
                        // centre column belongs to both halves.
                        int cmid = (xLimit + 1) / 2;
                        int width2 = (width + 1) / 2;
                        DrawCurtainHorizontal(true, cmid, width2);
                        DrawCurtainHorizontal(false, cmid, width2);
                    }
                    break;

                case CurtainEdge.right:
                    {
                        DrawCurtainHorizontal(false, xLimit, width);
                    }
                    break;

                case CurtainEdge.top:
                    {
                        DrawCurtainVertical(true, yLimit, height);
                    }
                    break;
                case CurtainEdge.middle:
                    {
                        int cmid = (yLimit + 1) / 2;
                        int height2 = (height + 1) / 2;
                        DrawCurtainVertical(true, cmid, height2);
                        DrawCurtainVertical(false, cmid, height2);
                    }
                    break;

                case CurtainEdge.bottom:
                    {
                        DrawCurtainVertical(false, yLimit, height);
                    }
                    break;
            }
            #endregion
            // The counter advances after drawing, so the first frame after a reset draws at state
            // 0.
            state += e_Speed.GetValue(buffer.TimeRatio);
        }

        #region Private Methods

        /// <summary>
        /// First covers xmain whole columns counted in from one side. Then it draws the swag
        /// columns just beyond them; each fills rows SwagArray[ii]+1 through the last row, so
        /// successive swag columns get shorter. Swag columns at or past xmax are skipped, which
        /// keeps each center half inside its own half. Outside rotate mode, each column's colour is
        /// a palette blend at (xswag - column) / xmax, which reaches 0 at the far end of the swag.
        /// </summary>
        private void DrawCurtainHorizontal(bool LeftEdge, int xmain, int xmax)
        {
            int ii, jj, pos;

            // The index of the last swag column; with xmain 5 and a two-entry table it is 6.
            int xswag = xmain + SwagArray.Count() - 1;
            Color color = buffer.GetColor(colorIndex);

            for (ii = 0; ii < xmain; ii++)
            {
                if (e_Repeat_Mode != CurtainRepeatMode.repeat_at_speed_rotate_colors)
                {
                    color = buffer.GetMultiColorBlend((double)(xswag - ii) / xmax, false);
                }
                // LeftEdge counts columns from the right side of the buffer.
                pos = LeftEdge ? buffer.width - ii - 1 : ii;
                for (jj = 0; jj < buffer.height; jj++)
                {
                    buffer.SetColor(pos, jj, color);
                }
            }
            for (ii = 0; ii < SwagArray.Count(); ii++)
            {
                pos = xmain + ii;
                if (pos < xmax)
                {
                    if (e_Repeat_Mode != CurtainRepeatMode.repeat_at_speed_rotate_colors)
                    {
                        color = buffer.GetMultiColorBlend((double)(xswag - pos) / xmax, false);
                    }
                    if (LeftEdge)
                    {
                        pos = buffer.width - pos - 1;
                    }
                    for (jj = buffer.height - 1; jj > SwagArray[ii]; --jj)
                    {
                        buffer.SetColor(pos, jj, color);
                    }
                }
            }
        }

        /// <summary>
        /// The row counterpart of DrawCurtainHorizontal. It covers ymain whole rows, from the top
        /// when topEdge is set and from the bottom otherwise. Each swag row then runs from column
        /// SwagArray[ii] to width - SwagArray[ii] - 1, narrowing equally from both sides.
        /// </summary>
        private void DrawCurtainVertical(bool topEdge, int ymain, int ymax)
        {
            int ii, jj, pos;

            int yswag = ymain + SwagArray.Count() - 1;

            Color color = buffer.GetColor(colorIndex);

            for (ii = 0; ii < ymain; ii++)
            {
                if (e_Repeat_Mode != CurtainRepeatMode.repeat_at_speed_rotate_colors)
                {
                    color = buffer.GetMultiColorBlend((double)(yswag - ii) / ymax, false);
                }
                pos = topEdge ? ii : buffer.height - ii - 1;
                for (jj = 0; jj < buffer.width; jj++)
                {
                    buffer.SetColor(jj, pos, color);
                }
            }

            for (ii = 0; ii < SwagArray.Count(); ii++)
            {
                pos = ymain + ii;
                if (pos < ymax)
                {
                    if (e_Repeat_Mode != CurtainRepeatMode.repeat_at_speed_rotate_colors)
                    {
                        color = buffer.GetMultiColorBlend((double)(yswag - pos) / ymax, false);
                    }
                    if (!topEdge)
                    {
                        pos = buffer.height - pos - 1;
                    }
                    jj = SwagArray[ii];
                    // With width 20 and a table entry of 2, columns 2 through 17 are set.
                    for (; jj < (buffer.width - SwagArray[ii]); jj++)
                    {
                        buffer.SetColor(jj, pos, color);
                    }
                }
            }
        }

        #endregion

        // working variables
        List<int> SwagArray = new List<int>();
        #endregion
    }
}
