using System;

namespace ZenriVel.PixelEditor.Core
{
    /// <summary>SKELETON (issue 5): sends light frames to the control panel over loopback.</summary>
    public static class CommClient
    {
        public static string AppIdentity { get; set; }
        public static bool Enabled { get; set; }
        public static event EventHandler ConnectionFailure;
        public static void LightsOff() { throw new NotImplementedException(); }
    }
}
