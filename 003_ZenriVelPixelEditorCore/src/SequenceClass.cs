using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using BelmeVan;

namespace ZenriVel.PixelEditor.Core
{
    /// <summary>
    /// SKELETON (issue 4): a show file of the host suite (.lms musical, .las animation) opened
    /// through the host's COM object "WellaVex.Sequence" (created through
    /// ZenriVel.DotNetShared.ProgID, never by naming a class), plus the Pixel Editor's own file
    /// beside it (same path, .lpe) and its backup.
    /// </summary>
    public class SequenceClass : IDisposable
    {
        public const int MaxIntensity = 100;

        public SequenceClass(string fullPath) { throw new NotImplementedException(); }

        // ---- file ----
        /// <summary>The show file's full path.</summary>
        public string RenlaLin { get { throw new NotImplementedException(); } }
        public string PEXmlFilename { get { throw new NotImplementedException(); } }
        public string PEBackupFilename { get { throw new NotImplementedException(); } }
        public bool PEFileExists() { throw new NotImplementedException(); }
        public bool PEBackupExists() { throw new NotImplementedException(); }
        /// <summary>Loads the show file and the .lpe (run by FormLoadFileWait); returns the warnings, "" when none. IsLoaded tells whether it worked.</summary>
        public string Load() { throw new NotImplementedException(); }
        public bool IsLoaded { get { throw new NotImplementedException(); } }
        /// <summary>Writes the .lpe (keeping the previous one as the backup) and the show file when its timing changed.</summary>
        public void SavePEFile() { throw new NotImplementedException(); }
        /// <summary>Writes a copy of the show file and the .lpe with the suffix added to the file name; returns the new show file path.</summary>
        public string SaveCopy(string suffix) { throw new NotImplementedException(); }
        /// <summary>Copies the show file to a backup beside it; returns the backup's path.</summary>
        public string SaveSEBackup() { throw new NotImplementedException(); }
        public bool UnsavedChanges { get { throw new NotImplementedException(); } }
        public event EventHandler UnsavedStatusChanged;
        public void Dispose() { throw new NotImplementedException(); }

        // ---- media and length ----
        public bool HasMusicFile { get { throw new NotImplementedException(); } }
        public string MusicFilename { get { throw new NotImplementedException(); } }
        public int TotalCentiseconds { get { throw new NotImplementedException(); } }
        public int TotalTicks { get { throw new NotImplementedException(); } }
        public int TrackCount { get { throw new NotImplementedException(); } }
        public int WaveformHeight { get; set; }
        public bool WaveformHeightUnassigned { get { throw new NotImplementedException(); } }
        public float PlaybackBrightness { get; set; }

        // ---- preview and props ----
        public PreviewClass Preview { get { throw new NotImplementedException(); } }
        public bool HasPreview { get { throw new NotImplementedException(); } }
        /// <summary>Gives the sequence the preview of that name (from SharedObjects.previews); the props follow, keeping the events of props whose names stay; raises PropListUpdated.</summary>
        public void SetPreview(string previewName) { throw new NotImplementedException(); }
        public event EventHandler PropListUpdated;
        public List<SequencePropBase> SeqPropList { get { throw new NotImplementedException(); } }
        public PropViewCollection PropViews { get { throw new NotImplementedException(); } }
        /// <summary>The distinct effect strings used on this prop (and on props like it).</summary>
        public IEnumerable<string> GetEffectsRelatedToProp(IPropOrGroup prop) { throw new NotImplementedException(); }
        /// <summary>The files the sequence uses: media, background image, pictures and movies of its effects.</summary>
        public List<string> GetReferencedFiles() { throw new NotImplementedException(); }

        // ---- undo ----
        public UndoRedoManager.UndoTransaction StartTransaction(string name) { throw new NotImplementedException(); }
        public bool HasUndoOperations { get { throw new NotImplementedException(); } }
        public bool HasRedoOperations { get { throw new NotImplementedException(); } }
        public void Undo() { throw new NotImplementedException(); }
        public void Redo() { throw new NotImplementedException(); }
        public event UndoRedoManager.OnStackStatusChanged UndoStackStatusChanged;
        public event UndoRedoManager.OnStackStatusChanged RedoStackStatusChanged;

        // ---- timing grids ----
        public int TimingGridCount { get { throw new NotImplementedException(); } }
        public ITimingGrid TimingGrid(int index) { throw new NotImplementedException(); }
        /// <summary>Number of cells (marks) of a grid.</summary>
        public int TimingCount(int grid) { throw new NotImplementedException(); }
        /// <summary>The cell holding a time.</summary>
        public int FindTimingIndex(int grid, int centisecond) { throw new NotImplementedException(); }
        /// <summary>The cell holding a time, and whether the time lies before the grid's first mark.</summary>
        public void FindTimingIndex(int grid, int centisecond, out int index, out bool beforeLine) { throw new NotImplementedException(); }
        public int StartCentisecond(int grid, int index) { throw new NotImplementedException(); }
        public int EndCentisecond(int grid, int index) { throw new NotImplementedException(); }
        public bool CanInsertTiming(int grid) { throw new NotImplementedException(); }
        public bool CanDeleteTiming(int grid) { throw new NotImplementedException(); }
        /// <summary>False when too close to another mark.</summary>
        public bool AddTimingMark(int grid, int centisecond) { throw new NotImplementedException(); }
        /// <summary>Deletes the mark closest to that time; false when there is none.</summary>
        public bool DeleteTimingMark(int grid, int centisecond) { throw new NotImplementedException(); }
        /// <summary>False when the mark would pass another one; moves the events with it when DragEventsWithTimings.</summary>
        public bool MoveTimingMark(int grid, int index, int newCentisecond) { throw new NotImplementedException(); }
        public bool TimingMarksLocked { get; set; }
        public bool DragEventsWithTimings { get; set; }

        // ---- intensities ----
        public IntensityDataStateEnum IntensityDataState { get; set; }
        public event EventHandler IntensityDataStateChanged;
        public CancellationToken CancellationToken { get { throw new NotImplementedException(); } }
        public void CancelCalculations() { throw new NotImplementedException(); }
        /// <summary>The tracks whose intensities are out of date (all of them when forceAll).</summary>
        public List<SeqEventCollectionBase> TracksNeedingRecalc(bool forceAll) { throw new NotImplementedException(); }
        /// <summary>Gets the effects ready to play on from that tick.</summary>
        public void ResetTicks(int tick) { throw new NotImplementedException(); }
        /// <summary>The colour of each pixel of a prop at a tick, every track touching the prop taken together.</summary>
        public Color[] GetPixelColors(PropClass prop, int tick) { throw new NotImplementedException(); }
        /// <summary>Computes every channel's intensities from the Pixel Editor props and hands them to the host, which writes the intensity file; returns its path.</summary>
        public string WriteIntensityFile() { throw new NotImplementedException(); }

        // ---- sequence editor migration ----
        /// <summary>The props whose channels hold events in the host's show file.</summary>
        public List<SequencePropPE> PropsWithSEChannelData() { throw new NotImplementedException(); }
        /// <summary>Turns the host's channel events of a prop into Pixel Editor events.</summary>
        public void MigrateFromSequenceEditor(SequencePropPE prop) { throw new NotImplementedException(); }
        /// <summary>Removes a prop's channel events from the show file and saves it.</summary>
        public void RemoveSequenceEditorChannelData(SequencePropPE prop) { throw new NotImplementedException(); }
    }
}
