using System;
using System.IO;
using ZenriVel.PixelEditor.Core;

namespace ZenriVel.Tests
{
    /// <summary>
    /// Test data: a preview "Yard" in the settings (prop "Arch" 4x1 RGB on LOR unit 1 from circuit
    /// 1, prop "Tree" 2x2 traditional, group "All" of both), and a show file with a fixed grid (a
    /// mark every second) and a freeform one, with or without its .lpe, in a new temp folder.
    /// </summary>
    internal static class ShowFixture
    {
        public const string Red = "ColorWash|full,full|FFFF0000,FFFF0000,1;0||||left|full|100";
        public const string Green = "ColorWash|full,full|FF00FF00,FF00FF00,1;0||||left|full|100";

        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "zv-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static PreviewClass AddPreview()
        {
            PreviewClass preview = new PreviewClass { Name = "Yard", BackgroundFile = "yard.png" };
            preview.Props.Add(new PropClass { Name = "Arch", Columns = 4, Rows = 1, StringType = PropStringType.RGB, propBoundaryTop = 0.5f });
            preview.Props.Add(new PropClass { Name = "Tree", Columns = 2, Rows = 2, FirstCircuit = 13, propBoundaryLeft = 0.5f });
            PropGroup all = new PropGroup { Name = "All" };
            all.PropNames.AddRange(new[] { "Arch", "Tree" });
            preview.Groups.Add(all);
            SharedObjects.previews.RemoveAll(p => p.Name == preview.Name);
            SharedObjects.previews.Add(preview);
            return preview;
        }

        /// <summary>The show file's path; with lpe, Arch plays Red over the first freeform cell (0-300).</summary>
        public static string WriteShow(bool lpe)
        {
            AddPreview();
            string show = Path.Combine(NewFolder(), "show.lms");
            File.WriteAllText(show, "<sequence length='1000' media='song.wav'>"
                + "<channel name='Arch R1' color='FFFF0000' deviceType='LOR' unit='1' circuit='1'><event start='100' end='200'/></channel>"
                + "<timingGrid name='Fixed' spacing='100'/><timingGrid name='Beats'><mark>0</mark><mark>300</mark><mark>600</mark></timingGrid></sequence>");
            if (lpe)
            {
                File.WriteAllText(Path.ChangeExtension(show, ".lpe"), "<PixelEditorSequence preview='Yard' dragEventsWithTimings='true'><prop name='Arch'><track>"
                    + "<event start='0' end='300' startIntensity='100' endIntensity='100' effect='" + Red + "'/></track></prop></PixelEditorSequence>");
            }
            return show;
        }

        public static SequenceClass Load(string show)
        {
            SequenceClass seq = new SequenceClass(show);
            string warnings = seq.Load();
            if (!seq.IsLoaded) throw new InvalidOperationException(warnings);
            return seq;
        }
    }
}
