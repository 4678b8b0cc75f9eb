using System;
using System.Drawing;
using System.Windows.Forms;
using NAudio.Wave;

namespace ZenriVel.PixelEditor.Controls
{
    /// <summary>
    /// The timeline of a musical sequence: the ruler with the media file's waveform under it, in
    /// whatever height the tab gives the control below TimelineHeight.
    /// </summary>
    public class PE_Timeline_Audio_Control : PE_Timeline_Animation_Control
    {
        /// <summary>
        /// The loudest sample (0..1, every channel) of each centisecond of the media file.
        /// </summary>
        private float[] m_Peaks = new float[0];

        /// <summary>
        /// Runs on the tab's worker thread, so it only fills m_Peaks; a file that is not a WAV
        /// file throws, and the tab then shows that it could not load it.
        /// </summary>
        public override void LoadMediaFile(string filename)
        {
            using (WaveFileReader reader = new WaveFileReader(filename))
            {
                WaveFormat format = reader.WaveFormat;
                ISampleProvider samples = reader.ToSampleProvider();
                float[] peaks = new float[(int)(reader.TotalTime.TotalMilliseconds / 10) + 1];
                float[] buffer = new float[format.SampleRate * format.Channels];
                long sample = 0;
                int read;
                while ((read = samples.Read(buffer, 0, buffer.Length)) > 0)
                {
                    for (int i = 0; i < read; i++, sample++)
                    {
                        // The channels' samples interleave; each lands in the centisecond it plays in.
                        int cs = (int)(sample / format.Channels * 100 / format.SampleRate);
                        peaks[cs] = Math.Max(peaks[cs], Math.Abs(buffer[i]));
                    }
                }
                m_Peaks = peaks;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            float half = (Height - TimelineHeight) / 2f;
            float middle = TimelineHeight + half;
            using (Pen pen = new Pen(WaveColor, WaveWidth))
            {
                // Each pixel column shows the loudest centisecond it covers.
                for (int x = 0; x < Width && Pixel2Centisecond(x) < m_Peaks.Length; x++)
                {
                    float peak = 0;
                    int end = Math.Min(m_Peaks.Length, Math.Max(Pixel2Centisecond(x) + 1, Pixel2Centisecond(x + 1)));
                    for (int cs = Pixel2Centisecond(x); cs < end; cs++)
                        peak = Math.Max(peak, m_Peaks[cs]);
                    e.Graphics.DrawLine(pen, x, middle - peak * half, x, middle + peak * half);
                }
            }
        }
    }
}
