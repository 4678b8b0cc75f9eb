using System;
using System.Windows.Forms;

// SKELETON (issue 6): helper "exe-tab" fills these in.
namespace ZenriVel.PixelEditor
{
    public partial class PE_SequenceTab_Control : UserControl
    {
        private bool DraggingSelection { get; set; }
        private bool DraggingTimingMark { get; set; }
        private void InitializeComponent() { throw new NotImplementedException(); }
        private void ClearSelection() { throw new NotImplementedException(); }
        private bool SelectionIsValid() { throw new NotImplementedException(); }
        private void OrderSelectionParms(out int startTime, out int endTime, out int propIdx, out int propIdxEnd) { throw new NotImplementedException(); }
        private void MoveSelectionLeft(bool move, bool toEdge) { throw new NotImplementedException(); }
        private void MoveSelectionRight(bool move, bool toEdge) { throw new NotImplementedException(); }
        private void MoveSelectionUp(bool move) { throw new NotImplementedException(); }
        private void MoveSelectionDown(bool move) { throw new NotImplementedException(); }
        private void DrawVerticalLine(int x) { throw new NotImplementedException(); }
        private bool IsOnMovableTimingMark(MouseEventArgs e) { throw new NotImplementedException(); }
        private int VisiblePropCount() { throw new NotImplementedException(); }
        private void SetVScrollParms() { throw new NotImplementedException(); }
        private void SetVScrollPosition() { throw new NotImplementedException(); }
        internal void HandleMouseWheel(MouseEventArgs e) { throw new NotImplementedException(); }
        private void timelineControl_ZoomChanged(object sender, EventArgs e) { throw new NotImplementedException(); }
        private bool CalcIntensitiesWithWait() { throw new NotImplementedException(); }
        public void SaveFile() { throw new NotImplementedException(); }
        public void SaveFileCopy(string suffix) { throw new NotImplementedException(); }
        public bool UnsavedChanges { get { throw new NotImplementedException(); } }
        public void ChangePreview() { throw new NotImplementedException(); }
        public void ShowDesignView() { throw new NotImplementedException(); }
        public void WriteIntensityFile() { throw new NotImplementedException(); }
    }
}
