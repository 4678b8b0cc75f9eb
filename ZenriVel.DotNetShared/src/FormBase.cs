using System;
using System.Windows.Forms;

namespace ZenriVel.DotNetShared
{
    /// <summary>
    /// A form that comes back where the user left it: with a SaveLocationID its place and size are
    /// restored when it loads and recorded when it closes (FormLocations keeps them).
    /// </summary>
    public class FormBase : Form
    {
        public string SaveLocationID { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            if (!string.IsNullOrEmpty(SaveLocationID))
            {
                FormLocations.Restore(this, SaveLocationID);
            }
            base.OnLoad(e);
        }

        /// <summary>
        /// Recorded before the FormClosing handlers run, so a handler that saves the locations
        /// (Form1 does) already writes this form's place.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (!string.IsNullOrEmpty(SaveLocationID))
            {
                FormLocations.Record(this, SaveLocationID);
            }
            base.OnFormClosing(e);
        }
    }
}
