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
        /// <summary>
        /// Plays Arch's first cell (Red) so the left view shows Arch's thumbnails, paints it, and
        /// presses the left button on the thumbnail whose effect starts with the name; its effect.
        /// </summary>
        private static string ClickThumbnail(PE_SequenceTab_Control tab, string name)
        {
            Get<ToolStripRadioButton>(tab, "toolStripRadioButtonSelect").Checked = true;
            EditTests.Drag(tab, 0, 50, 0, 50);
            GLControl left = Get<GLControl>(TheProgram.Form, "glControl1");
            using (Graphics g = left.CreateGraphics())
                Call(TheProgram.Form, "glControl1_Paint", left, new PaintEventArgs(g, left.ClientRectangle));
            object item = Get<IList>(tab, "visualEffectsMenu").Cast<object>().First(i => ((string)i.GetType().GetProperty("Effect").GetValue(i)).StartsWith(name + "|"));
            Rectangle r = Get<Rectangle>(item, "location");
            // Under Mono DoDragDrop loops until a mouse button comes up: a button-up posted first
            // ends the drag as letting go over the thumbnail does.
            Assembly forms = typeof(Control).Assembly;
            Type msg = forms.GetType("System.Windows.Forms.Msg");
            forms.GetType("System.Windows.Forms.XplatUI").GetMethod("PostMessage", BindingFlags.Static | BindingFlags.NonPublic, null,
                new[] { typeof(IntPtr), msg, typeof(IntPtr), typeof(IntPtr) }, null).Invoke(null, new object[] { left.Handle, Enum.ToObject(msg, 0x202), IntPtr.Zero, IntPtr.Zero });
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
                    if (!(f is FormEffectGenerator)) return false;
                    Get<ComboBox[]>(f, "comboBoxEffect")[0].SelectedItem = "ColorWash";
                    ListView palette = Get<ListView[]>(f, "listViewPalette")[0];
                    for (int i = 0; i < palette.Items.Count; i++) palette.Items[i].Checked = i == 1;
                    f.DialogResult = DialogResult.OK;
                    return true;
                };
                UiThread.Run(() =>
                {
                    EditTests.Drag(tab, 0, 450, 0, 550);
                    Assert.True(tab.ProcessKey(Keys.Shift | Keys.N));
                    Assert.Equal("ColorWash on Arch", Get<ToolStripLabel>(tab, "toolStripLabelEffectDescription").Text);
                });
                SequenceClass seq = Get<SequenceClass>(tab, "m_seq");
                Assert.True(UiThread.WaitFor(() => seq.IntensityDataState == IntensityDataStateEnum.UpToDate));
                PropClass arch = (PropClass)seq.SeqPropList[0].PropOrGroup;
                // the cells 400 to 600 cs are ticks 80 to 119
                Assert.All(seq.GetPixelColors(arch, 100), c => Assert.Equal(Color.FromArgb(0, 255, 0).ToArgb(), c.ToArgb()));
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
                    Point p = grid.PointToScreen(EditTests.At(tab, 1, 550));
                    DragEventArgs drop = new DragEventArgs(new DataObject(bars), 0, p.X, p.Y, DragDropEffects.Copy, DragDropEffects.None);
                    Call(tab, "glControlGrid_DragEnter", grid, drop);
                    Assert.Equal(DragDropEffects.Copy, drop.Effect);
                    Call(tab, "glControlGrid_DragDrop", grid, drop);
                    SeqEventCollectionBase tree = (SeqEventCollectionBase)Get<ListBox>(tab, "ListBoxProps").Items[1];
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
