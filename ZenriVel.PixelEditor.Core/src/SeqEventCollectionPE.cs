using System;
using System.Collections.Generic;
using System.Linq;
using ZenriVel.PixelEditor.Effects;

namespace ZenriVel.PixelEditor.Core
{
    /// <summary>
    /// A track of Pixel Editor events. Every change goes through the sequence's UndoRedoManager
    /// and marks the track for recalculation and the sequence unsaved.
    /// A cell string is pieces joined by '~': "&lt;start&gt;[:&lt;end&gt;:&lt;start intensity&gt;:&lt;end intensity&gt;]^&lt;effect&gt;"
    /// with times relative to the cell's start, and at most one piece without '^' giving the
    /// cell's length. A missing end runs to the next piece or the end of the cell, missing
    /// intensities are full, a missing length is the target's; so "00^" + an effect string is one
    /// event covering the whole target at full intensity.
    /// </summary>
    public class SeqEventCollectionPE : SeqEventCollectionBase
    {
        public SeqEventCollectionPE(SequencePropPE seqProp) : base(seqProp) { }

        public SequencePropPE SeqProp { get { return (SequencePropPE)m_SeqProp; } }

        /// <summary>Replaces whatever lies in [start, end) with one event; 0/0 intensities clear the range.</summary>
        public void Add(int startCentisecond, int endCentisecond, int startIntensity, int endIntensity, string effectString)
        {
            List<SeqEvent> events = Cut(Events, startCentisecond, endCentisecond);
            Place(events, new SeqEvent(startCentisecond, endCentisecond, startIntensity, endIntensity, effectString));
            SetEvents(Sorted(events), true);
        }

        /// <summary>Sets the effect of the events wholly inside [start, end); returns how many.</summary>
        public int Modify(int startCentisecond, int endCentisecond, string effectString)
        {
            int count = 0;
            List<SeqEvent> events = Events.Select(ev =>
            {
                if (ev.StartCentisecond < startCentisecond || ev.EndCentisecond > endCentisecond) return ev;
                count++;
                return new SeqEvent(ev.StartCentisecond, ev.EndCentisecond, ev.StartIntensity, ev.EndIntensity, effectString);
            }).ToList();
            if (count > 0) SetEvents(events, true);
            return count;
        }

        /// <summary>
        /// Pastes a cell string over [start, end): stretched to fit, or at its own times and length
        /// from start (byTime, up to the end of the sequence).
        /// </summary>
        public void PasteCell(int startCentisecond, int endCentisecond, string cellString, bool byTime)
        {
            int length;
            List<SeqEvent> pieces = ParseCell(cellString, endCentisecond - startCentisecond, out length);
            List<SeqEvent> events = Events.ToList();
            if (byTime)
                PastePieces(events, startCentisecond, Math.Min(startCentisecond + length, SeqProp.Sequence.TotalCentiseconds), pieces, 1.0);
            else
                PastePieces(events, startCentisecond, endCentisecond, pieces, length > 0 ? (double)(endCentisecond - startCentisecond) / length : 1.0);
            SetEvents(Sorted(events), true);
        }

        /// <summary>Pastes a cell string again and again at its own length until [start, end) is full.</summary>
        public void PasteCellRepeat(int startCentisecond, int endCentisecond, string cellString)
        {
            int length;
            List<SeqEvent> pieces = ParseCell(cellString, endCentisecond - startCentisecond, out length);
            List<SeqEvent> events = Events.ToList();
            for (int t = startCentisecond; t < endCentisecond && length > 0; t += length)
            {
                PastePieces(events, t, Math.Min(endCentisecond, t + length), pieces, 1.0);
            }
            SetEvents(Sorted(events), true);
        }

        /// <summary>The effect and length (in ticks) of the first event touching [start, end); false when there is none.</summary>
        public bool FindFirstEffect(int startCentisecond, int endCentisecond, ref string effect, ref int duration)
        {
            SeqEvent ev = FirstEvent(startCentisecond, endCentisecond);
            if (ev == null) return false;
            effect = ev.EffectString;
            duration = (ev.EndCentisecond - ev.StartCentisecond) / EffectBaseClass.TimerCSec;
            return true;
        }

        /// <summary>The effect and the whole span of the first event touching [start, end); false when there is none.</summary>
        public bool GetEffectBoundary(int startCentisecond, int endCentisecond, out string effect, out int start, out int end)
        {
            SeqEvent ev = FirstEvent(startCentisecond, endCentisecond);
            effect = ev == null ? null : ev.EffectString;
            start = ev == null ? 0 : ev.StartCentisecond;
            end = ev == null ? 0 : ev.EndCentisecond;
            return ev != null;
        }

        /// <summary>Moves the event edges lying at one time to another, leaving unmoved the events that would turn inside out.</summary>
        internal void MoveEdges(int oldCentisecond, int newCentisecond)
        {
            List<SeqEvent> events = new List<SeqEvent>();
            foreach (SeqEvent ev in Events)
            {
                int start = ev.StartCentisecond == oldCentisecond ? newCentisecond : ev.StartCentisecond;
                int end = ev.EndCentisecond == oldCentisecond ? newCentisecond : ev.EndCentisecond;
                events.Add(start < end ? new SeqEvent(start, end, ev.StartIntensity, ev.EndIntensity, ev.EffectString) : ev);
            }
            SetEvents(events, false);
        }

        private SeqEvent FirstEvent(int start, int end)
        {
            return Events.FirstOrDefault(ev => ev.StartCentisecond < Math.Max(end, start + 1) && ev.EndCentisecond > start);
        }

        /// <summary>Clears [start, limit) and puts the pieces there, their times scaled and cut at limit.</summary>
        private static void PastePieces(List<SeqEvent> events, int start, int limit, List<SeqEvent> pieces, double scale)
        {
            List<SeqEvent> kept = Cut(events, start, limit);
            foreach (SeqEvent p in pieces)
            {
                SeqEvent ev = new SeqEvent(start + (int)Math.Round(p.StartCentisecond * scale), start + (int)Math.Round(p.EndCentisecond * scale),
                    p.StartIntensity, p.EndIntensity, p.EffectString);
                if (ev.EndCentisecond > limit)
                {
                    ev.EndIntensity = IntensityAt(ev, limit);
                    ev.EndCentisecond = limit;
                }
                Place(kept, ev);
            }
            events.Clear();
            events.AddRange(kept);
        }

        /// <summary>The pieces of a cell string as events relative to the cell's start; length is the cell's length.</summary>
        private static List<SeqEvent> ParseCell(string cellString, int targetLength, out int length)
        {
            string[] parts = cellString.Split('~');
            string lengthPart = parts.FirstOrDefault(p => p.IndexOf('^') < 0);
            length = lengthPart == null ? targetLength : int.Parse(lengthPart);
            List<string[]> pieces = parts.Where(p => p.IndexOf('^') >= 0).Select(p => p.Split(new[] { '^' }, 2)).ToList();
            List<SeqEvent> events = new List<SeqEvent>();
            for (int i = 0; i < pieces.Count; i++)
            {
                string[] fields = pieces[i][0].Split(':');
                int next = i + 1 < pieces.Count ? int.Parse(pieces[i + 1][0].Split(':')[0]) : length;
                events.Add(new SeqEvent(int.Parse(fields[0]), fields.Length > 1 ? int.Parse(fields[1]) : next,
                    fields.Length > 2 ? int.Parse(fields[2]) : SequenceClass.MaxIntensity, fields.Length > 3 ? int.Parse(fields[3]) : SequenceClass.MaxIntensity, pieces[i][1]));
            }
            return events;
        }

        /// <summary>The events with [start, end) cut out of them; the parts left keep their intensity line.</summary>
        private static List<SeqEvent> Cut(IEnumerable<SeqEvent> events, int start, int end)
        {
            List<SeqEvent> kept = new List<SeqEvent>();
            foreach (SeqEvent ev in events)
            {
                if (ev.EndCentisecond <= start || ev.StartCentisecond >= end)
                {
                    kept.Add(ev);
                    continue;
                }
                if (ev.StartCentisecond < start)
                    kept.Add(new SeqEvent(ev.StartCentisecond, start, ev.StartIntensity, IntensityAt(ev, start), ev.EffectString));
                if (ev.EndCentisecond > end)
                    kept.Add(new SeqEvent(end, ev.EndCentisecond, IntensityAt(ev, end), ev.EndIntensity, ev.EffectString));
            }
            return kept;
        }

        /// <summary>Adds an event that is not empty and not off.</summary>
        private static void Place(List<SeqEvent> events, SeqEvent ev)
        {
            if (ev.EndCentisecond > ev.StartCentisecond && (ev.StartIntensity != 0 || ev.EndIntensity != 0)) events.Add(ev);
        }

        private static List<SeqEvent> Sorted(List<SeqEvent> events)
        {
            return events.OrderBy(ev => ev.StartCentisecond).ToList();
        }
    }
}
