/*
 * Lists every file a sequence references in a two-column list view, with Yes or MISSING beside it
 * depending on whether the file exists when the Sequence property is set. The rows are built only
 * inside that setter, so a file that appears or disappears later shows its old state until the
 * sequence is set again. The single OK button serves as both the accept and the cancel button.
 */
using System.IO;
using ZenriVel.DotNetShared;
using ZenriVel.PixelEditor.Core;

namespace ZenriVel.PixelEditor
{
   /// <summary>
   /// Sequence > File References: each file the sequence uses, and whether it is there.
   /// </summary>
   public class FormFileReferences : FormBase
   {
      private SequenceClass sequence;

      public FormFileReferences()
      {
         InitializeComponent();
      }

      public SequenceClass Sequence
      {
         get { return sequence; }
         set
         {
            sequence = value;
            // Clearing first means a second assignment replaces the rows instead of adding to
            // them.
            listViewFiles.Items.Clear();
            foreach (string file in sequence.GetReferencedFiles())
            {
               listViewFiles.Items.Add(new System.Windows.Forms.ListViewItem(new string[] { file, File.Exists(file) ? "Yes" : "MISSING" }));
            }
         }
      }

      #region Designer
      private void InitializeComponent()
      {
         this.listViewFiles = new System.Windows.Forms.ListView();
         this.columnHeaderFile = new System.Windows.Forms.ColumnHeader();
         this.columnHeaderExists = new System.Windows.Forms.ColumnHeader();
         this.buttonOK = new System.Windows.Forms.Button();
         this.SuspendLayout();
         // 
         // listViewFiles
         // 
         this.listViewFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
         this.listViewFiles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderFile,
            this.columnHeaderExists});
         this.listViewFiles.FullRowSelect = true;
         this.listViewFiles.Location = new System.Drawing.Point(12, 12);
         this.listViewFiles.Name = "listViewFiles";
         this.listViewFiles.Size = new System.Drawing.Size(560, 250);
         this.listViewFiles.TabIndex = 1;
         this.listViewFiles.View = System.Windows.Forms.View.Details;
         // 
         // columnHeaderFile
         // 
         this.columnHeaderFile.Text = "File";
         this.columnHeaderFile.Width = 470;
         // 
         // columnHeaderExists
         // 
         this.columnHeaderExists.Text = "Exists";
         this.columnHeaderExists.Width = 70;
         // 
         // buttonOK
         // 
         this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
         this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
         this.buttonOK.Location = new System.Drawing.Point(497, 272);
         this.buttonOK.Name = "buttonOK";
         this.buttonOK.Size = new System.Drawing.Size(75, 23);
         this.buttonOK.TabIndex = 0;
         this.buttonOK.Text = "OK";
         // 
         // FormFileReferences
         // 
         this.AcceptButton = this.buttonOK;
         this.CancelButton = this.buttonOK;
         this.ClientSize = new System.Drawing.Size(584, 307);
         this.Controls.Add(this.listViewFiles);
         this.Controls.Add(this.buttonOK);
         this.MinimizeBox = false;
         this.Name = "FormFileReferences";
         this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
         this.Text = "File References";
         this.ResumeLayout(false);
      }

      private System.Windows.Forms.ListView listViewFiles;
      private System.Windows.Forms.ColumnHeader columnHeaderFile;
      private System.Windows.Forms.ColumnHeader columnHeaderExists;
      private System.Windows.Forms.Button buttonOK;
      #endregion
   }
}
