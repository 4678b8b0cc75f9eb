using System.Drawing;
using System.Windows.Forms;

namespace ZenriVel.PixelEditor.Controls
{
    /// <summary>
    /// A picture on a tool strip; a PictureBox (not a button image) so an animated image plays.
    /// </summary>
    public class ToolStripPictureBox : ToolStripControlHost
    {
        public ToolStripPictureBox() : base(new PictureBox { Size = new Size(16, 16), SizeMode = PictureBoxSizeMode.Zoom })
        {
        }

        public Image PictureBoxImage
        {
            get { return ((PictureBox)Control).Image; }
            set { ((PictureBox)Control).Image = value; }
        }
    }
}
