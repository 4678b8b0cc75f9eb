/*
 * Draws a countdown of whole seconds as text in palette colour 0, centred in the buffer and
 * shifted up or down by a percentage of its height. Render counts elapsed ticks from a start tick
 * that it latches whenever the configured seconds differ from the last value it saw. Changing the
 * count, or calling ResetState for a new effect, therefore restarts it. The text is drawn with
 * GDI+ onto a bitmap the size of the buffer, which is then passed to buffer.LoadBitmap. A count of
 * 0 clears the buffer instead.
 */
namespace ZenriVel.PixelEditor.Effects
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Linq;

    internal sealed class EffectCountdown : JalneVia
    {
        #region Parameter Values

        // e_Seconds_To_Count TEXTCTRL_Text_Line1
        public decimal e_Seconds_To_Count
        {
            get;
            set;
        }
        public string e_Font_Name
        {
            get;
            set;
        }
        private IntRange m_Font_Size = new IntRange(0, 100, "Small", "Large");
        public IntRange e_Font_Size
        {
            get
            {
                return m_Font_Size;
            }
        }
        // e_Position_Offset SLIDER_Text_Position1
        private IntRange m_Position_Offset = new IntRange(-50, 50, "Top", "Bottom");
        public IntRange e_Position_Offset
        {
            get
            {
                return m_Position_Offset;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The font name is percent-encoded with Uri.EscapeDataString, and String2Parms reverses
        /// this with UnescapeDataString.
        /// </summary>
        public override string Parms2String()
        {
            return e_Seconds_To_Count.ToString() +
                parmsep + Uri.EscapeDataString(e_Font_Name) +
                parmsep + e_Font_Size.ToString() +
                parmsep + e_Position_Offset.ToString();
        }

        /// <summary>
        /// ResetParms runs first so that missing trailing tokens keep their defaults.
        /// Convert.ToDecimal throws a FormatException when the first token is not a number.
        /// </summary>
        public override void String2Parms(string parmString)
        {
            ResetParms();
            string[] tokens = parmString.Split(parmsepch);
            if (tokens.Length > 0)
            {
                e_Seconds_To_Count = Convert.ToDecimal(tokens[0]);
            }
            if (tokens.Length > 1)
            {
                e_Font_Name = Uri.UnescapeDataString(tokens[1]);
            }
            if (tokens.Length > 2)
            {
                e_Font_Size.FromString(tokens[2]);
            }
            if (tokens.Length > 3)
            {
                e_Position_Offset.FromString(tokens[3]);
            }
        }

        public override void ImportParms(string programNameVersion, System.Collections.Generic.Dictionary<string, string> dicParms)
        {
            switch (programNameVersion)
            {
                case ImportXlights3:
                    {
                        string value;

                        if (dicParms.TryGetValue("TEXTCTRL_Text_Line1", out value))
                        {
                            e_Seconds_To_Count = Convert.ToDecimal(value);
                        }

                        // The imported slider runs from 0 to 100, and subtracting 50 maps it onto
                        // the -50 to 50 offset range, so 50 becomes 0 (centred).
                        if (dicParms.TryGetValue("SLIDER_Text_Position1", out value))
                        {
                            e_Position_Offset.SetLockedValue(Convert.ToInt32(value) - 50);
                        }
                    }
                    break;
            }
        }

        public override void ResetParms()
        {
            e_Seconds_To_Count = 0;
            e_Font_Name = "Arial";
            e_Font_Size.SetLockedValue(75);
            e_Position_Offset.SetLockedValue(0);
        }

        public override void ResetState(bool newEffect)
        {
            // Only a new effect forces a restart; otherwise the countdown continues from its
            // latched start tick.
            if (newEffect)
            {
                // insure count is refreshed
                last_Seconds_To_Count = -1;
            }
        }

        public override void Render()
        {
            if (e_Seconds_To_Count == 0)
            {
                buffer.Clear();
                return;
            }

            // detect changes to countdown
            if (e_Seconds_To_Count != last_Seconds_To_Count)
            {
                // Restarting from the current tick makes a changed count begin again from its new
                // full value.
                countdown_start_ticks = buffer.EffectTick;
                last_Seconds_To_Count = e_Seconds_To_Count;
            }

            // synthesize countdown relative to buffer for calc: #ticks = Seconds * ticks/sec
            int ticks_per_sec = 1000 / (int)TimerMilliseconds;
            // Adding ticks_per_sec - 1 rounds the remaining seconds up, so the full count shows on
            // the first frame and 0 appears only when time is up. With 50 ms frames, ticks_per_sec
            // is 20, and 10 seconds is 200 ticks. After 5 ticks, (200-5+19)/20 gives 10; after 20
            // ticks, 199/20 gives 9; after 200 ticks, 19/20 gives 0. The int cast drops any
            // fraction of a second, and Math.Max holds the result at 0 once time runs out.
            int ticks_left = Math.Max(0, (((int)e_Seconds_To_Count * ticks_per_sec) - (int)(buffer.EffectTick - countdown_start_ticks) + (ticks_per_sec - 1)));
            int current_countdown = ticks_left / ticks_per_sec;

            string countstring = current_countdown.ToString();

            // Size and offset are read from their IntRange at the buffer's time ratio on every
            // frame.
            int font_size_render = e_Font_Size.GetValue(buffer.TimeRatio);
            int font_offset_render = e_Position_Offset.GetValue(buffer.TimeRatio);

            // The font size is a percentage of the buffer height in pixels, never below 7; the
            // default of 75 on a 20-row buffer gives 15 pixels.
            using (Font font = new Font(e_Font_Name, Math.Max(7, (font_size_render * buffer.height) / 100), GraphicsUnit.Pixel))
            {
                using (Bitmap bm = new Bitmap(buffer.width, buffer.height, PixelFormat.Format32bppRgb))
                {
                    using (Graphics grBitmap = Graphics.FromImage(bm))
                    {
                        using (SolidBrush brColor = new SolidBrush(buffer.GetColor(0)))
                        {
                            // Single-bit-per-pixel grid-fit text is drawn without anti-aliasing,
                            // so every glyph pixel is either fully in the brush colour or
                            // untouched.
                            grBitmap.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                            SizeF size = grBitmap.MeasureString(countstring, font);
                            // Y grows downward in GDI+, so a positive offset moves the text toward
                            // the bottom; an offset of 10 on a 40-row buffer moves it 4 rows down.
                            grBitmap.DrawString(
                                countstring,
                                font,
                                brColor,
                                (buffer.width - size.Width) / 2, // center
                                ((buffer.height - size.Height) / 2) + ((buffer.height * font_offset_render) / 100) // center plus offset
                                );
                        }
                        buffer.LoadBitmap(bm);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// The effect tick at which the current count began.
        /// </summary>
        private long countdown_start_ticks;
        /// <summary>
        /// Starting at -1 makes the first Render with a positive count latch a start tick.
        /// </summary>
        private decimal last_Seconds_To_Count = -1;
    }
}
