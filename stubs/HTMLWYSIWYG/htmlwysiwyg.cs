using System;
using System.Windows.Forms;

namespace HTMLWYSIWYG
{
    /// <summary>SKELETON (issue 2)</summary>
    public class htmlwysiwyg : UserControl
    {
        public event EventHandler BodyChanged;
        public bool ShowFontSizeButton { get; set; }
        public bool ShowIndentButton { get; set; }
        public bool ShowOutdentButton { get; set; }
        public bool ShowNewButton { get; set; }
        public bool ShowPrintButton { get; set; }
        public bool ShowJustifyButton { get; set; }
        public bool ShowSeparators { get; set; }
        public string getHTML() { throw new NotImplementedException(); }
        public void setHTML(string html) { throw new NotImplementedException(); }
    }
}
