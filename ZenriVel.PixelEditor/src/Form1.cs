/*
 * Runs the editor's main window: loading prepares data folders, effect plugins, dimming curves and
 * the shared settings file, then checks the OpenGL version, starts a tick timer and may open a
 * sequence named on the command line. Each open sequence sits in its own tab as a
 * PE_SequenceTab_Control, and CurrentSeqTabCtl points at the selected one. Timer ticks, the two GL
 * views' paint handlers, keys, the mouse wheel and nearly every menu command go through that
 * pointer. The timer handler reads it on another thread, so the pointer is cleared before a tab is
 * removed. While the effect generator dialog is visible, it takes the ticks and the views skip tab
 * drawing. Closing asks each tab about unsaved changes before anything is saved or stopped.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Timers;
using System.IO;
using System.Threading;
using System.Drawing;
using System.Reflection;
using System.Linq;
using System.Management;
using System.Text;

using ZenriVel.PixelEditor.Core;
using ZenriVel.DotNetShared;

using OpenTK;
using OpenTK.Graphics.OpenGL;

using BelreRa;

namespace ZenriVel.PixelEditor
{
   /// <summary>
   /// ComVisible(true) exposes this form class to COM callers.
   /// </summary>
   [System.Runtime.InteropServices.ComVisible(true)]
   public class Form1 : FormBase
   {
      #region Private Fields
      /// <summary>
      /// Created only in Form1_Load, and only once the OpenGL version check passes, so it may be
      /// null in the close and dispose code. Its Elapsed handler does not run on the UI thread.
      /// </summary>
      private System.Timers.MultimediaTimer dispatchTimer;
      /// <summary>
      /// Created in Form1_Load and registered with SharedObjects, so its data loads and saves with
      /// the shared settings file. Its Visible state decides who gets timer ticks and whether the
      /// GL views draw the current tab.
      /// </summary>
      private FormEffectGenerator effectDialog;
      /// <summary>
      /// Every LOR field is filled once from BelreRa.Activation in Form1_Load and used for the
      /// title bar, the About text and menu enabling.
      /// </summary>
      private BelreRa.enumFeatureLevel LORFeatureLevel;
      private string LORFeatureLevelName;
      private string LORLicenseHolder;
      private string LORAppVersion;
      /// <summary>
      /// Gates the Save Intensity Data item in EnableMenuItems. It is still false when the
      /// constructor calls that method, because Form1_Load has not run yet.
      /// </summary>
      private bool LORSupportIntensityFiles;

      /// <summary>
      /// Full path to the help file in the startup folder. Every help command checks it with
      /// CheckHelpFileExistence first.
      /// </summary>
      private string helpFileName;
      /// <summary>
      /// Read from PE_Registry at load and changed through Preferences &gt; Save As. Save As passes
      /// it to SaveFileCopy.
      /// </summary>
      private string SaveAsSuffix;



      /// <summary>
      /// One flag per GL control: index 0 is glControl1 and index 1 is glControl2. gl_Load sets
      /// them, and each paint handler does nothing until its flag is true.
      /// </summary>
      private bool[] GL_loaded = new bool[2];
      /// <summary>
      /// Reentry guard for the timer handler: 0 means free and 1 means a tick is being handled. It
      /// is only read or written through Interlocked.
      /// </summary>
      private int m_usingTimer = 0;
      /// <summary>
      /// Counts ticks that arrived since the last handled tick. The timer handler reads and resets
      /// it atomically.
      /// </summary>
      private int m_TickIncrement = 0;
      /// <summary>
      /// Registered with SharedObjects in Form1_Load, so the recent-file list is read and written
      /// with the shared settings file. UpdateMRUMenu copies it into the eight Recent Files slots.
      /// </summary>
      private ZenriVel.PixelEditor.Core.MRUFileCollection mruFiles = new ZenriVel.PixelEditor.Core.MRUFileCollection();
      /// <summary>
      /// Control of the selected tab, or null when none is usable. openFile and
      /// tabControlSeq_SelectedIndexChanged set it, and it is cleared before a tab is removed,
      /// because the timer thread reads it.
      /// </summary>
      private PE_SequenceTab_Control CurrentSeqTabCtl;
      /// <summary>
      /// Starts true and is replaced by ReadSharedXML's result during load. Form1_Shown sets it
      /// back to true after deciding on the welcome window.
      /// </summary>
      private bool settingsExists = true;
      /// <summary>
      /// The separate preview window, built with the form. The playback menu shows and hides it,
      /// and FormClosing closes it.
      /// </summary>
      private FormPreviewPlay playbackForm = new FormPreviewPlay();

      /// <summary>
      /// Taken from the registry when the form is constructed. Changes go through the
      /// PlaybackLocation property, which also writes them back.
      /// </summary>
      private PlaybackLocationEnum m_PlaybackLocation = PE_Registry.PlaybackLocation;
      #endregion

      #region Startup/shutdown
      /// <summary>
      /// Only the designer layout, the lights client and the help path are set up here. Folders,
      /// settings, GL and the timer wait for Form1_Load.
      /// </summary>
      public Form1()
      {
         InitializeComponent();
         CommClient.AppIdentity = "Pixel Editor";
         // The client's enabled state follows the menu check mark from the start. A later
         // connection failure clears that check through CommClient_ConnectionFailure.
         CommClient.Enabled = controlLightstToolStripMenuItem.Checked;
         CommClient.ConnectionFailure += CommClient_ConnectionFailure;

         // No tab exists yet, so this disables every Sequence menu item and the save items.
         EnableMenuItems();
         for (int i = 0; i < GL_loaded.Length; i++)
         {
            GL_loaded[i] = false;
         }

         // Only the path is built here. Whether the file exists is checked each time help is asked
         // for.
         helpFileName = Path.Combine(Application.StartupPath, "LORHelp.chm");
      }
      /// <summary>
      /// Parses ProductVersion and drops the Build field while keeping Revision. new Version throws
      /// if ProductVersion is not in a form it can parse.
      /// </summary>
      private string GetAppVersion()
      {
         Version v = new Version(Application.ProductVersion);  // 2.2.0.28
         return v.Major + "." + v.Minor + "." + v.Revision;  // 2.2.28
      }
      /// <summary>
      /// The order matters. Folders must exist before plugins, curves and the settings file are
      /// read. Collections must be registered before ReadSharedXML. The OpenGL check must come
      /// before the timer and command-line opening.
      /// </summary>
      private void Form1_Load(object sender, EventArgs e)
      {
         // The playback window gets its owner before it can be shown.
         playbackForm.MainWindow = this;
         if (PlaybackLocation == PlaybackLocationEnum.SeparateWindow)
            playbackForm.Show();
         // Each editor folder is created only when missing, so plugin loading and later saves have
         // a folder to use.
         string pedir = LORPath.GetDirectory(LORPath.enumPEPathID.DataFiles);
         if (!Directory.Exists(pedir))
            Directory.CreateDirectory(pedir);
         string peeffectsdir = LORPath.GetDirectory(LORPath.enumPEPathID.EffectPlugins);
         if (!Directory.Exists(peeffectsdir))
            Directory.CreateDirectory(peeffectsdir);
         string pepprogramsdir = LORPath.GetDirectory(LORPath.enumPEPathID.PropPrograms);
         if (!Directory.Exists(pepprogramsdir))
            Directory.CreateDirectory(pepprogramsdir);

         // default directory for dimming curves
         string curvesdir = LORPath.GetDirectory(LORPath.enumPEPathID.DimmingCurves);
         // The default curve files are written only when the curves folder is first created. A
         // user who empties an existing folder does not get them back.
         if (!Directory.Exists(curvesdir))
         {
            // create the default directory
            Directory.CreateDirectory(curvesdir);
            DimmingCurveCollection.WriteDefaultCurveFiles(curvesdir);
         }

         // The shared settings file keeps one fixed name in the editor data folder.
         string xmlFilename = "SelroVoData.xml";
         // The old data file under local application data moves to the new folder only when the
         // new file is absent, so an existing new file is never overwritten.
         string oldxmlFullPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ZenriVel", xmlFilename);
         string xmlFullPath = Path.Combine(pedir, xmlFilename);  
         if ((File.Exists(oldxmlFullPath)) && (!File.Exists(xmlFullPath)))
         {
            File.Move(oldxmlFullPath, xmlFullPath);
            MessageBox.Show(this, "Preview data file moved from:\n\n" + oldxmlFullPath + "\n\nto:\n\n" + xmlFullPath,
               "Pixel Editor", MessageBoxButtons.OK, MessageBoxIcon.Information);
         }

         // The open dialog starts in the folder given by the enumLORPathID data entry, not in the
         // editor's own data folder.
         openFileDialogSeq.InitialDirectory = LORPath.GetDirectory(LORPath.enumLORPathID.DataFiles);

         #region effect plugins
         // Returns error text, or null or empty on success. A plugin error is shown, but loading
         // goes on.
         string plug_err = rgbEffectsClass.LoadEffectPlugins(peeffectsdir);
         if (!string.IsNullOrEmpty(plug_err))
            MessageBox.Show(this, "An error occurred while loading effect plugins:\n\n" + plug_err,
               "Pixel Editor");

         #endregion

         // Curves are read after the default curve files may have been written above, so a first
         // run loads the defaults.
         DimmingCurveCollection.LoadCurves(curvesdir);

         // Must exist before it is registered below and before the timer starts, because the timer
         // handler and both paint handlers dereference effectDialog.
         effectDialog = new FormEffectGenerator();

         // The file name and every collection must be registered before ReadSharedXML, because
         // SharedObjects.Load fills what is registered at that moment.
         SharedObjects.SharedXmlFileName = xmlFullPath;
         SharedObjects.AddCollection(SharedObjects.previews);
         SharedObjects.AddCollection(SharedObjects.palettes);
         SharedObjects.AddCollection(effectDialog);
         SharedObjects.AddCollection(mruFiles);
         // A false result means no settings were found. Form1_Shown then shows the welcome window
         // once.
         settingsExists = ReadSharedXML();

         // Runs after ReadSharedXML, because mruFiles is one of the collections that Load fills.
         UpdateMRUMenu();		// read from the settings registry file - for now

         // These three settings come from PE_Registry, not from the shared XML file.
         SaveAsSuffix = PE_Registry.SaveAsSuffix;
         SharedOutput.ShowBackgroundImageOnPlayback = PE_Registry.ShowBackgroundImageOnPlayback;
         SharedOutput.FastPlaybackMarker = PE_Registry.FastPlaybackMarker;

         // Activation is queried only here. Its values are kept in fields, so the title, the About
         // box and the menus use the same answer for the whole session.
         BelreRa.Activation loract = new BelreRa.Activation();
         LORFeatureLevel = loract.FeatureLevel;
         LORFeatureLevelName = loract.FeatureLevelName;
         LORLicenseHolder = loract.licenseName;
         LORSupportIntensityFiles = loract.SupportsIntensityBlobs;
         LORAppVersion = GetAppVersion();

         // The title joins the product name, " v", the short version from GetAppVersion and the
         // feature level name.
         this.Text = Application.ProductName + " v" + LORAppVersion + " " + LORFeatureLevelName;

         Version OpenGLVersion;
         try
         {
           // Only the first three characters of the version string are parsed, so "1.4.0 ..."
           // reads as 1.4. A two-digit minor number or an odd vendor prefix makes this throw.
           OpenGLVersion = new Version(GL.GetString(StringName.Version).Substring(0, 3));
         }
         catch
         {
           // The fallback asks for the major and minor numbers directly. These queries exist only
           // on OpenGL 3.0 and later.
           OpenGLVersion = new Version(GL.GetInteger(GetPName.MajorVersion), GL.GetInteger(GetPName.MinorVersion));  // (OGL 3.0 and above)
         }

         // Only 1.0 through 1.4 are refused. The early return also skips the timer, the mouse
         // wheel hook and command-line opening, so dispatchTimer stays null; the closing and
         // dispose code checks for that.
         if ((OpenGLVersion.Major == 1) && (OpenGLVersion.Minor < 5))
         {
            // The form stays usable after this warning, but every command listed below that would
            // need GL drawing is disabled.
            MessageBox.Show(this, "The Pixel Editor requires that your computer have an OpenGL video driver version 1.5 or higher.\n\n" +
               "The OpenGL driver on this computer is version: " + OpenGLVersion.Major +
               "." + OpenGLVersion.Minor + "\n\nYou will be unable to open sequences until you update the OpenGL video driver.",
               "Pixel Editor Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            // The sequence and save items are not touched here. They stay disabled because no tab
            // can be opened.
            openToolStripMenuItem.Enabled = false;
            recentFilesToolStripMenuItem.Enabled = false;
            effectGeneratorToolStripMenuItem.Enabled = false;
            previewPlaybackToolStripMenuItem.Enabled = false;
            managePreviewsToolStripMenuItem.Enabled = false;
            controlLightstToolStripMenuItem.Enabled = false;
            return;
         }

         // The tick period comes from EffectBaseClass.TimerMilliseconds, and the timer runs from
         // here until FormClosing stops it.
         dispatchTimer = new System.Timers.MultimediaTimer(ZenriVel.PixelEditor.Effects.EffectBaseClass.TimerMilliseconds);
         dispatchTimer.Elapsed += new MultimediaElapsedEventHandler(dispatchTimer_Elapsed);
         dispatchTimer.Start();

         // MouseWheel has no designer wiring. It is hooked here and goes only to the current tab.
         this.MouseWheel += new MouseEventHandler(Form1_MouseWheel);

         // Element 0 of GetCommandLineArgs is the program itself, so element 1 is the first user
         // argument. Any later arguments are ignored.
         string[] CommandLineArgs = Environment.GetCommandLineArgs();
         if (CommandLineArgs.Length > 1)
         {
            string arg1 = CommandLineArgs[1];
            string arg1Lower = arg1.ToLower();
            // A .lpe argument opens the sequence with the same base name, trying .lms first and
            // then .las. When neither exists, nothing is opened.
            if (arg1Lower.EndsWith(".lpe"))
            {
               // For example, "show.lpe" gives "show.lms" and "show.las". Only the extension
               // changes, and the folder is kept.
               string lmsfilename = Path.ChangeExtension(arg1, "lms");
               string lasfilename = Path.ChangeExtension(arg1, "las");
               if (File.Exists(lmsfilename))
                        {
                  openFile(lmsfilename);
                        }
               else
                        {
                  if (File.Exists(lasfilename))
                        {
                     openFile(lasfilename);
                  }
               }
            }
            else
            {
               // Other arguments open only when they end in .las or .lms and the file exists; the
               // extension check ignores case.
               if ((arg1Lower.EndsWith(".las") || arg1Lower.EndsWith(".lms")) && (File.Exists(arg1)))
               {
                  openFile(arg1);
               }
            }
         }
      }
      /// <summary>
      /// The wheel is ignored when no tab is current.
      /// </summary>
      void Form1_MouseWheel(object sender, MouseEventArgs e)
      {
         if (CurrentSeqTabCtl != null)
            CurrentSeqTabCtl.HandleMouseWheel(e);
      }
      /// <summary>
      /// F1 is always consumed, even when the help file is missing. Other keys go to the current
      /// tab first, and only keys it does not handle reach the base class.
      /// </summary>
      protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
      {
         if (keyData == Keys.F1)
         {
            if (CheckHelpFileExistence())
            {
               Help.ShowHelp(this, helpFileName, HelpNavigator.Topic, "pixel_editor.htm");
            }
            return true;
         }
         if (CurrentSeqTabCtl != null && CurrentSeqTabCtl.ProcessKey(keyData))
         {
            return true;
         }
         return base.ProcessCmdKey(ref msg, keyData);
      }
      /// <summary>
      /// Called on the timer's threads. Each handled tick goes either to the effect generator or to
      /// the current tab, never to both.
      /// </summary>
      private void dispatchTimer_Elapsed(object source, MultimediaElapsedEventArgs e)
      {
          // numticks is the count of ticks since the last handled one. For example, if the handler
          // is busy through three ticks, the counter reaches 3, and the next tick makes it 4. That
          // handler then passes numticks = 4, so playback can catch up rather than drift.
          int numticks = Interlocked.Increment(ref m_TickIncrement);
         // A nonzero m_usingTimer means an earlier tick is still being handled, so this tick only
         // adds to m_TickIncrement and returns. Ticks are never handled twice at once on the
         // timer's threads.
         if (Interlocked.Exchange(ref m_usingTimer, 1) != 0)
            return;
          // The counter resets only after the lock is taken, so skipped ticks stay counted until
          // some tick is actually handled.
          Interlocked.Exchange(ref m_TickIncrement, 0);
         // While the effect generator is visible it takes every tick with -1 instead of a tick
         // count, and the sequence tab gets none.
         if(effectDialog.Visible)
            effectDialog.DoTick(-1);
         else
         {
                 // Read once: the UI thread may clear the field between the check and the call.
                 PE_SequenceTab_Control tabCtl = CurrentSeqTabCtl;
                 if (tabCtl != null)
                     tabCtl.DoTick(PlaybackLocation, numticks);
         }
         // The lock must be released on every path through here, or no later tick would ever run.
         Interlocked.Exchange(ref m_usingTimer, 0);
      }
      /// <summary>
      /// Shown runs after Load, so settingsExists already holds the result of ReadSharedXML.
      /// </summary>
      private void Form1_Shown(object sender, EventArgs e)
      {
         if (!settingsExists)
         {
            ShowWelcomeWindow();
         }
         // The flag is set to true here so the welcome window appears only on the first Shown.
         this.settingsExists = true;
      }
      /// <summary>
      /// Returns SharedObjects.Load's result. If Load throws, rv stays true whichever button is
      /// chosen, so the welcome window does not open after a settings error.
      /// </summary>
      private bool ReadSharedXML()
      {
         bool rv = true;
         try
         {
            rv = SharedObjects.Load();
         }
         catch (Exception ex)
         {
            // Yes exits without writing the unreadable settings back. No moves them to a backup
            // file and starts from fresh settings.
            if (MessageBox.Show("An error occurred while reading your Pixel Editor settings:\n" +
               ex.Message + "\n\n" +
               "Do you want to exit the program?\n\n" +
               "If you click No, then a new XML file will be created for you " +
               "and your existing previews, props, and palettes will be saved " +
               "to a backup file.", "ERROR", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
               SharedObjects.SaveSettings = false;	// don't save the broken settings on exit
               Application.Exit();
            }
            else
            {
               // Reset returns the path of the backup it wrote, and that path is shown to the
               // user.
               string backupFile = SharedObjects.Reset();
               MessageBox.Show("Old settings saved to:\n" + backupFile);
            }
         }
         return rv;
      }

      /// <summary>
      /// Refuses a name that is already open. It then makes sure the sequence has its PE file,
      /// builds a tab around a new PE_SequenceTab_Control, loads it, and falls back to a backup or
      /// removes the tab on failure. Only a loaded sequence joins the recent list.
      /// </summary>
      private void openFile(string LORfullpath)
      {
         // The bare file name becomes the tab text and is the key for the duplicate check below.
         string LORfilename = System.IO.Path.GetFileName(LORfullpath);

         // check to see if file is already open
         for (int i = 0; i < tabControlSeq.TabCount; i++)
         {
            // Tab text may carry the " *" unsaved marker, so both forms count as the same file.
            // Only the file name is compared, so files with the same name in different folders are
            // refused too.
            if (tabControlSeq.TabPages[i].Text == LORfilename || tabControlSeq.TabPages[i].Text == LORfilename + " *")
            {
               MessageBox.Show("There is already a tab open with this file name.\nYou c" +
                  "annot have two files with the same name open at the same time.");
               return;
            }
         }

         // create the new sequence and make sure it has a corresponding .LPE file
         SequenceClass seq = new SequenceClass(LORfullpath);
         // A sequence without its companion PE file gets one made here from the chosen preview.
         // Cancelling the dialog leaves before any tab is created.
         if(!seq.PEFileExists())
            {
            // create a dialog to select a Preview for the newly created file.
            #region create .PE file
            using (FormSelectPreview dlg=new FormSelectPreview())
            {
               if (dlg.ShowDialog() != DialogResult.OK)
               {
                  return;
               }

               // The preview chosen in the dialog is stored in the sequence before its PE file is
               // written.
               seq.SetPreview(dlg.SelectedName);
            }
            // The PE file is written before the tab is built, so later opens of this sequence skip
            // the dialog.
            seq.SavePEFile();
            #endregion
         }

         // open the tab to edit this sequence
         PE_SequenceTab_Control tabCtl = new PE_SequenceTab_Control(seq, effectDialog, playbackForm, glControl1, glControl2);
         TabPage tab = new TabPage(LORfilename);
         // The tooltip keeps the full path, because the tab text holds only the file name.
         tab.ToolTipText = LORfullpath;
         tab.Controls.Add(tabCtl);
         tabCtl.Dock = DockStyle.Fill;
         // Adding the page raises tabControlSeq_ControlAdded, which enables the Sequence and save
         // menus.
         tabControlSeq.TabPages.Add(tab);
         tabControlSeq.SelectedIndex = tabControlSeq.TabCount - 1;
         // CurrentSeqTabCtl must point at the new tab before Init and UpdateVBO, because timer
         // ticks and paints go through it.
         CurrentSeqTabCtl = tabCtl;
                #region get sequence data and show the sequence
                // seq.IsLoaded is tested after these calls to choose between keeping, restoring or
                // dropping the tab.
                CurrentSeqTabCtl.Init();
                // The vertex buffer is sized to the left GL view's current width and height.
                CurrentSeqTabCtl.UpdateVBO(glControl1.Width, glControl1.Height);
                // If loading fails and a backup exists, the tab stays open whether or not the
                // restore is done. Without a backup, the tab is removed and disposed, and the
                // current pointer is cleared first so ticks and paints do not reach it.
                if (!seq.IsLoaded)
                {
            if (seq.PEBackupExists())
            {
               // sequence file is bad, but there is a backup file
               if (MessageBox.Show("Unable to read: " + seq.PEXmlFilename + "\n" +
                  "Restore from backup copy?", "Error", MessageBoxButtons.YesNo,
                  MessageBoxIcon.Error) == DialogResult.Yes)
               {
                  try
                  {
                     if (File.Exists(seq.PEXmlFilename))
                        File.Delete(seq.PEXmlFilename);
                     // The damaged file is deleted first, because File.Move fails when the target
                     // already exists.
                     File.Move(seq.PEBackupFilename, seq.PEXmlFilename);
                     // Init runs again on the restored file. If it still fails, IsLoaded stays
                     // false and the sequence is not added to the recent list.
                     tabCtl.Init();
                  }
                  catch (Exception ex)
                  {
                     MessageBox.Show("Restore failed.\n\nError detail:\n" + ex.Message,
                        "Error");
                  }
               }
            }
            else
            {
               MessageBox.Show("An error occurred while loading the sequence", "Error");
               CurrentSeqTabCtl = null;
               tabControlSeq.TabPages.Remove(tab);
               tabCtl.Dispose();
            }
                }

                // Only a loaded sequence is added to the recent list and gets the unsaved-marker
                // handler.
                if (seq.IsLoaded)
                {
            // AddFile records the full path. UpdateMRUMenu then hides that slot, because the file
            // is now open.
            mruFiles.AddFile(LORfullpath);
            UpdateMRUMenu();
            // The anonymous handler captures this tab and this sequence, so each sequence only
            // changes its own tab's text.
            seq.UnsavedStatusChanged +=
               delegate
               {
                  HandleUnsavedStatusChange(tab, seq);
               };
         }
         #endregion
      }
      /// <summary>
      /// Compares the full path against each tab control's RenlaLin, ignoring case, and stops at
      /// the first match. The duplicate check in openFile uses only the file name.
      /// </summary>
      private bool FileIsOpen(string filename)
      {
         bool rv = false;
         for (int i = 0; i < tabControlSeq.TabCount && !rv; i++)
         {
            PE_SequenceTab_Control ctl = getSeqTabCtl(i);
            // Paths are compared without regard to case, matching how Windows treats file names.
            if (filename.Equals(ctl.RenlaLin, StringComparison.CurrentCultureIgnoreCase))
            {
               rv = true;
            }
         }
         return rv;
            }

      /// <summary>
      /// Slot n shows entry n, so hiding an open file leaves a gap rather than moving later entries
      /// up. For example, with three entries where the second is open, slot 1 shows entry 0, slot 2
      /// is hidden, slot 3 shows entry 2, and slots 4 to 8 are hidden.
      /// </summary>
      private void UpdateMRUMenu()
      {
         int i = 0;
         // There are eight fixed menu slots. A file that is already open hides its slot but still
         // uses up its list entry, so entries past the eighth are never shown.
         foreach (ToolStripMenuItem item in recentFilesToolStripMenuItem.DropDownItems)
         {
            if (i < mruFiles.Count)
            {
               string filename = mruFiles.GetEntry(i);
               if (FileIsOpen(mruFiles.GetEntry(i)))
               {
                  item.Visible = false;
               }
               else
               {
                  // openMRUFile reads the full path back from Tag, so the shortened text is only
                  // for display.
                  item.Tag = filename;
                  // Long paths are shortened to 60 characters for the menu text. The full path
                  // stays in Tag, which openMRUFile opens.
                  item.Text = mruFiles.ShortenPathname(filename, 60);
                  item.Visible = true;
               }
               i++;
            }
            else
            {
               item.Visible = false;
            }
         }
      }
      #endregion	//Startup/shutdown

      #region File Menu events
      /// <summary>
      /// All eight Recent Files slots share this handler, and the clicked item's Tag picks the
      /// file. A slot that was never filled has no Tag, and the click does nothing.
      /// </summary>
      private void openMRUFile(object sender, EventArgs e)
      {
         ToolStripMenuItem item = (ToolStripMenuItem)sender;
         string afile = ((string)item.Tag);
         if(!string.IsNullOrEmpty(afile))
         {
            openFile(afile);
         }
      }
      private void openToolStripMenuItem_Click(object sender, EventArgs e)
      {
         // The dialog filter limits the choice to .lms and .las files. openFile does the remaining
         // checks.
         if (openFileDialogSeq.ShowDialog() == DialogResult.OK)
         {
            openFile(openFileDialogSeq.FileName);
         }
      }

      /// <summary>
      /// The " *" suffix is two characters long, so it is cut with Length - 2. It is never added
      /// twice.
      /// </summary>
      private void HandleUnsavedStatusChange(TabPage tab, SequenceClass seq)
      {
         string tabtxt = tab.Text;
         // For example, "show.lms" becomes "show.lms *" when changes appear, and goes back to
         // "show.lms" once they are saved.
         if (seq.UnsavedChanges)
         {
            if (!tabtxt.EndsWith(" *"))
               tabtxt += " *";
         }
         else
         {
            if (tabtxt.EndsWith(" *"))
               tabtxt = tabtxt.Substring(0, tabtxt.Length - 2);
         }
         tab.Text = tabtxt;
      }
      /// <summary>
      /// Save goes to the current tab and does nothing when no tab is current.
      /// </summary>
      private void saveToolStripMenuItem_Click(object sender, EventArgs e)
      {
         if (CurrentSeqTabCtl != null)
            CurrentSeqTabCtl.SaveFile();
      }
      /// <summary>
      /// The copy is saved with the suffix from Preferences &gt; Save As.
      /// </summary>
      private void saveCopyToolStripMenuItem_Click(object sender, EventArgs e)
      {
          if (CurrentSeqTabCtl != null)
              CurrentSeqTabCtl.SaveFileCopy(SaveAsSuffix);
      }
      /// <summary>
      /// This returns false only for Cancel. No closes without saving, and Yes saves first.
      /// </summary>
      private bool CheckBeforeClosing(int tabIdx)
      {
         bool rv = true;
         PE_SequenceTab_Control ctl = getSeqTabCtl(tabIdx);
         // An index out of range gives a null control, which counts as safe to close and returns
         // true.
         if (ctl != null && ctl.UnsavedChanges)
         {
            // The title is shown without the unsaved marker, so "show.lms *" is asked about as
            // "show.lms".
            String title = tabControlSeq.TabPages[tabIdx].Text;
            if (title.EndsWith(" *"))
               title = title.Substring(0, title.Length - 2);
            DialogResult dr = MessageBox.Show("Save changes to \"" + title +
               "\" before closing?", "Unsaved Changes", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
            if (dr != DialogResult.Cancel)
            {
               if (dr == DialogResult.Yes)
                  ctl.SaveFile();
            }
            else
            {
               rv = false;
            }
         }
         return rv;
      }
      /// <summary>
      /// Close raises Form1_FormClosing, which may still cancel the exit if a tab's prompt is
      /// cancelled.
      /// </summary>
      private void exitToolStripMenuItem_Click(object sender, EventArgs e)
      {
         this.Close();
      }
      /// <summary>
      /// Only the selected tab is closed, and only after CheckBeforeClosing agrees.
      /// </summary>
      private void closeToolStripMenuItem_Click(object sender, EventArgs e)
      {
         if (tabControlSeq.TabCount > 0)
         {
            if (CheckBeforeClosing(tabControlSeq.SelectedIndex))
            {
               // The current pointer is cleared before the tab is removed, so timer ticks and
               // paints stop using the control that is being disposed.
               CurrentSeqTabCtl = null;
               TabPage tab = tabControlSeq.SelectedTab;
               // Mono throws from Remove when the focus is inside the tab being removed.
               tabControlSeq.Select();
               tabControlSeq.TabPages.Remove(tab);
               // Disposing the page also disposes the PE_SequenceTab_Control that openFile placed
               // on it.
               tab.Dispose();
               // The closed file is no longer open, so its Recent Files slot becomes visible
               // again.
               UpdateMRUMenu();
               // A full collection runs after each close so a large sequence's memory is reclaimed
               // right away.
               GC.Collect();
            }
         }
         else
         {
            MessageBox.Show("No sequences to close");
         }
      }
      #endregion	//File menu events

      #region Help menu events
      /// <summary>
      /// This changes (TM), (R) and (C) marks, in either case, into their symbols. It then shortens
      /// runs of spaces and trims the ends. Null or empty input gives an empty string.
      /// </summary>
      private string FixWMIString(string wmiString)
      {
        if (string.IsNullOrEmpty(wmiString))
          return string.Empty;
        else
          return wmiString
            .Replace("(TM)", "™")  // Advanced Micro Devices = AMD + trademark
            .Replace("(tm)", "™")
            .Replace("(R)", "®")  // Windows 7 Professional
            .Replace("(r)", "®")
            .Replace("(C)", "©")
            .Replace("(c)", "©")
            .Replace("    ", " ")
            .Replace("  ", " ")
            .Trim();
      }
      /// <summary>
      /// Each system value comes from its own query, and only the values that were found appear in
      /// the final text.
      /// </summary>
      private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
      {
         Assembly currentAssembly = Assembly.GetExecutingAssembly();
         AssemblyCopyrightAttribute copyright = currentAssembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0] as AssemblyCopyrightAttribute;

         // IntPtr is 4 bytes in a 32-bit process and 8 in a 64-bit one, giving 32 or 64. This is
         // the process width, not the OS width.
         int MyBitNess = IntPtr.Size * 8;
         string cpuName = string.Empty;
         string osName = string.Empty;
         string wordWidth = string.Empty;
         string displayAdapter = string.Empty;
         string glVer = string.Empty;

         // Each query has its own try block, so one failure leaves only that value empty. Empty
         // values are left out of the About text.
         try
         {
           // Reads the version from whichever GL context is current when the dialog opens.
           glVer = GL.GetString(StringName.Version);
         }
         catch (Exception)
         {
         }

         try
         {
           // First throws when the query returns nothing. The catch then leaves cpuName empty.
           ManagementObject cpu = new ManagementObjectSearcher("select Name from Win32_Processor").Get().Cast<ManagementObject>().First();
           cpuName = FixWMIString((string)cpu["Name"]);
         }
         catch (Exception)
         {
         }

         try
         {
           ManagementObject os = new ManagementObjectSearcher("select Caption from Win32_OperatingSystem").Get().Cast<ManagementObject>().First();
           // The OS caption is only trimmed and is not passed through FixWMIString.
           osName = ((string)os["Caption"]).Trim();
         }
         catch (Exception)
         {
         }

         try
         {
           ManagementObject os = new ManagementObjectSearcher("select OSArchitecture from Win32_OperatingSystem").Get().Cast<ManagementObject>().First();
           // OSArchitecture is only appended when the OS caption was found.
           wordWidth = (string)os["OSArchitecture"];  // 32-bit or 64-bit
         }
         catch (Exception)
         {
         }

         try
         {
           ManagementObject dc = new ManagementObjectSearcher("select Description from Win32_VideoController").Get().Cast<ManagementObject>().First();
           displayAdapter = FixWMIString((string)dc["Description"]);
         }
         catch (Exception)
         {
         }
         StringBuilder sb = new StringBuilder();
         sb.AppendLine(Application.ProductName + " (" + MyBitNess + "-bit)");
         sb.AppendLine("Version: " + LORAppVersion);
         // The indexer [0] above requires the assembly to carry an AssemblyCopyrightAttribute.
         sb.AppendLine(copyright.Copyright);
         sb.AppendLine(LORFeatureLevelName + " Edition");
         sb.AppendLine("Registered to: " + LORLicenseHolder);
         sb.AppendLine();
         // For example, the caption followed by "64-bit". If the architecture query failed, only
         // the caption and a trailing space are shown.
         if(!string.IsNullOrEmpty(osName))
           sb.AppendLine(osName + " " + wordWidth);
         if(!string.IsNullOrEmpty(cpuName))
           sb.AppendLine(cpuName);
         if (!string.IsNullOrEmpty(displayAdapter))
           sb.AppendLine(displayAdapter);
         if (!string.IsNullOrEmpty(glVer))
           sb.AppendLine("OpenGL version: " + glVer);
         MessageBox.Show(sb.ToString(), "About Pixel Editor");
      }
      #endregion	//Help menu events

      #region TabControl Help functions
      /// <summary>
      /// This returns null for an index out of range, including -1 when no tab is selected. It
      /// assumes the first control on each tab is the sequence control that openFile added.
      /// </summary>
      private PE_SequenceTab_Control getSeqTabCtl(int tabidx)
      {
         if (tabidx >= 0 && tabidx < tabControlSeq.TabCount)
         {
            TabPage tab = tabControlSeq.TabPages[tabidx];
            // The cast throws if the first control on a tab page is not a PE_SequenceTab_Control.
            return (PE_SequenceTab_Control)tab.Controls[0];
         }
         else
         {
            return null;
         }
      }
      #endregion	//TabControl Help functions

      #region Sequence Menu events
      /// <summary>
      /// Indexes 0 to 3 match Hide, Small, Medium and Large. The Waveform drop-down uses the same
      /// values to place its check mark.
      /// </summary>
      private void SetWaveformHeight(int newHeightIdx)
      {
         if (CurrentSeqTabCtl != null)
         {
            CurrentSeqTabCtl.WaveformHeight = newHeightIdx;
         }
      }
      private void hideToolStripMenuItem_Click(object sender, EventArgs e)
      {
         SetWaveformHeight(0);
      }
      private void smallToolStripMenuItem_Click(object sender, EventArgs e)
      {
         SetWaveformHeight(1);
      }
      private void mediumToolStripMenuItem_Click(object sender, EventArgs e)
      {
         SetWaveformHeight(2);
      }
      private void largeToolStripMenuItem_Click(object sender, EventArgs e)
      {
         SetWaveformHeight(3);
      }
      #endregion	//Sequence menu events

      #region Form Closing event
      /// <summary>
      /// One Cancel stops the whole close, and tabs after it are not checked.
      /// </summary>
      private void Form1_FormClosing(object sender, FormClosingEventArgs e)
      {
         // check all tabs for unsaved changes
         for (int i = 0; i < tabControlSeq.TabCount; i++)
         {
            if (!CheckBeforeClosing(i))
            {
               e.Cancel = true;
               return;
            }
         }

         // The preview window closes only after every tab has agreed to close. A cancelled exit
         // leaves it open.
         playbackForm.Close();

         // Shared settings are saved only after every tab has agreed to close, so a cancelled exit
         // writes nothing.
         SharedObjects.Save();
         // Window positions are saved with the shared settings in the same close.
         FormLocations.Save();
         if (dispatchTimer != null)
         {
            // The timer stops before calculations are cancelled, so no new tick starts work on a
            // tab that is shutting down.
            dispatchTimer.Stop();
            dispatchTimer.Close();
         }

         // Turning the client off here stops lights control before the tab calculations are
         // cancelled.
         CommClient.Enabled = false;
         // Every tab gets the cancel request, not just the current one.
         for (int i = 0; i < tabControlSeq.TabCount; i++)
         {
            PE_SequenceTab_Control tabCtl = getSeqTabCtl(i);
            if (tabCtl != null)
               tabCtl.CancelCalculations();
         }
      }
      #endregion //Form Closing event

      #region glControl1 events
      /// <summary>
      /// Shared Load handler for both GL controls. It marks the control's slot, makes its context
      /// current and sets a black clear color and a viewport sized to the control.
      /// </summary>
      private void gl_Load(object sender, EventArgs e)
      {
         GLControl control = ((GLControl)sender);
         string controlname = control.Name;
         string suffix = controlname.Substring(controlname.Length - 1);
         // The GL_loaded slot comes from the last character of the control name: "glControl1"
         // gives 0 and "glControl2" gives 1. Both controls must keep names ending in 1 or 2 to
         // match the two-element array.
         int idx = Convert.ToInt32(suffix) - 1;
         GL_loaded[idx] = true;
         // GL calls act on the current context, so this must come before the clear color and
         // viewport are set for this control.
         control.MakeCurrent();
		   GL.ClearColor(System.Drawing.Color.Black);
		   OpenGLUtils.SetupViewport(control);
      }
      /// <summary>
      /// Draws the left view. While the effect generator is visible, the view is only cleared and
      /// swapped, so it shows black.
      /// </summary>
      private void glControl1_Paint(object sender, PaintEventArgs e)
      {
         // Painting before this control's Load has run would issue GL calls with no context set
         // up, so painting waits for gl_Load to flag the slot.
         if (!GL_loaded[0])
            return;
         // If MakeCurrent throws, the frame is skipped, so no drawing goes to a context that is
         // not current.
         try
         {
            glControl1.MakeCurrent();
         }
         catch
         {
            return;
         }

         // OpenGL drawing calls
         GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
         // The modelview matrix is reset every frame, so drawing starts from identity.
         GL.MatrixMode(MatrixMode.Modelview);
         GL.LoadIdentity();

         if (effectDialog != null && !effectDialog.Visible)
         {
            if (CurrentSeqTabCtl != null)
                CurrentSeqTabCtl.PaintLeftWindow(PlaybackLocation);
         }

         // Double buffering: nothing drawn this frame appears until the buffers are swapped.
         glControl1.SwapBuffers();
      }
      #endregion //glControl1 events

      #region glControl2 events
      /// <summary>
      /// Draws the right view the same way as the left, except that the control itself is passed to
      /// PaintRightWindow.
      /// </summary>
      private void glControl2_Paint(object sender, PaintEventArgs e)
      {
         if (!GL_loaded[1])
            return;
         try
         {
            glControl2.MakeCurrent();
         }
         catch
         {
            return;
         }
         // OpenGL drawing calls
         GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
         GL.MatrixMode(MatrixMode.Modelview);
         GL.LoadIdentity();
         if (effectDialog != null && !effectDialog.Visible)
         {
            if (CurrentSeqTabCtl != null)
                CurrentSeqTabCtl.PaintRightWindow(glControl2);
         }
         glControl2.SwapBuffers();
      }
      #endregion //glControl2 events
      #region preview Play events
      /// <summary>
      /// Called with the separate preview window's GL control. Drawing happens only when playback
      /// is set to that window and a tab is current.
      /// </summary>
      internal void PreviewPlay_Paint(GLControl glControl)
        {
            if (PlaybackLocation== PlaybackLocationEnum.SeparateWindow && CurrentSeqTabCtl != null)
            {
                CurrentSeqTabCtl.PaintPreview(glControl);
            }
        }
      #endregion //preview Play events

      #region gl common events
      /// <summary>
      /// Shared Resize handler for both GL controls. Each resize resets that control's viewport to
      /// its new size.
      /// </summary>
      private void gl_Resize(object sender, EventArgs e)
      {
         GLControl control = ((GLControl)sender);
         OpenGLUtils.SetupViewport(control);
         // Only the left view holds the vertex buffer sized to the window, so only its resize
         // rebuilds it.
         if (control == glControl1)
         {
            if (CurrentSeqTabCtl != null)
                CurrentSeqTabCtl.UpdateVBO(glControl1.Width, glControl1.Height);
         }
         // The resized view is repainted at once with the new viewport.
         control.Invalidate();
      }
      #endregion

      /// <summary>
      /// The new brightness goes only to the current tab and is dropped when no tab is open.
      /// </summary>
      internal void UpdateBrightness(float newValue)
        {
            if (CurrentSeqTabCtl != null)
                CurrentSeqTabCtl.UpdateBrightness(newValue);
        }

      #region managePreviewsToolStripMenuItem
      /// <summary>
      /// The dialog is modal. Shared settings are saved when it closes, whatever button closed it.
      /// </summary>
      private void managePreviewsToolStripMenuItem_Click(object sender, EventArgs e)
      {
          using (FormPreviewListDialog dialog = new FormPreviewListDialog())
          {
             dialog.StartPosition = FormStartPosition.CenterParent;
             dialog.ShowDialog(this);
          }
          SharedObjects.Save();
      }
      #endregion

      #region assignPreviewToSequenceToolStripMenuItem
      private void assignPreviewToSequenceToolStripMenuItem_Click(object sender, EventArgs e)
      {
         if (CurrentSeqTabCtl != null)
            CurrentSeqTabCtl.ChangePreview();
      }
      #endregion

        #region effectGeneratorToolStripMenuItem
        /// <summary>
        /// The dialog is modal. While it is up, the timer sends it every tick and both GL views
        /// skip the tab drawing. It gets the current preview names each time it opens.
        /// </summary>
        private void effectGeneratorToolStripMenuItem_Click(object sender, EventArgs e)
      {
         effectDialog.InfoText = string.Empty;
         effectDialog.LoadPreviews(SharedObjects.previews.NameList().ToArray());
         effectDialog.ShowCancel = false;
         effectDialog.ShowDialog(this);
      }
      #endregion

      #region tabControl events
      /// <summary>
      /// Called from the constructor, from ControlAdded and from SelectedIndexChanged when no tab
      /// is selected. Every Sequence item is cast to ToolStripMenuItem, so a separator there would
      /// throw.
      /// </summary>
      private void EnableMenuItems()
      {
         // Enable/Disable sequence menu only when a tab is open
         bool isFileOpen = tabControlSeq.TabPages.Count > 0;
         foreach (ToolStripMenuItem item in sequenceToolStripMenuItem.DropDownItems)
         {
            item.Enabled = isFileOpen;
         }
         saveToolStripMenuItem.Enabled = isFileOpen;
         saveCopyToolStripMenuItem.Enabled = isFileOpen;
         // Intensity saving needs both an open tab and the licence feature flag.
         saveIntensityStripMenuItem.Enabled = isFileOpen && LORSupportIntensityFiles;
      }
      /// <summary>
      /// Fires when a page is added to the tab control, which enables the menus for the new
      /// sequence.
      /// </summary>
      private void tabControlSeq_ControlAdded(object sender, ControlEventArgs e)
      {
         EnableMenuItems();
      }
      /// <summary>
      /// A null control means no tab is selected, so the menus are updated to match. When a tab is
      /// added, tabControlSeq_ControlAdded updates them.
      /// </summary>
      private void tabControlSeq_SelectedIndexChanged(object sender, EventArgs e)
      {
         // getSeqTabCtl gives null for index -1, which the control reports once the last tab is
         // gone.
         CurrentSeqTabCtl = getSeqTabCtl(tabControlSeq.SelectedIndex);
         if (CurrentSeqTabCtl == null)
         {
            EnableMenuItems();
         }
                // Both views are redrawn, so they show the newly selected sequence or, with no
                // tab, only the clear color.
                glControl1.Invalidate();
                glControl2.Invalidate();
      }
      #endregion

      #region saveIntensityStripMenuItem
      /// <summary>
      /// Enabled only when a tab is open and intensity files are supported, and it writes through
      /// the current tab.
      /// </summary>
      private void saveIntensityStripMenuItem_Click(object sender, EventArgs e)
      {
         if (CurrentSeqTabCtl != null)
            CurrentSeqTabCtl.WriteIntensityFile();
      }
      #endregion

      #region File Migration
      /// <summary>
      /// The import runs on the current tab and does nothing without one.
      /// </summary>
      private void xLightsImportToolStripMenuItem_Click(object sender, EventArgs e)
      {
         if (CurrentSeqTabCtl != null)
            CurrentSeqTabCtl.ImportXlightsFile();
      }

      /// <summary>
      /// The item has CheckOnClick set, so Checked already holds the new state when Click runs.
      /// </summary>
      private void controlLightstToolStripMenuItem_Click(object sender, EventArgs e)
      {
         CommClient.Enabled = controlLightstToolStripMenuItem.Checked;
      }
      private void CommClient_ConnectionFailure(object sender, EventArgs e)
        {
         MessageBox.Show("Connection to the LOR Control Panel has been lost.\nNo longer controlling lights.\n\nTo fix this:\n  1) make sure the LOR Control Panel is running, then\n  2) select Tools > Control Lights from the menu");
            // The message box comes first. The change to the check mark is then sent through
            // Invoke to run on the form's thread.
            Invoke(new Action(() =>
               {
                  controlLightstToolStripMenuItem.Checked = false;
               }
         ));
        }
        #endregion

        /// <summary>
        /// Playback stops before another tab can take over the shared GL views and timer.
        /// </summary>
        private void tabControlSeq_Deselecting(object sender, TabControlCancelEventArgs e)
        {
         if (CurrentSeqTabCtl != null)
         {
            CurrentSeqTabCtl.StopPlayback();
         }
      }
      /// <summary>
      /// A new welcome window is created on each call and shown without blocking, owned by this
      /// form.
      /// </summary>
      private void ShowWelcomeWindow()
      {
         FormWelcome dlg = new FormWelcome();
         dlg.Show(this);
      }
        private void welcomeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowWelcomeWindow();
        }
      #region Sequence Editor Interop
      /// <summary>
      /// Works on the current tab only. With no tab, the Sequence menu holding this item is
      /// disabled anyway.
      /// </summary>
      private void importFromSequenceEditorToolStripMenuItem_Click(object sender, EventArgs e)
        {
         if (CurrentSeqTabCtl != null)
            CurrentSeqTabCtl.ImportFromSequenceEditor();
        }

      /// <summary>
      /// The menu item named removeSequence... is wired to this handler in InitializeComponent.
      /// </summary>
      private void removeChannelsFromSequenceEditorToolStripMenuItem_Click(object sender, EventArgs e)
        {
         if (CurrentSeqTabCtl != null)
            CurrentSeqTabCtl.RemoveChannelsFromSequenceEditor();
      }
        #endregion

      private void openDesignViewToolStripMenuItem_Click(object sender, EventArgs e)
      {
         if (CurrentSeqTabCtl != null)
         {
            CurrentSeqTabCtl.ShowDesignView();
         }
      }

      #region Illuminiti
      /// <summary>
      /// The registry is written only when the value changes, so selecting the same option again
      /// writes nothing.
      /// </summary>
      internal PlaybackLocationEnum PlaybackLocation
        {
            get { return m_PlaybackLocation; }
            set
            {
                if (m_PlaybackLocation == value)
                    return;
                m_PlaybackLocation = value;
            // The stored value is updated with every real change, so the next start uses the last
            // choice.
            PE_Registry.PlaybackLocation = value;
            }
        }


      /// <summary>
      /// Hidden playback also hides the separate window.
      /// </summary>
      private void noPreviewOnPlaybackToolStripMenuItem_Click(object sender, EventArgs e)
        {
         PlaybackLocation = PlaybackLocationEnum.hidden;
         playbackForm.Hide();
        }

      /// <summary>
      /// Main-window playback draws in the main window's views, so the separate window is hidden.
      /// </summary>
      private void displayPreviewOnMainWindowToolStripMenuItem_Click(object sender, EventArgs e)
        {
         PlaybackLocation = PlaybackLocationEnum.MainWindow;
         playbackForm.Hide();
        }

      private void displayPreviewInSeparateWindowToolStripMenuItem_Click(object sender, EventArgs e)
        {
         // Separate-window playback is set before the window is shown, so its first paint passes
         // the check in PreviewPlay_Paint.
         PlaybackLocation=PlaybackLocationEnum.SeparateWindow;
         playbackForm.Show();
      }

      /// <summary>
      /// The check marks are rebuilt each time the menu opens, so they always reflect the current
      /// state rather than the last click.
      /// </summary>
      private void previewPlaybackToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
      {
         this.noPreviewOnPlaybackToolStripMenuItem.Checked = (PlaybackLocation == PlaybackLocationEnum.hidden);
         this.displayPreviewOnMainWindowToolStripMenuItem.Checked = (PlaybackLocation == PlaybackLocationEnum.MainWindow);
                this.displayPreviewInSeparateWindowToolStripMenuItem.Checked = (PlaybackLocation == PlaybackLocationEnum.SeparateWindow);
         // The Force refresh item is always hidden here.
         forceRefreshToolStripMenuItem.Visible = false;
         // The two toggles show the values held in SharedOutput, which their click handlers
         // update.
         showBackgroundImageToolStripMenuItem.Checked = SharedOutput.ShowBackgroundImageOnPlayback;
         fastPlaybackMarkerToolStripMenuItem.Checked = SharedOutput.FastPlaybackMarker;
        }

      /// <summary>
      /// With no tab the check marks keep their old state. The Sequence menu holding this item is
      /// disabled then by EnableMenuItems.
      /// </summary>
      private void sizeWaveformToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            if (CurrentSeqTabCtl != null)
            {
                int waveformSize = CurrentSeqTabCtl.WaveformHeight;
                this.hideToolStripMenuItem.Checked = (waveformSize == 0);
                this.smallToolStripMenuItem.Checked = (waveformSize == 1);
                this.mediumToolStripMenuItem.Checked = (waveformSize == 2);
                this.largeToolStripMenuItem.Checked = (waveformSize == 3);
            }
        }
      #endregion

        #region effect drag & drop
      /// <summary>
      /// Name of the effect under the pointer at the last left-view mouse down, or empty when no
      /// thumbnail was hit.
      /// </summary>
      string m_LastEffect = string.Empty;
        /// <summary>
        /// A left click plays the effect under the pointer and starts a copy drag carrying its
        /// name. A right click opens the copy menu. m_LastEffect keeps that name for
        /// copyToolStripMenuItem1_Click.
        /// </summary>
        private void glControl1_MouseDown(object sender, MouseEventArgs e)
        {
         if ((!effectDialog.Visible) && CurrentSeqTabCtl != null)
         {
            // FindThumbnail looks up the effect under the mouse position. An empty result means
            // the click missed and nothing happens.
            m_LastEffect = CurrentSeqTabCtl.FindThumbnail(e);
            if (!string.IsNullOrEmpty(m_LastEffect))
            {
               switch (e.Button)
               {
                  case MouseButtons.Left:
                     CurrentSeqTabCtl.PlayEffect(m_LastEffect);
                     glControl1.Invalidate();
                     // DoDragDrop returns only when the drag ends, so the effect has already
                     // started playing and the view has been invalidated.
                     glControl1.DoDragDrop(m_LastEffect, DragDropEffects.Copy);
                     break;
                  case MouseButtons.Right:
                     // copy the effect
                     contextMenuStrip1.Show(glControl1, e.Location);
                     break;
               }
            }
         }
      }
      /// <summary>
      /// The menu is cancelled when there is no sequence or no current effect, so Copy never runs
      /// with nothing to copy.
      /// </summary>
      private void contextMenuStrip2_Opening(object sender, System.ComponentModel.CancelEventArgs e)
      {
         if (CurrentSeqTabCtl == null || !CurrentSeqTabCtl.HasCurrentEffect)
         {
            e.Cancel = true;
         }
      }
        /// <summary>
        /// Copies the effect that was under the pointer when contextMenuStrip1 was opened from the
        /// left view.
        /// </summary>
        private void copyToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            if (CurrentSeqTabCtl != null)
            {
                CurrentSeqTabCtl.ClipboardCopyEffect(m_LastEffect);
            }
        }
        /// <summary>
        /// Copies the current tab's current effect. contextMenuStrip2 is attached to the right view
        /// and opens only when such an effect exists.
        /// </summary>
        private void copyToolStripMenuItem2_Click(object sender, EventArgs e)
        {
            if (CurrentSeqTabCtl != null)
                CurrentSeqTabCtl.ClipboardCopyCurrentEffect();
        }
        #endregion

      private void forceRefreshToolStripMenuItem_Click(object sender, EventArgs e)
      {
      }

      /// <summary>
      /// These items do not check themselves on click, so the new value is the opposite of the
      /// state the drop-down showed. It is stored in both the shared output and the registry.
      /// </summary>
      private void showBackgroundImageToolStripMenuItem_Click(object sender, EventArgs e)
      {
         bool newValue = !showBackgroundImageToolStripMenuItem.Checked;
             // Both stores are written only when the value really changes.
             if (SharedOutput.ShowBackgroundImageOnPlayback != newValue)
             {
                SharedOutput.ShowBackgroundImageOnPlayback = newValue;
                PE_Registry.ShowBackgroundImageOnPlayback = newValue;
             }
      }

      /// <summary>
      /// A missing file gives a warning and false, and each caller then skips showing help.
      /// </summary>
      bool CheckHelpFileExistence()
      {
         if (File.Exists(helpFileName))
         {
            return true;
         }
         else
         {
            MessageBox.Show(this,
               "Cannot locate the help file. Please check your installation of the ZenriVel Software Suite",
               "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
         }

      }
      /// <summary>
      /// Opens the help file at the same topic that F1 shows.
      /// </summary>
      private void viewHelpToolStripMenuItem_Click(object sender, EventArgs e)
        {
         if (CheckHelpFileExistence())
         {
            Help.ShowHelp(this, helpFileName, HelpNavigator.Topic, "pixel_editor.htm");
         }
      }

      /// <summary>
      /// Only Win32Exception is caught here, and other exceptions from Process.Start are not
      /// handled.
      /// </summary>
      private void visitZenriVelOnTheWebToolStripMenuItem_Click(object sender, EventArgs e)
        {
           string url = @"http://www.zenrivel.example/";
           // Mono's shell execute opens no web address, so there the desktop's opener (xdg-open)
           // gets it. Without an opener Process.Start throws, and the address is shown instead.
           try
           {
              if (Environment.OSVersion.Platform == PlatformID.Unix)
                 System.Diagnostics.Process.Start("xdg-open", url);
              else
                 System.Diagnostics.Process.Start(url);
           }
           catch (System.ComponentModel.Win32Exception ex)
           {
              MessageBox.Show(this, ex.Message + "\n\n" + url, "Pixel Editor");
           }
        }

      /// <summary>
      /// Opens the help file's index.
      /// </summary>
      private void indexToolStripMenuItem_Click(object sender, EventArgs e)
        {
         if (CheckHelpFileExistence())
         {
            Help.ShowHelp(this, helpFileName, HelpNavigator.Index);
         }
      }

      private void fastPlaybackMarkerToolStripMenuItem_Click(object sender, EventArgs e)
        {
         // The click does not toggle the check mark itself, so the new value is the opposite of
         // what the drop-down showed.
         bool newValue=!fastPlaybackMarkerToolStripMenuItem.Checked;
            if (SharedOutput.FastPlaybackMarker != newValue)
            {
                SharedOutput.FastPlaybackMarker = newValue;
                PE_Registry.FastPlaybackMarker = newValue;
            }
        }

      /// <summary>
      /// Forwarded to the current tab, and nothing happens without one.
      /// </summary>
      private void fileReferencesToolStripMenuItem_Click(object sender, EventArgs e)
      {
         if (CurrentSeqTabCtl != null)
         {
            CurrentSeqTabCtl.ShowFileReferences();
         }
      }

      /// <summary>
      /// Forwarded to the current tab, and nothing happens without one.
      /// </summary>
      private void previewInformationToolStripMenuItem_Click(object sender, EventArgs e)
      {
         if (CurrentSeqTabCtl != null)
         {
            CurrentSeqTabCtl.ShowPreviewInfo();
         }

      }

        /// <summary>
        /// The dialog starts with the current suffix. Cancel leaves both the field and the stored
        /// setting unchanged.
        /// </summary>
        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (FormPrefSaveAs dlg = new FormPrefSaveAs())
            {
                dlg.Suffix = SaveAsSuffix;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    // The chained assignment updates the field used by Save As and the stored
                    // setting in one step.
                    PE_Registry.SaveAsSuffix = SaveAsSuffix= dlg.Suffix;	// update the settings file
                }
            }
        }

      #region Designer
      /// <summary>
      /// Owns the two context menus, which are disposed through it.
      /// </summary>
      private System.ComponentModel.IContainer components = null;

      /// <summary>
      /// The timer is disposed whether or not disposing is true.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         // The timer is disposed even when components is null, because it is created in code and
         // is not part of components.
         if (dispatchTimer != null)
         {
            dispatchTimer.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Layout: splitContainer1 stacks the menu and splitContainer2 above the sequence tabs.
      /// splitContainer2 puts glControl1 on the left and glControl2 on the right. Both GL controls
      /// share gl_Load and gl_Resize, and all eight recent-file slots share openMRUFile. The right
      /// view carries contextMenuStrip2, while contextMenuStrip1 is only opened from code.
      /// </summary>
      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         this.splitContainer1 = new System.Windows.Forms.SplitContainer();
         this.splitContainer2 = new System.Windows.Forms.SplitContainer();
         this.glControl1 = new OpenTK.GLControl();
         this.glControl2 = new OpenTK.GLControl();
         this.contextMenuStrip2 = new System.Windows.Forms.ContextMenuStrip(this.components);
         this.copyToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
         this.menuStrip1 = new System.Windows.Forms.MenuStrip();
         this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.recentFilesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.file1ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.file2ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.file3ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.file4ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.file5ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.file6ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.file7ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.file8ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.saveCopyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.saveIntensityStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.closeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.sequenceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.openDesignViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.assignPreviewToSequenceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.fileReferencesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.sizeWaveformToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.hideToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.smallToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.mediumToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.largeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.importToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.xLightsImportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.importFromSequenceEditorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.removeSequenceFromSequenceEditorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.managePreviewsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.effectGeneratorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.controlLightstToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.previewPlaybackToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.noPreviewOnPlaybackToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.displayPreviewOnMainWindowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.displayPreviewInSeparateWindowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
         this.showBackgroundImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.forceRefreshToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.fastPlaybackMarkerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.preferencesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.viewHelpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.indexToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.welcomeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.visitZenriVelOnTheWebToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         this.tabControlSeq = new System.Windows.Forms.TabControl();
         this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
         this.copyToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
         this.openFileDialogSeq = new System.Windows.Forms.OpenFileDialog();
         this.previewInformationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
         this.splitContainer1.Panel1.SuspendLayout();
         this.splitContainer1.Panel2.SuspendLayout();
         this.splitContainer1.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
         this.splitContainer2.Panel1.SuspendLayout();
         this.splitContainer2.Panel2.SuspendLayout();
         this.splitContainer2.SuspendLayout();
         this.contextMenuStrip2.SuspendLayout();
         this.menuStrip1.SuspendLayout();
         this.contextMenuStrip1.SuspendLayout();
         this.SuspendLayout();
         // 
         // splitContainer1
         // 
         this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
         this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
         this.splitContainer1.Location = new System.Drawing.Point(0, 0);
         this.splitContainer1.Name = "splitContainer1";
         this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
         this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
         this.splitContainer1.Panel1.Controls.Add(this.menuStrip1);
         this.splitContainer1.Panel2.Controls.Add(this.tabControlSeq);
         this.splitContainer1.Size = new System.Drawing.Size(565, 419);
         this.splitContainer1.SplitterDistance = 156;
         this.splitContainer1.TabIndex = 0;
         // 
         // splitContainer2
         // 
         this.splitContainer2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
         this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
         this.splitContainer2.Location = new System.Drawing.Point(0, 24);
         this.splitContainer2.Name = "splitContainer2";
         this.splitContainer2.Panel1.Controls.Add(this.glControl1);
         this.splitContainer2.Panel2.Controls.Add(this.glControl2);
         this.splitContainer2.Size = new System.Drawing.Size(565, 132);
         this.splitContainer2.SplitterDistance = 340;
         this.splitContainer2.TabIndex = 2;
         // 
         // glControl1
         // 
         this.glControl1.BackColor = System.Drawing.Color.Black;
         this.glControl1.Dock = System.Windows.Forms.DockStyle.Fill;
         this.glControl1.Location = new System.Drawing.Point(0, 0);
         this.glControl1.Name = "glControl1";
         this.glControl1.Size = new System.Drawing.Size(338, 130);
         this.glControl1.TabIndex = 1;
         this.glControl1.TabStop = false;
         this.glControl1.VSync = false;
         this.glControl1.Load += new System.EventHandler(this.gl_Load);
         this.glControl1.Paint += new System.Windows.Forms.PaintEventHandler(this.glControl1_Paint);
         this.glControl1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.glControl1_MouseDown);
         this.glControl1.Resize += new System.EventHandler(this.gl_Resize);
         // 
         // glControl2
         // 
         this.glControl2.AutoSize = true;
         this.glControl2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
         this.glControl2.BackColor = System.Drawing.Color.Black;
         this.glControl2.ContextMenuStrip = this.contextMenuStrip2;
         this.glControl2.Dock = System.Windows.Forms.DockStyle.Fill;
         this.glControl2.Location = new System.Drawing.Point(0, 0);
         this.glControl2.Name = "glControl2";
         this.glControl2.Size = new System.Drawing.Size(219, 130);
         this.glControl2.TabIndex = 3;
         this.glControl2.TabStop = false;
         this.glControl2.VSync = false;
         this.glControl2.Load += new System.EventHandler(this.gl_Load);
         this.glControl2.Paint += new System.Windows.Forms.PaintEventHandler(this.glControl2_Paint);
         this.glControl2.Resize += new System.EventHandler(this.gl_Resize);
         // 
         // contextMenuStrip2
         // 
         this.contextMenuStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyToolStripMenuItem2});
         this.contextMenuStrip2.Name = "contextMenuStrip2";
         this.contextMenuStrip2.ShowImageMargin = false;
         this.contextMenuStrip2.Size = new System.Drawing.Size(78, 26);
         this.contextMenuStrip2.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip2_Opening);
         // 
         // copyToolStripMenuItem2
         // 
         this.copyToolStripMenuItem2.Name = "copyToolStripMenuItem2";
         this.copyToolStripMenuItem2.Size = new System.Drawing.Size(77, 22);
         this.copyToolStripMenuItem2.Text = "Copy";
         this.copyToolStripMenuItem2.Click += new System.EventHandler(this.copyToolStripMenuItem2_Click);
         // 
         // menuStrip1
         // 
         this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.sequenceToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.helpToolStripMenuItem});
         this.menuStrip1.Location = new System.Drawing.Point(0, 0);
         this.menuStrip1.Name = "menuStrip1";
         this.menuStrip1.Size = new System.Drawing.Size(565, 24);
         this.menuStrip1.TabIndex = 0;
         this.menuStrip1.Text = "menuStrip1";
         // 
         // fileToolStripMenuItem
         // 
         this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem,
            this.recentFilesToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.saveCopyToolStripMenuItem,
            this.saveIntensityStripMenuItem,
            this.closeToolStripMenuItem,
            this.exitToolStripMenuItem});
         this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
         this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
         this.fileToolStripMenuItem.Text = "File";
         // 
         // openToolStripMenuItem
         // 
         this.openToolStripMenuItem.Name = "openToolStripMenuItem";
         this.openToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
         this.openToolStripMenuItem.Text = "Open";
         this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
         // 
         // recentFilesToolStripMenuItem
         // 
         this.recentFilesToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.file1ToolStripMenuItem,
            this.file2ToolStripMenuItem,
            this.file3ToolStripMenuItem,
            this.file4ToolStripMenuItem,
            this.file5ToolStripMenuItem,
            this.file6ToolStripMenuItem,
            this.file7ToolStripMenuItem,
            this.file8ToolStripMenuItem});
         this.recentFilesToolStripMenuItem.Name = "recentFilesToolStripMenuItem";
         this.recentFilesToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
         this.recentFilesToolStripMenuItem.Text = "Recent Files";
         // 
         // file1ToolStripMenuItem
         // 
         this.file1ToolStripMenuItem.Name = "file1ToolStripMenuItem";
         this.file1ToolStripMenuItem.Size = new System.Drawing.Size(101, 22);
         this.file1ToolStripMenuItem.Text = "File 1";
         this.file1ToolStripMenuItem.Click += new System.EventHandler(this.openMRUFile);
         // 
         // file2ToolStripMenuItem
         // 
         this.file2ToolStripMenuItem.Name = "file2ToolStripMenuItem";
         this.file2ToolStripMenuItem.Size = new System.Drawing.Size(101, 22);
         this.file2ToolStripMenuItem.Text = "File 2";
         this.file2ToolStripMenuItem.Click += new System.EventHandler(this.openMRUFile);
         // 
         // file3ToolStripMenuItem
         // 
         this.file3ToolStripMenuItem.Name = "file3ToolStripMenuItem";
         this.file3ToolStripMenuItem.Size = new System.Drawing.Size(101, 22);
         this.file3ToolStripMenuItem.Text = "File 3";
         this.file3ToolStripMenuItem.Click += new System.EventHandler(this.openMRUFile);
         // 
         // file4ToolStripMenuItem
         // 
         this.file4ToolStripMenuItem.Name = "file4ToolStripMenuItem";
         this.file4ToolStripMenuItem.Size = new System.Drawing.Size(101, 22);
         this.file4ToolStripMenuItem.Text = "File 4";
         this.file4ToolStripMenuItem.Click += new System.EventHandler(this.openMRUFile);
         // 
         // file5ToolStripMenuItem
         // 
         this.file5ToolStripMenuItem.Name = "file5ToolStripMenuItem";
         this.file5ToolStripMenuItem.Size = new System.Drawing.Size(101, 22);
         this.file5ToolStripMenuItem.Text = "File 5";
         this.file5ToolStripMenuItem.Click += new System.EventHandler(this.openMRUFile);
         // 
         // file6ToolStripMenuItem
         // 
         this.file6ToolStripMenuItem.Name = "file6ToolStripMenuItem";
         this.file6ToolStripMenuItem.Size = new System.Drawing.Size(101, 22);
         this.file6ToolStripMenuItem.Text = "File 6";
         this.file6ToolStripMenuItem.Click += new System.EventHandler(this.openMRUFile);
         // 
         // file7ToolStripMenuItem
         // 
         this.file7ToolStripMenuItem.Name = "file7ToolStripMenuItem";
         this.file7ToolStripMenuItem.Size = new System.Drawing.Size(101, 22);
         this.file7ToolStripMenuItem.Text = "File 7";
         this.file7ToolStripMenuItem.Click += new System.EventHandler(this.openMRUFile);
         // 
         // file8ToolStripMenuItem
         // 
         this.file8ToolStripMenuItem.Name = "file8ToolStripMenuItem";
         this.file8ToolStripMenuItem.Size = new System.Drawing.Size(101, 22);
         this.file8ToolStripMenuItem.Text = "File 8";
         this.file8ToolStripMenuItem.Click += new System.EventHandler(this.openMRUFile);
         // 
         // saveToolStripMenuItem
         // 
         this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
         this.saveToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
         this.saveToolStripMenuItem.Text = "Save";
         this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
         // 
         // saveCopyToolStripMenuItem
         // 
         this.saveCopyToolStripMenuItem.Name = "saveCopyToolStripMenuItem";
         this.saveCopyToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
         this.saveCopyToolStripMenuItem.Text = "Save As";
         this.saveCopyToolStripMenuItem.Click += new System.EventHandler(this.saveCopyToolStripMenuItem_Click);
         // 
         // saveIntensityStripMenuItem
         // 
         this.saveIntensityStripMenuItem.Name = "saveIntensityStripMenuItem";
         this.saveIntensityStripMenuItem.Size = new System.Drawing.Size(173, 22);
         this.saveIntensityStripMenuItem.Text = "Save Intensity Data";
         this.saveIntensityStripMenuItem.Click += new System.EventHandler(this.saveIntensityStripMenuItem_Click);
         // 
         // closeToolStripMenuItem
         // 
         this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
         this.closeToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
         this.closeToolStripMenuItem.Text = "Close";
         this.closeToolStripMenuItem.Click += new System.EventHandler(this.closeToolStripMenuItem_Click);
         // 
         // exitToolStripMenuItem
         // 
         this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
         this.exitToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
         this.exitToolStripMenuItem.Text = "Exit";
         this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
         // 
         // sequenceToolStripMenuItem
         // 
         this.sequenceToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openDesignViewToolStripMenuItem,
            this.assignPreviewToSequenceToolStripMenuItem,
            this.previewInformationToolStripMenuItem,
            this.fileReferencesToolStripMenuItem,
            this.sizeWaveformToolStripMenuItem,
            this.importToolStripMenuItem});
         this.sequenceToolStripMenuItem.Name = "sequenceToolStripMenuItem";
         this.sequenceToolStripMenuItem.Size = new System.Drawing.Size(70, 20);
         this.sequenceToolStripMenuItem.Text = "Sequence";
         // 
         // openDesignViewToolStripMenuItem
         // 
         this.openDesignViewToolStripMenuItem.Name = "openDesignViewToolStripMenuItem";
         this.openDesignViewToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
         this.openDesignViewToolStripMenuItem.Text = "Preview Design";
         this.openDesignViewToolStripMenuItem.Click += new System.EventHandler(this.openDesignViewToolStripMenuItem_Click);
         // 
         // assignPreviewToSequenceToolStripMenuItem
         // 
         this.assignPreviewToSequenceToolStripMenuItem.Name = "assignPreviewToSequenceToolStripMenuItem";
         this.assignPreviewToSequenceToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
         this.assignPreviewToSequenceToolStripMenuItem.Text = "Assign Preview";
         this.assignPreviewToSequenceToolStripMenuItem.Click += new System.EventHandler(this.assignPreviewToSequenceToolStripMenuItem_Click);
         // 
         // fileReferencesToolStripMenuItem
         // 
         this.fileReferencesToolStripMenuItem.Name = "fileReferencesToolStripMenuItem";
         this.fileReferencesToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
         this.fileReferencesToolStripMenuItem.Text = "File References";
         this.fileReferencesToolStripMenuItem.Click += new System.EventHandler(this.fileReferencesToolStripMenuItem_Click);
         // 
         // sizeWaveformToolStripMenuItem
         // 
         this.sizeWaveformToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.hideToolStripMenuItem,
            this.smallToolStripMenuItem,
            this.mediumToolStripMenuItem,
            this.largeToolStripMenuItem});
         this.sizeWaveformToolStripMenuItem.Name = "sizeWaveformToolStripMenuItem";
         this.sizeWaveformToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
         this.sizeWaveformToolStripMenuItem.Text = "Waveform";
         this.sizeWaveformToolStripMenuItem.DropDownOpening += new System.EventHandler(this.sizeWaveformToolStripMenuItem_DropDownOpening);
         // 
         // hideToolStripMenuItem
         // 
         this.hideToolStripMenuItem.Name = "hideToolStripMenuItem";
         this.hideToolStripMenuItem.Size = new System.Drawing.Size(119, 22);
         this.hideToolStripMenuItem.Text = "Hide";
         this.hideToolStripMenuItem.Click += new System.EventHandler(this.hideToolStripMenuItem_Click);
         // 
         // smallToolStripMenuItem
         // 
         this.smallToolStripMenuItem.Name = "smallToolStripMenuItem";
         this.smallToolStripMenuItem.Size = new System.Drawing.Size(119, 22);
         this.smallToolStripMenuItem.Text = "Small";
         this.smallToolStripMenuItem.Click += new System.EventHandler(this.smallToolStripMenuItem_Click);
         // 
         // mediumToolStripMenuItem
         // 
         this.mediumToolStripMenuItem.Name = "mediumToolStripMenuItem";
         this.mediumToolStripMenuItem.Size = new System.Drawing.Size(119, 22);
         this.mediumToolStripMenuItem.Text = "Medium";
         this.mediumToolStripMenuItem.Click += new System.EventHandler(this.mediumToolStripMenuItem_Click);
         // 
         // largeToolStripMenuItem
         // 
         this.largeToolStripMenuItem.Name = "largeToolStripMenuItem";
         this.largeToolStripMenuItem.Size = new System.Drawing.Size(119, 22);
         this.largeToolStripMenuItem.Text = "Large";
         this.largeToolStripMenuItem.Click += new System.EventHandler(this.largeToolStripMenuItem_Click);
         // 
         // importToolStripMenuItem
         // 
         this.importToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.xLightsImportToolStripMenuItem,
            this.importFromSequenceEditorToolStripMenuItem,
            this.removeSequenceFromSequenceEditorToolStripMenuItem});
         this.importToolStripMenuItem.Name = "importToolStripMenuItem";
         this.importToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
         this.importToolStripMenuItem.Text = "Migration Tools";
         // 
         // xLightsImportToolStripMenuItem
         // 
         this.xLightsImportToolStripMenuItem.Name = "xLightsImportToolStripMenuItem";
         this.xLightsImportToolStripMenuItem.Size = new System.Drawing.Size(333, 22);
         this.xLightsImportToolStripMenuItem.Text = "Import from xLights 3";
         this.xLightsImportToolStripMenuItem.Click += new System.EventHandler(this.xLightsImportToolStripMenuItem_Click);
         // 
         // importFromSequenceEditorToolStripMenuItem
         // 
         this.importFromSequenceEditorToolStripMenuItem.Name = "importFromSequenceEditorToolStripMenuItem";
         this.importFromSequenceEditorToolStripMenuItem.Size = new System.Drawing.Size(333, 22);
         this.importFromSequenceEditorToolStripMenuItem.Text = "Import from Sequence Editor";
         this.importFromSequenceEditorToolStripMenuItem.Click += new System.EventHandler(this.importFromSequenceEditorToolStripMenuItem_Click);
         // 
         // removeSequenceFromSequenceEditorToolStripMenuItem
         // 
         this.removeSequenceFromSequenceEditorToolStripMenuItem.Name = "removeSequenceFromSequenceEditorToolStripMenuItem";
         this.removeSequenceFromSequenceEditorToolStripMenuItem.Size = new System.Drawing.Size(333, 22);
         this.removeSequenceFromSequenceEditorToolStripMenuItem.Text = "Remove prop channel data from Sequence Editor";
         this.removeSequenceFromSequenceEditorToolStripMenuItem.Click += new System.EventHandler(this.removeChannelsFromSequenceEditorToolStripMenuItem_Click);
         // 
         // viewToolStripMenuItem
         // 
         this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.managePreviewsToolStripMenuItem,
            this.effectGeneratorToolStripMenuItem,
            this.controlLightstToolStripMenuItem,
            this.previewPlaybackToolStripMenuItem,
            this.preferencesToolStripMenuItem});
         this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
         this.viewToolStripMenuItem.Size = new System.Drawing.Size(48, 20);
         this.viewToolStripMenuItem.Text = "Tools";
         // 
         // managePreviewsToolStripMenuItem
         // 
         this.managePreviewsToolStripMenuItem.Name = "managePreviewsToolStripMenuItem";
         this.managePreviewsToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
         this.managePreviewsToolStripMenuItem.Text = "Manage Previews";
         this.managePreviewsToolStripMenuItem.Click += new System.EventHandler(this.managePreviewsToolStripMenuItem_Click);
         // 
         // effectGeneratorToolStripMenuItem
         // 
         this.effectGeneratorToolStripMenuItem.Name = "effectGeneratorToolStripMenuItem";
         this.effectGeneratorToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
         this.effectGeneratorToolStripMenuItem.Text = "Effect Generator";
         this.effectGeneratorToolStripMenuItem.Click += new System.EventHandler(this.effectGeneratorToolStripMenuItem_Click);
         // 
         // controlLightstToolStripMenuItem
         // 
         this.controlLightstToolStripMenuItem.CheckOnClick = true;
         this.controlLightstToolStripMenuItem.Name = "controlLightstToolStripMenuItem";
         this.controlLightstToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
         this.controlLightstToolStripMenuItem.Text = "Control Lights";
         this.controlLightstToolStripMenuItem.Click += new System.EventHandler(this.controlLightstToolStripMenuItem_Click);
         // 
         // previewPlaybackToolStripMenuItem
         // 
         this.previewPlaybackToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.noPreviewOnPlaybackToolStripMenuItem,
            this.displayPreviewOnMainWindowToolStripMenuItem,
            this.displayPreviewInSeparateWindowToolStripMenuItem,
            this.toolStripSeparator1,
            this.showBackgroundImageToolStripMenuItem,
            this.forceRefreshToolStripMenuItem,
            this.fastPlaybackMarkerToolStripMenuItem});
         this.previewPlaybackToolStripMenuItem.Name = "previewPlaybackToolStripMenuItem";
         this.previewPlaybackToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
         this.previewPlaybackToolStripMenuItem.Text = "Preview Playback";
         this.previewPlaybackToolStripMenuItem.DropDownOpening += new System.EventHandler(this.previewPlaybackToolStripMenuItem_DropDownOpening);
         // 
         // noPreviewOnPlaybackToolStripMenuItem
         // 
         this.noPreviewOnPlaybackToolStripMenuItem.Name = "noPreviewOnPlaybackToolStripMenuItem";
         this.noPreviewOnPlaybackToolStripMenuItem.Size = new System.Drawing.Size(261, 22);
         this.noPreviewOnPlaybackToolStripMenuItem.Text = "No preview on playback";
         this.noPreviewOnPlaybackToolStripMenuItem.Click += new System.EventHandler(this.noPreviewOnPlaybackToolStripMenuItem_Click);
         // 
         // displayPreviewOnMainWindowToolStripMenuItem
         // 
         this.displayPreviewOnMainWindowToolStripMenuItem.Name = "displayPreviewOnMainWindowToolStripMenuItem";
         this.displayPreviewOnMainWindowToolStripMenuItem.Size = new System.Drawing.Size(261, 22);
         this.displayPreviewOnMainWindowToolStripMenuItem.Text = "Display preview on main window";
         this.displayPreviewOnMainWindowToolStripMenuItem.Click += new System.EventHandler(this.displayPreviewOnMainWindowToolStripMenuItem_Click);
         // 
         // displayPreviewInSeparateWindowToolStripMenuItem
         // 
         this.displayPreviewInSeparateWindowToolStripMenuItem.Name = "displayPreviewInSeparateWindowToolStripMenuItem";
         this.displayPreviewInSeparateWindowToolStripMenuItem.Size = new System.Drawing.Size(261, 22);
         this.displayPreviewInSeparateWindowToolStripMenuItem.Text = "Display preview in separate window";
         this.displayPreviewInSeparateWindowToolStripMenuItem.Click += new System.EventHandler(this.displayPreviewInSeparateWindowToolStripMenuItem_Click);
         // 
         // toolStripSeparator1
         // 
         this.toolStripSeparator1.Name = "toolStripSeparator1";
         this.toolStripSeparator1.Size = new System.Drawing.Size(258, 6);
         // 
         // showBackgroundImageToolStripMenuItem
         // 
         this.showBackgroundImageToolStripMenuItem.Name = "showBackgroundImageToolStripMenuItem";
         this.showBackgroundImageToolStripMenuItem.Size = new System.Drawing.Size(261, 22);
         this.showBackgroundImageToolStripMenuItem.Text = "Show background image";
         this.showBackgroundImageToolStripMenuItem.Click += new System.EventHandler(this.showBackgroundImageToolStripMenuItem_Click);
         // 
         // forceRefreshToolStripMenuItem
         // 
         this.forceRefreshToolStripMenuItem.Name = "forceRefreshToolStripMenuItem";
         this.forceRefreshToolStripMenuItem.Size = new System.Drawing.Size(261, 22);
         this.forceRefreshToolStripMenuItem.Text = "Force refresh";
         this.forceRefreshToolStripMenuItem.Click += new System.EventHandler(this.forceRefreshToolStripMenuItem_Click);
         // 
         // fastPlaybackMarkerToolStripMenuItem
         // 
         this.fastPlaybackMarkerToolStripMenuItem.Name = "fastPlaybackMarkerToolStripMenuItem";
         this.fastPlaybackMarkerToolStripMenuItem.Size = new System.Drawing.Size(261, 22);
         this.fastPlaybackMarkerToolStripMenuItem.Text = "Fast playback marker";
         this.fastPlaybackMarkerToolStripMenuItem.Click += new System.EventHandler(this.fastPlaybackMarkerToolStripMenuItem_Click);
         // 
         // preferencesToolStripMenuItem
         // 
         this.preferencesToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveAsToolStripMenuItem});
         this.preferencesToolStripMenuItem.Name = "preferencesToolStripMenuItem";
         this.preferencesToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
         this.preferencesToolStripMenuItem.Text = "Preferences";
         // 
         // saveAsToolStripMenuItem
         // 
         this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
         this.saveAsToolStripMenuItem.Size = new System.Drawing.Size(114, 22);
         this.saveAsToolStripMenuItem.Text = "Save As";
         this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
         // 
         // helpToolStripMenuItem
         // 
         this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.viewHelpToolStripMenuItem,
            this.indexToolStripMenuItem,
            this.welcomeToolStripMenuItem,
            this.visitZenriVelOnTheWebToolStripMenuItem,
            this.aboutToolStripMenuItem});
         this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
         this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
         this.helpToolStripMenuItem.Text = "Help";
         // 
         // viewHelpToolStripMenuItem
         // 
         this.viewHelpToolStripMenuItem.Name = "viewHelpToolStripMenuItem";
         this.viewHelpToolStripMenuItem.Size = new System.Drawing.Size(267, 22);
         this.viewHelpToolStripMenuItem.Text = "Contents";
         this.viewHelpToolStripMenuItem.Click += new System.EventHandler(this.viewHelpToolStripMenuItem_Click);
         // 
         // indexToolStripMenuItem
         // 
         this.indexToolStripMenuItem.Name = "indexToolStripMenuItem";
         this.indexToolStripMenuItem.Size = new System.Drawing.Size(267, 22);
         this.indexToolStripMenuItem.Text = "Index";
         this.indexToolStripMenuItem.Click += new System.EventHandler(this.indexToolStripMenuItem_Click);
         // 
         // welcomeToolStripMenuItem
         // 
         this.welcomeToolStripMenuItem.Name = "welcomeToolStripMenuItem";
         this.welcomeToolStripMenuItem.Size = new System.Drawing.Size(267, 22);
         this.welcomeToolStripMenuItem.Text = "Welcome";
         this.welcomeToolStripMenuItem.Click += new System.EventHandler(this.welcomeToolStripMenuItem_Click);
         // 
         // visitZenriVelOnTheWebToolStripMenuItem
         // 
         this.visitZenriVelOnTheWebToolStripMenuItem.Name = "visitZenriVelOnTheWebToolStripMenuItem";
         this.visitZenriVelOnTheWebToolStripMenuItem.Size = new System.Drawing.Size(267, 22);
         this.visitZenriVelOnTheWebToolStripMenuItem.Text = "Visit ZenriVel on the Web";
         this.visitZenriVelOnTheWebToolStripMenuItem.Click += new System.EventHandler(this.visitZenriVelOnTheWebToolStripMenuItem_Click);
         // 
         // aboutToolStripMenuItem
         // 
         this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
         this.aboutToolStripMenuItem.Size = new System.Drawing.Size(267, 22);
         this.aboutToolStripMenuItem.Text = "About the ZenriVel Pixel Editor";
         this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
         // 
         // tabControlSeq
         // 
         this.tabControlSeq.Dock = System.Windows.Forms.DockStyle.Fill;
         this.tabControlSeq.Location = new System.Drawing.Point(0, 0);
         this.tabControlSeq.Name = "tabControlSeq";
         this.tabControlSeq.SelectedIndex = 0;
         this.tabControlSeq.ShowToolTips = true;
         this.tabControlSeq.Size = new System.Drawing.Size(563, 257);
         this.tabControlSeq.TabIndex = 0;
         this.tabControlSeq.SelectedIndexChanged += new System.EventHandler(this.tabControlSeq_SelectedIndexChanged);
         this.tabControlSeq.Deselecting += new System.Windows.Forms.TabControlCancelEventHandler(this.tabControlSeq_Deselecting);
         this.tabControlSeq.ControlAdded += new System.Windows.Forms.ControlEventHandler(this.tabControlSeq_ControlAdded);
         // 
         // contextMenuStrip1
         // 
         this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyToolStripMenuItem1});
         this.contextMenuStrip1.Name = "contextMenuStrip1";
         this.contextMenuStrip1.ShowImageMargin = false;
         this.contextMenuStrip1.Size = new System.Drawing.Size(78, 26);
         // 
         // copyToolStripMenuItem1
         // 
         this.copyToolStripMenuItem1.Name = "copyToolStripMenuItem1";
         this.copyToolStripMenuItem1.Size = new System.Drawing.Size(77, 22);
         this.copyToolStripMenuItem1.Text = "Copy";
         this.copyToolStripMenuItem1.Click += new System.EventHandler(this.copyToolStripMenuItem1_Click);
         // 
         // openFileDialogSeq
         // 
         this.openFileDialogSeq.Filter = "LOR Sequence (*.lms, *.las)|*.lms;*.las";
         // 
         // previewInformationToolStripMenuItem
         // 
         this.previewInformationToolStripMenuItem.Name = "previewInformationToolStripMenuItem";
         this.previewInformationToolStripMenuItem.Size = new System.Drawing.Size(181, 22);
         this.previewInformationToolStripMenuItem.Text = "Preview Information";
         this.previewInformationToolStripMenuItem.Click += new System.EventHandler(this.previewInformationToolStripMenuItem_Click);
         // 
         // Form1
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.ClientSize = new System.Drawing.Size(565, 419);
         this.Controls.Add(this.splitContainer1);
         this.MainMenuStrip = this.menuStrip1;
         this.Name = "Form1";
         this.SaveLocationID = "FormBase";
         this.Text = "ZenriVel Pixel Editor";
         this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
         this.Load += new System.EventHandler(this.Form1_Load);
         this.Shown += new System.EventHandler(this.Form1_Shown);
         this.splitContainer1.Panel1.ResumeLayout(false);
         this.splitContainer1.Panel1.PerformLayout();
         this.splitContainer1.Panel2.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
         this.splitContainer1.ResumeLayout(false);
         this.splitContainer2.Panel1.ResumeLayout(false);
         this.splitContainer2.Panel2.ResumeLayout(false);
         this.splitContainer2.Panel2.PerformLayout();
         ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
         this.splitContainer2.ResumeLayout(false);
         this.contextMenuStrip2.ResumeLayout(false);
         this.menuStrip1.ResumeLayout(false);
         this.menuStrip1.PerformLayout();
         this.contextMenuStrip1.ResumeLayout(false);
         this.ResumeLayout(false);
      }

      private System.Windows.Forms.SplitContainer splitContainer1;
      private System.Windows.Forms.MenuStrip menuStrip1;
      private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
      /// <summary>
      /// Each page holds one PE_SequenceTab_Control as its first control, and getSeqTabCtl relies
      /// on that.
      /// </summary>
      private System.Windows.Forms.TabControl tabControlSeq;
      private System.Windows.Forms.ToolStripMenuItem closeToolStripMenuItem;
      private System.Windows.Forms.OpenFileDialog openFileDialogSeq;
      private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem sequenceToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem openDesignViewToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem assignPreviewToSequenceToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem effectGeneratorToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem sizeWaveformToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem hideToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem smallToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem mediumToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem largeToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem managePreviewsToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem saveIntensityStripMenuItem;
      /// <summary>
      /// Its drop-down must hold only menu items, because UpdateMRUMenu casts each one.
      /// </summary>
      private System.Windows.Forms.ToolStripMenuItem recentFilesToolStripMenuItem;
      /// <summary>
      /// The eight slots are filled by position from mruFiles, so the list shows at most eight
      /// entries.
      /// </summary>
      private System.Windows.Forms.ToolStripMenuItem file1ToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem file2ToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem file3ToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem file4ToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem file5ToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem file6ToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem file7ToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem file8ToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem importToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem xLightsImportToolStripMenuItem;
      /// <summary>
      /// Its Checked state is the switch for CommClient.Enabled.
      /// </summary>
      private System.Windows.Forms.ToolStripMenuItem controlLightstToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem saveCopyToolStripMenuItem;
      private System.Windows.Forms.SplitContainer splitContainer2;
      /// <summary>
      /// The left view. Its name must end in 1, because gl_Load derives the GL_loaded index from
      /// the last character.
      /// </summary>
      private OpenTK.GLControl glControl1;
      /// <summary>
      /// The right view. Its name must end in 2 for the same reason.
      /// </summary>
      private OpenTK.GLControl glControl2;
      private System.Windows.Forms.ToolStripMenuItem welcomeToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem importFromSequenceEditorToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem removeSequenceFromSequenceEditorToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem previewPlaybackToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem noPreviewOnPlaybackToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem displayPreviewOnMainWindowToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem displayPreviewInSeparateWindowToolStripMenuItem;
      private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
      private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem1;
      private System.Windows.Forms.ContextMenuStrip contextMenuStrip2;
      private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem2;
      private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
      /// <summary>
      /// Hidden every time the playback drop-down opens.
      /// </summary>
      private System.Windows.Forms.ToolStripMenuItem forceRefreshToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem showBackgroundImageToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem viewHelpToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem visitZenriVelOnTheWebToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem indexToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem fastPlaybackMarkerToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem fileReferencesToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem preferencesToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
      private System.Windows.Forms.ToolStripMenuItem previewInformationToolStripMenuItem;
      #endregion
   }
}
