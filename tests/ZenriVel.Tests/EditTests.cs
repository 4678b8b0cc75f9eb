/*
 * Drives sequence editing end to end on the program's form. Each test opens a fixture show in a
 * tab, edits it through the grid's mouse handlers, keys and tool strip handlers, and then checks
 * tracks, messages, the tab title and the saved files. All tests share one form and the UiThread
 * helpers' message list, preset dialog answer and dialog hook. So each test starts with
 * UiThread.Reset and closes its tab, answering the save question, before it ends. Open must come
 * first: it clears tabs left by a failed test and waits until the intensities are up to date. At,
 * Drag and Row then read the tab's private controls by field name to turn rows and centiseconds
 * into grid points, and tracks into text.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;
using ZenriVel.PixelEditor;
using ZenriVel.PixelEditor.Controls;
using ZenriVel.PixelEditor.Core;

namespace ZenriVel.Tests
{
    /// <summary>
    /// Opening, editing and saving a sequence through Form1 and the tab as the user does: the grid's
    /// mouse handlers select (rows Arch, Tree, All; the fixed grid's cells are 100 cs), keys and tool
    /// strip handlers edit.
    /// </summary>
    public class EditTests
    {
        /// <summary>
        /// Reads a private field by its name through TheProgram. A renamed field in the program
        /// therefore breaks these tests at run time, not at compile time.
        /// </summary>
        private static T Get<T>(object o, string field) { return TheProgram.Get<T>(o, field); }

        /// <summary>
        /// Invokes a private method, usually an event handler, by name with the given arguments.
        /// </summary>
        private static void Call(object o, string method, params object[] args) { TheProgram.Call(o, method, args); }

        internal static PE_SequenceTab_Control Open(string show)
        {
            // a failed test may have left its tab open
            while (UiThread.Run(() => Get<TabControl>(TheProgram.Form, "tabControlSeq").TabCount) > 0) Close(DialogResult.No);
            // A fixed 1000×800 form gives every test the same grid size.
            UiThread.Run(() => TheProgram.Form.Size = new System.Drawing.Size(1000, 800));
            PE_SequenceTab_Control tab = TheProgram.Open(show);
            // Later asserts start from UpToDate. An edit turns the state to Calculating, as the
            // first test checks.
            Assert.True(UiThread.WaitFor(() => Get<SequenceClass>(tab, "m_seq").IntensityDataState == IntensityDataStateEnum.UpToDate));
            // the fixture's song is missing: its message is no part of these tests
            UiThread.Messages.Clear();
            return tab;
        }

        /// <summary>The grid point of a row and time, in the grid's own coordinates.</summary>
        internal static Point At(PE_SequenceTab_Control tab, int row, int cs)
        {
            // Rows are as tall as the list's items, so the point lies mid-row: with a 20-pixel
            // item, row 1 gives y = 30. The x lies one pixel right of the pixel where the time
            // falls.
            int h = Get<ListBox>(tab, "ListBoxProps").ItemHeight;
            return new Point(Get<PE_Timeline_Animation_Control>(tab, "timelineControl").Centisecond2Pixel(cs) + 1, row * h + h / 2);
        }

        /// <summary>Presses on one cell and lets go on another, as the mouse does.</summary>
        internal static void Drag(PE_SequenceTab_Control tab, int row0, int cs0, int row1, int cs1)
        {
            // Each event carries the left button and one click at the cell's grid point.
            Func<int, int, MouseEventArgs> at = (row, cs) => new MouseEventArgs(MouseButtons.Left, 1, At(tab, row, cs).X, At(tab, row, cs).Y, 0);
            // The pointer first moves over the start cell and is then pressed, moved and released,
            // in the order a real drag sends. The handlers get a null sender.
            Call(tab, "glControlGrid_MouseMove", null, at(row0, cs0));
            Call(tab, "glControlGrid_MouseDown", null, at(row0, cs0));
            Call(tab, "glControlGrid_MouseMove", null, at(row1, cs1));
            Call(tab, "glControlGrid_MouseUp", null, at(row1, cs1));
        }

        /// <summary>The events of a grid row: start-end:intensities and R(ed) or G(reen).</summary>
        private static string Row(PE_SequenceTab_Control tab, int row)
        {
            // Each list item is the track shown on that grid row. An event prints as
            // start-end:startIntensity/endIntensity, plus R when its effect string is the
            // fixture's Red and G for any other, for example 100-400:100/100G.
            SeqEventCollectionBase track = (SeqEventCollectionBase)Get<ListBox>(tab, "ListBoxProps").Items[row];
            return string.Join(" ", track.Events.Select(e => e.StartCentisecond + "-" + e.EndCentisecond + ":" + e.StartIntensity + "/" + e.EndIntensity + (e.EffectString == ShowFixture.Red ? "R" : "G")));
        }

        /// <summary>
        /// While there are unsaved changes, the tab page's text is the file name with " *"
        /// appended.
        /// </summary>
        private static string TabText(PE_SequenceTab_Control tab) { return UiThread.Run(() => tab.Parent.Text); }

        internal static void Close(DialogResult answer)
        {
            // The answer is set before CloseTab, so the save question that the close raises
            // receives it.
            UiThread.Answer = answer;
            TheProgram.CloseTab();
        }

        [Fact]
        public void KeysEditTheMouseSelectionAndUndoRedoTakeItBack()
        {
            UiThread.Reset();
            PE_SequenceTab_Control tab = Open(ShowFixture.WriteShow(true));
            UiThread.Run(() =>
            {
                // Dragging over rows 1 and 2 from 150 to 350 cs selects the whole 100 cs cells
                // from 100 to 400.
                Drag(tab, 1, 150, 2, 350);
                tab.SetCurrentEffect(null, ShowFixture.Green, 0);
                // N fills the selection with the current Green effect at full intensity. The edit
                // at once marks the intensities for recalculation.
                Assert.True(tab.ProcessKey(Keys.N));
                Assert.Equal(IntensityDataStateEnum.Calculating, Get<SequenceClass>(tab, "m_seq").IntensityDataState);
                Assert.Equal("100-400:100/100G", Row(tab, 1));
                Assert.Equal("100-400:100/100G", Row(tab, 2));
                // After Right and Shift+Right the selection is row 2's 400 to 600. U adds an event
                // there rising from 0 to 100.
                tab.ProcessKey(Keys.Right);
                tab.ProcessKey(Keys.Shift | Keys.Right);
                tab.ProcessKey(Keys.U);
                Assert.Equal("100-400:100/100G 400-600:0/100G", Row(tab, 2));
                Assert.True(Get<ToolStripButton>(tab, "toolStripButtonUndo").Enabled);
                Assert.False(Get<ToolStripButton>(tab, "toolStripButtonRedo").Enabled);
                // Two undos take back U and then N, leaving row 2 empty and nothing more to undo.
                // The redo then restores N's event alone, and Red on row 0 is never touched.
                tab.ProcessKey(Keys.Control | Keys.Z);
                tab.ProcessKey(Keys.Control | Keys.Z);
                Assert.Equal("", Row(tab, 2));
                Assert.False(Get<ToolStripButton>(tab, "toolStripButtonUndo").Enabled);
                Call(tab, "toolStripButtonRedo_Click", null, EventArgs.Empty);
                Assert.Equal("100-400:100/100G", Row(tab, 2));
                Assert.Equal("0-300:100/100R", Row(tab, 0));
            });
            // The title keeps its unsaved mark, and the recalculation must finish before the tab
            // closes.
            Assert.Equal("show.lms *", TabText(tab));
            Assert.True(UiThread.WaitFor(() => Get<SequenceClass>(tab, "m_seq").IntensityDataState == IntensityDataStateEnum.UpToDate));
            Close(DialogResult.No);
        }

        [Fact]
        public void NoSelectionOrNoEffectGivesTheCodesOwnMessages()
        {
            UiThread.Reset();
            PE_SequenceTab_Control tab = Open(ShowFixture.WriteShow(true));
            UiThread.Run(() =>
            {
                // N with nothing selected gives the first message. Once one cell on row 1 is
                // selected, N and M each give the second message, since no effect has been chosen
                // yet.
                tab.ProcessKey(Keys.N);
                Drag(tab, 1, 150, 1, 150);
                tab.ProcessKey(Keys.N);
                tab.ProcessKey(Keys.M);
                // Delete on that empty cell adds no message.
                tab.ProcessKey(Keys.Delete);
                tab.SetCurrentEffect(null, ShowFixture.Green, 0);
                // With Green chosen, M finds no event wholly inside the selection and gives the
                // last message.
                tab.ProcessKey(Keys.M);
            });
            Assert.Equal(new[] { "Select one or more cells on the grid first.", "You must choose an effect first by clicking on the Effect button.",
                "You must choose an effect first by clicking on the Effect button.",
                "No effects were changed.\nEffects to be changed must be completely contained within the selection box." }, UiThread.Messages);
            Close(DialogResult.No);
        }

        [Fact]
        public void PasteByTimeCopiesTheSpanFromTheSelectionStart()
        {
            UiThread.Reset();
            PE_SequenceTab_Control tab = Open(ShowFixture.WriteShow(true));
            UiThread.Run(() =>
            {
                // Checking the item and then calling its handler is what a click does. The handler
                // clears Paste by Cell, as the last assert shows.
                Get<ToolStripMenuItem>(tab, "toolStripMenuItemPasteByTime").Checked = true;
                Call(tab, "toolStripMenuItemPasteByTime_Click", null, EventArgs.Empty);
                // Row 0's selection covers the cells 0 to 200, and so the first 200 cs of the
                // fixture's Red event 0-300.
                Drag(tab, 0, 50, 0, 150);
                Call(tab, "copyToolStripButton_Click", null, EventArgs.Empty);
                Drag(tab, 1, 550, 1, 550);
                // Pasting at row 1's cell 500-600 keeps the copied span's length from the
                // selection start: 500 + 200 gives 500-700.
                Call(tab, "toolStripSplitButtonPaste_ButtonClick", null, EventArgs.Empty);
                Assert.Equal("500-700:100/100R", Row(tab, 1));
                Assert.False(Get<ToolStripMenuItem>(tab, "toolStripMenuItemPasteByCell").Checked);
            });
            Close(DialogResult.No);
        }

        [Fact]
        public void ChoosingAPropViewReordersAndHidesRowsAndTheDefaultViewStays()
        {
            UiThread.Reset();
            string show = ShowFixture.WriteShow(true);
            string lpe = Path.ChangeExtension(show, ".lpe");
            // Adds a view named Front to the show's .lpe file. It ranks Tree before Arch and
            // leaves All out.
            File.WriteAllText(lpe, File.ReadAllText(lpe).Replace("</PixelEditorSequence>", "<view name='Front'><prop id='Tree' rank='1'/><prop id='Arch' rank='2'/></view></PixelEditorSequence>"));
            PE_SequenceTab_Control tab = Open(show);
            UiThread.Run(() =>
            {
                // Updating or deleting the default view only gives the two messages asserted at
                // the end.
                tab.UpdatePropView();
                tab.DeletePropView();
                ToolStripComboBox views = Get<ToolStripComboBox>(tab, "toolStripComboBoxPropView");
                // the pointer over the list chooses its row: one past the rows of the view
                Get<ListBox>(tab, "ListBoxProps").SelectedIndex = 2;
                // Choosing Front lists its props in rank order and hides All. Deleting Front
                // afterwards leaves just the default entry.
                views.SelectedItem = "Front";
                Assert.Equal(new[] { "Tree", "Arch" }, Get<ListBox>(tab, "ListBoxProps").Items.Cast<object>().Select(o => o.ToString()));
                tab.DeletePropView();
                Assert.Equal(new[] { "<manually select>" }, views.Items.Cast<object>());
            });
            Assert.Equal(new[] { "Cannot update the default prop view", "Cannot delete the default prop view" }, UiThread.Messages);
            Close(DialogResult.No);
        }

        [Fact]
        public void SavedEditAndCopyComeBackOnReopen()
        {
            UiThread.Reset();
            string show = ShowFixture.WriteShow(true);
            PE_SequenceTab_Control tab = Open(show);
            UiThread.Run(() =>
            {
                tab.SetCurrentEffect(null, ShowFixture.Green, 0);
                // With On checked, a drag paints the current effect: dragging from 150 to 250
                // fills row 1's cells from 100 to 300.
                Get<ToolStripRadioButton>(tab, "toolStripRadioButtonOn").Checked = true;
                Drag(tab, 1, 150, 1, 250);
                // a right click opens the grid's menu and leaves the selection's cells alone
                Get<ToolStripRadioButton>(tab, "toolStripRadioButtonOff").Checked = true;
                var right = new MouseEventArgs(MouseButtons.Right, 1, At(tab, 1, 150).X, At(tab, 1, 150).Y, 0);
                Call(tab, "glControlGrid_MouseDown", null, right);
                Call(tab, "glControlGrid_MouseUp", null, right);
                // Ctrl+S saves and clears the title's mark. Save Copy then writes show_copy.lms
                // beside the show and reports its path.
                Assert.True(tab.ProcessKey(Keys.Control | Keys.S));
                Call(TheProgram.Form, "saveCopyToolStripMenuItem_Click", null, EventArgs.Empty);
            });
            Assert.Equal("show.lms", TabText(tab));
            string copy = Path.Combine(Path.GetDirectoryName(show), "show_copy.lms");
            Assert.Equal("A copy of the sequence was saved as:\n\n" + copy, UiThread.Messages.Single());
            // With nothing unsaved, the close asks nothing. Both files reopen with Green at
            // 100-300 on row 1.
            TheProgram.CloseTab();
            foreach (string file in new[] { show, copy })
            {
                tab = Open(file);
                Assert.Equal("100-300:100/100G", UiThread.Run(() => Row(tab, 1)));
                TheProgram.CloseTab();
            }
        }

        [Fact]
        public void AnEditRecalculatedFromTheUiSchedulerRunsOffTheUiThread()
        {
            UiThread.Reset();
            PE_SequenceTab_Control tab = Open(ShowFixture.WriteShow(true));
            UiThread.Run(() =>
            {
                SequenceClass seq = Get<SequenceClass>(tab, "m_seq");
                ((SeqEventCollectionPE)Get<ListBox>(tab, "ListBoxProps").Items[1]).Add(100, 200, 100, 100, ShowFixture.Green);
                // as the calculation's continuation calls it, on the UI's scheduler, while the UI thread is busy
                new Task(() => Call(tab, "BackgroundCalcIntensities")).RunSynchronously(TaskScheduler.FromCurrentSynchronizationContext());
                // The UI thread stays blocked inside this lambda while SpinUntil waits up to 5 s.
                // The list can therefore empty only if the recalculation runs on another thread.
                Assert.True(SpinWait.SpinUntil(() => seq.TracksNeedingRecalc(false).Count == 0, 5000));
            });
            Close(DialogResult.No);
        }

        [Fact]
        public void AnUnobservedTaskFaultAfterATabClosedLeavesTheProgramRunning()
        {
            UiThread.Reset();
            Open(ShowFixture.WriteShow(true));
            // The tab is closed before the fault, answering No to any save question.
            Close(DialogResult.No);
            Fault();
            // Collecting and then waiting for finalizers makes the faulted task's finalizer run,
            // which is when an unobserved exception surfaces. Afterwards the program must still
            // show no tab and no message.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Assert.Equal(0, UiThread.Run(() => Get<TabControl>(TheProgram.Form, "tabControlSeq").TabCount));
            Assert.Empty(UiThread.Messages);
        }

        /// <summary>A faulted task that nothing observes, left to the finalizer.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Fault()
        {
            // The task is made in its own non-inlined method, so no local in the test's frame
            // still refers to it when GC.Collect runs.
            Task t = Task.Run(() => { throw new InvalidOperationException("unobserved"); });
            // Waiting here means the task has already faulted, unobserved, before the collection.
            SpinWait.SpinUntil(() => t.IsCompleted);
        }

        /// <summary>Mono throws from TabPages.Remove when the focus is in the tab: Close must move it out first.</summary>
        [Theory]
        [InlineData(DialogResult.Yes)]
        [InlineData(DialogResult.No)]
        [InlineData(DialogResult.Cancel)]
        public void CloseAsksToSaveAndYesSavesNoDropsCancelStays(DialogResult answer)
        {
            UiThread.Reset();
            string show = ShowFixture.WriteShow(true);
            PE_SequenceTab_Control tab = Open(show);
            UiThread.Run(() =>
            {
                // Deleting cell 0-100 on row 0 cuts the Red event 0-300 so that it starts at 100.
                // Only a saved file therefore contains start="100".
                Drag(tab, 0, 50, 0, 50);
                tab.ProcessKey(Keys.Delete);
                // Focus is put into the grid, inside the tab, before the close.
                Get<Control>(tab, "glControlGrid").Select();
            });
            Close(answer);
            Assert.Equal("Save changes to \"show.lms\" before closing?", UiThread.Messages.Single());
            // Only Cancel keeps the tab. The tab is then closed with No after the asserts.
            Assert.Equal(answer == DialogResult.Cancel, UiThread.Run(() => Get<TabControl>(TheProgram.Form, "tabControlSeq").TabCount) == 1);
            Assert.Equal(answer == DialogResult.Yes, File.ReadAllText(Path.ChangeExtension(show, ".lpe")).Contains("start=\"100\""));
            if (answer == DialogResult.Cancel) Close(DialogResult.No);
        }

        [Fact]
        public void OpeningRefusesASecondSameNameAsksForAPreviewAndOffersTheBackup()
        {
            UiThread.Reset();
            string show = ShowFixture.WriteShow(true);
            // The fixture writes a second show with the same file name as the first.
            string other = ShowFixture.WriteShow(false);
            Open(show);
            // From here on, the hook cancels every dialog the program shows.
            UiThread.OnDialog = f => { f.DialogResult = DialogResult.Cancel; return true; };
            // Opening the second show beside the open tab is refused with a message, and the tab
            // count stays 1.
            Assert.Equal(1, UiThread.Run(() => { Call(TheProgram.Form, "openFile", other); return Get<TabControl>(TheProgram.Form, "tabControlSeq").TabCount; }));
            Assert.StartsWith("There is already a tab open with this file name.\nYou cannot have", UiThread.Messages.Single());
            TheProgram.CloseTab();
            // With the first tab closed, opening the second show raises a dialog that the hook
            // cancels. Open therefore gives null and no .lpe is written.
            Assert.Null(TheProgram.Open(other));
            Assert.False(File.Exists(Path.ChangeExtension(other, ".lpe")));
            UiThread.OnDialog = null;

            // A copy of the good .lpe becomes the .lpe.bak backup, and then the .lpe itself is
            // made unreadable.
            File.Copy(Path.ChangeExtension(show, ".lpe"), Path.ChangeExtension(show, ".lpe.bak"));
            File.WriteAllText(Path.ChangeExtension(show, ".lpe"), "<PixelEditorSequence");
            // Yes accepts the offer of the backup. Row 0's Red event comes back, and a message
            // names the file that could not be read.
            UiThread.Answer = DialogResult.Yes;
            PE_SequenceTab_Control tab = TheProgram.Open(show);
            Assert.Equal("0-300:100/100R", UiThread.Run(() => Row(tab, 0)));
            Assert.Contains(UiThread.Messages, m => m.StartsWith("Unable to read: "));
            Close(DialogResult.No);
        }
    }
}
