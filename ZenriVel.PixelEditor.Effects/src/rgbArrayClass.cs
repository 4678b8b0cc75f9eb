/*
 * Holds one frame as packed 32-bit ARGB ints, stored with the bottom row first: every accessor
 * maps (x, y) to index (height - y - 1) * width + x. Setters write single colors, hues or whole
 * lines into that array. The bitmap methods copy it to or from 32bpp bitmaps, or out as bytes.
 * InitBuffer must run before any pixel access, because the array starts empty.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace ZenriVel.PixelEditor.Effects
{
	public class rgbArrayClass : IDisposable
	{
		#region Internal Variables
		private int m_width;
		private int m_height;

		private int[] rgbValues = new int[0];
		#endregion

		#region Initialization
		// HAS TO BE PUBLIC FOR PIXEL EDITOR
		public void InitBuffer(int newWidth, int newHeight)
		{
			m_width = newWidth;
			m_height = newHeight;
			// A new array is all zero, so every pixel starts black with zero alpha.
			rgbValues = new int[NumPixels];
		}
		#endregion

		#region Quick pixel color setting
		public void SetRGB(int x, int y, byte newR, byte newG, byte newB)
		{
			// The alpha byte is forced to FF, so every pixel written this way is opaque.
			SetArgb(x, y, unchecked((int)0xFF000000) | newR << 16 | newG << 8 | newB);
		}

		public void SetHue(int x, int y, double newHue)
		{
			// The hue is split into six sectors: 0.25 gives 1.5, which is sector 1 with fraction
			// 0.5, so t = 128 and the color is (127, 255, 0).
			double newH = newHue * 6;
			int section = (int)newH;
			double fraction = newH - section;

			byte t = (byte)(fraction * 256);
			byte q = (byte)(255 - t);

			byte r, g, b;
			// The modulo wraps hues of 1 and above, so 1.25 draws the same as 0.25.
			switch (section % 6)
			{
				case 0: r = 255; g = t; b = 0; break;
				case 1: r = q; g = 255; b = 0; break;
				case 2: r = 0; g = 255; b = t; break;
				case 3: r = 0; g = q; b = 255; break;
				case 4: r = t; g = 0; b = 255; break;
				default: r = 255; g = 0; b = q; break;
			}
			SetRGB(x, y, r, g, b);
		}

		public void DrawHorizontlLine(int y, HSVValue hsv)
		{
			// Rows outside the frame are ignored, which lets callers pass mirrored positions past
			// either edge.
			if (y < 0 || y >= height)
				return;

			int color = HSV.HSV2Color(hsv).ToArgb();

			for (int x = 0; x < width; x++)
			{
				SetArgb(x, y, color);
			}
		}

		public void DrawVerticalLine(int x, HSVValue hsv)
		{
			if (x < 0 || x >= width)
				return;

			int color = HSV.HSV2Color(hsv).ToArgb();

			for (int y = 0; y < height; y++)
			{
				SetArgb(x, y, color);
			}
		}

		public void SetHSV(int x, int y, HSVValue hsv)
		{
			SetColor(x, y, HSV.HSV2Color(hsv));
		}


		public void CheckThenSetHSV(int x, int y, HSVValue hsv)
		{
			if (x >= 0 && x < width && y >= 0 && y < height)
			{
				SetHSV(x, y, hsv);
			}
		}

		public void CheckThenSetColor(int x, int y, Color color)
		{
			if (x >= 0 && x < width && y >= 0 && y < height)
			{
				SetColor(x, y, color);
			}
		}

		public Color GetColor(int x, int y)
		{
			// Rows are stored bottom-up: with width 4 and height 3, (1, 0) reads index 2 * 4 + 1 =
			// 9.
			return Color.FromArgb(rgbValues[((m_height - y - 1) * m_width) + x]);
		}

		public void SetArgb(int x, int y, int argb)
		{
			// There is no bounds check here; the CheckThen methods test the range before writing.
			rgbValues[((m_height - y - 1) * m_width) + x] = argb;
		}
		public void SetColor(int x, int y, Color color)
		{
			SetArgb(x, y, color.ToArgb());

		}

		public bool IsBlack(int x, int y)
		{
			// Only the RGB bits are tested, so a pixel with any alpha but zero color counts as
			// black.
			return ((rgbValues[((m_height - y - 1) * m_width) + x] & 0x00FFFFFF) == 0x000000);
		}

		#endregion

		#region Public Properties
		public int width
		{
			get { return m_width; }
		}
		public int height
		{
			get { return m_height; }
		}
		public int NumPixels
		{
			get { return width * height; }
		}

		public double DiagLen
		{
			get { return Math.Sqrt(height * height + width * width); }
		}
		#endregion

		/// <summary>
		/// Clear the Array to Black;
		/// </summary>
		public void Clear()
		{
			Array.Clear(rgbValues, 0, rgbValues.Length);
		}

		#region bitmap

		public void LoadBitmap(Bitmap b)
		{
			// When the sizes differ, nothing is copied and the frame keeps its old contents.
			if (m_width != b.Width || m_height != b.Height)
			{
				return;
			}

			BitmapData bmpData = b.LockBits(new Rectangle(0, 0, m_width, m_height), ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);

			Marshal.Copy(bmpData.Scan0, rgbValues, 0, NumPixels);

			b.UnlockBits(bmpData);
		}

		public void SetBitmap(Bitmap b)
		{
			if (m_width != b.Width || m_height != b.Height)
			{
				return;
			}

			BitmapData bmpData = b.LockBits(new Rectangle(0, 0, m_width, m_height), ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppRgb);

			Marshal.Copy(rgbValues, 0, bmpData.Scan0, NumPixels);

			b.UnlockBits(bmpData);
		}

		public byte[] GetBytes(bool FlipY)
		{
			byte[] bytes = new byte[rgbValues.Length * 4];
			// With FlipY, the byte rows come out in y order (y = 0 first). Without it, they keep
			// the stored bottom-up order.
			if (FlipY)
			{
				int stride = m_width * 4;
				for (int y = 0; y < m_height; y++)
					Buffer.BlockCopy(rgbValues, y * stride, bytes, (m_height - y - 1) * stride, stride);
			}
			else
				Buffer.BlockCopy(rgbValues, 0, bytes, 0, bytes.Length);

			return bytes;
		}

		public void LoadBitmapOffset(Bitmap b, int dx, int dy)
		{
			if (dx == 0 && dy == 0 && m_width == b.Width && m_height == b.Height)
			{
				LoadBitmap(b);
			}
			else
			{
				int xrev, yrev;

				for (int x = 0; x < width; x++)
				{
					for (int y = 0; y < height; y++)
					{
						xrev = x - dx;
						yrev = y - dy;
						if (xrev >= 0 && xrev < b.Width && yrev >= 0 && yrev < b.Height)
						{
							// The y position is mirrored so that bitmap rows line up with the
							// stored bottom-up layout. Pixels with no source pixel keep their
							// current color.
							SetColor(x, height - y - 1, b.GetPixel(xrev, yrev));
						}
					}
				}
			}
		}
		#endregion

		#region IDisposable Members
		public void Dispose()
		{
			 rgbValues = null;
		}
		#endregion		
	}
}
