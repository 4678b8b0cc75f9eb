/*
 * Adds, renames, deletes and opens the previews in SharedObjects.previews, and edits that
 * collection in place instead of keeping its own copy. After every change FillList rebuilds the
 * list box from the collection, so the list matches it after each action. Add and rename both go
 * through AskName. AskName loops on an input box and calls back with each name; the callback
 * returns null on success or an error text, and that text heads the next prompt. Each callback
 * runs CheckName before it changes anything.
 */
using System;
using System.Windows.Forms;
using ZenriVel.DotNetShared;
using ZenriVel.PixelEditor.Core;

namespace ZenriVel.PixelEditor
{
   /// <summary>
   /// Tools > Manage Previews: the previews of the settings file, added, renamed, deleted and
   /// opened in the design view here. Form1 saves the settings when it closes.
   /// </summary>
   public class FormPreviewListDialog : FormBase
   {
      public FormPreviewListDialog()
      {
         InitializeComponent();
         // The list box exists only after InitializeComponent, so the list can only be filled
         // here.
         FillList();
      }

      /// <summary>
      /// Adds a preview of that name; returns null, or the reason when the name is empty or
      /// already used.
      /// </summary>
      public string AddPreview(string name)
      {
         string error = CheckName(name);
         if (error == null)
         {
            PreviewClass preview = new PreviewClass();
            preview.Name = name;
            // The preview goes into the shared collection itself; the form keeps no copy of it.
            SharedObjects.previews.Add(preview);
            FillList();
         }
         return error;
      }

      /// <summary>Returns null, or the reason when the name is empty or already used.</summary>
      public string RenamePreview(PreviewClass preview, string name)
      {
         string error = CheckName(name);
         if (error == null)
         {
            // The object is renamed in place, and the list is refilled so that its shown Name
            // changes too.
            preview.Name = name;
            FillList();
         }
         return error;
      }

      private static string CheckName(string name)
      {
         // Whitespace-only names are refused, as well as null and empty ones.
         if (string.IsNullOrWhiteSpace(name))
            return "Enter a name. ";
         // The messages end in a space so that the prompt can follow them directly.
         if (SharedObjects.previews.Find(name) != null)
            return "That name is already in use. ";
         return null;
      }

      private void FillList()
      {
         listBoxPreviews.Items.Clear();
         foreach (PreviewClass preview in SharedObjects.previews)
         {
            listBoxPreviews.Items.Add(preview);
         }
      }

      /// <summary>
      /// This is null when nothing is selected, and every handler that uses it checks for that.
      /// </summary>
      private PreviewClass SelectedPreview
      {
         get { return listBoxPreviews.SelectedItem as PreviewClass; }
      }

      /// <summary>
      /// Asks for a name until one is accepted or the user cancels; the reason a name was refused
      /// heads the next prompt.
      /// </summary>
      private void AskName(string prompt, Func<string, string> tryName)
      {
         string name;
         // Starting from an empty string rather than null makes the loop run at least once and
         // gives the first prompt no prefix.
         string error = string.Empty;
         // Once tryName returns null the loop ends without another box, and Cancel also ends it.
         // For example, a name already in use returns "That name is already in use. ", so the next
         // box reads "That name is already in use. New preview name:".
         while (error != null && ZenriVel.PixelEditor.Controls.InputBox.ShowDialog("Preview", error + prompt, out name) == DialogResult.OK)
         {
            error = tryName(name);
         }
      }

      private void buttonAdd_Click(object sender, EventArgs e)
      {
         AskName("New preview name:", AddPreview);
      }

      private void buttonRename_Click(object sender, EventArgs e)
      {
         PreviewClass preview = SelectedPreview;
         if (preview != null)
            AskName("New name:", n => RenamePreview(preview, n));
      }

      private void buttonDelete_Click(object sender, EventArgs e)
      {
         PreviewClass preview = SelectedPreview;
         // Nothing happens when no row is selected or the answer is No.
         if (preview != null && MessageBox.Show(this, "Delete the preview \"" + preview.Name + "\"?", "Manage Previews",
            MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
         {
            SharedObjects.previews.Remove(preview);
            FillList();
         }
      }

      /// <summary>
      /// The list's double-click is also wired here, so the event arguments are not used.
      /// </summary>
      private void buttonDesign_Click(object sender, EventArgs e)
      {
         PreviewClass preview = SelectedPreview;
         if (preview != null)
         {
            // The selected object itself is passed in, and the dialog is disposed once it closes.
            using (FormPreviewDesign dlg = new FormPreviewDesign(preview))
            {
               dlg.ShowDialog(this);
            }
         }
      }

      #region Designer
      private void InitializeComponent()
      {
         this.listBoxPreviews = new System.Windows.Forms.ListBox();
         this.buttonAdd = new System.Windows.Forms.Button();
         this.buttonRename = new System.Windows.Forms.Button();
         this.buttonDelete = new System.Windows.Forms.Button();
         this.buttonDesign = new System.Windows.Forms.Button();
         this.buttonClose = new System.Windows.Forms.Button();
         this.SuspendLayout();
         // 
         // listBoxPreviews
         // 
         this.listBoxPreviews.DisplayMember = "Name";
         this.listBoxPreviews.Location = new System.Drawing.Point(12, 12);
         this.listBoxPreviews.Name = "listBoxPreviews";
         this.listBoxPreviews.Size = new System.Drawing.Size(250, 212);
         this.listBoxPreviews.TabIndex = 0;
         this.listBoxPreviews.DoubleClick += new System.EventHandler(this.buttonDesign_Click);
         // 
         // buttonAdd
         // 
         this.buttonAdd.Location = new System.Drawing.Point(272, 12);
         this.buttonAdd.Name = "buttonAdd";
         this.buttonAdd.Size = new System.Drawing.Size(90, 23);
         this.buttonAdd.TabIndex = 1;
         this.buttonAdd.Text = "Add...";
         this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
         // 
         // buttonRename
         // 
         this.buttonRename.Location = new System.Drawing.Point(272, 41);
         this.buttonRename.Name = "buttonRename";
         this.buttonRename.Size = new System.Drawing.Size(90, 23);
         this.buttonRename.TabIndex = 2;
         this.buttonRename.Text = "Rename...";
         this.buttonRename.Click += new System.EventHandler(this.buttonRename_Click);
         // 
         // buttonDelete
         // 
         this.buttonDelete.Location = new System.Drawing.Point(272, 70);
         this.buttonDelete.Name = "buttonDelete";
         this.buttonDelete.Size = new System.Drawing.Size(90, 23);
         this.buttonDelete.TabIndex = 3;
         this.buttonDelete.Text = "Delete";
         this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
         // 
         // buttonDesign
         // 
         this.buttonDesign.Location = new System.Drawing.Point(272, 99);
         this.buttonDesign.Name = "buttonDesign";
         this.buttonDesign.Size = new System.Drawing.Size(90, 23);
         this.buttonDesign.TabIndex = 4;
         this.buttonDesign.Text = "Design...";
         this.buttonDesign.Click += new System.EventHandler(this.buttonDesign_Click);
         // 
         // buttonClose
         // 
         this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.OK;
         this.buttonClose.Location = new System.Drawing.Point(272, 201);
         this.buttonClose.Name = "buttonClose";
         this.buttonClose.Size = new System.Drawing.Size(90, 23);
         this.buttonClose.TabIndex = 5;
         this.buttonClose.Text = "Close";
         // 
         // FormPreviewListDialog
         // 
         this.AcceptButton = this.buttonClose;
         this.CancelButton = this.buttonClose;
         this.ClientSize = new System.Drawing.Size(374, 236);
         this.Controls.Add(this.listBoxPreviews);
         this.Controls.Add(this.buttonAdd);
         this.Controls.Add(this.buttonRename);
         this.Controls.Add(this.buttonDelete);
         this.Controls.Add(this.buttonDesign);
         this.Controls.Add(this.buttonClose);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "FormPreviewListDialog";
         this.Text = "Manage Previews";
         this.ResumeLayout(false);
      }

      private System.Windows.Forms.ListBox listBoxPreviews;
      private System.Windows.Forms.Button buttonAdd;
      private System.Windows.Forms.Button buttonRename;
      private System.Windows.Forms.Button buttonDelete;
      private System.Windows.Forms.Button buttonDesign;
      private System.Windows.Forms.Button buttonClose;
      #endregion
   }
}
