// Stands in for WMPLib, the media player library of the host system. It makes no sound: its state
// and position follow play, pause and stop against a clock, and a WAV file ends after its length.
using System;
using System.Diagnostics;
using System.IO;

namespace WMPLib
{
    public enum WMPPlayState
    {
        wmppsUndefined,
        wmppsStopped,
        wmppsPaused,
        wmppsPlaying,
        wmppsMediaEnded
    }

    public class WindowsMediaPlayer
    {
        private readonly object sync = new object();
        private readonly Stopwatch clock = new Stopwatch();
        private WMPPlayState state = WMPPlayState.wmppsUndefined;
        private double startPosition;
        private string url;

        /// <summary>Seconds of the media; 0 when its length could not be read.</summary>
        public double duration { get; private set; }

        /// <summary>Setting the media stops what was playing.</summary>
        public string URL
        {
            get { return url; }
            set
            {
                stop();
                url = value;
                duration = ReadWavSeconds(value);
            }
        }

        public WMPPlayState playState
        {
            get
            {
                lock (sync)
                {
                    if (state == WMPPlayState.wmppsPlaying && duration > 0 && Position() >= duration)
                    {
                        clock.Reset();
                        startPosition = 0;
                        state = WMPPlayState.wmppsMediaEnded;
                    }
                    return state;
                }
            }
        }

        /// <summary>Seconds from the start of the media.</summary>
        public double currentPosition
        {
            get { lock (sync) { return playState == WMPPlayState.wmppsPlaying ? Position() : startPosition; } }
            set { lock (sync) { startPosition = value; clock.Reset(); if (state == WMPPlayState.wmppsPlaying) clock.Start(); } }
        }

        /// <summary>Media that is not there does not play: the state stays as it was.</summary>
        public void play()
        {
            lock (sync)
            {
                if (!File.Exists(url))
                {
                    return;
                }
                if (state == WMPPlayState.wmppsMediaEnded)
                {
                    startPosition = 0;
                }
                clock.Restart();
                state = WMPPlayState.wmppsPlaying;
            }
        }

        public void pause()
        {
            lock (sync)
            {
                if (state == WMPPlayState.wmppsPlaying)
                {
                    startPosition = Position();
                    clock.Reset();
                    state = WMPPlayState.wmppsPaused;
                }
            }
        }

        public void stop()
        {
            lock (sync)
            {
                clock.Reset();
                startPosition = 0;
                state = WMPPlayState.wmppsStopped;
            }
        }

        private double Position()
        {
            return startPosition + clock.Elapsed.TotalSeconds;
        }

        /// <summary>
        /// A RIFF WAVE file's length is its data chunk's size over the byte rate of its fmt
        /// chunk; other media give 0, and play until stopped.
        /// </summary>
        private static double ReadWavSeconds(string filename)
        {
            try
            {
                using (BinaryReader r = new BinaryReader(File.OpenRead(filename)))
                {
                    if (new string(r.ReadChars(4)) != "RIFF")
                    {
                        return 0;
                    }
                    r.ReadInt32();
                    if (new string(r.ReadChars(4)) != "WAVE")
                    {
                        return 0;
                    }
                    int byteRate = 0;
                    while (r.BaseStream.Position + 8 <= r.BaseStream.Length)
                    {
                        string id = new string(r.ReadChars(4));
                        int size = r.ReadInt32();
                        if (id == "fmt ")
                        {
                            r.ReadInt32();
                            byteRate = r.ReadInt32();
                            r.BaseStream.Seek(size - 8 + (size & 1), SeekOrigin.Current);
                        }
                        else if (id == "data")
                        {
                            return byteRate > 0 ? (double)(uint)size / byteRate : 0;
                        }
                        else
                        {
                            r.BaseStream.Seek(size + (size & 1), SeekOrigin.Current);
                        }
                    }
                }
            }
            catch (IOException)
            {
            }
            return 0;
        }
    }
}
