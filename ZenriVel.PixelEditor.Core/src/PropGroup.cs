using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using ZenriVel.DotNetShared;

namespace ZenriVel.PixelEditor.Core
{
    /// <summary>
    /// A named set of props of one preview. Its boundary is the union of its members'; its effect
    /// grid lays the members' grids side by side (Horizontal, also Preview and none) or stacked
    /// with the first member on top (Vertical).
    /// </summary>
    public class PropGroup : SharedObjectBase, IPropOrGroup
    {
        private readonly List<string> m_PropNames = new List<string>();

        public PropGroup() : base(Guid.NewGuid().ToString()) { }

        public string Name { get; set; }
        public PropGroupArrangement Arrangement { get; set; }
        /// <summary>Member props, by name.</summary>
        public List<string> PropNames { get { return m_PropNames; } }

        /// <summary>The preview whose props the names refer to; PreviewClass sets it.</summary>
        public PreviewClass Preview { get; set; }

        /// <summary>The member props found in the preview, in PropNames order.</summary>
        public List<PropClass> Members
        {
            get
            {
                List<PropClass> members = new List<PropClass>();
                if (Preview != null)
                {
                    foreach (string name in m_PropNames)
                    {
                        PropClass prop = Preview.Props.Find(p => p.Name == name);
                        if (prop != null) members.Add(prop);
                    }
                }
                return members;
            }
        }

        public float propBoundaryLeft { get { return Bound(p => p.propBoundaryLeft, Math.Min); } }
        public float propBoundaryRight { get { return Bound(p => p.propBoundaryRight, Math.Max); } }
        public float propBoundaryTop { get { return Bound(p => p.propBoundaryTop, Math.Max); } }
        public float propBoundaryBottom { get { return Bound(p => p.propBoundaryBottom, Math.Min); } }

        /// <summary>A group is sequenced by the Pixel Editor when any of its members is.</summary>
        public PropSequenceMethod SequenceMethod
        {
            get
            {
                return Members.Any(p => p.SequenceMethod == PropSequenceMethod.PixelEditor) || m_PropNames.Count == 0
                    ? PropSequenceMethod.PixelEditor : PropSequenceMethod.Traditional;
            }
        }

        public int GridWidth
        {
            get { return Arrangement == PropGroupArrangement.Vertical ? MaxOr1(p => p.GridWidth) : Math.Max(1, Members.Sum(p => p.GridWidth)); }
        }

        public int GridHeight
        {
            get { return Arrangement == PropGroupArrangement.Vertical ? Math.Max(1, Members.Sum(p => p.GridHeight)) : MaxOr1(p => p.GridHeight); }
        }

        public IList<PropPixel> Pixels
        {
            get
            {
                List<PropPixel> pixels = new List<PropPixel>();
                bool vertical = Arrangement == PropGroupArrangement.Vertical;
                int offset = vertical ? GridHeight : 0;
                foreach (PropClass prop in Members)
                {
                    if (vertical) offset -= prop.GridHeight;
                    foreach (PropPixel p in prop.Pixels)
                    {
                        pixels.Add(new PropPixel(prop, p.Index, vertical ? p.GridX : p.GridX + offset, vertical ? p.GridY + offset : p.GridY));
                    }
                    if (!vertical) offset += prop.GridWidth;
                }
                return pixels;
            }
        }

        /// <summary>True for a prop that is a member; a group holds no groups.</summary>
        public bool Contains(IPropOrGroup item)
        {
            return item is PropClass && m_PropNames.Contains(item.Name);
        }

        private float Bound(Func<PropClass, float> side, Func<float, float, float> pick)
        {
            List<PropClass> members = Members;
            return members.Count == 0 ? 0 : members.Select(side).Aggregate(pick);
        }

        private int MaxOr1(Func<PropClass, int> size)
        {
            List<PropClass> members = Members;
            return members.Count == 0 ? 1 : members.Max(size);
        }

        public override void WriteXmlCollections(XmlWriter writer)
        {
            writer.WriteAttributeString("name", Name);
            writer.WriteAttributeString("arrangement", Arrangement.ToString());
            foreach (string name in m_PropNames)
            {
                writer.WriteElementString("member", name);
            }
        }

        public override void ReadXmlCollections(XmlReader reader)
        {
            XElement el = (XElement)XNode.ReadFrom(reader);
            Name = (string)el.Attribute("name");
            Arrangement = (PropGroupArrangement)Enum.Parse(typeof(PropGroupArrangement), (string)el.Attribute("arrangement"));
            m_PropNames.Clear();
            m_PropNames.AddRange(el.Elements("member").Select(m => m.Value));
        }
    }
}
