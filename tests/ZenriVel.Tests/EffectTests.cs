using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZenriVel.PixelEditor;
using ZenriVel.PixelEditor.Effects;

namespace ZenriVel.Tests
{
    /// <summary>
    /// The effects driven as the mixer drives them: buffer and palette set, StartEffect,
    /// ResetState(true) once, then per tick AbsoluteTick and Render.
    /// </summary>
    public sealed class EffectTests : IDisposable
    {
        // Green, blue, red: all active, start and end the same.
        const string Palette = "FF00FF00,FF00FF00,1;FF0000FF,FF0000FF,1;FFFF0000,FFFF0000,1;0";

        readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public EffectTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Runs ticks 0..ticks-1 of an effect lasting 10 ticks; the buffer starts white, so a
        /// black pixel is one the effect cleared.
        /// </summary>
        static EffectBaseClass Run(string name, string parms, int ticks, int width = 20, int height = 20)
        {
            EffectBaseClass effect = rgbEffectsClass.CreateEffect(name);
            effect.buffer = new EffectBufferClass(width, height);
            effect.buffer.String2Palette(Palette);
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    effect.buffer.SetColor(x, y, Color.White);
                }
            }
            effect.String2Parms(parms);
            effect.buffer.StartEffect(0, 10);
            effect.ResetState(true);
            for (int tick = 0; tick < ticks; tick++)
            {
                effect.buffer.AbsoluteTick = tick;
                effect.Render();
            }
            return effect;
        }

        static int Rgb(EffectBaseClass effect, int x, int y)
        {
            return effect.buffer.GetColor(x, y).ToArgb() & 0xFFFFFF;
        }

        static int LitCount(EffectBaseClass effect)
        {
            return Enumerable.Range(0, effect.buffer.NumPixels).Count(i => Rgb(effect, i % effect.buffer.width, i / effect.buffer.width) != 0);
        }

        /// <summary>
        /// pixels: "x,y=RRGGBB" for an exact colour ("0" for black) or "x,y=*" for any lit one.
        /// </summary>
        [Theory]
        [InlineData("None", "", 1, 0, "0,0=0 19,19=0")]
        [InlineData("Bars", "down,2,False,False,0,0", 1, 400, "0,0=00FF00 5,4=0000FF 19,8=FF0000 0,9=00FF00")]
        [InlineData("Butterfly", "linear,1,2,normal,0,25,palette", 2, 400, "0,0=00FF00")]
        [InlineData("ColorWash", "left_to_right,full", 1, 400, "0,3=00FF00 10,3=007F00")]
        [InlineData("Countdown", "3,Arial,75,0", 1, 10, "0,0=0")]
        [InlineData("Curtain", "left,close,0,once_fit_to_duration,12", 6, 200, "10,0=00FF00 9,0=0 19,19=*")]
        [InlineData("Fire", "80,0", 3, 20, "0,0=* 1,0=*")]
        [InlineData("Fireworks", "95,50,2,30,normal,all_at_beginning", 1, 1, "0,0=0 19,19=0")]
        [InlineData("Garland", "0,0,repeat_at_speed,12,top_to_bottom", 35, 200, "7,1=0000FF 0,0=0")]
        [InlineData("Meteors", "palette,100,25,down,0,0", 3, 1, "0,0=0 10,18=0")]
        [InlineData("Pinwheel", "3,1,0,color_per_arm,False,12,100,-50,0", 1, 5, "0,10=00FF00")]
        [InlineData("Snowflakes", "20,0,0,0,0", 1, 1, "")]
        [InlineData("Spirals", "1,left_to_right,0,50,0,False,none,0", 1, 240, "0,0=00FF00 7,5=0000FF 14,19=FF0000 5,0=0")]
        public void EffectRendersWithItsParameters(string name, string parms, int ticks, int minLit, string pixels)
        {
            EffectBaseClass effect = Run(name, parms, ticks);

            Assert.Equal(parms, effect.Parms2String());
            foreach (string check in pixels.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] p = check.Split(',', '=');
                int rgb = Rgb(effect, int.Parse(p[0]), int.Parse(p[1]));
                if (p[2] == "*")
                {
                    Assert.NotEqual(0, rgb);
                }
                else
                {
                    Assert.Equal(Convert.ToInt32(p[2], 16).ToString("X6"), rgb.ToString("X6"));
                }
            }
            Assert.InRange(LitCount(effect), minLit, 400);
        }

        /// <summary>
        /// On an axis one pixel long that pixel is the centre, so a center_on fade leaves it lit.
        /// </summary>
        [Theory]
        [InlineData("center_on,full", 1, 3)]
        [InlineData("full,center_on", 3, 1)]
        public void ColorWashCentreFadeLightsAOnePixelAxis(string parms, int width, int height)
        {
            Assert.Equal(0x00FF00, Rgb(Run("ColorWash", parms, 1, width, height), 0, 0));
        }

        /// <summary>
        /// Font size 100 is the grid's height, 20px: the capitals of "Hi&amp;" span more than 12
        /// rows. Edge pixels may be a shade off full white.
        /// </summary>
        [Fact]
        public void TextEffectDrawsTheTextOfTheHtmlInWhite()
        {
            string parms = Uri.EscapeDataString("<b>Hi</b>&amp;") + ",100,none,0,10,0,12";
            EffectBaseClass effect = Run("Text", parms, 1, 40);

            Assert.Equal(parms, effect.Parms2String());
            int[] lit = Enumerable.Range(0, 800).Where(i => Rgb(effect, i % 40, i / 40) != 0).ToArray();
            Assert.True(lit.Length > 50);
            Assert.All(lit, i => Assert.Equal(0xF0F0F0, Rgb(effect, i % 40, i / 40) & 0xF0F0F0));
            Assert.InRange(lit.Select(i => i / 40).Distinct().Count(), 13, 20);
        }

        /// <summary>
        /// A 5x4 picture, top half red and bottom half blue, is drawn unscaled in the middle of
        /// the 20x20 grid; y 0 is the grid's bottom row.
        /// </summary>
        [Fact]
        public void PictureEffectDrawsTheImageCentred()
        {
            string file = Path.Combine(dir, "picture.png");
            using (Bitmap bm = new Bitmap(5, 4))
            {
                using (Graphics g = Graphics.FromImage(bm))
                {
                    g.Clear(Color.Red);
                    g.FillRectangle(Brushes.Blue, 0, 2, 5, 2);
                }
                bm.Save(file);
            }
            string parms = Uri.EscapeDataString(file) + ",False,none,0,10,0,12";
            EffectBaseClass effect = Run("Picture", parms, 1);

            Assert.Equal(parms, effect.Parms2String());
            Assert.Equal(0xFF0000, Rgb(effect, 8, 11));
            Assert.Equal(0x0000FF, Rgb(effect, 12, 8));
            Assert.Equal(0, Rgb(effect, 7, 11));
            Assert.Equal(0, Rgb(effect, 8, 12));
            effect.Dispose();
        }

        /// <summary>
        /// A GIF of two frames (red, blue; a tick each) chosen after a numbered file ("-1")
        /// animates, instead of being loaded again each tick.
        /// </summary>
        [Fact]
        public void PictureEffectAnimatesAGifChosenAfterAFileSequence()
        {
            string first = Path.Combine(dir, "frame-1.png"), gif = Path.Combine(dir, "anim.gif");
            using (Bitmap bm = new Bitmap(1, 1)) bm.Save(first);
            Func<byte, byte[]> frame = lzw => new byte[] { 0x21, 0xF9, 4, 0, 5, 0, 0, 0, 0x2C, 0, 0, 0, 0, 1, 0, 1, 0, 0, 2, 2, lzw, 1, 0 };
            byte[] head = Fourcc("GIF89a").Concat(new byte[] { 1, 0, 1, 0, 0x80, 0, 0, 255, 0, 0, 0, 0, 255, 0x21, 0xFF, 11 }).Concat(Fourcc("NETSCAPE2.0")).ToArray();
            File.WriteAllBytes(gif, head.Concat(new byte[] { 3, 1, 0, 0, 0 }).Concat(frame(0x44)).Concat(frame(0x4C)).Concat(new byte[] { 0x3B }).ToArray());
            EffectBaseClass effect = Run("Picture", Uri.EscapeDataString(first) + ",False", 1, 1, 1);
            effect.Filename = gif;
            int[] shown = Enumerable.Range(1, 4).Select(tick => { effect.buffer.AbsoluteTick = tick; effect.Render(); return Rgb(effect, 0, 0); }).ToArray();

            Assert.Contains(0xFF0000, shown);
            Assert.Contains(0x0000FF, shown);
            effect.Dispose();
        }

        /// <summary>
        /// Frame 0 of the movie is red over blue, frame 1 green; each tick shows its own frame
        /// at the grid's top-left, and past the last frame the grid is black.
        /// </summary>
        [Fact]
        public void MovieEffectPlaysTheFramesOfAnUncompressedAvi()
        {
            string file = Path.Combine(dir, "movie.avi");
            WriteAvi(file, 5, 4, (frame, x, y) => frame == 1 ? Color.Lime : y < 2 ? Color.Red : Color.Blue);
            string parms = Uri.EscapeDataString(file) + ",False,False";
            EffectBaseClass effect = Run("Movie", parms, 1);

            Assert.Equal(parms, effect.Parms2String());
            Assert.Equal(0xFF0000, Rgb(effect, 0, 19));
            Assert.Equal(0xFF0000, Rgb(effect, 4, 18));
            Assert.Equal(0x0000FF, Rgb(effect, 4, 16));
            Assert.Equal(0, Rgb(effect, 5, 19));
            Assert.Equal(0, Rgb(effect, 0, 15));
            effect.buffer.AbsoluteTick = 1;
            effect.Render();
            Assert.Equal(0x00FF00, Rgb(effect, 2, 17));
            effect.buffer.AbsoluteTick = 2;
            effect.Render();
            Assert.Equal(0, Rgb(effect, 2, 17));
            effect.Dispose();
        }

        /// <summary>
        /// Scaled to the grid, each frame's stretched copy is freed at once: a thousand frames
        /// on a 100x100 grid leave the memory in use much as it was.
        /// </summary>
        [Fact]
        public void MovieEffectScaledFramesDoNotPileUpInMemory()
        {
            string file = Path.Combine(dir, "movie.avi");
            WriteAvi(file, 5, 4, (frame, x, y) => Color.Red);
            EffectBaseClass effect = Run("Movie", Uri.EscapeDataString(file) + ",True,False", 1, 100, 100);
            long before = Process.GetCurrentProcess().WorkingSet64;
            for (int i = 0; i < 1000; i++)
            {
                effect.Render();
            }

            Assert.NotEqual(0, Rgb(effect, 50, 50));
            Assert.InRange(Process.GetCurrentProcess().WorkingSet64 - before, long.MinValue, 20 << 20);
            effect.Dispose();
        }

        /// <summary>
        /// Two 24-bit frames, rows stored bottom-up and padded to 4 bytes; no idx1.
        /// </summary>
        static void WriteAvi(string file, int width, int height, Func<int, int, int, Color> pixel)
        {
            int stride = (width * 3 + 3) & ~3;
            byte[][] frames = new byte[2][];
            for (int f = 0; f < frames.Length; f++)
            {
                frames[f] = new byte[stride * height];
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        Color c = pixel(f, x, height - 1 - y);
                        int i = y * stride + x * 3;
                        frames[f][i] = c.B;
                        frames[f][i + 1] = c.G;
                        frames[f][i + 2] = c.R;
                    }
                }
            }
            byte[] hdrl = List("hdrl",
                Chunk("avih", Ints(50000, 0, 0, 0, 2, 0, 1, 0, width, height, 0, 0, 0, 0)),
                List("strl",
                    Chunk("strh", Fourcc("vids").Concat(Fourcc("DIB ")).Concat(Ints(0, 0, 0, 1, 20, 0, 2, 0, -1, 0, 0, width | height << 16)).ToArray()),
                    Chunk("strf", Ints(40, width, height, 1 | 24 << 16, 0, stride * height, 0, 0, 0, 0))));
            byte[] movi = List("movi", frames.Select(f => Chunk("00db", f)).ToArray());
            byte[] riff = List("AVI ", hdrl, movi);
            Array.Copy(Fourcc("RIFF"), riff, 4);
            File.WriteAllBytes(file, riff);
        }

        static byte[] Fourcc(string id)
        {
            return System.Text.Encoding.ASCII.GetBytes(id);
        }

        static byte[] Ints(params int[] values)
        {
            return values.SelectMany(BitConverter.GetBytes).ToArray();
        }

        static byte[] Chunk(string id, byte[] data)
        {
            return Fourcc(id).Concat(Ints(data.Length)).Concat(data).Concat(new byte[data.Length & 1]).ToArray();
        }

        static byte[] List(string type, params byte[][] chunks)
        {
            return Chunk("LIST", Fourcc(type).Concat(chunks.SelectMany(c => c)).ToArray());
        }

        /// <summary>
        /// Only active entries count and are indexed; an index with no active entry gives white;
        /// with start/end colours on, an entry blends from its start to its end colour over the
        /// effect's time.
        /// </summary>
        [Fact]
        public void PaletteUsesActiveEntriesAndBlendsStartToEnd()
        {
            EffectBufferClass buffer = new EffectBufferClass(1, 1);
            Assert.Equal(1, buffer.ColorCount);
            Assert.Equal(Color.White.ToArgb(), buffer.GetColor(0).ToArgb());
            buffer.AddPaletteEntry(Color.Red, Color.Blue, true);
            buffer.AddPaletteEntry(Color.Lime, Color.Lime, false);
            buffer.AddPaletteEntry(Color.Black, Color.White, true);
            buffer.StartEffect(0, 4);
            buffer.AbsoluteTick = 1;

            Assert.Equal(2, buffer.ColorCount);
            Assert.Equal(Color.Black.ToArgb(), buffer.GetColor(1).ToArgb());
            Assert.Equal(Color.White.ToArgb(), buffer.GetColor(2).ToArgb());
            buffer.StartEndColors = true;
            Assert.Equal(Color.FromArgb(64, 64, 64).ToArgb(), buffer.GetColor(1).ToArgb());
            buffer.AbsoluteTick = 4;
            Assert.Equal(Color.Blue.ToArgb(), buffer.GetColor(0).ToArgb());
        }

        [Fact]
        public void PaletteStringKeepsEntriesActiveFlagsAndStartEndFlag()
        {
            const string text = "FFFF0000,FF0000FF,1;FF00FF00,FF00FF00,0;1";
            PaletteClass palette = new PaletteClass();
            palette.String2Palette(text);
            Color start, end;
            bool active;

            Assert.True(palette.StartEndColors);
            Assert.Equal(1, palette.ActiveColorCount);
            Assert.True(palette.GetEntry(1, out start, out end, out active));
            Assert.Equal(Color.Lime.ToArgb(), start.ToArgb());
            Assert.False(active);
            Assert.Equal(text, palette.Palette2String());
        }

        /// <summary>
        /// The start thumb dragged fully right on a 150 px slider of 0..100 reaches 100.
        /// </summary>
        [Fact]
        public void SliderThumbDraggedFullyRightReachesMaximum()
        {
            Assert.Equal(100, UiThread.Run(() => { using (Slider slider = new Slider()) return slider.Drag(300); }));
        }

        sealed class Slider : StartStopSlider
        {
            public int Drag(int x)
            {
                Size = new Size(150, 21);
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                OnMouseMove(new MouseEventArgs(MouseButtons.Left, 1, x, 0, 0));
                int start, end;
                GetValues(out start, out end);
                return start;
            }
        }

        [Fact]
        public void LoadEffectPluginsReportsFilesThatAreNotAssemblies()
        {
            Assert.Equal(string.Empty, rgbEffectsClass.LoadEffectPlugins(dir));
            File.WriteAllText(Path.Combine(dir, "NotAnAssembly.dll"), "not an assembly");

            Assert.Contains("NotAnAssembly.dll", rgbEffectsClass.LoadEffectPlugins(dir));
            Assert.Null(rgbEffectsClass.CreateEffect("NoSuchEffect"));
        }
    }
}
