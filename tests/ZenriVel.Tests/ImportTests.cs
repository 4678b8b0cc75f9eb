/*
 * Runs the import and channel-migration menu commands on a fixture sequence opened in a tab, then
 * checks the resulting Pixel Editor events, messages and files. Dialogs are answered through
 * UiThread.OnDialog. CheckAll ticks every prop the migration dialog lists and picks the Yard
 * preview in any other dialog, while the xLights test fills its own import form. Events reads a
 * prop's first event track back as short strings, so expected results are compared as plain
 * arrays.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;
using ZenriVel.PixelEditor;
using ZenriVel.PixelEditor.Core;

namespace ZenriVel.Tests
{
    public class ImportTests
    {
        private static string[] Events(PE_SequenceTab_Control tab, string prop)
        {
            // Each event becomes "start-end A C", where A and C are the first and third '|' fields
            // of EffectString, e.g. "150-250 ColorWash FFFF0000,FFFF0000,1;0"; only event track 0
            // is read, and Single throws if the prop name is absent or repeated.
            return UiThread.Run(() => TheProgram.Get<SequenceClass>(tab, "m_seq").SeqPropList.Single(p => p.PropName == prop).GetEventTrack(0).Events
                .Select(e => e.StartCentisecond + "-" + e.EndCentisecond + " " + e.EffectString.Split('|')[0] + " " + e.EffectString.Split('|')[2]).ToArray());
        }

        /// <summary>Checks every prop FormSEChannelMigration (or FormSEChannelDelete) lists and presses OK.</summary>
        private static bool CheckAll(Form f)
        {
            // Any other dialog goes to PreviewTests.Choose with Yard, which returns false for
            // forms that are not FormSelectPreview.
            if (!(f is FormSEChannelMigration)) return PreviewTests.Choose(f, "Yard");
            // Single requires exactly one CheckedListBox directly on the form.
            CheckedListBox props = f.Controls.OfType<CheckedListBox>().Single();
            for (int i = 0; i < props.Items.Count; i++) props.SetItemChecked(i, true);
            f.DialogResult = DialogResult.OK;
            return true;
        }

        private static void Menu(string handler)
        {
            UiThread.Run(() => TheProgram.Call(TheProgram.Form, handler, null, EventArgs.Empty));
        }

        [Fact]
        public void XlightsTableWithTwoRowsForOneMappedModelAddsOneEffectSpanningThem()
        {
            UiThread.Reset();
            string show = ShowFixture.WriteShow(true);
            string file = Path.Combine(Path.GetDirectoryName(show), "export.xml");
            // Builds ",ID_SLIDER_Unused0=0" through ",ID_SLIDER_Unused20=0", appended to both data
            // cells.
            string pad = string.Concat(Enumerable.Range(0, 21).Select(i => ",ID_SLIDER_Unused" + i + "=0"));
            // A red Color Wash starts on Mega Tree at 1.5 s, and the "None" row at 2.5 s ends it,
            // so a single event of 150 to 250 centiseconds is expected rather than two.
            File.WriteAllText(file, "<table><tr><td>Time</td><td>Mega Tree</td></tr>"
                + "<tr><td>1.5</td><td>Color Wash,None,Effect 1,ID_BUTTON_Palette1_1=#FF0000,ID_CHECKBOX_Palette1_1=1" + pad + "</td></tr>"
                + "<tr><td>2.5</td><td>None,None,Effect 1" + pad + "</td></tr></table>");
            PE_SequenceTab_Control tab = TheProgram.Open(show);
            string prop = "Tree";
            // The handler reads prop each time it runs, so setting prop to "" below reruns the
            // same import with the model mapped to nothing.
            UiThread.OnDialog = f =>
            {
                ((FormXlightsImport)f).LoadFile(file);
                // The first listed model is selected before the prop is chosen in comboBoxProp.
                TheProgram.Get<ListView>(f, "listViewMap").Items[0].Selected = true;
                TheProgram.Get<ComboBox>(f, "comboBoxProp").SelectedItem = prop;
                f.DialogResult = DialogResult.OK;
                return true;
            };
            Menu("xLightsImportToolStripMenuItem_Click");
            Assert.Equal(new[] { "150-250 ColorWash FFFF0000,FFFF0000,1;0" }, Events(tab, "Tree"));
            Assert.Equal("Import completed successfully.", UiThread.Messages.Last());

            // With no prop chosen nothing is mapped; the message says so, and Tree still holds
            // only the event from the first import.
            prop = "";
            Menu("xLightsImportToolStripMenuItem_Click");
            Assert.Equal("No props were mapped, so nothing was imported.", UiThread.Messages.Last());
            Assert.Single(Events(tab, "Tree"));
            // Set before closing the changed tab, so any question CloseTab raises is answered No.
            UiThread.Answer = DialogResult.No;
            TheProgram.CloseTab();
        }

        [Fact]
        public void MigratingAPropWhoseChannelHoldsAnOnEventGivesAPixelEditorEventThere()
        {
            UiThread.Reset();
            UiThread.OnDialog = CheckAll;
            PE_SequenceTab_Control tab = TheProgram.Open(ShowFixture.WriteShow(false));
            // The sequence's change events reach the tab's controls, so they must come on the UI thread.
            List<int> threads = new List<int>();
            // The handler is attached inside UiThread.Run and records the managed thread id of
            // every raise.
            UiThread.Run(() => TheProgram.Get<SequenceClass>(tab, "m_seq").UndoStackStatusChanged += h => threads.Add(Thread.CurrentThread.ManagedThreadId));
            Menu("importFromSequenceEditorToolStripMenuItem_Click");

            Assert.Equal(new[] { "100-200 ColorWash FFFF0000,FFFF0000,1;0" }, Events(tab, "Arch"));
            Assert.Equal("1 prop migrated successfully", UiThread.Messages.Last());
            // NotEmpty comes first, because Assert.All on an empty list would pass without
            // checking anything.
            Assert.NotEmpty(threads);
            // Each recorded id must equal the UI thread's own id, fetched by running a lambda on
            // it.
            Assert.All(threads, t => Assert.Equal(UiThread.Run(() => Thread.CurrentThread.ManagedThreadId), t));
            UiThread.Answer = DialogResult.No;
            TheProgram.CloseTab();
        }

        [Fact]
        public void RemovalLeavesTheBackupAndClearsThePropsChannelsInTheSavedShowFile()
        {
            UiThread.Reset();
            UiThread.OnDialog = CheckAll;
            string show = ShowFixture.WriteShow(true);
            TheProgram.Open(show);
            Menu("removeChannelsFromSequenceEditorToolStripMenuItem_Click");

            // The backup path is the last line of the "Original sequence saved to:" message;
            // Single fails unless that message appears exactly once.
            string backup = UiThread.Messages.Single(m => m.StartsWith("Original sequence saved to:")).Split('\n').Last();
            Assert.Equal("Data for 1 prop removed successfully", UiThread.Messages.Last());
            // The backup keeps the show's one event, and in the saved show only the channel named
            // Arch R1 is left with no child elements.
            Assert.Single(XDocument.Load(backup).Descendants("event"));
            Assert.Equal(new[] { "Arch R1" }, XDocument.Load(show).Descendants("channel").Where(c => !c.HasElements).Select(c => (string)c.Attribute("name")));
            TheProgram.CloseTab();
        }

        [Fact]
        public void RemovalThatCannotSaveTheShowFileShowsTheError()
        {
            UiThread.Reset();
            UiThread.OnDialog = CheckAll;
            string show = ShowFixture.WriteShow(true);
            TheProgram.Open(show);
            // Replacing the show file with a folder of the same path makes saving it fail while
            // the tab stays open.
            File.Delete(show);
            Directory.CreateDirectory(show);
            Menu("removeChannelsFromSequenceEditorToolStripMenuItem_Click");

            // The backup error must be the second-to-last message, and the last one must name the
            // show path.
            Assert.StartsWith("An error occurred while saving a backup copy", UiThread.Messages[UiThread.Messages.Count - 2]);
            Assert.Contains(show, UiThread.Messages.Last());
            TheProgram.CloseTab();
        }
    }
}
