using System.Drawing;
using System.Windows.Forms;

namespace ZenriVel.PixelEditor.Controls
{
    /// <summary>
    /// Asks for one line of text in a small modal window.
    /// </summary>
    public static class InputBox
    {
        /// <summary>
        /// text is what was typed, whichever button closed the window; the caller decides by the
        /// result whether to use it.
        /// </summary>
        public static DialogResult ShowDialog(string title, string prompt, out string text)
        {
            using (Form form = new Form())
            {
                Label label = new Label { Text = prompt, AutoSize = true, Location = new Point(9, 9) };
                TextBox box = new TextBox { Location = new Point(12, 32), Width = 300 };
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(156, 64) };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(237, 64) };
                form.Text = title;
                form.ClientSize = new Size(324, 96);
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.ShowInTaskbar = false;
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                form.Controls.AddRange(new Control[] { label, box, ok, cancel });
                DialogResult result = form.ShowDialog();
                text = box.Text;
                return result;
            }
        }
    }
}
