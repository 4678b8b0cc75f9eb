using System;
using System.Threading.Tasks;
using ZenriVel.DotNetShared;
using ZenriVel.PixelEditor.Core;

namespace ZenriVel.PixelEditor
{
   /// <summary>
   /// Loads Sequence on a worker thread while it is shown, so the window stays painted during a
   /// long load, then closes itself. Warnings holds what the load reported.
   /// </summary>
   public class FormLoadFileWait : FormBase
   {
      private string warnings = string.Empty;

      public FormLoadFileWait()
      {
         InitializeComponent();
      }

      public SequenceClass Sequence { get; set; }

      public string Warnings
      {
         get { return warnings; }
      }

      /// <summary>
      /// An exception is kept as the warning text: the sequence then is not loaded, and the tab
      /// shows it as the error.
      /// </summary>
      public void LoadSequence()
      {
         try
         {
            warnings = Sequence.Load();
         }
         catch (Exception ex)
         {
            warnings = ex.Message;
         }
      }

      private void FormLoadFileWait_Shown(object sender, EventArgs e)
      {
         Task.Run(new Action(LoadSequence)).ContinueWith(t => BeginInvoke(new Action(Close)));
      }

      #region Designer
      private void InitializeComponent()
      {
         this.labelLoading = new System.Windows.Forms.Label();
         this.progressBar1 = new System.Windows.Forms.ProgressBar();
         this.SuspendLayout();
         // 
         // labelLoading
         // 
         this.labelLoading.AutoSize = true;
         this.labelLoading.Location = new System.Drawing.Point(12, 15);
         this.labelLoading.Name = "labelLoading";
         this.labelLoading.Text = "Loading the sequence, please wait...";
         // 
         // progressBar1
         // 
         this.progressBar1.Location = new System.Drawing.Point(15, 40);
         this.progressBar1.Name = "progressBar1";
         this.progressBar1.Size = new System.Drawing.Size(300, 20);
         this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
         // 
         // FormLoadFileWait
         // 
         this.ClientSize = new System.Drawing.Size(330, 75);
         this.ControlBox = false;
         this.Controls.Add(this.labelLoading);
         this.Controls.Add(this.progressBar1);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
         this.Name = "FormLoadFileWait";
         this.ShowInTaskbar = false;
         this.Text = "Pixel Editor";
         this.Shown += new System.EventHandler(this.FormLoadFileWait_Shown);
         this.ResumeLayout(false);
         this.PerformLayout();
      }

      private System.Windows.Forms.Label labelLoading;
      private System.Windows.Forms.ProgressBar progressBar1;
      #endregion
   }
}
