using System;
using System.Collections.Generic;
using System.Xml;
using ZenriVel.DotNetShared;
using ZenriVel.PixelEditor.Effects;

namespace ZenriVel.PixelEditor.Core
{
    /// <summary>
    /// Something kept in the shared settings file as one element.
    /// </summary>
    public interface ISharedCollection
    {
        string CollectionName { get; }
        void WriteXml(XmlWriter writer);
        /// <summary>The reader stands on the collection's own element.</summary>
        void ReadXml(XmlReader reader);
    }

    /// <summary>
    /// SKELETON (issue 3): items of one kind kept by ID in the settings file.
    /// </summary>
    public class SharedObjectCollection<T> : List<T>, ISharedCollection where T : SharedObjectBase, new()
    {
        public SharedObjectCollection(string collectionName) { throw new NotImplementedException(); }
        public string CollectionName { get { throw new NotImplementedException(); } }
        public void WriteXml(XmlWriter writer) { throw new NotImplementedException(); }
        public void ReadXml(XmlReader reader) { throw new NotImplementedException(); }
    }

    /// <summary>SKELETON (issue 3): the previews, with their names.</summary>
    public class PreviewCollection : SharedObjectCollection<PreviewClass>
    {
        public PreviewCollection() : base("previews") { }
        public List<string> NameList() { throw new NotImplementedException(); }
        /// <summary>The preview of that name; null when there is none.</summary>
        public PreviewClass Find(string name) { throw new NotImplementedException(); }
    }

    /// <summary>
    /// SKELETON (issue 3): the settings file (SelroVoData.xml) holding every registered
    /// collection.
    /// </summary>
    public static class SharedObjects
    {
        public static string SharedXmlFileName { get; set; }
        public static bool SaveSettings { get; set; }
        public static PreviewCollection previews { get { throw new NotImplementedException(); } }
        public static SharedObjectCollection<PaletteClass> palettes { get { throw new NotImplementedException(); } }

        public static void AddCollection(ISharedCollection collection) { throw new NotImplementedException(); }
        /// <summary>False when there is no settings file yet; throws on an unreadable one.</summary>
        public static bool Load() { throw new NotImplementedException(); }
        public static void Save() { throw new NotImplementedException(); }
        /// <summary>Moves the unreadable file to a backup, returns the backup's name.</summary>
        public static string Reset() { throw new NotImplementedException(); }
    }
}
