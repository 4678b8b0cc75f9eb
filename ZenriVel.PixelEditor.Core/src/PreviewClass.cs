using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Linq;
using ZenriVel.DotNetShared;

namespace ZenriVel.PixelEditor.Core
{
    /// <summary>
    /// A named layout of props and groups over an optional background image (UpdateVBO and vbo:
    /// PreviewVBO.cs). AspectRatio is width / height of the preview.
    /// </summary>
    public partial class PreviewClass : SharedObjectBase
    {
        private readonly List<PropClass> m_Props = new List<PropClass>();
        private readonly List<PropGroup> m_Groups = new List<PropGroup>();

        public PreviewClass() : base(Guid.NewGuid().ToString())
        {
            AspectRatio = 4.0 / 3.0;
        }

        public string Name { get; set; }
        public string BackgroundFile { get; set; }
        public double AspectRatio { get; set; }
        public List<PropClass> Props { get { return m_Props; } }

        /// <summary>The groups, each told this is its preview, so groups added to the list find their members.</summary>
        public List<PropGroup> Groups
        {
            get
            {
                foreach (PropGroup g in m_Groups)
                {
                    g.Preview = this;
                }
                return m_Groups;
            }
        }

        /// <summary>A prop or group by name; null when there is none.</summary>
        public IPropOrGroup Find(string name)
        {
            IPropOrGroup prop = m_Props.Find(p => p.Name == name);
            return prop ?? Groups.Find(g => g.Name == name);
        }

        public override void WriteXmlCollections(XmlWriter writer)
        {
            writer.WriteAttributeString("name", Name);
            writer.WriteAttributeString("background", BackgroundFile ?? "");
            writer.WriteAttributeString("aspectRatio", AspectRatio.ToString(CultureInfo.InvariantCulture));
            WriteItems(writer, "prop", m_Props);
            WriteItems(writer, "group", m_Groups);
        }

        public override void ReadXmlCollections(XmlReader reader)
        {
            XElement el = (XElement)XNode.ReadFrom(reader);
            Name = (string)el.Attribute("name");
            BackgroundFile = (string)el.Attribute("background");
            AspectRatio = double.Parse((string)el.Attribute("aspectRatio"), CultureInfo.InvariantCulture);
            ReadItems(el, "prop", m_Props);
            ReadItems(el, "group", m_Groups);
        }

        internal static void WriteItems<T>(XmlWriter writer, string elementName, List<T> items) where T : SharedObjectBase
        {
            foreach (T item in items)
            {
                writer.WriteStartElement(elementName);
                writer.WriteAttributeString("id", item.ID);
                item.WriteXmlCollections(writer);
                writer.WriteEndElement();
            }
        }

        /// <summary>Each item reads from a reader standing on its own element.</summary>
        internal static void ReadItems<T>(XElement parent, string elementName, List<T> items) where T : SharedObjectBase, new()
        {
            items.Clear();
            foreach (XElement child in parent.Elements(elementName))
            {
                T item = new T();
                item.ID = (string)child.Attribute("id");
                XmlReader r = child.CreateReader();
                r.MoveToContent();
                item.ReadXmlCollections(r);
                items.Add(item);
            }
        }
    }
}
