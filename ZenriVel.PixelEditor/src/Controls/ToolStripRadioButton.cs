using System;
using System.Windows.Forms;

namespace ZenriVel.PixelEditor.Controls
{
    /// <summary>
    /// A tool strip button that acts as one of a group of choices: the radio buttons of one tool
    /// strip form the group, and exactly the last one clicked is checked.
    /// </summary>
    public class ToolStripRadioButton : ToolStripButton
    {
        protected override void OnClick(EventArgs e)
        {
            foreach (ToolStripItem item in Owner.Items)
            {
                ToolStripRadioButton other = item as ToolStripRadioButton;
                if (other != null && other != this)
                    other.Checked = false;
            }
            // Checked before the Click handlers run, so they already see the new choice.
            Checked = true;
            base.OnClick(e);
        }
    }
}
