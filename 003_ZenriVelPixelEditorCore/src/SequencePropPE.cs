using System;
using ZenriVel.PixelEditor.Effects;

namespace ZenriVel.PixelEditor.Core
{
    /// <summary>
    /// SKELETON (issue 4): a prop of a sequence sequenced by the Pixel Editor; played, it shows
    /// the sequence's colours of that prop at the tick.
    /// </summary>
    public class SequencePropPE : SequencePropBase, IPropPlayback
    {
        public SequenceClass Sequence { get { throw new NotImplementedException(); } }
        public SeqEventCollectionPE GetEventTrackPE(int index) { throw new NotImplementedException(); }
        public void DoTick(int tick) { throw new NotImplementedException(); }
        public rgbArrayClass GetFrame(MixChannel channel) { throw new NotImplementedException(); }
    }
}
