using System;
using System.Drawing;
using ZenriVel.DotNetShared;

namespace ZenriVel.PixelEditor.Effects
{
	/// <summary>
	/// This class provides memory and support for manipulating a
	/// bitmap based framebuffer that represents pixel data.
	/// </summary>
	public class EffectBufferClass : rgbArrayClass
	{
		#region Data
		/// <summary>
		/// Shared by every buffer; System.Random is not thread-safe.
		/// </summary>
		protected static Random random = new Random();

		// Tick Counters for current time (AbsoluteTick), Start Time (StartTick), and End Time (EndTick)
		long m_AbsoluteTick = 0;
		long m_StartTick = 0;
		long m_EndTick = 0;

		// Effect Time Ratio for the current AbsoluteTick = 0.0 at the beginning to 1.0 at the end
		double m_TimeRatio = 0;

		PaletteClass m_palette = new PaletteClass();

		#endregion

		#region Constructors
		public EffectBufferClass()
		{
		}

		public EffectBufferClass(int newWidth, int newHeight)
		{
			InitBuffer(newWidth, newHeight);
		}
		#endregion

		#region Timing
		public long EffectTick
		{
			get
			{
				return m_AbsoluteTick - m_StartTick;
			}
		}

		public long ExpectedTicks
		{
			get
			{
				return m_EndTick - m_StartTick;
			}
			set
			{
				m_EndTick = m_StartTick + value;
			}
		}

		public long StartTick
		{
			get
			{
				return m_StartTick;
			}
		}

		public long AbsoluteTick
		{
			get
			{
				return m_AbsoluteTick;
			}
			set
			{
				m_AbsoluteTick = value;
				long expectedTicks = this.ExpectedTicks;
				// The ratio is clamped to 1 after the end. It is 0 when there is no duration or
				// the tick is before the start. For example, tick 50 of 200 gives 0.25.
				m_TimeRatio = (expectedTicks > 0 && EffectTick >= 0 ? Math.Min(1.0, ((double)EffectTick) / expectedTicks) : 0.0);
			}
		}

		public void StartEffect(long startTick, long endTick)
		{
			// A negative end keeps the previous duration and moves it to the new start.
			if (endTick < 0)
			{
				long expectedTicks = this.ExpectedTicks;
				m_StartTick = startTick;
				m_EndTick = startTick + expectedTicks;
			}
			else
			{
				m_StartTick = startTick;
				m_EndTick = endTick;
			}
		}
		#endregion

		#region Color Palette
		public int ColorCount
		{
			get
			{
				return m_palette.ActiveColorCount;
			}
		}

		public void ClearPalette()
		{
			m_palette.Clear();
		}

		public bool StartEndColors
		{
			get
			{
				return m_palette.StartEndColors;
			}
			set
			{
				m_palette.StartEndColors = value;
			}
		}

		public void AddPaletteEntry(Color newStartColor, Color newEndColor, bool active)
		{
			m_palette.AddEntry(newStartColor, newEndColor, active);
		}

		public double TimeRatio { get { return m_TimeRatio; } }

		public Color GetColor(int idx) 
		{ 
			return m_palette.GetColor(idx, m_TimeRatio); 
		}
		public HSVValue GetHSV(int idx) { return HSV.Color2HSV(this.GetColor(idx)); }
		public Color GetMultiColorBlend(double n, bool circular)
		{
			int count = ColorCount;
			if (count <= 1)
			{
				return GetColor(0);
			}
			// Clamping below 1 keeps pos0 under count. For example, with 3 colours, non-circular,
			// n 0.5 gives d 1, which is exactly colour 1. Circular mode blends the last colour
			// back into colour 0.
			if (n >= 1.0) { n = 0.99999; }
			if (n < 0.0) { n = 0.0; }
			double d = (circular ? n * count : n * (count - 1));
			int pos0 = (int)d;
			Color c1 = GetColor(pos0);
			Color c2 = GetColor((pos0 + 1) % count);
			double p = d - pos0;
			return ColorUtils.Get2ColorBlend(c1, c2, p);
		}
		public void SetColorBlend(int x, int y, double n, bool circular)
		{
			this.SetColor(x, y, this.GetMultiColorBlend(n, circular));
		}
		#endregion

		#region Misc
		public double RandomRange(double num1, double num2)
		{
			double max, min;

			// The arguments may come in either order.
			if (num1 < num2)
			{
				min = num1;
				max = num2;
			}
			else
			{
				min = num2;
				max = num1;
			}

			return ((random.NextDouble() * (max - min)) + min);
		}

		public HSVValue GetRandomHue() // random between 0 and 1, sat 1, val 1
		{
			HSVValue rv;
			rv.hue = random.NextDouble();
			rv.saturation = 1.0;
			rv.value = 1.0;
			return rv;
		}

		public HSVValue GetColorInRange(HSVValue hsv1, HSVValue hsv2) // in range sat and hue with val 1
		{
			HSVValue rv;
			rv.hue = RandomRange(hsv1.hue, hsv2.hue);
			rv.saturation = RandomRange(hsv1.saturation, hsv2.saturation);
			rv.value = 1.0;
			return rv;
		}
		#endregion	

		#region Palette Persistence
		public string Palette2String()
		{
			return m_palette.Palette2String();
		}

		public void String2Palette(String paletteString)
		{
			m_palette.String2Palette(paletteString);
		}

		public bool GetPaletteEntry(int idx, out Color startColor, out Color endColor, out bool active)
		{
			return m_palette.GetEntry(idx, out startColor, out endColor, out active);
		}

		#endregion
	}
}
