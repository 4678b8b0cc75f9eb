using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace ZenriVel.DotNetShared
{
    /// <summary>
    /// The place and size of each FormBase by its SaveLocationID, kept in FormLocations.xml in the
    /// Pixel Editor's data folder. The file is read on first use and written by Save().
    /// </summary>
    public static class FormLocations
    {
        private static Dictionary<string, Rectangle> locations;

        private static string FileName
        {
            get { return Path.Combine(LORPath.GetDirectory(LORPath.enumPEPathID.DataFiles), "FormLocations.xml"); }
        }

        private static Dictionary<string, Rectangle> Locations
        {
            get
            {
                if (locations == null)
                {
                    locations = new Dictionary<string, Rectangle>();
                    if (File.Exists(FileName))
                    {
                        foreach (XElement e in XDocument.Load(FileName).Root.Elements("Form"))
                        {
                            locations[(string)e.Attribute("ID")] = new Rectangle((int)e.Attribute("X"), (int)e.Attribute("Y"),
                                (int)e.Attribute("Width"), (int)e.Attribute("Height"));
                        }
                    }
                }
                return locations;
            }
        }

        /// <summary>
        /// A place that lies on no screen any more (a monitor was removed) is not restored, so
        /// the form never opens out of reach.
        /// </summary>
        internal static void Restore(Form form, string id)
        {
            Rectangle r;
            if (Locations.TryGetValue(id, out r) && Screen.AllScreens.Any(s => s.WorkingArea.IntersectsWith(r)))
            {
                form.StartPosition = FormStartPosition.Manual;
                form.Bounds = r;
            }
        }

        /// <summary>
        /// A minimized or maximized form records its normal place, the one it is restored to.
        /// </summary>
        internal static void Record(Form form, string id)
        {
            Locations[id] = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FileName));
            new XElement("FormLocations", Locations.Select(kv => new XElement("Form", new XAttribute("ID", kv.Key),
                new XAttribute("X", kv.Value.X), new XAttribute("Y", kv.Value.Y),
                new XAttribute("Width", kv.Value.Width), new XAttribute("Height", kv.Value.Height)))).Save(FileName);
        }
    }
}
