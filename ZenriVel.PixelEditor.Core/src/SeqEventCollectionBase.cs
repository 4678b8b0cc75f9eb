using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using ZenriVel.PixelEditor.Effects;

namespace ZenriVel.PixelEditor.Core
{
    /// <summary>
    /// One row of the grid: the events of one track of a sequence prop, and the colours they give
    /// the prop's grid at every tick. ToString gives the text the prop list shows.
    /// The event list is never changed in place: every change puts a new list in, so the old one
    /// stays as it was for undo and for a calculation running meanwhile.
    /// </summary>
    public abstract class SeqEventCollectionBase
    {
        protected readonly SequencePropBase m_SeqProp;
        private List<SeqEvent> m_Events = new List<SeqEvent>();
        private int m_Version;
        private int m_CalcVersion = -1;
        private Intensities m_Intensities;

        /// <summary>The colour (ARGB) of every grid cell (y * width + x) at every tick; null for a tick where nothing plays.</summary>
        private sealed class Intensities
        {
            public int[][] Frames;
            public int Width;
            /// <summary>The grid's pixels of each prop.</summary>
            public Dictionary<PropClass, List<PropPixel>> Pixels;
        }

        protected SeqEventCollectionBase(SequencePropBase seqProp)
        {
            m_SeqProp = seqProp;
        }

        public IPropOrGroup PropOrGroup { get { return m_SeqProp.PropOrGroup; } }

        /// <summary>The events in time order, none overlapping.</summary>
        public IList<SeqEvent> Events { get { return m_Events.AsReadOnly(); } }

        public bool SequencedByPixelEditor { get { return PropOrGroup.SequenceMethod == PropSequenceMethod.PixelEditor; } }

        /// <summary>Changed since its intensities were last calculated.</summary>
        public bool NeedsRecalc { get { return m_CalcVersion != m_Version; } }

        public override string ToString()
        {
            return m_SeqProp.PropName;
        }

        /// <summary>
        /// The events inside [start, end) as a clipboard cell string: the cell's length, then one
        /// piece a (clipped) event, "start:end:start intensity:end intensity^effect" with times
        /// relative to start, joined by '~' (see SeqEventCollectionPE.PasteCell).
        /// </summary>
        public string Events2String(int startCentisecond, int endCentisecond)
        {
            List<string> pieces = new List<string> { (endCentisecond - startCentisecond).ToString() };
            foreach (SeqEvent ev in m_Events.Where(ev => ev.StartCentisecond < endCentisecond && ev.EndCentisecond > startCentisecond))
            {
                int clipStart = Math.Max(ev.StartCentisecond, startCentisecond);
                int clipEnd = Math.Min(ev.EndCentisecond, endCentisecond);
                pieces.Add((clipStart - startCentisecond) + ":" + (clipEnd - startCentisecond) + ":" + IntensityAt(ev, clipStart) + ":" + IntensityAt(ev, clipEnd) + "^" + ev.EffectString);
            }
            return string.Join("~", pieces);
        }

        /// <summary>
        /// Renders the track's events for every tick of the sequence into its intensity data, each
        /// frame scaled by the event's intensity at that tick. Honours the sequence's cancellation;
        /// a track changed meanwhile still needs a calculation afterwards.
        /// </summary>
        public void RecalcIntensities()
        {
            int version = m_Version;
            List<SeqEvent> events = m_Events;
            CancellationToken token = m_SeqProp.m_Seq.CancellationToken;
            IPropOrGroup prop = PropOrGroup;
            int w = prop.GridWidth, h = prop.GridHeight, tickCentiseconds = EffectBaseClass.TimerCSec;
            int[][] frames = new int[m_SeqProp.m_Seq.TotalTicks][];
            rgbEffectsMixClass mix = new rgbEffectsMixClass(prop);
            try
            {
                foreach (SeqEvent ev in events)
                {
                    int first = (ev.StartCentisecond + tickCentiseconds - 1) / tickCentiseconds;
                    int last = (ev.EndCentisecond + tickCentiseconds - 1) / tickCentiseconds;
                    mix.String2Parms(ev.EffectString, first, last - first);
                    for (int t = Math.Max(0, first); t < Math.Min(last, frames.Length); t++)
                    {
                        token.ThrowIfCancellationRequested();
                        mix.DoTick(t);
                        rgbArrayClass frame = mix.GetFrame(MixChannel.right);
                        double level = (double)IntensityAt(ev, t * tickCentiseconds) / SequenceClass.MaxIntensity;
                        int[] cells = new int[w * h];
                        for (int y = 0; y < h; y++)
                        {
                            for (int x = 0; x < w; x++)
                            {
                                Color c = frame.GetColor(x, y);
                                cells[y * w + x] = Color.FromArgb((int)(c.R * level), (int)(c.G * level), (int)(c.B * level)).ToArgb();
                            }
                        }
                        frames[t] = cells;
                    }
                }
            }
            catch when (!token.IsCancellationRequested)
            {
                // A failing track is not tried again until it changes.
                m_CalcVersion = version;
                throw;
            }
            m_Intensities = new Intensities { Frames = frames, Width = w, Pixels = prop.Pixels.GroupBy(p => p.Prop).ToDictionary(g => g.Key, g => g.ToList()) };
            m_CalcVersion = version;
        }

        /// <summary>Raises each colour part of the prop's pixels to what this track gives them at the tick.</summary>
        internal void AddPixelColors(PropClass prop, int tick, Color[] colors)
        {
            Intensities data = m_Intensities;
            List<PropPixel> pixels;
            if (data == null || tick < 0 || tick >= data.Frames.Length || data.Frames[tick] == null || !data.Pixels.TryGetValue(prop, out pixels)) return;
            foreach (PropPixel p in pixels)
            {
                Color c = Color.FromArgb(data.Frames[tick][p.GridY * data.Width + p.GridX]);
                Color o = colors[p.Index];
                colors[p.Index] = Color.FromArgb(Math.Max(o.R, c.R), Math.Max(o.G, c.G), Math.Max(o.B, c.B));
            }
        }

        /// <summary>Puts a new event list in; undoable changes push the old list, whose undo puts it back.</summary>
        protected internal void SetEvents(List<SeqEvent> events, bool undoable)
        {
            if (undoable) m_SeqProp.m_Seq.UndoManager.Push<List<SeqEvent>>(RestoreEvents, m_Events);
            m_Events = events;
            Interlocked.Increment(ref m_Version);
            m_SeqProp.m_Seq.SetUnsaved(true);
        }

        private void RestoreEvents(List<SeqEvent> events)
        {
            SetEvents(events, true);
        }

        /// <summary>The intensity of an event at a time, on the straight line from its start to its end intensity.</summary>
        protected internal static int IntensityAt(SeqEvent ev, int centisecond)
        {
            int length = ev.EndCentisecond - ev.StartCentisecond;
            if (length <= 0) return ev.StartIntensity;
            return ev.StartIntensity + (int)Math.Round((double)(ev.EndIntensity - ev.StartIntensity) * (centisecond - ev.StartCentisecond) / length);
        }
    }
}
