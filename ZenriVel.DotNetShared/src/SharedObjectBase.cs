using System.Xml;

namespace ZenriVel.DotNetShared
{
    /// <summary>
    /// An item kept in the shared settings file. The collection that holds it writes one element
    /// per item carrying its ID; the item adds its own attributes and child elements there.
    /// </summary>
    public class SharedObjectBase
    {
        public SharedObjectBase(string newid)
        {
            ID = newid;
        }

        public string ID { get; set; }

        public virtual void WriteXmlCollections(XmlWriter writer)
        {
        }

        public virtual void ReadXmlCollections(XmlReader reader)
        {
        }
    }
}
