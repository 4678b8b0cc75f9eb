using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ZenriVel.PixelEditor.Core
{
    /// <summary>
    /// Sends light frames to the control panel, which listens on the loopback at Port. A
    /// connection starts with the line "hello " + AppIdentity; each frame is one line of
    /// "device:unit:circuit=intensity" entries (intensity 0..255) separated by spaces. A worker
    /// thread does the sending, so drawing never waits on the network.
    /// </summary>
    public static class CommClient
    {
        /// <summary>The control panel's port when the environment names none; the panel uses it too.</summary>
        public const int DefaultPort = 47120;
        public const string PortVariable = "ZENRIVEL_CONTROLPANEL_PORT";

        private static readonly object m_Lock = new object();
        private static bool m_Enabled;
        private static BlockingCollection<string> m_Frames;
        private static string[] m_LastChannels = new string[0];

        /// <summary>The control panel's port: PortVariable from the environment, else DefaultPort.</summary>
        public static int Port { get; set; } = int.Parse(Environment.GetEnvironmentVariable(PortVariable) ?? DefaultPort.ToString());
        public static string AppIdentity { get; set; }

        /// <summary>Raised once, on the sending thread, when the panel cannot be reached; Enabled is false by then.</summary>
        public static event EventHandler ConnectionFailure;

        /// <summary>
        /// Turning it on starts a sender that connects with the first frame; turning it off lets
        /// the sender finish the frames already given, then close.
        /// </summary>
        public static bool Enabled
        {
            get { return m_Enabled; }
            set
            {
                lock (m_Lock)
                {
                    if (value == m_Enabled) return;
                    m_Enabled = value;
                    if (value)
                    {
                        m_Frames = new BlockingCollection<string>();
                        new Thread(Send) { IsBackground = true, Name = "CommClient" }.Start(m_Frames);
                    }
                    else
                    {
                        m_Frames.CompleteAdding();
                    }
                }
            }
        }

        /// <summary>Sends every channel of these props at the intensities their pixel colours give.</summary>
        public static void SendFrame(Dictionary<PropClass, Color[]> pixelColors)
        {
            var channels = new List<string>();
            var values = new List<byte>();
            foreach (var pair in pixelColors)
            {
                byte[] propValues = pair.Key.ChannelValues(pair.Value);
                for (int c = 0; c < propValues.Length; c++)
                {
                    channels.Add(pair.Key.DeviceType + ":" + pair.Key.Unit + ":" + pair.Key.ChannelCircuit(c));
                    values.Add(propValues[c]);
                }
            }
            m_LastChannels = channels.ToArray();
            Queue(channels.Select((channel, i) => channel + "=" + values[i]));
        }

        /// <summary>Sends zero to every channel of the last frame.</summary>
        public static void LightsOff()
        {
            Queue(m_LastChannels.Select(channel => channel + "=0"));
        }

        private static void Queue(IEnumerable<string> entries)
        {
            string frame = string.Join(" ", entries);
            lock (m_Lock)
            {
                if (m_Enabled) m_Frames.Add(frame);
            }
        }

        private static void Send(object queue)
        {
            var frames = (BlockingCollection<string>)queue;
            TcpClient client = null;
            try
            {
                StreamWriter writer = null;
                foreach (string frame in frames.GetConsumingEnumerable())
                {
                    if (client == null)
                    {
                        client = new TcpClient();
                        client.Connect(IPAddress.Loopback, Port);
                        writer = new StreamWriter(client.GetStream());
                        writer.WriteLine("hello " + AppIdentity);
                    }
                    // The panel never writes, so a socket with something to read but nothing
                    // in it means the panel has closed the connection.
                    if (client.Client.Poll(0, SelectMode.SelectRead) && client.Available == 0)
                        throw new IOException("The control panel closed the connection.");
                    writer.WriteLine(frame);
                    writer.Flush();
                }
            }
            catch (Exception e) when (e is IOException || e is SocketException)
            {
                lock (m_Lock)
                {
                    // Only the sender of the current session reports, and only once.
                    if (frames != m_Frames || !m_Enabled) return;
                    m_Enabled = false;
                    frames.CompleteAdding();
                }
                ConnectionFailure?.Invoke(null, EventArgs.Empty);
            }
            finally
            {
                if (client != null) client.Close();
            }
        }
    }
}
