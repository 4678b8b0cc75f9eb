/*
 * Covers the effect generator dialog, the left view's effect thumbnails and dropping an effect on
 * the grid, all reached through the program's private handlers on the UI thread. Get and Call come
 * from the static import of TheProgram. The helpers first select one cell of Arch so the left view
 * holds thumbnails for it. They then paint the left view through its Paint handler to build the
 * thumbnail list, and press on a thumbnail after posting a button-up so the drag it starts ends at
 * once. Generator tests answer the dialog through UiThread.OnDialog, which sees every form shown.
 * Each tab test closes its tab in a finally block, so a failed assert leaves no tab behind.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using OpenTK;
using Xunit;
using ZenriVel.PixelEditor;
using ZenriVel.PixelEditor.Controls;
using ZenriVel.PixelEditor.Core;
using static ZenriVel.Tests.TheProgram;

namespace ZenriVel.Tests
{
    /// <summary>
    /// The effect generator, the left view's effect thumbnails and a drop on the grid, from the
    /// program's own handlers (rows Arch, Tree, All; the fixed grid's cells are 100 cs).
    /// </summary>
    public class EffectGeneratorTests
    {
        /// <summary>Plays Arch's first cell (Red) so the left view shows Arch's thumbnails, and paints it; its thumbnails.</summary>
        private static IList PaintThumbnails(PE_SequenceTab_Control tab)
        {
            // With Select checked, the single-cell drag only selects and plays Arch's cell 0-100.
            Get<ToolStripRadioButton>(tab, "toolStripRadioButtonSelect").Checked = true;
            EditTests.Drag(tab, 0, 50, 0, 50);
            GLControl left = Get<GLControl>(TheProgram.Form, "glControl1");
            using (Graphics g = left.CreateGraphics())
                Call(TheProgram.Form, "glControl1_Paint", left, new PaintEventArgs(g, left.ClientRectangle));
            return Get<IList>(tab, "visualEffectsMenu");
        }

        /// <summary>
        /// Paints Arch's thumbnails and presses the left button on the one whose effect starts with
        /// the name; its effect.
        /// </summary>
        private static string ClickThumbnail(PE_SequenceTab_Control tab, string name)
        {
            GLControl left = Get<GLControl>(TheProgram.Form, "glControl1");
            // Matching the name plus the | after it keeps "Bars" from picking an effect whose name
            // only starts with Bars.
            object item = PaintThumbnails(tab).Cast<object>().First(i => ((string)i.GetType().GetProperty("Effect").GetValue(i)).StartsWith(name + "|"));
            Rectangle r = Get<Rectangle>(item, "location");
            // Under Mono DoDragDrop loops until a mouse button comes up: a button-up posted first
            // ends the drag as letting go over the thumbnail does.
            Assembly forms = typeof(Control).Assembly;
            Type msg = forms.GetType("System.Windows.Forms.Msg");
            // XplatUI and its PostMessage are not public in System.Windows.Forms, so they are
            // found by reflection with their exact parameter types.
            forms.GetType("System.Windows.Forms.XplatUI").GetMethod("PostMessage", BindingFlags.Static | BindingFlags.NonPublic, null,
                new[] { typeof(IntPtr), msg, typeof(IntPtr), typeof(IntPtr) }, null).Invoke(null, new object[] { left.Handle, Enum.ToObject(msg, 0x202), IntPtr.Zero, IntPtr.Zero });
            // The press lands at the thumbnail's centre.
            Call(TheProgram.Form, "glControl1_MouseDown", left, new MouseEventArgs(MouseButtons.Left, 1, r.X + r.Width / 2, r.Y + r.Height / 2, 0));
            return (string)item.GetType().GetProperty("Effect").GetValue(item);
        }

        [Fact]
        public void GeneratorsEffectOnASelectionIsRenderedInTheIntensities()
        {
            UiThread.Reset();
            PE_SequenceTab_Control tab = EditTests.Open(ShowFixture.WriteShow(true));
            try
            {
                // ColorWash with only the second colour (green) of its palette
                UiThread.OnDialog = f =>
                {
                    // Returning false leaves any other form to the default handling.
                    if (!(f is FormEffectGenerator)) return false;
                    Get<ComboBox[]>(f, "comboBoxEffect")[0].SelectedItem = "ColorWash";
                    ListView palette = Get<ListView[]>(f, "listViewPalette")[0];
                    // Only palette item 1 stays checked.
                    for (int i = 0; i < palette.Items.Count; i++) palette.Items[i].Checked = i == 1;
                    f.DialogResult = DialogResult.OK;
                    return true;
                };
                UiThread.Run(() =>
                {
                    // Dragging on row 0 from 450 to 550 selects the cells 400 to 600, and Shift+N
                    // opens the generator there.
                    EditTests.Drag(tab, 0, 450, 0, 550);
                    Assert.True(tab.ProcessKey(Keys.Shift | Keys.N));
                    Assert.Equal("ColorWash on Arch", Get<ToolStripLabel>(tab, "toolStripLabelEffectDescription").Text);
                });
                SequenceClass seq = Get<SequenceClass>(tab, "m_seq");
                Assert.True(UiThread.WaitFor(() => seq.IntensityDataState == IntensityDataStateEnum.UpToDate));
                PropClass arch = (PropClass)seq.SeqPropList[0].PropOrGroup;
                // the cells 400 to 600 cs are ticks 80 to 119
                Assert.All(seq.GetPixelColors(arch, 100), c => Assert.Equal(Color.FromArgb(0, 255, 0).ToArgb(), c.ToArgb()));
                // Tick 70 is 350 cs, which falls before the selection, so Arch stays black there.
                // Tick 100 is 500 cs, which lies inside it.
                Assert.All(seq.GetPixelColors(arch, 70), c => Assert.Equal(Color.Black.ToArgb(), c.ToArgb()));
            }
            finally
            {
                EditTests.Close(DialogResult.No);
            }
        }

        [Fact]
        public void ClickOnAThumbnailPlaysItsEffectInTheRightView()
        {
            UiThread.Reset();
            PE_SequenceTab_Control tab = EditTests.Open(ShowFixture.WriteShow(true));
            try
            {
                UiThread.Run(() =>
                {
                    string bars = ClickThumbnail(tab, "Bars");
                    // The click puts the thumbnail's effect into PlayItem unchanged and names it
                    // in the description.
                    Assert.Equal(bars, ((rgbEffectsMixClass)tab.PlayItem).Parms2String());
                    Assert.Equal("Bars on Arch", Get<ToolStripLabel>(tab, "toolStripLabelEffectDescription").Text);
                });
            }
            finally
            {
                EditTests.Close(DialogResult.No);
            }
        }

        [Fact]
        public void DoubleClickOnACellEndsTheSelectionDragBeforeTheGeneratorOpens()
        {
            UiThread.Reset();
            PE_SequenceTab_Control tab = EditTests.Open(ShowFixture.WriteShow(true));
            try
            {
                // The flag starts true, so the assert fails if the generator never opens.
                bool dragging = true;
                UiThread.OnDialog = f =>
                {
                    if (!(f is FormEffectGenerator)) return false;
                    // Records whether the drag timer is still running at the moment the dialog
                    // shows.
                    dragging = Get<Timer>(tab, "timerDrag").Enabled;
                    Get<ComboBox[]>(f, "comboBoxEffect")[0].SelectedItem = "Bars";
                    f.DialogResult = DialogResult.OK;
                    return true;
                };
                UiThread.Run(() =>
                {
                    Get<ToolStripRadioButton>(tab, "toolStripRadioButtonSelect").Checked = true;
                    // the second press of a double click; its mouse up comes only after the dialog
                    EditTests.Drag(tab, 1, 150, 1, 150);
                    Point p = EditTests.At(tab, 1, 150);
                    // The second press carries a click count of 2 and is followed by the
                    // DoubleClick handler, with no mouse up before it.
                    Call(tab, "glControlGrid_MouseDown", null, new MouseEventArgs(MouseButtons.Left, 2, p.X, p.Y, 0));
                    Call(tab, "glControlGrid_DoubleClick", null, EventArgs.Empty);
                });
                Assert.False(dragging);
                Assert.Empty(UiThread.Messages);
                // Bars fills the cell the double click chose (the fixed grid's 100-200)
                SeqEventCollectionBase tree = UiThread.Run(() => (SeqEventCollectionBase)Get<ListBox>(tab, "ListBoxProps").Items[1]);
                Assert.Equal(new[] { "100-200" }, tree.Events.Select(e => e.StartCentisecond + "-" + e.EndCentisecond));
            }
            finally
            {
                EditTests.Close(DialogResult.No);
            }
        }

        [Fact]
        public void ThumbnailsFillEveryCellThatFitsInTheLeftViewAndNoneOutside()
        {
            UiThread.Reset();
            PE_SequenceTab_Control tab = EditTests.Open(ShowFixture.WriteShow(true));
            try
            {
                UiThread.Run(() =>
                {
                    Rectangle[] cells = PaintThumbnails(tab).Cast<object>().Select(i => Get<Rectangle>(i, "location")).ToArray();
                    Rectangle view = Get<GLControl>(TheProgram.Form, "glControl1").ClientRectangle;
                    // the library has more effects than the view has cells
                    Assert.Equal((view.Width / cells[0].Width) * (view.Height / cells[0].Height), cells.Length);
                    Assert.All(cells, r => Assert.True(view.Contains(r), r + " lies outside " + view));
                });
            }
            finally
            {
                EditTests.Close(DialogResult.No);
            }
        }

        [Fact]
        public void ManualBrightnessLevelGoesIntoTheEffectStringAndTheRenderedFrame()
        {
            // Makes the preview Yard that LoadPreviews names. This test needs no tab.
            ShowFixture.AddPreview();
            UiThread.Run(() =>
            {
                using (FormEffectGenerator f = new FormEffectGenerator())
                {
                    f.LoadPreviews(new[] { "Yard" });
                    f.LoadEffect(ShowFixture.Red, 20);
                    NumericUpDown level = Get<NumericUpDown>(f, "numericUpDownLevel");
                    // The level stays disabled while the effect's brightness is not manual.
                    Assert.False(level.Enabled);
                    Get<ComboBox>(f, "comboBoxBrightness").SelectedItem = "manual";
                    level.Value = 40;
                    Assert.EndsWith("|manual|40", f.GetEffectString());
                    f.DoTick(0);
                    // Manual level 40 scales Red's 255 to 255 × 40 / 100 = 102.
                    Assert.Equal(102, Get<rgbEffectsMixClass>(f, "mix").GetFrame(MixChannel.right).GetColor(0, 0).R);

                    // Loading a string whose brightness part is manual|70 enables the level and
                    // sets it to 70.
                    f.LoadEffect(ShowFixture.Red.Replace("|full|100", "|manual|70"), 20);
                    Assert.True(level.Enabled);
                    Assert.Equal(70, level.Value);
                }
            });
        }

        [Fact]
        public void DropOfADraggedThumbnailOnACellAddsItsEffectThere()
        {
            UiThread.Reset();
            PE_SequenceTab_Control tab = EditTests.Open(ShowFixture.WriteShow(true));
            try
            {
                UiThread.Run(() =>
                {
                    string bars = ClickThumbnail(tab, "Bars");
                    Control grid = Get<Control>(tab, "glControlGrid");
                    // DragEventArgs takes screen coordinates, so the grid point of row 1 at 550 is
                    // converted.
                    Point p = grid.PointToScreen(EditTests.At(tab, 1, 550));
                    // The data holds the dragged effect string, and Copy is the only effect
                    // allowed.
                    DragEventArgs drop = new DragEventArgs(new DataObject(bars), 0, p.X, p.Y, DragDropEffects.Copy, DragDropEffects.None);
                    Call(tab, "glControlGrid_DragEnter", grid, drop);
                    // DragEnter accepts the string with Copy.
                    Assert.Equal(DragDropEffects.Copy, drop.Effect);
                    Call(tab, "glControlGrid_DragDrop", grid, drop);
                    SeqEventCollectionBase tree = (SeqEventCollectionBase)Get<ListBox>(tab, "ListBoxProps").Items[1];
                    // The drop fills Tree's cell 500-600 at full intensity with the dragged string
                    // unchanged.
                    Assert.Equal(new[] { "500-600:100/100 " + bars }, tree.Events.Select(e => e.StartCentisecond + "-" + e.EndCentisecond + ":" + e.StartIntensity + "/" + e.EndIntensity + " " + e.EffectString));
                });
            }
            finally
            {
                EditTests.Close(DialogResult.No);
            }
        }
    }
}
