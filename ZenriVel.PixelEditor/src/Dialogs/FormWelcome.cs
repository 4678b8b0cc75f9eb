/*
 * Shows fixed getting-started text with one Close button, which Enter and Escape also trigger. The
 * button calls Close itself rather than setting a DialogResult, so it also closes the window when
 * it is shown modeless.
 */
using ZenriVel.DotNetShared;

namespace ZenriVel.PixelEditor
{
   /// <summary>
   /// Shown once on the first start (no settings yet) and from Help > Welcome; it is modeless, so
   /// the user can follow its steps with it open.
   /// </summary>
   public class FormWelcome : FormBase
   {
      public FormWelcome()
      {
         InitializeComponent();
      }

      #region Designer
      private void InitializeComponent()
      {
         this.labelWelcome = new System.Windows.Forms.Label();
         this.buttonClose = new System.Windows.Forms.Button();
         this.SuspendLayout();
         // 
         // labelWelcome
         // 
         this.labelWelcome.Location = new System.Drawing.Point(12, 12);
         this.labelWelcome.Name = "labelWelcome";
         this.labelWelcome.Size = new System.Drawing.Size(396, 190);
         this.labelWelcome.Text = "Welcome to the ZenriVel Pixel Editor.\n\n" +
            "1. Tools > Manage Previews: add a preview and design its props in the Design view.\n\n" +
            "2. File > Open: open a sequence of the Sequence Editor and choose the preview it uses.\n\n" +
            "3. Select cells of the grid and press E to choose an effect in the Effect Generator; " +
            "the buttons above the grid play the sequence.\n\n" +
            "Help > Welcome shows this window again.";
         // 
         // buttonClose
         // 
         this.buttonClose.Location = new System.Drawing.Point(333, 210);
         this.buttonClose.Name = "buttonClose";
         this.buttonClose.Size = new System.Drawing.Size(75, 23);
         this.buttonClose.TabIndex = 0;
         this.buttonClose.Text = "Close";
         this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
         // 
         // FormWelcome
         // 
         this.AcceptButton = this.buttonClose;
         this.CancelButton = this.buttonClose;
         this.ClientSize = new System.Drawing.Size(420, 245);
         this.Controls.Add(this.labelWelcome);
         this.Controls.Add(this.buttonClose);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "FormWelcome";
         this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
         this.Text = "Welcome";
         this.ResumeLayout(false);
      }

      private System.Windows.Forms.Label labelWelcome;
      private System.Windows.Forms.Button buttonClose;
      #endregion

      private void buttonClose_Click(object sender, System.EventArgs e)
      {
         Close();
      }
   }
}
