using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using BelmeVan;
using ZenriVel.DotNetShared;
using ZenriVel.PixelEditor.Effects;

namespace ZenriVel.PixelEditor.Core
{
    /// <summary>
    /// A show file of the host suite (.lms musical, .las animation) opened through the host's COM
    /// object "WellaVex.Sequence" (created through ZenriVel.DotNetShared.ProgID, never by naming a
    /// class), plus the Pixel Editor's own file beside it (same path, .lpe) and its backup.
    /// </summary>
    public class SequenceClass : IDisposable
    {
        public const int MaxIntensity = 100;
        public const string HostProgID = "WellaVex.Sequence";
        private const string PERootName = "PixelEditorSequence";

        private readonly string m_Path;
        private ISequence m_Host;
        private PreviewClass m_Preview;
        private List<SequencePropBase> m_Props = new List<SequencePropBase>();
        private readonly PropViewCollection m_Views = new PropViewCollection();
        private readonly UndoRedoManager m_Undo = new UndoRedoManager();
        private CancellationTokenSource m_Cancel = new CancellationTokenSource();
        private bool m_Loaded;
        private bool m_Unsaved;
        private bool m_TimingChanged;
        private bool m_Disposed;
        private int m_WaveformHeight;
        private bool m_WaveformAssigned;
        private IntensityDataStateEnum m_IntensityDataState;

        public SequenceClass(string fullPath)
        {
            m_Path = Path.GetFullPath(fullPath);
            PlaybackBrightness = 1.0f;
        }

        // ---- file ----
        /// <summary>The show file's full path.</summary>
        public string RenlaLin { get { return m_Path; } }
        public string PEXmlFilename { get { return Path.ChangeExtension(m_Path, ".lpe"); } }
        public string PEBackupFilename { get { return PEXmlFilename + ".bak"; } }
        public bool PEFileExists() { return File.Exists(PEXmlFilename); }
        public bool PEBackupExists() { return File.Exists(PEBackupFilename); }

        /// <summary>
        /// Loads the show file and the .lpe (run by FormLoadFileWait); returns the warnings, ""
        /// when none. IsLoaded tells whether it worked: not when the host is missing or cannot read
        /// the show file, nor when the .lpe cannot be read.
        /// </summary>
        public string Load()
        {
            m_Loaded = false;
            Type hostType = ProgID.GetTypeFromProgID(HostProgID);
            if (hostType == null) return "The sequencing suite (" + HostProgID + ") is not installed.";
            ISequence host = (ISequence)Activator.CreateInstance(hostType);
            if (!host.Open(m_Path)) return "Unable to read " + m_Path + ": " + host.LastError;
            m_Host = host;
            string warnings = "";
            if (PEFileExists())
            {
                try
                {
                    warnings = ReadPEFile();
                }
                catch (Exception ex)
                {
                    return "Unable to read " + PEXmlFilename + ": " + ex.Message;
                }
            }
            m_Undo.Clear();
            m_TimingChanged = false;
            SetUnsaved(false);
            m_Loaded = true;
            return warnings;
        }

        public bool IsLoaded { get { return m_Loaded; } }

        /// <summary>Writes the .lpe (keeping the previous one as the backup) and the show file when its timing changed.</summary>
        public void SavePEFile()
        {
            if (PEFileExists()) File.Copy(PEXmlFilename, PEBackupFilename, true);
            WritePEFile(PEXmlFilename);
            if (m_TimingChanged && m_Host != null) m_Host.Save(m_Path);
            m_TimingChanged = false;
            SetUnsaved(false);
        }

        /// <summary>Writes a copy of the show file and the .lpe with the suffix added to the file name; returns the new show file path.</summary>
        public string SaveCopy(string suffix)
        {
            string copy = Path.Combine(Path.GetDirectoryName(m_Path), Path.GetFileNameWithoutExtension(m_Path) + suffix + Path.GetExtension(m_Path));
            m_Host.Save(copy);
            WritePEFile(Path.ChangeExtension(copy, ".lpe"));
            return copy;
        }

        /// <summary>Copies the show file to a new backup beside it ("name backup N.ext"); returns the backup's path.</summary>
        public string SaveSEBackup()
        {
            string backup;
            int n = 0;
            do
            {
                backup = Path.Combine(Path.GetDirectoryName(m_Path), Path.GetFileNameWithoutExtension(m_Path) + " backup " + ++n + Path.GetExtension(m_Path));
            } while (File.Exists(backup));
            File.Copy(m_Path, backup);
            return backup;
        }

        public bool UnsavedChanges { get { return m_Unsaved; } }
        public event EventHandler UnsavedStatusChanged;

        /// <summary>Stops the calculations for good: none is asked for afterwards.</summary>
        public void Dispose()
        {
            CancelCalculations();
            m_Disposed = true;
        }

        // ---- media and length ----
        /// <summary>The show file names a media file, even one that is missing.</summary>
        public bool HasMusicFile { get { return m_Host != null && !string.IsNullOrEmpty(m_Host.MediaFile); } }
        public string MusicFilename { get { return HasMusicFile ? FullPath(m_Host.MediaFile) : ""; } }
        public int TotalCentiseconds { get { return m_Host == null ? 0 : m_Host.TotalCentiseconds; } }
        public int TotalTicks { get { return TotalCentiseconds / EffectBaseClass.TimerCSec; } }
        /// <summary>The event tracks of all the props.</summary>
        public int TrackCount { get { return m_Props.Sum(p => p.EventTrackCount); } }

        public int WaveformHeight
        {
            get { return m_WaveformHeight; }
            set
            {
                m_WaveformHeight = value;
                m_WaveformAssigned = true;
            }
        }

        public bool WaveformHeightUnassigned { get { return !m_WaveformAssigned; } }
        public float PlaybackBrightness { get; set; }

        // ---- preview and props ----
        public PreviewClass Preview { get { return m_Preview; } }
        public bool HasPreview { get { return m_Preview != null; } }

        /// <summary>Gives the sequence the preview of that name (from SharedObjects.previews); the props follow, keeping the events of props whose names stay; raises PropListUpdated.</summary>
        public void SetPreview(string previewName)
        {
            Dictionary<string, List<List<SeqEvent>>> events = new Dictionary<string, List<List<SeqEvent>>>();
            foreach (SequencePropBase sp in m_Props)
            {
                events[sp.PropName] = Enumerable.Range(0, sp.EventTrackCount).Select(i => sp.GetEventTrack(i).Events.ToList()).ToList();
            }
            ApplyPreview(SharedObjects.previews.Find(previewName), events);
            m_Undo.Clear();
            SetUnsaved(true);
            PropListUpdated?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler PropListUpdated;
        public List<SequencePropBase> SeqPropList { get { return m_Props; } }
        public PropViewCollection PropViews { get { return m_Views; } }

        /// <summary>
        /// The distinct effect strings used on this prop, then on the other props, then each effect
        /// of the library with its defaults, so there is always something to show.
        /// </summary>
        public IEnumerable<string> GetEffectsRelatedToProp(IPropOrGroup prop)
        {
            IEnumerable<string> library = rgbEffectsClass.EffectNames.Where(n => n != "None").Select(n =>
            {
                rgbEffectsMixClass mix = new rgbEffectsMixClass(prop);
                mix.SetEffect(0, n);
                return mix.Parms2String();
            });
            return EffectStrings(m_Props.Where(p => p.PropOrGroup == prop)).Concat(EffectStrings(m_Props.Where(p => p.PropOrGroup != prop)))
                .Concat(library).Where(s => !string.IsNullOrEmpty(s)).Distinct().ToList();
        }

        /// <summary>The files the sequence uses: media, background image, pictures and movies of its effects; absolute paths.</summary>
        public List<string> GetReferencedFiles()
        {
            List<string> files = new List<string>();
            if (HasMusicFile) files.Add(MusicFilename);
            if (HasPreview && !string.IsNullOrEmpty(m_Preview.BackgroundFile)) files.Add(FullPath(m_Preview.BackgroundFile));
            rgbEffectsMixClass mix = new rgbEffectsMixClass();
            foreach (string effect in EffectStrings(m_Props).Distinct())
            {
                mix.String2Parms(effect, 0, 0);
                for (int slot = 0; slot < 2; slot++)
                {
                    EffectBaseClass e = mix.GetEffect(slot);
                    if (e != null && !string.IsNullOrEmpty(e.Filename)) files.Add(FullPath(e.Filename));
                }
            }
            return files.Distinct().ToList();
        }

        // ---- undo ----
        public UndoRedoManager.UndoTransaction StartTransaction(string name) { return m_Undo.StartTransaction(name); }
        public bool HasUndoOperations { get { return m_Undo.HasUndoOperations; } }
        public bool HasRedoOperations { get { return m_Undo.HasRedoOperations; } }
        public void Undo() { m_Undo.Undo(); }
        public void Redo() { m_Undo.Redo(); }

        public event UndoRedoManager.OnStackStatusChanged UndoStackStatusChanged
        {
            add { m_Undo.UndoStackStatusChanged += value; }
            remove { m_Undo.UndoStackStatusChanged -= value; }
        }

        public event UndoRedoManager.OnStackStatusChanged RedoStackStatusChanged
        {
            add { m_Undo.RedoStackStatusChanged += value; }
            remove { m_Undo.RedoStackStatusChanged -= value; }
        }

        internal UndoRedoManager UndoManager { get { return m_Undo; } }

        // ---- timing grids ----
        // A grid index out of range (no grid chosen) reads as a grid without marks: one cell, the
        // whole sequence.
        public int TimingGridCount { get { return m_Host == null ? 0 : m_Host.TimingGridCount; } }
        public ITimingGrid TimingGrid(int index) { return m_Host.GetTimingGrid(index); }

        /// <summary>Number of cells (marks) of a grid.</summary>
        public int TimingCount(int grid)
        {
            ITimingMarks marks = Marks(grid);
            return marks == null ? 0 : marks.MarkCount;
        }

        /// <summary>The cell holding a time: the last mark at or before it, -1 before the first mark.</summary>
        public int FindTimingIndex(int grid, int centisecond)
        {
            int index;
            bool beforeLine;
            FindTimingIndex(grid, centisecond, out index, out beforeLine);
            return index;
        }

        /// <summary>The cell holding a time, and whether the time lies before the grid's first mark.</summary>
        public void FindTimingIndex(int grid, int centisecond, out int index, out bool beforeLine)
        {
            index = -1;
            int lo = 0, hi = TimingCount(grid) - 1;
            while (lo <= hi)
            {
                int mid = (lo + hi) / 2;
                if (Marks(grid).GetMark(mid) <= centisecond)
                {
                    index = mid;
                    lo = mid + 1;
                }
                else hi = mid - 1;
            }
            beforeLine = index < 0;
        }

        /// <summary>Mark index; 0 before the first, the end of the sequence after the last.</summary>
        public int StartCentisecond(int grid, int index)
        {
            if (index < 0) return 0;
            return index < TimingCount(grid) ? Marks(grid).GetMark(index) : TotalCentiseconds;
        }

        public int EndCentisecond(int grid, int index) { return StartCentisecond(grid, index + 1); }

        /// <summary>Only a freeform grid (one whose marks can be dragged) takes new marks and loses them.</summary>
        public bool CanInsertTiming(int grid) { return Marks(grid) != null && TimingGrid(grid).CanDragTiming; }
        public bool CanDeleteTiming(int grid) { return CanInsertTiming(grid); }

        /// <summary>False when closer than one tick to another mark.</summary>
        public bool AddTimingMark(int grid, int centisecond)
        {
            ITimingMarks marks = Marks(grid);
            if (marks == null || Enumerable.Range(0, marks.MarkCount).Any(i => Math.Abs(marks.GetMark(i) - centisecond) < EffectBaseClass.TimerCSec)
                || !marks.InsertMark(centisecond)) return false;
            TimingChanged();
            return true;
        }

        /// <summary>Deletes the mark closest to that time; false when there is none.</summary>
        public bool DeleteTimingMark(int grid, int centisecond)
        {
            ITimingMarks marks = Marks(grid);
            if (marks == null) return false;
            int index = TimingGrid(grid).FindClosestTimingIndex(centisecond, TotalCentiseconds);
            if (index < 0 || !marks.DeleteMark(index)) return false;
            TimingChanged();
            return true;
        }

        /// <summary>False when the mark would pass another one; moves the events with it when DragEventsWithTimings.</summary>
        public bool MoveTimingMark(int grid, int index, int newCentisecond)
        {
            ITimingMarks marks = Marks(grid);
            if (marks == null || index < 0 || index >= marks.MarkCount
                || index > 0 && newCentisecond <= marks.GetMark(index - 1)
                || index < marks.MarkCount - 1 && newCentisecond >= marks.GetMark(index + 1)) return false;
            int old = marks.GetMark(index);
            if (!marks.MoveMark(index, newCentisecond)) return false;
            if (DragEventsWithTimings)
            {
                foreach (SequencePropPE sp in m_Props.OfType<SequencePropPE>())
                {
                    for (int i = 0; i < sp.EventTrackCount; i++) sp.GetEventTrackPE(i).MoveEdges(old, newCentisecond);
                }
            }
            TimingChanged();
            return true;
        }

        public bool TimingMarksLocked { get; set; }
        public bool DragEventsWithTimings { get; set; }

        // ---- intensities ----
        public IntensityDataStateEnum IntensityDataState
        {
            get { return m_IntensityDataState; }
            set
            {
                if (m_IntensityDataState == value) return;
                m_IntensityDataState = value;
                IntensityDataStateChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler IntensityDataStateChanged;
        public CancellationToken CancellationToken { get { return m_Cancel.Token; } }

        /// <summary>Cancels the calculations running; later ones run with a fresh token.</summary>
        public void CancelCalculations()
        {
            CancellationTokenSource old = m_Cancel;
            m_Cancel = new CancellationTokenSource();
            old.Cancel();
        }

        /// <summary>The tracks whose intensities are out of date (all of them when forceAll); none once disposed.</summary>
        public List<SeqEventCollectionBase> TracksNeedingRecalc(bool forceAll)
        {
            return m_Props.SelectMany(p => Enumerable.Range(0, p.EventTrackCount).Select(p.GetEventTrack))
                .Where(t => !m_Disposed && (forceAll || t.NeedsRecalc)).ToList();
        }

        /// <summary>Gets every prop's frame ready at that tick, to play on from there.</summary>
        public void ResetTicks(int tick)
        {
            foreach (SequencePropPE sp in m_Props.OfType<SequencePropPE>()) sp.DoTick(tick);
        }

        /// <summary>The colour of each pixel of a prop at a tick: every track touching the prop (its own and its groups') taken together, the highest value of each colour part; black where nothing plays.</summary>
        public Color[] GetPixelColors(PropClass prop, int tick)
        {
            Color[] colors = Enumerable.Repeat(Color.Black, prop.PixelCount).ToArray();
            foreach (SequencePropBase sp in m_Props.Where(p => p.PropOrGroup == prop || p.PropOrGroup is PropGroup && ((PropGroup)p.PropOrGroup).Contains(prop)))
            {
                for (int i = 0; i < sp.EventTrackCount; i++) sp.GetEventTrack(i).AddPixelColors(prop, tick, colors);
            }
            return colors;
        }

        /// <summary>Computes every channel's intensities from the Pixel Editor props and hands them to the host, which writes the intensity file; returns its path.</summary>
        public string WriteIntensityFile()
        {
            foreach (SeqEventCollectionBase track in TracksNeedingRecalc(false)) track.RecalcIntensities();
            int ticks = TotalTicks;
            foreach (PropClass prop in m_Props.Select(p => p.PropOrGroup).OfType<PropClass>().Where(p => p.SequenceMethod == PropSequenceMethod.PixelEditor))
            {
                byte[][] data = Enumerable.Range(0, prop.ChannelCount).Select(c => new byte[ticks]).ToArray();
                for (int t = 0; t < ticks; t++)
                {
                    byte[] values = prop.ChannelValues(GetPixelColors(prop, t));
                    for (int c = 0; c < values.Length; c++) data[c][t] = values[c];
                }
                for (int c = 0; c < data.Length; c++) m_Host.SetIntensityData((int)prop.DeviceType, prop.Unit, prop.ChannelCircuit(c), data[c]);
            }
            return m_Host.WriteIntensityFile();
        }

        // ---- sequence editor migration ----
        /// <summary>The props whose channels hold events in the host's show file.</summary>
        public List<SequencePropPE> PropsWithSEChannelData()
        {
            return m_Props.OfType<SequencePropPE>().Where(sp => HostChannels(sp).Any(ch => ch.EventCount > 0)).ToList();
        }

        /// <summary>
        /// Turns the host's channel events of a prop into Pixel Editor events, one undo step: every
        /// event edge cuts time into spans, and each span where a channel is on becomes a ColorWash
        /// in the colours of the channels on, each weighted by its intensity, at the highest
        /// channel intensity.
        /// </summary>
        public void MigrateFromSequenceEditor(SequencePropPE prop)
        {
            var events = new List<Tuple<SeqEvent, Color>>();
            foreach (IChannel ch in HostChannels(prop))
            {
                for (int i = 0; i < ch.EventCount; i++)
                {
                    int start, end, startIntensity, endIntensity;
                    ch.GetEvent(i, out start, out end, out startIntensity, out endIntensity);
                    events.Add(Tuple.Create(new SeqEvent(start, end, startIntensity, endIntensity, ""), Color.FromArgb(ch.ColorRed, ch.ColorGreen, ch.ColorBlue)));
                }
            }
            int[] edges = events.SelectMany(x => new[] { x.Item1.StartCentisecond, x.Item1.EndCentisecond }).Distinct().OrderBy(t => t).ToArray();
            using (StartTransaction("Migrate"))
            {
                for (int k = 0; k + 1 < edges.Length; k++)
                {
                    int spanStart = edges[k], spanEnd = edges[k + 1];
                    var on = events.Where(x => x.Item1.StartCentisecond <= spanStart && x.Item1.EndCentisecond >= spanEnd)
                        .Select(x => new { color = x.Item2, startIntensity = SeqEventCollectionBase.IntensityAt(x.Item1, spanStart), endIntensity = SeqEventCollectionBase.IntensityAt(x.Item1, spanEnd) })
                        .Where(x => x.startIntensity > 0 || x.endIntensity > 0).ToList();
                    if (on.Count == 0) continue;
                    double top = on.Max(x => x.startIntensity + x.endIntensity);
                    Func<Func<Color, int>, int> part = f => (int)on.Max(x => f(x.color) * (x.startIntensity + x.endIntensity) / top);
                    Color color = Color.FromArgb(part(c => c.R), part(c => c.G), part(c => c.B));
                    PaletteClass palette = new PaletteClass();
                    palette.AddEntry(color, color, true);
                    rgbEffectsMixClass mix = new rgbEffectsMixClass();
                    mix.SetEffect(0, "ColorWash");
                    mix.SetPalette(0, palette.Palette2String());
                    prop.GetEventTrackPE(0).Add(spanStart, spanEnd, on.Max(x => x.startIntensity), on.Max(x => x.endIntensity), mix.Parms2String());
                }
            }
        }

        /// <summary>Removes a prop's channel events from the show file and saves it.</summary>
        public void RemoveSequenceEditorChannelData(SequencePropPE prop)
        {
            foreach (IChannel ch in HostChannels(prop)) ch.ClearEvents();
            m_Host.Save(m_Path);
        }

        // ---- helpers ----
        internal void SetUnsaved(bool unsaved)
        {
            if (m_Unsaved == unsaved) return;
            m_Unsaved = unsaved;
            UnsavedStatusChanged?.Invoke(this, EventArgs.Empty);
        }

        private void TimingChanged()
        {
            m_TimingChanged = true;
            SetUnsaved(true);
        }

        private ITimingMarks Marks(int grid)
        {
            return grid >= 0 && grid < TimingGridCount ? (ITimingMarks)m_Host.GetTimingGrid(grid) : null;
        }

        /// <summary>A path as the show file's folder makes it absolute.</summary>
        private string FullPath(string file)
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_Path), file));
        }

        private static IEnumerable<string> EffectStrings(IEnumerable<SequencePropBase> props)
        {
            return props.SelectMany(p => Enumerable.Range(0, p.EventTrackCount).SelectMany(i => p.GetEventTrack(i).Events)).Select(ev => ev.EffectString);
        }

        /// <summary>The host's channels at the addresses of a prop's channels (device type, unit, circuit); none for a group.</summary>
        private List<IChannel> HostChannels(SequencePropPE sp)
        {
            List<IChannel> channels = new List<IChannel>();
            PropClass prop = sp.PropOrGroup as PropClass;
            for (int i = 0; prop != null && m_Host != null && i < m_Host.ChannelCount; i++)
            {
                IChannel ch = m_Host.GetChannel(i);
                int channel = ch.Circuit - prop.FirstCircuit;
                if (ch.DeviceType == (int)prop.DeviceType && ch.Unit == prop.Unit && channel >= 0 && channel < prop.ChannelCount) channels.Add(ch);
            }
            return channels;
        }

        /// <summary>One SequencePropPE per prop and then per group of the preview, ranked in that order (a group with its members under it), with the events saved under their names.</summary>
        private void ApplyPreview(PreviewClass preview, Dictionary<string, List<List<SeqEvent>>> events)
        {
            List<SequencePropBase> props = new List<SequencePropBase>();
            if (preview != null)
            {
                foreach (IPropOrGroup item in preview.Props.Cast<IPropOrGroup>().Concat(preview.Groups))
                {
                    SequencePropPE sp = new SequencePropPE(this, item) { Rank = props.Count + 1, DisplayChildren = item is PropGroup };
                    List<List<SeqEvent>> tracks;
                    if (events.TryGetValue(item.Name, out tracks))
                    {
                        for (int i = 0; i < tracks.Count; i++) (i < sp.EventTrackCount ? sp.GetEventTrackPE(i) : sp.AddEventTrack()).SetEvents(tracks[i], false);
                    }
                    props.Add(sp);
                }
            }
            m_Preview = preview;
            m_Props = props;
        }

        /// <summary>Reads the .lpe; returns warnings for a missing preview and for props it no longer has; throws when unreadable.</summary>
        private string ReadPEFile()
        {
            XElement root = XElement.Load(PEXmlFilename);
            if (root.Name != PERootName) throw new InvalidDataException("not a Pixel Editor sequence file");
            Dictionary<string, List<List<SeqEvent>>> events = new Dictionary<string, List<List<SeqEvent>>>();
            foreach (XElement prop in root.Elements("prop"))
            {
                events[(string)prop.Attribute("name")] = prop.Elements("track").Select(t => t.Elements("event").Select(e => new SeqEvent((int)e.Attribute("start"), (int)e.Attribute("end"),
                    (int)e.Attribute("startIntensity"), (int)e.Attribute("endIntensity"), (string)e.Attribute("effect"))).ToList()).ToList();
            }
            m_Views.Clear();
            foreach (XElement view in root.Elements("view"))
            {
                Dictionary<string, int> ranks = m_Views.GetView((string)view.Attribute("name"));
                foreach (XElement p in view.Elements("prop")) ranks[(string)p.Attribute("id")] = (int)p.Attribute("rank");
            }
            m_WaveformAssigned = root.Attribute("waveformHeight") != null;
            m_WaveformHeight = (int?)root.Attribute("waveformHeight") ?? 0;
            PlaybackBrightness = (float?)root.Attribute("brightness") ?? 1.0f;
            TimingMarksLocked = (bool?)root.Attribute("timingMarksLocked") ?? false;
            DragEventsWithTimings = (bool?)root.Attribute("dragEventsWithTimings") ?? false;

            string previewName = (string)root.Attribute("preview");
            PreviewClass preview = SharedObjects.previews.Find(previewName);
            ApplyPreview(preview, events);
            List<string> warnings = new List<string>();
            if (preview == null && !string.IsNullOrEmpty(previewName)) warnings.Add("The preview \"" + previewName + "\" was not found.");
            warnings.AddRange(events.Keys.Where(n => preview != null && preview.Find(n) == null).Select(n => "The preview has no prop \"" + n + "\"; its events were dropped."));
            return string.Join(Environment.NewLine, warnings);
        }

        private void WritePEFile(string filename)
        {
            new XElement(PERootName,
                new XAttribute("preview", HasPreview ? m_Preview.Name : ""),
                m_WaveformAssigned ? new XAttribute("waveformHeight", m_WaveformHeight) : null,
                new XAttribute("brightness", PlaybackBrightness),
                new XAttribute("timingMarksLocked", TimingMarksLocked),
                new XAttribute("dragEventsWithTimings", DragEventsWithTimings),
                m_Props.Select(p => new XElement("prop", new XAttribute("name", p.PropName),
                    Enumerable.Range(0, p.EventTrackCount).Select(i => new XElement("track", p.GetEventTrack(i).Events.Select(e => new XElement("event",
                        new XAttribute("start", e.StartCentisecond), new XAttribute("end", e.EndCentisecond),
                        new XAttribute("startIntensity", e.StartIntensity), new XAttribute("endIntensity", e.EndIntensity),
                        new XAttribute("effect", e.EffectString))))))),
                m_Views.GetViewNames().Select(n => new XElement("view", new XAttribute("name", n),
                    m_Views.GetView(n).Select(kv => new XElement("prop", new XAttribute("id", kv.Key), new XAttribute("rank", kv.Value))))))
                .Save(filename);
        }
    }
}
