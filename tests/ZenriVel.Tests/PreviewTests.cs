/*
 * Exercises previews: creating one through Manage Previews and its design view, switching the
 * preview of an open sequence, and listing a sequence's file references. Choose answers
 * FormSelectPreview and is also used by ImportTests, and Rows reads the tab's ListBoxProps rows as
 * text. Each modal form is driven by a handler set through UiThread.OnDialog. The preview added to
 * the shared list is removed again, so later tests see the previews they expect.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;
using ZenriVel.DotNetShared;
using ZenriVel.PixelEditor;
using ZenriVel.PixelEditor.Core;

namespace ZenriVel.Tests
{
    public class PreviewTests
    {
        /// <summary>Picks a preview in FormSelectPreview ("" picks none) and presses OK.</summary>
        internal static bool Choose(Form f, string preview)
        {
            // Returns false for any other form, so a caller's handler can pass the form on or
            // decline it.
            if (!(f is FormSelectPreview)) return false;
            TheProgram.Get<ListBox>(f, "listBoxPreviews").SelectedItem = preview;
            f.DialogResult = DialogResult.OK;
            return true;
        }

        internal static string[] Rows(PE_SequenceTab_Control tab)
        {
            // Each item's ToString is its row text, so group rows and their member rows come back
            // in list order.
            return UiThread.Run(() => TheProgram.Get<ListBox>(tab, "ListBoxProps").Items.Cast<object>().Select(o => o.ToString()).ToArray());
        }

        [Fact]
        public void PreviewMadeInTheDesignViewIsSavedListedAndGivesTheSequenceItsProps()
        {
            UiThread.Reset();
            string[] refused = null;
            // Tools > Manage Previews: a preview added in the list, its prop and group in the design view.
            UiThread.OnDialog = f =>
            {
                FormPreviewListDialog list = f as FormPreviewListDialog;
                if (list == null) return Choose(f, "Porch");
                // AddPreview returns an error text, or null on success: a blank name and the taken
                // name Yard are refused, and Porch is added.
                refused = new[] { list.AddPreview(" "), list.AddPreview("Yard"), list.AddPreview("Porch") };
                // Edits the Porch preview just added: the new prop gets 3 columns and the new
                // group lists "Prop 1"; the using block disposes the design form.
                using (FormPreviewDesign design = new FormPreviewDesign(SharedObjects.previews.Find("Porch")))
                {
                    design.AddProp().Columns = 3;
                    design.AddGroup().PropNames.Add("Prop 1");
                }
                list.DialogResult = DialogResult.OK;
                return true;
            };
            UiThread.Run(() => TheProgram.Call(TheProgram.Form, "managePreviewsToolStripMenuItem_Click", null, EventArgs.Empty));

            Assert.Equal(new[] { "Enter a name. ", "That name is already in use. ", null }, refused);
            // The shared XML file must already hold Porch with those settings once the dialog
            // closes with OK.
            XElement saved = XDocument.Load(SharedObjects.SharedXmlFileName).Root.Element("previews").Elements("item").Single(p => (string)p.Attribute("name") == "Porch");
            Assert.Equal("3", (string)saved.Element("prop").Attribute("columns"));
            Assert.Equal("Prop 1", (string)saved.Element("group").Element("member"));

            // The sequence opens after Porch exists and Choose picks it; its rows are the prop,
            // then the group, then the group's member.
            PE_SequenceTab_Control tab = TheProgram.Open(ShowFixture.WriteShow(false));
            Assert.Equal(new[] { "Prop 1", "Group 1", "Prop 1" }, Rows(tab));
            TheProgram.CloseTab();
            // Removes Porch from the shared list so other tests see the previews they started
            // with.
            SharedObjects.previews.RemoveAll(p => p.Name == "Porch");
        }

        [Fact]
        public void ChangingThePreviewOfAnOpenSequenceChangesItsRows()
        {
            UiThread.Reset();
            PE_SequenceTab_Control tab = TheProgram.Open(ShowFixture.WriteShow(true));
            // Fetched once; its Text and ForeColor are read again after each change.
            ToolStripSplitButton name = UiThread.Run(() => TheProgram.Get<ToolStripSplitButton>(tab, "toolStripSplitButtonPreviewName"));
            string info = null;
            string chosen = "";
            UiThread.OnDialog = f =>
            {
                // Captures the single TextBox text of FormPreviewInfo so the pixel and channel
                // counts can be checked.
                if (!(f is FormPreviewInfo)) return Choose(f, chosen);
                info = f.Controls.OfType<TextBox>().Single().Text;
                f.DialogResult = DialogResult.OK;
                return true;
            };
            // Sequence > Assign Preview, then Sequence > Preview Information.
            Action change = () => UiThread.Run(() =>
            {
                TheProgram.Call(TheProgram.Form, "assignPreviewToSequenceToolStripMenuItem_Click", null, EventArgs.Empty);
                TheProgram.Call(TheProgram.Form, "previewInformationToolStripMenuItem_Click", null, EventArgs.Empty);
            });

            // First round: chosen is "", so the sequence is left with no preview; the asserts
            // expect no rows, a red "No Preview Selected" label and both messages about the
            // missing preview.
            change();
            UiThread.Run(() => tab.ProcessKey(Keys.E));
            Assert.Empty(Rows(tab));
            Assert.Equal("No Preview Selected", name.Text);
            Assert.Equal(Color.Red, name.ForeColor);
            Assert.Contains("No preview has been assigned to this sequence.", UiThread.Messages);
            Assert.Contains("You must assign a preview first.", UiThread.Messages);

            chosen = "Yard";
            change();
            // Yard gives rows for Arch and Tree, then the group All with its members Arch and
            // Tree, and the info text reports 8 pixels and 16 channels.
            Assert.Equal(new[] { "Arch", "Tree", "All", "Arch", "Tree" }, Rows(tab));
            Assert.Equal("Yard", name.Text);
            Assert.Contains("Pixels: 8, channels: 16", info);
            // Set before closing the changed tab, so any question CloseTab raises is answered No.
            UiThread.Answer = DialogResult.No;
            TheProgram.CloseTab();
        }

        [Fact]
        public void FileReferencesListMarksAMissingFile()
        {
            UiThread.Reset();
            string show = ShowFixture.WriteShow(false);
            string folder = Path.GetDirectoryName(show);
            // Writes a .lpe beside the show with one Picture event on Tree that names pic.png,
            // which is then created as a 2 x 2 bitmap, so it is the only referenced file that
            // exists.
            File.WriteAllText(Path.ChangeExtension(show, ".lpe"), "<PixelEditorSequence preview='Yard'><prop name='Tree'><track><event start='0' end='100'"
                + " startIntensity='100' endIntensity='100' effect='Picture|pic.png|FFFF0000,FFFF0000,1;0||||left|full|100'/></track></prop></PixelEditorSequence>");
            new Bitmap(2, 2).Save(Path.Combine(folder, "pic.png"));
            TheProgram.Open(show);
            Dictionary<string, string> files = null;
            UiThread.OnDialog = f =>
            {
                // Rows are keyed by file name without its folder, with the second column giving
                // whether the file was found.
                files = f.Controls.OfType<ListView>().Single().Items.Cast<ListViewItem>().ToDictionary(i => Path.GetFileName(i.Text), i => i.SubItems[1].Text);
                f.DialogResult = DialogResult.OK;
                return true;
            };
            UiThread.Run(() => TheProgram.Call(TheProgram.Form, "fileReferencesToolStripMenuItem_Click", null, EventArgs.Empty));

            // song.wav and yard.png are listed as MISSING, while pic.png, created above, shows
            // Yes.
            Assert.Equal(new Dictionary<string, string> { { "song.wav", "MISSING" }, { "yard.png", "MISSING" }, { "pic.png", "Yes" } }, files);
            TheProgram.CloseTab();
        }
    }
}
