using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ZenriVel.PixelEditor.Core
{
    /// <summary>
    /// Dimming curves read from a folder of curve files: plain text, 256 lines, line i holding the
    /// output intensity (0..255) for input intensity i. The curve's name is the file name.
    /// </summary>
    public static class DimmingCurveCollection
    {
        public const string Extension = ".curve";
        private static readonly Dictionary<string, byte[]> curves = new Dictionary<string, byte[]>();

        public static void WriteDefaultCurveFiles(string folder)
        {
            WriteCurve(folder, "Linear", 1.0);
            WriteCurve(folder, "Square", 2.0);
            WriteCurve(folder, "Square Root", 0.5);
        }

        /// <summary>Files without 256 values are left out.</summary>
        public static void LoadCurves(string folder)
        {
            curves.Clear();
            foreach (string file in Directory.GetFiles(folder, "*" + Extension))
            {
                byte[] curve = File.ReadAllLines(file).Where(l => l.Trim().Length > 0).Select(byte.Parse).ToArray();
                if (curve.Length == 256) curves[Path.GetFileNameWithoutExtension(file)] = curve;
            }
        }

        private static void WriteCurve(string folder, string name, double power)
        {
            File.WriteAllLines(Path.Combine(folder, name + Extension),
                Enumerable.Range(0, 256).Select(i => Math.Round(255 * Math.Pow(i / 255.0, power)).ToString()));
        }
    }
}
