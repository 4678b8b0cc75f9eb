/*
 * Edits one suffix string through the Suffix property, which reads and writes the text box
 * directly. The dialog returns OK or Cancel, and whatever text is in the box is given back as
 * typed, including an empty one.
 */
using ZenriVel.DotNetShared;

namespace ZenriVel.PixelEditor
{
   /// <summary>
   /// Tools > Preferences > Save As: the suffix File > Save As adds to the file name of the copy.
   /// </summary>
   public class FormPrefSaveAs : FormBase
   {
      public FormPrefSaveAs()
      {
         InitializeComponent();
      }

      public string Suffix
      {
         get { return textBoxSuffix.Text; }
         set { textBoxSuffix.Text = value; }
      }

      #region Designer
      private void InitializeComponent()
      {
         this.labelSuffix = new System.Windows.Forms.Label();
         this.textBoxSuffix = new System.Windows.Forms.TextBox();
         this.buttonOK = new System.Windows.Forms.Button();
         this.buttonCancel = new System.Windows.Forms.Button();
         this.SuspendLayout();
         // 
         // labelSuffix
         // 
         this.labelSuffix.AutoSize = true;
         this.labelSuffix.Location = new System.Drawing.Point(12, 15);
         this.labelSuffix.Name = "labelSuffix";
         this.labelSuffix.Text = "Suffix that Save As adds to the file name:";
         // 
         // textBoxSuffix
         // 
         this.textBoxSuffix.Location = new System.Drawing.Point(15, 35);
         this.textBoxSuffix.Name = "textBoxSuffix";
         this.textBoxSuffix.Size = new System.Drawing.Size(277, 20);
         this.textBoxSuffix.TabIndex = 0;
         // 
         // buttonOK
         // 
         this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
         this.buttonOK.Location = new System.Drawing.Point(136, 70);
         this.buttonOK.Name = "buttonOK";
         this.buttonOK.Size = new System.Drawing.Size(75, 23);
         this.buttonOK.TabIndex = 1;
         this.buttonOK.Text = "OK";
         // 
         // buttonCancel
         // 
         this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         this.buttonCancel.Location = new System.Drawing.Point(217, 70);
         this.buttonCancel.Name = "buttonCancel";
         this.buttonCancel.Size = new System.Drawing.Size(75, 23);
         this.buttonCancel.TabIndex = 2;
         this.buttonCancel.Text = "Cancel";
         // 
         // FormPrefSaveAs
         // 
         this.AcceptButton = this.buttonOK;
         this.CancelButton = this.buttonCancel;
         this.ClientSize = new System.Drawing.Size(304, 105);
         this.Controls.Add(this.labelSuffix);
         this.Controls.Add(this.textBoxSuffix);
         this.Controls.Add(this.buttonOK);
         this.Controls.Add(this.buttonCancel);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "FormPrefSaveAs";
         this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
         this.Text = "Save As Preferences";
         this.ResumeLayout(false);
         this.PerformLayout();
      }

      private System.Windows.Forms.Label labelSuffix;
      private System.Windows.Forms.TextBox textBoxSuffix;
      private System.Windows.Forms.Button buttonOK;
      private System.Windows.Forms.Button buttonCancel;
      #endregion
   }
}
