/*
 * Handles mouse, timer and keyboard input on the sequence grid and turns it into selection
 * changes, timing-mark moves and effect edits. A left press either starts a timing-mark drag or a
 * selection drag whose two corners live in the m_select* fields; MouseMove and timerDrag_Tick move
 * the end corner, and MouseUp either commits the mark move or applies the tool-strip radio button
 * mode to the selection. The editing paths (AddEffect, ModifyEffects, paste) check the grid index,
 * the sequence and the selection, group their row changes in one undo transaction, then redraw and
 * call BackgroundCalcIntensities. ProcessKey maps shortcut keys onto the same methods, and
 * clipboard text holds one line per row with tab-separated cells.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;


using ZenriVel.PixelEditor.Core;
using ZenriVel.PixelEditor.Effects;
using BelmeVan;


namespace ZenriVel.PixelEditor
{
    public partial class PE_SequenceTab_Control : UserControl
    {
        #region mouse and keyboard events
        /// <summary>
        /// A left press chooses between a timing-mark drag and a selection drag; for a selection it
        /// records the end corner and, unless Shift is held, resets the start corner to match, so a
        /// plain click selects one cell and Shift+click stretches the existing selection to the
        /// clicked cell.
        /// </summary>
        private void glControlGrid_MouseDown(object sender, MouseEventArgs e)
        {
            // Without the timeline there is no pixel-to-time conversion, so this handler does
            // nothing.
            if (timelineControl == null) return;

            // only the left button selects or drags
            if (e.Button != MouseButtons.Left)
            {
                // selecting with right button - any adjustements are done in the right click event
                mousePos = e.Location;
                return;
            }
            
            // find out what the user clicked on
            if (IsOnMovableTimingMark(e))
            {
                // clicked on a timing mark
                m_TimingMarkDragStart = timelineControl.Pixel2Centisecond(e.X);
                // A mark found at a time of 1 or less is not dragged; the click is still consumed,
                // so no selection drag starts either.
                if (m_TimingMarkDragStart > 1)
                {
                    // start timing mark dragging
                    DraggingTimingMark = true;
                    // (-1,-1) means no guide line has been drawn yet, so MouseMove knows there is
                    // no earlier line to erase.
                    mousePos = new Point(-1,-1);
                }
                return;
            }

            // The not-on-a-timing-mark case:

            // start selection dragging
            DraggingSelection = true;
            // Ctrl switches to freeform mode, where times stay where the pointer is instead of
            // snapping to timing cell bounds; CalcNewDragPosition keeps this choice for the whole
            // drag.
            m_selectFreeform = ModifierKeys.HasFlag(Keys.Control);

            int gridIndex = toolStripComboBoxTimingGrid.SelectedIndex;
            m_selectEndTime = timelineControl.Pixel2Centisecond(e.X);
            // The timing cell under the click, in the grid picked in the combo box; its start and
            // end bound a snapped selection.
            int lastTimingIdx = m_seq.FindTimingIndex(gridIndex, m_selectEndTime);
            // snap the end time to timing divisions if not holding down the CTRL key
            if (!m_selectFreeform)
                m_selectEndTime = m_seq.EndCentisecond(gridIndex, lastTimingIdx);

            // The row comes from the list box selection, which MouseMove keeps on the row under
            // the pointer.
            m_selectEndPropIdx = ListBoxProps.SelectedIndex;
            // holding SHIFT extends the existing selection
            if (ModifierKeys.HasFlag(Keys.Shift)) return;

            // Example: snapped, if the cell under the click starts at 100 and ends at 150, start
            // is 100 and end is 150, one whole cell; freeform, both corners are the click time,
            // giving a zero-width selection.
            m_selectStartTime = m_selectFreeform ? m_selectEndTime : m_seq.StartCentisecond(gridIndex, lastTimingIdx);
            m_selectStartPropIdx = m_selectEndPropIdx;
        }

        /// <summary>
        /// Shows the resize cursor over timing marks, redraws the guide line while a mark is
        /// dragged, and keeps the list box selection on the row under the pointer, which
        /// CalcNewDragPosition reads as the selection's end row.
        /// </summary>
        private void glControlGrid_MouseMove(object sender, MouseEventArgs e)
        {
            if (timelineControl == null) return;

            // see if the mouse is on a timing mark
            glControlGrid.Cursor = (DraggingTimingMark ? Cursors.SizeWE : (IsOnMovableTimingMark(e) ? Cursors.SizeWE : Cursors.Default));

            if (DraggingTimingMark)
            {
                // erase line if needed
                DrawVerticalLine(e.X);
                // also need to erase previous if the model has moved left or right since the last move
                if (mousePos.X != -1) DrawVerticalLine(mousePos.X);
                // Remembered so the next move can erase this line.
                mousePos = e.Location;
            }

            // Grid rows line up with list box items of equal height, so y divided by ItemHeight
            // gives the visible row; e.g. y=53 with height 20 is row 2, then TopIndex turns it
            // into an item index.
            int propIdx = e.Y / ListBoxProps.ItemHeight;
            int visibleProps = VisiblePropCount();
            if (propIdx >= 0 && propIdx < visibleProps)
            {
                // convert to the top model index used in the sequence
                propIdx += ListBoxProps.TopIndex;

                // performance - don't waste too much time if we are dragging out of visible items
                if (propIdx < ListBoxProps.Items.Count)
                {
                    // for performance make sure we are not double clicking
                    if (ListBoxProps.SelectedIndex != propIdx)
                        ListBoxProps.SelectedIndex = propIdx;
                    // if dragging, calc new drag position
                    if (DraggingSelection)
                    {
                        // refresh only if changed
                        if (CalcNewDragPosition(e.X))
                            glControlGrid.Invalidate(); // redraw the select box
                    }
                    return;
                }
            }

            // The pointer is below the last item or outside the visible rows, so no row stays
            // highlighted.
            ListBoxProps.SelectedIndex = -1;
        }

        // returns true if the select drag moved
        private bool CalcNewDragPosition(int x)
        {
            // Pixels left of the timeline origin can give negative times, which are clamped to 0.
            int centiseconds = Math.Max(0, timelineControl.Pixel2Centisecond(x));

            // maybe snap to a timing division
            if (!m_selectFreeform)
            {
                int grid = toolStripComboBoxTimingGrid.SelectedIndex;
                int timingIdx = m_seq.FindTimingIndex(grid, centiseconds);
                // Snapping follows the drag direction: before the anchor the end takes the cell's
                // start, otherwise its end, so both the anchor cell and the pointer cell are fully
                // covered.
                if (centiseconds < m_selectStartTime)
                    centiseconds = m_seq.StartCentisecond(grid, timingIdx);
                else
                    centiseconds = m_seq.EndCentisecond(grid, timingIdx);
            }

            // The end row is whatever MouseMove last put in the list box, which can be -1 when the
            // pointer is off the rows.
            int propIdx = ListBoxProps.SelectedIndex;

            // see if we moved
            bool moved = m_selectEndTime != centiseconds || m_selectEndPropIdx != propIdx;
            m_selectEndTime = centiseconds;
            m_selectEndPropIdx = propIdx;
            return moved;
        }

        /// <summary>
        /// Auto-scrolls while the pointer sits within 15 pixels of a grid edge; the edges are
        /// tested left, right, top, bottom and only the first match acts on each tick.
        /// </summary>
        private void timerDrag_Tick(object sender, EventArgs e)
        {
            Point p = glControlGrid.PointToClient(Cursor.Position);

            // drag time scroll
            if (p.X >= 0 && p.X < 15)
            {
                // Shifts the view left by 1.5 percent, then mirrors the new start percentage on
                // the scroll bar using Maximum+1 as the full range; e.g. Maximum 999 and StartPct
                // 0.25 give a value of 250.
                timelineControl.MovePercent(-0.015);
                double max = hScrollBar1.Maximum + 1;
                hScrollBar1.Value = Convert.ToInt32(max * timelineControl.StartPct);
                // The pointer has not moved but the time under it has, so the selection end is
                // recalculated for the scrolled view.
                CalcNewDragPosition(p.X);
                glControlGrid.Invalidate();
            }
            else if (p.X > glControlGrid.Width - 15 && p.X < glControlGrid.Width)
            {
                timelineControl.MovePercent(0.015);
                double max = hScrollBar1.Maximum + 1;
                hScrollBar1.Value = Convert.ToInt32(max * timelineControl.StartPct);
                CalcNewDragPosition(p.X);
                glControlGrid.Invalidate();
            }


            // drag vertical scroll
            else if (p.Y >= 0 && p.Y < 15)
            {
                // Vertical auto-scroll moves the selection's end row one row per tick, stopping at
                // row 0 here and at the last prop below, and scrolls the list to keep it in view.
                if (m_selectEndPropIdx > 0)
                {
                    --m_selectEndPropIdx;
                    ListBoxProps.SelectedIndex = m_selectEndPropIdx;
                    SetVScrollPosition();
                    glControlGrid.Invalidate();
                }
            }
            else if (p.Y > glControlGrid.Height - 15 && p.Y < glControlGrid.Height)
            {
                // With no props this is -1, so the end row never moves down.
                int lastIdx = PropCount() - 1;
                if (m_selectEndPropIdx < lastIdx)
                {
                    ++m_selectEndPropIdx;
                    ListBoxProps.SelectedIndex = m_selectEndPropIdx;
                    SetVScrollPosition();
                    glControlGrid.Invalidate();
                }
            }
        }

        /// <summary>
        /// Leaving the grid cancels any drag without applying it; the row highlight is kept while
        /// the grid's context menu is showing.
        /// </summary>
        private void glControlGrid_MouseLeave(object sender, EventArgs e)
        {
            if (!contextMenuStripGrid.Visible)
                ListBoxProps.SelectedIndex = -1;
            if (DraggingSelection || DraggingTimingMark)
            {
                DraggingSelection = false;
                DraggingTimingMark = false;
                glControlGrid.Invalidate();
            }
        }

        /// <summary>
        /// Finishes a drag: a timing-mark drag moves the mark, otherwise a left release applies the
        /// radio button mode (off, on, fade up, fade down) to the selection or, in select mode,
        /// plays the selected effect.
        /// </summary>
        private void glControlGrid_MouseUp(object sender, MouseEventArgs e)
        {
            DraggingSelection = false;

            if (DraggingTimingMark)
            {
                DraggingTimingMark = false;
                // Time at which the mark is dropped.
                int newTime = timelineControl.Pixel2Centisecond(e.X);

                int gridIndex = toolStripComboBoxTimingGrid.SelectedIndex;
                if (gridIndex < 0 || m_seq == null || !m_seq.IsLoaded) return;
                ITimingGrid timingGrid = m_seq.TimingGrid(gridIndex);
                // The mark being moved is found again as the timing index closest to the time
                // recorded at MouseDown.
                int beforeIdx = timingGrid.FindClosestTimingIndex(m_TimingMarkDragStart, m_seq.TotalCentiseconds);
                // MoveTimingMark returns false when the new time would cross another mark; the
                // user is warned and the selection kept, otherwise the selection is cleared.
                if (!m_seq.MoveTimingMark(gridIndex, beforeIdx, newTime))
                    MessageBox.Show(this, "Cannot move one timing mark over another one", "Timing Mark Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                else
                    ClearSelection();
            }

            else if (e.Button != MouseButtons.Left)
            {
                // for right button we got this in the right click event
            }
            else if (this.toolStripRadioButtonOff.Checked)
            {
                // Intensities 0 to 0 clear the selected cells; AddEffect allows this even with no
                // current effect string.
                this.AddEffect(0, 0);
            }
            else if (this.toolStripRadioButtonOn.Checked)
            {
                this.AddEffect(SequenceClass.MaxIntensity, SequenceClass.MaxIntensity);
            }
            else if (this.toolStripRadioButtonFadeUp.Checked)
            {
                // The two intensities set the ramp: 0 to MaxIntensity fades up, and the reverse
                // below fades down.
                this.AddEffect(0, SequenceClass.MaxIntensity);
            }
            else if (this.toolStripRadioButtonFadeDown.Checked)
            {
                this.AddEffect(SequenceClass.MaxIntensity, 0);
            }
            else if (this.toolStripRadioButtonSelect.Checked)
            {
                PlaySelection();
            }

            glControlGrid.Invalidate();
        }

        /// <summary>
        /// Plays the effect found under a selection lying on a single row; any other selection only
        /// stops current playback.
        /// </summary>
        private void PlaySelection()
        {
            StopPlayback();

            // if not a single cell selected then we are done
            string effect;
            int startTime, endTime, propIdx, propIdxEnd;
            // Gives the selection's time range and row range; the loops in this file walk rows
            // from propIdx up to propIdxEnd.
            OrderSelectionParms(out startTime, out endTime, out propIdx, out propIdxEnd);
            if (propIdx < 0 || propIdx != propIdxEnd) return;

            int start, end;
            // Rows that aren't SeqEventCollectionPE have no effect to play.
            SeqEventCollectionPE effects = ListBoxProps.Items[propIdx] as SeqEventCollectionPE;
            if (effects == null) return;

            // put the effect into the current effect
            if (effects.GetEffectBoundary(startTime, endTime, out effect, out start, out end))
            {
                // The duration is the effect's span divided by EffectBaseClass.TimerCSec with
                // integer division; e.g. an effect from 100 to 300 with TimerCSec 5 gives 40.
                SetCurrentEffect(effects.PropOrGroup, effect, (end - start) / EffectBaseClass.TimerCSec);
                PlayItem = m_CurrentEffect;
                m_LastPlayItem = null;
            }
        }
        #endregion

        #region Tool Strip interaction
        /// <summary>
        /// Stores the effect string and reparses it into m_CurrentEffect with the given duration,
        /// then updates the tool-strip label; an empty string is still parsed but shows "No Effect
        /// Selected" and returns before Restart.
        /// </summary>
        public void UpdateCurrentEffect(string effectString, long newDuration)
        {
            m_CurrentEffectString = effectString;
            m_CurrentEffect.String2Parms(effectString, 0, newDuration);
            if (string.IsNullOrEmpty(effectString))
            {
                this.toolStripLabelEffectDescription.Text = "No Effect Selected";
                return;
            }
            else
            {
                // The label names the prop only when the effect has one, giving the short name
                // followed by " on " and the prop name.
                string propString = m_CurrentEffect.PropOrGroup == null ? string.Empty 
                    : " on " + m_CurrentEffect.PropOrGroup.Name;
                this.toolStripLabelEffectDescription.Text = m_CurrentEffect.ShortName() + propString;
            }
            m_CurrentEffect.Restart();
        }
        /// <summary>
        /// The prop is set before UpdateCurrentEffect so the label built there already names the
        /// new prop.
        /// </summary>
        public void SetCurrentEffect(IPropOrGroup prop, string effectString, long newDuration)
        {
            m_CurrentEffect.PropOrGroup = prop;
            UpdateCurrentEffect(effectString, newDuration);
        }

        /// <summary>
        /// Normally this is the effect on the first cell selected, so we know what is already there
        /// </summary>
        private bool FindFirstSelectedEffect(ref string effect, ref int duration)
        {
            // Returns false, leaving effect and duration untouched, when there is no loaded
            // sequence, grid or valid selection.
            int gridIndex = toolStripComboBoxTimingGrid.SelectedIndex;
            if (gridIndex < 0 || m_seq == null || !m_seq.IsLoaded) return false;

            if (!SelectionIsValid()) return false;

            int startTime, endTime, propIdx, propIdxEnd;
            OrderSelectionParms(out startTime, out endTime, out propIdx, out propIdxEnd);
            bool found = false;
            // Scans selected rows top to bottom and stops at the first row whose FindFirstEffect
            // succeeds, which fills effect and duration through the refs; non-PE rows are skipped.
            for (int i = propIdx; i <= propIdxEnd && !found; ++i)
            {
                SeqEventCollectionPE props = ListBoxProps.Items[i] as SeqEventCollectionPE;
                if (props == null) continue;
                found = props.FindFirstEffect(startTime, endTime, ref effect, ref duration);
            }
            return found;
        }

        /// <summary>
        /// Seeds the effect dialog with the first effect in the selection and, if the user
        /// confirms, rewrites the selected effects with the dialog's choice.
        /// </summary>
        private void FindThenModifyEffects()
        {
            // find the first effect selected to seed the effect dialog
            string effect = null;
            int duration = 0; // if not found
            int start, end, propIdx, propIdxEnd;
            OrderSelectionParms(out start, out end, out propIdx, out propIdxEnd);
            // A negative first row means no selection, so the dialog never opens.
            if (propIdx < 0)
                return; // nothing selected
            SeqEventCollectionPE props = ListBoxProps.Items[propIdx] as SeqEventCollectionPE;
            if (props == null) return;
            // if found then don't override duration because we modify now
            bool found = FindFirstSelectedEffect(ref effect, ref duration);
            // With no effect found, the dialog gets the whole selection length as its duration, in
            // the same units PlaySelection uses.
            if (!found) duration = (end - start) / EffectBaseClass.TimerCSec;
            SetCurrentEffect(props.PropOrGroup, effect, duration);
            if (!ShowEffectDialog()) return;
            // if we didn't find any, then apply one to everything
            if (!found) AddEffect(SequenceClass.MaxIntensity, SequenceClass.MaxIntensity);
            ModifyEffects();
        }

        /// <summary>
        /// Replaces effects in the selected rows with the current effect string and counts how many
        /// each row's Modify changed; all rows share one undo transaction.
        /// </summary>
        private void ModifyEffects()
        {
            int gridIndex = toolStripComboBoxTimingGrid.SelectedIndex;
            if (gridIndex < 0 || m_seq == null || !m_seq.IsLoaded) return;

            // validate the selection
            if (!SelectionIsValid())
            {
                MessageBox.Show("Select one or more cells on the grid first.", "Error");
                return;
            }

            if (String.IsNullOrEmpty(m_CurrentEffectString))
            {
                MessageBox.Show("You must choose an effect first by clicking on the Effect button.", "Error");
                return;
            }

            int startTime, endTime, propIdx, propIdxEnd;
            OrderSelectionParms(out startTime, out endTime, out propIdx, out propIdxEnd);

            // for each selected row add this the sequence string
            int modifiedCount = 0;
            // Row changes made inside this block are grouped in one transaction that ends when the
            // block is disposed.
            using (UndoRedoManager.UndoTransaction ut = m_seq.StartTransaction(""))
            {
                for (int i = propIdx; i <= propIdxEnd; ++i)
                {
                    SeqEventCollectionPE props = ListBoxProps.Items[i] as SeqEventCollectionPE;
                    if (props == null) continue;
                    modifiedCount += props.Modify(startTime, endTime, m_CurrentEffectString);
                }
            }
            // Intensities are recalculated only when at least one effect changed.
            if (modifiedCount == 0)
                MessageBox.Show("No effects were changed.\nEffects to be changed must be completely contained within the selection box.", "Warning");
            else
                BackgroundCalcIntensities();
            glControlGrid.Invalidate();
        }

        /// <summary>
        /// Writes an effect ramping from startIntensity to endIntensity over the selection's time
        /// range into every selected PE row; 0,0 needs no effect string, any nonzero intensity
        /// requires one.
        /// </summary>
        private void AddEffect(int startIntensity, int endIntensity)
        {
            int gridIndex = toolStripComboBoxTimingGrid.SelectedIndex;
            if (gridIndex < 0 || m_seq == null || !m_seq.IsLoaded) return;

            // validate the selection
            if (!SelectionIsValid())
            {
                MessageBox.Show("Select one or more cells on the grid first.", "Error");
                return;
            }

            string effectString = m_CurrentEffectString;

            // if we are using non zero intensity then we need to make sure the effect string is set
            if ((startIntensity != 0 || endIntensity != 0) && String.IsNullOrEmpty(effectString))
            {
                MessageBox.Show("You must choose an effect first by clicking on the Effect button.", "Error");
                return;
            }

            int startTime, endTime, propIdx, propIdxEnd;
            OrderSelectionParms(out startTime, out endTime, out propIdx, out propIdxEnd);

            // for each selected row add this the sequence string and enable sequencing
            using (UndoRedoManager.UndoTransaction ut = m_seq.StartTransaction(""))
            {
                for (int i = propIdx; i <= propIdxEnd; ++i)
                {
                    SeqEventCollectionPE props = ListBoxProps.Items[i] as SeqEventCollectionPE;
                    if (props == null) continue;
                    // The effect string may be empty here, which the check above allows only for
                    // 0,0.
                    props.Add(startTime, endTime, startIntensity, endIntensity, effectString);
                }
            }
            glControlGrid.Invalidate();
            BackgroundCalcIntensities();
        }


        // ignores DragSelection mode
        private void SelectColumn()
        {
            // Stretches the selection over all rows but keeps its times; row 0 is put at the same
            // end the start row was at, so the selection keeps its direction.
            int lastColIdx = PropCount() - 1;

            // Needs an existing selection and at least one prop.
            if(!SelectionIsValid() || lastColIdx < 0) return;

            // skip invisible props
            if (m_GridProps[0].SequencedByPixelEditor)
                while (!m_GridProps[lastColIdx].SequencedByPixelEditor) --lastColIdx;

            // By now lastColIdx skips trailing props not sequenced by the pixel editor, but only
            // when the first grid prop is sequenced by it.
            if(m_selectStartPropIdx <= m_selectEndPropIdx)
            {
                m_selectStartPropIdx = 0;
                m_selectEndPropIdx = lastColIdx;
            }
            else
            {
                m_selectStartPropIdx = lastColIdx;
                m_selectEndPropIdx = 0;
            }
            glControlGrid.Invalidate();
        }

        // ignores DragSelection mode
        private void SelectRow()
        {
            // Stretches the selection over the whole sequence, 0 to TotalCentiseconds, keeping
            // rows and direction as SelectColumn does.
            if (!SelectionIsValid()) return;

            if (m_selectStartTime <= m_selectEndTime)
            {
                m_selectStartTime = 0;
                m_selectEndTime = m_seq.TotalCentiseconds;
            }
            else
            {
                m_selectStartTime = m_seq.TotalCentiseconds;
                m_selectEndTime = 0;
            }
            glControlGrid.Invalidate();
        }

        /// <summary>
        /// Returns true if the key was handled here
        /// </summary>
        public bool ProcessKey(System.Windows.Forms.Keys keyData)
        {
            // Plain arrow, Home and End move the selection; with Shift, false is passed as the
            // first argument so the selection is expanded, as the help text lists, and the second
            // argument marks the Home/End jumps.
            switch (keyData)
            {
                case Keys.Right | Keys.Shift:
                    MoveSelectionRight(false, false);
                    break;
                case Keys.End | Keys.Shift:
                    MoveSelectionRight(false, true);
                    break;
                case Keys.Right:
                    MoveSelectionRight(true, false);
                    break;
                case Keys.End:
                    MoveSelectionRight(true, true);
                    break;
                case Keys.Left | Keys.Shift:
                    MoveSelectionLeft(false, false);
                    break;
                case Keys.Home | Keys.Shift:
                    MoveSelectionLeft(false, true);
                    break;
                case Keys.Left:
                    MoveSelectionLeft(true, false);
                    break;
                case Keys.Home:
                    MoveSelectionLeft(true, true);
                    break;
                case Keys.Up | Keys.Shift:
                    MoveSelectionUp(false);
                    break;
                case Keys.Up:
                    MoveSelectionUp(true);
                    break;
                case Keys.Down | Keys.Shift:
                    MoveSelectionDown(false);
                    break;
                case Keys.Down:
                    MoveSelectionDown(true);
                    break;
                // Letter keys are matched without modifiers, so Shift or Ctrl combinations reach
                // their own cases below.
                case Keys.C:
                    SelectColumn();
                    break;
                case Keys.R:
                    SelectRow();
                    break;
                case Keys.P:
                    ShowDesignView();
                    break;
                case Keys.E:
                    ShowEffectDialog();
                    break;
                case Keys.N:
                    AddEffect(SequenceClass.MaxIntensity, SequenceClass.MaxIntensity);
                    break;
                // Shift variants open the effect dialog first and apply only when the user didn't
                // cancel.
                case Keys.Shift | Keys.N:
                    if(ShowEffectDialog())
                        AddEffect(SequenceClass.MaxIntensity, SequenceClass.MaxIntensity);
                    break;
                case Keys.U:
                    AddEffect(0, SequenceClass.MaxIntensity);
                    break;
                case Keys.D:
                    AddEffect(SequenceClass.MaxIntensity, 0);
                    break;
                case Keys.Shift | Keys.U:
                    if(ShowEffectDialog())
                        AddEffect(0, SequenceClass.MaxIntensity);
                    break;
                case Keys.Shift | Keys.D:
                    if(ShowEffectDialog())
                        AddEffect(SequenceClass.MaxIntensity, 0);
                    break;
                case Keys.M:
                    ModifyEffects();
                    break;
                case Keys.Shift | Keys.M:
                    FindThenModifyEffects();
                    break;
                // Delete clears the selected cells by writing 0,0 intensity.
                case Keys.Delete:
                    AddEffect(0, 0);
                    break;
                // Select all is column then row; both keep the current direction and need a valid
                // selection first.
                case Keys.Control | Keys.A:
                    SelectColumn();
                    SelectRow();
                    break;
                case Keys.Control | Keys.S:
                    SaveFile();
                    break;
                case Keys.Control | Keys.X:
                    ClipboardCut();
                    break;
                case Keys.Control | Keys.C:
                    ClipboardCopy();
                    break;
                case Keys.Control | Keys.V:
                    ClipBoardPaste();
                    break;
                case Keys.Control | Keys.Y:
                    redo();
                    break;
                case Keys.Control | Keys.Z:
                    undo();
                    break;

                case Keys.Control | Keys.B: // skip others used by RTB
                case Keys.Control | Keys.U:
                case Keys.Control | Keys.W:
                case Keys.Control | Keys.T:
                default:
                    // Returning false hands the key back to the caller for normal handling.
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Undo and redo act only when the sequence has something to undo or redo, then redraw and
        /// recalculate intensities.
        /// </summary>
        private void undo()
        {
            if (m_seq.HasUndoOperations)
            {
                m_seq.Undo();
                glControlGrid.Invalidate();
                BackgroundCalcIntensities();
            }
        }

        private void redo()
        {
            if (m_seq.HasRedoOperations)
            {
                m_seq.Redo();
                glControlGrid.Invalidate();
                BackgroundCalcIntensities();
            }
        }

        /// <summary>
        /// Copies first, then clears the selection with 0,0 intensity inside an outer transaction
        /// that wraps AddEffect's own.
        /// </summary>
        public void ClipboardCut()
        {
            ClipboardCopy();
            using (m_seq.StartTransaction(""))
                AddEffect(0, 0);
        }
        /// <summary>
        /// Writes the selection as text with one line per row joined by newlines; in paste-by-cell
        /// mode each timing cell becomes a tab-separated entry, otherwise each row has one entry
        /// covering the whole time range.
        /// </summary>
        public void ClipboardCopy()
        {
            if (!SelectionIsValid()) return;

            int startTime, endTime, propIdx, propIdxEnd;
            OrderSelectionParms(out startTime, out endTime, out propIdx, out propIdxEnd);

            bool pasteByCell = CurrentPasteMode() == PasteMode.PasteByCell;

            // calculate cell range
            int selStartIdx, selEndIdx;
            bool beforeLine;
            int gridIndex = toolStripComboBoxTimingGrid.SelectedIndex;
            // selStartIdx is the timing cell containing the start time; the per-cell loop steps
            // forward from it.
            m_seq.FindTimingIndex(gridIndex, startTime, out selStartIdx, out beforeLine);
            List<string> propsOut = new List<string>();
            for (int i = propIdx; i <= propIdxEnd; ++i)
            {
                List<string> effectsOut = new List<string>();
                SeqEventCollectionBase effects = (SeqEventCollectionBase)ListBoxProps.Items[i];
                if (pasteByCell)
                {
                    // generate efffect for each cell
                    for (int time = startTime, timingIdx = selStartIdx; time < endTime; )
                    {
                        // Each pass moves to the next cell and cuts at its start, capped at
                        // endTime; e.g. start 100, next cells starting at 150 and 200, end 180
                        // gives pieces 100-150 and 150-180.
                        ++timingIdx;
                        int time2 = Math.Min(endTime, m_seq.StartCentisecond(gridIndex, timingIdx));
                        effectsOut.Add(effects.Events2String(time, time2));
                        time = time2;
                    }
                } 
                else
                effectsOut.Add(effects.Events2String(startTime, endTime));
                propsOut.Add(String.Join("\t", effectsOut));
            }
            // Example: two rows with two cells each become "a\tb\nc\td".
            System.Windows.Forms.Clipboard.SetText(String.Join("\n", propsOut));
        }

        /// <summary>
        /// True once an effect string has been chosen.
        /// </summary>
        public bool HasCurrentEffect { get { return !String.IsNullOrEmpty(m_CurrentEffectString); } }

        public void ClipboardCopyEffect(string effect)
        {
            // The effect is copied after the literal prefix "00^"; an empty effect leaves the
            // clipboard unchanged.
            if (!String.IsNullOrEmpty(effect))
                System.Windows.Forms.Clipboard.SetText("00^" + effect);
        }

        public void ClipboardCopyCurrentEffect()
        {
            if (HasCurrentEffect) ClipboardCopyEffect(m_CurrentEffectString);
        }

        /// <summary>
        /// Pastes clipboard rows onto rows from the first selected row downward, cycling the
        /// clipboard rows when more rows are filled than it holds; the rows filled are the larger
        /// of the selection height and the clipboard row count, capped at the last prop.
        /// </summary>
        public void ClipBoardPaste()
        {
            if (!SelectionIsValid()) return;

            // valid range in clipboard?
            if (!System.Windows.Forms.Clipboard.ContainsText())  return;

            int startTime, endTime, propIdx, propIdxEnd;
            OrderSelectionParms(out startTime, out endTime, out propIdx, out propIdxEnd);

            int selTimingIdx;
            int start, end;
            int gridIndex = toolStripComboBoxTimingGrid.SelectedIndex;
            bool beforeLine;
            m_seq.FindTimingIndex(gridIndex, startTime, out selTimingIdx, out beforeLine);

            // Rows are split on the newlines ClipboardCopy writes; the loop stops at the first
            // empty clipboard row or past endProp.
            string[] rows = Clipboard.GetText().Split('\n');
            int i = 0; // current row in clipboard
            int j = propIdx; // current prop in sequence
            int lastPasteEnd = -1;
            // Example: selected rows 3..4 with three clipboard rows give max(4, 3+3-1) = 5, then
            // capped by PropCount()-1.
            int endProp = Math.Min(PropCount() - 1, Math.Max(propIdxEnd, propIdx + rows.Length - 1));
            int lastTimingIdx = m_seq.TimingCount(gridIndex);
            PasteMode mode = CurrentPasteMode();

            // do the paste
            using (UndoRedoManager.UndoTransaction ut = m_seq.StartTransaction(""))
            while (rows[i].Length > 0 && j <= endProp)
            {
                SeqEventCollectionPE props = ListBoxProps.Items[j] as SeqEventCollectionPE;
                // A row of another kind is skipped with its clipboard row, so the loop moves on.
                if (props == null) { i = ++i % rows.Length; ++j; continue; }

                // split up the row into effects
                string[] effects = rows[i].Split('\t');

                switch (mode)
                {
                    case PasteMode.PasteByCell:
                        int k = 0, cellIdx = 0, timingIdx;
                        // Paste by cell walks timing cells from the selection start, pasting
                        // entries in turn and wrapping to the first when they run out; it runs
                        // until the selection end is reached and every entry has been used once,
                        // so it can extend past endTime.
                        for (start = startTime, timingIdx = selTimingIdx; start < endTime || k < effects.Length; ++k)
                        {
                            ++timingIdx;
                            end = m_seq.StartCentisecond(gridIndex, timingIdx);
                            props.PasteCell(start, end, effects[cellIdx], false);
                            start = end;
                            cellIdx = (cellIdx + 1) % effects.Length; // repeat the paste until it gets truncated
                        }
                        if (k > 0) lastPasteEnd = start; // enable setting the final selection range so paste paste repeats
                        break;
                    case PasteMode.PasteByTime:
                        // only one per cell uses this
                        if (effects.Length > 0)
                            props.PasteCell(startTime, endTime, effects[0], true);
                        break;
                    // Stretch-to-fit pastes the first entry over the whole range like
                    // paste-by-time, differing only in passing false as the last argument.
                    case PasteMode.StretchToFit:
                        if (effects.Length > 0)
                            props.PasteCell(startTime, endTime, effects[0], false);
                        break;
                    // Repeat-to-fit hands the whole range and the first entry to PasteCellRepeat.
                    case PasteMode.RepeatToFit:
                        if (effects.Length > 0)
                            props.PasteCellRepeat(startTime, endTime, effects[0]);
                        break;
                }
                i = ++i % rows.Length; // in case more than one, repeat the paste
                ++j;
            }
            // After a by-cell paste the selection end moves to where pasting stopped and to the
            // last row filled, j-1 since j was stepped past it.
            if (lastPasteEnd > 0)
            {
                m_selectEndTime = lastPasteEnd;
                m_selectEndPropIdx = j - 1;
            }
            glControlGrid.Invalidate();
            BackgroundCalcIntensities();
            // Plays the result when the selection covers a single row.
            PlaySelection();
        }

        /// <returns>false if the user cancels</returns>
        private bool ShowEffectDialog()
        {
            // this is an easy time to check that only files with preview are used since we will use them here
            if (!m_seq.HasPreview)
            {
                MessageBox.Show(this, "You must assign a preview first.", "Warning",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // The dialog is reset, offered only this sequence's preview, and shows Cancel so the
            // caller can tell a cancel apart.
            m_EffectDialog.InfoText = string.Empty;
            m_EffectDialog.LoadPreviews(new string[] { this.m_seq.Preview.Name }); // name is from PE sequences
            m_EffectDialog.ShowCancel = true;

            /* the prop to use is in the following order of preference:
             * 1. prop for first cell selected
             * 2. prop of last used effect since no cells are selected
             * 3. no prop initially          
             */
            IPropOrGroup prop = m_CurrentEffect.PropOrGroup;
            int selStartTime, selEndTime, propIdx, propIdxEnd;
            if (SelectionIsValid())
            {
                OrderSelectionParms(out selStartTime, out selEndTime, out propIdx, out propIdxEnd);
                SeqEventCollectionPE props = ListBoxProps.Items[propIdx] as SeqEventCollectionPE;
                if (props != null) prop = props.PropOrGroup;
            }
            // Without a prop, the dialog's prop name is left as it was.
            if (prop != null) m_EffectDialog.PropName = prop.Name;

            // effect parms
            long duration = m_CurrentEffect.expectedTicks;
            // The dialog opens on the current effect string with the current effect's expected
            // ticks.
            m_EffectDialog.LoadEffect(m_CurrentEffectString, duration);

            if (m_EffectDialog.ShowDialog(this) == DialogResult.Cancel)
                return false;

            // On OK the dialog's prop and effect become current, keeping the duration it was
            // opened with.
            SetCurrentEffect(m_EffectDialog.PropOrGroup, m_EffectDialog.GetEffectString(), duration);
            return true;
        }

        private void buttonEffect_Click(object sender, EventArgs e)
        {
            ShowEffectDialog();
        }

        /// <summary>
        /// Hovering the list highlights the row under the pointer; points off any item leave the
        /// highlight as it is.
        /// </summary>
        private void ListBoxProps_MouseMove(object sender, MouseEventArgs e)
        {
            int propIdx = ListBoxProps.IndexFromPoint(e.Location);
            if (propIdx >= 0) ListBoxProps.SelectedIndex = propIdx; 
        }

        private void cutToolStripButton_Click(object sender, EventArgs e)
        {
            ClipboardCut();
        }

        private void copyToolStripButton_Click(object sender, EventArgs e)
        {
            ClipboardCopy();
        }

        private void toolStripButtonUndo_Click(object sender, EventArgs e)
        {
            undo();
        }

        private void toolStripButtonRedo_Click(object sender, EventArgs e)
        {
            redo();
        }

        private void helpToolStripButton_Click(object sender, EventArgs e)
        {
            // This text mirrors the ProcessKey bindings, so a change to one needs the same change
            // to the other.
            MessageBox.Show(
            "Shortcut keys:\r\n\r\n"+
            "Arrow keys: move selection\r\n"+
            "Home: move to first column\r\n"+
            "End: move to last column\r\n"+
            "Shift+arrow/home/end keys: expand selection\r\n"+
            "C: select column\r\n"+
            "R: select row\r\n"+
            "Ctrl+A: select all\r\n\r\n"+
            "N: set selected cells to 100%\r\n"+
            "DEL: set selected cells to 0%\r\n"+
            "U: set selected cells to fade up\r\n"+
            "D: set selected cells to fade down\r\n"+
            "M: modify selected cells\r\n"+
            "Shift+N/U/D/M: choose effect before applying\r\n\r\n"+
            "E: open effect generator\r\n"+
            "P: open preview design\r\n\r\n" +
            "Ctrl+S: save\r\n"+
            "Ctrl+Z: undo\r\n"+
            "Ctrl+Y: redo\r\n"+
            "Ctrl+X: cut\r\n"+
            "Ctrl+C: copy\r\n" +
            "Ctrl+V: paste"
            , "Help");
        }

        private void toolStripMenuItemFadeDown_Click(object sender, EventArgs e)
        {
            // Same ramp as the D shortcut: full intensity down to zero.
            AddEffect(SequenceClass.MaxIntensity, 0);
        }
        #endregion
    }
}
