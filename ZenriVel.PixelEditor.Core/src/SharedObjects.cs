using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using ZenriVel.DotNetShared;
using ZenriVel.PixelEditor.Effects;

namespace ZenriVel.PixelEditor.Core
{
    /// <summary>
    /// Something kept in the shared settings file as one element named CollectionName under the
    /// root: WriteXml writes that whole element.
    /// </summary>
    public interface ISharedCollection
    {
        string CollectionName { get; }
        void WriteXml(XmlWriter writer);
        /// <summary>Reads the collection's own element.</summary>
        void ReadXml(XElement element);
    }

    /// <summary>
    /// Items of one kind kept by ID in the settings file, one "item" element each.
    /// </summary>
    public class SharedObjectCollection<T> : List<T>, ISharedCollection where T : SharedObjectBase, new()
    {
        private readonly string m_CollectionName;

        public SharedObjectCollection(string collectionName)
        {
            m_CollectionName = collectionName;
        }

        public string CollectionName { get { return m_CollectionName; } }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(m_CollectionName);
            PreviewClass.WriteItems(writer, "item", this);
            writer.WriteEndElement();
        }

        public void ReadXml(XElement element)
        {
            PreviewClass.ReadItems(element, "item", this);
        }
    }

    /// <summary>The previews, with their names.</summary>
    public class PreviewCollection : SharedObjectCollection<PreviewClass>
    {
        public PreviewCollection() : base("previews") { }

        public List<string> NameList()
        {
            return this.Select(p => p.Name).ToList();
        }

        /// <summary>The preview of that name; null when there is none.</summary>
        public PreviewClass Find(string name)
        {
            return Find(p => p.Name == name);
        }
    }

    /// <summary>
    /// The settings file (SelroVoData.xml) holding every registered collection, each in an
    /// element of its own under the root.
    /// </summary>
    public static class SharedObjects
    {
        private const string RootName = "SelroVoData";
        private static readonly List<ISharedCollection> collections = new List<ISharedCollection>();
        private static readonly PreviewCollection m_previews = new PreviewCollection();
        private static readonly SharedObjectCollection<PaletteClass> m_palettes = new SharedObjectCollection<PaletteClass>("palettes");

        public static string SharedXmlFileName { get; set; }
        /// <summary>False keeps Save from writing, so unreadable settings are not overwritten.</summary>
        public static bool SaveSettings { get; set; } = true;
        public static PreviewCollection previews { get { return m_previews; } }
        public static SharedObjectCollection<PaletteClass> palettes { get { return m_palettes; } }

        /// <summary>Registering the same collection again changes nothing.</summary>
        public static void AddCollection(ISharedCollection collection)
        {
            if (!collections.Contains(collection)) collections.Add(collection);
        }

        /// <summary>False when there is no settings file yet; throws on an unreadable one.</summary>
        public static bool Load()
        {
            if (!File.Exists(SharedXmlFileName)) return false;
            XDocument doc = XDocument.Load(SharedXmlFileName);
            if (doc.Root.Name != RootName) throw new InvalidDataException(SharedXmlFileName + " is not a Pixel Editor settings file.");
            foreach (ISharedCollection c in collections)
            {
                XElement el = doc.Root.Element(c.CollectionName);
                if (el == null) continue;
                c.ReadXml(el);
            }
            return true;
        }

        public static void Save()
        {
            if (!SaveSettings) return;
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true };
            using (XmlWriter writer = XmlWriter.Create(SharedXmlFileName, settings))
            {
                writer.WriteStartElement(RootName);
                foreach (ISharedCollection c in collections)
                {
                    c.WriteXml(writer);
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>Moves the unreadable file to a backup, returns the backup's name.</summary>
        public static string Reset()
        {
            string backup = SharedXmlFileName + "." + DateTime.Now.ToString("yyyyMMddHHmmss") + ".bak";
            File.Move(SharedXmlFileName, backup);
            return backup;
        }
    }
}
