using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using OpenTK;
using ZenriVel.DotNetShared;
using ZenriVel.PixelEditor.Core;

// SKELETON (issue 6): helper "exe-dialogs" replaces this file with one file per form.
namespace ZenriVel.PixelEditor
{
    public class FormEffectGenerator : FormBase, ISharedCollection
    {
        public string InfoText { get; set; }
        public bool ShowCancel { get; set; }
        public string PropName { get; set; }
        public IPropOrGroup PropOrGroup { get { throw new NotImplementedException(); } }
        public void LoadPreviews(string[] previewNames) { throw new NotImplementedException(); }
        public void LoadEffect(string effectString, long durationTicks) { throw new NotImplementedException(); }
        public string GetEffectString() { throw new NotImplementedException(); }
        public void DoTick(int tick) { throw new NotImplementedException(); }
        public string CollectionName { get { throw new NotImplementedException(); } }
        public void WriteXml(XmlWriter writer) { throw new NotImplementedException(); }
        public void ReadXml(XmlReader reader) { throw new NotImplementedException(); }
    }

    public class FormPreviewPlay : FormBase
    {
        internal Form1 MainWindow { get; set; }
        public float BackgroundBrightness { get; set; }
        public WMPLib.WMPPlayState PlayerState { get { throw new NotImplementedException(); } }
        public double PlayerTime { get { throw new NotImplementedException(); } }
        public void glInvalidate() { throw new NotImplementedException(); }
        public void StartPlayback(string filename, double seconds) { throw new NotImplementedException(); }
        public void PausePlayback() { throw new NotImplementedException(); }
        public void UnpausePlayback() { throw new NotImplementedException(); }
        public void StopPlayback() { throw new NotImplementedException(); }
    }

    public class FormSelectPreview : FormBase { public string SelectedName { get { throw new NotImplementedException(); } } }
    public class FormLoadFileWait : FormBase { public SequenceClass Sequence { get; set; } public string Warnings { get { throw new NotImplementedException(); } } }
    public class FormLoadFileWarnings : FormBase { public string WarningText { get; set; } }
    public class FormPreviewListDialog : FormBase { }
    public class FormPrefSaveAs : FormBase { public string Suffix { get; set; } }
    public class FormWelcome : FormBase { }
    public class FormPreviewInfo : FormBase { public void SetInfo(PreviewClass preview) { throw new NotImplementedException(); } }
    public class FormFileReferences : FormBase { public SequenceClass Sequence { get; set; } }
    public class FormXlightsImport : FormBase
    {
        public PreviewClass Preview { get; set; }
        public XDocument xLightsXML { get { throw new NotImplementedException(); } }
        public Dictionary<int, string> GetMapping() { throw new NotImplementedException(); }
    }
    public class FormSEChannelMigration : FormBase
    {
        public void SetSequence(SequenceClass seq) { throw new NotImplementedException(); }
        public List<SequencePropPE> GetCheckedSeqProps() { throw new NotImplementedException(); }
    }
    public class FormSEChannelDelete : FormBase
    {
        public void SetSequence(SequenceClass seq) { throw new NotImplementedException(); }
        public List<SequencePropPE> GetCheckedSeqProps() { throw new NotImplementedException(); }
    }
    public class FormCalcIntensityWait : FormBase
    {
        public List<SequencePropPE> MigrationList { get; set; }
        public List<SequencePropPE> RemovalList { get; set; }
        public string LastErrorMessage { get { throw new NotImplementedException(); } }
    }
    /// <summary>The preview design view that ShowDesignView opens.</summary>
    public class FormPreviewDesign : FormBase
    {
        public FormPreviewDesign(PreviewClass preview) { throw new NotImplementedException(); }
    }

    internal static class PE_Registry
    {
        public static PlaybackLocationEnum PlaybackLocation { get; set; }
        public static string SaveAsSuffix { get; set; }
        public static bool ShowBackgroundImageOnPlayback { get; set; }
        public static bool FastPlaybackMarker { get; set; }
    }
}
