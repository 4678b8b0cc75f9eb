namespace ZenriVel.PixelEditor.Core
{
    /// <summary>
    /// One event of a track: from StartCentisecond up to (not including) EndCentisecond, its
    /// intensity running from StartIntensity to EndIntensity (0..SequenceClass.MaxIntensity),
    /// showing EffectString (an rgbEffectsMixClass string; empty for a plain channel event).
    /// </summary>
    public class SeqEvent
    {
        public int StartCentisecond;
        public int EndCentisecond;
        public int StartIntensity;
        public int EndIntensity;
        public string EffectString;

        public SeqEvent(int startCentisecond, int endCentisecond, int startIntensity, int endIntensity, string effectString)
        {
            StartCentisecond = startCentisecond;
            EndCentisecond = endCentisecond;
            StartIntensity = startIntensity;
            EndIntensity = endIntensity;
            EffectString = effectString;
        }
    }
}
