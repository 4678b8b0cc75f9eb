using System;
using System.Xml;

namespace ZenriVel.PixelEditor.Core
{
    /// <summary>SKELETON (issue 3): recently opened files, newest first, no duplicates.</summary>
    public class MRUFileCollection : ISharedCollection
    {
        public int Count { get { throw new NotImplementedException(); } }
        public void AddFile(string filename) { throw new NotImplementedException(); }
        public string GetEntry(int index) { throw new NotImplementedException(); }
        public string ShortenPathname(string pathname, int maxLength) { throw new NotImplementedException(); }
        public string CollectionName { get { throw new NotImplementedException(); } }
        public void WriteXml(XmlWriter writer) { throw new NotImplementedException(); }
        public void ReadXml(XmlReader reader) { throw new NotImplementedException(); }
    }
}
