/*
 * Shows the props that PropsWithSEChannelData returns for a sequence in a checked list, and
 * returns the ones the user checks. The caller calls SetSequence before showing the dialog and
 * GetCheckedSeqProps after it closes. The protected constructor lets a derived form reuse this
 * layout with its own title and prompt.
 */
using System.Collections.Generic;
using System.Linq;
using ZenriVel.DotNetShared;
using ZenriVel.PixelEditor.Core;

namespace ZenriVel.PixelEditor
{
   /// <summary>
   /// Sequence > Migration Tools > Import from Sequence Editor: the props whose channels hold data
   /// in the show file; the ones checked are migrated. FormSEChannelDelete asks the same way.
   /// </summary>
   public class FormSEChannelMigration : FormBase
   {
      public FormSEChannelMigration()
         : this("Import from Sequence Editor", "Check the props whose Sequence Editor channel data becomes Pixel Editor effects:")
      {
      }

      protected FormSEChannelMigration(string title, string prompt)
      {
         InitializeComponent();
         Text = title;
         labelPrompt.Text = prompt;
      }

      public void SetSequence(SequenceClass seq)
      {
         // The list is cleared first, so a second call replaces the list and drops any checks.
         checkedListBoxProps.Items.Clear();
         foreach (SequencePropPE prop in seq.PropsWithSEChannelData())
         {
            checkedListBoxProps.Items.Add(prop);
         }
      }

      public List<SequencePropPE> GetCheckedSeqProps()
      {
         // The checked props come back in list order, and the list is empty when none is checked.
         return checkedListBoxProps.CheckedItems.Cast<SequencePropPE>().ToList();
      }

      #region Designer
      private void InitializeComponent()
      {
         this.labelPrompt = new System.Windows.Forms.Label();
         this.checkedListBoxProps = new System.Windows.Forms.CheckedListBox();
         this.buttonOK = new System.Windows.Forms.Button();
         this.buttonCancel = new System.Windows.Forms.Button();
         this.SuspendLayout();
         // 
         // labelPrompt
         // 
         this.labelPrompt.Location = new System.Drawing.Point(12, 9);
         this.labelPrompt.Name = "labelPrompt";
         this.labelPrompt.Size = new System.Drawing.Size(330, 30);
         // 
         // checkedListBoxProps
         // 
         this.checkedListBoxProps.CheckOnClick = true;
         this.checkedListBoxProps.DisplayMember = "PropName";
         this.checkedListBoxProps.Location = new System.Drawing.Point(15, 42);
         this.checkedListBoxProps.Name = "checkedListBoxProps";
         this.checkedListBoxProps.Size = new System.Drawing.Size(327, 199);
         this.checkedListBoxProps.TabIndex = 0;
         // 
         // buttonOK
         // 
         this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
         this.buttonOK.Location = new System.Drawing.Point(186, 252);
         this.buttonOK.Name = "buttonOK";
         this.buttonOK.Size = new System.Drawing.Size(75, 23);
         this.buttonOK.TabIndex = 1;
         this.buttonOK.Text = "OK";
         // 
         // buttonCancel
         // 
         this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         this.buttonCancel.Location = new System.Drawing.Point(267, 252);
         this.buttonCancel.Name = "buttonCancel";
         this.buttonCancel.Size = new System.Drawing.Size(75, 23);
         this.buttonCancel.TabIndex = 2;
         this.buttonCancel.Text = "Cancel";
         // 
         // FormSEChannelMigration
         // 
         this.AcceptButton = this.buttonOK;
         this.CancelButton = this.buttonCancel;
         this.ClientSize = new System.Drawing.Size(354, 287);
         this.Controls.Add(this.labelPrompt);
         this.Controls.Add(this.checkedListBoxProps);
         this.Controls.Add(this.buttonOK);
         this.Controls.Add(this.buttonCancel);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "FormSEChannelMigration";
         this.ResumeLayout(false);
      }

      private System.Windows.Forms.Label labelPrompt;
      private System.Windows.Forms.CheckedListBox checkedListBoxProps;
      private System.Windows.Forms.Button buttonOK;
      private System.Windows.Forms.Button buttonCancel;
      #endregion
   }
}
