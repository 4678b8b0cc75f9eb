using System.Reflection;
using System.Windows.Forms;

namespace ZenriVel.PixelEditor.Controls
{
    /// <summary>
    /// The prop list beside the grid. It shows no scroll bar of its own: the tab scrolls it with
    /// its own bar and the wheel, so the list and the grid always show the same rows.
    /// </summary>
    public class PE_ListBox_NoScroll : ListBox
    {
        private const int WS_VSCROLL = 0x00200000;

        public PE_ListBox_NoScroll()
        {
            // Mono draws the bar as a child scroll bar of the list that it shows whenever the
            // items overflow, whatever the window style; it is hidden again each time.
            ScrollBar bar = typeof(ListBox).GetField("vscrollbar", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(this) as ScrollBar;
            if (bar != null)
                bar.VisibleChanged += (sender, e) => bar.Visible = false;
        }

        /// <summary>
        /// Windows gives a list box its bar only with this style.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.Style &= ~WS_VSCROLL;
                return cp;
            }
        }
    }
}
