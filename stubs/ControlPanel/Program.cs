// Stand-in for the control panel that drives the lights: takes the frames CommClient sends over the
// loopback and prints each channel's intensity.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using ZenriVel.PixelEditor.Core;

namespace ControlPanel
{
    static class Program
    {
        /// <summary>
        /// Listens on the port given as the first argument, else on CommClient's port setting, and
        /// serves one program at a time until it is stopped.
        /// </summary>
        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : CommClient.Port;
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("Control panel listening on port " + port);
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                using (var reader = new StreamReader(client.GetStream()))
                {
                    int frame = 0;
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (line.StartsWith("hello "))
                            Console.WriteLine("Connected: " + line.Substring(6));
                        else
                            Console.WriteLine("Frame " + ++frame + ": " + line);
                    }
                    Console.WriteLine("Disconnected");
                }
            }
        }
    }
}
