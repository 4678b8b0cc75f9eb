// Stands in for RiffLib's AVI reader: reads the frames of an uncompressed AVI file (RIFF 'AVI ',
// the video stream's 24- or 32-bit BI_RGB bottom-up frames) into bitmaps.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace RiffLib
{
    /// <summary>
    /// The constructor walks the file's chunks once and notes where each frame of stream 0
    /// ('00db' or '00dc' in 'movi') lies, so the idx1 index is not needed. A file it cannot read
    /// leaves LastErrorMessage set instead of throwing.
    /// </summary>
    public class AviReader
    {
        private FileStream stream;
        private BinaryReader reader;
        private readonly List<long> frameOffsets = new List<long>();
        private readonly List<int> frameSizes = new List<int>();
        private int width;
        private int height;
        private int bitCount;
        private uint compression;

        public AviReader(string filename)
        {
            try
            {
                stream = File.OpenRead(filename);
                reader = new BinaryReader(stream);
                string riff = ReadFourCC();
                reader.ReadUInt32();
                if (riff != "RIFF" || ReadFourCC() != "AVI ")
                {
                    throw new InvalidDataException("Not an AVI file");
                }
                ReadChunks(stream.Length);
                if (bitCount == 0)
                {
                    throw new InvalidDataException("The AVI file has no video format");
                }
                if (compression != 0 || (bitCount != 24 && bitCount != 32) || height <= 0)
                {
                    throw new InvalidDataException("Only uncompressed bottom-up 24 or 32 bit AVI frames can be read");
                }
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.Message;
                Close();
            }
        }

        public string LastErrorMessage { get; private set; }

        public int FrameCount { get { return frameOffsets.Count; } }

        /// <summary>
        /// The frame that ReadMovieFrame reads next.
        /// </summary>
        public long FrameNumber { get; private set; }

        public Bitmap CurrentBitmap { get; private set; }

        public void SeekFrame(long frame)
        {
            FrameNumber = frame;
        }

        /// <summary>
        /// Reads frame FrameNumber, into CurrentBitmap when makeBitmap is set, and moves on to the
        /// next; false past the last frame or for a frame shorter than its format.
        /// </summary>
        public bool ReadMovieFrame(bool makeBitmap)
        {
            if (reader == null || FrameNumber < 0 || FrameNumber >= FrameCount)
            {
                return false;
            }
            stream.Position = frameOffsets[(int)FrameNumber];
            byte[] data = reader.ReadBytes(frameSizes[(int)FrameNumber]);
            int rowBytes = width * bitCount / 8;
            // Each stored row is padded to a multiple of 4 bytes.
            int stride = (rowBytes + 3) & ~3;
            if (data.Length < stride * height)
            {
                LastErrorMessage = "Frame " + FrameNumber + " is too short";
                return false;
            }
            if (makeBitmap)
            {
                Bitmap bm = new Bitmap(width, height, bitCount == 24 ? PixelFormat.Format24bppRgb : PixelFormat.Format32bppRgb);
                BitmapData bd = bm.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, bm.PixelFormat);
                // The file holds the bottom row first.
                for (int y = 0; y < height; y++)
                {
                    Marshal.Copy(data, (height - 1 - y) * stride, bd.Scan0 + y * bd.Stride, rowBytes);
                }
                bm.UnlockBits(bd);
                if (CurrentBitmap != null)
                {
                    CurrentBitmap.Dispose();
                }
                CurrentBitmap = bm;
            }
            FrameNumber++;
            return true;
        }

        public void Close()
        {
            if (reader != null)
            {
                reader.Close();
                reader = null;
            }
            if (CurrentBitmap != null)
            {
                CurrentBitmap.Dispose();
                CurrentBitmap = null;
            }
        }

        private string ReadFourCC()
        {
            return Encoding.ASCII.GetString(reader.ReadBytes(4));
        }

        /// <summary>
        /// Every LIST (hdrl, strl, movi, rec) only holds more chunks, so its type is skipped and
        /// its chunks read in turn. The first 'strf' is the video stream's BITMAPINFOHEADER.
        /// </summary>
        private void ReadChunks(long end)
        {
            while (stream.Position + 8 <= end)
            {
                string id = ReadFourCC();
                uint size = reader.ReadUInt32();
                long next = stream.Position + size + (size & 1);
                if (id == "LIST")
                {
                    ReadFourCC();
                    ReadChunks(stream.Position + size - 4);
                }
                else if (id == "strf" && bitCount == 0)
                {
                    reader.ReadUInt32();
                    width = reader.ReadInt32();
                    height = reader.ReadInt32();
                    reader.ReadUInt16();
                    bitCount = reader.ReadUInt16();
                    compression = reader.ReadUInt32();
                }
                else if (id == "00db" || id == "00dc")
                {
                    frameOffsets.Add(stream.Position);
                    frameSizes.Add((int)size);
                }
                stream.Position = next;
            }
        }
    }
}
