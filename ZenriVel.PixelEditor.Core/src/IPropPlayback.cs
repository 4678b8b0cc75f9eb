using ZenriVel.PixelEditor.Effects;

namespace ZenriVel.PixelEditor.Core
{
    /// <summary>
    /// Something that can be played on one prop or group: an effect mix, or a prop of a sequence.
    /// </summary>
    public interface IPropPlayback
    {
        IPropOrGroup PropOrGroup { get; }

        /// <summary>
        /// Moves to a tick; -1 moves a stand-alone preview on by one frame.
        /// </summary>
        void DoTick(int tick);

        /// <summary>
        /// The current frame on the item's grid (GridWidth x GridHeight).
        /// </summary>
        rgbArrayClass GetFrame(MixChannel channel);
    }
}
