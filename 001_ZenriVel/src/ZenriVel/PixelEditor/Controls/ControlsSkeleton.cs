using System;
using System.Drawing;
using System.Windows.Forms;

// SKELETON (issue 6): helper "exe-tab" replaces this file with one file per control.
namespace ZenriVel.PixelEditor.Controls
{
    public static class InputBox
    {
        public static DialogResult ShowDialog(string title, string prompt, out string text) { throw new NotImplementedException(); }
    }

    public class ToolStripRadioButton : ToolStripButton { }

    public class ToolStripPictureBox : ToolStripControlHost
    {
        public ToolStripPictureBox() : base(new PictureBox()) { }
        public Image PictureBoxImage { get; set; }
    }

    public class PE_ListBox_NoScroll : ListBox { }

    public class PE_Timeline_Animation_Control : UserControl
    {
        public event EventHandler ZoomChanged;
        public Color MarkerColor { get; set; }
        public Color TimelineBackColor { get; set; }
        public Color WaveColor { get; set; }
        public float WaveWidth { get; set; }
        public int TimelineHeight { get; set; }
        public string UserMessage { get; set; }
        public double StartPct { get { throw new NotImplementedException(); } }
        public void InitTimeline(int totalCentiseconds) { throw new NotImplementedException(); }
        public virtual void LoadMediaFile(string filename) { throw new NotImplementedException(); }
        public void FitToScreen() { throw new NotImplementedException(); }
        public int Pixel2Centisecond(int x) { throw new NotImplementedException(); }
        public int Centisecond2Pixel(int centisecond) { throw new NotImplementedException(); }
        public void VisibleTickRange(out int firstTick, out int lastTick) { throw new NotImplementedException(); }
        public void MovePercent(double fraction) { throw new NotImplementedException(); }
        public void ZoomIn(int numerator, int denominator) { throw new NotImplementedException(); }
        public void ZoomOut(int numerator, int denominator) { throw new NotImplementedException(); }
    }

    public class PE_Timeline_Audio_Control : PE_Timeline_Animation_Control { }
}
