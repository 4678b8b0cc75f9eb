using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.Linq;

namespace ZenriVel.PixelEditor.Core
{
    /// <summary>Recently opened files, newest first, no duplicates, at most MaxFiles.</summary>
    public class MRUFileCollection : ISharedCollection
    {
        public const int MaxFiles = 8;
        private readonly List<string> m_Files = new List<string>();

        public int Count { get { return m_Files.Count; } }

        /// <summary>Puts the file first; the same path in other letter case counts as the same file.</summary>
        public void AddFile(string filename)
        {
            m_Files.RemoveAll(f => string.Equals(f, filename, StringComparison.OrdinalIgnoreCase));
            m_Files.Insert(0, filename);
            if (m_Files.Count > MaxFiles) m_Files.RemoveRange(MaxFiles, m_Files.Count - MaxFiles);
        }

        public string GetEntry(int index) { return m_Files[index]; }

        /// <summary>A path longer than maxLength loses its middle to "...", keeping both ends.</summary>
        public string ShortenPathname(string pathname, int maxLength)
        {
            if (pathname.Length <= maxLength) return pathname;
            int tail = (maxLength - 3) / 2;
            int head = maxLength - 3 - tail;
            return pathname.Substring(0, head) + "..." + pathname.Substring(pathname.Length - tail);
        }

        public string CollectionName { get { return "recentFiles"; } }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(CollectionName);
            foreach (string f in m_Files)
            {
                writer.WriteElementString("file", f);
            }
            writer.WriteEndElement();
        }

        public void ReadXml(XElement element)
        {
            m_Files.Clear();
            m_Files.AddRange(element.Elements("file").Select(e => e.Value).Take(MaxFiles));
        }
    }
}
