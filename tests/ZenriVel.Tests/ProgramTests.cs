/*
 * Drives the real main window the way a user would, by calling its private menu and open handlers
 * through reflection on the UI thread. TheProgram builds the window once, after writing a shared
 * settings file that holds the fixture's preview, and every later call reuses that window. The
 * test opens a show file, checks the props list of the new tab, then closes the tab and expects no
 * prompt to save changes.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZenriVel.DotNetShared;
using ZenriVel.PixelEditor;
using ZenriVel.PixelEditor.Core;

namespace ZenriVel.Tests
{
    /// <summary>
    /// The program's own main window, started once on the UI thread with the settings file holding
    /// the fixture's preview, and reached the way its menus reach it.
    /// </summary>
    internal static class TheProgram
    {
        /// <summary>
        /// Created on first read of Form and kept for every later test, so tabs opened by one test
        /// stay open until it closes them.
        /// </summary>
        private static Form1 form;

        public static Form1 Form
        {
            get
            {
                if (form == null)
                {
                    // The settings file has to exist, holding the preview, before Form1 is
                    // constructed, so these steps run before the window is created.
                    SharedObjects.SharedXmlFileName = Path.Combine(LORPath.GetDirectory(LORPath.enumPEPathID.DataFiles), "SelroVoData.xml");
                    Directory.CreateDirectory(Path.GetDirectoryName(SharedObjects.SharedXmlFileName));
                    ShowFixture.AddPreview();
                    SharedObjects.AddCollection(SharedObjects.previews);
                    SharedObjects.Save();
                    form = UiThread.Run(() => { Form1 f = new Form1(); f.Show(); return f; });
                }
                return form;
            }
        }

        /// <summary>Opens a show file through Form1's own open path; the tab it made, or null.</summary>
        public static PE_SequenceTab_Control Open(string show)
        {
            Form1 f = Form;
            return UiThread.Run(() =>
            {
                Call(f, "openFile", show);
                TabControl tabs = Get<TabControl>(f, "tabControlSeq");
                // Returns the first child control of the selected tab, which Open treats as that
                // tab's sequence control; returns null when openFile left no tab selected.
                return tabs.SelectedTab == null ? null : (PE_SequenceTab_Control)tabs.SelectedTab.Controls[0];
            });
        }

        /// <summary>File > Close on the current tab.</summary>
        public static void CloseTab()
        {
            UiThread.Run(() => Call(Form, "closeToolStripMenuItem_Click", null, EventArgs.Empty));
        }

        public static object Call(object target, string method, params object[] args)
        {
            // GetMethod returns null for an unknown name, so a misspelt handler fails with a
            // NullReferenceException rather than a clear message.
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
        }

        public static T Get<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
        }
    }

    public class ProgramTests
    {
        [Fact]
        public void ProgramOpensAShowFileIntoATabListingItsProps()
        {
            UiThread.Reset();
            PE_SequenceTab_Control tab = TheProgram.Open(ShowFixture.WriteShow(true));
            Assert.NotNull(tab);
            UiThread.Run(() =>
            {
                ListBox rows = TheProgram.Get<ListBox>(tab, "ListBoxProps");
                Assert.Equal(new[] { "Arch", "Tree", "All", "Arch", "Tree" }, rows.Items.Cast<object>().Select(o => o.ToString()));
                Assert.False(tab.UnsavedChanges);
            });
            TheProgram.CloseTab();
            Assert.Equal(0, UiThread.Run(() => TheProgram.Get<TabControl>(TheProgram.Form, "tabControlSeq").TabCount));
            // A clean tab must close without a prompt starting with "Save changes", so no message
            // of that kind may have been recorded.
            Assert.DoesNotContain(UiThread.Messages, m => m.StartsWith("Save changes"));
        }
    }
}
