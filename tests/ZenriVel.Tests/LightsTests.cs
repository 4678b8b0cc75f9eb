/*
 * Checks Tools > Control Lights against a separate control panel process that prints each
 * connection and frame it receives, and checks the intensity file a tab writes. The lights test
 * reserves a free loopback port, starts the panel on it, plays the sequence and reads the panel's
 * output in order. It then kills the panel and expects the lost connection to be reported once and
 * the menu item to uncheck. Red is the line the panel should print for the fixture's frame, with
 * Arch's red circuits at 255.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;
using ZenriVel.PixelEditor;
using ZenriVel.PixelEditor.Core;

namespace ZenriVel.Tests
{
    /// <summary>Tools > Control Lights with the control panel stand-in, and the intensity file.</summary>
    public class LightsTests
    {
        // The fixture's frame: Arch's four RGB pixels on circuits 1-12, red full; Tree on 13-16.
        static readonly string Red = string.Join(" ", Enumerable.Range(1, 16).Select(c => "LOR:1:" + c + "=" + (c < 13 && c % 3 == 1 ? 255 : 0)));

        /// <summary>
        /// Waits up to 20 s for the next output line and drops everything up to the first ": " on
        /// Frame lines, so frames compare as bare lists like "LOR:1:1=255 LOR:1:2=0 ..."; other
        /// lines come back whole.
        /// </summary>
        static string Next(BlockingCollection<string> lines)
        {
            string line;
            Assert.True(lines.TryTake(out line, 20000), "no line from the control panel");
            return line.StartsWith("Frame") ? line.Substring(line.IndexOf(": ") + 2) : line;
        }

        [Fact]
        public void ControlLightsSendsPlayedTicksStopTurnsThemOffAndALostPanelUnchecksTheItem()
        {
            UiThread.Reset();
            PE_SequenceTab_Control tab = TheProgram.Open(ShowFixture.WriteShow(true));
            ToolStripMenuItem item = TheProgram.Get<ToolStripMenuItem>(TheProgram.Form, "controlLightstToolStripMenuItem");
            // Binding port 0 lets the system pick a free loopback port; the listener stops at once
            // so the panel process can bind that port, which CommClient then connects to.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            CommClient.Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // Climbs four folders up from the test's base directory to reach the panel's Debug
            // build.
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "stubs", "ControlPanel", "bin", "Debug", "ControlPanel.exe");
            // Runs the panel under mono with the port as its argument; redirecting standard output
            // requires UseShellExecute to be false.
            Process panel = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + CommClient.Port) { UseShellExecute = false, RedirectStandardOutput = true });
            var lines = new BlockingCollection<string>();
            // e.Data is null when the stream ends, so only real lines are queued.
            panel.OutputDataReceived += (s, e) => { if (e.Data != null) lines.Add(e.Data); };
            panel.BeginOutputReadLine();
            try
            {
                // The panel must report that it is listening before the item is clicked, so the
                // connection is not tried before the port is bound.
                Assert.StartsWith("Control panel listening", Next(lines));
                UiThread.Run(() =>
                {
                    item.PerformClick();
                    TheProgram.Call(tab, "toolStripButtonPlayAll_Click", null, EventArgs.Empty);
                });
                Assert.True(item.Checked && CommClient.Enabled);
                Assert.Equal("Connected: Pixel Editor", Next(lines));
                Assert.Equal(Red, Next(lines));
                UiThread.Run(() => TheProgram.Call(tab, "buttonStop_Click", null, EventArgs.Empty));
                string off;
                // Frames sent while still playing repeat Red; the loop skips them up to the first
                // different line, which must be the same circuits all at 0.
                do off = Next(lines); while (off == Red);
                Assert.Equal(Red.Replace("=255", "=0"), off);

                // Played ticks go to a panel that is gone: one message, then the item unchecks.
                panel.Kill();
                panel.WaitForExit();
                UiThread.Run(() => TheProgram.Call(tab, "toolStripButtonPlayAll_Click", null, EventArgs.Empty));
                // The loss is polled for, not read once, because the item unchecks only after a
                // send fails.
                Assert.True(UiThread.WaitFor(() => !item.Checked));
                Assert.False(CommClient.Enabled);
                Assert.Single(UiThread.Messages, m => m.StartsWith("Connection to the LOR Control Panel has been lost."));
            }
            finally
            {
                // Runs even after a failed assert: a live panel is killed, playback stopped, the
                // item unchecked and CommClient disabled, so later tests send nothing to the port.
                if (!panel.HasExited) panel.Kill();
                UiThread.Run(() => { tab.StopPlayback(); item.Checked = false; });
                CommClient.Enabled = false;
                TheProgram.CloseTab();
            }
        }

        [Fact]
        public void IntensityMenuStaysOffUnderTheLicenceAndTheTabWritesEveryChannel()
        {
            UiThread.Reset();
            string show = ShowFixture.WriteShow(true);
            PE_SequenceTab_Control tab = TheProgram.Open(show);
            try
            {
                UiThread.Run(() =>
                {
                    // Save is enabled while Save Intensity stays disabled, yet calling
                    // WriteIntensityFile directly still writes the file.
                    Assert.True(TheProgram.Get<ToolStripMenuItem>(TheProgram.Form, "saveToolStripMenuItem").Enabled);
                    Assert.False(TheProgram.Get<ToolStripMenuItem>(TheProgram.Form, "saveIntensityStripMenuItem").Enabled);
                    tab.WriteIntensityFile();
                });
                // Path.ChangeExtension turns "x.lms" into "x.intensity.xml".
                string file = Path.ChangeExtension(show, ".intensity.xml");
                Assert.Contains("The intensity file was written to:\n\n" + file, UiThread.Messages);
                // Red over 0-300 cs: the first 60 of the 200 ticks on Arch's red circuits.
                var channels = XElement.Load(file).Elements("channel").ToDictionary(c => (int)c.Attribute("circuit"), c => Convert.FromBase64String(c.Value));
                // Exactly circuits 1 to 16 must be present, whatever their order in the file.
                Assert.Equal(Enumerable.Range(1, 16), channels.Keys.OrderBy(c => c));
                // For circuit 1 (1 % 3 == 1 and below 13), ticks 0-59 are 255 and ticks 60-199 are
                // 0; circuits such as 2 or 13 are 0 throughout.
                foreach (var channel in channels)
                    Assert.Equal(Enumerable.Range(0, 200).Select(t => (byte)(t < 60 && channel.Key < 13 && channel.Key % 3 == 1 ? 255 : 0)), channel.Value);
            }
            finally
            {
                TheProgram.CloseTab();
            }
        }
    }
}
