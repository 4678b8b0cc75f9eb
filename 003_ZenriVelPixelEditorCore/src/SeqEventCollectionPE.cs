using System;

namespace ZenriVel.PixelEditor.Core
{
    /// <summary>
    /// SKELETON (issue 4): a track of Pixel Editor events. Every change goes through the
    /// sequence's UndoRedoManager and marks the track for recalculation and the sequence unsaved.
    /// A cell string is what Events2String gives; "00^" + an effect string is one event covering
    /// the whole target at full intensity.
    /// </summary>
    public class SeqEventCollectionPE : SeqEventCollectionBase
    {
        public IPropOrGroup PropOrGroup { get { throw new NotImplementedException(); } }
        public SequencePropPE SeqProp { get { throw new NotImplementedException(); } }

        /// <summary>Replaces whatever lies in [start, end) with one event; 0/0 intensities clear the range.</summary>
        public void Add(int startCentisecond, int endCentisecond, int startIntensity, int endIntensity, string effectString) { throw new NotImplementedException(); }
        /// <summary>Sets the effect of the events wholly inside [start, end); returns how many.</summary>
        public int Modify(int startCentisecond, int endCentisecond, string effectString) { throw new NotImplementedException(); }
        /// <summary>Pastes a cell string into [start, end): at its own times (byTime) or stretched to fit.</summary>
        public void PasteCell(int startCentisecond, int endCentisecond, string cellString, bool byTime) { throw new NotImplementedException(); }
        /// <summary>Pastes a cell string again and again at its own length until [start, end) is full.</summary>
        public void PasteCellRepeat(int startCentisecond, int endCentisecond, string cellString) { throw new NotImplementedException(); }
        public bool FindFirstEffect(int startCentisecond, int endCentisecond, ref string effect, ref int duration) { throw new NotImplementedException(); }
        public bool GetEffectBoundary(int startCentisecond, int endCentisecond, out string effect, out int start, out int end) { throw new NotImplementedException(); }
    }
}
