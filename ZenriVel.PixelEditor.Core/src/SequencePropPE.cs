using System;
using System.Collections.Generic;
using ZenriVel.PixelEditor.Effects;

namespace ZenriVel.PixelEditor.Core
{
    /// <summary>
    /// A prop or group of a sequence sequenced by the Pixel Editor, with one event track to start
    /// with; played, it shows the sequence's colours of that prop or group at the tick.
    /// </summary>
    public class SequencePropPE : SequencePropBase, IPropPlayback
    {
        private int m_Tick;
        private rgbArrayClass m_Frame;

        public SequencePropPE(SequenceClass seq, IPropOrGroup prop) : base(seq, prop)
        {
            AddEventTrack();
        }

        public SequenceClass Sequence { get { return m_Seq; } }

        public SeqEventCollectionPE GetEventTrackPE(int index) { return (SeqEventCollectionPE)m_Tracks[index]; }

        internal SeqEventCollectionPE AddEventTrack()
        {
            SeqEventCollectionPE track = new SeqEventCollectionPE(this);
            m_Tracks.Add(track);
            return track;
        }

        /// <summary>Builds the frame of a tick (-1: the tick after the last one) from every track touching the prop's pixels.</summary>
        public void DoTick(int tick)
        {
            m_Tick = tick < 0 ? m_Tick + 1 : tick;
            rgbArrayClass frame = new rgbArrayClass();
            frame.InitBuffer(PropOrGroup.GridWidth, PropOrGroup.GridHeight);
            Dictionary<PropClass, System.Drawing.Color[]> colors = new Dictionary<PropClass, System.Drawing.Color[]>();
            foreach (PropPixel p in PropOrGroup.Pixels)
            {
                if (!colors.ContainsKey(p.Prop)) colors[p.Prop] = m_Seq.GetPixelColors(p.Prop, m_Tick);
                frame.SetColor(p.GridX, p.GridY, colors[p.Prop][p.Index]);
            }
            m_Frame = frame;
        }

        /// <summary>The frame of the last tick; the channel plays no part here.</summary>
        public rgbArrayClass GetFrame(MixChannel channel)
        {
            if (m_Frame == null) DoTick(m_Tick);
            return m_Frame;
        }
    }
}
