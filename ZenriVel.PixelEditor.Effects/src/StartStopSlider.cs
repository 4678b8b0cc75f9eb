/*
 * Draws a horizontal slider with the start thumb above the bar and the end thumb below it.
 * Positions are kept as fractions from 0 to 1, which GetValues maps into Minimum..Maximum. Mouse
 * down on a thumb starts a drag. Each mouse move turns the pixel offset from the press point into
 * a new fraction and raises ValueChanged, and mouse up or leave ends the drag. Painting goes to a
 * BufferedGraphics that is rebuilt on every resize and then copied to the paint target. Init and
 * Update load state from an IntRange, which reads it back through its own Update.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZenriVel.PixelEditor.Effects
{
    // This implements a slider bar that has two thumbs.  The values can be locked so that the thumbs
    // move in tandum with each other or can be independent.  The default for this class is to keep the
    // thumb's values matched.


    [DefaultEvent("ValueChanged")]
    public class StartStopSlider : Control
    {
        /// <summary>
        /// Thumb width in pixels. The ThumbWidth setter keeps m_HalfThumb at its integer half, and
        /// the bar is inset by that half at each end.
        /// </summary>
        private int m_ThumbWidth = 7;
        private int m_HalfThumb = 3;
        ToolTip tip = new ToolTip();
        bool m_StartEndLocked = true;
        /// <summary>
        /// Off-screen buffer the size of the client area; OnPaint draws into it and then renders it
        /// out.
        /// </summary>
        BufferedGraphics _bufGraphics;
        bool m_DraggingStart;
        bool m_DraggingEnd;
        /// <summary>
        /// Press position and the thumb pixels at that moment. Drags add the mouse's x offset to
        /// these, so a move is relative to where the thumb was grabbed.
        /// </summary>
        int m_MouseDownX;
        int m_MouseDownStartPixel;
        int m_MouseDownEndPixel;
        /// <summary>
        /// Thumb positions as fractions of the bar width, from 0 to 1.
        /// </summary>
        double m_StartPercent;
        double m_EndPercent;
        /// <summary>
        /// Worked out from Height in UpdateGraphicsBuffer; the thumbs share the space above and
        /// below the bar.
        /// </summary>
        protected int m_BarHeight;
        protected int m_ThumbHeight;

        public StartStopSlider()
        {
            Maximum = 100;
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw |
                ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            UpdateGraphicsBuffer();
            tip.SetToolTip(this, "Double-click to lock/unlock");
        }

        /// <summary>
        /// Allocates only when the control has a positive size, but always recomputes the heights.
        /// E.g. Height 21 gives an odd 1, a bar of 5 and thumbs of (21-5)/2-1 = 7; under 10 pixels
        /// the bar is 0 or 1 high.
        /// </summary>
        private void UpdateGraphicsBuffer()
        {
            if ((Width > 0) && (Height > 0))
            {
                if (_bufGraphics != null)
                {
                    _bufGraphics.Dispose();
                }
                BufferedGraphicsContext currentContext = BufferedGraphicsManager.Current;
                currentContext.MaximumBuffer = new Size(Width + 1, Height + 1);
                // OnPaint renders to its own Graphics, so the window's one is needed only here.
                using (Graphics target = this.CreateGraphics())
                {
                    _bufGraphics = currentContext.Allocate(target, this.ClientRectangle);
                }
            }
            int oddHeight = Height % 2;
            m_BarHeight = (Height >= 10) ? 4 + oddHeight : oddHeight;
            m_ThumbHeight = (Height - m_BarHeight) / 2 - 1;
        }

        // Recreate buffers if necessary
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            UpdateGraphicsBuffer();
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            this.Invalidate();
        }

        /// <summary>
        /// Grabbing either thumb while locked drags both. The press point and thumb pixels are
        /// recorded even when the press misses a thumb, but with no drag flag set, later moves only
        /// change the cursor.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                if (this.OverStartThumb(e.Location))
                {
                    m_DraggingStart = true;
                    if (StartEndLocked)
                    {
                        m_DraggingEnd = true;
                    }
                    this.Invalidate();
                }
                else if (this.OverEndThumb(e.Location))
                {
                    m_DraggingEnd = true;
                    if (StartEndLocked)
                    {
                        m_DraggingStart = true;
                    }
                    this.Invalidate();
                }
                m_MouseDownX = e.X;
                m_MouseDownStartPixel = this.StartPixel;
                m_MouseDownEndPixel = this.EndPixel;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (m_DraggingStart || m_DraggingEnd)
            {
                // E.g. with Width 100 and thumb width 7, BarWidth is 94, so a start thumb at pixel
                // 40 dragged 20 pixels right lands at 60, a fraction of about 0.638.
                int xDelta = e.X - m_MouseDownX;
                int maxPixel = BarWidth;
                if (m_DraggingStart)
                {
                    // The thumb is clamped to 0..BarWidth pixels, so a full drag gives the
                    // fraction 1.
                    m_StartPercent = 1d * Math.Max(0, Math.Min(maxPixel, m_MouseDownStartPixel + xDelta)) / BarWidth;
                }
                // While locked, end follows start, so a drag that began on the end thumb still
                // moves by the start fraction; this is why mouse down sets both flags.
                if (StartEndLocked)
                {
                    m_EndPercent = m_StartPercent;
                }
                else if (m_DraggingEnd)
                {
                    m_EndPercent = 1d * Math.Max(0, Math.Min(maxPixel, m_MouseDownEndPixel + xDelta)) / BarWidth;
                }
                this.Invalidate();
                // ValueChanged fires on every move during a drag, not only on release.
                OnValueChanged();
            }
            else
            {
                // When not dragging, a hand cursor shows over either thumb and the default cursor
                // returns elsewhere; the cursor is assigned only when it changes.
                if (this.OverStartThumb(e.Location))
                {
                    if (!Cursor.Equals(Cursors.Hand))
                    {
                        Cursor = Cursors.Hand;
                    }
                }
                else if (this.OverEndThumb(e.Location))
                {
                    if (!Cursor.Equals(Cursors.Hand))
                    {
                        Cursor = Cursors.Hand;
                    }
                }
                else if (Cursor.Equals(Cursors.Hand))
                {
                    Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Shared by mouse up and mouse leave, so leaving the control ends a drag as if the button
        /// were released.
        /// </summary>
        protected void EndDragging()
        {
            if (Cursor.Equals(Cursors.Hand))
            {
                Cursor = Cursors.Default;
            }
            if (m_DraggingStart || m_DraggingEnd)
            {
                m_DraggingStart = false;
                m_DraggingEnd = false;
                this.Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            EndDragging();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            EndDragging();
        }

        [Description("Width of draggable thumbs")]
        [Category("Appearance")]
        [DefaultValue(7)]
        public int ThumbWidth
        {
            get { return m_ThumbWidth; }
            set
            {
                m_ThumbWidth = value;
                m_HalfThumb = m_ThumbWidth / 2;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Setting it either way copies start into end, so unlocking begins with both thumbs
        /// together.
        /// </summary>
        [Description("Start and end move together")]
        [Category("Behavior")]
        [DefaultValue(true)]
        public bool StartEndLocked
        {
            get { return m_StartEndLocked; }
            set
            {
                m_StartEndLocked = value;
                m_EndPercent = m_StartPercent;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Pixel offsets are truncated; with BarWidth 94 a fraction of 0.5 gives pixel 47.
        /// </summary>
        protected int StartPixel { get { return (int)(m_StartPercent * BarWidth); } }
        protected int EndPixel { get { return (int)(m_EndPercent * BarWidth); } }
        protected int BarWidth { get { return this.Width - (m_HalfThumb * 2); } }

        /// <summary>
        /// Toggles the lock and reports it as a value change, because locking moves end onto start.
        /// </summary>
        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            StartEndLocked = !StartEndLocked;
            this.Invalidate();
            OnValueChanged();   // Let client know
        }

        /// <summary>
        /// The start thumb's hit area covers ThumbWidth+1 pixels from its position and only rows
        /// above the thumb height; the end thumb's covers only rows below the bar.
        /// </summary>
        protected bool OverStartThumb(System.Drawing.Point location)
        {
            int thumbX = StartPixel;
            return (thumbX <= location.X) &&
                (location.X <= thumbX + ThumbWidth) &&
                (location.Y < m_ThumbHeight);
        }

        protected bool OverEndThumb(System.Drawing.Point location)
        {
            int thumbX = EndPixel;
            return (thumbX <= location.X) &&
                (location.X <= thumbX + ThumbWidth) &&
                (location.Y > m_ThumbHeight + m_BarHeight);
        }

        /// <summary>
        /// A control under 10 pixels high gets only its background. A thumb being dragged is drawn
        /// as an outline and a resting one filled. When locked, a blue line runs through the start
        /// thumb; when unlocked, the bar between the thumbs is filled blue, with short ticks
        /// joining each thumb to the bar.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            _bufGraphics.Graphics.Clear(BackColor);

            if (Height >= 10)
            {
                int thumbStart = StartPixel;
                int thumbEnd = EndPixel;
                _bufGraphics.Graphics.FillRectangle((this.Enabled ? Brushes.LightSlateGray : Brushes.LightGray), m_HalfThumb, m_ThumbHeight + 1, BarWidth, m_BarHeight);

                // Both labels share the strip below the bar: the start label is drawn left-aligned
                // and the end label right-aligned.
                Rectangle labelRect = new Rectangle(0, m_ThumbHeight + m_BarHeight + 2, Width, m_ThumbHeight);
                StringFormat rightAligned = new StringFormat();
                rightAligned.Alignment = StringAlignment.Far;
                if (!string.IsNullOrEmpty(StartLabel))
                {
                    _bufGraphics.Graphics.DrawString(StartLabel, Font, SystemBrushes.WindowText, labelRect);
                }
                if (!string.IsNullOrEmpty(EndLabel))
                {
                    _bufGraphics.Graphics.DrawString(EndLabel, Font, SystemBrushes.WindowText, labelRect, rightAligned);
                }
                rightAligned.Dispose();

                if (m_DraggingStart)
                {
                    _bufGraphics.Graphics.DrawRectangle(Pens.Green, thumbStart, 0, ThumbWidth - 1, m_ThumbHeight - 2);
                }
                else
                {
                    _bufGraphics.Graphics.FillRectangle(Brushes.Green, thumbStart, 0, ThumbWidth, m_ThumbHeight - 1);
                }
                if (m_DraggingEnd)
                {
                    _bufGraphics.Graphics.DrawRectangle(Pens.Red, thumbEnd, m_ThumbHeight + m_BarHeight + 3, ThumbWidth - 1, m_ThumbHeight - 2);
                }
                else
                {
                    _bufGraphics.Graphics.FillRectangle(Brushes.Red, thumbEnd, m_ThumbHeight + m_BarHeight + 3, ThumbWidth, m_ThumbHeight - 1);
                }
                if (StartEndLocked)
                {
                    _bufGraphics.Graphics.DrawLine(Pens.Blue, thumbStart + m_HalfThumb, 1, thumbStart + m_HalfThumb, Height - 2);
                }
                else
                {
                    _bufGraphics.Graphics.FillRectangle(Brushes.Blue, Math.Min(thumbStart, thumbEnd) + m_HalfThumb, m_ThumbHeight + 1, Math.Abs(thumbEnd - thumbStart) + 1, m_BarHeight);
                    _bufGraphics.Graphics.DrawLine(Pens.Green, thumbStart + m_HalfThumb, m_ThumbHeight - 1, thumbStart + m_HalfThumb, m_ThumbHeight + 1);
                    _bufGraphics.Graphics.DrawLine(Pens.Red, thumbEnd + m_HalfThumb, m_ThumbHeight + m_BarHeight, thumbEnd + m_HalfThumb, m_ThumbHeight + m_BarHeight + 2);
                }
            }
            _bufGraphics.Render(e.Graphics);
        }

        // Direct access; value is 0-1
        public void GetPercentages(out double valueStart, out double valueEnd)
        {
            valueStart = m_StartPercent;
            valueEnd = m_EndPercent;
        }

        private double ValueSpan { get { return Maximum - Minimum; } }

        /// <summary>
        /// Rounds to the nearest value; e.g. with Minimum 0 and Maximum 150, fraction 0.5 gives 75
        /// and 0.333 gives 50.
        /// </summary>
        private int Percent2Value(double pct)
        {
            return Minimum + (int)(pct * ValueSpan + .5);
        }

        /// <summary>
        /// Inverse of Percent2Value, e.g. 75 in 0..150 gives 0.5. Values outside the range give
        /// fractions outside 0..1, which are stored as they are.
        /// </summary>
        private double Value2Percent(int value)
        {
            return (value - Minimum) / ValueSpan;
        }
        // Access as native control values
        public void GetValues(out int valueStart, out int valueEnd)
        {
            valueStart = Percent2Value(m_StartPercent);
            valueEnd = Percent2Value(m_EndPercent);
        }

        /// <summary>
        /// While locked, valueEnd is ignored and end takes the start fraction.
        /// </summary>
        public void SetValues(int valueStart, int valueEnd)
        {
            m_StartPercent = Value2Percent(valueStart);
            m_EndPercent = StartEndLocked ? m_StartPercent : Value2Percent(valueEnd);
            this.Invalidate();
        }

        /// <summary>
        /// The lock is set first because its setter copies start into end, and SetValues must then
        /// run with the new lock state.
        /// </summary>
        public void Update(IntRange range)
        {
            this.StartEndLocked = range.StartEndLocked;
            SetValues(range.StartValue, range.EndValue);
        }

        /// <summary>
        /// Minimum and Maximum must be set before Update, since SetValues turns values into
        /// fractions against them.
        /// </summary>
        public void Init(IntRange range)
        {
            Minimum = range.Minimum;
            Maximum = range.Maximum;
            StartLabel = range.StartLabel;
            EndLabel = range.EndLabel;
            this.Update(range);
        }

        [DefaultValue(100)]
        [Description("The highest possible value")]
        [Category("Behavior")]
        public int Maximum { get; set; }

        [Category("Behavior")]
        [DefaultValue(0)]
        [Description("The lowest possible value")]
        public int Minimum { get; set; }

        /// <summary>
        /// Get a string representation
        /// </summary>
        public override string ToString()
        {
            int start;
            int end;
            GetValues(out start, out end);
            // Shows one number when locked, otherwise a pair such as "20 to 80".
            return m_StartEndLocked ? start + "" : start + " to " + end;
        }

        [Category("Action")]
        [Description("Raised when the value of the ValueStart or ValueEnd property is changed")]
        public event EventHandler ValueChanged;

        /// <summary>
        /// The delegate is copied before the null check, so a handler removed on another thread
        /// between the check and the call can't cause a null invocation.
        /// </summary>
        protected virtual void OnValueChanged()
        {
            EventHandler handler = ValueChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public string StartLabel { get; set; }
        public string EndLabel { get; set; }
    }
}
