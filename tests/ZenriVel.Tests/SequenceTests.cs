using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;
using ZenriVel.PixelEditor.Core;

namespace ZenriVel.Tests
{
    public class SequenceTests
    {
        private static string Track(SeqEventCollectionBase track)
        {
            return string.Join(" ", track.Events.Select(e => e.StartCentisecond + "-" + e.EndCentisecond + ":" + e.StartIntensity + "/" + e.EndIntensity + (e.EffectString == ShowFixture.Red ? "R" : e.EffectString == ShowFixture.Green ? "G" : "?")));
        }

        [Fact]
        public void OpensShowFileAndLpeWithPropsTimingAndLength()
        {
            SequenceClass seq = ShowFixture.Load(ShowFixture.WriteShow(true));

            Assert.Equal(1000, seq.TotalCentiseconds);
            Assert.Equal(200, seq.TotalTicks);
            Assert.True(seq.HasMusicFile);
            Assert.Equal(new[] { "Arch:1", "Tree:2", "All:3" }, seq.SeqPropList.Select(p => p.PropName + ":" + p.Rank));
            Assert.Equal("0-300:100/100R", Track(seq.SeqPropList[0].GetEventTrack(0)));
            Assert.Equal("Beats", seq.TimingGrid(1).Name);
            Assert.Equal(10, seq.TimingCount(0));
            Assert.False(seq.CanInsertTiming(0));
            Assert.True(seq.CanInsertTiming(1));
            int index;
            bool before;
            seq.FindTimingIndex(1, -5, out index, out before);
            Assert.True(before && index == -1);
            Assert.Equal(1, seq.FindTimingIndex(1, 599));
            Assert.Equal(new[] { 300, 600, 1000, 1000 }, new[] { seq.EndCentisecond(1, 0), seq.StartCentisecond(1, 2), seq.EndCentisecond(1, 2), seq.StartCentisecond(1, 9) });
        }

        [Fact]
        public void EditsInOneTransactionUndoAndRedoAsOneStep()
        {
            SequenceClass seq = ShowFixture.Load(ShowFixture.WriteShow(true));
            SeqEventCollectionPE track = ((SequencePropPE)seq.SeqPropList[0]).GetEventTrackPE(0);
            string before = Track(track);
            using (seq.StartTransaction("edit"))
            {
                track.Add(100, 200, 0, 100, ShowFixture.Green);
                track.Add(250, 300, 0, 0, "");
                Assert.Equal(1, track.Modify(0, 150, ShowFixture.Green));
                string cell = track.Events2String(0, 300);
                track.PasteCell(300, 450, cell, false);
                track.PasteCell(450, 500, "00^" + ShowFixture.Red, false);
                track.PasteCell(500, 550, cell, true);
                track.PasteCellRepeat(850, 1000, track.Events2String(0, 100));
            }
            Assert.Equal("0-100:100/100G 100-200:0/100G 200-250:100/100R 300-350:100/100G 350-400:0/100G 400-425:100/100R 450-500:100/100R "
                + "500-600:100/100G 600-700:0/100G 700-750:100/100R 850-950:100/100G 950-1000:100/100G", Track(track));
            Assert.True(seq.UnsavedChanges && seq.HasUndoOperations && !seq.HasRedoOperations);

            seq.Undo();
            Assert.Equal(before, Track(track));
            Assert.True(seq.HasRedoOperations && !seq.HasUndoOperations);
            seq.Redo();
            Assert.NotEqual(before, Track(track));
            Assert.True(seq.HasUndoOperations && !seq.HasRedoOperations);
        }
    }
}
