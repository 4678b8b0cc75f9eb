using System;
using System.IO;

namespace ZenriVel.DotNetShared
{
    /// <summary>
    /// The folders the programs of the suite keep their files in, all under one base folder: the
    /// ZenriVel folder in the user's documents, or the folder named by the ZENRIVEL_DATA
    /// environment variable.
    /// </summary>
    public static class LORPath
    {
        public const string BaseFolderVariable = "ZENRIVEL_DATA";

        public enum enumLORPathID { DataFiles }

        public enum enumPEPathID { DataFiles, EffectPlugins, PropPrograms, DimmingCurves }

        public static string BaseDirectory
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable(BaseFolderVariable);
                if (string.IsNullOrEmpty(dir))
                {
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "ZenriVel");
                }
                return dir;
            }
        }

        /// <summary>
        /// The suite's sequences folder.
        /// </summary>
        public static string GetDirectory(enumLORPathID id)
        {
            return Path.Combine(BaseDirectory, "Sequences");
        }

        public static string GetDirectory(enumPEPathID id)
        {
            string pe = Path.Combine(BaseDirectory, "PixelEditor");
            switch (id)
            {
                case enumPEPathID.EffectPlugins:
                    return Path.Combine(pe, "EffectPlugins");
                case enumPEPathID.PropPrograms:
                    return Path.Combine(pe, "PropPrograms");
                case enumPEPathID.DimmingCurves:
                    return Path.Combine(BaseDirectory, "DimmingCurves");
                default:
                    return pe;
            }
        }
    }
}
