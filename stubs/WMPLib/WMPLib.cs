namespace WMPLib
{
    /// <summary>SKELETON (issue 6): helper "exe-dialogs" adds the player.</summary>
    public enum WMPPlayState
    {
        wmppsUndefined,
        wmppsStopped,
        wmppsPaused,
        wmppsPlaying,
        wmppsMediaEnded
    }
}
