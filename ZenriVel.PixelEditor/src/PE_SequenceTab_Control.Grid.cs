using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using OpenTK.Graphics.OpenGL;
using ZenriVel.PixelEditor.Core;
using ZenriVel.PixelEditor.Effects;

namespace ZenriVel.PixelEditor
{
    public partial class PE_SequenceTab_Control : UserControl
    {
        private readonly Color EffectEventColor = Color.FromArgb(96, 144, 255);
        private readonly Color ChannelEventColor = Color.FromArgb(176, 176, 176);
        private readonly Color NotSequencedRowColor = Color.FromArgb(232, 232, 232);
        private readonly Color RowLineColor = Color.FromArgb(208, 208, 208);

        private bool m_DraggingTimingMark;

        #region Selection

        /// <summary>
        /// While a selection is dragged, timerDrag scrolls the grid when the pointer nears an edge.
        /// </summary>
        private bool DraggingSelection
        {
            get { return _draggingSelection; }
            set
            {
                _draggingSelection = value;
                timerDrag.Enabled = value;
            }
        }

        /// <summary>
        /// When the drag ends, the last line drawn by DrawVerticalLine (at mousePos) is erased.
        /// </summary>
        private bool DraggingTimingMark
        {
            get { return m_DraggingTimingMark; }
            set
            {
                if (m_DraggingTimingMark && !value && mousePos.X != -1)
                    DrawVerticalLine(mousePos.X);
                m_DraggingTimingMark = value;
            }
        }

        private void ClearSelection()
        {
            m_selectStartTime = m_selectEndTime = -1;
            m_selectStartPropIdx = m_selectEndPropIdx = -1;
            glControlGrid.Invalidate();
        }

        /// <summary>
        /// A selection needs a time span of its own and rows that are on the grid.
        /// </summary>
        private bool SelectionIsValid()
        {
            int count = PropCount();
            return m_selectStartTime >= 0 && m_selectEndTime >= 0 && m_selectStartTime != m_selectEndTime
                && m_selectStartPropIdx >= 0 && m_selectStartPropIdx < count
                && m_selectEndPropIdx >= 0 && m_selectEndPropIdx < count;
        }

        /// <summary>
        /// The selection with its start and end put in order, whichever way it was dragged; the
        /// prop indices are -1 when nothing is selected.
        /// </summary>
        private void OrderSelectionParms(out int startTime, out int endTime, out int propIdx, out int propIdxEnd)
        {
            startTime = Math.Min(m_selectStartTime, m_selectEndTime);
            endTime = Math.Max(m_selectStartTime, m_selectEndTime);
            propIdx = Math.Min(m_selectStartPropIdx, m_selectEndPropIdx);
            propIdxEnd = Math.Max(m_selectStartPropIdx, m_selectEndPropIdx);
        }

        private void MoveSelectionLeft(bool move, bool toEdge)
        {
            MoveSelection(toEdge ? int.MinValue : -1, 0, move);
        }

        private void MoveSelectionRight(bool move, bool toEdge)
        {
            MoveSelection(toEdge ? int.MaxValue : 1, 0, move);
        }

        private void MoveSelectionUp(bool move)
        {
            MoveSelection(0, -1, move);
        }

        private void MoveSelectionDown(bool move)
        {
            MoveSelection(0, 1, move);
        }

        /// <summary>
        /// Moves the selection's end corner by cells of the chosen timing grid and by rows, clamped
        /// to the grid. With move the selection becomes that one cell; otherwise its start stays and
        /// it grows or shrinks.
        /// </summary>
        private void MoveSelection(int cellStep, int rowStep, bool move)
        {
            int grid = toolStripComboBoxTimingGrid.SelectedIndex;
            if (grid < 0 || !SelectionIsValid()) return;

            // The cells are found from times inside the selection, so the start's own cell stays
            // selected whichever way the selection runs.
            bool forward = m_selectEndTime > m_selectStartTime;
            int startCell = m_seq.FindTimingIndex(grid, forward ? m_selectStartTime : m_selectStartTime - 1);
            int endCell = m_seq.FindTimingIndex(grid, forward ? m_selectEndTime - 1 : m_selectEndTime);
            // The first cell is the one holding time 0: -1, before the first mark, unless a mark is at 0.
            endCell = (int)Math.Max(m_seq.FindTimingIndex(grid, 0), Math.Min(m_seq.TimingCount(grid) - 1, (long)endCell + cellStep));
            m_selectEndPropIdx = Math.Max(0, Math.Min(PropCount() - 1, m_selectEndPropIdx + rowStep));
            if (move)
            {
                startCell = endCell;
                m_selectStartPropIdx = m_selectEndPropIdx;
            }

            // As with the mouse, the end lies on the far side of its cell from the start.
            forward = endCell >= startCell;
            m_selectStartTime = forward ? m_seq.StartCentisecond(grid, startCell) : m_seq.EndCentisecond(grid, startCell);
            m_selectEndTime = forward ? m_seq.EndCentisecond(grid, endCell) : m_seq.StartCentisecond(grid, endCell);

            timelineControl.ShowCentisecond(m_selectEndTime);
            ListBoxProps.SelectedIndex = m_selectEndPropIdx;
            SetVScrollPosition();
            glControlGrid.Invalidate();
        }

        #endregion

        #region Timing marks

        /// <summary>
        /// Draws, or at the same x erases, the reversible line that shows where a dragged timing
        /// mark would go, through the timeline and the grid, as the playback marker is drawn.
        /// </summary>
        private void DrawVerticalLine(int x)
        {
            Point top = ScaledScreenPoint(timelineControl.PointToScreen(new Point(x, 0)));
            Point bottom = ScaledScreenPoint(glControlGrid.PointToScreen(new Point(x, glControlGrid.ClientSize.Height)));
            ControlPaint.DrawReversibleLine(top, bottom, TimingMarkColor);
        }

        /// <summary>
        /// True when the pointer is within a few pixels of a mark of the chosen timing grid, that
        /// grid's marks can be dragged and the marks are not locked.
        /// </summary>
        private bool IsOnMovableTimingMark(MouseEventArgs e)
        {
            int grid = toolStripComboBoxTimingGrid.SelectedIndex;
            if (grid < 0 || TimingMarksLocked || !m_seq.TimingGrid(grid).CanDragTiming) return false;

            // The marks either side of the pointer are the starts of its cell and of the next one;
            // the cell before the first mark and the end of the sequence have none.
            int cell = m_seq.FindTimingIndex(grid, timelineControl.Pixel2Centisecond(e.X));
            for (int i = Math.Max(0, cell); i <= cell + 1 && i < m_seq.TimingCount(grid); i++)
            {
                if (Math.Abs(timelineControl.Centisecond2Pixel(m_seq.StartCentisecond(grid, i)) - e.X) <= 3)
                    return true;
            }
            return false;
        }

        #endregion

        #region Scrolling

        /// <summary>
        /// The grid rows shown whole. A row shown in part is left out, because choosing it in the
        /// list would scroll the list away from the grid.
        /// </summary>
        private int VisiblePropCount()
        {
            return glControlGrid.ClientSize.Height / ListBoxProps.ItemHeight;
        }

        /// <summary>
        /// vScrollBar1 counts vScrollMultiplier steps to a row, and its thumb is as tall as the rows
        /// the grid shows whole, so its top value puts the last row at the bottom.
        /// </summary>
        private void SetVScrollParms()
        {
            vScrollBar1.Maximum = Math.Max(0, PropCount() * vScrollMultiplier - 1);
            vScrollBar1.LargeChange = Math.Max(1, VisiblePropCount()) * vScrollMultiplier;
            vScrollBar1.SmallChange = vScrollMultiplier;
            SetVScrollPosition();
        }

        /// <summary>
        /// Puts vScrollBar1 where the list has scrolled to.
        /// </summary>
        private void SetVScrollPosition()
        {
            vScrollBar1.Value = Math.Min(vScrollBar1.Maximum, ListBoxProps.TopIndex * vScrollMultiplier);
        }

        private void vScrollBar1_Scroll(object sender, ScrollEventArgs e)
        {
            ListBoxProps.TopIndex = e.NewValue / vScrollMultiplier;
            glControlGrid.Invalidate();
        }

        private void hScrollBar1_Scroll(object sender, ScrollEventArgs e)
        {
            timelineControl.StartPct = e.NewValue / (double)(hScrollBar1.Maximum + 1);
        }

        /// <summary>
        /// The wheel scrolls the rows; with Ctrl it zooms. The rows are counted from vScrollBar1,
        /// which the list's own wheel scrolling leaves alone.
        /// </summary>
        internal void HandleMouseWheel(MouseEventArgs e)
        {
            if (timelineControl == null) return;

            if (ModifierKeys.HasFlag(Keys.Control))
            {
                if (e.Delta > 0)
                    timelineControl.ZoomIn(9, 10);
                else
                    timelineControl.ZoomOut(10, 9);
                return;
            }

            int rows = -e.Delta * SystemInformation.MouseWheelScrollLines / 120;
            int maxTop = (vScrollBar1.Maximum - vScrollBar1.LargeChange + 1) / vScrollMultiplier;
            ListBoxProps.TopIndex = Math.Max(0, Math.Min(maxTop, vScrollBar1.Value / vScrollMultiplier + rows));
            SetVScrollPosition();
            glControlGrid.Invalidate();
        }

        /// <summary>
        /// hScrollBar1 counts centiseconds: its thumb is the visible span and its value the first
        /// visible centisecond.
        /// </summary>
        private void timelineControl_ZoomChanged(object sender, EventArgs e)
        {
            int total = Math.Max(1, m_seq.TotalCentiseconds);
            int span = timelineControl.Pixel2Centisecond(timelineControl.Width) - timelineControl.Pixel2Centisecond(0);
            hScrollBar1.Maximum = total - 1;
            hScrollBar1.LargeChange = Math.Max(1, Math.Min(total, span));
            hScrollBar1.SmallChange = Math.Max(1, hScrollBar1.LargeChange / 10);
            hScrollBar1.Value = Math.Min(hScrollBar1.Maximum, Convert.ToInt32(total * timelineControl.StartPct));
            glControlGrid.Invalidate();
        }

        #endregion

        #region File and preview

        /// <summary>
        /// Starts the intensity calculation if anything needs it and waits, keeping the window
        /// alive, until it ends; its last step runs on this thread. False when it failed.
        /// </summary>
        private bool CalcIntensitiesWithWait()
        {
            BackgroundCalcIntensities();
            Cursor = Cursors.WaitCursor;
            while (m_seq.IntensityDataState == IntensityDataStateEnum.Calculating)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Cursor = Cursors.Default;
            return m_seq.IntensityDataState != IntensityDataStateEnum.Error;
        }

        public void SaveFile()
        {
            m_seq.SavePEFile();
        }

        public void SaveFileCopy(string suffix)
        {
            string filename = m_seq.SaveCopy(suffix);
            MessageBox.Show(this, "A copy of the sequence was saved as:\n\n" + filename, "Save As");
        }

        public bool UnsavedChanges
        {
            get { return m_seq.UnsavedChanges; }
        }

        public void ChangePreview()
        {
            using (FormSelectPreview dlg = new FormSelectPreview())
            {
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
                StopPlayback();
                SetPreview(dlg.SelectedName);
            }
        }

        /// <summary>
        /// The design view edits the preview itself; after OK it is saved and given to the
        /// sequence again, so the rows follow props that were added, renamed or removed. Cancel
        /// leaves the preview as it was, and the sequence with it.
        /// </summary>
        public void ShowDesignView()
        {
            if (!m_seq.HasPreview)
            {
                MessageBox.Show(this, "You must assign a preview first.", "Warning",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            StopPlayback();
            using (FormPreviewDesign f = new FormPreviewDesign(m_seq.Preview))
            {
                if (f.ShowDialog(this) != DialogResult.OK) return;
            }
            SharedObjects.Save();
            SetPreview(m_seq.Preview.Name);
        }

        /// <summary>
        /// The new preview's vertex buffer is built for the left view, where it plays.
        /// </summary>
        private void SetPreview(string previewName)
        {
            m_seq.SetPreview(previewName);
            m_glLeft.MakeCurrent();
            UpdateVBO(m_glLeft.Width, m_glLeft.Height);
            m_glLeft.Invalidate();
        }

        public void WriteIntensityFile()
        {
            if (!CalcIntensitiesWithWait()) return;
            string filename = m_seq.WriteIntensityFile();
            MessageBox.Show(this, "The intensity file was written to:\n\n" + filename, "Intensity File");
        }

        #endregion

        #region Grid painting

        private void glControlGrid_Load(object sender, EventArgs e)
        {
            glControlGrid.MakeCurrent();
            GL.ClearColor(Color.White);
            glLoaded = true;
        }

        private void glControlGrid_Resize(object sender, EventArgs e)
        {
            SetVScrollParms();
            glControlGrid.Invalidate();
        }

        private void glControlGrid_Paint(object sender, PaintEventArgs e)
        {
            if (!glLoaded) return;

            // The viewport follows the size the control has at each paint.
            OpenGLUtils.SetupViewport(glControlGrid);
            int width = glControlGrid.ClientSize.Width;
            int height = glControlGrid.ClientSize.Height;
            // Pixels with y down, as in the list box beside the grid.
            GL.Ortho(0, width, height, 0, -1, 1);
            GL.Clear(ClearBufferMask.ColorBufferBit);

            if (timelineControl != null && m_seq != null && m_seq.IsLoaded)
                PaintGrid(width, height);

            glControlGrid.SwapBuffers();
        }

        /// <summary>
        /// Each row lines up with its entry in the list: row i shows the track at TopIndex + i.
        /// Events are ramps from their start to their end intensity, over the row's height.
        /// </summary>
        private void PaintGrid(int width, int height)
        {
            int itemHeight = ListBoxProps.ItemHeight;
            int top = ListBoxProps.TopIndex;
            int rows = Math.Min((height + itemHeight - 1) / itemHeight, PropCount() - top);
            int firstTime = timelineControl.Pixel2Centisecond(0);
            int lastTime = timelineControl.Pixel2Centisecond(width);

            for (int i = 0; i < rows; i++)
            {
                SeqEventCollectionBase track = m_GridProps[top + i];
                int bottom = (i + 1) * itemHeight;
                if (!track.SequencedByPixelEditor)
                {
                    GL.Color3(NotSequencedRowColor);
                    GL.Rect(0, bottom - itemHeight, width, bottom);
                }
                foreach (SeqEvent ev in track.Events)
                {
                    if (ev.EndCentisecond < firstTime || ev.StartCentisecond > lastTime) continue;
                    float x0 = timelineControl.Centisecond2Pixel(ev.StartCentisecond);
                    float x1 = timelineControl.Centisecond2Pixel(ev.EndCentisecond);
                    float y0 = bottom - (itemHeight - 1f) * ev.StartIntensity / SequenceClass.MaxIntensity;
                    float y1 = bottom - (itemHeight - 1f) * ev.EndIntensity / SequenceClass.MaxIntensity;
                    Color color = string.IsNullOrEmpty(ev.EffectString) ? ChannelEventColor : EffectEventColor;
                    GL.Color3(color);
                    GL.Begin(PrimitiveType.Quads);
                    GL.Vertex2(x0, bottom);
                    GL.Vertex2(x0, y0);
                    GL.Vertex2(x1, y1);
                    GL.Vertex2(x1, bottom);
                    GL.End();
                    // A darker edge keeps events that touch apart.
                    GL.Color3(ControlPaint.Dark(color));
                    GL.Begin(PrimitiveType.LineStrip);
                    GL.Vertex2(x0 + 0.5f, bottom);
                    GL.Vertex2(x0 + 0.5f, y0);
                    GL.Vertex2(x1 + 0.5f, y1);
                    GL.Vertex2(x1 + 0.5f, bottom);
                    GL.End();
                }
            }

            GL.Begin(PrimitiveType.Lines);
            GL.Color3(RowLineColor);
            for (int i = 1; i <= rows; i++)
            {
                GL.Vertex2(0, i * itemHeight - 0.5f);
                GL.Vertex2(width, i * itemHeight - 0.5f);
            }

            // The marks of the chosen timing grid are the starts of its cells.
            int grid = toolStripComboBoxTimingGrid.SelectedIndex;
            if (grid >= 0)
            {
                GL.Color3(TimingMarkColor);
                int count = m_seq.TimingCount(grid);
                for (int i = Math.Max(0, m_seq.FindTimingIndex(grid, firstTime)); i < count; i++)
                {
                    int time = m_seq.StartCentisecond(grid, i);
                    if (time > lastTime) break;
                    float x = timelineControl.Centisecond2Pixel(time) + 0.5f;
                    GL.Vertex2(x, 0);
                    GL.Vertex2(x, height);
                }
            }

            // The marker is drawn here only while no reversible line stands in for it.
            if (PlayState != PlayStateEnum.Stopped && m_PlaybackMarkerStart.Equals(InvalidPlaybackMarker))
            {
                float x = timelineControl.Centisecond2Pixel(m_CurrentTick * EffectBaseClass.TimerCSec) + 0.5f;
                GL.Color3(PlaybackMarkerColor);
                GL.Vertex2(x, 0);
                GL.Vertex2(x, height);
            }
            GL.End();

            if (SelectionIsValid())
            {
                int startTime, endTime, propIdx, propIdxEnd;
                OrderSelectionParms(out startTime, out endTime, out propIdx, out propIdxEnd);
                float x0 = timelineControl.Centisecond2Pixel(startTime) + 0.5f;
                float x1 = timelineControl.Centisecond2Pixel(endTime) - 0.5f;
                float y0 = (propIdx - top) * itemHeight + 0.5f;
                float y1 = (propIdxEnd - top + 1) * itemHeight - 1.5f;
                GL.Enable(EnableCap.Blend);
                GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
                GL.Color4(Color.FromArgb(48, Color.Navy));
                GL.Rect(x0, y0, x1, y1);
                GL.Disable(EnableCap.Blend);
                GL.Color3(Color.Navy);
                GL.Begin(PrimitiveType.LineLoop);
                GL.Vertex2(x0, y0);
                GL.Vertex2(x1, y0);
                GL.Vertex2(x1, y1);
                GL.Vertex2(x0, y1);
                GL.End();
            }
        }

        #endregion
    }
}
