using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using Xunit;
using ZenriVel.PixelEditor.Core;

namespace ZenriVel.Tests
{
    /// <summary>
    /// Drawing into a GLControl on a shown form and reading the pixels back.
    /// </summary>
    public sealed class OutputTests : IDisposable
    {
        readonly Form form;
        readonly GLControl gl;
        readonly PreviewClass preview = new PreviewClass { Name = "OutputTests", AspectRatio = 2 };
        // Left half of the preview's middle: 8 x 4 RGB pixels, square on screen.
        readonly PropClass prop = new PropClass { Name = "Matrix", Columns = 8, Rows = 4, StringType = PropStringType.RGB, propBoundaryLeft = 0.25f, propBoundaryRight = 0.75f, propBoundaryBottom = 0.25f, propBoundaryTop = 0.75f };

        public OutputTests()
        {
            preview.Props.Add(prop);
            SharedObjects.previews.Add(preview);
            // on the program's UI thread, where the GL context then stays current
            form = UiThread.Run(() => new Form { ClientSize = new Size(200, 200) });
            gl = UiThread.Run(() =>
            {
                GLControl control = new GLControl { Dock = DockStyle.Fill };
                form.Controls.Add(control);
                form.Show();
                Application.DoEvents();
                OpenGLUtils.SetupViewport(control);
                return control;
            });
        }

        public void Dispose()
        {
            SharedObjects.previews.Remove(preview);
            UiThread.Run(() => form.Dispose());
        }

        /// <summary>The colour at a window pixel counted from the top left.</summary>
        Color Pixel(int x, int y)
        {
            byte[] rgba = new byte[4];
            GL.ReadPixels(x, gl.Height - 1 - y, 1, 1, OpenTK.Graphics.OpenGL.PixelFormat.Rgba, PixelType.UnsignedByte, rgba);
            return Color.FromArgb(rgba[0], rgba[1], rgba[2]);
        }

        rgbEffectsMixClass RedMix()
        {
            var mix = new rgbEffectsMixClass(prop);
            mix.SetEffect(0, "ColorWash");
            mix.DoTick(0);
            return mix;
        }

        [Fact]
        public void PaintPreviewDrawsThePropInItsColourAtTheTick()
        {
            UiThread.Run(() =>
            {
                SequenceClass seq = ShowFixture.Load(ShowFixture.WriteShow(true));
                foreach (SeqEventCollectionBase track in seq.TracksNeedingRecalc(false)) track.RecalcIntensities();
                seq.Preview.UpdateVBO(gl.Width, gl.Height);
                seq.Preview.vbo.SendVertexData();
                Assert.True(seq.Preview.vbo.BuffersCreated);
                // The 4:3 preview fills the width, rows 25 to 175; Arch is its lower half, four 50 pixel
                // lights centred on row 137, the right two under Tree's dark ones. Red plays on Arch
                // from 0 to 300 centiseconds (tick 60).
                SharedOutput.PaintPreview(seq, 10, gl.Size, false);
                Assert.Equal(Color.FromArgb(255, 0, 0), Pixel(1, 137));
                Assert.Equal(Color.FromArgb(255, 0, 0), Pixel(99, 113));
                Assert.Equal(Color.FromArgb(0, 0, 0), Pixel(50, 110));
                SharedOutput.PaintPreview(seq, 100, gl.Size, false);
                Assert.Equal(Color.FromArgb(0, 0, 0), Pixel(1, 137));
            });
        }

        [Fact]
        public void PaintMixFillsThePropsRectangle()
        {
            UiThread.Run(() =>
            {
                GL.Clear(ClearBufferMask.ColorBufferBit);
                RectangleF area = SharedOutput.SetScaleForEffectPlayback(prop, gl.Size);
                SharedOutput.PaintMix(RedMix(), MixChannel.right, area, false);
                // The prop is twice as wide as high on screen: the full width, rows 50 to 150.
                foreach (Point p in new[] { new Point(0, 50), new Point(199, 149), new Point(100, 100), new Point(130, 60) })
                    Assert.Equal(Color.FromArgb(255, 0, 0), Pixel(p.X, p.Y));
                Assert.Equal(Color.FromArgb(0, 0, 0), Pixel(100, 45));
                Assert.Equal(Color.FromArgb(0, 0, 0), Pixel(100, 155));
            });
        }
    }
}
