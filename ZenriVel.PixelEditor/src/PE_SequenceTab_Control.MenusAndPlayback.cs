using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using ZenriVel.DotNetShared;
using ZenriVel.PixelEditor.Core;
using ZenriVel.PixelEditor.Effects;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using ZenriVel.PixelEditor.Controls;


namespace ZenriVel.PixelEditor
    {
    /// <summary>
    /// User control inside sequence tab control. Handles the visible elements for a PixelEditor Sequence Tab.
    /// - menus for selecting effects, undo/redo/cut/copy/paste
    /// - playback preview and effect selection windows
    /// </summary>
    public partial class PE_SequenceTab_Control : UserControl
        {
        #region Paste, Undo and Add Effect Menus

        /// <summary>
        /// Dropdown menu command to add an effect that fades up intensity
        /// </summary>
        private void toolStripMenuItemFadeUp_Click(object sender, EventArgs e)
            {
            AddEffect(0, SequenceClass.MaxIntensity);
            }

        /// <summary>
        /// Drop down menu command to add an effect that keeps on
        /// </summary>
        private void toolStripMenuItemOn_Click(object sender, EventArgs e)
            {
            AddEffect(SequenceClass.MaxIntensity, SequenceClass.MaxIntensity);
            }

        /// <summary>
        /// Drop down menu command to add an effect that turns off (black)
        /// </summary>
        private void toolStripMenuItemOff_Click(object sender, EventArgs e)
            {
            AddEffect(0, 0);
            }

        /// <summary>
        /// Drop down menu command to undo last action
        /// </summary>
        private void toolStripMenuItemUndo_Click(object sender, EventArgs e)
            {
            undo();
            }

        /// <summary>
        /// Drop down menu command to redo last undone action
        /// </summary>
        private void toolStripMenuItemRedo_Click(object sender, EventArgs e)
            {
            redo();
            }

        /// <summary>
        /// Drop down menu command to cut effects to the clipboard
        /// </summary>
        private void toolStripMenuItemCut_Click(object sender, EventArgs e)
            {
            ClipboardCut();
            }

        /// <summary>
        /// Drop down menu command to copy effects to the clipboard
        /// </summary>
        private void toolStripMenuItemCopy_Click(object sender, EventArgs e)
            {
            ClipboardCopy();
            }

        /// <summary>
        /// Drop down menu command to paste effects from the clipboard
        /// </summary>
        private void toolStripMenuItemPaste_Click(object sender, EventArgs e)
            {
            ClipBoardPaste();
            }

        /// <summary>
        /// Drop down menu command to select all effects that intersect the current effect (vertical selection)
        /// </summary>
        private void toolStripMenuItemSelectEffect_Click(object sender, EventArgs e)
            {
            SelectEffect();
            }

        /// <summary>
        /// Drop down menu command to select all effects in the current timeline this encompasses
        /// </summary>
        private void toolStripMenuItemSelectRow_Click(object sender, EventArgs e)
            {
            SelectRow();
            }

        /// <summary>
        /// Drop down menu command to select all effects in the current prop (or group route) this encompasses
        /// </summary>
        private void toolStripMenuItemSelectCol_Click(object sender, EventArgs e)
            {
            SelectColumn();
            }

        /// <summary>
        /// Drop down menu command to select all effects in this sequence
        /// </summary>
        private void toolStripMenuItemSelectAll_Click(object sender, EventArgs e)
            {
            // Selecting all is the column selection followed by the row selection.
            SelectColumn();
            SelectRow();
            }

        /// <summary>
        /// The paste mode currently selected in the drop down menu
        /// </summary>
        /// <returns>returns the selection that was made</returns>
        PasteMode CurrentPasteMode()
            {
            // The first checked item wins; when none is checked, pasting defaults to Paste By
            // Cell.
            if (toolStripMenuItemPasteByTime.Checked) return PasteMode.PasteByTime;
            if (toolStripMenuItemStretchToFit.Checked) return PasteMode.StretchToFit;
            if (toolStripMenuItemRepeatToFit.Checked) return PasteMode.RepeatToFit;
            return PasteMode.PasteByCell;
            }

        /// <summary>
        /// Drop down menu command to set paste as Paste By Cell
        /// </summary>
        private void toolStripMenuItemPasteByCell_Click(object sender, EventArgs e)
            {
            // Only the other items are cleared; the clicked item's own Checked state is left to
            // the menu, so these act as radio choices.
            toolStripMenuItemPasteByTime.Checked = false;
            toolStripMenuItemStretchToFit.Checked = false;
            toolStripMenuItemRepeatToFit.Checked = false;
            }

        /// <summary>
        /// Drop down menu command to set paste as Paste By Time
        /// </summary>
        private void toolStripMenuItemPasteByTime_Click(object sender, EventArgs e)
            {
            toolStripMenuItemPasteByCell.Checked = false;
            toolStripMenuItemStretchToFit.Checked = false;
            toolStripMenuItemRepeatToFit.Checked = false;
            }

        /// <summary>
        /// Drop down menu command to set paste as Paste to Fit Stretch
        /// </summary>
        private void toolStripMenuItemStretchToFit_Click(object sender, EventArgs e)
            {
            toolStripMenuItemPasteByTime.Checked = false;
            toolStripMenuItemPasteByCell.Checked = false;
            toolStripMenuItemRepeatToFit.Checked = false;
            }

        /// <summary>
        /// Drop down menu command to set paste as Paste to Fit Repeat
        /// </summary>
        private void toolStripMenuItemRepeatToFit_Click(object sender, EventArgs e)
            {
            toolStripMenuItemPasteByTime.Checked = false;
            toolStripMenuItemStretchToFit.Checked = false;
            toolStripMenuItemPasteByCell.Checked = false;
            }

        /// <summary>
        /// Handle paste button click event
        /// </summary>
        private void toolStripSplitButtonPaste_ButtonClick(object sender, EventArgs e)
            {
            ClipBoardPaste();
            }


        #endregion

        #region Preview Methods and Proterties

        /// <summary>
        /// the current effect we are previewing/playing right now. may be the current effect (if we are selecting) or
        /// a visual snapshot from the collection of previewable effects
        /// </summary>
        public IPropPlayback PlayItem { get; set; }

        /// <returns>true if playing and it is a valid prop</returns>
        public bool IsPropPlaying()
            {
            // Only a SequencePropPE counts; a snapshot of a single effect does not.
            return PlayState == PlayStateEnum.Playing && PlayItem != null && PlayItem is SequencePropPE;
            }

        /// <summary>
        /// Request a repaint of the window(s)
        /// </summary>
        private void InvalidatePreview(PlaybackLocationEnum PlaybackLocation)
            {
            switch (PlaybackLocation)
                {
                case PlaybackLocationEnum.MainWindow:
                    m_glLeft.Invalidate();
                    break;
                case PlaybackLocationEnum.SeparateWindow:
                    m_PlaybackDialog.glInvalidate();
                    break;
                case PlaybackLocationEnum.hidden:
                    // No preview paints, so the tick moves on here, on the UI thread.
                    BeginInvoke(new Action(UpdatePlayState));
                    break;
                }
            }

        /// <summary>
        /// Determine if we need to paint/repaint
        /// </summary>
        internal void DoTick(PlaybackLocationEnum PlaybackLocation, int TickIncrement)
            {
            // Add the ticks atomically, because UpdatePlayState takes them away with
            // Interlocked.Exchange while painting.
            Interlocked.Add(ref m_TickIncrement, TickIncrement);

            if (IsPropPlaying()) // show SelroVo's view of the effect
                {
                // Only advance the prop's own preview for a tick inside the sequence; out of range
                // ticks are skipped.
                if (m_CurrentTick >= 0 && m_CurrentTick < m_seq.TotalTicks) PlayItem.DoTick(m_CurrentTick);

                // Always refresh the effect preview
                m_glRight.Invalidate();

                // repaint effect window
                InvalidatePreview(PlaybackLocation);
                }

            else if (PlayState == PlayStateEnum.Playing || m_LastPlayState != PlayStateEnum.Stopped)
                {
                InvalidatePreview(PlaybackLocation);
                }
            else if (PlayItem != null) // show a snapshot of an effect where we are stopped
                {
                // we are stopped -- render a snapshot for either where we are selecting or for a drop down thumb nail
                PlayItem.DoTick(-1);
                m_glRight.Invalidate();
                // The left window is repainted only when the item changed, so a still snapshot
                // does not keep redrawing the selector grid on every tick.
                if (!ReferenceEquals(m_LastPlayItem, PlayItem))
                    // only if we are rendering a different item than the last one, render the left control
                    // occurs when user selects a visual representation from the drop down menu
                    m_glLeft.Invalidate();
                }
            else if (m_LastPlayItem != null)
                {
                // we are no longer rendering the proper for an active cell. Render the left control window.
                // only occurs when user has just typed a new value into a cell
                // invalidate both if we went from showing a render of cell to not showing the render of the cell
                m_glLeft.Invalidate();
                m_glRight.Invalidate();
                }
            // Remember this tick's item and state so the next call can spot the changes above.
            m_LastPlayItem = PlayItem;
            m_LastPlayState = PlayState;
            }

        /// <summary>
        /// Handle repaint and timer for left window (whether it has the preview or the effect selector
        /// </summary>
        internal void PaintLeftWindow(PlaybackLocationEnum PlaybackLocation)
            {
            // The left window shows the live preview only while playing in the main window;
            // otherwise it shows the effect thumbnails.
            if (PlayState != PlayStateEnum.Stopped && PlaybackLocation == PlaybackLocationEnum.MainWindow)
                {
                PaintPreview(m_glLeft);
                }
            else
                {
                PaintEffectsSelection(m_glLeft.Size);
                }
            }

        /// <summary>
        /// Preview the current tick on a provided control
        /// </summary>
        internal void PaintPreview(GLControl glControl)
            {
            UpdatePlayState();
            if (PlayState != PlayStateEnum.Stopped)
                {
                SharedOutput.PaintPreview(m_seq, m_CurrentTick, glControl.Size, CommClient.Enabled);
                }
            }

        /// <summary>
        /// Preview the current effect on the provided control
        /// </summary>
        internal void PaintRightWindow(GLControl glControl)
            {
            // Nothing is drawn without a prop, which is the case after a stop clears PlayItem.
            if (PlayItem != null && PlayItem.PropOrGroup != null)
                {
                var BoundaryToPreview = SharedOutput.SetScaleForEffectPlayback(PlayItem.PropOrGroup, glControl.Size);
                // Lights are driven from the snapshot only while stopped; during playback the main
                // preview drives them.
                SharedOutput.PaintMix(PlayItem, MixChannel.right, BoundaryToPreview, PlayState == PlayStateEnum.Stopped && CommClient.Enabled);
                }
            }


        /// <summary>
        /// Translate a time into ticks
        /// </summary>
        private int Seconds2Tick(double seconds)
            {
            // Example: if TimerMilliseconds were 50, then 2.5 seconds gives 2500 / 50 = 50 ticks;
            // Convert.ToInt32 rounds to the nearest tick, with halves going to the even number.
            return Convert.ToInt32(seconds * 1000.0 / EffectBaseClass.TimerMilliseconds);
            }

        /// <summary>
        /// Change the brightness setting
        /// </summary>
        internal void UpdateBrightness(float newValue)
            {
            m_seq.PlaybackBrightness = newValue;
            }


        #endregion

        #region Start or Stop Playing Preview
        /// <summary>
        /// Sets or Gets the Playback State between Playing and Stopped
        /// </summary>
        PlayStateEnum PlayState
            {
            get
                {
                return _playState;
                }
            set
                {
                // Setting the same state again is ignored, so the stop cleanup below runs only
                // once for each change.
                if (_playState == value) return;
                
                if (m_seq.HasMusicFile)
                    {
                    // The media player follows only changes between paused and playing here;
                    // starting and stopping the music is handled elsewhere (StartPlayback in
                    // PlayPreview, StopPlayback below).
                    if (m_PlaybackDialog.PlayerState == WMPLib.WMPPlayState.wmppsPaused && value == PlayStateEnum.Playing)
                        {
                        m_PlaybackDialog.UnpausePlayback();
                        }
                    if (m_PlaybackDialog.PlayerState == WMPLib.WMPPlayState.wmppsPlaying && value == PlayStateEnum.Paused)
                        {
                        m_PlaybackDialog.PausePlayback();
                        }
                    }

                _playState = value;
                // Every stop, including the one UpdatePlayState makes at the end of a range,
                // clears the preview item and the marker and turns the live lights off.
                if (_playState == PlayStateEnum.Stopped)
                    {
                    if (m_seq.HasMusicFile) m_PlaybackDialog.StopPlayback();
                    PlayItem = null;
                    ErasePlaybackMarker();
                    glControlGrid.Invalidate();
                    timelineControl.Invalidate();
                    if (CommClient.Enabled) CommClient.LightsOff();
                    }
                // Pause makes sense only while playing or paused, so it is greyed out whenever
                // playback is stopped.
                toolStripButtonPause.Enabled = _playState != PlayStateEnum.Stopped;
                }
            }
                    
        /// <summary>
        /// Calculate the new tick to display given the passage of some number of ticks.
        /// </summary>
        private void UpdatePlayState()
            {
            // Take all ticks the timer has added since the last paint and reset the counter to
            // zero in one step, so ticks that DoTick adds from another thread between the read and
            // the reset are never lost.
            int ticks = Interlocked.Exchange(ref m_TickIncrement, 0);

            // A zero increment means no timer tick has arrived since the last paint, so the
            // current tick and the marker are left as they are.
            if (PlayState == PlayStateEnum.Stopped || ticks == 0) return;

            bool HasMusic = m_seq.HasMusicFile;
            var MediaPlayer = m_PlaybackDialog.PlayerState;

            lock (playstateLock)
                {
                if (HasMusic)
                    {
                    // When the player has stopped or the song has ended before the sequence,
                    // timing falls back to the timer's ticks so the lights keep running past the
                    // end of the music.
                    if (MediaPlayer == WMPLib.WMPPlayState.wmppsStopped || MediaPlayer == WMPLib.WMPPlayState.wmppsMediaEnded)
                        {
                        // A pause is honoured by not moving the tick forward; only the Playing
                        // state advances it.
                        if (PlayState != PlayStateEnum.Paused) m_CurrentTick += ticks;
                        }
                    else if (MediaPlayer == WMPLib.WMPPlayState.wmppsPlaying)
                        {
                        // While music plays, its position decides the tick, so the lights stay in
                        // step with the song instead of drifting with the timer.
                        var currenttick = Seconds2Tick(m_PlaybackDialog.PlayerTime);
                        // don't let music mask pauses.
                        if (currenttick >= m_CurrentTick)
                            m_CurrentTick = currenttick;
                        }
                    }
                else
                    {
                    if (PlayState != PlayStateEnum.Paused) m_CurrentTick += ticks;
                    }

                // This is a sequence end
                if (m_CurrentTick >= m_seq.TotalTicks || m_CurrentTick > m_EndTick)
                    {
                    // Setting Stopped runs the property setter, which stops the music, clears
                    // PlayItem, erases the marker and turns the lights off.
                    PlayState = PlayStateEnum.Stopped;
                    }
                }

            // This is an internal refresh
            if (PlayState != PlayStateEnum.Stopped)
                {
                int x = timelineControl.Centisecond2Pixel(m_CurrentTick * EffectBaseClass.TimerCSec);
                // This compares the parent form with the program's active form.
                bool IsActiveWindow = this.ParentForm == Form.ActiveForm;

                // Fall back to a full grid repaint when the marker would land left or right of the
                // timeline, when the fast marker is turned off, or when this form is not in front,
                // because the reversible line is drawn in screen coordinates and would paint over
                // other windows.
                if (x < 0 || x >= timelineControl.Width || !SharedOutput.FastPlaybackMarker || IsActiveWindow == false)
                    {
                    glControlGrid.Invalidate();
                    }
                else
                    {
                    // The reversible line is an XOR drawing, so the old line must be erased by
                    // drawing it again before the new one is drawn, or a trail of lines is left
                    // behind.
                    ErasePlaybackMarker();

                    // The marker runs from the top of the timeline down through the whole grid, so
                    // its length is the two heights added together.
                    int lineheight = timelineControl.Height + glControlGrid.ClientSize.Height;

                    m_PlaybackMarkerStart = ScaledScreenPoint(timelineControl.PointToScreen(new Point(x, 0)));
                    m_PlaybackMarkerEnd = ScaledScreenPoint(timelineControl.PointToScreen(new Point(x,lineheight)));
                    ControlPaint.DrawReversibleLine(m_PlaybackMarkerStart, m_PlaybackMarkerEnd, PlaybackMarkerColor);
                    }
                }
            }

        /// <summary>
        /// Show a selection of other effects that could be placed here to left window
        /// </summary>
        internal void PaintEffectsSelection(Size ctrlSize)
            {
            // don't throw any errors if the prop is invalid...
            IPropOrGroup prop = m_CurrentEffect.PropOrGroup;
            // Thumbnails are drawn only for props the Pixel Editor sequences and for a window at least 20
            // pixels each way; in every other case nothing is drawn and the old menu items stay.
            if (prop == null || 
                prop.SequenceMethod != PropSequenceMethod.PixelEditor ||
                ctrlSize.Width < 20 || ctrlSize.Height < 20) return;

            // over select so we can see the recommended effects from the one before and the one after
            var EffectsToConsider = m_seq.GetEffectsRelatedToProp(prop).ToList();

            float Buffer = 0.05f;

            var XBoundaryLeft = prop.propBoundaryLeft;
            var YBoundaryBottom = prop.propBoundaryBottom;
            var XRange = prop.propBoundaryRight - XBoundaryLeft;
            var YRange = prop.propBoundaryTop - YBoundaryBottom;

            // Each cell is 5% bigger than the prop so thumbnails do not touch, and the 0.01 floor
            // keeps the ranges above zero for a prop that is a point or a line (a zero range would
            // divide by zero below).
            var XRangeBuf = Math.Max(0.01f, XRange) * (1.0f + Buffer);
            var YRangeBuf = Math.Max(0.01f, YRange) * (1.0f + Buffer);

            // Half of the extra margin on each side centres the prop inside its cell.
            PointF Diff = new PointF((XRangeBuf - XRange) / 2.0f, (YRangeBuf - YRange) / 2.0f);
            RectangleF Visible = new RectangleF();
            if (YRangeBuf > XRangeBuf)
                {
                // Count how many cells fit along the long side, roughly one for every 75 pixels,
                // corrected for the preview's aspect ratio; the +1 keeps at least one cell.
                int aspectsteps = (int)((double)ctrlSize.Height / (YRangeBuf / XRangeBuf) / 75.0 * m_seq.Preview.AspectRatio) + 1;
                // Height is negative because Y runs downward from the top of the prop in this
                // projection.
                Visible.Height = -YRangeBuf * aspectsteps;
                Visible.Width = Math.Min(XRangeBuf * ctrlSize.Width / 20.0f, -Visible.Height * ctrlSize.Width / ctrlSize.Height / (float)m_seq.Preview.AspectRatio);
                }
            else
                {
                int aspectsteps = (int)((double)ctrlSize.Width / (XRangeBuf / YRangeBuf) / 75.0 / m_seq.Preview.AspectRatio) + 1;
                Visible.Width = XRangeBuf * aspectsteps;
                Visible.Height = -Math.Min(YRangeBuf * ctrlSize.Height / 20.0f, Visible.Width * ctrlSize.Height / ctrlSize.Width * (float)m_seq.Preview.AspectRatio);
                }

            Visible.X = XBoundaryLeft;
            Visible.Y = prop.propBoundaryTop;

            // Viewable area
            GL.LineWidth(1.0f);
            // Bottom and Top are passed in this order because the rectangle has negative height,
            // so the world top of the prop ends up at the top of the control.
            GL.Ortho(Visible.Left, Visible.Right, Visible.Bottom, Visible.Top, -1, 1);

            #region MIX COLORS ===========================================================

            // The click menu is built again on every paint, so FindThumbnail always matches what
            // is on screen.
            visualEffectsMenu.Clear();

            // reusable mixer
            var mix = new rgbEffectsMixClass(prop);

            RectangleF effectpos = new RectangleF();
            RectangleF drawableAreaOuter = new RectangleF();

            RectangleF effectUpdate = new RectangleF();

            effectpos.Y = 0;
            effectpos.Width = Visible.Width / ctrlSize.Width;
            effectpos.Height = -Visible.Height / ctrlSize.Height;

            int effectnum = 0;
            int effectcount = EffectsToConsider.Count();
            // A cell fits while it ends inside the view; the thousandth of a cell allows for the
            // rounding of the float sums that place the cells.
            float Xmax = Visible.Width - XRangeBuf * 0.999f;
            float Ymin = Visible.Height + YRangeBuf * 0.999f;

            // This is the pixel size of one cell, used to test clicks; Abs undoes the negative
            // height.
            int xSize = (int)(ctrlSize.Width * XRangeBuf / Visible.Width);
            int ySize = Math.Abs((int)(ctrlSize.Height * YRangeBuf / Visible.Height));

            // Do for every line that fits
            while (effectpos.Y > Ymin && effectnum < effectcount)
                {
                effectpos.X = 0;

                // do for every cell
                do
                    {
                    mix.String2Parms(EffectsToConsider[effectnum], 0, 100);

                    // scroll to the third tick as we put all the preview logic in DoTick() now. Used to be no buffer.
                    int BufferTicks = mix.RecommendedThumbnailFrame;
                    // Run the mix forward to its recommended frame (inclusive) so the thumbnail
                    // shows a typical frame, not the blank first one.
                    for (int i = 0; i <= BufferTicks; ++i)
                        {
                        mix.DoTick(-1);
                        }

                    drawableAreaOuter = effectpos;
                    drawableAreaOuter.X += Diff.X;
                    drawableAreaOuter.Y -= Diff.Y;
                    SharedOutput.PaintMix(mix, MixChannel.right, drawableAreaOuter, false);

                    // draw a yellow line around current effect
                    if (EffectsToConsider[effectnum] == m_CurrentEffectString && PlayItem == m_CurrentEffect)
                        {
                        effectUpdate.X = Visible.Left + effectpos.X;
                        effectUpdate.Y = Visible.Top + effectpos.Y;
                        effectUpdate.Width = XRangeBuf;
                        effectUpdate.Height = -YRangeBuf;
                        }
                    // Convert the cell offset to control pixels for click testing, the same way as
                    // the cell size above.
                    int px = (int)(effectpos.X * ctrlSize.Width / Visible.Width);
                    int py = Math.Abs((int)(effectpos.Y * ctrlSize.Height / Visible.Height));

                    visualEffectsMenu.Add(new VisualEffectsMenuItem(EffectsToConsider[effectnum], px, py, xSize, ySize));
                    effectnum++;
                    effectpos.X += XRangeBuf;
                    } while (effectpos.X < Xmax && effectnum < effectcount);

                effectpos.Y -= YRangeBuf;
                }
            #endregion

            #region GRID =================================================================

            // don't paint over the current effect animation
            GL.Begin(PrimitiveType.Lines);
            GL.Color3(Color.Gray);

            // horizontal lines
            effectpos.Y = Visible.Top - YRangeBuf;
            while (effectpos.Y >= Visible.Bottom)
                {
                GL.Vertex2(Visible.Left, effectpos.Y);
                GL.Vertex2(Visible.Right, effectpos.Y);
                effectpos.Y -= YRangeBuf;
                }

            // vert lines
            effectpos.X = Visible.Left + XRangeBuf;
            while (effectpos.X < Visible.Right)
                {
                GL.Vertex2(effectpos.X, Visible.Bottom);
                GL.Vertex2(effectpos.X, Visible.Top);
                effectpos.X += XRangeBuf;
                }

            // display grid
            GL.End();
            #endregion

            #region CURRENT EFFECT ========================================================

            // A width of zero means no cell matched the current effect, so no frame is drawn.
            if (effectUpdate.Width > 0)
                {
                // mark current effect
                GL.Color3(Color.Yellow);

                // width
                GL.LineWidth(3);

                // pattern
                GL.LineStipple(1, (short)0x0F0F);

                // turn on
                GL.Enable(EnableCap.LineStipple);

                GL.Begin(PrimitiveType.LineLoop);
                GL.Vertex2(effectUpdate.Left, effectUpdate.Top);
                GL.Vertex2(effectUpdate.Right, effectUpdate.Top);
                GL.Vertex2(effectUpdate.Right, effectUpdate.Bottom);
                GL.Vertex2(effectUpdate.Left, effectUpdate.Bottom);
                GL.End();

                // turn off
                GL.Disable(EnableCap.LineStipple);
                }
            #endregion
            }

        /// <summary>
        /// Find what the user clicked on. If there is nothing to find, return empty string (""). Note: e is in coordinates of the control
        ///or form that sent it
        /// </summary>
        internal string FindThumbnail(MouseEventArgs e)
            {
            // An empty string means the click hit no thumbnail.
            string ret = string.Empty;

            foreach (VisualEffectsMenuItem item in visualEffectsMenu)
                {
                if (item.Contains(e.X, e.Y))
                    {
                    ret = item.Effect;
                    break;
                    }
                }

            return ret;
            }

        /// <summary>
        /// Play the effect specified as though it had been played from a selected effect
        /// </summary>
        internal void PlayEffect(string effect)
            {
            UpdateCurrentEffect(effect, 0);
            PlayItem = m_CurrentEffect;
            }

        public Color PlaybackMarkerColor { get; set; }

        /// <summary>
        /// Erase the line that was drawn through all the timeline controls and through the grid
        /// Uses PlaybackMarkerColor to erase itself
        /// </summary>
        private void ErasePlaybackMarker()
            {
            // Draw the XOR line again only if one is on screen; marking it invalid afterwards
            // stops a second erase from drawing it back.
            if (SharedOutput.FastPlaybackMarker && !m_PlaybackMarkerStart.Equals(InvalidPlaybackMarker))
                {
                ControlPaint.DrawReversibleLine(m_PlaybackMarkerStart, m_PlaybackMarkerEnd, PlaybackMarkerColor);
                m_PlaybackMarkerStart = InvalidPlaybackMarker;
                }
            }


        #endregion

        #region Drop Down Menus (Play/Stop/Modify)
        /// <summary>
        /// Handle Play/Stop logic
        /// </summary>
        internal void StopPlayback()
            {
            // The state setter already clears the item and turns the lights off when it stops; the
            // two lines after it also cover the case where the state was already Stopped and the
            // setter returned early.
            PlayState = PlayStateEnum.Stopped;
            PlayItem = null;
            if (CommClient.Enabled) CommClient.LightsOff();
            }

        /// <summary>
        /// Play the row or the whole thing given the determination in DetectRowOrWholeSongPlayback()
        /// </summary>
        private void PlayPreview(PlaybackRange range)
            {
            // don't play unless you are actually able to calculate intensities
            if (!CalcIntensitiesWithWait()) return;

            // now start playback
            int firsttick;
            int lasttick;
            timelineControl.VisibleTickRange(out firsttick, out lasttick);

            switch (range)
                {
                // hold until last tick
                case PlaybackRange.beginning2visible:
                    // "To here" plays from the start of the sequence up to the last visible tick.
                    m_CurrentTick = 0;
                    m_EndTick = lasttick;
                    break;
                case PlaybackRange.visible2end:
                    m_CurrentTick = firsttick;
                    m_EndTick = m_seq.TotalTicks;
                    break;
                case PlaybackRange.visible:
                    m_CurrentTick = firsttick;
                    m_EndTick = lasttick;
                    break;
                default:
                    m_CurrentTick = 0;
                    m_EndTick = m_seq.TotalTicks;
                    break;

                }

            // Effects are reset to the start tick so a playback that begins mid sequence renders
            // from the right state.
            m_seq.ResetTicks(m_CurrentTick);

            // reset backdrop
            if (m_seq.Preview != null)
                {
                if (m_PlaybackDialog.MainWindow.PlaybackLocation == PlaybackLocationEnum.SeparateWindow)
                    {
                    m_PlaybackDialog.Show();
                    // Initialize the brightness setting
                    m_PlaybackDialog.BackgroundBrightness = m_seq.PlaybackBrightness;
                    }
                SharedOutput.SetBackground(m_seq.Preview.BackgroundFile);
                }

            // handle music
            if (m_seq.HasMusicFile)
                {
                // calculate position of m_currentick as a time stamp and start playing
                var seconds = ((double)m_CurrentTick) * EffectBaseClass.TimerMilliseconds / 1000.0;
                m_PlaybackDialog.StartPlayback(m_seq.MusicFilename, seconds);
                }

            // Drop any ticks left over from earlier, so the first paint does not jump ahead.
            Interlocked.Exchange(ref m_TickIncrement, 0);

            // set state and paint image
            PlayState = PlayStateEnum.Playing;
            glControlGrid.Invalidate();
            }

        /// <summary>
        /// Play the row or whole thing for the currently selected property
        /// </summary>
        private void PlayProp(PlaybackRange range)
            {
            // With nothing selected in the prop list, playback does not start.
            if (ListBoxProps.SelectedIndex < 0) return;
            // calc intensities for props that can be entered. for plastics, etc. whose mechanics are different, display the overall sequence for now.
            SeqEventCollectionPE seq = ListBoxProps.Items[ListBoxProps.SelectedIndex] as SeqEventCollectionPE;
            if (seq == null) return;

            // start playing through the song except for this one prop selected
            PlayPreview(range);
            // PlayPreview sets PlayItem through the state setter only on stop, so it is set here
            // after playback starts to show this prop in the right window.
            PlayItem = seq.SeqProp;
            }

        /// <summary>
        /// Select effect for the active cell -- do not make a copy of the entire array
        /// </summary>
        private void SelectEffect()
            {
            StopPlayback();

            if (!SelectionIsValid() || ListBoxProps.SelectedIndex < 0) return;

            int FromTime, ToTime, FromProp, ToProp;
            OrderSelectionParms(out FromTime, out ToTime, out FromProp, out ToProp);

            string strEffect;
            int SelectedStartTime, SelectedEndTime;

            // find upper left most selected whose boundaries we will select
            SeqEventCollectionPE seqprop = ListBoxProps.Items[ListBoxProps.SelectedIndex] as SeqEventCollectionPE;
            if (seqprop == null) return;

            if (seqprop.GetEffectBoundary(FromTime, ToTime, out strEffect, out SelectedStartTime, out SelectedEndTime))
                {
                // The span is given in timer units: centiseconds divided by TimerCSec.
                SetCurrentEffect(seqprop.PropOrGroup, strEffect, (SelectedEndTime - SelectedStartTime) / EffectBaseClass.TimerCSec);

                // start a timer
                PlayItem = m_CurrentEffect;

                // show a playback bar
                m_selectStartTime = SelectedStartTime;
                m_selectEndTime = SelectedEndTime;

                // repaint grid and effect on left
                glControlGrid.Invalidate();
                }
            else
                {
                // When no effect lies under the selection, the current effect is cleared to none
                // for this prop.
                SetCurrentEffect(seqprop.PropOrGroup, null, 0);
                }
            }

        private void glControlGrid_DoubleClick(object sender, EventArgs e)
            {
            // you can only select a cell with a double click, pasting is vestigial as you can now merely type into a cell without clicking the paste button
            if (!toolStripRadioButtonSelect.Checked) return; 
            // A double click selects the cell and goes straight to the modify dialog.
            SelectEffect();
            // The double click's mouse up never reaches the grid once the dialog covers it, so the
            // drag its mouse down began ends here.
            DraggingSelection = false;

            // now show the dialog immediate to save a step and trouble
            FindThenModifyEffects();
            }

        private void playVisibleToolStripMenuItem_Click(object sender, EventArgs e)
            {
            PlayProp(PlaybackRange.visible);
            }

        private void playFullToolStripMenuItem_Click(object sender, EventArgs e)
            {
            PlayProp(PlaybackRange.full);
            }

        private void playToHereToolStripMenuItem_Click(object sender, EventArgs e)
            {
            PlayProp(PlaybackRange.beginning2visible);
            }

        private void playToEndToolStripMenuItem_Click(object sender, EventArgs e)
            {
            PlayProp(PlaybackRange.visible2end);
            }

        private void stopToolStripMenuItem_Click(object sender, EventArgs e)
            {
            StopPlayback();
            }

        private void modifyToolStripMenuItem_Click(object sender, EventArgs e)
            {
            FindThenModifyEffects();
            }

        #endregion

        #region XLights Import

        private void ConvertXlights3Effect(SequencePropPE seqprop, string xlightsEffectString, double startTime, double endTime)
            {
            // An empty string is the normal case for the first cell of a column (lastEffect starts
            // empty), so it is skipped quietly, as are props with no event track.
            if (string.IsNullOrEmpty(xlightsEffectString) || seqprop.EventTrackCount == 0) return;

            string[] strParms = xlightsEffectString.Split(',');
            // Strings with fewer than 24 comma separated fields are skipped; LoadXlights3Parms
            // receives at least that many.
            if (strParms.Length < 24) return;

            rgbEffectsMixClass mix = new rgbEffectsMixClass(null);
            mix.LoadXlights3Parms(strParms);
            if (mix.IsNone()) return;

            string newString = mix.Parms2String();
            // Seconds become centiseconds for the event track, e.g. 12.345 s gives 1234.5, which
            // rounds to 1234 (halves go to the even number).
            int startCent = Convert.ToInt32(startTime * 100);
            int endCent = Convert.ToInt32(endTime * 100);
            SeqEventCollectionPE eventTrack = seqprop.GetEventTrackPE(0);
            eventTrack.Add(startCent, endCent, SequenceClass.MaxIntensity, SequenceClass.MaxIntensity, newString);
            }

        public void ImportXlightsFile()
            {
            // get whatever we have for an import
            FormXlightsImport form = new FormXlightsImport();
            form.Preview = m_seq.Preview;
            form.StartPosition = FormStartPosition.CenterParent;

            if (form.ShowDialog(this) != DialogResult.OK) return;
            var map = form.GetMapping();

            if (map.Keys.Count == 0)
                {
                MessageBox.Show("No props were mapped, so nothing was imported.", "Warning", MessageBoxButtons.OK);
                return;
                }

            Dictionary<string, SequencePropPE> availableprops = new Dictionary<string, SequencePropPE>();
            foreach (var prop in m_seq.SeqPropList.Where(sp => sp is SequencePropPE))
                {
                // Dictionary.Add throws if two props share a name.
                availableprops.Add(prop.PropName, prop as SequencePropPE);
                }

            Dictionary<int, SequencePropPE> SourceToDestinationMap = new Dictionary<int, SequencePropPE>();

            foreach (KeyValuePair<int, string> kvp in map)
                {
                // Every mapped name must match a PE prop, or the indexer throws
                // KeyNotFoundException.
                SourceToDestinationMap.Add(kvp.Key, availableprops[kvp.Value]);
                }

            XDocument firstworksheet = form.xLightsXML;

            IEnumerable<XElement> rows = firstworksheet.Root.Elements("tr");
            string lastEffect;
            double lastTime;
            SequencePropPE destProp;
            int cnt;
            XElement r;
            double currentTime;
            string currentEffect;

            foreach (int sourceKey in SourceToDestinationMap.Keys)
                {
                lastEffect = string.Empty;
                lastTime = 0.0;
                destProp = SourceToDestinationMap[sourceKey];

                // we don't loop from zero (or 1) as they've already got times in the first column
                for (cnt = 1; cnt < rows.Count(); cnt++)
                    {
                    r = rows.ElementAt(cnt);

                    currentTime = Convert.ToDouble(r.Element("td").Value);
                    var cells = r.Elements("td");
                    // The source key is a column index; a row with fewer cells throws.
                    currentEffect = cells.ElementAt(sourceKey).Value.Trim();

                    // Each effect lasts until the next non empty cell, so the previous effect is
                    // written only once its end time is known.
                    if (!string.IsNullOrEmpty(currentEffect))
                        {
                        ConvertXlights3Effect(destProp, lastEffect, lastTime, currentTime);

                        lastEffect = currentEffect;
                        lastTime = currentTime;
                        }
                    }
                
                // lastEffect is MANDATORY as it ends the prior sequence. 
                // this will be a black effect if it was the last command.
                // go to the end of the sequence to be as non-committal as possible
                ConvertXlights3Effect(destProp, lastEffect, lastTime, destProp.Sequence.TotalCentiseconds / 100.0);
                }
            MessageBox.Show("Import completed successfully.", "xLights Import");
            }
        #endregion
        #region Timing Marks
        private void toolStripMenuItemTimingMarkAdd_Click(object sender, EventArgs e)
            {
            int gridIndex = toolStripComboBoxTimingGrid.SelectedIndex;
            if (gridIndex < 0 || m_seq == null || !m_seq.IsLoaded) return;
            
            // The mark is placed at the last mouse position on the timeline, which is where the
            // context menu was opened.
            int time = timelineControl.Pixel2Centisecond(mousePos.X);

            if (!m_seq.CanInsertTiming(gridIndex))
                {
                MessageBox.Show(this, "Cannot add marks to this timing grid", "Timing Mark Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
                }
            
            if (!m_seq.AddTimingMark(gridIndex, time))
                {
                MessageBox.Show(this, "Did not add new mark because it would be too close to another one", "Timing Mark Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
                }

            glControlGrid.Invalidate();
            }

        private void toolStripMenuItemTimingMarkDelete_Click(object sender, EventArgs e)
            {
            int gridIndex = toolStripComboBoxTimingGrid.SelectedIndex;
            if (gridIndex < 0 || m_seq == null || !m_seq.IsLoaded) return;

            int time = timelineControl.Pixel2Centisecond(mousePos.X);

            if (!m_seq.CanDeleteTiming(gridIndex))
                {
                MessageBox.Show(this, "Cannot delete marks from this timing grid", "Timing Mark Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
                }

            if (!m_seq.DeleteTimingMark(gridIndex, time))
                {
                MessageBox.Show(this, "No marks to delete", "Timing Mark Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
                }

            glControlGrid.Invalidate();
            }

        private void timingMarkToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
            {
            // Add and delete are allowed only while the marks are unlocked.
            bool unlocked = !TimingMarksLocked;
            addToolStripMenuItem.Enabled = unlocked;
            deleteToolStripMenuItem.Enabled = unlocked;
            lockTimingsToolStripMenuItem.Checked = TimingMarksLocked;
            dragEventsWithTimingsToolStripMenuItem.Checked = DragEventsWithTimings;
            }

        private void lockTimingsToolStripMenuItem_Click(object sender, EventArgs e)
            {
            // Toggle by hand; the checked state is then copied into the lock setting.
            var lockChecked = !lockTimingsToolStripMenuItem.Checked;
            lockTimingsToolStripMenuItem.Checked = lockChecked;
            TimingMarksLocked = lockChecked;
            }

        private void dragEventsWithTimingsToolStripMenuItem_Click(object sender, EventArgs e)
            {
            var eventsChecked = !dragEventsWithTimingsToolStripMenuItem.Checked;
            dragEventsWithTimingsToolStripMenuItem.Checked = eventsChecked;
            DragEventsWithTimings = eventsChecked;
            }

        #endregion

        #region Prop Views
        public void AddPropView()
            {
            if (PropCount() == 0)
                {
                MessageBox.Show("Prop views must have at least one prop", "Error");
                return;
                }

            string input;
            string error = string.Empty;
            DialogResult result;
            do
                {
                result = ZenriVel.PixelEditor.Controls.InputBox.ShowDialog("Prop View", error + "Enter name for new prop view:", out input);
                if (string.IsNullOrEmpty(input))
                    {
                    error = "Invalid entry. ";
                    }
                else if (m_seq.PropViews.HasName(input) || input == DefaultPropViewName)
                    {
                    error = "That name is already in use. ";
                    }
                else error = string.Empty;

                } while (result == DialogResult.OK && !string.IsNullOrEmpty(error));

            // Canceling leaves the views as they are.
            if (result != DialogResult.OK) return;

            // The view is filled before the name is added to the combo box, so selecting it finds
            // a view that already has props in it.
            PopulatePropView(input);

            var propViewIndex = toolStripComboBoxPropView.Items.Add(input);
            toolStripComboBoxPropView.SelectedIndex = propViewIndex;
            }
        #endregion
        }

     }
