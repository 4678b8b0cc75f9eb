using System;
using System.Drawing;

namespace RiffLib
{
    /// <summary>SKELETON (issue 2)</summary>
    public class AviReader
    {
        public AviReader(string filename) { throw new NotImplementedException(); }
        public string LastErrorMessage { get { throw new NotImplementedException(); } }
        public int FrameCount { get { throw new NotImplementedException(); } }
        public long FrameNumber { get { throw new NotImplementedException(); } }
        public Bitmap CurrentBitmap { get { throw new NotImplementedException(); } }
        public void SeekFrame(long frame) { throw new NotImplementedException(); }
        public bool ReadMovieFrame(bool makeBitmap) { throw new NotImplementedException(); }
        public void Close() { throw new NotImplementedException(); }
    }
}
