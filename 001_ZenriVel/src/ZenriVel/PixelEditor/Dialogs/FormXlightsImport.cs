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
   /// prop of Preview; the tab imports the mapped columns.
   /// </summary>
   public class FormXlightsImport : FormBase
   {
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
         ColumnProp.Items.Clear();
         ColumnProp.Items.Add(string.Empty);
         if (Preview != null)
            ColumnProp.Items.AddRange(Preview.Props.Select(p => p.Name).ToArray());
         dataGridViewMap.Rows.Clear();
         XElement header = xml.Root.Elements("tr").FirstOrDefault();
         if (header != null)
         {
            foreach (XElement td in header.Elements("td").Skip(1))
            {
               dataGridViewMap.Rows.Add(td.Value.Trim(), string.Empty);
            }
         }
      }

      /// <summary>Column index of each mapped model, with the name of its prop.</summary>
      public Dictionary<int, string> GetMapping()
      {
         Dictionary<int, string> map = new Dictionary<int, string>();
         foreach (DataGridViewRow row in dataGridViewMap.Rows)
         {
            string prop = row.Cells[1].Value as string;
            if (!string.IsNullOrEmpty(prop))
               map.Add(row.Index + 1, prop);
         }
         return map;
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
         this.dataGridViewMap = new System.Windows.Forms.DataGridView();
         this.ColumnModel = new System.Windows.Forms.DataGridViewTextBoxColumn();
         this.ColumnProp = new System.Windows.Forms.DataGridViewComboBoxColumn();
         this.buttonOK = new System.Windows.Forms.Button();
         this.buttonCancel = new System.Windows.Forms.Button();
         ((System.ComponentModel.ISupportInitialize)(this.dataGridViewMap)).BeginInit();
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
         // dataGridViewMap
         // 
         this.dataGridViewMap.AllowUserToAddRows = false;
         this.dataGridViewMap.AllowUserToDeleteRows = false;
         this.dataGridViewMap.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
         this.dataGridViewMap.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
         this.dataGridViewMap.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnModel,
            this.ColumnProp});
         this.dataGridViewMap.Location = new System.Drawing.Point(12, 42);
         this.dataGridViewMap.Name = "dataGridViewMap";
         this.dataGridViewMap.RowHeadersVisible = false;
         this.dataGridViewMap.Size = new System.Drawing.Size(460, 220);
         this.dataGridViewMap.TabIndex = 2;
         // 
         // ColumnModel
         // 
         this.ColumnModel.HeaderText = "xLights model";
         this.ColumnModel.Name = "ColumnModel";
         this.ColumnModel.ReadOnly = true;
         // 
         // ColumnProp
         // 
         this.ColumnProp.HeaderText = "Prop";
         this.ColumnProp.Name = "ColumnProp";
         // 
         // buttonOK
         // 
         this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
         this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
         this.buttonOK.Location = new System.Drawing.Point(316, 272);
         this.buttonOK.Name = "buttonOK";
         this.buttonOK.Size = new System.Drawing.Size(75, 23);
         this.buttonOK.TabIndex = 3;
         this.buttonOK.Text = "Import";
         // 
         // buttonCancel
         // 
         this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
         this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         this.buttonCancel.Location = new System.Drawing.Point(397, 272);
         this.buttonCancel.Name = "buttonCancel";
         this.buttonCancel.Size = new System.Drawing.Size(75, 23);
         this.buttonCancel.TabIndex = 4;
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
         this.Controls.Add(this.dataGridViewMap);
         this.Controls.Add(this.buttonOK);
         this.Controls.Add(this.buttonCancel);
         this.MinimizeBox = false;
         this.Name = "FormXlightsImport";
         this.Text = "Import from xLights 3";
         ((System.ComponentModel.ISupportInitialize)(this.dataGridViewMap)).EndInit();
         this.ResumeLayout(false);
         this.PerformLayout();
      }

      private System.Windows.Forms.Label labelFile;
      private System.Windows.Forms.TextBox textBoxFile;
      private System.Windows.Forms.Button buttonBrowse;
      private System.Windows.Forms.DataGridView dataGridViewMap;
      private System.Windows.Forms.DataGridViewTextBoxColumn ColumnModel;
      private System.Windows.Forms.DataGridViewComboBoxColumn ColumnProp;
      private System.Windows.Forms.Button buttonOK;
      private System.Windows.Forms.Button buttonCancel;
      #endregion
   }
}
