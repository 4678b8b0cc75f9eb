/*
 * Draws a picture file into the buffer each frame, and can step through numbered file sequences
 * and animated GIF frames. Render picks the file to load, reloads the image when the path changes
 * or a sequence is playing, and rebuilds the bitmap from the current frame when the scaling or the
 * frame timing requires it. It then asks CalcRectMovement for a position and copies the bitmap in.
 * The image, bitmap, frame counters, sequence number and scroll offsets live in fields that
 * persist between frames. ResetState clears the path and offsets for a new effect, and Dispose
 * releases the image and bitmap.
 */
namespace ZenriVel.PixelEditor.Effects
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;

    /// <summary>
    /// Draws an image file, which may be an animated GIF or a numbered sequence, scaled or at
    /// native size, moved, wiggled or peek-a-boo'd across the buffer.
    /// </summary>
    internal sealed class EffectPicture : JalneVia
    {
        #region Effect Specific Startup

        IntRange m_Speed = new IntRange(0, speedMax, "Slow", "Fast");
        public IntRange e_Speed { get { return m_Speed; } }
        IntRange m_Position_Offset = new IntRange(-50, 50, "", "");
        public IntRange e_Position_Offset { get { return m_Position_Offset; } }
        /// <summary>
        /// ResetParms sets this to an empty string. Parms2String escapes it, and Render reads its
        /// Length before the try block, so both expect a non-null path.
        /// </summary>
        public string e_Picture_File { get; set; }
        public bool e_Scale_Image { get; set; }
        public RectangleMovement e_Movement { get; set; }

        /// <summary>
        /// The hold time and wiggle are passed to CalcRectMovement together with the movement kind.
        /// </summary>
        IntRange m_PeekABoo_Hold_Time = new IntRange(0, 100, "Short", "Long");
        public IntRange e_PeekABoo_Hold_Time { get { return m_PeekABoo_Hold_Time; } }
        IntRange m_Wiggle = new IntRange(0, 100, "None", "Large");
        public IntRange e_Wiggle { get { return m_Wiggle; } }

        #endregion

        public override string Parms2String()
        {
            // The file path is percent-escaped so separator characters inside it cannot split the
            // saved settings.
            return Uri.EscapeDataString(e_Picture_File) + parmsep +
                 e_Scale_Image.ToString() + parmsep +
                   e_Movement.ToString() + parmsep +
                e_Position_Offset.ToString() + parmsep +
                e_PeekABoo_Hold_Time.ToString() + parmsep +
                   e_Wiggle.ToString() + parmsep +
                    e_Speed.ToString();
        }

        public override void String2Parms(string parmString)
        {
            ResetParms();
            string[] pStr = parmString.Split(parmsepch);
            if (pStr.Length > 0) e_Picture_File = Uri.UnescapeDataString(pStr[0]);
            // Convert.ToBoolean accepts only "True" or "False", ignoring case and surrounding
            // spaces. Any other text throws a FormatException, which this method does not catch.
            if (pStr.Length > 1) e_Scale_Image = Convert.ToBoolean(pStr[1]);
            if (pStr.Length > 2)
            {
                RectangleMovement outS;
                // A failed parse leaves default(RectangleMovement), the enum's zero value.
                Enum.TryParse<RectangleMovement>(pStr[2], out outS);
                e_Movement = outS;
            }
            if (pStr.Length > 3) e_Position_Offset.FromString(pStr[3]);
            if (pStr.Length > 4) e_PeekABoo_Hold_Time.FromString(pStr[4]);
            if (pStr.Length > 5) e_Wiggle.FromString(pStr[5]);
            if (pStr.Length > 6) e_Speed.FromString(pStr[6]);
        }

        /// <summary>
        /// Only the xLights 3 format is recognised; for any other program name every setting keeps
        /// its current value.
        /// </summary>
        public override void ImportParms(string programNameVersion, Dictionary<string, string> dicParms)
        {
            string sValue;
            switch (programNameVersion)
            {
                case ImportXlights3:
                    if (dicParms.TryGetValue("TEXTCTRL_Pictures_Filename", out sValue)) e_Picture_File = sValue;
                    // Speed is scaled by 5/2 in integer arithmetic, so 20 becomes 50 and 5 becomes
                    // 12.
                    if (dicParms.TryGetValue("SLIDER_Speed", out sValue)) e_Speed.SetLockedValue(Convert.ToInt32(sValue) * 5 / 2);

                    // Imported pictures default to native size. Only the "scaled" direction turns
                    // scaling back on, whereas ResetParms defaults to scaled.
                    e_Scale_Image = false;
                    // A missing direction key or an unknown value falls back to no movement.
                    dicParms.TryGetValue("CHOICE_Pictures_Direction", out sValue);
                    switch (sValue)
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
                        case "peekaboo":
                            e_Movement = RectangleMovement.peekaboo_bottom;
                            break;
                        case "peekaboo 90":
                            e_Movement = RectangleMovement.peekaboo_left;
                            break;
                        case "peekaboo 180":
                            e_Movement = RectangleMovement.peekaboo_top;
                            break;
                        case "peekaboo 270":
                            e_Movement = RectangleMovement.peekaboo_right;
                            break;
                        // Flag wave has no movement of its own here; it is reproduced as a
                        // stationary picture with a wiggle of 10.
                        case "flag wave":
                            e_Movement = RectangleMovement.none;
                            e_Wiggle.SetLockedValue(10);
                            break;
                        case "scaled":
                            e_Movement = RectangleMovement.none;
                            e_Scale_Image = true;
                            break;
                        default:
                            e_Movement = RectangleMovement.none;
                            break;
                    }
                    break;
            }
        }

        public override void ResetParms()
        {
            e_Picture_File = string.Empty;
            e_Scale_Image = true;
            e_Movement = RectangleMovement.none;
            e_Position_Offset.SetLockedValue(0);
            e_PeekABoo_Hold_Time.SetLockedValue(10);
            e_Wiggle.SetLockedValue(0);
            e_Speed.SetLockedValue(12);
        }

        /// <summary>
        /// Clearing LastFileName makes the next Render treat the path as new, so the file is
        /// reloaded and a sequence restarts at its first number. The image and bitmap themselves
        /// are kept until then.
        /// </summary>
        public override void ResetState(bool newEffect)
        {
            if (newEffect)
            {
                xOffset = 0;
                yOffset = 0;
                LastFileName = string.Empty;
            }
        }

        /// <summary>
        /// Render takes no colours from the buffer palette, only from the picture's pixels.
        /// </summary>
        public override int MaxColorsUsed { get { return 0; } }

        public override string Filename { get { return e_Picture_File; } set { e_Picture_File = value; } }

        // a buffer, pre-filled with black, is provided for our use.
        public override void Render()
        {
            // An empty name or a missing file leaves the buffer blank and the frame black.
            buffer.Clear();
            if (e_Picture_File.Length == 0) return;
            if (!File.Exists(e_Picture_File)) return;

            // Any exception while loading or drawing is caught below and ignored, which leaves the
            // cleared buffer blank for that frame.
            try
            {
                bool isNewFile = e_Picture_File != LastFileName;

                // A file sequence reloads every frame to advance to the next numbered file.
                if (isNewFile || IsFileSequence || image == null)
                {
                    string FileName = e_Picture_File;
                    IsFileSequence = false;
                    // A path with no dot, or a dot only at position 0, skips sequence detection
                    // and loads the path as given.
                    int extLoc = e_Picture_File.LastIndexOf(".");
                    if (extLoc > 0)
                    {
                        string sExt = e_Picture_File.Substring(extLoc);
                        string baseFilePath = e_Picture_File.Substring(0, extLoc);
                        // A name ending in "-1" is treated as the first of the -1, -2, -3 files;
                        // once the next number is missing, playback wraps back to 1.
                        if (baseFilePath.EndsWith("-1"))
                        {
                            IsFileSequence = true;
                            FileSequenceNum = isNewFile ? 1 : FileSequenceNum + 1;
                            // Removing the final "1" and appending the number turns "clip-1.png"
                            // into "clip-2.png" on the second frame.
                            FileName = baseFilePath.Substring(0, baseFilePath.Length - 1) + FileSequenceNum + sExt;
                            if (!File.Exists(FileName))
                            {
                                FileName = e_Picture_File;
                                FileSequenceNum = 1;
                            }
                        }
                        else if (baseFilePath.EndsWith("0000"))
                        {
                            IsFileSequence = true;
                            // Because a sequence reloads every frame, each Render advances exactly
                            // one file.
                            FileSequenceNum = isNewFile ? 0 : FileSequenceNum + 1;
                            // For example "anim0000.png" becomes "anim0001.png", then
                            // "anim0002.png". Format "0000" pads to four digits but does not cap
                            // the number.
                            FileName = baseFilePath.Substring(0, baseFilePath.Length - 4) + FileSequenceNum.ToString("0000") + sExt;
                            if (!File.Exists(FileName))
                            {
                                FileName = e_Picture_File;
                                FileSequenceNum = 0;
                            }
                        }
                    }

                    // Both objects are disposed and set to null before loading, so the bitmap test
                    // below is true and a fresh bitmap is always built from the new image.
                    if (image != null)
                    {
                        image.Dispose();
                        image = null;
                    }
                    if (bitmap != null)
                    {
                        bitmap.Dispose();
                        bitmap = null;
                    }
                    // If loading throws, image stays null and LastFileName is unchanged, so the
                    // next frame tries to load the file again.
                    image = Image.FromFile(FileName);
                    // LastFileName stores the configured path, not the numbered file, so stepping
                    // through a sequence does not count as a new file.
                    LastFileName = e_Picture_File;
                    // The frame count comes from the first frame dimension, so a GIF reports its
                    // animation frames and a still image reports 1.
                    System.Drawing.Imaging.FrameDimension dimension = new System.Drawing.Imaging.FrameDimension(image.FrameDimensionsList[0]);
                    FrameCount = image.GetFrameCount(dimension);
                    FrameDelay.Clear();
                    if (FrameCount > 1)
                    {
                        // Property 0x5100 stores one 4-byte delay per frame in hundredths of a
                        // second (Mono's libgdiplus stores the first frame's alone, which then
                        // serves every frame); dividing by TimerCSec (5) converts it to render
                        // ticks, so 10 becomes 2.
                        PropertyItem frameDelay = image.GetPropertyItem(0x5100);
                        for (int i = 0; i < FrameCount; i++)
                        {
                            // A delay below 5 hundredths becomes 0 ticks. Since FrameTicks is
                            // never negative, such a frame is replaced on every Render.
                            FrameDelay.Add(BitConverter.ToInt32(frameDelay.Value, i * 4 % frameDelay.Value.Length) / TimerCSec);
                        }
                    }
                    else
                    {
                        // A single entry keeps FrameDelay[CurrentFrame] a valid index for still
                        // images.
                        FrameDelay.Add(0);
                    }
                    FrameTicks = 0;
                    CurrentFrame = 0;
                }

                // The bitmap is rebuilt when scaling changes, when the current frame's tick count
                // has run out, or when no bitmap exists yet.
                if (e_Scale_Image != LastScaleImage || (FrameCount > 1 && FrameTicks >= FrameDelay[CurrentFrame]) || bitmap == null)
                {
                    if (FrameCount > 1)
                    {
                        // Right after a load the bitmap is null, so frame 0 is drawn first instead
                        // of being skipped.
                        int NewFrame = bitmap == null ? CurrentFrame : CurrentFrame + 1;
                        if (NewFrame >= FrameCount) NewFrame = 0;
                        image.SelectActiveFrame(FrameDimension.Time, NewFrame);
                        CurrentFrame = NewFrame;
                        FrameTicks = 0;
                    }
                    if (bitmap != null)
                    {
                        bitmap.Dispose();
                        bitmap = null;
                    }
                    if (e_Scale_Image)
                    {
                        // Scaling stretches the image to the buffer size, ignoring its aspect
                        // ratio.
                        bitmap = new Bitmap(image, buffer.width, buffer.height);
                    }
                    else
                    {
                        // Without scaling the bitmap keeps the image's own size, and
                        // CalcRectMovement receives that size.
                        bitmap = new Bitmap(image);
                    }
                    LastScaleImage = e_Scale_Image;
                }
                // With a delay of 2 ticks, a frame is built when FrameTicks is 0, shown at 1, and
                // replaced on the next Render once the count reaches 2. Each GIF frame therefore
                // stays for two renders.
                FrameTicks++;

                int speed = e_Speed.GetValue(buffer.TimeRatio);
                int position_offset = e_Position_Offset.GetValue(buffer.TimeRatio);
                int wiggle = e_Wiggle.GetValue(buffer.TimeRatio);
                int holdtime = e_PeekABoo_Hold_Time.GetValue(buffer.TimeRatio);

                // The movement helper keeps its scroll position in xOffset and yOffset across
                // frames.
                Point offset = CalcRectMovement(bitmap.Size, e_Movement, speed, position_offset, wiggle, holdtime, ref xOffset, ref yOffset);

                // The offset from CalcRectMovement decides where the bitmap lands in the buffer.
                buffer.LoadBitmapOffset(bitmap, offset.X, offset.Y);
            }
            catch (Exception)
            {

            }
        }

        string LastFileName = string.Empty;
        int FrameCount = 1;
        /// <summary>
        /// Holds one delay per animation frame in render ticks, indexed by CurrentFrame and rebuilt
        /// on every load.
        /// </summary>
        List<int> FrameDelay = new List<int>();
        /// <summary>
        /// -1 means no sequence has been started yet.
        /// </summary>
        int FileSequenceNum = -1;

        /// <summary>
        /// The image must be disposed here because Image.FromFile keeps the file open until the
        /// image is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (bitmap != null)
                {
                    bitmap.Dispose();
                    bitmap = null;
                }
                if (image != null)
                {
                    image.Dispose();
                    image = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Holds a copy of the active frame, either stretched to the buffer or at native size. It
        /// is rebuilt whenever the frame or the scaling changes.
        /// </summary>
        Bitmap bitmap;
        /// <summary>
        /// Holds the whole loaded file, all GIF frames included; SelectActiveFrame changes which
        /// frame the next bitmap copies.
        /// </summary>
        Image image;
        /// <summary>
        /// Starts false, but the bitmap is null on the first Render anyway, so the first bitmap is
        /// always built.
        /// </summary>
        bool LastScaleImage;
        int CurrentFrame;
        int FrameTicks;
        bool IsFileSequence = false;
        /// <summary>
        /// These offsets are doubles passed by reference, so fractional scroll positions carry over
        /// from one frame to the next.
        /// </summary>
        double xOffset;
        double yOffset;
    }
}
