/*
 * Draws a line of text into the effect buffer. The text is laid out as HTML in a white, no-wrap
 * style and turned into a bitmap. That bitmap is cached and rebuilt only when the text or the
 * time-varying font size changes. Each Render call reads every range parameter at the buffer's
 * current time ratio, asks CalcRectMovement for a position, and copies the bitmap into the buffer
 * there. xOffset and yOffset carry the movement state from frame to frame. Parameters round-trip
 * through Parms2String and String2Parms in one fixed field order, and ImportParms maps a foreign
 * key set onto them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;

namespace ZenriVel.PixelEditor.Effects
{
    using HtmlRenderer;
    using HtmlRenderer.Entities;

    sealed class EffectText : JalneVia
    {
        #region Members

        /// <summary>
        /// Text to draw; when it is empty, Render clears the buffer and returns without drawing
        /// anything.
        /// </summary>
        string _Text = string.Empty;
        /// <summary>
        /// Percent of the buffer height that Render uses as the pixel font size.
        /// </summary>
        IntRange m_Font_Size = new IntRange(0, 150, "Small", "Large");
        IntRange m_Speed = new IntRange(0, speedMax, "Slow", "Fast");
        /// <summary>
        /// ImportParms fills this range from a 0..100 value by subtracting 50, so 0 means no shift.
        /// </summary>
        IntRange m_Position_Offset = new IntRange(-50, 50, "", "");
        IntRange m_PeekABoo_Hold_Time = new IntRange(0, 100, "Short", "Long");
        IntRange m_Bounce = new IntRange(0, 100, "None", "Large");
        /// <summary>
        /// Cache keys for bitmap. Render returns early on empty text, so the first drawn frame
        /// always differs from the empty lastText and builds the bitmap. lastFontSize of -1, which
        /// ResetParms sets again, forces a rebuild even when the text has not changed.
        /// </summary>
        String lastText = string.Empty;
        int lastFontSize = -1;
        /// <summary>
        /// Movement state that CalcRectMovement updates by reference every frame; it persists
        /// across frames and is zeroed only by ResetState(true).
        /// </summary>
        double xOffset = 0;
        double yOffset = 0;
        /// <summary>
        /// Cached rendered text, owned here: it is disposed before each rebuild and in Dispose.
        /// </summary>
        Bitmap bitmap;
        #endregion
        
        #region Parameters

        public string e_Text
        {
            get { return _Text; }
            set { _Text = value; }
        }
        public IntRange e_Font_Size { get { return m_Font_Size; } }
        public RectangleMovement e_Movement { get; set; }
        public IntRange e_Speed { get { return m_Speed; } }
        public IntRange e_Position_Offset { get { return m_Position_Offset; } }
        public IntRange e_PeekABoo_Hold_Time { get { return m_PeekABoo_Hold_Time; } }
        public IntRange e_Bounce { get { return m_Bounce; } }

        /// <summary>
        /// Fields are written in the order text, font size, movement, offset, hold time, bounce,
        /// speed, and String2Parms reads the same positions, so both must change together. Ranges
        /// come from IntRange.ToString, e.g. a locked 50 as "50" and an unlocked 20..80 as
        /// "R20R80".
        /// </summary>
        public override string Parms2String()
        {
            return Uri.EscapeDataString(e_Text) // Ensure text contains no commas!
                + parmsep + e_Font_Size.ToString()
                + parmsep + e_Movement.ToString()
                + parmsep + e_Position_Offset.ToString()
                + parmsep + e_PeekABoo_Hold_Time.ToString()
                + parmsep + e_Bounce.ToString()
                + parmsep + e_Speed.ToString();
        }

        /// <summary>
        /// Starts from the ResetParms defaults, so a shorter string leaves the later fields at
        /// their defaults; e.g. a two-field string sets only text and font size and keeps speed 12.
        /// An unknown movement name leaves mov at the enum's default value, because TryParse sets
        /// its out value to default on failure.
        /// </summary>
        public override void String2Parms(string parmString)
        {
            ResetParms();

            String[] parms = parmString.Split(parmsepch);
            if (parms.Length > 0)
            {
                e_Text = Uri.UnescapeDataString(parms[0]);
            }
            if (parms.Length > 1)
            {
                this.e_Font_Size.FromString(parms[1]);
            }
            if (parms.Length > 2)
            {
                RectangleMovement mov;
                Enum.TryParse(parms[2], out mov);
                e_Movement = mov;
            }
            if (parms.Length > 3)
            {
                this.e_Position_Offset.FromString(parms[3]);
            }
            if (parms.Length > 4)
            {
                e_PeekABoo_Hold_Time.FromString(parms[4]);
            }
            if (parms.Length > 5)
            {
                e_Bounce.FromString(parms[5]);
            }
            if (parms.Length > 6)
            {
                e_Speed.FromString(parms[6]);
            }
        }

        /// <summary>
        /// Only the ImportXlights3 key set is handled, and absent keys keep their current values.
        /// Speed is scaled by 5/2 in integer math, so 10 becomes 25 and 3 becomes 7, and position
        /// 0..100 maps to -50..50. A non-numeric speed or position value throws from
        /// Convert.ToInt32.
        /// </summary>
        public override void ImportParms(string programNameVersion, Dictionary<string, string> dicParms)
        {
            switch (programNameVersion)
            {
                case ImportXlights3:
                    String parmValue;

                        if (dicParms.TryGetValue("TEXTCTRL_Text_Line1", out parmValue))
                        {
                            e_Text = parmValue;
                        }
                        if (dicParms.TryGetValue("SLIDER_Speed", out parmValue))
                        {
                            e_Speed.SetLockedValue(Convert.ToInt32(parmValue) * 5 / 2);
                        }
                        if (dicParms.TryGetValue("SLIDER_Text_Position1", out parmValue))
                        {
                            e_Position_Offset.SetLockedValue(Convert.ToInt32(parmValue) - 50);
                        }

                        // An absent direction key leaves parmValue null, which the default case
                        // takes as no movement, as with the other optional fields.
                        dicParms.TryGetValue("CHOICE_Text_Dir1", out parmValue);
                        switch (parmValue)
                        {
                            case "left":
                                e_Movement = RectangleMovement.left;
                                break;
                            case "right":
                                e_Movement = RectangleMovement.right;
                                break;
                            case "up":
                                e_Movement = RectangleMovement.up;
                                break;
                            case "down":
                                e_Movement = RectangleMovement.down;
                                break;
                            case "up-left":
                                e_Movement = RectangleMovement.up_left;
                                break;
                            case "down-left":
                                e_Movement = RectangleMovement.down_left;
                                break;
                            case "up-right":
                                e_Movement = RectangleMovement.up_right;
                                break;
                            case "down-right":
                                e_Movement = RectangleMovement.down_right;
                                break;
                            // This choice has no movement value of its own, so it becomes leftward
                            // movement with a bounce of 50.
                            case "wavey L-R/up-down":
                                e_Movement = RectangleMovement.left;
                                this.e_Bounce.SetLockedValue(50);
                                break;
                            default:
                                this.e_Movement = RectangleMovement.none;
                                break;
                        }
                    break;
            }
        }

        /// <summary>
        /// All ranges are set locked, to single values: font 50, offset 0, hold 10, bounce 0, speed
        /// 12, with no movement.
        /// </summary>
        public override void ResetParms()
        {
            e_Text = string.Empty;
            this.e_Font_Size.SetLockedValue(50);
            this.e_Movement = RectangleMovement.none;
            this.e_Position_Offset.SetLockedValue(0);
            this.e_PeekABoo_Hold_Time.SetLockedValue(10);
            this.e_Bounce.SetLockedValue(0);
            this.e_Speed.SetLockedValue(12);
            lastFontSize = -1;
        }

        /// <summary>
        /// Only a new effect returns the position to the origin; otherwise movement continues from
        /// the saved offsets.
        /// </summary>
        public override void ResetState(bool newEffect)
        {
            if (newEffect)
            {
                xOffset = 0;
                yOffset = 0;
            }
        }

        /// <summary>
        /// The CSS in Render fixes the text colour to white, so no palette colours are reported.
        /// </summary>
        public override int MaxColorsUsed
        {
            get
            {
                return 0;
            }
        }

        #endregion

        public override void Render()
        {
            buffer.Clear();
            if (string.IsNullOrEmpty(e_Text)) { return; }
            int fontSize = this.e_Font_Size.GetValue(buffer.TimeRatio);
            if ((e_Text != lastText) || (fontSize != lastFontSize))
            {
                if (bitmap != null) 
                {
                    this.bitmap.Dispose();
                    this.bitmap = null;
                }
                // The pixel size is a percent of the buffer height with a floor of 7. E.g. font 50
                // on a 32-row buffer gives 16px, and font 10 on 32 rows gives 3, which is raised
                // to 7.
                int newSize = Math.Max(7, fontSize * buffer.height / 100);
                CssData cssData = CssData.Parse("div.PEMAIN,p { margin: 0; white-space: nowrap; font-size: " + newSize + "px; color:white; }", true);
                string htmlToClip = "<div class='PEMAIN'>" + e_Text + "</div>";

                // If HTML rendering throws, the word ERROR is rendered in the same style instead,
                // so bitmap is set before the movement step below uses its size.
                try
                {
                    using (Image image = HtmlRender.RenderToImageGdiPlus(htmlToClip, 0, 0, TextRenderingHint.SingleBitPerPixelGridFit, cssData))
                    {
                        bitmap = new Bitmap(image);
                    }
                }
                catch (Exception)
                {
                    using (Image image = HtmlRender.RenderToImageGdiPlus("ERROR", 0, 0, TextRenderingHint.SingleBitPerPixelGridFit, cssData))
                    {
                        bitmap = new Bitmap(image);
                    }
                }
                lastText = e_Text;
                lastFontSize = fontSize;
            }

            // Each range is sampled at the same buffer.TimeRatio; unlocked ranges interpolate
            // between their start and end values, as IntRange.GetValue does.
            int speed = this.e_Speed.GetValue(buffer.TimeRatio);
            int positionOffset = this.e_Position_Offset.GetValue(buffer.TimeRatio);
            int bounce = this.e_Bounce.GetValue(buffer.TimeRatio);
            int holdTime = this.e_PeekABoo_Hold_Time.GetValue(buffer.TimeRatio);
            Point position = CalcRectMovement(bitmap.Size, this.e_Movement, speed, positionOffset, bounce, holdTime,
                ref xOffset, ref yOffset);

            buffer.LoadBitmapOffset(bitmap, position.X, position.Y);
        }


        /// <summary>
        /// On explicit disposal the cached bitmap is released before the base class does its own
        /// cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (bitmap != null) 
                {
                    bitmap.Dispose();
                    this.bitmap = null;
                }
            }
            base.Dispose(disposing);
        }
    }
}
