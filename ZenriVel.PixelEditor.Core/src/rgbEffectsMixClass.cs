using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using ZenriVel.PixelEditor.Effects;

namespace ZenriVel.PixelEditor.Core
{
    /// <summary>
    /// One or two effects of the library mixed onto a prop or group. The effect string
    /// (Parms2String / String2Parms) is the one format used by the effect generator, the
    /// clipboard, the grid's events and the .lpe file; it never holds a tab, a newline, '^' or
    /// '~'. It is nine fields joined by '|': name, parameters and palette of slot 0, the same of
    /// slot 1 (all empty when the slot is), Channel, BrightnessMode and BrightnessLevel; "" is no
    /// effect. Effect parameters use ',' and ';' and escape their text, so they hold no '|'.
    /// </summary>
    public class rgbEffectsMixClass : IPropPlayback
    {
        private const char FieldSep = '|';
        public const string DefaultPalette = "FFFF0000,FFFF0000,1;FF00FF00,FF00FF00,1;FF0000FF,FF0000FF,1;"
            + "FFFFFF00,FFFFFF00,0;FFFFFFFF,FFFFFFFF,0;FFFF00FF,FFFF00FF,0;0";

        private readonly EffectBaseClass[] m_Effects = new EffectBaseClass[2];
        private readonly string[] m_Palettes = { DefaultPalette, DefaultPalette };
        private long m_StartTick;
        private long m_Duration;
        private long m_NextTick;
        private long m_Tick;
        private bool m_NewEffect = true;
        private rgbArrayClass m_Output;

        public rgbEffectsMixClass() : this(null) { }

        public rgbEffectsMixClass(IPropOrGroup prop)
        {
            PropOrGroup = prop;
            BrightnessLevel = 100;
        }

        public IPropOrGroup PropOrGroup { get; set; }
        public long expectedTicks { get { return m_Duration; } }

        public int RecommendedThumbnailFrame
        {
            get { return m_Effects.Where(e => e != null).Select(e => e.RecommendedThumbnailFrame).DefaultIfEmpty(0).Max(); }
        }

        /// <summary>Which effects make the output: the first (left), the second (right) or both mixed.</summary>
        public MixChannel Channel { get; set; }
        public MixBrightnessMode BrightnessMode { get; set; }
        /// <summary>The brightness in percent for MixBrightnessMode.manual.</summary>
        public int BrightnessLevel { get; set; }

        /// <summary>Loads an effect string ("" empties the mix) to run for durationTicks from startTick.</summary>
        public void String2Parms(string effectString, long startTick, long durationTicks)
        {
            Channel = MixChannel.left;
            BrightnessMode = MixBrightnessMode.full;
            BrightnessLevel = 100;
            string[] fields = (effectString ?? "").Split(FieldSep);
            bool complete = fields.Length > 8;
            for (int slot = 0; slot < 2; slot++)
            {
                EffectBaseClass effect = SetEffect(slot, complete ? fields[slot * 3] : null);
                m_Palettes[slot] = complete && fields[slot * 3 + 2] != "" ? fields[slot * 3 + 2] : DefaultPalette;
                if (effect != null) effect.String2Parms(fields[slot * 3 + 1]);
            }
            if (complete)
            {
                Channel = (MixChannel)Enum.Parse(typeof(MixChannel), fields[6]);
                BrightnessMode = (MixBrightnessMode)Enum.Parse(typeof(MixBrightnessMode), fields[7]);
                BrightnessLevel = int.Parse(fields[8], CultureInfo.InvariantCulture);
            }
            m_StartTick = startTick;
            m_Duration = durationTicks;
            Restart();
        }

        public string Parms2String()
        {
            if (IsNone()) return "";
            List<string> fields = new List<string>();
            for (int slot = 0; slot < 2; slot++)
            {
                EffectBaseClass e = m_Effects[slot];
                fields.Add(e == null ? "" : EffectName(e));
                fields.Add(e == null ? "" : e.Parms2String());
                fields.Add(e == null ? "" : m_Palettes[slot]);
            }
            fields.Add(Channel.ToString());
            fields.Add(BrightnessMode.ToString());
            fields.Add(BrightnessLevel.ToString(CultureInfo.InvariantCulture));
            return string.Join(FieldSep.ToString(), fields);
        }

        /// <summary>The effect names, e.g. "Bars" or "Bars+Fire".</summary>
        public string ShortName()
        {
            return string.Join("+", m_Effects.Where(e => e != null).Select(EffectName));
        }

        /// <summary>True when neither slot holds an effect that draws (None draws nothing).</summary>
        public bool IsNone()
        {
            return m_Effects.All(e => e == null || EffectName(e) == "None");
        }

        /// <summary>Gives the effects fresh buffers of the prop's grid size and starts them again.</summary>
        public void Restart()
        {
            int w = PropOrGroup == null ? 1 : PropOrGroup.GridWidth;
            int h = PropOrGroup == null ? 1 : PropOrGroup.GridHeight;
            for (int slot = 0; slot < 2; slot++)
            {
                if (m_Effects[slot] == null) continue;
                m_Effects[slot].buffer = new EffectBufferClass(w, h);
                m_Effects[slot].buffer.String2Palette(m_Palettes[slot]);
                m_Effects[slot].buffer.StartEffect(m_StartTick, m_StartTick + m_Duration);
            }
            m_Output = new rgbArrayClass();
            m_Output.InitBuffer(w, h);
            m_NextTick = m_StartTick;
            m_NewEffect = true;
        }

        /// <summary>
        /// Renders the frame of an absolute tick; -1 renders the next frame of a free-running
        /// preview. A tick that does not follow the last one starts the effects' state afresh.
        /// </summary>
        public void DoTick(int tick)
        {
            if (m_Output == null || PropOrGroup != null && (m_Output.width != PropOrGroup.GridWidth || m_Output.height != PropOrGroup.GridHeight)
                || m_Effects.Any(e => e != null && e.buffer == null))
            {
                Restart();
            }
            m_Tick = tick < 0 ? m_NextTick : tick;
            foreach (EffectBaseClass e in m_Effects.Where(e => e != null))
            {
                e.buffer.AbsoluteTick = m_Tick;
                e.ResetState(m_NewEffect || m_Tick != m_NextTick);
                e.Render();
            }
            m_NewEffect = false;
            m_NextTick = m_Tick + 1;
        }

        /// <summary>
        /// The current frame: left = slot 0 alone, right = the output as Channel chooses (what the
        /// program draws), combined = both slots, each colour part the brighter of the two; the
        /// brightness mode scales it.
        /// </summary>
        public rgbArrayClass GetFrame(MixChannel channel)
        {
            if (m_Output == null) Restart();
            if (channel == MixChannel.right) channel = Channel == MixChannel.right && m_Effects[1] == null ? MixChannel.left : Channel;
            EffectBufferClass buffer0 = channel == MixChannel.right ? null : Buffer(0);
            EffectBufferClass buffer1 = channel == MixChannel.left ? null : Buffer(1);
            double level = Brightness();
            for (int x = 0; x < m_Output.width; x++)
            {
                for (int y = 0; y < m_Output.height; y++)
                {
                    Color color0 = buffer0 == null ? Color.Black : buffer0.GetColor(x, y);
                    Color color1 = buffer1 == null ? Color.Black : buffer1.GetColor(x, y);
                    m_Output.SetRGB(x, y, (byte)(Math.Max(color0.R, color1.R) * level), (byte)(Math.Max(color0.G, color1.G) * level), (byte)(Math.Max(color0.B, color1.B) * level));
                }
            }
            return m_Output;
        }

        /// <summary>
        /// Takes one row of an xLights 3 export: effect 1 and 2 names, the layer method ("Effect 1",
        /// "Effect 2", anything else mixes both), then KEY=value fields ("ID_" dropped from keys)
        /// that each effect imports; BUTTON_Palette{effect}_{n} (#RRGGBB) and
        /// CHECKBOX_Palette{effect}_{n} (1 = used) give the palettes, n = 1..6.
        /// </summary>
        public void LoadXlights3Parms(string[] fields)
        {
            Dictionary<string, string> parms = new Dictionary<string, string>();
            foreach (string field in fields.Skip(3))
            {
                int eq = field.IndexOf('=');
                if (eq <= 0) continue;
                string key = field.Substring(0, eq).Trim();
                parms[key.StartsWith("ID_") ? key.Substring(3) : key] = field.Substring(eq + 1).Trim();
            }
            Channel = fields[2] == "Effect 1" ? MixChannel.left : fields[2] == "Effect 2" ? MixChannel.right : MixChannel.combined;
            BrightnessMode = MixBrightnessMode.full;
            BrightnessLevel = 100;
            for (int slot = 0; slot < 2; slot++)
            {
                EffectBaseClass effect = SetEffect(slot, fields[slot].Replace(" ", ""));
                if (effect != null) effect.ImportParms(EffectBaseClass.ImportXlights3, parms);
                PaletteClass palette = new PaletteClass();
                for (int n = 1; n <= 6; n++)
                {
                    string color, check;
                    if (!parms.TryGetValue("BUTTON_Palette" + (slot + 1) + "_" + n, out color)) continue;
                    Color c = ColorTranslator.FromHtml(color);
                    palette.AddEntry(c, c, parms.TryGetValue("CHECKBOX_Palette" + (slot + 1) + "_" + n, out check) && check != "0");
                }
                m_Palettes[slot] = palette.TotalColorCount > 0 ? palette.Palette2String() : DefaultPalette;
            }
            Restart();
        }

        /// <summary>The effect in slot 0 or 1; null when the slot is empty.</summary>
        public EffectBaseClass GetEffect(int slot) { return m_Effects[slot]; }

        /// <summary>Puts a new effect of the library (by name) with its default parameters into a slot; null or "" empties it.</summary>
        public EffectBaseClass SetEffect(int slot, string effectName)
        {
            m_Effects[slot] = rgbEffectsClass.CreateEffect(effectName);
            return m_Effects[slot];
        }

        /// <summary>The palette of a slot, in PaletteClass.Palette2String form.</summary>
        public string GetPalette(int slot) { return m_Palettes[slot]; }

        public void SetPalette(int slot, string paletteString)
        {
            m_Palettes[slot] = paletteString;
            if (m_Effects[slot] != null && m_Effects[slot].buffer != null) m_Effects[slot].buffer.String2Palette(paletteString);
        }

        /// <summary>The library's name of an effect: its class name without "Effect".</summary>
        public static string EffectName(EffectBaseClass effect)
        {
            return rgbEffectsClass.EffectName(effect.GetType());
        }

        private EffectBufferClass Buffer(int slot)
        {
            return m_Effects[slot] == null ? null : m_Effects[slot].buffer;
        }

        /// <summary>Strobe flashes two ticks on, two off; fade_in_and_out rises to full halfway through the duration and falls back.</summary>
        private double Brightness()
        {
            long t = m_Tick - m_StartTick;
            switch (BrightnessMode)
            {
                case MixBrightnessMode.manual:
                    return BrightnessLevel / 100.0;
                case MixBrightnessMode.strobe:
                    return t % 4 < 2 ? 1.0 : 0.0;
                case MixBrightnessMode.fade_in_and_out:
                    return m_Duration > 0 ? Math.Max(0.0, 1.0 - Math.Abs(2.0 * t / m_Duration - 1.0)) : 1.0;
                default:
                    return 1.0;
            }
        }
    }
}
