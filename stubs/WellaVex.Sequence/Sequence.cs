// Stands in for the host suite's sequence COM object (ProgID "WellaVex.Sequence"): reads and writes
// a show file in the project's own plain XML (see the README) and writes the intensity file.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using BelmeVan;
using ZenriVel.PixelEditor.Core;

namespace WellaVex
{
    [ProgId("WellaVex.Sequence")]
    public class Sequence : ISequence
    {
        private string m_File;
        private int m_Length;
        private string m_Media;
        private readonly List<Channel> m_Channels = new List<Channel>();
        private readonly List<ChannelGroup> m_Groups = new List<ChannelGroup>();
        private readonly List<TimingGrid> m_Grids = new List<TimingGrid>();
        private readonly Dictionary<Tuple<int, int, int>, byte[]> m_Intensities = new Dictionary<Tuple<int, int, int>, byte[]>();

        public bool Open(string filename)
        {
            try
            {
                XElement root = XElement.Load(filename);
                if (root.Name != "sequence") throw new InvalidDataException("not a show file");
                m_Length = (int)root.Attribute("length");
                m_Media = (string)root.Attribute("media") ?? "";
                m_Channels.Clear();
                m_Channels.AddRange(root.Elements("channel").Select(e => new Channel(e)));
                m_Groups.Clear();
                m_Groups.AddRange(root.Elements("channelGroup").Select(e => new ChannelGroup(this, e)));
                m_Grids.Clear();
                m_Grids.AddRange(root.Elements("timingGrid").Select(e => new TimingGrid(e, m_Length)));
                m_File = filename;
                LastError = "";
                return true;
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }

        public void Save(string filename)
        {
            new XElement("sequence", new XAttribute("length", m_Length), new XAttribute("media", m_Media),
                m_Channels.Select(c => c.ToXml()), m_Groups.Select(g => g.ToXml()), m_Grids.Select(g => g.ToXml())).Save(filename);
        }

        public string LastError { get; private set; }
        public int TotalCentiseconds { get { return m_Length; } }
        public string MediaFile { get { return m_Media; } }
        public int ChannelCount { get { return m_Channels.Count; } }
        public IChannel GetChannel(int index) { return m_Channels[index]; }
        public int ChannelGroupCount { get { return m_Groups.Count; } }
        public IChannelGroup GetChannelGroup(int index) { return m_Groups[index]; }
        public int TimingGridCount { get { return m_Grids.Count; } }
        public ITimingGrid GetTimingGrid(int index) { return m_Grids[index]; }

        public void SetIntensityData(int deviceType, int unit, int circuit, byte[] intensities)
        {
            m_Intensities[Tuple.Create(deviceType, unit, circuit)] = intensities;
        }

        /// <summary>The intensity file: the show file's path with ".intensity.xml", one base64 value list a channel.</summary>
        public string WriteIntensityFile()
        {
            string file = Path.ChangeExtension(m_File, ".intensity.xml");
            new XElement("intensities", new XAttribute("tickMilliseconds", 50),
                m_Intensities.Select(kv => new XElement("channel", new XAttribute("deviceType", (LORDeviceType)kv.Key.Item1),
                    new XAttribute("unit", kv.Key.Item2), new XAttribute("circuit", kv.Key.Item3), Convert.ToBase64String(kv.Value)))).Save(file);
            return file;
        }

        internal IChannelGroup FindByName(string name)
        {
            return (IChannelGroup)m_Channels.FirstOrDefault(c => c.Name == name) ?? m_Groups.FirstOrDefault(g => g.Name == name);
        }
    }

    public class Channel : IChannel
    {
        private readonly XElement m_Xml;
        private readonly List<int[]> m_Events;

        internal Channel(XElement xml)
        {
            m_Xml = new XElement(xml.Name, xml.Attributes());
            m_Events = xml.Elements("event").Select(e => new[] { (int)e.Attribute("start"), (int)e.Attribute("end"),
                (int?)e.Attribute("startIntensity") ?? 100, (int?)e.Attribute("endIntensity") ?? 100 }).ToList();
        }

        public string Name { get { return (string)m_Xml.Attribute("name"); } }
        public int ChildCount { get { return 0; } }
        public IChannelGroup GetChild(int index) { throw new ArgumentOutOfRangeException("index"); }
        public byte ColorRed { get { return Color().R; } }
        public byte ColorGreen { get { return Color().G; } }
        public byte ColorBlue { get { return Color().B; } }
        public int DeviceType { get { return (int)Enum.Parse(typeof(LORDeviceType), (string)m_Xml.Attribute("deviceType")); } }
        public int Unit { get { return (int)m_Xml.Attribute("unit"); } }
        public int Circuit { get { return (int)m_Xml.Attribute("circuit"); } }
        public int EventCount { get { return m_Events.Count; } }

        public void GetEvent(int index, out int startCentisecond, out int endCentisecond, out int startIntensity, out int endIntensity)
        {
            int[] e = m_Events[index];
            startCentisecond = e[0];
            endCentisecond = e[1];
            startIntensity = e[2];
            endIntensity = e[3];
        }

        public void ClearEvents() { m_Events.Clear(); }

        internal XElement ToXml()
        {
            return new XElement(m_Xml.Name, m_Xml.Attributes(), m_Events.Select(e => new XElement("event", new XAttribute("start", e[0]),
                new XAttribute("end", e[1]), new XAttribute("startIntensity", e[2]), new XAttribute("endIntensity", e[3]))));
        }

        private Color Color()
        {
            return System.Drawing.Color.FromArgb(Convert.ToInt32((string)m_Xml.Attribute("color"), 16));
        }
    }

    public class ChannelGroup : IChannelGroup
    {
        private readonly Sequence m_Seq;
        private readonly List<string> m_Members;

        internal ChannelGroup(Sequence seq, XElement xml)
        {
            m_Seq = seq;
            Name = (string)xml.Attribute("name");
            m_Members = xml.Elements("member").Select(m => m.Value).ToList();
        }

        public string Name { get; private set; }
        public int ChildCount { get { return m_Members.Count; } }
        public IChannelGroup GetChild(int index) { return m_Seq.FindByName(m_Members[index]); }

        internal XElement ToXml()
        {
            return new XElement("channelGroup", new XAttribute("name", Name), m_Members.Select(m => new XElement("member", m)));
        }
    }

    /// <summary>A fixed grid has a mark every Spacing centiseconds and cannot change; a freeform one holds its own marks.</summary>
    public class TimingGrid : ITimingGrid, ITimingMarks
    {
        private readonly int m_Spacing;
        private readonly int m_Length;
        private readonly List<int> m_Marks;

        internal TimingGrid(XElement xml, int length)
        {
            Name = (string)xml.Attribute("name");
            m_Spacing = (int?)xml.Attribute("spacing") ?? 0;
            m_Length = length;
            m_Marks = xml.Elements("mark").Select(m => (int)m).OrderBy(m => m).ToList();
        }

        public string Name { get; set; }
        public bool CanDragTiming { get { return m_Spacing == 0; } }
        public int MarkCount { get { return m_Spacing > 0 ? (m_Length + m_Spacing - 1) / m_Spacing : m_Marks.Count; } }
        public int GetMark(int index) { return m_Spacing > 0 ? index * m_Spacing : m_Marks[index]; }

        /// <summary>The mark nearest the time; -1 when none lies within centisecondLimit of it.</summary>
        public int FindClosestTimingIndex(int centisecond, int centisecondLimit)
        {
            int best = -1;
            for (int i = 0; i < MarkCount; i++)
            {
                int d = Math.Abs(GetMark(i) - centisecond);
                if (d <= centisecondLimit && (best < 0 || d < Math.Abs(GetMark(best) - centisecond))) best = i;
            }
            return best;
        }

        public bool InsertMark(int centisecond)
        {
            if (!CanDragTiming || m_Marks.Contains(centisecond)) return false;
            m_Marks.Add(centisecond);
            m_Marks.Sort();
            return true;
        }

        public bool DeleteMark(int index)
        {
            if (!CanDragTiming) return false;
            m_Marks.RemoveAt(index);
            return true;
        }

        /// <summary>False for a fixed grid and for a move onto or past a neighbouring mark.</summary>
        public bool MoveMark(int index, int centisecond)
        {
            if (!CanDragTiming || index > 0 && centisecond <= m_Marks[index - 1] || index < m_Marks.Count - 1 && centisecond >= m_Marks[index + 1]) return false;
            m_Marks[index] = centisecond;
            return true;
        }

        internal XElement ToXml()
        {
            return new XElement("timingGrid", new XAttribute("name", Name ?? ""), m_Spacing > 0 ? new XAttribute("spacing", m_Spacing) : null,
                m_Marks.Select(m => new XElement("mark", m)));
        }
    }
}
