using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using OpenTK.Graphics.OpenGL;
using ZenriVel.PixelEditor.Effects;

namespace ZenriVel.PixelEditor.Core
{
    /// <summary>
    /// Drawing of previews and effects with OpenGL, and the lights. Each painter leaves the
    /// projection plain and puts its GL.Ortho on the model view, as the effect selector does, so
    /// the windows can take turns at what they show.
    /// </summary>
    public static class SharedOutput
    {
        private static string m_BackgroundFile;
        private static bool m_BackgroundChanged;
        private static int m_BackgroundTexture;

        public static bool FastPlaybackMarker { get; set; }
        public static bool ShowBackgroundImageOnPlayback { get; set; }

        /// <summary>
        /// Chooses the background image; it becomes a texture at the next PaintPreview, where a GL
        /// context is current. A missing file leaves the background blank.
        /// </summary>
        public static void SetBackground(string filename)
        {
            m_BackgroundFile = filename;
            m_BackgroundChanged = true;
        }

        /// <summary>
        /// Draws the preview at a tick, fitted into the window keeping its aspect: the background
        /// image dimmed by the sequence's PlaybackBrightness, then every prop's pixels; with lights
        /// the same colours go to the control panel.
        /// </summary>
        public static void PaintPreview(SequenceClass seq, int tick, Size size, bool lights)
        {
            GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
            PreviewClass preview = seq.Preview;
            float aspect = (float)preview.AspectRatio;
            // Window pixels of one preview unit of height, and the margins that centre the preview.
            float scale = Math.Min(size.Height, size.Width / aspect);
            float marginX = (size.Width - aspect * scale) / 2;
            float marginY = (size.Height - scale) / 2;
            SetOrtho(-marginX / scale, (size.Width - marginX) / scale, -marginY / scale, (size.Height - marginY) / scale);

            if (m_BackgroundChanged) LoadBackground();
            if (ShowBackgroundImageOnPlayback && m_BackgroundTexture != 0)
            {
                float brightness = seq.PlaybackBrightness;
                GL.Enable(EnableCap.Texture2D);
                GL.BindTexture(TextureTarget.Texture2D, m_BackgroundTexture);
                GL.Color3(brightness, brightness, brightness);
                // Bitmap rows run top down, so the image's first row goes to the top.
                GL.Begin(PrimitiveType.Quads);
                GL.TexCoord2(0, 1); GL.Vertex2(0, 0);
                GL.TexCoord2(1, 1); GL.Vertex2(aspect, 0);
                GL.TexCoord2(1, 0); GL.Vertex2(aspect, 1);
                GL.TexCoord2(0, 0); GL.Vertex2(0, 1);
                GL.End();
                GL.Disable(EnableCap.Texture2D);
            }

            PreviewVBO vbo = preview.vbo;
            var pixelColors = new Dictionary<PropClass, Color[]>();
            var colors = new List<byte>();
            var pointSizes = new float[vbo.Props.Count];
            for (int p = 0; p < vbo.Props.Count; p++)
            {
                PropClass prop = vbo.Props[p];
                Color[] propColors = seq.GetPixelColors(prop, tick);
                pixelColors[prop] = propColors;
                foreach (Color c in propColors)
                {
                    colors.Add(c.R);
                    colors.Add(c.G);
                    colors.Add(c.B);
                }
                pointSizes[p] = PointSize(prop, aspect * scale, scale);
            }
            vbo.Draw(colors.ToArray(), pointSizes);
            if (lights) CommClient.SendFrame(pixelColors);
        }

        /// <summary>
        /// Shows one prop or group filling the window, centred and keeping the preview's aspect,
        /// in preview units. Returns no offset and, as its size, the preview units of one window
        /// pixel across and up.
        /// </summary>
        public static RectangleF SetScaleForEffectPlayback(IPropOrGroup prop, Size size)
        {
            float aspect = (float)SharedObjects.previews.Find(p => p.Props.Contains(prop as PropClass) || p.Groups.Contains(prop as PropGroup)).AspectRatio;
            float width = prop.propBoundaryRight - prop.propBoundaryLeft;
            float height = prop.propBoundaryTop - prop.propBoundaryBottom;
            // Window pixels of one preview unit of height; a prop on a line is fitted by its length.
            float scale = Math.Min(height > 0 ? size.Height / height : float.MaxValue, width > 0 ? size.Width / (width * aspect) : float.MaxValue);
            float unitX = 1 / (scale * aspect);
            float unitY = 1 / scale;
            float centreX = (prop.propBoundaryLeft + prop.propBoundaryRight) / 2;
            float centreY = (prop.propBoundaryBottom + prop.propBoundaryTop) / 2;
            SetOrtho(centreX - size.Width * unitX / 2, centreX + size.Width * unitX / 2, centreY - size.Height * unitY / 2, centreY + size.Height * unitY / 2);
            return new RectangleF(0, 0, unitX, unitY);
        }

        /// <summary>
        /// Draws the item's current frame: each light at its place in preview units moved by the
        /// area's offset, as a point as big as its cell given the area's units of one window pixel
        /// across (Width) and up (Height). With lights the colours go to the control panel.
        /// </summary>
        public static void PaintMix(IPropPlayback item, MixChannel channel, RectangleF area, bool lights)
        {
            rgbArrayClass frame = item.GetFrame(channel);
            var pixelColors = new Dictionary<PropClass, Color[]>();
            foreach (var lightsOfProp in item.PropOrGroup.Pixels.GroupBy(light => light.Prop))
            {
                PropClass prop = lightsOfProp.Key;
                Color[] propColors = new Color[prop.PixelCount];
                GL.PointSize(PointSize(prop, 1 / area.Width, 1 / area.Height));
                GL.Begin(PrimitiveType.Points);
                foreach (PropPixel light in lightsOfProp)
                {
                    Color c = frame.GetColor(light.GridX, light.GridY);
                    propColors[light.Index] = c;
                    PointF place = prop.PixelLocation(light.Index);
                    GL.Color3(c.R, c.G, c.B);
                    GL.Vertex2(place.X + area.X, place.Y + area.Y);
                }
                GL.End();
                pixelColors[prop] = propColors;
            }
            if (lights) CommClient.SendFrame(pixelColors);
        }

        /// <summary>Window pixels a light of the prop covers: the smaller side of its cell, or its length on a line.</summary>
        private static float PointSize(PropClass prop, float pixelsAcross, float pixelsUp)
        {
            float across = (prop.propBoundaryRight - prop.propBoundaryLeft) / prop.Columns * pixelsAcross;
            float up = (prop.propBoundaryTop - prop.propBoundaryBottom) / prop.Rows * pixelsUp;
            return Math.Max(1, (float)Math.Ceiling(Math.Min(across > 0 ? across : up, up > 0 ? up : across)));
        }

        private static void SetOrtho(float left, float right, float bottom, float top)
        {
            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadIdentity();
            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadIdentity();
            GL.Ortho(left, right, bottom, top, -1, 1);
        }

        private static void LoadBackground()
        {
            m_BackgroundChanged = false;
            if (m_BackgroundTexture != 0) GL.DeleteTexture(m_BackgroundTexture);
            m_BackgroundTexture = 0;
            if (string.IsNullOrEmpty(m_BackgroundFile) || !File.Exists(m_BackgroundFile)) return;
            using (Bitmap image = new Bitmap(m_BackgroundFile))
            {
                BitmapData data = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                m_BackgroundTexture = GL.GenTexture();
                GL.BindTexture(TextureTarget.Texture2D, m_BackgroundTexture);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Linear);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)TextureMagFilter.Linear);
                GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, image.Width, image.Height, 0, OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, data.Scan0);
                image.UnlockBits(data);
            }
        }
    }
}
