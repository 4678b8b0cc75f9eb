/*
 * Runs a dialog that edits a two-slot effect mix and plays it live on an OpenGL view. A timer
 * thread shares the mix by calling DoTick, so DoTick, the paint handler and most UI changes lock
 * it; DoTick then posts a repaint to the UI thread. Control handlers write the user's changes into
 * the mix, while ShowMix and ShowPalette copy the mix back into the controls with the loading flag
 * set, so those handlers ignore the echo. The chosen preview and prop names and the effect string
 * are saved and restored through WriteXml and ReadXml.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using OpenTK.Graphics.OpenGL;
using ZenriVel.DotNetShared;
using ZenriVel.PixelEditor.Core;
using ZenriVel.PixelEditor.Effects;

namespace ZenriVel.PixelEditor
{
   /// <summary>
   /// The effect generator: up to two effects of the library mixed on a prop or group of a
   /// preview, each with its parameters and palette, shown running while the dialog is open (Form1
   /// hands it the timer's ticks). The effect, preview and prop chosen last are kept in the
   /// settings file.
   /// </summary>
   public class FormEffectGenerator : FormBase, ISharedCollection
   {
      /// <summary>
      /// Five seconds at the timer's 50 ms: how long the shown effect runs before it starts again
      /// when no event gave its length.
      /// </summary>
      private const long DefaultDurationTicks = 100;

      /// <summary>
      /// Holds the effects, palettes, prop and output settings that the controls edit and the view
      /// draws; the timer thread reaches it through DoTick, hence the locks around it.
      /// </summary>
      private readonly rgbEffectsMixClass mix = new rgbEffectsMixClass();
      /// <summary>
      /// Frames since the mix last started; LoadEffect and the wrap in DoTick reset it.
      /// </summary>
      private long ticks = 0;
      /// <summary>
      /// The names chosen last, kept even when the current lists lack them, so the settings file
      /// keeps them and a later list can select them again.
      /// </summary>
      private string previewName = string.Empty;
      private string propName = string.Empty;
      /// <summary>
      /// True while code fills controls from the mix, so their change handlers neither write the
      /// same values back nor restart the mix.
      /// </summary>
      private bool loading = false;
      /// <summary>
      /// Set by the GL control's Load event; painting skips every GL call until then.
      /// </summary>
      private bool glLoaded = false;

      public FormEffectGenerator()
      {
         InitializeComponent();
         // Both lists hold enum names, which the change handlers turn back into values with
         // Enum.Parse.
         comboBoxChannel.Items.AddRange(Enum.GetNames(typeof(MixChannel)));
         comboBoxBrightness.Items.AddRange(Enum.GetNames(typeof(MixBrightnessMode)));
         for (int slot = 0; slot < 2; slot++)
         {
            // The empty first item stands for a slot with no effect; ShowMix selects it when the
            // slot's effect is null.
            comboBoxEffect[slot].Items.Add(string.Empty);
            comboBoxEffect[slot].Items.AddRange(rgbEffectsClass.EffectNames.ToArray());
         }
         // An empty string makes LoadEffect reload the mix from its own parameters, which fills
         // every control with the mix's starting state.
         LoadEffect(string.Empty, DefaultDurationTicks);
      }

      public string InfoText
      {
         get { return labelInfo.Text; }
         set { labelInfo.Text = value; }
      }

      public bool ShowCancel
      {
         get { return buttonCancel.Visible; }
         set { buttonCancel.Visible = value; }
      }

      /// <summary>
      /// The prop or group chosen; a name the preview does not have leaves the choice as it was.
      /// </summary>
      public string PropName
      {
         get { return comboBoxProp.Text; }
         set
         {
            if (comboBoxProp.Items.Contains(value))
               comboBoxProp.SelectedItem = value;
         }
      }

      public IPropOrGroup PropOrGroup
      {
         get
         {
            // Looked up by the names shown each time, so it is null when no preview has the chosen
            // name.
            PreviewClass preview = SharedObjects.previews.Find(comboBoxPreview.Text);
            return preview == null ? null : preview.Find(comboBoxProp.Text);
         }
      }

      /// <summary>The preview chosen last stays chosen when it is offered again.</summary>
      public void LoadPreviews(string[] previewNames)
      {
         // Copied first, because clearing and selecting fire comboBoxPreview_SelectedIndexChanged,
         // which overwrites previewName.
         string name = previewName;
         comboBoxPreview.Items.Clear();
         comboBoxPreview.Items.AddRange(previewNames);
         if (comboBoxPreview.Items.Contains(name))
            comboBoxPreview.SelectedItem = name;
         else if (comboBoxPreview.Items.Count > 0)
            comboBoxPreview.SelectedIndex = 0;
      }

      /// <summary>An empty string keeps the effect shown last; the mix runs for the duration given.</summary>
      public void LoadEffect(string effectString, long durationTicks)
      {
         // The count restarts with the new effect, so the effect runs its full duration before
         // DoTick restarts it.
         ticks = 0;
         lock (mix)
         {
            // A duration of zero or less falls back to DefaultDurationTicks; ShowMix then carries
            // the parsed state into the controls.
            mix.String2Parms(string.IsNullOrEmpty(effectString) ? mix.Parms2String() : effectString, 0,
               durationTicks > 0 ? durationTicks : DefaultDurationTicks);
         }
         ShowMix();
      }

      public string GetEffectString()
      {
         lock (mix)
         {
            return mix.Parms2String();
         }
      }

      /// <summary>
      /// Called from the timer's thread: moves the mix on a frame, and starts it again once it
      /// has run its duration.
      /// </summary>
      public void DoTick(int tick)
      {
         lock (mix)
         {
            if (mix.PropOrGroup == null)
               return;
            // With expectedTicks 100, the mix restarts on every 100th call, before that call's
            // frame is drawn.
            if (++ticks >= mix.expectedTicks)
            {
               ticks = 0;
               mix.Restart();
            }
            mix.DoTick(tick);
         }
         // The repaint has to run on the UI thread, so it is posted with BeginInvoke once the lock
         // is released; BeginInvoke needs a window handle, so none is posted before the handle
         // exists or after it is gone.
         if (IsHandleCreated)
            BeginInvoke(new Action(glControl1.Invalidate));
      }

      #region Settings file
      public string CollectionName
      {
         get { return "EffectGenerator"; }
      }

      public void WriteXml(XmlWriter writer)
      {
         writer.WriteStartElement(CollectionName);
         writer.WriteAttributeString("effect", GetEffectString());
         writer.WriteAttributeString("preview", previewName);
         writer.WriteAttributeString("prop", propName);
         writer.WriteEndElement();
      }

      public void ReadXml(XElement element)
      {
         // Missing attributes read as empty names; a missing effect gives null, so LoadEffect
         // keeps the mix's current effect.
         previewName = (string)element.Attribute("preview") ?? string.Empty;
         propName = (string)element.Attribute("prop") ?? string.Empty;
         LoadEffect((string)element.Attribute("effect"), DefaultDurationTicks);
      }
      #endregion

      /// <summary>
      /// Puts the mix's effects, parameters, palettes and mode into the controls.
      /// </summary>
      private void ShowMix()
      {
         // Set so the SelectedItem and Value assignments below do not feed back into the mix
         // through their handlers.
         loading = true;
         for (int slot = 0; slot < 2; slot++)
         {
            EffectBaseClass effect = mix.GetEffect(slot);
            comboBoxEffect[slot].SelectedItem = effect == null ? string.Empty : rgbEffectsMixClass.EffectName(effect);
            ShowPalette(slot, mix.GetPalette(slot));
            ShowParms(slot);
         }
         comboBoxChannel.SelectedItem = mix.Channel.ToString();
         comboBoxBrightness.SelectedItem = mix.BrightnessMode.ToString();
         // NumericUpDown throws ArgumentOutOfRangeException for a value outside its Minimum and
         // Maximum, which the designer leaves at 0 and 100.
         numericUpDownLevel.Value = mix.BrightnessLevel;
         loading = false;
         glControl1.Invalidate();
      }

      private void ShowParms(int slot)
      {
         // Copied to an array first, because disposing a control removes it from the collection
         // being walked.
         foreach (Control c in panelParms[slot].Controls.Cast<Control>().ToArray())
         {
            c.Dispose();
         }
         EffectBaseClass effect = mix.GetEffect(slot);
         if (effect != null)
         {
            // The effect builds its own editors in the panel; the next line takes the first
            // control added as their layout table.
            effect.AddEffectControls(panelParms[slot]);
            // Mono lays out the table of a form already shown only when asked to.
            panelParms[slot].Controls[0].PerformLayout();
            effect.OnPropertiesUpdated(EventArgs.Empty);
         }
      }

      #region Palettes
      /// <summary>Each entry is a row: its start and end colours, checked when active.</summary>
      private void ShowPalette(int slot, string paletteString)
      {
         PaletteClass palette = new PaletteClass();
         palette.String2Palette(paletteString ?? string.Empty);
         // The old flag is put back afterwards because ShowMix calls this with loading already
         // set; without the flag, each checked row added would raise ItemChecked and write a
         // part-built palette into the mix.
         bool wasLoading = loading;
         loading = true;
         listViewPalette[slot].Items.Clear();
         Color start, end;
         bool active;
         // GetEntry returns false past the last entry, which ends the loop; a null palette string
         // is read as empty.
         for (int i = 0; palette.GetEntry(i, out start, out end, out active); i++)
         {
            AddColorRow(slot, start, end, active);
         }
         checkBoxStartEnd[slot].Checked = palette.StartEndColors;
         loading = wasLoading;
      }

      private ListViewItem AddColorRow(int slot, Color start, Color end, bool active)
      {
         ListViewItem item = new ListViewItem(string.Empty);
         // Turned off so the sub-item's own back colour, the end colour, shows instead of the
         // row's start colour.
         item.UseItemStyleForSubItems = false;
         item.BackColor = start;
         item.SubItems.Add(string.Empty, Color.Black, end, listViewPalette[slot].Font);
         item.Checked = active;
         return listViewPalette[slot].Items.Add(item);
      }

      /// <summary>The rows become the slot's palette in the mix.</summary>
      private void UsePalette(int slot)
      {
         // Ignored while controls are being filled, since the mix already holds what they show.
         if (loading)
            return;
         PaletteClass palette = new PaletteClass();
         palette.StartEndColors = checkBoxStartEnd[slot].Checked;
         foreach (ListViewItem item in listViewPalette[slot].Items)
         {
            // The row's back colour is the start colour and sub-item 1 the end colour, as
            // AddColorRow laid them out.
            palette.AddEntry(item.BackColor, item.SubItems[1].BackColor, item.Checked);
         }
         lock (mix)
         {
            mix.SetPalette(slot, palette.Palette2String());
         }
      }

      /// <summary>The saved palettes are listed afresh each time the list drops down.</summary>
      private void comboBoxPalettes_DropDown(object sender, EventArgs e)
      {
         ComboBox combo = (ComboBox)sender;
         combo.Items.Clear();
         // Filled on drop-down so that palettes saved since the last drop, from either slot, show
         // up.
         combo.Items.AddRange(SharedObjects.palettes.Select(p => p.ID).ToArray());
      }

      private static int Slot(object sender)
      {
         // InitializeComponent gives every control on a slot's page that slot's index as its Tag;
         // a control without an int Tag would throw here.
         return (int)((Control)sender).Tag;
      }

      private bool PickColor(ref Color color)
      {
         colorDialog1.Color = color;
         if (colorDialog1.ShowDialog(this) != DialogResult.OK)
            return false;
         color = colorDialog1.Color;
         return true;
      }

      private void buttonAddColor_Click(object sender, EventArgs e)
      {
         int slot = Slot(sender);
         Color color = Color.White;
         if (PickColor(ref color))
         {
            AddColorRow(slot, color, color, true);
            UsePalette(slot);
         }
      }

      /// <summary>The start or the end colour, by the button, of each selected row.</summary>
      private void buttonColor_Click(object sender, EventArgs e)
      {
         int slot = Slot(sender);
         // Both colour buttons share this handler; the end button edits sub-item 1, the start
         // button sub-item 0, the row itself.
         bool end = sender == buttonEndColor[slot];
         foreach (ListViewItem item in listViewPalette[slot].SelectedItems)
         {
            ListViewItem.ListViewSubItem cell = item.SubItems[end ? 1 : 0];
            Color color = cell.BackColor;
            // Cancelling the dialog returns at that row, leaving later selected rows untouched and
            // UsePalette uncalled.
            if (!PickColor(ref color))
               return;
            cell.BackColor = color;
         }
         UsePalette(slot);
      }

      private void buttonRemoveColor_Click(object sender, EventArgs e)
      {
         int slot = Slot(sender);
         foreach (ListViewItem item in listViewPalette[slot].SelectedItems)
         {
            item.Remove();
         }
         UsePalette(slot);
      }

      private void paletteChanged(object sender, EventArgs e)
      {
         UsePalette(Slot(sender));
      }

      private void buttonLoadPalette_Click(object sender, EventArgs e)
      {
         int slot = Slot(sender);
         PaletteClass palette = SharedObjects.palettes.Find(p => p.ID == comboBoxPalettes[slot].Text);
         if (palette != null)
         {
            // ShowPalette runs with loading set and so does not reach the mix; UsePalette then
            // copies the rows in.
            ShowPalette(slot, palette.Palette2String());
            UsePalette(slot);
         }
      }

      /// <summary>Saved under the name typed in the box; a palette of that name is replaced.</summary>
      private void buttonSavePalette_Click(object sender, EventArgs e)
      {
         int slot = Slot(sender);
         string name = comboBoxPalettes[slot].Text.Trim();
         if (name.Length == 0)
         {
            MessageBox.Show(this, "Type a name for the palette in the box first.", "Effect Generator");
            return;
         }
         PaletteClass palette = SharedObjects.palettes.Find(p => p.ID == name);
         if (palette == null)
         {
            palette = new PaletteClass(name);
            SharedObjects.palettes.Add(palette);
         }
         // Copies the slot's palette from the mix, which UsePalette keeps in step with the rows.
         palette.String2Palette(mix.GetPalette(slot));
      }
      #endregion

      /// <summary>A new effect keeps the palette the slot shows.</summary>
      private void comboBoxEffect_SelectedIndexChanged(object sender, EventArgs e)
      {
         if (loading)
            return;
         int slot = Slot(sender);
         lock (mix)
         {
            // The name comes from the list, where the empty item clears the slot; the restart
            // starts the mix's timing over with the new effect.
            mix.SetEffect(slot, comboBoxEffect[slot].Text);
            mix.Restart();
         }
         ShowParms(slot);
      }

      private void comboBoxPreview_SelectedIndexChanged(object sender, EventArgs e)
      {
         previewName = comboBoxPreview.Text;
         // Copied first, because clearing and refilling the prop list fires
         // comboBoxProp_SelectedIndexChanged, which overwrites propName.
         string name = propName;
         comboBoxProp.Items.Clear();
         PreviewClass preview = SharedObjects.previews.Find(previewName);
         if (preview != null)
         {
            // Props come first in the list, then groups.
            comboBoxProp.Items.AddRange(preview.Props.Select(p => p.Name).Concat(preview.Groups.Select(g => g.Name)).ToArray());
         }
         // The prop chosen last is selected again when this preview has it; otherwise the first
         // entry is.
         if (comboBoxProp.Items.Contains(name))
            comboBoxProp.SelectedItem = name;
         else if (comboBoxProp.Items.Count > 0)
            comboBoxProp.SelectedIndex = 0;
      }

      private void comboBoxProp_SelectedIndexChanged(object sender, EventArgs e)
      {
         propName = comboBoxProp.Text;
         lock (mix)
         {
            // A name the preview lacks gives null, which DoTick and painting take as nothing to
            // run or draw.
            mix.PropOrGroup = PropOrGroup;
            mix.Restart();
         }
         glControl1.Invalidate();
      }

      private void comboBoxChannel_SelectedIndexChanged(object sender, EventArgs e)
      {
         if (!loading)
            mix.Channel = (MixChannel)Enum.Parse(typeof(MixChannel), comboBoxChannel.Text);
      }

      private void comboBoxBrightness_SelectedIndexChanged(object sender, EventArgs e)
      {
         if (!loading)
            mix.BrightnessMode = (MixBrightnessMode)Enum.Parse(typeof(MixBrightnessMode), comboBoxBrightness.Text);
         // Runs even while loading, so after ShowMix the level box is also enabled only in manual
         // mode.
         numericUpDownLevel.Enabled = comboBoxBrightness.Text == MixBrightnessMode.manual.ToString();
      }

      /// <summary>The level in percent that the manual brightness mode draws at.</summary>
      private void numericUpDownLevel_ValueChanged(object sender, EventArgs e)
      {
         if (!loading)
            mix.BrightnessLevel = (int)numericUpDownLevel.Value;
      }

      #region glControl1 events
      private void glControl1_Load(object sender, EventArgs e)
      {
         // The clear colour and viewport are set here because the control's GL context only exists
         // from this event on.
         glLoaded = true;
         glControl1.MakeCurrent();
         GL.ClearColor(Color.Black);
         OpenGLUtils.SetupViewport(glControl1);
      }

      private void glControl1_Resize(object sender, EventArgs e)
      {
         OpenGLUtils.SetupViewport(glControl1);
         glControl1.Invalidate();
      }

      private void glControl1_Paint(object sender, PaintEventArgs e)
      {
         if (!glLoaded)
            return;
         glControl1.MakeCurrent();
         // Each frame is drawn from scratch: cleared, identity modelview, then the mix scaled to
         // the control's current size.
         GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
         GL.MatrixMode(MatrixMode.Modelview);
         GL.LoadIdentity();
         lock (mix)
         {
            if (mix.PropOrGroup != null)
            {
               SharedOutput.PaintMix(mix, MixChannel.right, SharedOutput.SetScaleForEffectPlayback(mix.PropOrGroup, glControl1.Size), false);
            }
         }
         glControl1.SwapBuffers();
      }
      #endregion

      #region Designer
      /// <summary>
      /// Builds the shared controls, then one tab page per slot in a loop whose controls share
      /// handlers; each control on a page gets the slot as its Tag, which Slot reads to find the
      /// array entry an event belongs to.
      /// </summary>
      private void InitializeComponent()
      {
         this.labelPreview = new System.Windows.Forms.Label();
         this.comboBoxPreview = new System.Windows.Forms.ComboBox();
         this.labelProp = new System.Windows.Forms.Label();
         this.comboBoxProp = new System.Windows.Forms.ComboBox();
         this.labelChannel = new System.Windows.Forms.Label();
         this.comboBoxChannel = new System.Windows.Forms.ComboBox();
         this.labelBrightness = new System.Windows.Forms.Label();
         this.comboBoxBrightness = new System.Windows.Forms.ComboBox();
         this.numericUpDownLevel = new System.Windows.Forms.NumericUpDown();
         this.tabControlEffects = new System.Windows.Forms.TabControl();
         this.labelInfo = new System.Windows.Forms.Label();
         this.glControl1 = new OpenTK.GLControl();
         this.buttonOK = new System.Windows.Forms.Button();
         this.buttonCancel = new System.Windows.Forms.Button();
         this.colorDialog1 = new System.Windows.Forms.ColorDialog();
         this.tabControlEffects.SuspendLayout();
         this.SuspendLayout();
         // 
         // labelPreview
         // 
         this.labelPreview.AutoSize = true;
         this.labelPreview.Location = new System.Drawing.Point(12, 15);
         this.labelPreview.Name = "labelPreview";
         this.labelPreview.Text = "Preview:";
         // 
         // comboBoxPreview
         // 
         this.comboBoxPreview.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.comboBoxPreview.Location = new System.Drawing.Point(75, 12);
         this.comboBoxPreview.Name = "comboBoxPreview";
         this.comboBoxPreview.Size = new System.Drawing.Size(145, 21);
         this.comboBoxPreview.TabIndex = 0;
         this.comboBoxPreview.SelectedIndexChanged += new System.EventHandler(this.comboBoxPreview_SelectedIndexChanged);
         // 
         // labelProp
         // 
         this.labelProp.AutoSize = true;
         this.labelProp.Location = new System.Drawing.Point(228, 15);
         this.labelProp.Name = "labelProp";
         this.labelProp.Text = "Prop:";
         // 
         // comboBoxProp
         // 
         this.comboBoxProp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.comboBoxProp.Location = new System.Drawing.Point(292, 12);
         this.comboBoxProp.Name = "comboBoxProp";
         this.comboBoxProp.Size = new System.Drawing.Size(140, 21);
         this.comboBoxProp.TabIndex = 1;
         this.comboBoxProp.SelectedIndexChanged += new System.EventHandler(this.comboBoxProp_SelectedIndexChanged);
         // 
         // labelChannel
         // 
         this.labelChannel.AutoSize = true;
         this.labelChannel.Location = new System.Drawing.Point(12, 43);
         this.labelChannel.Name = "labelChannel";
         this.labelChannel.Text = "Output:";
         // 
         // comboBoxChannel
         // 
         this.comboBoxChannel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.comboBoxChannel.Location = new System.Drawing.Point(75, 40);
         this.comboBoxChannel.Name = "comboBoxChannel";
         this.comboBoxChannel.Size = new System.Drawing.Size(145, 21);
         this.comboBoxChannel.TabIndex = 2;
         this.comboBoxChannel.SelectedIndexChanged += new System.EventHandler(this.comboBoxChannel_SelectedIndexChanged);
         // 
         // labelBrightness
         // 
         this.labelBrightness.AutoSize = true;
         this.labelBrightness.Location = new System.Drawing.Point(228, 43);
         this.labelBrightness.Name = "labelBrightness";
         this.labelBrightness.Text = "Brightness:";
         // 
         // comboBoxBrightness
         // 
         this.comboBoxBrightness.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.comboBoxBrightness.Location = new System.Drawing.Point(292, 40);
         this.comboBoxBrightness.Name = "comboBoxBrightness";
         this.comboBoxBrightness.Size = new System.Drawing.Size(88, 21);
         this.comboBoxBrightness.TabIndex = 3;
         this.comboBoxBrightness.SelectedIndexChanged += new System.EventHandler(this.comboBoxBrightness_SelectedIndexChanged);
         // 
         // numericUpDownLevel
         // 
         this.numericUpDownLevel.Location = new System.Drawing.Point(384, 40);
         this.numericUpDownLevel.Name = "numericUpDownLevel";
         this.numericUpDownLevel.Size = new System.Drawing.Size(48, 20);
         this.numericUpDownLevel.TabIndex = 3;
         this.numericUpDownLevel.ValueChanged += new System.EventHandler(this.numericUpDownLevel_ValueChanged);
         // 
         // tabControlEffects: one page a slot, built alike
         // 
         this.tabControlEffects.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
         this.tabControlEffects.Location = new System.Drawing.Point(12, 70);
         this.tabControlEffects.Name = "tabControlEffects";
         this.tabControlEffects.Size = new System.Drawing.Size(420, 518);
         this.tabControlEffects.TabIndex = 4;
         for (int slot = 0; slot < 2; slot++)
         {
            TabPage page = new TabPage("Effect " + (slot + 1));
            this.comboBoxEffect[slot] = new ComboBox();
            this.comboBoxEffect[slot].DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxEffect[slot].Location = new System.Drawing.Point(6, 6);
            this.comboBoxEffect[slot].Size = new System.Drawing.Size(200, 21);
            this.comboBoxEffect[slot].SelectedIndexChanged += new System.EventHandler(this.comboBoxEffect_SelectedIndexChanged);
            this.listViewPalette[slot] = new ListView();
            this.listViewPalette[slot].CheckBoxes = true;
            this.listViewPalette[slot].Columns.Add("Start colour", 110);
            this.listViewPalette[slot].Columns.Add("End colour", 110);
            this.listViewPalette[slot].FullRowSelect = true;
            this.listViewPalette[slot].HideSelection = false;
            this.listViewPalette[slot].Location = new System.Drawing.Point(6, 34);
            this.listViewPalette[slot].Size = new System.Drawing.Size(250, 100);
            this.listViewPalette[slot].View = View.Details;
            this.listViewPalette[slot].ItemChecked += new ItemCheckedEventHandler(this.paletteChanged);
            this.buttonAddColor[slot] = new Button();
            this.buttonAddColor[slot].Location = new System.Drawing.Point(262, 34);
            this.buttonAddColor[slot].Size = new System.Drawing.Size(138, 23);
            this.buttonAddColor[slot].Text = "Add colour...";
            this.buttonAddColor[slot].Click += new System.EventHandler(this.buttonAddColor_Click);
            this.buttonStartColor[slot] = new Button();
            this.buttonStartColor[slot].Location = new System.Drawing.Point(262, 60);
            this.buttonStartColor[slot].Size = new System.Drawing.Size(138, 23);
            this.buttonStartColor[slot].Text = "Start colour...";
            this.buttonStartColor[slot].Click += new System.EventHandler(this.buttonColor_Click);
            this.buttonEndColor[slot] = new Button();
            this.buttonEndColor[slot].Location = new System.Drawing.Point(262, 86);
            this.buttonEndColor[slot].Size = new System.Drawing.Size(138, 23);
            this.buttonEndColor[slot].Text = "End colour...";
            this.buttonEndColor[slot].Click += new System.EventHandler(this.buttonColor_Click);
            this.buttonRemoveColor[slot] = new Button();
            this.buttonRemoveColor[slot].Location = new System.Drawing.Point(262, 112);
            this.buttonRemoveColor[slot].Size = new System.Drawing.Size(138, 23);
            this.buttonRemoveColor[slot].Text = "Remove colour";
            this.buttonRemoveColor[slot].Click += new System.EventHandler(this.buttonRemoveColor_Click);
            this.checkBoxStartEnd[slot] = new CheckBox();
            this.checkBoxStartEnd[slot].AutoSize = true;
            this.checkBoxStartEnd[slot].Location = new System.Drawing.Point(6, 142);
            this.checkBoxStartEnd[slot].Text = "Start to end colours";
            this.checkBoxStartEnd[slot].CheckedChanged += new System.EventHandler(this.paletteChanged);
            this.comboBoxPalettes[slot] = new ComboBox();
            this.comboBoxPalettes[slot].Location = new System.Drawing.Point(150, 140);
            this.comboBoxPalettes[slot].Size = new System.Drawing.Size(130, 21);
            this.comboBoxPalettes[slot].DropDown += new System.EventHandler(this.comboBoxPalettes_DropDown);
            this.buttonLoadPalette[slot] = new Button();
            this.buttonLoadPalette[slot].Location = new System.Drawing.Point(286, 139);
            this.buttonLoadPalette[slot].Size = new System.Drawing.Size(55, 23);
            this.buttonLoadPalette[slot].Text = "Load";
            this.buttonLoadPalette[slot].Click += new System.EventHandler(this.buttonLoadPalette_Click);
            this.buttonSavePalette[slot] = new Button();
            this.buttonSavePalette[slot].Location = new System.Drawing.Point(345, 139);
            this.buttonSavePalette[slot].Size = new System.Drawing.Size(55, 23);
            this.buttonSavePalette[slot].Text = "Save";
            this.buttonSavePalette[slot].Click += new System.EventHandler(this.buttonSavePalette_Click);
            this.panelParms[slot] = new Panel();
            this.panelParms[slot].Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.panelParms[slot].AutoScroll = true;
            this.panelParms[slot].BorderStyle = BorderStyle.FixedSingle;
            this.panelParms[slot].Location = new System.Drawing.Point(6, 170);
            this.panelParms[slot].Size = new System.Drawing.Size(400, 316);
            page.Controls.AddRange(new Control[] { this.comboBoxEffect[slot], this.listViewPalette[slot],
               this.buttonAddColor[slot], this.buttonStartColor[slot], this.buttonEndColor[slot], this.buttonRemoveColor[slot],
               this.checkBoxStartEnd[slot], this.comboBoxPalettes[slot], this.buttonLoadPalette[slot], this.buttonSavePalette[slot],
               this.panelParms[slot] });
            foreach (Control c in page.Controls)
            {
               c.Tag = slot;
            }
            this.tabControlEffects.TabPages.Add(page);
         }
         // 
         // labelInfo
         // 
         this.labelInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
         this.labelInfo.Location = new System.Drawing.Point(445, 12);
         this.labelInfo.Name = "labelInfo";
         this.labelInfo.Size = new System.Drawing.Size(443, 49);
         // 
         // glControl1
         // 
         this.glControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
         this.glControl1.BackColor = System.Drawing.Color.Black;
         this.glControl1.Location = new System.Drawing.Point(445, 70);
         this.glControl1.Name = "glControl1";
         this.glControl1.Size = new System.Drawing.Size(443, 488);
         this.glControl1.TabStop = false;
         this.glControl1.VSync = false;
         this.glControl1.Load += new System.EventHandler(this.glControl1_Load);
         this.glControl1.Paint += new System.Windows.Forms.PaintEventHandler(this.glControl1_Paint);
         this.glControl1.Resize += new System.EventHandler(this.glControl1_Resize);
         // 
         // buttonOK
         // 
         this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
         this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
         this.buttonOK.Location = new System.Drawing.Point(732, 565);
         this.buttonOK.Name = "buttonOK";
         this.buttonOK.Size = new System.Drawing.Size(75, 23);
         this.buttonOK.TabIndex = 5;
         this.buttonOK.Text = "OK";
         // 
         // buttonCancel
         // 
         this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
         this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         this.buttonCancel.Location = new System.Drawing.Point(813, 565);
         this.buttonCancel.Name = "buttonCancel";
         this.buttonCancel.Size = new System.Drawing.Size(75, 23);
         this.buttonCancel.TabIndex = 6;
         this.buttonCancel.Text = "Cancel";
         // 
         // FormEffectGenerator
         // 
         this.AcceptButton = this.buttonOK;
         this.CancelButton = this.buttonCancel;
         this.ClientSize = new System.Drawing.Size(900, 600);
         this.Controls.Add(this.labelPreview);
         this.Controls.Add(this.comboBoxPreview);
         this.Controls.Add(this.labelProp);
         this.Controls.Add(this.comboBoxProp);
         this.Controls.Add(this.labelChannel);
         this.Controls.Add(this.comboBoxChannel);
         this.Controls.Add(this.labelBrightness);
         this.Controls.Add(this.comboBoxBrightness);
         this.Controls.Add(this.numericUpDownLevel);
         this.Controls.Add(this.tabControlEffects);
         this.Controls.Add(this.labelInfo);
         this.Controls.Add(this.glControl1);
         this.Controls.Add(this.buttonOK);
         this.Controls.Add(this.buttonCancel);
         this.MinimizeBox = false;
         this.Name = "FormEffectGenerator";
         this.SaveLocationID = "FormEffectGenerator";
         this.ShowInTaskbar = false;
         this.Text = "Effect Generator";
         this.tabControlEffects.ResumeLayout(false);
         this.ResumeLayout(false);
         this.PerformLayout();
      }

      private System.Windows.Forms.Label labelPreview;
      private System.Windows.Forms.ComboBox comboBoxPreview;
      private System.Windows.Forms.Label labelProp;
      private System.Windows.Forms.ComboBox comboBoxProp;
      private System.Windows.Forms.Label labelChannel;
      private System.Windows.Forms.ComboBox comboBoxChannel;
      private System.Windows.Forms.Label labelBrightness;
      private System.Windows.Forms.ComboBox comboBoxBrightness;
      private System.Windows.Forms.NumericUpDown numericUpDownLevel;
      private System.Windows.Forms.TabControl tabControlEffects;
      /// <summary>
      /// Arrays indexed by slot; field initializers create them before the constructor runs
      /// InitializeComponent, which fills them.
      /// </summary>
      private System.Windows.Forms.ComboBox[] comboBoxEffect = new ComboBox[2];
      private System.Windows.Forms.ListView[] listViewPalette = new ListView[2];
      private System.Windows.Forms.Button[] buttonAddColor = new Button[2];
      private System.Windows.Forms.Button[] buttonStartColor = new Button[2];
      private System.Windows.Forms.Button[] buttonEndColor = new Button[2];
      private System.Windows.Forms.Button[] buttonRemoveColor = new Button[2];
      private System.Windows.Forms.CheckBox[] checkBoxStartEnd = new CheckBox[2];
      private System.Windows.Forms.ComboBox[] comboBoxPalettes = new ComboBox[2];
      private System.Windows.Forms.Button[] buttonLoadPalette = new Button[2];
      private System.Windows.Forms.Button[] buttonSavePalette = new Button[2];
      private System.Windows.Forms.Panel[] panelParms = new Panel[2];
      private System.Windows.Forms.Label labelInfo;
      private OpenTK.GLControl glControl1;
      private System.Windows.Forms.Button buttonOK;
      private System.Windows.Forms.Button buttonCancel;
      private System.Windows.Forms.ColorDialog colorDialog1;
      #endregion
   }
}
