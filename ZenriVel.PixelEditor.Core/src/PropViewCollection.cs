using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenriVel.PixelEditor.Core
{
    /// <summary>Named prop views: ViewId -> rank, names in alphabetical order. Kept in the .lpe.</summary>
    public class PropViewCollection
    {
        private readonly SortedDictionary<string, Dictionary<string, int>> m_Views = new SortedDictionary<string, Dictionary<string, int>>(StringComparer.Ordinal);

        public string[] GetViewNames() { return m_Views.Keys.ToArray(); }

        public bool HasName(string name) { return m_Views.ContainsKey(name); }

        /// <summary>The view of that name, made empty when there is none yet.</summary>
        public Dictionary<string, int> GetView(string name)
        {
            Dictionary<string, int> view;
            if (!m_Views.TryGetValue(name, out view))
            {
                view = new Dictionary<string, int>();
                m_Views.Add(name, view);
            }
            return view;
        }

        public void DeleteView(string name) { m_Views.Remove(name); }

        internal void Clear() { m_Views.Clear(); }
    }
}
