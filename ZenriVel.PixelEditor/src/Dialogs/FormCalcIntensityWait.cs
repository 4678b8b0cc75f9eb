using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZenriVel.DotNetShared;
using ZenriVel.PixelEditor.Core;

namespace ZenriVel.PixelEditor
{
   /// <summary>
   /// Migrates the props of MigrationList from the Sequence Editor's channel data, or removes that
   /// data for the props of RemovalList, once it is shown; it closes with OK, or with Abort and
   /// LastErrorMessage when the work failed. The work runs on the UI thread, because the
   /// sequence's change events reach the tab's and the main window's controls.
   /// </summary>
   public class FormCalcIntensityWait : FormBase
   {
      private string lastErrorMessage = string.Empty;

      public FormCalcIntensityWait()
      {
         InitializeComponent();
      }

      public List<SequencePropPE> MigrationList { get; set; }
      public List<SequencePropPE> RemovalList { get; set; }

      public string LastErrorMessage
      {
         get { return lastErrorMessage; }
      }

      /// <summary>
      /// The first failure stops the run: the props before it stay done.
      /// </summary>
      public DialogResult Run()
      {
         try
         {
            if (MigrationList != null)
            {
               foreach (SequencePropPE prop in MigrationList)
               {
                  prop.Sequence.MigrateFromSequenceEditor(prop);
               }
            }
            if (RemovalList != null)
            {
               foreach (SequencePropPE prop in RemovalList)
               {
                  prop.Sequence.RemoveSequenceEditorChannelData(prop);
               }
            }
            return DialogResult.OK;
         }
         catch (Exception ex)
         {
            lastErrorMessage = ex.Message;
            return DialogResult.Abort;
         }
      }

      private void FormCalcIntensityWait_Shown(object sender, EventArgs e)
      {
         BeginInvoke(new Action(() => DialogResult = Run()));
      }

      #region Designer
      private void InitializeComponent()
      {
         this.labelWorking = new System.Windows.Forms.Label();
         this.progressBar1 = new System.Windows.Forms.ProgressBar();
         this.SuspendLayout();
         // 
         // labelWorking
         // 
         this.labelWorking.AutoSize = true;
         this.labelWorking.Location = new System.Drawing.Point(12, 15);
         this.labelWorking.Name = "labelWorking";
         this.labelWorking.Text = "Updating the props\' channel data, please wait...";
         // 
         // progressBar1
         // 
         this.progressBar1.Location = new System.Drawing.Point(15, 40);
         this.progressBar1.Name = "progressBar1";
         this.progressBar1.Size = new System.Drawing.Size(300, 20);
         this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
         // 
         // FormCalcIntensityWait
         // 
         this.ClientSize = new System.Drawing.Size(330, 75);
         this.ControlBox = false;
         this.Controls.Add(this.labelWorking);
         this.Controls.Add(this.progressBar1);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
         this.Name = "FormCalcIntensityWait";
         this.ShowInTaskbar = false;
         this.Text = "Pixel Editor";
         this.Shown += new System.EventHandler(this.FormCalcIntensityWait_Shown);
         this.ResumeLayout(false);
         this.PerformLayout();
      }

      private System.Windows.Forms.Label labelWorking;
      private System.Windows.Forms.ProgressBar progressBar1;
      #endregion
   }
}
