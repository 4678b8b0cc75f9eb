/*
 * Checks core classes outside the UI: the settings file that SharedObjects saves and loads, the
 * backup made by Reset, the recent-files list, and effect strings that rgbEffectsMixClass parses,
 * renders and writes back. SharedObjects keeps its file name and collections in static members.
 * The two settings tests therefore point the file name into a folder from ShowFixture.NewFolder
 * and empty the collections before relying on what Load brings back. The other tests build their
 * own objects and share no state.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using ZenriVel.PixelEditor.Core;
using ZenriVel.PixelEditor.Effects;

namespace ZenriVel.Tests
{
    public class CoreTests
    {
        [Fact]
        public void SettingsFileKeepsPreviewWithPropAndGroupAndPalettes()
        {
            SharedObjects.SharedXmlFileName = Path.Combine(ShowFixture.NewFolder(), "SelroVoData.xml");
            SharedObjects.previews.Clear();
            SharedObjects.palettes.Clear();
            // The collections are registered before Load. With nothing saved in the folder yet,
            // Load is expected to return false.
            SharedObjects.AddCollection(SharedObjects.previews);
            SharedObjects.AddCollection(SharedObjects.palettes);
            Assert.False(SharedObjects.Load());
            // The first group's vertical arrangement is saved here and must come back for the
            // GridY check after the reload.
            ShowFixture.AddPreview().Groups[0].Arrangement = PropGroupArrangement.Vertical;
            PaletteClass palette = new PaletteClass("p1");
            palette.AddEntry(System.Drawing.Color.Red, System.Drawing.Color.Blue, true);
            palette.StartEndColors = true;
            SharedObjects.palettes.Add(palette);
            SharedObjects.Save();
            // Emptying both collections after Save makes every assert below depend only on what
            // Load reads from the file.
            SharedObjects.previews.Clear();
            SharedObjects.palettes.Clear();

            Assert.True(SharedObjects.Load());
            PreviewClass preview = SharedObjects.previews.Find("Yard");
            PropClass arch = (PropClass)preview.Find("Arch");
            // Twelve channels fit 4 columns × 1 row of RGB, at three channels a pixel.
            Assert.Equal(new object[] { 4, 1, PropStringType.RGB, 0.5f, 12 }, new object[] { arch.Columns, arch.Rows, arch.StringType, arch.propBoundaryTop, arch.ChannelCount });
            PropGroup all = (PropGroup)preview.Find("All");
            Assert.Equal(new[] { 4, 3 }, new[] { all.GridWidth, all.GridHeight });
            // The group holds Arch but never itself.
            Assert.True(all.Contains(arch) && !all.Contains(all));
            // Arch, laid first, is the top row of the stacked grid.
            Assert.Equal(2, all.Pixels.First(p => p.Prop == arch).GridY);
            // Palettes are compared through their string form.
            Assert.Equal(palette.Palette2String(), SharedObjects.palettes.Single().Palette2String());
        }

        [Fact]
        public void UnreadableSettingsFileThrowsAndResetBacksItUp()
        {
            SharedObjects.SharedXmlFileName = Path.Combine(ShowFixture.NewFolder(), "SelroVoData.xml");
            // This is unterminated XML. Load must throw on it rather than return false as it does
            // for an absent file.
            File.WriteAllText(SharedObjects.SharedXmlFileName, "<SelroVoData><previews>");

            Assert.ThrowsAny<Exception>(() => SharedObjects.Load());
            // Reset hands back the backup's path. The backup keeps the unreadable text unchanged,
            // and the settings file itself is gone.
            string backup = SharedObjects.Reset();
            Assert.Equal("<SelroVoData><previews>", File.ReadAllText(backup));
            Assert.False(File.Exists(SharedObjects.SharedXmlFileName));
        }

        [Fact]
        public void RecentFilesKeepOrderWithoutDuplicatesAndShortenLongPaths()
        {
            MRUFileCollection mru = new MRUFileCollection();
            for (int i = 0; i < 10; i++) mru.AddFile("/shows/s" + i + ".lms");
            // The ten paths fill the list, which keeps at most eight, newest first: s9 down to s2.
            // This path matches s5 regardless of case, so s5 leaves and /SHOWS/S5.lms goes first,
            // giving S5, s9, s8, s7, s6, s4, s3, s2. Without that match, s5 would stay and s4
            // would sit one place later.
            mru.AddFile("/SHOWS/S5.lms");

            Assert.Equal(8, mru.Count);
            Assert.Equal(new[] { "/SHOWS/S5.lms", "/shows/s9.lms", "/shows/s8.lms", "/shows/s7.lms", "/shows/s6.lms", "/shows/s4.lms" },
                Enumerable.Range(0, 6).Select(mru.GetEntry));
            Assert.Equal("/a/b/c.lms", mru.ShortenPathname("/a/b/c.lms", 20));
            // A path longer than the limit keeps its head and tail around "...": 8 + 3 + 7
            // characters make exactly the 18 asked for.
            Assert.Equal("/home/us...how.lms", mru.ShortenPathname("/home/user/shows/2024/december/show.lms", 18));
        }

        [Fact]
        public void EffectStringRoundTripsThroughTheMixAndRendersOnAProp()
        {
            PropClass prop = new PropClass { Columns = 5, Rows = 3 };
            rgbEffectsMixClass mix = new rgbEffectsMixClass(prop);
            mix.SetEffect(0, "Bars");
            mix.SetEffect(1, "ColorWash").String2Parms("left_to_right,full");
            // Slot 1's palette uses the same ARGB value in both entries; its blue component is the
            // one checked below.
            mix.SetPalette(1, "FF0000FF,FF0000FF,1;0");
            mix.Channel = MixChannel.combined;
            mix.BrightnessMode = MixBrightnessMode.manual;
            mix.BrightnessLevel = 50;
            // Both slots, their palettes, the channel and the brightness go into one string, which
            // must contain no tab, newline, ^ or ~.
            string effect = mix.Parms2String();
            Assert.DoesNotContain(effect, c => "\t\n^~".IndexOf(c) >= 0);

            rgbEffectsMixClass copy = new rgbEffectsMixClass(prop);
            // A fresh mix that parses the string must write it back unchanged. ShortName joins the
            // slots' effect names with +.
            copy.String2Parms(effect, 0, 40);
            Assert.Equal(effect, copy.Parms2String());
            Assert.Equal("Bars+ColorWash", copy.ShortName());
            copy.DoTick(-1);
            rgbArrayClass frame = copy.GetFrame(MixChannel.right);
            Assert.Equal(new[] { 5, 3 }, new[] { frame.width, frame.height });
            // Manual brightness 50 scales the palette's blue 255 to 255 × 50 / 100 = 127 after
            // truncation. The 5×3 frame follows the prop's Columns and Rows.
            Assert.Equal(127, frame.GetColor(0, 0).B);

            // An empty string clears the mix: IsNone turns true and it serializes back to empty.
            copy.String2Parms("", 0, 40);
            Assert.True(copy.IsNone());
            Assert.Equal("", copy.Parms2String());
        }

        [Fact]
        public void XlightsFieldRowGivesAMixThatIsNotNone()
        {
            // The row holds the effect names "Color Wash" and "None", the field "Effect 1",
            // ColorWash's HFade check box, one palette colour with its check box, and then twenty
            // unused slider settings.
            string[] fields = new[] { "Color Wash", "None", "Effect 1", "ID_CHECKBOX_ColorWash_HFade=1", "ID_BUTTON_Palette1_1=#00FF00", "ID_CHECKBOX_Palette1_1=1" }
                .Concat(Enumerable.Range(0, 20).Select(i => "ID_SLIDER_Unused" + i + "=0")).ToArray();
            // No prop is needed just to parse the fields.
            rgbEffectsMixClass mix = new rgbEffectsMixClass(null);
            mix.LoadXlights3Parms(fields);

            Assert.False(mix.IsNone());
            // The prefix shows "Color Wash" becoming ColorWash and the HFade check becoming
            // center_on,full. It also shows #00FF00 becoming FF00FF00 in the same palette form
            // that SetPalette takes.
            Assert.StartsWith("ColorWash|center_on,full|FF00FF00,FF00FF00,1;0|None|", mix.Parms2String());
        }
    }
}
