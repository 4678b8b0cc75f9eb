/*
 * Loads an exported table into an XDocument and lists each header cell after the first as a model
 * row with an empty prop cell. The user picks a prop for the selected row from a drop-down filled
 * with the Preview's prop names. Preview must be set before LoadFile, because the drop-down is
 * filled only there. After the dialog closes with OK, the caller reads xLightsXML and GetMapping
 * to learn which column goes to which prop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using ZenriVel.DotNetShared;
using ZenriVel.PixelEditor.Core;

namespace ZenriVel.PixelEditor
{
   /// <summary>
   /// Sequence > Migration Tools > Import from xLights 3: an exported table of tr rows of td cells,
   /// the first row the header (the time, then one column a model). Each model can be mapped to a
   /// prop of Preview (chosen below the list for the selected model); the tab imports the mapped
   /// columns.
   /// </summary>
   public class FormXlightsImport : FormBase
   {
      /// <summary>
      /// This is null until LoadFile succeeds, and a load that throws leaves the earlier document
      /// in place.
      /// </summary>
      private XDocument xml;

      public FormXlightsImport()
      {
         InitializeComponent();
      }

      public PreviewClass Preview { get; set; }

      public XDocument xLightsXML
      {
         get { return xml; }
      }

      /// <summary>
      /// Reads the file and lists its models, each mapped to no prop (a sequence without a
      /// preview has no props to offer); a file that is not XML throws.
      /// </summary>
      public void LoadFile(string filename)
      {
         xml = XDocument.Load(filename);
         textBoxFile.Text = filename;
         comboBoxProp.Items.Clear();
         // The empty first entry lets a model be unmapped again, and GetMapping skips rows whose
         // prop text is empty.
         comboBoxProp.Items.Add(string.Empty);
         if (Preview != null)
            comboBoxProp.Items.AddRange(Preview.Props.Select(p => p.Name).ToArray());
         listViewMap.Items.Clear();
         // Elements finds only direct children of the root, so a table nested deeper yields no
         // models.
         XElement header = xml.Root.Elements("tr").FirstOrDefault();
         if (header != null)
         {
            // Skip(1) drops the time column, so list row i stands for table column i + 1.
            foreach (XElement td in header.Elements("td").Skip(1))
            {
               listViewMap.Items.Add(new ListViewItem(new string[] { td.Value.Trim(), string.Empty }));
            }
         }
      }

      /// <summary>Column index of each mapped model, with the name of its prop.</summary>
      public Dictionary<int, string> GetMapping()
      {
         Dictionary<int, string> map = new Dictionary<int, string>();
         foreach (ListViewItem item in listViewMap.Items)
         {
            // Index + 1 turns the row back into its column: the first model, row 0, is column 1.
            if (item.SubItems[1].Text.Length > 0)
               map.Add(item.Index + 1, item.SubItems[1].Text);
         }
         return map;
      }

      private void listViewMap_SelectedIndexChanged(object sender, EventArgs e)
      {
         // Showing the row's prop raises comboBoxProp_SelectedIndexChanged, which writes the same
         // text back to the row.
         if (listViewMap.SelectedItems.Count > 0)
            comboBoxProp.SelectedItem = listViewMap.SelectedItems[0].SubItems[1].Text;
      }

      private void comboBoxProp_SelectedIndexChanged(object sender, EventArgs e)
      {
         // MultiSelect is off, so at most one row changes.
         foreach (ListViewItem item in listViewMap.SelectedItems)
         {
            item.SubItems[1].Text = comboBoxProp.Text;
         }
      }

      private void buttonBrowse_Click(object sender, EventArgs e)
      {
         using (OpenFileDialog dlg = new OpenFileDialog())
         {
            dlg.Filter = "xLights export (*.xml)|*.xml|All files (*.*)|*.*";
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
               try
               {
                  LoadFile(dlg.FileName);
               }
               catch (Exception ex)
               {
                  // When the load fails, the list and the file box keep their earlier contents.
                  MessageBox.Show(this, "Unable to read " + dlg.FileName + ":\n\n" + ex.Message, "Import from xLights 3");
               }
            }
         }
      }

      #region Designer
      private void InitializeComponent()
      {
         this.labelFile = new System.Windows.Forms.Label();
         this.textBoxFile = new System.Windows.Forms.TextBox();
         this.buttonBrowse = new System.Windows.Forms.Button();
         this.listViewMap = new System.Windows.Forms.ListView();
         this.columnHeaderModel = new System.Windows.Forms.ColumnHeader();
         this.columnHeaderProp = new System.Windows.Forms.ColumnHeader();
         this.labelProp = new System.Windows.Forms.Label();
         this.comboBoxProp = new System.Windows.Forms.ComboBox();
         this.buttonOK = new System.Windows.Forms.Button();
         this.buttonCancel = new System.Windows.Forms.Button();
         this.SuspendLayout();
         // 
         // labelFile
         // 
         this.labelFile.AutoSize = true;
         this.labelFile.Location = new System.Drawing.Point(12, 15);
         this.labelFile.Name = "labelFile";
         this.labelFile.Text = "xLights file:";
         // 
         // textBoxFile
         // 
         this.textBoxFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
         this.textBoxFile.Location = new System.Drawing.Point(80, 12);
         this.textBoxFile.Name = "textBoxFile";
         this.textBoxFile.ReadOnly = true;
         this.textBoxFile.Size = new System.Drawing.Size(311, 20);
         this.textBoxFile.TabIndex = 0;
         // 
         // buttonBrowse
         // 
         this.buttonBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
         this.buttonBrowse.Location = new System.Drawing.Point(397, 10);
         this.buttonBrowse.Name = "buttonBrowse";
         this.buttonBrowse.Size = new System.Drawing.Size(75, 23);
         this.buttonBrowse.TabIndex = 1;
         this.buttonBrowse.Text = "Browse...";
         this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
         // 
         // listViewMap
         // 
         this.listViewMap.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
         this.listViewMap.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderModel,
            this.columnHeaderProp});
         this.listViewMap.FullRowSelect = true;
         this.listViewMap.HideSelection = false;
         this.listViewMap.Location = new System.Drawing.Point(12, 42);
         this.listViewMap.MultiSelect = false;
         this.listViewMap.Name = "listViewMap";
         this.listViewMap.Size = new System.Drawing.Size(460, 190);
         this.listViewMap.TabIndex = 2;
         this.listViewMap.View = System.Windows.Forms.View.Details;
         this.listViewMap.SelectedIndexChanged += new System.EventHandler(this.listViewMap_SelectedIndexChanged);
         // 
         // columnHeaderModel
         // 
         this.columnHeaderModel.Text = "xLights model";
         this.columnHeaderModel.Width = 225;
         // 
         // columnHeaderProp
         // 
         this.columnHeaderProp.Text = "Prop";
         this.columnHeaderProp.Width = 225;
         // 
         // labelProp
         // 
         this.labelProp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
         this.labelProp.AutoSize = true;
         this.labelProp.Location = new System.Drawing.Point(12, 244);
         this.labelProp.Name = "labelProp";
         this.labelProp.Text = "Prop of the selected model:";
         // 
         // comboBoxProp
         // 
         this.comboBoxProp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
         this.comboBoxProp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.comboBoxProp.Location = new System.Drawing.Point(175, 241);
         this.comboBoxProp.Name = "comboBoxProp";
         this.comboBoxProp.Size = new System.Drawing.Size(200, 21);
         this.comboBoxProp.TabIndex = 3;
         this.comboBoxProp.SelectedIndexChanged += new System.EventHandler(this.comboBoxProp_SelectedIndexChanged);
         // 
         // buttonOK
         // 
         this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
         this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
         this.buttonOK.Location = new System.Drawing.Point(316, 272);
         this.buttonOK.Name = "buttonOK";
         this.buttonOK.Size = new System.Drawing.Size(75, 23);
         this.buttonOK.TabIndex = 4;
         this.buttonOK.Text = "Import";
         // 
         // buttonCancel
         // 
         this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
         this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         this.buttonCancel.Location = new System.Drawing.Point(397, 272);
         this.buttonCancel.Name = "buttonCancel";
         this.buttonCancel.Size = new System.Drawing.Size(75, 23);
         this.buttonCancel.TabIndex = 5;
         this.buttonCancel.Text = "Cancel";
         // 
         // FormXlightsImport
         // 
         this.AcceptButton = this.buttonOK;
         this.CancelButton = this.buttonCancel;
         this.ClientSize = new System.Drawing.Size(484, 307);
         this.Controls.Add(this.labelFile);
         this.Controls.Add(this.textBoxFile);
         this.Controls.Add(this.buttonBrowse);
         this.Controls.Add(this.listViewMap);
         this.Controls.Add(this.labelProp);
         this.Controls.Add(this.comboBoxProp);
         this.Controls.Add(this.buttonOK);
         this.Controls.Add(this.buttonCancel);
         this.MinimizeBox = false;
         this.Name = "FormXlightsImport";
         this.Text = "Import from xLights 3";
         this.ResumeLayout(false);
         this.PerformLayout();
      }

      private System.Windows.Forms.Label labelFile;
      private System.Windows.Forms.TextBox textBoxFile;
      private System.Windows.Forms.Button buttonBrowse;
      /// <summary>
      /// Each row's second subitem holds the prop name that GetMapping reads.
      /// </summary>
      private System.Windows.Forms.ListView listViewMap;
      private System.Windows.Forms.ColumnHeader columnHeaderModel;
      private System.Windows.Forms.ColumnHeader columnHeaderProp;
      private System.Windows.Forms.Label labelProp;
      private System.Windows.Forms.ComboBox comboBoxProp;
      /// <summary>
      /// Its DialogResult only closes the dialog, and the import itself is left to the caller.
      /// </summary>
      private System.Windows.Forms.Button buttonOK;
      private System.Windows.Forms.Button buttonCancel;
      #endregion
   }
}
