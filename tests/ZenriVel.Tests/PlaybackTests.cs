/*
 * Plays a fixture sequence from its tab and follows the private _playState and m_CurrentTick
 * fields to check how playback advances. One test shortens the sequence, leaves the song missing
 * and hides the preview, so only the timer moves it to the end. The other writes a WAV song with
 * WriteSong and checks three things: Play, Pause and Stop reach the Windows Media Player instance,
 * the tick follows the player's position, and it holds while paused.
 */
using System;
using System.IO;
using System.Threading;
using Xunit;
using ZenriVel.PixelEditor;
using ZenriVel.PixelEditor.Controls;
using WMPLib;

namespace ZenriVel.Tests
{
    /// <summary>Playback from the tab's tool strip, as the timer's ticks move it on.</summary>
    public class PlaybackTests
    {
        /// <summary>Read on the UI thread, as in UiThread.WaitFor.</summary>
        private static string State(PE_SequenceTab_Control tab) { return TheProgram.Get<object>(tab, "_playState").ToString(); }

        /// <summary>
        /// Reads m_CurrentTick; callers wrap it in UiThread.Run or WaitFor so the read happens on
        /// the UI thread.
        /// </summary>
        private static int Tick(PE_SequenceTab_Control tab) { return TheProgram.Get<int>(tab, "m_CurrentTick"); }

        private static void Click(object target, string handler) { UiThread.Run(() => TheProgram.Call(target, handler, null, EventArgs.Empty)); }

        [Fact]
        public void WithThePreviewHiddenAndTheSongMissingPlaybackRunsOnTheTimerToTheEndAndStops()
        {
            UiThread.Reset();
            string show = ShowFixture.WriteShow(true);
            // Cutting the length from 1000 to 150 lets the timer reach the end within the 10 s
            // wait.
            File.WriteAllText(show, File.ReadAllText(show).Replace("length='1000'", "length='150'"));
            PE_SequenceTab_Control tab = TheProgram.Open(show);
            try
            {
                // No song file exists, so opening reports "Unable to load: ", which is awaited
                // before playing.
                Assert.True(UiThread.WaitFor(() => UiThread.Messages.Exists(m => m.StartsWith("Unable to load: "))));
                Click(TheProgram.Form, "noPreviewOnPlaybackToolStripMenuItem_Click");
                Click(tab, "toolStripButtonPlayAll_Click");
                Assert.Equal("Playing", UiThread.Run(() => State(tab)));
                Assert.True(UiThread.WaitFor(() => State(tab) == "Stopped", 10000));
                Assert.True(UiThread.Run(() => Tick(tab)) >= 30);
            }
            finally
            {
                // Switches back to showing the preview on the main window, undoing the no-preview
                // choice made above.
                Click(TheProgram.Form, "displayPreviewOnMainWindowToolStripMenuItem_Click");
                UiThread.Run(() => tab.StopPlayback());
                TheProgram.CloseTab();
            }
        }

        /// <summary>A 4 s WAV file of 8 kHz 8-bit mono samples, a tone in its second half.</summary>
        internal static void WriteSong(string filename)
        {
            using (BinaryWriter w = new BinaryWriter(File.Create(filename)))
            {
                // 32000 samples at 8000 per second give the 4 s length.
                int samples = 32000;
                // RIFF size is 36 plus the data bytes: the rest of the 44-byte header after the
                // first 8 bytes, plus the samples.
                w.Write("RIFF".ToCharArray()); w.Write(36 + samples); w.Write("WAVEfmt ".ToCharArray());
                // The fmt chunk is 16 bytes: PCM format 1, one channel, 8000 samples per second,
                // 8000 bytes per second, block align 1, 8 bits per sample.
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(8000); w.Write((short)1); w.Write((short)8);
                w.Write("data".ToCharArray()); w.Write(samples);
                // 8-bit PCM is unsigned, so 128 is silence; the second half alternates 10 samples
                // at 28 with 10 at 228, a square wave of 8000 / 20 = 400 Hz.
                for (int i = 0; i < samples; i++) w.Write((byte)(i < samples / 2 ? 128 : (i % 20 < 10 ? 28 : 228)));
            }
        }

        [Fact]
        public void AMusicalSequenceTakesItsTickFromThePlayerWhichPauseAndStopReach()
        {
            UiThread.Reset();
            string show = ShowFixture.WriteShow(true);
            File.WriteAllText(show, File.ReadAllText(show).Replace("length='1000'", "length='400'"));
            WriteSong(Path.Combine(Path.GetDirectoryName(show), "song.wav"));
            PE_SequenceTab_Control tab = TheProgram.Open(show);
            WindowsMediaPlayer player = TheProgram.Get<WindowsMediaPlayer>(TheProgram.Get<FormPreviewPlay>(TheProgram.Form, "playbackForm"), "player");
            try
            {
                PE_Timeline_Animation_Control timeline = UiThread.Run(() => TheProgram.Get<PE_Timeline_Animation_Control>(tab, "timelineControl"));
                // With a song present the tab's timeline is the audio kind; WaitFor then waits for
                // an empty UserMessage, and no message may have been shown.
                Assert.IsType<PE_Timeline_Audio_Control>(timeline);
                Assert.True(UiThread.WaitFor(() => timeline.UserMessage == ""));
                Assert.Empty(UiThread.Messages);
                Click(tab, "toolStripButtonPlayAll_Click");
                Assert.Equal(WMPPlayState.wmppsPlaying, player.playState);
                // Moving the player to 3 s must bring the tick to 60 or more within 1.5 s.
                player.currentPosition = 3;
                Assert.True(UiThread.WaitFor(() => Tick(tab) >= 60, 1500));

                Click(tab, "toolStripButtonPause_Click");
                Assert.Equal(WMPPlayState.wmppsPaused, player.playState);
                // Two reads 300 ms apart must match while paused, so nothing advances the tick.
                int held = UiThread.Run(() => Tick(tab));
                Thread.Sleep(300);
                Assert.Equal(held, UiThread.Run(() => Tick(tab)));

                Click(tab, "buttonStop_Click");
                Assert.Equal(WMPPlayState.wmppsStopped, player.playState);
                Assert.Equal("Stopped", UiThread.Run(() => State(tab)));
            }
            finally
            {
                UiThread.Run(() => tab.StopPlayback());
                TheProgram.CloseTab();
            }
        }
    }
}
