using System;
using System.Collections.Generic;
using ZenriVel.DotNetShared;

namespace ZenriVel.PixelEditor.Core
{
    /// <summary>
    /// SKELETON (issue 3): a named set of props of one preview. Its boundary is the union of its
    /// members'; its effect grid lays the members' grids side by side (Horizontal) or stacked
    /// (Vertical).
    /// </summary>
    public class PropGroup : SharedObjectBase, IPropOrGroup
    {
        public PropGroup() : base(Guid.NewGuid().ToString()) { throw new NotImplementedException(); }

        public string Name { get; set; }
        public PropGroupArrangement Arrangement { get; set; }
        /// <summary>Member props, by name.</summary>
        public List<string> PropNames { get { throw new NotImplementedException(); } }

        public float propBoundaryLeft { get { throw new NotImplementedException(); } }
        public float propBoundaryRight { get { throw new NotImplementedException(); } }
        public float propBoundaryTop { get { throw new NotImplementedException(); } }
        public float propBoundaryBottom { get { throw new NotImplementedException(); } }
        public PropSequenceMethod SequenceMethod { get { throw new NotImplementedException(); } }
        public int GridWidth { get { throw new NotImplementedException(); } }
        public int GridHeight { get { throw new NotImplementedException(); } }
        public IList<PropPixel> Pixels { get { throw new NotImplementedException(); } }

        public bool Contains(IPropOrGroup item) { throw new NotImplementedException(); }
    }
}
