/*
 * Plays an AVI movie into the effect buffer, one frame per tick, through a `RiffLib.AviReader`
 * kept open between ticks. Its three `e_` settings serialise as an escaped path and two flags,
 * which `AddEffectControls` shows as a movie chooser and two check boxes. `Dispose` closes the
 * reader.
 */
using System;
using System.Drawing;

namespace ZenriVel.PixelEditor.Effects
{
    sealed class EffectMovie : JalneVia
    {
        public string e_Movie_File { get; set; }
        public bool e_Scale_Image { get; set; }
        public bool e_Full_Length { get; set; }

        /// <summary>
        /// Path the current reader was opened for; it is empty when no reader has been opened or
        /// the last open failed.
        /// </summary>
        private string LastFileName = string.Empty;
        private RiffLib.AviReader reader;

        /// <summary>
        /// Escaping keeps commas in the path from splitting the string: `C:\a,b.avi` with scaling
        /// on and full length off becomes `C%3A%5Ca%2Cb.avi,True,False`.
        /// </summary>
        public override string Parms2String()
        {
            return Uri.EscapeDataString(e_Movie_File) + parmsep +
                   e_Scale_Image.ToString() + parmsep +
                   e_Full_Length.ToString();
        }

        /// <summary>
        /// Starts from defaults, so fields missing at the end of the string keep them, and an empty
        /// string yields an empty path. `Convert.ToBoolean` accepts True or False in any case and
        /// throws on other text.
        /// </summary>
        public override void String2Parms(string parmString)
        {
            ResetParms();
            string[] parms = parmString.Split(parmsepch);
            if (parms.Length > 0) e_Movie_File = Uri.UnescapeDataString(parms[0]);
            if (parms.Length > 1) e_Scale_Image = Convert.ToBoolean(parms[1]);
            if (parms.Length > 2) e_Full_Length = Convert.ToBoolean(parms[2]);
        }

        public override void ResetParms()
        {
            e_Movie_File = string.Empty;
            e_Scale_Image = true;
            e_Full_Length = false;
        }

        public override void ResetState(bool newEffect)
        {
            
        }

        public override int MaxColorsUsed
        {
            get { return 0; }
        }

        public override string Filename
        {
            get
            {
                return e_Movie_File;
            }
            set
            {
                e_Movie_File = value;
            }
        }

        public override void Render()
        {
            buffer.Clear();

            // The buffer is cleared first, so a missing path, a missing file or a frame past the
            // end leaves it blank.
            if (e_Movie_File.Length == 0) return;
            if (!System.IO.File.Exists(e_Movie_File)) return;

            try
            {
                // The reader is reopened only when the path changes; a failed open clears
                // `LastFileName`, so the next tick tries again.
                if (e_Movie_File != LastFileName)
                {
                    if (reader != null)
                    {
                        reader.Close();
                        reader = null;
                    }
                    reader = new RiffLib.AviReader(e_Movie_File);
                    if (string.IsNullOrEmpty(reader.LastErrorMessage))
                    {
                        LastFileName = e_Movie_File;
                    }
                    else 
                    {
                        LastFileName = string.Empty;
                        reader.Close();
                        reader = null;
                    }
                }

                // The frame index comes from `AbsoluteTick` when `e_Full_Length` is set and from
                // `EffectTick` otherwise; ticks at or beyond `FrameCount` draw nothing.
                long frameNumber = e_Full_Length ? buffer.AbsoluteTick : buffer.EffectTick;

                if ((reader != null) && (frameNumber < (long) reader.FrameCount))
                {
                    // Seeks only when the reader is not already at the wanted frame.
                    if (reader.FrameNumber != frameNumber)
                    {
                        reader.SeekFrame(frameNumber);
                    }
                    if (reader.ReadMovieFrame(true))
                    {
                        // Scaled frames are stretched to the buffer size through a temporary
                        // bitmap, which is disposed after loading; unscaled frames are drawn from
                        // 0,0 at their own size.
                        if (e_Scale_Image)
                        {
                            Bitmap bm = new Bitmap(reader.CurrentBitmap, buffer.width, buffer.height);
                            buffer.LoadBitmap(bm);
                            bm.Dispose();
                        }
                        else
                        {
                            buffer.LoadBitmapOffset(reader.CurrentBitmap, 0, 0);
                        }
                    }
                    else
                    {
                        // A failed read drops the reader but keeps `LastFileName`, so no new
                        // reader is opened until the path changes.
                        reader.Close();
                        reader = null;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Closes any open reader before the base class drops the buffer reference.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (reader != null)
                {
                    reader.Close();
                    reader = null;
                }
            }
            base.Dispose(disposing);
        }
    }
}
