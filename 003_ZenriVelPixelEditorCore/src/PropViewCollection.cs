using System;
using System.Collections.Generic;

namespace ZenriVel.PixelEditor.Core
{
    /// <summary>SKELETON (issue 4): named prop views: ViewId -> rank. Kept in the .lpe.</summary>
    public class PropViewCollection
    {
        public string[] GetViewNames() { throw new NotImplementedException(); }
        public bool HasName(string name) { throw new NotImplementedException(); }
        /// <summary>The view of that name, made empty when there is none yet.</summary>
        public Dictionary<string, int> GetView(string name) { throw new NotImplementedException(); }
        public void DeleteView(string name) { throw new NotImplementedException(); }
    }
}
