/*
 * Drives the shared Form1 through UiThread and TheProgram to check four things: the welcome window
 * on a first start, the window reopening where it was left, the Save As suffix preference, and the
 * Help and About messages. Private handlers are reached by name with TheProgram.Call, and each
 * test begins with UiThread.Reset. Each test puts back, in a finally block, the process-wide state
 * it changed: environment variable, settings file name, registered collections and suffix. Form1
 * and these statics outlive a single test.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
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
    /// <summary>Help, About, the welcome window, the Save As preference and the window's place.</summary>
    public class HelpTests
    {
        /// <summary>
        /// Starts a Form1 as Program does and closes it, at place if given, once it is shown;
        /// whether the welcome window came, and where the window was.
        /// </summary>
        static bool Start(Rectangle? place, out Rectangle bounds)
        {
            // shown is set by the Shown handler on the UI thread and polled from the test thread
            // by WaitFor, so OpenForms is searched only once the form has become visible.
            bool shown = false;
            FormWelcome welcome = null;
            Form1 form = UiThread.Run(() => { Form1 f = new Form1(); f.Shown += delegate { shown = true; }; f.Show(); return f; });
            Assert.True(UiThread.WaitFor(() => shown));
            bounds = UiThread.Run(() =>
            {
                // Only a FormWelcome owned by this form counts, so a welcome window belonging to
                // another Form1 cannot make the result true; SingleOrDefault throws if two are
                // owned.
                welcome = Application.OpenForms.OfType<FormWelcome>().SingleOrDefault(w => w.Owner == form);
                if (welcome != null) welcome.Close();
                // Bounds are read before place is applied, so the out value is where the form
                // opened, and place is where the next Start is expected to reopen it.
                Rectangle at = form.Bounds;
                if (place.HasValue) form.Bounds = place.Value;
                form.Close();
                // Removes the handler this instance holds on the static
                // CommClient.ConnectionFailure event; a delegate that CreateDelegate builds for
                // the same method and target compares equal, so -= finds it, and the static event
                // no longer refers to the closed form.
                CommClient.ConnectionFailure -= (EventHandler)typeof(Form1).GetMethod("CommClient_ConnectionFailure", BindingFlags.Instance | BindingFlags.NonPublic).CreateDelegate(typeof(EventHandler), form);
                return at;
            });
            return welcome != null;
        }

        [Fact]
        public void WelcomeComesOnTheFirstStartOnlyAndTheWindowKeepsItsPlace()
        {
            UiThread.Reset();
            _ = TheProgram.Form;
            // A first start has no settings file: a new data folder, and back afterwards.
            string data = Environment.GetEnvironmentVariable(LORPath.BaseFolderVariable), settings = SharedObjects.SharedXmlFileName;
            // The private static collections list is read by reflection so that any
            // ISharedCollection registered during the two starts can be cut off afterwards.
            var collections = (List<ISharedCollection>)typeof(SharedObjects).GetField("collections", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            int registered = collections.Count;
            // A fresh folder means the first Start finds no settings file, and the second Start
            // sees whatever the first left there.
            Environment.SetEnvironmentVariable(LORPath.BaseFolderVariable, ShowFixture.NewFolder());
            try
            {
                Rectangle place = new Rectangle(30, 40, 900, 650), second;
                // First start: the welcome must come, and the form is moved to (30, 40) at 900 x
                // 650 before it closes. Second start: no welcome, and the window must open at
                // exactly that rectangle.
                Assert.True(Start(place, out second));
                Assert.False(Start(null, out second));
                Assert.Equal(place, second);
            }
            finally
            {
                Environment.SetEnvironmentVariable(LORPath.BaseFolderVariable, data);
                // Saved at the start and written back, because the starts may change it.
                SharedObjects.SharedXmlFileName = settings;
                // Removes only the entries added after the count was taken; if none were added,
                // the range is empty and nothing is removed.
                collections.RemoveRange(registered, collections.Count - registered);
            }
        }

        [Fact]
        public void SaveAsSuffixChosenInPreferencesIsKeptAndUsedByFileSaveAs()
        {
            UiThread.Reset();
            Form1 main = TheProgram.Form;
            // before is both the suffix the dialog is expected to show and the value put back in
            // finally.
            string before = PE_Registry.SaveAsSuffix, shown = null, show = ShowFixture.WriteShow(true);
            // Returning false declines every form other than FormPrefSaveAs; for that dialog, the
            // handler records the suffix it shows, types " mine" and closes with OK.
            UiThread.OnDialog = f =>
            {
                FormPrefSaveAs dlg = f as FormPrefSaveAs;
                if (dlg == null) return false;
                shown = dlg.Suffix;
                dlg.Suffix = " mine";
                dlg.DialogResult = DialogResult.OK;
                return true;
            };
            try
            {
                UiThread.Run(() => TheProgram.Call(main, "saveAsToolStripMenuItem_Click", null, EventArgs.Empty));
                Assert.Equal(before, shown);
                Assert.Equal(" mine", PE_Registry.SaveAsSuffix);
                TheProgram.Open(show);
                // The copy is written beside the show as the show's name plus the suffix, so
                // show.lms gives "show mine.lms", with a matching .lpe beside it.
                UiThread.Run(() => TheProgram.Call(main, "saveCopyToolStripMenuItem_Click", null, EventArgs.Empty));
                string copy = Path.Combine(Path.GetDirectoryName(show), "show mine.lms");
                Assert.Contains("A copy of the sequence was saved as:\n\n" + copy, UiThread.Messages);
                Assert.True(File.Exists(copy) && File.Exists(Path.ChangeExtension(copy, ".lpe")));
            }
            finally
            {
                TheProgram.CloseTab();
                PE_Registry.SaveAsSuffix = before;
                // Form1 holds its own private SaveAsSuffix as well as the registry value, so both
                // are reset, otherwise a later Save Copy would still add " mine".
                typeof(Form1).GetField("SaveAsSuffix", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(main, before);
            }
        }

        [Fact]
        public void HelpWithoutAHelpFileSaysSoAndAboutShowsTheExeAndTheLicence()
        {
            UiThread.Reset();
            Form1 main = TheProgram.Form;
            UiThread.Run(() =>
            {
                // View Help, Index and the F1 key each report the missing help file, hence three
                // matching messages; ProcessCmdKey must return true to show F1 was handled.
                TheProgram.Call(main, "viewHelpToolStripMenuItem_Click", null, EventArgs.Empty);
                TheProgram.Call(main, "indexToolStripMenuItem_Click", null, EventArgs.Empty);
                Assert.True((bool)TheProgram.Call(main, "ProcessCmdKey", new Message(), Keys.F1));
                TheProgram.Call(main, "aboutToolStripMenuItem_Click", null, EventArgs.Empty);
            });
            Assert.Equal(3, UiThread.Messages.Count(m => m.StartsWith("Cannot locate the help file.")));
            string n = Environment.NewLine;
            // The About text is the last message; IntPtr.Size * 8 gives 64 in a 64-bit process and
            // 32 in a 32-bit one.
            Assert.StartsWith("ZenriVel Pixel Editor (" + IntPtr.Size * 8 + "-bit)" + n + "Version: 1.0.0" + n + "Copyright © ", UiThread.Messages.Last());
            // After "Registered to: " comes an empty name and then a blank line.
            Assert.Contains(n + "Demo Edition" + n + "Registered to: " + n + n, UiThread.Messages.Last());
            Assert.Contains(n + "OpenGL version: ", UiThread.Messages.Last());
        }
    }
}
