/*
 * Builds a plain-text summary of one preview and shows it read-only in a scrolling, unwrapped text
 * box. The caller constructs the form, calls SetInfo with the preview, then shows it. SetInfo
 * replaces the whole text, so a second call gives a fresh summary rather than adding to the old
 * one.
 */
using System.Linq;
using System.Text;
using ZenriVel.DotNetShared;
using ZenriVel.PixelEditor.Core;

namespace ZenriVel.PixelEditor
{
   /// <summary>
   /// Sequence > Preview Information: what the sequence's preview holds.
   /// </summary>
   public class FormPreviewInfo : FormBase
   {
      public FormPreviewInfo()
      {
         InitializeComponent();
      }

      public void SetInfo(PreviewClass preview)
      {
         StringBuilder sb = new StringBuilder();
         sb.AppendLine("Preview: " + preview.Name);
         sb.AppendLine("Background image: " + (string.IsNullOrEmpty(preview.BackgroundFile) ? "none" : preview.BackgroundFile));
         // The format keeps up to three decimals and drops trailing zeros, so 1.7777 shows as
         // 1.778 and 2.0 shows as 2.
         sb.AppendLine("Aspect ratio: " + preview.AspectRatio.ToString("0.###"));
         sb.AppendLine("Props: " + preview.Props.Count + ", groups: " + preview.Groups.Count);
         // Both totals are sums over the props, so a preview with no props shows 0 for each.
         sb.AppendLine("Pixels: " + preview.Props.Sum(p => p.PixelCount) + ", channels: " + preview.Props.Sum(p => p.ChannelCount));
         sb.AppendLine();
         foreach (PropClass p in preview.Props)
         {
            sb.AppendLine(p.Name + ": " + p.Columns + " x " + p.Rows + " " + p.StringType + ", " + p.PixelCount + " pixels, " +
               p.ChannelCount + " channels, unit " + p.Unit + " from circuit " + p.FirstCircuit);
         }
         // Groups come after all props, and each lists its member names comma-separated.
         foreach (PropGroup g in preview.Groups)
         {
            sb.AppendLine(g.Name + " (group, " + g.Arrangement + "): " + string.Join(", ", g.PropNames));
         }
         textBoxInfo.Text = sb.ToString();
      }

      #region Designer
      private void InitializeComponent()
      {
         this.textBoxInfo = new System.Windows.Forms.TextBox();
         this.buttonOK = new System.Windows.Forms.Button();
         this.SuspendLayout();
         // 
         // textBoxInfo
         // 
         this.textBoxInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
         this.textBoxInfo.Location = new System.Drawing.Point(12, 12);
         this.textBoxInfo.Multiline = true;
         this.textBoxInfo.Name = "textBoxInfo";
         this.textBoxInfo.ReadOnly = true;
         this.textBoxInfo.ScrollBars = System.Windows.Forms.ScrollBars.Both;
         this.textBoxInfo.Size = new System.Drawing.Size(460, 250);
         this.textBoxInfo.TabIndex = 1;
         this.textBoxInfo.WordWrap = false;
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
         // FormPreviewInfo
         // 
         this.AcceptButton = this.buttonOK;
         this.CancelButton = this.buttonOK;
         this.ClientSize = new System.Drawing.Size(484, 307);
         this.Controls.Add(this.textBoxInfo);
         this.Controls.Add(this.buttonOK);
         this.MinimizeBox = false;
         this.Name = "FormPreviewInfo";
         this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
         this.Text = "Preview Information";
         this.ResumeLayout(false);
         this.PerformLayout();
      }

      private System.Windows.Forms.TextBox textBoxInfo;
      private System.Windows.Forms.Button buttonOK;
      #endregion
   }
}
