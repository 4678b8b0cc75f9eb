/*
 * Hosts the editing tab for one sequence: a prop list beside an OpenGL grid, a timeline above
 * them, and toolbars for selection, clipboard, playback and view options. Init must run after
 * construction. It shows a wait dialog while the sequence loads and picks an audio or animation
 * timeline. It starts loading the music on a BackgroundWorker when there is a music file, fills
 * the timing-grid and grid-row lists, and gathers every warning into one dialog. Intensity data is
 * recalculated per track on pool tasks, and a continuation on the UI thread marks it up to date,
 * redraws the grid and starts another batch until no track needs recalculation. The sequence's
 * IntensityDataState drives the status icon and the playback buttons, and its undo, redo and
 * prop-list events keep the toolbars and grid in step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using OpenTK;

using ZenriVel.DotNetShared;
using ZenriVel.PixelEditor.Core;
using ZenriVel.PixelEditor.Controls;
using ZenriVel.PixelEditor.Effects;
using ZenriVel.PixelEditor.Properties;

using System.Threading;

using System.Diagnostics;


namespace ZenriVel.PixelEditor
{
    public partial class PE_SequenceTab_Control : UserControl
    {
        /// <summary>
        /// Always the first entry in the prop-view combo box; the constructor adds it before Init
        /// appends the sequence's saved view names.
        /// </summary>
        private const string DefaultPropViewName = "<manually select>";
        private const int vScrollMultiplier = 16;

        private const int GroupMarkerWidth = 11;

        /// <summary>
        /// Flattened grid rows, one per event track, rebuilt by LoadGridProps and bound to
        /// ListBoxProps as its data source; PropCount returns its count, and the selected prop
        /// indices are clamped to it.
        /// </summary>
        private readonly List<SeqEventCollectionBase> m_GridProps = new List<SeqEventCollectionBase>();
        /// <summary>
        /// The sequence this tab edits, set once by the constructor; Init throws when it is null,
        /// and the properties below read it without checking.
        /// </summary>
        private SequenceClass m_seq = null;

        private FormEffectGenerator m_EffectDialog;

        private FormPreviewPlay m_PlaybackDialog;

        private GLControl m_glLeft;
        private GLControl m_glRight;

        private bool glLoaded;

        private PE_Timeline_Animation_Control timelineControl;
        private string m_CurrentEffectString;
        private readonly rgbEffectsMixClass m_CurrentEffect = new rgbEffectsMixClass();
        /// <summary>
        /// Restarted at the start of Init and stopped once the timeline has been fitted to the
        /// screen: right away for a sequence with tracks but no music, or when the audio worker
        /// completes without error.
        /// </summary>
        private Stopwatch stopwatch = new Stopwatch();

        /// <summary>
        /// Read from OpenGLUtils in Init; until then it is zero, so the scaling helpers return zero
        /// for every coordinate.
        /// </summary>
        protected float m_PixelScalingFactor;

        

        private bool _draggingSelection = false;

        private readonly Color TimingMarkColor = Color.FromArgb(129, 129, 129);
        private int m_TimingMarkDragStart = -1;

        private bool m_selectFreeform = false;

        /// <summary>
        /// The selection bounds start at -1; each LoadGridProps clamps the two prop indices into
        /// the current row range.
        /// </summary>
        private int m_selectStartPropIdx = -1;

        private int m_selectEndPropIdx = -1;

        private int m_selectStartTime = -1;

        private int m_selectEndTime = -1;

        private Point m_PlaybackMarkerStart = InvalidPlaybackMarker;
        private Point m_PlaybackMarkerEnd = InvalidPlaybackMarker;


        private PlayStateEnum _playState;

        private Point mousePos;

        // playback variables
        private IPropPlayback m_LastPlayItem;

        private PlayStateEnum m_LastPlayState;
        private int m_TickIncrement;
        private int m_CurrentTick;

        private int m_EndTick;

        // backgrounder
        private BackgroundWorker bwAudio;

        private object playstateLock = new object();

        List<VisualEffectsMenuItem> visualEffectsMenu = new List<VisualEffectsMenuItem>();

        #region Controls

        private IContainer components;
        private TableLayoutPanel tableLayoutPanelOuter;
        private SplitContainer splitContainer1;
        private TableLayoutPanel tableLayoutPanelLeft;
        private TableLayoutPanel tableLayoutPanelRight;
        private VScrollBar vScrollBar1;
        private HScrollBar hScrollBar1;
        public Button buttonProps;
        private PE_ListBox_NoScroll ListBoxProps;
        private GLControl glControlGrid;
        private ToolTip toolTip1;
        private ToolStrip toolStripSelectMode;
        private ToolStripRadioButton toolStripRadioButtonSelect;
        private ToolStripRadioButton toolStripRadioButtonOn;
        private ToolStripRadioButton toolStripRadioButtonOff;
        private ToolStripRadioButton toolStripRadioButtonFadeUp;
        private ToolStripRadioButton toolStripRadioButtonFadeDown;
        private ToolStrip toolStrip2;
        private ToolStripButton cutToolStripButton;
        private ToolStripButton copyToolStripButton;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton toolStripButtonUndo;
        private ToolStripButton toolStripButtonRedo;
        private ToolStripButton helpToolStripButton;
        private FontDialog fontDialog1;
        private ContextMenuStrip contextMenuStripGrid;
        private ToolStripMenuItem toolStripMenuItemFadeDown;
        private ToolStripMenuItem toolStripMenuItemFadeUp;
        private ToolStripMenuItem toolStripMenuItemOn;
        private ToolStripMenuItem toolStripMenuItemOff;
        private ToolStripMenuItem toolStripMenuItemUndo;
        private ToolStripMenuItem toolStripMenuItemRedo;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem toolStripMenuItemCut;
        private ToolStripMenuItem toolStripMenuItemCopy;
        private ToolStripMenuItem toolStripMenuItemPaste;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripSplitButton toolStripSplitButtonPaste;
        private ToolStripMenuItem toolStripMenuItemPasteByCell;
        private ToolStripMenuItem toolStripMenuItemPasteByTime;
        private ToolStripMenuItem toolStripMenuItemStretchToFit;
        private ToolStripMenuItem toolStripMenuItemRepeatToFit;
        private ContextMenuStrip contextMenuStripProps;
        private ToolStripMenuItem playVisibleToolStripMenuItem;
        private ToolStripMenuItem playFullToolStripMenuItem;
        private ToolStripMenuItem playToHereToolStripMenuItem;
        private ToolStripMenuItem playToEndToolStripMenuItem;
        private ToolStripMenuItem stopToolStripMenuItem;
        private ToolStripMenuItem modifyToolStripMenuItem;
        private System.Windows.Forms.Timer timerDrag;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripMenuItem selectToolStripMenuItem;
        private ToolStripMenuItem rowToolStripMenuItem;
        private ToolStripMenuItem columnToolStripMenuItem;
        private ToolStripMenuItem allToolStripMenuItem;
        private ToolStripMenuItem timingMarkToolStripMenuItem;
        private ToolStripMenuItem addToolStripMenuItem;
        private ToolStripMenuItem deleteToolStripMenuItem;
        private ToolStripMenuItem effectToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem lockTimingsToolStripMenuItem;
        private ToolStripMenuItem dragEventsWithTimingsToolStripMenuItem;
        private TableLayoutPanel tableLayoutPanelToolStrips;
        private ToolStrip toolStripPropView;
        private ToolStripDropDownButton toolStripDropDownButtonPropView;
        private ToolStripMenuItem addViewToolStripMenuItem;
        private ToolStripMenuItem updateViewToolStripMenuItem;
        private ToolStripMenuItem deleteViewToolStripMenuItem;
        private ToolStripComboBox toolStripComboBoxPropView;
        private ToolStrip toolStripTimingGrid;
        private ToolStripComboBox toolStripComboBoxTimingGrid;
        private ToolStrip toolStripPreview;
        private ToolStripPictureBox toolStripPictureBoxPreviewCalc;
        private ToolStripSplitButton toolStripSplitButtonPreviewName;
        private ToolStrip toolStripPlayButtons;
        private ToolStrip toolStripEffectButton;
        private ToolStrip toolStripEffectDescription;
        private ToolStripButton toolStripButtonPlayAll;
        private ToolStripButton toolStripButtonEffectGen;
        private ToolStripLabel toolStripLabelEffectDescription;
        private ToolStripButton toolStripButtonPlayFromHere;
        private ToolStripButton toolStripButtonPlayToHere;
        private ToolStripButton toolStripButtonPlayVisible;
        private ToolStripButton toolStripButtonPause;
        private ToolStripButton toolStripButtonStop;
        private ToolStripMenuItem previewDesignToolStripMenuItem;
        private ToolStripMenuItem assignPreviewToolStripMenuItem;
        private ToolStripDropDownButton toolStripDropDownButtonTimingGrid;
        private ToolStripMenuItem lockTimingsToolStripMenuItem1;
        private ToolStripMenuItem dragEventsWithTimingsToolStripMenuItem1;
        private ToolStripMenuItem backgroundImageToolStripMenuItem;
        private ToolStripMenuItem toolStripMenuItem10Pct;
        private ToolStripMenuItem toolStripMenuItem20Pct;
        private ToolStripMenuItem toolStripMenuItem30Pct;
        private ToolStripMenuItem toolStripMenuItem40Pct;
        private ToolStripMenuItem toolStripMenuItem50Pct;
        private ToolStripMenuItem toolStripMenuItem60Pct;
        private ToolStripMenuItem toolStripMenuItem70Pct;
        private ToolStripMenuItem toolStripMenuItem80Pct;
        private ToolStripMenuItem toolStripMenuItem90Pct;
        private ToolStripMenuItem toolStripMenuItem100Pct;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripButton toolStripButtonZoomOut;
        private ToolStripButton toolStripButtonZoomIn;
        private ToolStripMenuItem previewInformationToolStripMenuItem;
        private ToolStripMenuItem fileReferencesToolStripMenuItem;

        #endregion

        /// <summary>
        /// Stores the collaborators and attaches the combo-box and mouse-wheel handlers, but does
        /// no loading; reading the sequence, building the timeline and filling the lists all wait
        /// for Init.
        /// </summary>
        public PE_SequenceTab_Control(SequenceClass newSeq, FormEffectGenerator effectDialog, FormPreviewPlay playbackForm, GLControl glLeft, GLControl glRight)
        {
            InitializeComponent();
            m_seq = newSeq;
            m_EffectDialog = effectDialog;
            m_PlaybackDialog = playbackForm;
            m_glLeft = glLeft;
            m_glRight = glRight;

            PlayItem = null;
            DraggingTimingMark = false;
            PlaybackMarkerColor = Color.Red;

            // The default entry is added and selected before the handler below is attached, so
            // this first selection does not run comboBoxPropViews_SelectedIndexChanged.
            toolStripComboBoxPropView.Items.Add(DefaultPropViewName);
            toolStripComboBoxPropView.SelectedIndex = 0;
            toolStripComboBoxPropView.SelectedIndexChanged += new EventHandler(comboBoxPropViews_SelectedIndexChanged);

            toolStripComboBoxTimingGrid.SelectedIndexChanged += new EventHandler(comboBoxTimingGrid_SelectedIndexChanged);

            ListBoxProps.MouseWheel += new MouseEventHandler(ListBoxProps_MouseWheel);
        }

        void ListBoxProps_MouseWheel(object sender, MouseEventArgs e)
        {
            HandleMouseWheel(e);
        }

        /// <summary>
        /// Shows a red "No Preview Selected" when the sequence has no preview or its name is null
        /// or empty; otherwise it shows the name and restores the control's own fore color, so an
        /// earlier red state is cleared.
        /// </summary>
        private void UpdatePreviewName()
        {
            if (m_seq.Preview == null || string.IsNullOrEmpty(m_seq.Preview.Name))
            {
                toolStripSplitButtonPreviewName.ForeColor = Color.Red;
                toolStripSplitButtonPreviewName.Text = "No Preview Selected";
            }
            else
            {
                toolStripSplitButtonPreviewName.ForeColor = this.ForeColor;
                toolStripSplitButtonPreviewName.Text = m_seq.Preview.Name;
            }
        }

        /// <summary>
        /// Subscribed at the end of Init. It rebuilds the grid rows, refreshes the preview label
        /// and asks for recalculation, and that request returns at once if a batch is already
        /// running.
        /// </summary>
        void m_seq_PropListUpdated(object sender, EventArgs e)
        {
            LoadGridProps();
            UpdatePreviewName();
            BackgroundCalcIntensities();
        }

        private void buttonStop_Click(object sender, EventArgs e)
        {
            StopPlayback();
        }

        /// <summary>
        /// Choosing another timing grid clears the current selection before the grid is redrawn.
        /// </summary>
        private void comboBoxTimingGrid_SelectedIndexChanged(object sender, EventArgs e)
        {
            ClearSelection();
            glControlGrid.Invalidate();
        }

        /// <summary>
        /// The scaled value is truncated toward zero, so with a factor of 1.5 a value of 7 becomes
        /// 10 (10.5 truncated).
        /// </summary>
        private int ApplyPixelScalingFactor(int pt)
        {
            return (int)(pt * m_PixelScalingFactor);

        }

        protected Point ScaledScreenPoint(Point unscaledPoint)
        {
            return new Point(ApplyPixelScalingFactor(unscaledPoint.X), ApplyPixelScalingFactor(unscaledPoint.Y));
        }

        /// <summary>
        /// X, Y, Width and Height are scaled and truncated separately, so at 1.5 a rectangle at X 1
        /// with Width 1 ends at 2, while scaling its right edge of 2 directly would give 3.
        /// </summary>
        protected Rectangle ScaledScreenRectangle(Rectangle unscaledRectangle)
        {
            return new Rectangle(ApplyPixelScalingFactor(unscaledRectangle.X), ApplyPixelScalingFactor(unscaledRectangle.Y), ApplyPixelScalingFactor(unscaledRectangle.Width), ApplyPixelScalingFactor(unscaledRectangle.Height));
        }

        /// <summary>
        /// Called after construction and throws when there is no sequence. A failed load shows its
        /// warnings as an error and returns before the timeline is built, before the undo, redo and
        /// prop-list events are subscribed, and before buttonProps is enabled.
        /// </summary>
        public void Init()
        {
            if (m_seq == null)
            {
                throw new Exception("Init: no sequence!");
            }

            m_PixelScalingFactor = OpenGLUtils.PixelScalingFactor;

            

            stopwatch.Restart();

            // update screen to make sure window is open
            Application.DoEvents();

            // Subscribed before the load dialog, so the status icon follows state changes even
            // when Init returns early after a failed load.
            m_seq.IntensityDataStateChanged += new EventHandler(m_seq_IntensityDataStateChanged);

            string warnings;

            // The wait dialog is given the sequence and shown modally; its Warnings text becomes
            // the start of the warnings gathered through the rest of Init.
            using (FormLoadFileWait f = new FormLoadFileWait())
            {
                // waits for sequence to load...
                f.Sequence = m_seq;
                f.StartPosition = FormStartPosition.CenterParent;
                f.ShowDialog(this);

                warnings = f.Warnings;
            }

            // A sequence that is still not loaded ends Init here, and the collected warnings serve
            // as the error text.
            if (!m_seq.IsLoaded)
            {
                MessageBox.Show(warnings, "ERROR");
                return;
            }


            UpdatePreviewName();

            toolStripComboBoxPropView.Items.AddRange(m_seq.PropViews.GetViewNames());

            

            Application.DoEvents();

            // UnobservedTaskException is a static, process-wide event, so this handler receives
            // unobserved task exceptions from any task in the process, not only the intensity
            // tasks.
            TaskScheduler.UnobservedTaskException += new EventHandler<UnobservedTaskExceptionEventArgs>(TaskScheduler_UnobservedTaskException);

            // A music file selects the audio timeline, otherwise the animation timeline; both are
            // used through the same field, whose type is the animation control.
            if (m_seq.HasMusicFile)
            {
                timelineControl = new PE_Timeline_Audio_Control();
            }
            else
            {
                timelineControl = new PE_Timeline_Animation_Control();
            }

            timelineControl.BackColor = System.Drawing.SystemColors.Control;
            timelineControl.Dock = System.Windows.Forms.DockStyle.Fill;
            timelineControl.Margin = new System.Windows.Forms.Padding(0);
            timelineControl.MarkerColor = System.Drawing.Color.Black;
            timelineControl.Name = "timelineControl";
            timelineControl.Size = new System.Drawing.Size(575, 20);
            timelineControl.TabIndex = 2;
            timelineControl.TimelineBackColor = System.Drawing.Color.FromArgb(240, 240, 128);
            timelineControl.TimelineHeight = 24;
            timelineControl.WaveColor = System.Drawing.Color.Blue;
            timelineControl.WaveWidth = 1F;
            timelineControl.ZoomChanged += new EventHandler(timelineControl_ZoomChanged);

            this.tableLayoutPanelRight.Controls.Add(this.timelineControl, 0, 0);

            

            // The timeline is sized to the sequence's total length in centiseconds before any
            // audio has been read.
            timelineControl.InitTimeline(m_seq.TotalCentiseconds);

            Application.DoEvents();

            // Setup audio control...
            if (m_seq.HasMusicFile)
            {
                // With music, the waveform height, the fit to screen and the start of intensity
                // calculation all wait for bwAudio_RunWorkerCompleted. The try here only catches
                // failures to start the worker, because exceptions thrown inside DoWork arrive
                // later as e.Error.
                timelineControl.UserMessage = "Loading audio...";

                try
                {
                    bwAudio = new BackgroundWorker();
                    bwAudio.DoWork +=new DoWorkEventHandler(bwAudio_DoWork);
                    bwAudio.RunWorkerCompleted +=new RunWorkerCompletedEventHandler(bwAudio_RunWorkerCompleted);
                    bwAudio.RunWorkerAsync(m_seq.MusicFilename);
                }
                catch (Exception ex)
                {
                    warnings += Environment.NewLine + "Error while loading audio: " + ex.ToString();
                }
            }
            else if (m_seq.TrackCount > 0)
            {
                // Without music but with tracks, an unassigned waveform height becomes 0, while
                // the audio path uses 1; e.g. with TimelineHeight 24 the first rows are 24 high
                // here and 64 there.
                WaveformHeight = m_seq.WaveformHeightUnassigned ? 0 : m_seq.WaveformHeight;

                timelineControl.UserMessage = "";
                timelineControl.FitToScreen();
                stopwatch.Stop();
            }
            else
            {
                // Neither music nor tracks give a length, which is reported as a warning while
                // loading goes on.
                warnings = warnings + Environment.NewLine + "Cannot determine the length of the sequence\n";
            }
            
            // Only reported here; EnablePlaybackButtons checks BuffersCreated again, so playback
            // stays disabled on such a machine.
            if (m_seq.HasPreview && !m_seq.Preview.vbo.BuffersCreated)
            {
                warnings = warnings + Environment.NewLine + "The display drivers on your computer are too old. Sequence playback will be disabled.\n";
            }


            LoadTimingGridNames();

            LoadGridProps();

            // A null worker means there was no music file, so calculation starts now; otherwise
            // the worker's completion handler starts it after the audio has loaded.
            if (bwAudio == null)
            {
                BackgroundCalcIntensities();
            }

            

            // Warnings from the load dialog, from starting the audio, from the length check and
            // from the driver check are shown together in one dialog.
            if (!string.IsNullOrEmpty(warnings))
            {
                using (FormLoadFileWarnings f = new FormLoadFileWarnings())
                {
                    f.WarningText = warnings;
                    f.ShowDialog(this);
                }
            }

            // The undo, redo and prop-list events are subscribed only after a successful load and
            // the first LoadGridProps, so prop-list updates cannot rebuild the rows before the
            // first build.
            m_seq.UndoStackStatusChanged +=new ZenriVel.PixelEditor.Core.UndoRedoManager.OnStackStatusChanged(m_seq_UndoStackStatusChanged);
            m_seq.RedoStackStatusChanged +=new ZenriVel.PixelEditor.Core.UndoRedoManager.OnStackStatusChanged(m_seq_RedoStackStatusChanged);


            m_seq.PropListUpdated += new EventHandler(m_seq_PropListUpdated);

            buttonProps.Enabled = true;
        }

        #region Unhandled Exceptions

        /// <summary>
        /// Marking the exception observed stops an unobserved task fault from being escalated when
        /// the task is finalized; the intensity state is set to Error so playback stays disabled.
        /// Raised on the finalizer thread, so the state and the message go to the UI thread.
        /// </summary>
        void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            e.SetObserved();
            BeginInvoke(new Action(() =>
            {
                m_seq.IntensityDataState = IntensityDataStateEnum.Error;
                MessageBox.Show(e.Exception.Message, "Pixel Editor Error (TaskScheduler)");
            }));
        }

        #endregion

        #region OpenGL

        /// <summary>
        /// Rebuilds the preview's vertex data for the given window size and sends it with
        /// SendVertexData; it does nothing when the sequence has no preview.
        /// </summary>
        internal void UpdateVBO(int WindowWidth, int WindowHeight)
        {
            if (m_seq.Preview != null)
            {
                m_seq.Preview.UpdateVBO(WindowWidth, WindowHeight);
                m_seq.Preview.vbo.SendVertexData();
            }
        }

        #endregion

        #region Background loaders

        /// <summary>
        /// Runs on the worker thread with the music filename passed to RunWorkerAsync; an exception
        /// thrown here is not raised to the caller but handed to bwAudio_RunWorkerCompleted as
        /// e.Error.
        /// </summary>
        void bwAudio_DoWork(object sender, DoWorkEventArgs e)
        {
            // Can't have COM objects across threads - this call is initalizing the COM in the thread to use!
            timelineControl.LoadMediaFile((string)e.Argument);
        }

        /// <summary>
        /// Raised on the UI thread that started the worker from Init. On success an unassigned
        /// waveform height becomes 1 and the timeline is fitted; on failure the timeline shows the
        /// filename and a message box gives the error. Either way intensity calculation then
        /// starts, so an audio file that cannot be read does not block it.
        /// </summary>
        void bwAudio_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                WaveformHeight = m_seq.WaveformHeightUnassigned ? 1 : m_seq.WaveformHeight;
                timelineControl.UserMessage = "";
                timelineControl.FitToScreen();

                stopwatch.Stop();
            }
            else
            {
                timelineControl.UserMessage = "Unable to load: " + m_seq.MusicFilename;
                MessageBox.Show("Unable to load: " + m_seq.MusicFilename + "\n\n" + e.Error.Message);
            }


            BackgroundCalcIntensities();
        }





        #endregion

        #region Background Intensity Data Calcs

        /// <summary>
        /// Single entry point for recalculation, used by Init, audio completion, prop-list updates
        /// and the continuation. While the state is Calculating it returns at once, so only one
        /// batch runs at a time. Exceptions while starting tasks set the state to Error; exceptions
        /// inside the tasks are reported by the continuation.
        /// </summary>
        private void BackgroundCalcIntensities()
        {
            if (m_seq.IntensityDataState == IntensityDataStateEnum.Calculating)
            {
                return;
            }

            try
            {
                BackgroundCalcRecurse();
            }
            catch (Exception ex)
            {
                m_seq.IntensityDataState = IntensityDataStateEnum.Error;
                MessageBox.Show(ex.Message, "Pixel Editor Error (BackgroundCalcIntensities)");
            }
        }

        /// <summary>
        /// With no track needing recalculation it marks the data UpToDate and stops, which is how
        /// the cycle of batches ends. Otherwise it sets Calculating before starting any task, so a
        /// call made while the batch runs returns early.
        /// </summary>
        private void BackgroundCalcRecurse()
        {

            List<SeqEventCollectionBase> tracksNeedingRecalc = m_seq.TracksNeedingRecalc(false);

            if (tracksNeedingRecalc.Count == 0)
            {
                m_seq.IntensityDataState = IntensityDataStateEnum.UpToDate;
                return;
            }

            // if we get here, there are tracks that need recalculating
            m_seq.IntensityDataState = IntensityDataStateEnum.Calculating;
            // Used only for the elapsed time that the continuation writes to the debug output.
            DateTime timeStart = DateTime.UtcNow;

            List<Task> loadTasks = new List<Task>();
            TaskScheduler uiTaskScheduler = TaskScheduler.FromCurrentSynchronizationContext();

            foreach (SeqEventCollectionBase track in tracksNeedingRecalc)
            {
                // Each track is recalculated on its own task, so RecalcIntensities may run for
                // several tracks at once; the sequence's cancellation token lets pending tasks be
                // skipped. The pool runs them: called back from the continuation below, the
                // current scheduler would be the UI's.
                Task loadTask = Task.Factory.StartNew(() =>
                {

                    track.RecalcIntensities();

                }, m_seq.CancellationToken, TaskCreationOptions.None, TaskScheduler.Default);

                loadTasks.Add(loadTask);
            }

            // Runs on the UI scheduler captured above, so touching the grid control, showing
            // message boxes and setting the state from here stays on the UI thread; the captured
            // scheduler is only valid because this method is entered from the UI thread. It is
            // skipped once the calculations are cancelled, as when the tab closes and drops m_seq.
            Task.Factory.ContinueWhenAll(loadTasks.ToArray(), tasks =>
            {
                if (tasks == null)
                {
                    return;
                }

                // Each inner exception of a failed task is shown in its own message box; the state
                // below is still set to UpToDate whether or not any task failed.
                foreach (Task t in tasks)
                {
                    if (t.Exception != null && t.Exception.InnerExceptions != null)
                    {
                        foreach (Exception e in t.Exception.InnerExceptions)
                        {
                            MessageBox.Show(e.Message);
                        }
                    }
                }

                Debug.WriteLine("BackgroundCalcIntensities(" + (DateTime.UtcNow - timeStart).ToString() + ")");

                // UpToDate must be set before the call below, so that call gets past the
                // Calculating check and starts a new batch for tracks changed since this one
                // began.
                m_seq.IntensityDataState = IntensityDataStateEnum.UpToDate;

                // just in case the editor is waiting for the data...
                glControlGrid.Invalidate();

                // now that we're done calculating, see if any other tracks need to be done.
                // this could happen if the user made changes after we started this.
                BackgroundCalcIntensities();

            }, m_seq.CancellationToken, TaskContinuationOptions.None, uiTaskScheduler);
        }



        #endregion

        #region ToolStrip events

        /// <summary>
        /// Keeps the redo toolbar button and context-menu item enabled only while the sequence's
        /// redo stack has items; the undo handler below does the same for undo.
        /// </summary>
        void m_seq_RedoStackStatusChanged(bool hasItems)
        {
            toolStripButtonRedo.Enabled = hasItems;
            toolStripMenuItemRedo.Enabled = hasItems;
        }

        void m_seq_UndoStackStatusChanged(bool hasItems)
        {
            toolStripButtonUndo.Enabled = hasItems;
            toolStripMenuItemUndo.Enabled = hasItems;
        }

        /// <summary>
        /// Playback needs this flag, a preview and created vertex buffers; e.g. up-to-date data on
        /// a machine where buffer creation failed still leaves the five buttons disabled. The stop
        /// button is not changed here.
        /// </summary>
        private void EnablePlaybackButtons(bool enabled)
        {
            bool realEnable = enabled && m_seq.HasPreview && m_seq.Preview.vbo.BuffersCreated;

            toolStripButtonPlayAll.Enabled = realEnable;
            toolStripButtonPlayFromHere.Enabled = realEnable;
            toolStripButtonPlayToHere.Enabled = realEnable;
            toolStripButtonPlayVisible.Enabled = realEnable;
            toolStripButtonPause.Enabled = realEnable;
        }
        
        void m_seq_IntensityDataStateChanged(object sender, EventArgs e)
        {
            SetIntensityDataIcon(m_seq.IntensityDataState);
        }

        /// <summary>
        /// Only UpToDate enables playback; NotInitialized, Calculating and Error each show their
        /// own icon and disable it. A value outside these four leaves the icon as it was, though
        /// the picture box is still invalidated.
        /// </summary>
        private void SetIntensityDataIcon(IntensityDataStateEnum newstate)
        {
           
            switch (newstate)
            {
                case IntensityDataStateEnum.NotInitialized:
                    toolStripPictureBoxPreviewCalc.PictureBoxImage = Resources.QuestionMark;
                    EnablePlaybackButtons(false);
                    break;
                case IntensityDataStateEnum.Calculating:
                    toolStripPictureBoxPreviewCalc.PictureBoxImage = Resources.LoadingAnimation;
                    EnablePlaybackButtons(false);
                    break;
                case IntensityDataStateEnum.UpToDate:
                    toolStripPictureBoxPreviewCalc.PictureBoxImage = Resources.GreenCircleCheckIcon;
                    EnablePlaybackButtons(true);
                    break;
                case IntensityDataStateEnum.Error:
                    toolStripPictureBoxPreviewCalc.PictureBoxImage = Resources.WarningSign;
                    EnablePlaybackButtons(false);
                    break;
            }

            toolStripPictureBoxPreviewCalc.Invalidate();
        }

        #endregion

        #region Grid Utility

        /// <summary>
        /// Props with Rank above zero, ordered by Rank then name, each add their event tracks in
        /// track order. A group with DisplayChildren set is followed at once by the tracks of its
        /// members, in the same order. E.g. group G of rank 1 with rank-0 members A and B, then C
        /// of rank 2, gives G's tracks, A's, B's, then C's.
        /// </summary>
        private void LoadGridProps()
        {
            // save current place
            int topIndex = ListBoxProps.TopIndex;

            m_GridProps.Clear();
            // With no sequence the rows are cleared, and nothing is rebound or redrawn.
            if (m_seq == null)
            {
                return;
            }

            // Detached so the list box picks up the rebuilt contents when the same list object is
            // bound again below; the saved TopIndex is restored afterwards only if it still lies
            // within the new row count.
            ListBoxProps.DataSource = null;

            IOrderedEnumerable<SequencePropBase> topLevelItems =
            ((from item in m_seq.SeqPropList
              where (item.Rank > 0)
              orderby item.Rank
              select item).ThenBy(item => item.PropName));


            foreach (SequencePropBase prop in topLevelItems)
            {
                // add low level tracks
                for (int trackIndex = 0; trackIndex < prop.EventTrackCount; trackIndex++)
                {
                    m_GridProps.Add(prop.GetEventTrack(trackIndex));
                }

                // if we are a group, add it's children now if we are in the display children
                if (prop.PropOrGroup is PropGroup && prop.DisplayChildren)
                {
                    // Members are found by testing every prop in the sequence against the group,
                    // not only props of rank above zero.
                    PropGroup testGroup = (PropGroup)prop.PropOrGroup;

                    IOrderedEnumerable<SequencePropBase> groupedItems =
                    ((from item in m_seq.SeqPropList
                      where (testGroup.Contains(item.PropOrGroup))
                      orderby item.Rank
                      select item).ThenBy(item => item.PropName));


                    foreach (SequencePropBase thisProp in groupedItems)
                    {
                        // add low level tracks
                        for (int trackIndex = 0; trackIndex < thisProp.EventTrackCount; trackIndex++)
                        {
                            m_GridProps.Add(thisProp.GetEventTrack(trackIndex));
                        }
                    }
                }
            }

            // The list's binding keeps its old position, which may now lie past the end; Mono
            // selects that position when the list is attached.
            ((CurrencyManager)ListBoxProps.BindingContext[m_GridProps]).Refresh();
            ListBoxProps.DataSource = m_GridProps;

            // resume state
            if (topIndex < m_GridProps.Count)
                ListBoxProps.TopIndex = topIndex;

            
            // With no rows maxIdx is -1 and both indices become -1. Otherwise each index is pulled
            // into 0 to count-1; e.g. -1 becomes 0, and 12 with 10 rows becomes 9.
            int maxIdx = PropCount() - 1;
            m_selectStartPropIdx = Math.Min(maxIdx, Math.Max(0, m_selectStartPropIdx));
            m_selectEndPropIdx = Math.Min(maxIdx, Math.Max(0, m_selectEndPropIdx));

            SetVScrollParms();

            // redraw
            glControlGrid.Invalidate();
        }


        /// <summary>
        /// Returns 0 when there is no sequence, otherwise the number of grid rows built by
        /// LoadGridProps.
        /// </summary>
        private int PropCount()
        {
            if (m_seq != null)
            {
                return (m_GridProps.Count);
            }

            return(0);
        }

        /// <summary>
        /// Entries are appended in index order, so a combo index matches the TimingGrid index; null
        /// or empty names show as "Unnamed". Selecting index 0 runs
        /// comboBoxTimingGrid_SelectedIndexChanged, already attached by the constructor.
        /// </summary>
        private void LoadTimingGridNames()
        {
            int iCount = m_seq.TimingGridCount;
            for (int i = 0; i < iCount; i++)
            {
                string gridName = m_seq.TimingGrid(i).Name;
                if (string.IsNullOrEmpty(gridName)) gridName = "Unnamed";
                toolStripComboBoxTimingGrid.Items.Add(gridName);
            }

            if (iCount > 0)
            {
                toolStripComboBoxTimingGrid.SelectedIndex = 0;
            }
        }

        #endregion

        #region account methods

        /// <summary>
        /// Passes straight through to the sequence, which holds this flag and the one below, so
        /// both need m_seq to be set.
        /// </summary>
        public bool TimingMarksLocked
        {
            get
            {
                return m_seq.TimingMarksLocked;
            }

            set
            {
                m_seq.TimingMarksLocked = value;
            }
        }

        public bool DragEventsWithTimings
        {
            get
            {
                return m_seq.DragEventsWithTimings;
            }

            set
            {

                m_seq.DragEventsWithTimings = value;
            }
        }

        #endregion

        /// <summary>
        /// Null when there is no sequence, otherwise the sequence's own RenlaLin value.
        /// </summary>
        public string RenlaLin
        {
            get
            {
                return m_seq == null ? null : m_seq.RenlaLin;
            }
        }

        /// <summary>
        /// The setter sizes the first row of both panels to the timeline height plus 40 per unit,
        /// e.g. TimelineHeight 24 and a value of 2 gives 104, then stores the value in the
        /// sequence. It uses timelineControl, so it needs Init to have created the timeline.
        /// </summary>
        public int WaveformHeight
        {
            get
            {
                return m_seq.WaveformHeight;
            }
            set
            {
                int newHeight = timelineControl.TimelineHeight + (value * 40);
                tableLayoutPanelRight.RowStyles[0].Height = newHeight;
                tableLayoutPanelLeft.RowStyles[0].Height = newHeight;

                m_seq.WaveformHeight = value;
            }
        }

    }

}
