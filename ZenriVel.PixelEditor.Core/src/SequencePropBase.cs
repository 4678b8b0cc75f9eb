using System;
using System.Collections.Generic;

namespace ZenriVel.PixelEditor.Core
{
    /// <summary>
    /// One prop or group of a sequence's preview, with its event tracks.
    /// Rank orders the rows (0 = hidden in the current prop view).
    /// </summary>
    public abstract class SequencePropBase
    {
        internal readonly SequenceClass m_Seq;
        protected readonly List<SeqEventCollectionBase> m_Tracks = new List<SeqEventCollectionBase>();

        protected SequencePropBase(SequenceClass seq, IPropOrGroup prop)
        {
            m_Seq = seq;
            PropOrGroup = prop;
        }

        public IPropOrGroup PropOrGroup { get; private set; }
        public string PropName { get { return PropOrGroup.Name; } }
        /// <summary>The key of the prop in the prop views: its name.</summary>
        public string ViewId { get { return PropName; } }
        public int Rank { get; set; }
        public bool DisplayChildren { get; set; }
        public int EventTrackCount { get { return m_Tracks.Count; } }
        public SeqEventCollectionBase GetEventTrack(int index) { return m_Tracks[index]; }
    }
}
