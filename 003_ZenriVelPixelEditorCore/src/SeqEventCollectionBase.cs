using System;
using System.Collections.Generic;

namespace ZenriVel.PixelEditor.Core
{
    /// <summary>
    /// SKELETON (issue 4): one row of the grid: the events of one track of a sequence prop.
    /// ToString gives the text the prop list shows.
    /// </summary>
    public abstract class SeqEventCollectionBase
    {
        /// <summary>The events in time order, none overlapping.</summary>
        public IList<SeqEvent> Events { get { throw new NotImplementedException(); } }
        public bool SequencedByPixelEditor { get { throw new NotImplementedException(); } }
        /// <summary>The events inside [start, end) as a clipboard cell string (see PasteCell).</summary>
        public string Events2String(int startCentisecond, int endCentisecond) { throw new NotImplementedException(); }
        /// <summary>Renders the track's events for every tick of the sequence into its intensity data.</summary>
        public void RecalcIntensities() { throw new NotImplementedException(); }
    }
}
