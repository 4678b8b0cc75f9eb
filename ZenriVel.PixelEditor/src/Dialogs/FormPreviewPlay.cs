/*
 * Hosts an OpenGL view of the playing sequence, a background brightness slider, and a Windows
 * Media Player instance for the music. The owner must set MainWindow before the form paints or the
 * slider moves, because both call into it. The timer thread asks for redraws through glInvalidate,
 * which passes the request to the UI thread. Painting clears the buffer and leaves the drawing
 * itself to MainWindow.PreviewPlay_Paint. A close by the user only hides the window; only the
 * Close() declared here really closes it.
 */
using System;
using System.Windows.Forms;
using OpenTK.Graphics.OpenGL;
using ZenriVel.DotNetShared;
using ZenriVel.PixelEditor.Core;

namespace ZenriVel.PixelEditor
{
   /// <summary>
   /// The separate preview window: the sequence playing on its preview, with the background's
   /// brightness, and the media player that plays the sequence's music. Closing it only hides it;
   /// Form1's Close() on exit really closes it.
   /// </summary>
   public class FormPreviewPlay : FormBase
   {
      /// <summary>
      /// The form keeps one player for its whole life, and the owner reads its state and position
      /// through PlayerState and PlayerTime.
      /// </summary>
      private readonly WMPLib.WindowsMediaPlayer player = new WMPLib.WindowsMediaPlayer();
      /// <summary>
      /// This is set by the GL control's Load event, and painting is skipped until then.
      /// </summary>
      private bool glLoaded = false;
      /// <summary>
      /// Only Close() sets this, so FormClosing lets that one close through.
      /// </summary>
      private bool closing = false;

      public FormPreviewPlay()
      {
         InitializeComponent();
      }

      internal Form1 MainWindow { get; set; }

      /// <summary>0.1 to 1.0; the sequence keeps it (Form1.UpdateBrightness) when the user moves the slider.</summary>
      public float BackgroundBrightness
      {
         get { return trackBarBrightness.Value / 10f; }
         // The value is rounded and clamped into the slider's 1 to 10 range. For example, 0.46
         // becomes 5 (0.5), 0 becomes 1, and 3 becomes 10.
         set { trackBarBrightness.Value = Math.Max(1, Math.Min(10, (int)Math.Round(value * 10))); }
      }

      public WMPLib.WMPPlayState PlayerState
      {
         get { return player.playState; }
      }

      /// <summary>Seconds from the start of the music.</summary>
      public double PlayerTime
      {
         get { return player.currentPosition; }
      }

      /// <summary>Called from the timer's thread.</summary>
      public void glInvalidate()
      {
         if (IsHandleCreated)
         {
            // BeginInvoke queues the invalidate on the UI thread without waiting. The handle check
            // is needed because BeginInvoke throws when the control has no handle.
            BeginInvoke(new Action(glControl1.Invalidate));
         }
      }

      public void StartPlayback(string filename, double seconds)
      {
         player.URL = filename;
         // The offset is in seconds into the file just assigned.
         player.currentPosition = seconds;
         player.play();
      }

      public void PausePlayback()
      {
         player.pause();
      }

      public void UnpausePlayback()
      {
         player.play();
      }

      public void StopPlayback()
      {
         player.stop();
      }

      /// <summary>
      /// This hides Form.Close rather than overriding it. Only a call through a FormPreviewPlay
      /// reference sets the flag; a call through a Form reference only hides the window.
      /// </summary>
      public new void Close()
      {
         closing = true;
         base.Close();
      }

      private void FormPreviewPlay_FormClosing(object sender, FormClosingEventArgs e)
      {
         if (!closing)
         {
            // The window is hidden rather than destroyed, so the player and GL context stay alive
            // for the next show.
            e.Cancel = true;
            Hide();
         }
      }

      /// <summary>Mono may expose the window before GL can draw in it, so it is drawn again once shown.</summary>
      private void FormPreviewPlay_VisibleChanged(object sender, EventArgs e)
      {
         glControl1.Invalidate();
      }

      private void trackBarBrightness_Scroll(object sender, EventArgs e)
      {
         // On each scroll the main window receives the slider's value, from 0.1 to 1.0.
         MainWindow.UpdateBrightness(BackgroundBrightness);
      }

      private void glControl1_Load(object sender, EventArgs e)
      {
         glLoaded = true;
         // The context is made current before any GL call, so the calls reach this control.
         glControl1.MakeCurrent();
         GL.ClearColor(System.Drawing.Color.Black);
         OpenGLUtils.SetupViewport(glControl1);
      }

      private void glControl1_Resize(object sender, EventArgs e)
      {
         // The viewport follows the control's new size, and then a redraw is requested.
         OpenGLUtils.SetupViewport(glControl1);
         glControl1.Invalidate();
      }

      private void glControl1_Paint(object sender, PaintEventArgs e)
      {
         if (!glLoaded)
            return;
         glControl1.MakeCurrent();
         // Every frame starts from a cleared buffer and an identity modelview matrix, so
         // MainWindow draws from a known state.
         GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
         GL.MatrixMode(MatrixMode.Modelview);
         GL.LoadIdentity();
         MainWindow.PreviewPlay_Paint(glControl1);
         // The frame is drawn to the back buffer and appears only once the buffers are swapped.
         glControl1.SwapBuffers();
      }

      #region Designer
      private void InitializeComponent()
      {
         this.glControl1 = new OpenTK.GLControl();
         this.panelBrightness = new System.Windows.Forms.Panel();
         this.labelBrightness = new System.Windows.Forms.Label();
         this.trackBarBrightness = new System.Windows.Forms.TrackBar();
         this.panelBrightness.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.trackBarBrightness)).BeginInit();
         this.SuspendLayout();
         // 
         // glControl1
         // 
         this.glControl1.BackColor = System.Drawing.Color.Black;
         this.glControl1.Dock = System.Windows.Forms.DockStyle.Fill;
         this.glControl1.Name = "glControl1";
         this.glControl1.TabStop = false;
         this.glControl1.VSync = false;
         this.glControl1.Load += new System.EventHandler(this.glControl1_Load);
         this.glControl1.Paint += new System.Windows.Forms.PaintEventHandler(this.glControl1_Paint);
         this.glControl1.Resize += new System.EventHandler(this.glControl1_Resize);
         // 
         // panelBrightness
         // 
         this.panelBrightness.Controls.Add(this.trackBarBrightness);
         this.panelBrightness.Controls.Add(this.labelBrightness);
         this.panelBrightness.Dock = System.Windows.Forms.DockStyle.Bottom;
         this.panelBrightness.Name = "panelBrightness";
         this.panelBrightness.Size = new System.Drawing.Size(484, 45);
         // 
         // labelBrightness
         // 
         this.labelBrightness.AutoSize = true;
         this.labelBrightness.Location = new System.Drawing.Point(8, 15);
         this.labelBrightness.Name = "labelBrightness";
         this.labelBrightness.Text = "Background brightness";
         // 
         // trackBarBrightness
         // 
         this.trackBarBrightness.Location = new System.Drawing.Point(145, 5);
         this.trackBarBrightness.Maximum = 10;
         this.trackBarBrightness.Minimum = 1;
         this.trackBarBrightness.Name = "trackBarBrightness";
         this.trackBarBrightness.Size = new System.Drawing.Size(200, 45);
         this.trackBarBrightness.Value = 10;
         this.trackBarBrightness.Scroll += new System.EventHandler(this.trackBarBrightness_Scroll);
         // 
         // FormPreviewPlay
         // 
         this.ClientSize = new System.Drawing.Size(484, 361);
         this.Controls.Add(this.glControl1);
         this.Controls.Add(this.panelBrightness);
         this.Name = "FormPreviewPlay";
         this.SaveLocationID = "FormPreviewPlay";
         this.ShowInTaskbar = false;
         this.Text = "Preview";
         this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormPreviewPlay_FormClosing);
         this.VisibleChanged += new System.EventHandler(this.FormPreviewPlay_VisibleChanged);
         this.panelBrightness.ResumeLayout(false);
         this.panelBrightness.PerformLayout();
         ((System.ComponentModel.ISupportInitialize)(this.trackBarBrightness)).EndInit();
         this.ResumeLayout(false);
      }

      private OpenTK.GLControl glControl1;
      private System.Windows.Forms.Panel panelBrightness;
      private System.Windows.Forms.Label labelBrightness;
      private System.Windows.Forms.TrackBar trackBarBrightness;
      #endregion
   }
}
