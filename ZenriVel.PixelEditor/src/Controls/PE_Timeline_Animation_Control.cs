using System;
using System.Drawing;
using System.Windows.Forms;
using ZenriVel.PixelEditor.Effects;

namespace ZenriVel.PixelEditor.Controls
{
    /// <summary>
    /// The time ruler over the grid. It holds the view of the sequence that the grid shares: the
    /// first visible centisecond and the centiseconds to a pixel; ZoomChanged tells of every change.
    /// </summary>
    public class PE_Timeline_Animation_Control : UserControl
    {
        /// <summary>
        /// The ruler's steps in centiseconds; the first whose labels stand MinLabelSpacing apart is used.
        /// </summary>
        private static readonly int[] RulerSteps = { 1, 2, 5, 10, 20, 50, 100, 200, 500, 1000, 1500, 3000, 6000, 12000, 30000, 60000 };
        private const int MinLabelSpacing = 70;
        private const double MinCentisecondsPerPixel = 0.1;

        private int m_TotalCentiseconds;
        private double m_StartCentisecond;
        private double m_CentisecondsPerPixel = 1;
        private string m_UserMessage;

        public PE_Timeline_Animation_Control()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
        }

        public event EventHandler ZoomChanged;

        public Color MarkerColor { get; set; }
        public Color TimelineBackColor { get; set; }
        public Color WaveColor { get; set; }
        public float WaveWidth { get; set; }
        /// <summary>
        /// The ruler's height at the top; the rest of the control is for the waveform.
        /// </summary>
        public int TimelineHeight { get; set; }

        /// <summary>
        /// Shown across the control while set, e.g. while the audio loads.
        /// </summary>
        public string UserMessage
        {
            get { return m_UserMessage; }
            set
            {
                m_UserMessage = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The first visible centisecond as a fraction of the sequence.
        /// </summary>
        public double StartPct
        {
            get { return m_TotalCentiseconds > 0 ? m_StartCentisecond / m_TotalCentiseconds : 0; }
            set { SetView(value * m_TotalCentiseconds, m_CentisecondsPerPixel); }
        }

        public void InitTimeline(int totalCentiseconds)
        {
            m_TotalCentiseconds = totalCentiseconds;
            FitToScreen();
        }

        /// <summary>
        /// An animation has no media file; only the audio timeline loads one, and the tab makes that
        /// one for every sequence with music.
        /// </summary>
        public virtual void LoadMediaFile(string filename)
        {
            throw new NotSupportedException("An animation timeline has no media file to load: " + filename);
        }

        public void FitToScreen()
        {
            SetView(0, double.MaxValue);
        }

        public int Pixel2Centisecond(int x)
        {
            return (int)(m_StartCentisecond + x * m_CentisecondsPerPixel);
        }

        public int Centisecond2Pixel(int centisecond)
        {
            return (int)Math.Round((centisecond - m_StartCentisecond) / m_CentisecondsPerPixel);
        }

        /// <summary>
        /// The effect ticks from the left edge to the right edge, the last one no later than the
        /// sequence's end.
        /// </summary>
        public void VisibleTickRange(out int firstTick, out int lastTick)
        {
            firstTick = Pixel2Centisecond(0) / EffectBaseClass.TimerCSec;
            lastTick = Math.Min(m_TotalCentiseconds, Pixel2Centisecond(Width)) / EffectBaseClass.TimerCSec;
        }

        /// <summary>
        /// Moves the view by a fraction of its own width; negative moves left.
        /// </summary>
        public void MovePercent(double fraction)
        {
            SetView(m_StartCentisecond + fraction * Width * m_CentisecondsPerPixel, m_CentisecondsPerPixel);
        }

        /// <summary>
        /// Moves the view the least that brings the centisecond into it.
        /// </summary>
        public void ShowCentisecond(int centisecond)
        {
            double span = Width * m_CentisecondsPerPixel;
            SetView(Math.Max(centisecond - span, Math.Min(centisecond, m_StartCentisecond)), m_CentisecondsPerPixel);
        }

        /// <summary>
        /// The visible span is multiplied by numerator / denominator, around the middle of the view.
        /// </summary>
        public void ZoomIn(int numerator, int denominator)
        {
            Zoom((double)numerator / denominator);
        }

        /// <summary>
        /// The same ratio as ZoomIn: ZoomOut(10, 9) undoes ZoomIn(9, 10).
        /// </summary>
        public void ZoomOut(int numerator, int denominator)
        {
            Zoom((double)numerator / denominator);
        }

        private void Zoom(double ratio)
        {
            double middle = m_StartCentisecond + Width * m_CentisecondsPerPixel / 2;
            double perPixel = m_CentisecondsPerPixel * ratio;
            SetView(middle - Width * perPixel / 2, perPixel);
        }

        /// <summary>
        /// The whole sequence fits the width at the most, a tenth of a centisecond to a pixel at
        /// the least, and the view never runs past either end.
        /// </summary>
        private void SetView(double start, double perPixel)
        {
            int width = Math.Max(1, Width);
            m_CentisecondsPerPixel = Math.Max(MinCentisecondsPerPixel, Math.Min(perPixel, Math.Max(1, m_TotalCentiseconds) / (double)width));
            m_StartCentisecond = Math.Max(0, Math.Min(start, m_TotalCentiseconds - width * m_CentisecondsPerPixel));
            Invalidate();
            ZoomChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            SetView(m_StartCentisecond, m_CentisecondsPerPixel);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            using (Brush back = new SolidBrush(TimelineBackColor))
                g.FillRectangle(back, 0, 0, Width, TimelineHeight);

            int step = RulerSteps[RulerSteps.Length - 1];
            foreach (int s in RulerSteps)
            {
                if (s / m_CentisecondsPerPixel >= MinLabelSpacing)
                {
                    step = s;
                    break;
                }
            }

            // Labelled ticks at each step, short ticks halfway between them.
            using (Pen pen = new Pen(MarkerColor))
            using (Brush text = new SolidBrush(MarkerColor))
            {
                for (int cs = Pixel2Centisecond(0) / step * step; cs <= Pixel2Centisecond(Width); cs += step)
                {
                    int x = Centisecond2Pixel(cs);
                    int half = Centisecond2Pixel(cs + step / 2);
                    g.DrawLine(pen, x, 0, x, TimelineHeight);
                    g.DrawLine(pen, half, TimelineHeight * 2 / 3, half, TimelineHeight);
                    g.DrawString(TimeSpan.FromMilliseconds(cs * 10.0).ToString(step < 100 ? @"m\:ss\.ff" : @"m\:ss"), Font, text, x + 2, 1);
                }
            }

            if (!string.IsNullOrEmpty(m_UserMessage))
                TextRenderer.DrawText(g, m_UserMessage, Font, ClientRectangle, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
