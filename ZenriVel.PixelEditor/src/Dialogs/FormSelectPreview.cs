/*
 * Lists the names of the shared previews and, after the dialog closes, hands back the chosen name
 * through SelectedName.
 */
using ZenriVel.DotNetShared;
using ZenriVel.PixelEditor.Core;

namespace ZenriVel.PixelEditor
{
   /// <summary>
   /// Chooses the preview of a sequence among those of the settings file. OK with nothing chosen
   /// gives an empty name: the sequence then has no preview.
   /// </summary>
   public class FormSelectPreview : FormBase
   {
      public FormSelectPreview()
      {
         InitializeComponent();
         listBoxPreviews.Items.AddRange(SharedObjects.previews.NameList().ToArray());
      }

      public string SelectedName
      {
         // The items are name strings, so any selection casts to a string; with no selection the
         // result is string.Empty.
         get { return listBoxPreviews.SelectedItem as string ?? string.Empty; }
      }

      private void listBoxPreviews_DoubleClick(object sender, System.EventArgs e)
      {
         // Setting DialogResult closes the modal dialog with OK, but only when a row is selected.
         if (listBoxPreviews.SelectedItem != null)
         {
            DialogResult = System.Windows.Forms.DialogResult.OK;
         }
      }

      #region Designer
      private void InitializeComponent()
      {
         this.labelPrompt = new System.Windows.Forms.Label();
         this.listBoxPreviews = new System.Windows.Forms.ListBox();
         this.buttonOK = new System.Windows.Forms.Button();
         this.buttonCancel = new System.Windows.Forms.Button();
         this.SuspendLayout();
         // 
         // labelPrompt
         // 
         this.labelPrompt.AutoSize = true;
         this.labelPrompt.Location = new System.Drawing.Point(12, 9);
         this.labelPrompt.Name = "labelPrompt";
         this.labelPrompt.Text = "Choose the preview this sequence uses:";
         // 
         // listBoxPreviews
         // 
         this.listBoxPreviews.Location = new System.Drawing.Point(15, 28);
         this.listBoxPreviews.Name = "listBoxPreviews";
         this.listBoxPreviews.Size = new System.Drawing.Size(277, 160);
         this.listBoxPreviews.TabIndex = 0;
         this.listBoxPreviews.DoubleClick += new System.EventHandler(this.listBoxPreviews_DoubleClick);
         // 
         // buttonOK
         // 
         this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
         this.buttonOK.Location = new System.Drawing.Point(136, 200);
         this.buttonOK.Name = "buttonOK";
         this.buttonOK.Size = new System.Drawing.Size(75, 23);
         this.buttonOK.TabIndex = 1;
         this.buttonOK.Text = "OK";
         // 
         // buttonCancel
         // 
         this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         this.buttonCancel.Location = new System.Drawing.Point(217, 200);
         this.buttonCancel.Name = "buttonCancel";
         this.buttonCancel.Size = new System.Drawing.Size(75, 23);
         this.buttonCancel.TabIndex = 2;
         this.buttonCancel.Text = "Cancel";
         // 
         // FormSelectPreview
         // 
         this.AcceptButton = this.buttonOK;
         this.CancelButton = this.buttonCancel;
         this.ClientSize = new System.Drawing.Size(304, 235);
         this.Controls.Add(this.labelPrompt);
         this.Controls.Add(this.listBoxPreviews);
         this.Controls.Add(this.buttonOK);
         this.Controls.Add(this.buttonCancel);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "FormSelectPreview";
         this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
         this.Text = "Select Preview";
         this.ResumeLayout(false);
         this.PerformLayout();
      }

      private System.Windows.Forms.Label labelPrompt;
      private System.Windows.Forms.ListBox listBoxPreviews;
      private System.Windows.Forms.Button buttonOK;
      private System.Windows.Forms.Button buttonCancel;
      #endregion
   }
}
