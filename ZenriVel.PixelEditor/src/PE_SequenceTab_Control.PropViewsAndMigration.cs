/*
 * Manages named prop views, Sequence Editor migration and channel removal, disposal, and the
 * toolbar and menu handlers for playback, brightness, zoom and drag-and-drop. A prop view is a
 * dictionary from each prop's ViewId to its Rank. Saving a view copies the ranks out of
 * m_seq.SeqPropList, and choosing a view in the combo box copies them back and reloads the grid.
 * Migration and removal follow the same sequence of steps: stop playback, pick props in a modal
 * dialog, then let FormCalcIntensityWait do the work and report success through its DialogResult.
 * All of these share m_seq, the prop view combo box, ListBoxProps and the selection fields.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZenriVel.PixelEditor.Core;
using ZenriVel.PixelEditor.Controls;

namespace ZenriVel.PixelEditor
{
    /// <summary>
    /// User control for a tab representing one sequence.
    /// 
    /// Provides functions for basic editing of an open sequence.
    /// </summary>
    public partial class PE_SequenceTab_Control : UserControl
    {
        /// <summary>
        /// Saves the current prop view
        /// </summary>
        public void UpdatePropView()
        {

            // A view with no props is refused here, before the combo box selection is even looked
            // at.
            if (PropCount() == 0)
            {
                MessageBox.Show("Prop views must have at least one prop", "Error");
                return;
            }

            if (toolStripComboBoxPropView.SelectedIndex < 0)
            {
                MessageBox.Show("No prop view selected", "Error");
                return;
            }

            // The combo box item text is the view name, and the default view is recognised only by
            // comparing against DefaultPropViewName.
            string propviewname = toolStripComboBoxPropView.SelectedItem.ToString();
            if (propviewname == DefaultPropViewName)
            {
                MessageBox.Show("Cannot update the default prop view", "Error");
                return;
            }

            // The stored view's contents are overwritten with the current ranks, not merged with
            // them.
            PopulatePropView(propviewname);
        }

        private void PopulatePropView(string viewName)
        {
            Dictionary<string, int> view = m_seq.PropViews.GetView(viewName);
            // The dictionary returned for the view is emptied and refilled in place, so no entries
            // from its earlier contents survive.
            view.Clear();

            foreach (SequencePropBase prop in m_seq.SeqPropList)
            {
                string key= prop.ViewId;
                // Only props with a positive Rank are written, because Rank 0 means "not in this
                // view". For example, ranks A=2, B=0, C=1 are stored as {A:2, C:1}.
                if (prop.Rank > 0)
                {
                    // If two props share a ViewId, the first one's rank is kept. Without this
                    // check, Dictionary.Add would throw on the duplicate key.
                    if (!view.ContainsKey(key))
                    {
                        view.Add(key, prop.Rank);
                    }                        
                }
            }    
        }

        /// <summary>
        /// Deletes the current prop view
        /// </summary>
        public void DeletePropView()
        {
            if (toolStripComboBoxPropView.SelectedIndex < 0)
            {
                MessageBox.Show("No prop view selected", "Error");
                return;
            }

            string propviewname = toolStripComboBoxPropView.SelectedItem.ToString();
            if (propviewname == DefaultPropViewName)
            {
                MessageBox.Show("Cannot delete the default prop view", "Error");
                return;
            }

            // The view is removed from the sequence first and from the combo box second. Removing
            // the selected item can raise SelectedIndexChanged with no selection, which that
            // handler guards against.
            m_seq.PropViews.DeleteView(propviewname);
            toolStripComboBoxPropView.Items.RemoveAt(toolStripComboBoxPropView.SelectedIndex);
        }

        private void comboBoxPropViews_SelectedIndexChanged(object sender,EventArgs e)
        {
            // Mono also raises this when DeletePropView removes the chosen view, leaving none.
            if (toolStripComboBoxPropView.SelectedIndex < 0) return;

            // The grid selection is cleared on every valid change of view, including a change to
            // the default view, which then returns without touching any ranks.
            ClearSelection();            

            string propviewname = toolStripComboBoxPropView.SelectedItem.ToString();
            if (propviewname == DefaultPropViewName)
            {
                // Choosing the default view leaves every prop's Rank as it is and does not reload
                // the grid.
                return;
            }
            
            Dictionary<string, int> view = m_seq.PropViews.GetView(propviewname);
            foreach (SequencePropBase prop in m_seq.SeqPropList)
            {
                int pos;
                // Props named in the view take its rank, and all others are set to 0. With the
                // view {A:2, C:1}, props A, B and C end up with ranks 2, 0 and 1.
                if (view.TryGetValue(prop.ViewId,out pos))
                {
                    prop.Rank = pos;
                }
                else
                {
                    prop.Rank= 0; 
                }
            }

            // The grid is reloaded so the new ranks are shown.
            LoadGridProps();                               
        }

        /// <summary>
        /// Begins an import from a previous Sequence Editor sequence.
        /// </summary>
        public void ImportFromSequenceEditor()
        {
            // Playback is stopped before any modal dialog opens.
            StopPlayback();

            List<SequencePropPE> migrateProps;
            using (FormSEChannelMigration ChannelDlg = new FormSEChannelMigration())
            {
                ChannelDlg.StartPosition = FormStartPosition.CenterParent;
                ChannelDlg.SetSequence(m_seq);
                // Cancelling the prop-selection dialog returns before the sequence is touched.
                if (ChannelDlg.ShowDialog(this) != DialogResult.OK)
                    return;

                // The checked props are read before the using block disposes the dialog, and the
                // same list is passed to the wait dialog.
                migrateProps = ChannelDlg.GetCheckedSeqProps();
            }


            DialogResult Diag;
            string sLastErr;
            using (FormCalcIntensityWait CalcDlg = new FormCalcIntensityWait())
            {
                CalcDlg.StartPosition = FormStartPosition.CenterParent;
                // The wait dialog does the migration using MigrationList. Its DialogResult and
                // LastErrorMessage are both captured before it is disposed.
                CalcDlg.MigrationList = migrateProps;
                Diag = CalcDlg.ShowDialog(this);
                sLastErr = CalcDlg.LastErrorMessage;
            }

            // The background intensity calculation and the grid repaint run whether the migration
            // succeeded or failed.
            BackgroundCalcIntensities();

            glControlGrid.Invalidate();

            const string MessageBoxTitle = "Migrate From Sequence Editor";
            if (Diag == DialogResult.OK)
            {
                int count = migrateProps.Count;
                // The count gives the plural form: 1 produces "1 prop migrated successfully" and 3
                // produces "3 props migrated successfully".
                MessageBox.Show(count + " prop" + (count == 1 ? "" : "s") + " migrated successfully", MessageBoxTitle);
            }
            else
            {
                MessageBox.Show(sLastErr, MessageBoxTitle);
            }

        }

        /// <summary>
        /// Begins the channel-removal process for the Sequence Editor migration tool.
        /// </summary>
        public void RemoveChannelsFromSequenceEditor()
        {
            // Same flow as the import, except that a backup of the sequence is saved before any
            // data is removed.
            StopPlayback();
            List<SequencePropPE> removeProps;
            using (FormSEChannelDelete ChannelDlg = new FormSEChannelDelete())
            {
                ChannelDlg.StartPosition = FormStartPosition.CenterParent;
                ChannelDlg.SetSequence(m_seq);
                if (ChannelDlg.ShowDialog(this) != DialogResult.OK)
                    return;

                removeProps = ChannelDlg.GetCheckedSeqProps();
            }

            // Save a copy of the old sequence as a backup
            string destFilename = string.Empty;
            string sSaveErrorMessage = string.Empty;

            try
            {                
                // SaveSEBackup returns the backup path. If it throws, destFilename stays empty, so
                // the error message below shows an empty path.
                destFilename = m_seq.SaveSEBackup();
            }
            catch (Exception Ex)
            {
                // Ex.ToString() keeps the exception type and stack trace for the message shown to
                // the user.
                sSaveErrorMessage = Ex.ToString();
            }

            // If backup was successful, it is safe to edit the sequence.  If errors
            // were encountered, inform the user that some data may be lost and allow
            // the chose to continue or to abort the operation
            if (string.IsNullOrEmpty(sSaveErrorMessage))
            {
                MessageBox.Show(this, "Original sequence saved to:\n\n" + destFilename, "Sequence Editor Channel Data Removal");
            }
            else
            {
                // After a failed backup, OK carries on with the removal and Cancel aborts before
                // any channel data is removed.
                if (MessageBox.Show(this,
                                    "An error occurred while saving a backup copy to:\n\n" 
                                      + destFilename + "\n\n" + sSaveErrorMessage,
                                    "Sequence Editor Channel Data Removal",
                                    MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                {
                    return;
                }
            }


            DialogResult Diag;
            string sLastErr;
            using (FormCalcIntensityWait CalcDlg = new FormCalcIntensityWait())
            {
                CalcDlg.StartPosition = FormStartPosition.CenterParent;
                // The props go in as RemovalList, so the wait dialog removes their data rather
                // than migrating it.
                CalcDlg.RemovalList = removeProps;
                Diag = CalcDlg.ShowDialog(this);
                sLastErr = CalcDlg.LastErrorMessage;
            }
            
            // After removal the grid is only repainted; no background intensity calculation is
            // started here.
            glControlGrid.Invalidate();

            const string MessageBoxTitle = "Remove Channel Data From Sequence Editor";
            if (Diag == DialogResult.OK)
            {
                int count = removeProps.Count;
                // Uses the same plural rule as the import message, for example "Data for 2 props
                // removed successfully".
                MessageBox.Show("Data for " + count + " prop" + (count == 1 ? "" : "s") + " removed successfully", MessageBoxTitle);
            }
            else
            {
                MessageBox.Show(sLastErr, MessageBoxTitle);
            }
        }

        internal void CancelCalculations()
        {
            // Dispose sets m_seq to null, so this guard lets the method be called safely after
            // disposal.
            if (m_seq != null)
            {
                m_seq.CancelCalculations();
            }         
        }

        protected override void Dispose(bool disposing)
        {
            // The handler is removed even when disposing is false, because a static event left
            // subscribed would keep this control reachable.
            System.Threading.Tasks.TaskScheduler.UnobservedTaskException -= TaskScheduler_UnobservedTaskException;
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (timelineControl != null)
            {
                timelineControl.Dispose();
            }
            if (m_seq != null)
            {
                // Running calculations are cancelled before the sequence they belong to is
                // disposed.
                CancelCalculations();
                m_seq.Dispose();
            }
            // m_seq is nulled so the null check in CancelCalculations holds on any later call.
            m_seq = null;
            if (ListBoxProps != null)
            {
                // DataSource is cleared first because WinForms does not allow Items to be modified
                // while a DataSource is set.
                ListBoxProps.DataSource = null;
                ListBoxProps.Items.Clear();
            }
            ListBoxProps = null;
            m_EffectDialog = null;
            base.Dispose(disposing);
        }

        private void lockTimingsToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // The menu item's checked state is flipped by hand and then copied into
            // TimingMarksLocked.
            bool curState = !lockTimingsToolStripMenuItem1.Checked;
            lockTimingsToolStripMenuItem1.Checked = curState;
            TimingMarksLocked = curState;
        }


        private void dragEventsWithTimingsToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            bool curState = !dragEventsWithTimingsToolStripMenuItem1.Checked;
            dragEventsWithTimingsToolStripMenuItem1.Checked = curState;
            DragEventsWithTimings = curState;
        }


        private void addViewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddPropView();
        }

        private void updateViewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UpdatePropView();
        }

        private void deleteViewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DeletePropView();
        }

        private void toolStripSplitButtonTimingGrid_DropDownOpening(object sender, EventArgs e)
        {
            // Each time the drop-down opens, both checkmarks are refreshed from the properties so
            // they match values set elsewhere.
            lockTimingsToolStripMenuItem1.Checked = TimingMarksLocked;
            dragEventsWithTimingsToolStripMenuItem1.Checked = DragEventsWithTimings;
        }

        private void toolStripButtonPause_Click(object sender, EventArgs e)
        {
            // Any state other than Paused, for example Playing, becomes Paused; only Paused
            // switches to Playing.
            PlayState = (PlayState == PlayStateEnum.Paused) ? PlayStateEnum.Playing : PlayStateEnum.Paused;
        }

        private void toolStripButtonPlayAll_Click(object sender, EventArgs e)
        {
            PlayPreview(PlaybackRange.full);            
        }

        private void toolStripButtonPlayFromHere_Click(object sender, EventArgs e)
        {
            PlayPreview(PlaybackRange.visible2end);
        }

        private void toolStripButtonPlayToHere_Click(object sender, EventArgs e)
        {
            PlayPreview(PlaybackRange.beginning2visible);
        }

        private void toolStripButtonPlayVisible_Click(object sender, EventArgs e)
        {
            PlayPreview(PlaybackRange.visible);
        }


        private void previewDesignToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowDesignView();
        }

        private void assignPreviewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ChangePreview();
        }

        private void glControlGrid_DragDrop(object sender, DragEventArgs e)
        {
            // The drop position arrives in screen coordinates and is converted to grid client
            // coordinates.
            Point mp = glControlGrid.PointToClient(new Point(e.X, e.Y));
            // The row index is the Y position divided by the row height. With ItemHeight 20 and Y
            // 65, the drop lands on visible row 3.
            int rowIdx = mp.Y / ListBoxProps.ItemHeight;
            int visibleCount = VisiblePropCount();
            // The first check limits the drop to visible rows. After the TopIndex scroll offset is
            // added, the second check keeps the row inside the list.
            if (rowIdx < 0 || rowIdx >= visibleCount)
                return;
            rowIdx += ListBoxProps.TopIndex;
            if (rowIdx >= ListBoxProps.Items.Count)
                return;
            int timingIdx = toolStripComboBoxTimingGrid.SelectedIndex;
            int colIdx = timelineControl.Pixel2Centisecond(mp.X);
            // The drop column is snapped to the interval of the selected timing grid that contains
            // it, and that interval becomes the start and end of the selection.
            int timeIdx = m_seq.FindTimingIndex(timingIdx, colIdx);
            m_selectEndTime = m_seq.EndCentisecond(timingIdx, timeIdx);
            m_selectStartTime = m_seq.StartCentisecond(timingIdx, timeIdx);
            // The selection covers one prop row, and AddEffect reads it from these fields.
            m_selectStartPropIdx = m_selectEndPropIdx = rowIdx;

            // The effect is added at maximum intensity for both its start and end values.
            AddEffect(SequenceClass.MaxIntensity, SequenceClass.MaxIntensity);
            glControlGrid.Invalidate();
        }

        private void glControlGrid_DragEnter(object sender, DragEventArgs e)
        {
            // Only copy drops that carry a string are accepted. Any other drop leaves Effect
            // unchanged, so the grid refuses it.
            if ((e.AllowedEffect & DragDropEffects.Copy) != 0
                && e.Data.GetDataPresent(typeof(string)))
            {
                e.Effect = DragDropEffects.Copy;
            }
        }

        private void toolStripMenuItem10Pct_Click(object sender, EventArgs e)
        {
            // Each brightness menu item sets a fixed fraction between 0.1 and 1.0.
            m_seq.PlaybackBrightness = 0.1f;
        }

        private void toolStripMenuItem20Pct_Click(object sender, EventArgs e)
        {
            m_seq.PlaybackBrightness = 0.2f;
        }

        private void toolStripMenuItem30Pct_Click(object sender, EventArgs e)
        {
            m_seq.PlaybackBrightness = 0.3f;
        }

        private void toolStripMenuItem40Pct_Click(object sender, EventArgs e)
        {
            m_seq.PlaybackBrightness = 0.4f;
        }

        private void toolStripMenuItem50Pct_Click(object sender, EventArgs e)
        {
            m_seq.PlaybackBrightness = 0.5f;
        }

        private void toolStripMenuItem60Pct_Click(object sender, EventArgs e)
        {
            m_seq.PlaybackBrightness = 0.6f;
        }

        private void toolStripMenuItem70Pct_Click(object sender, EventArgs e)
        {
            m_seq.PlaybackBrightness = 0.7f;
        }

        private void toolStripMenuItem80Pct_Click(object sender, EventArgs e)
        {
            m_seq.PlaybackBrightness = 0.8f;
        }

        private void toolStripMenuItem90Pct_Click(object sender, EventArgs e)
        {
            m_seq.PlaybackBrightness = 0.9f;
        }

        private void toolStripMenuItem100Pct_Click(object sender, EventArgs e)
        {
            m_seq.PlaybackBrightness = 1.0f;
        }

        private void toolStripButtonZoomOut_Click(object sender, EventArgs e)
        {
            // The zoom-out and zoom-in buttons pass the same pair of numbers in opposite order.
            timelineControl.ZoomOut(10, 9);
        }

        private void toolStripButtonZoomIn_Click(object sender, EventArgs e)
        {
            timelineControl.ZoomIn(9, 10);
        }

        internal void ShowFileReferences()
        {
            using (FormFileReferences FRDlg = new FormFileReferences())
            {
                FRDlg.Sequence = m_seq;
                FRDlg.ShowDialog(this);
            }
        }

        internal void ShowPreviewInfo()
        {            
            // The info dialog opens only when a preview is assigned; otherwise an error message is
            // shown instead.
            if (m_seq.HasPreview)
            {
                using (FormPreviewInfo PIDlg = new FormPreviewInfo())
                {
                    PIDlg.SetInfo(m_seq.Preview);
                    PIDlg.ShowDialog(this);
                }

            }
            else
            {
                MessageBox.Show(this, "No preview has been assigned to this sequence.", "Error");
            }
        }

        private void previewInformationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowPreviewInfo();
        }

        private void fileReferencesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowFileReferences();
        }
    }
}
