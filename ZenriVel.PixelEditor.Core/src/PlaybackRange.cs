namespace ZenriVel.PixelEditor.Core
{
    /// <summary>
    /// Synchronize or playback mode
    /// </summary>
    public enum PlaybackRange
    {
        /// <summary>
        /// visible is value zero, so an unset range reads as visible.
        /// </summary>
        visible,
        full,
        beginning2visible,
        visible2end
    }
}
