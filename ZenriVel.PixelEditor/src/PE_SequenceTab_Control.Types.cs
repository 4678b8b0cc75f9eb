/*
 * Holds small types for the sequence tab control: paste modes, playback-window placement, playback
 * states, and a hit-test box for the visual effects menu.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZenriVel.PixelEditor
{

    public enum PasteMode
    {
        PasteByCell,
        PasteByTime,
        StretchToFit,
        RepeatToFit
    }

    internal enum PlaybackLocationEnum
    {
        hidden,
        MainWindow,
        SeparateWindow
    }

    public partial class PE_SequenceTab_Control : UserControl
    {
        /// <summary>
        /// Setting int.MinValue on both axes gives a point that ordinary coordinates won't produce,
        /// so it can stand as a marker value.
        /// </summary>
        private static readonly Point InvalidPlaybackMarker = new Point(int.MinValue, int.MinValue);

        private class VisualEffectsMenuItem
        {
            private readonly Rectangle location = new Rectangle();

            public VisualEffectsMenuItem(string effect, int x, int y, int width, int height)
            {
                Effect = effect;
                location.X = x;
                location.Y = y;
                location.Width = width;
                location.Height = height;
            }

            public string Effect { get; private set; }

            /// <summary>
            /// The hit test includes the left and top edges but not the right and bottom ones. With
            /// x 10 and width 20, points 10 through 29 match and 30 does not.
            /// </summary>
            public bool Contains(int x, int y)
            {
                return location.Contains(x, y);
            }
        }

        private enum PlayStateEnum
        {
            Stopped,
            Paused,
            Playing
        }
    }
}
