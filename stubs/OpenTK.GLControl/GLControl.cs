using System;
using System.Windows.Forms;

namespace OpenTK
{
    /// <summary>SKELETON (issue 5)</summary>
    public class GLControl : UserControl
    {
        public bool VSync { get; set; }
        public void MakeCurrent() { throw new NotImplementedException(); }
        public void SwapBuffers() { throw new NotImplementedException(); }
    }
}
