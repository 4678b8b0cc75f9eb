using System;

namespace ZenriVel.PixelEditor.Core
{
    /// <summary>
    /// SKELETON (issue 4): one prop or group of a sequence's preview, with its event tracks.
    /// Rank orders the rows (0 = hidden in the current prop view).
    /// </summary>
    public abstract class SequencePropBase
    {
        public IPropOrGroup PropOrGroup { get { throw new NotImplementedException(); } }
        public string PropName { get { throw new NotImplementedException(); } }
        public string ViewId { get { throw new NotImplementedException(); } }
        public int Rank { get; set; }
        public bool DisplayChildren { get; set; }
        public int EventTrackCount { get { throw new NotImplementedException(); } }
        public SeqEventCollectionBase GetEventTrack(int index) { throw new NotImplementedException(); }
    }
}
