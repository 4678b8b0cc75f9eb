// Stands in for the HTML WYSIWYG editor control: a text box editing the HTML as it is written.
using System;
using System.Windows.Forms;

namespace HTMLWYSIWYG
{
    public class htmlwysiwyg : UserControl
    {
        private readonly TextBox textBox = new TextBox();
        private bool settingHtml;

        public htmlwysiwyg()
        {
            textBox.Multiline = true;
            textBox.Dock = DockStyle.Fill;
            textBox.TextChanged += delegate
            {
                if (!settingHtml && BodyChanged != null)
                {
                    BodyChanged(this, EventArgs.Empty);
                }
            };
            Controls.Add(textBox);
        }

        /// <summary>
        /// Raised when the user edits the HTML, not when setHTML puts it in.
        /// </summary>
        public event EventHandler BodyChanged;

        // This editor has no tool bar, so the flags for its buttons are only kept.
        public bool ShowFontSizeButton { get; set; }
        public bool ShowIndentButton { get; set; }
        public bool ShowOutdentButton { get; set; }
        public bool ShowNewButton { get; set; }
        public bool ShowPrintButton { get; set; }
        public bool ShowJustifyButton { get; set; }
        public bool ShowSeparators { get; set; }

        public string getHTML()
        {
            return textBox.Text;
        }

        public void setHTML(string html)
        {
            settingHtml = true;
            textBox.Text = html;
            settingHtml = false;
        }
    }
}
