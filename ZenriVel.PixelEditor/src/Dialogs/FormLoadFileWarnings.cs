/*
 * Shows load warnings in a read-only, unwrapped multiline box with both scroll bars; WarningText
 * reads and writes that box directly, so the form keeps no state of its own, and OK or Escape
 * closes it.
 */
using ZenriVel.DotNetShared;

namespace ZenriVel.PixelEditor
{
   /// <summary>
   /// The warnings a sequence's load gave, shown after it opened.
   /// </summary>
   public class FormLoadFileWarnings : FormBase
   {
      public FormLoadFileWarnings()
      {
         InitializeComponent();
      }

      public string WarningText
      {
         get { return textBoxWarnings.Text; }
         set { textBoxWarnings.Text = value; }
      }

      #region Designer
      private void InitializeComponent()
      {
         this.textBoxWarnings = new System.Windows.Forms.TextBox();
         this.buttonOK = new System.Windows.Forms.Button();
         this.SuspendLayout();
         // 
         // textBoxWarnings
         // 
         this.textBoxWarnings.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
         this.textBoxWarnings.Location = new System.Drawing.Point(12, 12);
         this.textBoxWarnings.Multiline = true;
         this.textBoxWarnings.Name = "textBoxWarnings";
         this.textBoxWarnings.ReadOnly = true;
         this.textBoxWarnings.ScrollBars = System.Windows.Forms.ScrollBars.Both;
         this.textBoxWarnings.Size = new System.Drawing.Size(460, 250);
         this.textBoxWarnings.TabIndex = 1;
         this.textBoxWarnings.WordWrap = false;
         // 
         // buttonOK
         // 
         this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
         this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
         this.buttonOK.Location = new System.Drawing.Point(397, 272);
         this.buttonOK.Name = "buttonOK";
         this.buttonOK.Size = new System.Drawing.Size(75, 23);
         this.buttonOK.TabIndex = 0;
         this.buttonOK.Text = "OK";
         // 
         // FormLoadFileWarnings
         // 
         this.AcceptButton = this.buttonOK;
         this.CancelButton = this.buttonOK;
         this.ClientSize = new System.Drawing.Size(484, 307);
         this.Controls.Add(this.textBoxWarnings);
         this.Controls.Add(this.buttonOK);
         this.MinimizeBox = false;
         this.Name = "FormLoadFileWarnings";
         this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
         this.Text = "Sequence Loaded With Warnings";
         this.ResumeLayout(false);
         this.PerformLayout();
      }

      private System.Windows.Forms.TextBox textBoxWarnings;
      private System.Windows.Forms.Button buttonOK;
      #endregion
   }
}
