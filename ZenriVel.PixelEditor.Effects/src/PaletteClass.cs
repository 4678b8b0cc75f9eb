/*
 * Stores a palette of start/end colour pairs, marks a subset of them active by index, and returns
 * a colour for an active slot at a time ratio. Entries stay in insertion order in listColors while
 * listActiveColors holds their indexes, so Clear resets both together. Palette2String and
 * String2Palette share one semicolon-separated text form, and the XML methods store that form in a
 * single colors attribute.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace ZenriVel.PixelEditor.Effects
{
    using DotNetShared;
    using System.Xml;

    public class PaletteClass : SharedObjectBase
    {
        /// <summary>
        /// Indexes into listColors of the active entries, in the order they were added.
        /// </summary>
        List<int> listActiveColors = new List<int>();
        List<ColorPair> listColors = new List<ColorPair>();

        public PaletteClass() : base(null) { }
        public PaletteClass(string newid) : base(newid) { }

        public bool StartEndColors { get; set; }

        public void Clear()
        {
            listActiveColors.Clear();
            listColors.Clear();
        }

        /// <summary>
        /// An active entry records the index it is about to take, e.g. the third entry added gets
        /// index 2.
        /// </summary>
        public void AddEntry(Color newStartColor, Color newEndColor, bool active)
        {
            if (active)
            {
                listActiveColors.Add(listColors.Count);
            }
            listColors.Add(new ColorPair(newStartColor, newEndColor));
        }

        /// <summary>
        /// Reports at least 1 even when no entry is active; GetColor then returns white for index
        /// 0.
        /// </summary>
        public int ActiveColorCount
        {
            get { return Math.Max(listActiveColors.Count, 1); }
        }

        public int TotalColorCount
        {
            get { return listColors.Count; }
        }

        /// <summary>
        /// Indexes outside the active list give white. With StartEndColors set, the pair is blended
        /// by the time ratio through ColorUtils; otherwise only the start colour is used.
        /// </summary>
        public Color GetColor(int activeColorIndex, double timeRatio)
        {
            if ((activeColorIndex < 0) || (activeColorIndex >= listActiveColors.Count))
            {
                return Color.White;
            }
            int colorIndex = listActiveColors[activeColorIndex % listActiveColors.Count];
            if (StartEndColors)
            {
                return ColorUtils.Get2ColorBlend(listColors[colorIndex], timeRatio);
            }
            else
            {
                return listColors[colorIndex].startColor;
            }
        }

        public bool GetEntry(int allColorIndex, out Color startColor, out Color endColor, out bool active)
        {
            if ((0 <= allColorIndex) && (allColorIndex < listColors.Count))
            {
                startColor = listColors[allColorIndex].startColor;
                endColor = listColors[allColorIndex].endColor;
                active = listActiveColors.Contains(allColorIndex);
                return true;
            }
            startColor = Color.Black;
            endColor = Color.Black;
            active = false;
            return false;
        }

        /// <summary>
        /// Each entry becomes its start ARGB in hex, its end ARGB in hex and an active flag, with
        /// entries joined by semicolons. E.g. an active pair of opaque red and blue gives
        /// FFFF0000,FF0000FF,1.
        /// </summary>
        String Colors2String()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < listColors.Count; i++)
            {
                if (sb.Length > 0) { sb.Append(";"); }
                string activeFlag = listActiveColors.Contains(i) ? "1" : "0";
                sb.Append(listColors[i].startColor.ToArgb().ToString("X") + "," + listColors[i].endColor.ToArgb().ToString("X") + "," + activeFlag);
            }
            return sb.ToString();
        }

        /// <summary>
        /// A trailing single field holds the StartEndColors flag; a palette with no entries gives
        /// just ;0 or ;1.
        /// </summary>
        public String Palette2String()
        {
            return Colors2String() + (StartEndColors ? ";1" : ";0");
        }

        /// <summary>
        /// Parts with three fields become entries, and a lone field sets the flag; parts with other
        /// field counts are skipped. Hex is parsed as a 32-bit int, so FFFF0000 reads back as the
        /// same negative ARGB. An empty part, as from an empty string, counts as a lone field and
        /// clears the flag.
        /// </summary>
        public void String2Palette(String paletteString)
        {
            Clear();
            String[] entries = paletteString.Split(new char[] { ';' });
            foreach (String s in entries)
            {
                String[] parts = s.Split(new char[] { ',' });
                if (parts.Length == 3)
                {
                    AddEntry(Color.FromArgb(Convert.ToInt32(parts[0], 16)), Color.FromArgb(Convert.ToInt32(parts[1], 16)),
                        parts[2].Equals("1"));
                }
                else if (parts.Length == 1)
                {
                    StartEndColors = parts[0].Equals("1");
                }
            }
        }

        public override void WriteXmlCollections(XmlWriter writer)
        {
            // The whole palette string, so StartEndColors is restored from XML too.
            String myColors = Palette2String();
            writer.WriteAttributeString("colors", myColors);
        }

        /// <summary>
        /// A missing or empty attribute leaves the current palette unchanged.
        /// </summary>
        public override void ReadXmlCollections(XmlReader reader)
        {
            String myColors = reader.GetAttribute("colors");
            if (!String.IsNullOrEmpty(myColors))
            {
                String2Palette(myColors);
            }
        }
    }
}
