/*
 * Exercises SequenceClass on a fixture show: loading props, timing grids and length, editing event
 * tracks inside transactions, moving timing marks, saving and reloading, recovering from a broken
 * file, and computing pixel colours. Each test loads its own copy through ShowFixture, so edits in
 * one test never reach another. Track turns an event track into one compact string, which keeps
 * each assertion to a single comparison.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;
using ZenriVel.PixelEditor.Core;

namespace ZenriVel.Tests
{
    public class SequenceTests
    {
        /// <summary>
        /// Each event becomes "start-end:startIntensity/endIntensity" plus R or G for the fixture's
        /// two effects, or ? for any other effect string; for example "0-300:100/100R" is one red
        /// event from 0 to 300 held at intensity 100.
        /// </summary>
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
            // Grid 0 refuses inserted marks and grid 1 accepts them; AddTimingMark in a later test
            // relies on this difference.
            Assert.False(seq.CanInsertTiming(0));
            Assert.True(seq.CanInsertTiming(1));
            int index;
            bool before;
            // A time of -5 lies before the first mark, so the out overload reports index -1 with
            // before set.
            seq.FindTimingIndex(1, -5, out index, out before);
            Assert.True(before && index == -1);
            Assert.Equal(1, seq.FindTimingIndex(1, 599));
            // Interval 1 ends at 300, interval 2 runs from 600 to 1000, and the last interval, 9,
            // starts at the sequence end of 1000.
            Assert.Equal(new[] { 300, 600, 1000, 1000 }, new[] { seq.EndCentisecond(1, 0), seq.StartCentisecond(1, 2), seq.EndCentisecond(1, 2), seq.StartCentisecond(1, 9) });
        }

        [Fact]
        public void EditsInOneTransactionUndoAndRedoAsOneStep()
        {
            SequenceClass seq = ShowFixture.Load(ShowFixture.WriteShow(true));
            SeqEventCollectionPE track = ((SequencePropPE)seq.SeqPropList[0]).GetEventTrackPE(0);
            string before = Track(track);
            // Every edit inside the using block becomes one undo step, so the single Undo below
            // has to restore the whole block.
            using (seq.StartTransaction("edit"))
            {
                track.Add(100, 200, 0, 100, ShowFixture.Green);
                track.Add(250, 300, 0, 0, "");
                Assert.Equal(1, track.Modify(0, 150, ShowFixture.Green));
                string cell = track.Events2String(0, 300);
                track.PasteCell(300, 450, cell, false);
                // "00^" followed by an effect string is pasted as a raw cell; it shows up as the
                // 450-500 red event.
                track.PasteCell(450, 500, "00^" + ShowFixture.Red, false);
                track.PasteCell(500, 550, cell, true);
                // The 0-100 cell is repeated to fill 850-1000, giving 850-950 and a clipped
                // 950-1000.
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

        [Fact]
        public void TimingMarksAreRefusedTooCloseOrOverAnotherAndDragEvents()
        {
            SequenceClass seq = ShowFixture.Load(ShowFixture.WriteShow(true));

            // 302 is too close to the existing mark at 300, and grid 0 takes no inserts, so only
            // the mark at 450 on grid 1 is added.
            Assert.False(seq.AddTimingMark(1, 302));
            Assert.False(seq.AddTimingMark(0, 450));
            Assert.True(seq.AddTimingMark(1, 450));
            // Moving mark 1 onto 500 would pass the new mark at 450 and is refused, while 350 is
            // accepted.
            Assert.False(seq.MoveTimingMark(1, 1, 500));
            Assert.True(seq.MoveTimingMark(1, 1, 350));
            Assert.True(seq.DeleteTimingMark(1, 440));
            Assert.Equal(new[] { 0, 350, 600 }, Enumerable.Range(0, seq.TimingCount(1)).Select(i => seq.StartCentisecond(1, i)));
            // The Arch event ended on the mark that was at 300, so it moves with that mark and now
            // ends at 350.
            Assert.Equal("0-350:100/100R", Track(seq.SeqPropList[0].GetEventTrack(0)));
            Assert.True(seq.UnsavedChanges);
        }

        [Fact]
        public void SavedEventsAndMarksComeBackOnReload()
        {
            string show = ShowFixture.WriteShow(true);
            SequenceClass seq = ShowFixture.Load(show);
            ((SequencePropPE)seq.SeqPropList[2]).GetEventTrackPE(0).Add(600, 700, 100, 0, ShowFixture.Green);
            seq.AddTimingMark(1, 900);
            seq.PropViews.GetView("Mine")["Tree"] = 1;
            seq.WaveformHeight = 2;
            seq.SavePEFile();
            Assert.False(seq.UnsavedChanges);

            SequenceClass again = ShowFixture.Load(show);
            Assert.Equal("0-300:100/100R", Track(again.SeqPropList[0].GetEventTrack(0)));
            Assert.Equal("600-700:100/0G", Track(again.SeqPropList[2].GetEventTrack(0)));
            // The added mark at 900 reloads as the fourth mark of grid 1, after 0, 300 and 600.
            Assert.Equal(900, again.StartCentisecond(1, 3));
            Assert.Equal(1, again.PropViews.GetView("Mine")["Tree"]);
            Assert.Equal(2, again.WaveformHeight);
        }

        [Fact]
        public void BrokenLpeFailsToLoadAndItsBackupRestoresIt()
        {
            string show = ShowFixture.WriteShow(true);
            ShowFixture.Load(show).SavePEFile();
            SequenceClass seq = new SequenceClass(show);
            // Writes a truncated element over the saved file so that Load fails to parse it.
            File.WriteAllText(seq.PEXmlFilename, "<PixelEditorSequence");

            // A failed Load returns a message naming the file and leaves IsLoaded false, while an
            // empty string means success.
            Assert.Contains(seq.PEXmlFilename, seq.Load());
            Assert.False(seq.IsLoaded);
            Assert.True(seq.PEBackupExists());
            File.Delete(seq.PEXmlFilename);
            File.Move(seq.PEBackupFilename, seq.PEXmlFilename);
            Assert.Equal("", seq.Load());
            Assert.Equal("0-300:100/100R", Track(seq.SeqPropList[0].GetEventTrack(0)));
        }

        [Fact]
        public void SolidEffectGivesIntensitiesInsideItAndNoneOutside()
        {
            SequenceClass seq = ShowFixture.Load(ShowFixture.WriteShow(true));
            PropClass arch = (PropClass)seq.SeqPropList[0].PropOrGroup;
            ((SequencePropPE)seq.SeqPropList[2]).GetEventTrackPE(0).Add(0, 100, 100, 100, ShowFixture.Green);
            foreach (SeqEventCollectionBase track in seq.TracksNeedingRecalc(false)) track.RecalcIntensities();

            Assert.Empty(seq.TracksNeedingRecalc(false));
            // At 10 the red event on Arch and the green event on All both apply and their channels
            // combine to yellow; at 30 only red is left, and at 60 neither event applies.
            Assert.All(seq.GetPixelColors(arch, 10), c => Assert.Equal(Color.FromArgb(255, 255, 0).ToArgb(), c.ToArgb()));
            Assert.All(seq.GetPixelColors(arch, 30), c => Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), c.ToArgb()));
            Assert.All(seq.GetPixelColors(arch, 60), c => Assert.Equal(Color.Black.ToArgb(), c.ToArgb()));
            XElement red = XElement.Load(seq.WriteIntensityFile()).Elements("channel").Single(c => (int)c.Attribute("circuit") == 1);
            byte[] values = Convert.FromBase64String(red.Value);
            // In the channel with circuit 1, the values at 0 and 59 are full and the value at 60
            // is zero, matching the black pixels at 60 above.
            Assert.Equal(new byte[] { 255, 255, 0 }, new[] { values[0], values[59], values[60] });
        }
    }
}
