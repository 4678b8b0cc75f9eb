/*
 * Renders moving stripes of palette colors across the buffer, as full-width rows or full-height
 * columns chosen by e_Direction. Render works out bar and block sizes from the palette size, the
 * repeat count and the buffer size, then picks an offset. It paints each row or column with the
 * color GetColor computes from that line's position plus the offset. The block_* directions take
 * the offset from the buffer's effect tick. The other directions build it up in the state field
 * over successive Render calls, so their frames depend on how many renders have run since
 * ResetState(true).
 */
using System;
using System.Collections.Generic;


namespace ZenriVel.PixelEditor.Effects
{
	#region Bars
	internal sealed class EffectBars : JalneVia
	{
		public enum BarsDirection
		{
			up,
			down,
			V_expand,
			V_compress,
			left,
			right,
			H_expand,
			H_compress,
			block_up,
			block_down,
			block_left,
			block_right
		}

		/// <summary>
		/// Rows move for up, down and the V_ values; columns move for left, right and the H_
		/// values. Each block_ value uses the tick-based offset instead of the accumulated one.
		/// </summary>
		public BarsDirection e_Direction { get; set; }
	
		IntRange m_Palette_Repeat = new IntRange(1, 5, "1", "5");
		public IntRange e_Palette_Repeat { get { return m_Palette_Repeat; } }

		public bool e_Highlight { get; set; }
		public bool e_Show_3D { get; set; }
		IntRange m_Speed = new IntRange(0, speedMax, "Slow", "Fast");
		public IntRange e_Speed { get { return m_Speed; } }

		/// <summary>
		/// Shifts the mirror line used by the expand and compress directions: -50 puts it near the
		/// first row or column and 50 near the last.
		/// </summary>
		IntRange m_Center = new IntRange(-50, 50);
		public IntRange e_Center { get { return m_Center; } }

		/// RENDER================================================
		public override string Parms2String()
		{
			// The field order here is the positional order that String2Parms reads back, so both
			// must change together.
			return e_Direction.ToString() + parmsep
				+ e_Palette_Repeat.ToString() + parmsep
				+ e_Highlight.ToString() + parmsep
				+ e_Show_3D.ToString() + parmsep
				+ e_Speed.ToString() + parmsep
				+ e_Center.ToString();
		}
		public override void String2Parms(string parmString)
		{
			// Resetting first means a short or older string keeps the defaults for every field it
			// lacks.
			ResetParms();
			string[] parms = parmString.Split(parmsepch);
			if (parms.Length > 0)
			{
				BarsDirection direction;
				// If parsing fails, TryParse leaves direction at its default value, which is up.
				Enum.TryParse(parms[0], out direction);
				e_Direction = direction;
			}
			if (parms.Length > 1) { m_Palette_Repeat.FromString(parms[1]); }
			if (parms.Length > 2) { e_Highlight = Convert.ToBoolean(parms[2]); }
			if (parms.Length > 3) { e_Show_3D = Convert.ToBoolean(parms[3]); }
			if (parms.Length > 4) { m_Speed.FromString(parms[4]); }
			if (parms.Length > 5) { m_Center.FromString(parms[5]); }
		}
		public override void ImportParms(string programNameVersion, Dictionary<string, string> dicParms)
		{
			string value;
			switch (programNameVersion)
			{
				case ImportXlights3:
					// Maps the imported direction text to BarsDirection, and any unknown text
					// falls back to up.
					switch(dicParms["CHOICE_Bars_Direction"])
					{
						case "up":
							e_Direction = BarsDirection.up;
							break;
						case "down":
							e_Direction = BarsDirection.down;
							break;
						case "expand":
							e_Direction = BarsDirection.V_expand;
							break;
						case "compress":
							e_Direction = BarsDirection.V_compress;
							break;
						case "Left":
							e_Direction = BarsDirection.left;
							break;
						case "Right":
							e_Direction = BarsDirection.right;
							break;
						case "H-expand":
							e_Direction = BarsDirection.H_expand;
							break;
						case "H-compress":
							e_Direction = BarsDirection.H_compress;
							break;
						case "Alternate Up":
							e_Direction = BarsDirection.block_up;
							break;
						case "Alternate Down":
							e_Direction = BarsDirection.block_down;
							break;
						case "Alternate Left":
							e_Direction = BarsDirection.block_left;
							break;
						case "Alternate Right":
							e_Direction = BarsDirection.block_right;
							break;
						default:
							e_Direction = BarsDirection.up;
							break;
					}

					if (dicParms.TryGetValue("SLIDER_Bars_BarCount", out value))
					{
						e_Palette_Repeat.SetLockedValue(value);
					}
					if (dicParms.TryGetValue("CHECKBOX_Bars_Highlight", out value))
					{
						// Only the exact text "0" turns the option off; any other value turns it
						// on.
						e_Highlight = (value == "0") ? false : true;
					}
					if (dicParms.TryGetValue("CHECKBOX_Bars_3D", out value))
					{
						e_Show_3D = (value == "0") ? false : true;
					}
					if (dicParms.TryGetValue("SLIDER_Speed", out value))
					{
						// The imported slider is rescaled by 5/2 in integer math, so 10 becomes 25
						// and 3 becomes 7.
						e_Speed.SetLockedValue(Convert.ToInt32(value) * 5 / 2);
					}
					break;
			}
		}
		public override void ResetParms()
		{
			e_Palette_Repeat.SetLockedValue(1);
			e_Direction = 0;
			e_Highlight = false;
			e_Show_3D = false;
			e_Speed.SetLockedValue(12);
			e_Center.SetLockedValue(0);
		}

		public override void ResetState(bool newEffect)
		{
			// A render that continues the same effect keeps the accumulated offset, so the motion
			// does not jump back.
			if (newEffect)
			{
				state = 0;
			}
		}

		/// <summary>
		/// Maps a position n to a palette color. Each palette entry covers barSize consecutive
		/// lines, and the whole pattern repeats every blockSize lines.
		/// </summary>
		HSVValue GetColor(long n, int blockSize, int barSize)
		{
			// With a 3-color palette, a block of 15 and bars of 5, n = 12 gives 12 % 15 / 5 = 2,
			// which is the third color.
			int idx = (int)(n % blockSize) / barSize;
			HSVValue hsv = buffer.GetHSV(idx);
			// Highlight turns the first line of every bar white by removing its saturation.
			if (e_Highlight && n % barSize == 0)
			{
				hsv.saturation = 0;
			}
			if (e_Show_3D)
			{
				// 3D shading dims each bar from its first line to its last: with barSize 5, the
				// lines scale the value by 4/5, 3/5, 2/5, 1/5 and 0.
				hsv.value *= (barSize - (n % barSize) - 1) / (double)barSize;
			}
			return hsv;
		}

		long CalcBlockOffset(int barSize)
		{
			int speed = m_Speed.GetValue(buffer.TimeRatio);
			// The division happens before the multiply, so the offset moves in whole bars: tick 40
			// at speed 12 gives 480 / 100 = 4, then 4 * 5 = 20 lines.
			return buffer.EffectTick * speed / 100 * barSize;
		}

		/// <summary>
		/// Running position for the non-block directions. It carries over between Render calls and
		/// is cleared only by ResetState(true).
		/// </summary>
		double state = 0;
		long CalcStandardOffset(int bufferSize, int blockSize)
		{
			int speed = m_Speed.GetValue(buffer.TimeRatio);
			// Each frame adds bufferSize * speed / 100, so a height of 30 at speed 12 adds 3.6 per
			// frame.
			state += ((double)bufferSize * speed) / 100;
			// The offset is the accumulated state divided by 4, wrapped to the block length so it
			// stays below blockSize.
			return ((long)(state / 4)) % blockSize;
		}
		public override void Render()
		{
			int halfSize;
			long offset;
			int palCount = buffer.ColorCount;
			int palRepeat = e_Palette_Repeat.GetValue(buffer.TimeRatio);
			int blockSize = palCount * palRepeat;
			// An empty palette would make blockSize 0, and the modulo and division in GetColor
			// would then fail, so the minimum is 1.
			if (blockSize < 1) blockSize = 1;

			int height = buffer.height;
			int width = buffer.width;
			double center = e_Center.GetValue(buffer.TimeRatio);

			// When the buffer is smaller than one block, each bar is still at least one line wide.
			int hBarSize = Math.Max(1, height / blockSize);
			int hBlockSize = Math.Max(1, palCount * hBarSize);
			// With center 0 and a height of 30, the mirror row is (int)(30 * 50 / 101) = 14.
			int barCenter = (int)((height * (center+50)) / 101);
			int vBarSize = Math.Max(1, width / blockSize);
			int vBlockSize = Math.Max(1, palCount * vBarSize);
			int vBarCenter = (int)((width * (center + 50)) / 101);


			switch (e_Direction)
			{
				case BarsDirection.block_down:
					offset = CalcBlockOffset(hBarSize);
					for (int y = 0; y < height; y++)
					{
						buffer.DrawHorizontlLine(y, GetColor(y+offset, hBlockSize, hBarSize));
					}
					break;
				case BarsDirection.down:
					offset = CalcStandardOffset(height, hBlockSize);
					for (int y = 0; y < height; y++)
					{
						buffer.DrawHorizontlLine(y, GetColor(y+offset, hBlockSize, hBarSize));
					}
					break;
				case BarsDirection.block_up:
					offset = CalcBlockOffset(hBarSize);
					for (int y = 0; y < height; y++)
					{
						// Drawing at height - y - 1 mirrors the down pattern, so the same color
						// sequence runs the other way.
						buffer.DrawHorizontlLine(height-y-1, GetColor(y+offset, hBlockSize, hBarSize));
					}
					break;
				case BarsDirection.up:
					offset = CalcStandardOffset(height, hBlockSize);
					for (int y = 0; y < height; y++)
					{
						buffer.DrawHorizontlLine(height - y - 1, GetColor(+y+offset, hBlockSize, hBarSize));
					}
					break;
				case BarsDirection.V_expand:
					offset = CalcStandardOffset(height, hBlockSize);
					// halfSize reaches the farther edge. Lines it computes beyond the buffer are
					// dropped by the line drawer's bounds check.
					halfSize = Math.Max(barCenter, height - barCenter);
					for (int y = 0; y <= halfSize; y++)
					{
						HSVValue hsv = GetColor(y + offset, hBlockSize, hBarSize);
						// The color index runs from the outer edge toward the center, because y =
						// 0 is drawn farthest from barCenter.
						int iy = halfSize - y;
						buffer.DrawHorizontlLine(barCenter - iy, hsv);
						// The +1 places the lower copy one row past the mirror line, so the two
						// halves do not overwrite the same row.
						buffer.DrawHorizontlLine(barCenter + iy + 1, hsv);
					}
					break;
				case BarsDirection.V_compress:
					offset = CalcStandardOffset(height, hBlockSize);
					halfSize = Math.Max(barCenter, height - barCenter);
					for (int y = 0; y <= halfSize; y++)
					{
						HSVValue hsv = GetColor(y + offset, hBlockSize, hBarSize);
						// Here y = 0 is drawn at the center, which is the reverse of the V_expand
						// ordering.
						buffer.DrawHorizontlLine(barCenter - y, hsv);
						buffer.DrawHorizontlLine(barCenter + y + 1, hsv);
					}
					break;
				case BarsDirection.block_right:
					offset = CalcBlockOffset(vBarSize);
					for (int x = 0; x < width; x++)
					{
						// right mirrors the left pattern by drawing column width - x - 1, in the
						// same way that up mirrors down.
						buffer.DrawVerticalLine(width - x - 1, GetColor(x + offset, vBlockSize, vBarSize));
					}
					break;
				case BarsDirection.right:
					offset = CalcStandardOffset(width, vBlockSize);
					for (int x = 0; x < width; x++)
					{
						buffer.DrawVerticalLine(width - x - 1, GetColor(x + offset, vBlockSize, vBarSize));
					}
					break;
				case BarsDirection.block_left:
					offset = CalcBlockOffset(vBarSize);
					for (int x = 0; x < width; x++)
					{
						buffer.DrawVerticalLine(x, GetColor(x+offset, vBlockSize, vBarSize));
					}
					break;
				case BarsDirection.left:
					offset = CalcStandardOffset(width, vBlockSize);
					for (int x = 0; x < width; x++)
					{
						buffer.DrawVerticalLine(x, GetColor(x+offset, vBlockSize, vBarSize));
					}
					break;
				case BarsDirection.H_expand:
					offset = CalcStandardOffset(width, vBlockSize);
					halfSize = Math.Max(vBarCenter, width - vBarCenter);
					for (int x = 0; x <= halfSize; x++)
					{
						HSVValue hsv = GetColor(x + offset, vBlockSize, vBarSize);
						int ix = halfSize - x;
						buffer.DrawVerticalLine(vBarCenter - ix, hsv);
						buffer.DrawVerticalLine(vBarCenter + ix + 1, hsv);
					}
					break;
				case BarsDirection.H_compress:
					offset = CalcStandardOffset(width, vBlockSize);
					halfSize = Math.Max(vBarCenter, width - vBarCenter);
					for (int x = 0; x <= halfSize; x++)
					{
						HSVValue hsv = GetColor(x + offset, vBlockSize, vBarSize);
						buffer.DrawVerticalLine(vBarCenter - x, hsv);
						buffer.DrawVerticalLine(vBarCenter + x + 1, hsv);
					}
					break;
			}
		}
	}
	#endregion
	
}
