/*
 * Draws a full-frame pattern in which each pixel gets a value from the formula picked by e_Style.
 * That value becomes either a rainbow hue or a blend across the palette. Each Render clears the
 * buffer and adds the current speed to the integer state. From state it derives a pixel offset
 * that rises and falls over twice the height, plus a phase in radians, and the formulas use both
 * to animate. When e_Chunks is above 1, bands of values are skipped and left black.
 * ResetState(true) restarts the animation.
 */
using System;
using System.Collections.Generic;

namespace ZenriVel.PixelEditor.Effects
{
	#region Butterfly
	internal sealed class EffectButterfly : JalneVia
	{
		public enum ButterflyStyle
		{
			linear,
			radial,
			blocks,
			corner
		}

		public enum ButterflyColors
		{
			rainbow,
			palette
		}

		public enum ButterflyDirection
		{
			normal,
			reverse
		}

		public ButterflyStyle e_Style { get; set; }
		public ButterflyColors e_Colors { get; set; }

		/// <summary>
		/// Chunks sets how many bands the value range is cut into. Skip drops every band whose
		/// index is a multiple of it.
		/// </summary>
		IntRange m_Chunks = new IntRange(1, 10, "1", "10");
		public IntRange  e_Chunks { get { return m_Chunks; } }
	
		IntRange m_Skip = new IntRange(2, 10, "2", "10");
		public IntRange e_Skip { get { return m_Skip; } }
		public ButterflyDirection e_Direction { get; set; }

		IntRange m_Hue_Shift = new IntRange(0, 360, "0°", "360°");
		public IntRange e_Hue_Shift { get { return m_Hue_Shift; } }

		IntRange m_Speed = new IntRange(0, speedMax, "Slow", "Fast");
		public IntRange e_Speed { get { return m_Speed; } }

		/// RENDER================================================
		public override string Parms2String()
		{
			// String2Parms reads these fields back by position, so both methods must keep the same
			// order.
			return e_Style.ToString() + parmsep
				+ e_Chunks.ToString() + parmsep
				+ e_Skip.ToString() + parmsep
				+ e_Direction.ToString() + parmsep
				+ e_Hue_Shift.ToString() + parmsep
				+ e_Speed.ToString() + parmsep
				+ e_Colors.ToString();
		}
		public override void String2Parms(string parmString)
		{
			// Defaults are restored first, so fields missing from a shorter string keep their
			// reset values.
			ResetParms();
			string[] parms = parmString.Split(parmsepch);
			if (parms.Length > 0)
			{
				ButterflyStyle style;
				// A failed parse leaves the enum at its first value, as TryParse sets the default
				// on failure.
				Enum.TryParse(parms[0], out style);
				e_Style = style;
			}
			if (parms.Length > 1) { m_Chunks.FromString(parms[1]); }
			if (parms.Length > 2) { m_Skip.FromString(parms[2]); }
			if (parms.Length > 3)
			{
				ButterflyDirection direction;
				Enum.TryParse(parms[3], out direction);
				e_Direction = direction;
			}
			if (parms.Length > 4) { m_Hue_Shift.FromString(parms[4]); }
			if (parms.Length > 5) { m_Speed.FromString(parms[5]); }
			if (parms.Length > 6)
			{
				ButterflyColors colors;
				Enum.TryParse(parms[6], out colors);
				e_Colors = colors;
			}
		}
		public override void ImportParms(string programNameVersion, Dictionary<string, string> dicParms)
		{
			string value;
			switch (programNameVersion)
			{
				case ImportXlights3:
					// Only the exact text "Palette" selects palette colors, and any other present
					// value selects rainbow.
					if (dicParms.TryGetValue("CHOICE_Butterfly_Colors", out value))
					{
						switch (value)
						{
							case "Palette":
								e_Colors = ButterflyColors.palette;
								break;
							default:
								e_Colors = ButterflyColors.rainbow;
								break;
						}
					}

					if (dicParms.TryGetValue("CHOICE_Butterfly_Direction", out value))
					{
						switch (value)
						{
							case "Reverse":
								e_Direction = ButterflyDirection.reverse;
								break;
							default:
								e_Direction = ButterflyDirection.normal;
								break;
						}
					}

					if (dicParms.TryGetValue("SLIDER_Butterfly_Style", out value))
					{
						// The imported style is a number: 2, 3 and 5 select radial, blocks and
						// corner, and every other value falls back to linear.
						switch (value)
						{
							case "2":
								e_Style = ButterflyStyle.radial;
								break;
							case "3":
								e_Style = ButterflyStyle.blocks;
								break;
							case "5":
								e_Style = ButterflyStyle.corner;
								break;
							default:
								e_Style = ButterflyStyle.linear;
								break;
						}
					}

					if (dicParms.TryGetValue("SLIDER_Butterfly_Chunks", out value))
					{
						e_Chunks.SetLockedValue(value);
					}
					if (dicParms.TryGetValue("SLIDER_Butterfly_Skip", out value))
					{
						e_Skip.SetLockedValue(value);
					}
					if (dicParms.TryGetValue("SLIDER_Speed", out value))
					{
						// The imported speed is scaled by 5/2 in integer math, so 10 becomes 25.
						e_Speed.SetLockedValue(Convert.ToInt32(value) * 5 / 2);
					}
					break;
			}
		}
		public override void ResetParms()
		{
			e_Style = 0;
			e_Colors = 0;
			e_Chunks.SetLockedValue(1);
			e_Skip.SetLockedValue(2);
			e_Direction = 0;
			e_Speed.SetLockedValue(25);
			e_Hue_Shift.SetLockedValue(0);
		}

		/// <summary>
		/// Animation counter that grows by the current speed each frame and is cleared only by
		/// ResetState(true).
		/// </summary>
		int state = 0;

		public override void ResetState(bool newEffect)
		{
			if (newEffect)
			{
				state = 0;
			}
		}

		public override void Render()
		{
			double value = 0.0;
			double max = 2.0 * Math.PI;

			int hueShift = m_Hue_Shift.GetValue(buffer.TimeRatio);
			int chunks = m_Chunks.GetValue(buffer.TimeRatio);
			int skip = m_Skip.GetValue(buffer.TimeRatio);
			double hueMove = hueShift / 360.0;

			int height = buffer.height;
			int width = buffer.width;
			// An empty buffer returns before state advances, so nothing accumulates while there is
			// no area.
			if (height == 0 || width == 0) { return; }

			state += m_Speed.GetValue(buffer.TimeRatio);
			int doubleheight = height * 2;
			// The integer math wraps into twice the height: a height of 20 with state 250 gives
			// 5000 / 500 = 10, and 10 % 40 = 10.
			int offset = (height * state / 50 / 10) % doubleheight;
			// The phase grows by speed/500 radians per frame, and reverse direction only negates
			// it.
			double offsetRadians = (double)state / 50 / 10;
			if (e_Direction == ButterflyDirection.reverse) { offsetRadians = -offsetRadians; }

			// Clearing matters because skipped chunk pixels are left untouched and must show as
			// black, not as the last frame's color.
			buffer.Clear();

			switch (e_Style)
			{
				case ButterflyStyle.linear:
					double sumWidthHeight = max / (height + width);
					// The loop variable h runs across the width and w down the height, and they
					// are passed to the buffer as (x, y).
					for (int h = 0; h < width; ++h)
					{
						for (int w = 0; w < height; ++w)
						{
							long h2 = h * h;
							long w2 = w * w;
							// Because the size of h² - w² never exceeds h² + w², the value after
							// division stays within 0..1.
							double calcValue = Math.Abs((h2 - w2) * Math.Sin(offsetRadians + (h + w) * sumWidthHeight));
							long divisor = h2 + w2;
							// At pixel (0, 0) the divisor is 0, so that pixel gets value 0 instead
							// of a division by zero.
							value = (divisor > 0 ? calcValue / divisor : 0.0);
							if (chunks > 1)
							{
								int chunkVal = (int)(value * chunks);
								// With chunks 4 and skip 2, value 0.3 gives band 1 and is drawn,
								// while value 0.6 gives band 2 and is skipped.
								if ((chunkVal % skip) == 0)
								{
									continue;
								}
							}
							if (e_Colors == ButterflyColors.rainbow)
							{
								buffer.SetHue(h, w, value + hueMove);
							}
							else
							{
								// Without a hue shift the palette is blended end to end. With a
								// shift the value is pushed past 1, so the blend wraps circularly
								// around the palette.
								if (hueShift == 0)
								{
									buffer.SetColorBlend(h, w, value, false);
								}
								else
								{
									buffer.SetColorBlend(h, w, value + hueMove, true);
								}
							}
						}
					}
					break;
				case ButterflyStyle.radial:
					for (int h = 0; h < width; ++h)
					{
						for (int w = 0; w < height; ++w)
						{
							// f rises from 1 to height and back as offset cycles: offset 0 gives 1
							// and offset 39 of 40 gives 1 again, which scales the rings in and
							// out.
							double f = (offset < doubleheight / 2 ? offset + 1 : doubleheight - offset);

							double x = (h - width / 2.0) / f;
							double y = (w - height / 2.0) / f;

							value = Math.Sqrt(x * x + y * y);
							if (chunks > 1)
							{
								int chunkVal = (int)(value * chunks);
								if ((chunkVal % skip) == 0)
								{
									continue;
								}
							}
							if (e_Colors == ButterflyColors.rainbow)
							{
								buffer.SetHue(h, w, value + hueMove);
							}
							else
							{
								if (hueShift == 0)
								{
									buffer.SetColorBlend(h, w, value, false);
								}
								else
								{
									buffer.SetColorBlend(h, w, value + hueMove, true);
								}
							}
						}
					}
					break;
				case ButterflyStyle.blocks:
					for (int h = 0; h < width; ++h)
					{
						for (int w = 0; w < height; ++w)
						{
							double f = (offset < doubleheight / 2 ? offset + 1 : doubleheight - offset);
							// The zoom is scaled down and given a floor of height/60, which keeps
							// the blocks from becoming one pixel wide.
							f = f * 0.1 + height / 60.0;

							double k = (h - width / 2.0) / f;
							double m = (w - height / 2.0) / f;

							// This product ranges from -1 to 1. In palette mode GetMultiColorBlend
							// clamps negative values to its first color.
							value = Math.Sin(k) * Math.Cos(m);
							if (chunks > 1)
							{
								int chunkVal = (int)(value * chunks);
								if ((chunkVal % skip) == 0)
								{
									continue;
								}
							}
							if (e_Colors == ButterflyColors.rainbow)
							{
								buffer.SetHue(h, w, value + hueMove);
							}
							else
							{
								if (hueShift == 0)
								{
									buffer.SetColorBlend(h, w, value, false);
								}
								else
								{
									buffer.SetColorBlend(h, w, value + hueMove, true);
								}
							}
						}
					}
					break;
				case ButterflyStyle.corner:
					// The angle step here uses the area, 2π over height times width, instead of
					// the sum of the sides that linear uses.
					sumWidthHeight = max / (height * width);
					for (int h = 0; h < width; ++h)
					{
						for (int w = 0; w < height; ++w)
						{
							double calcValue = Math.Abs((h * h - w * w) * Math.Sin(offsetRadians + (h + w) * sumWidthHeight));
							long divisor = h * h + w * w;
							value = (divisor > 0 ? calcValue / divisor : 0.0);
							if (chunks > 1)
							{
								int chunkVal = (int)(value * chunks);
								if ((chunkVal % skip) == 0)
								{
									continue;
								}
							}
							if (e_Colors == ButterflyColors.rainbow)
							{
								buffer.SetHue(h, w, value + hueMove);
							}
							else
							{
								if (hueShift == 0)
								{
									buffer.SetColorBlend(h, w, value, false);
								}
								else
								{
									buffer.SetColorBlend(h, w, value + hueMove, true);
								}
							}
						}
					}
					break;
			}
		}
	}
	#endregion
	
}
