/*
 * Provides the shared base for pixel effects: each subclass renders into `buffer` and turns its
 * settings to and from a string, while this class adds disposal, a settings-panel builder and a
 * motion helper. `AddEffectControls` reflects over public properties whose names start with `e_`
 * and creates one editor per property, with two-way binding. Control events write the property,
 * and the `PropertiesUpdated` event copies property values back into the controls, so the controls
 * show current values only after `OnPropertiesUpdated` is raised. `CalcRectMovement` turns a
 * movement mode, speed and bounce into a top-left point inside `buffer`, keeping per-instance
 * state so that successive ticks continue one motion.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace ZenriVel.PixelEditor.Effects
{
    /// <summary>
    /// Subclasses must supply six abstract members: `Render`, `Parms2String`, `String2Parms`,
    /// `ResetParms`, `ResetState` and `Author`; everything else here has a default.
    /// </summary>
    public abstract class EffectBaseClass : IDisposable
    {
        #region Render methods (implemented by inheriting classes)

        public enum RepeatMode
        {
            repeat_at_speed,
            once_at_speed,
            once_fit_to_duration
        };

        //--------------------------------------------------------------------------------
        public abstract void Render();

        #endregion

        #region Parameter String Methods (implemented by inheriting classes)
        /// <summary>
        /// `Parms2String` and `String2Parms` work as a pair, so a string written by one should
        /// restore the same settings through the other; fields are joined and split with `parmsep`
        /// and `parmsepch` below.
        /// </summary>
        public abstract string Parms2String();
        public abstract void String2Parms(string parmString);
        public abstract void ResetParms();

        #endregion
        #region State reset method (implemented by inheriting classes)

        //--------------------------------------------------------------------------------
        public abstract void ResetState(bool newEffect);
        #endregion
        #region Author method (implemented by inheriting classes)

        public abstract string Author();
        #endregion

        #region IDisposible Members

        /// <summary>
        /// The public call runs the disposing path and suppresses finalisation; no finalizer is
        /// declared in this class, so the suppress call only matters if a subclass declares one.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeat calls return here, so `Dispose` may be called more than once without effect.
            if (disposed)
                return;

            if (disposing)
            {
                // Only the reference is dropped here; `EffectMovie` closes its own reader before
                // calling this base method.
                buffer = null;

            }

            disposed = true;
        }

        private bool disposed = false;

        #endregion

        /// <summary>
        /// Render target and the source of `width` and `height` for `CalcRectMovement`, so it must
        /// be assigned before either runs; `Dispose` sets it to null.
        /// </summary>
        public EffectBufferClass buffer;
        /// <summary>
        /// Divisor that turns a speed setting into a fraction in `CalcRectMovement`: speed 25 gives
        /// 0.5 and speed 50 gives 1.0.
        /// </summary>
        public const int speedMax = 50;

        public const string ImportXlights3 = "xLights3";
        public const string ImportXlights4 = "xLights4";
        public const string ImportVixen3 = "Vixen3";

        /// <summary>
        /// Default thumbnail frame is the first one; subclasses override this to choose another.
        /// </summary>
        public virtual int RecommendedThumbnailFrame
        {
            get
            {
                return 0;
            }
        }
        /// <summary>
        /// Default of 6 colours; `EffectMovie` overrides it with 0.
        /// </summary>
        public virtual int MaxColorsUsed
        {
            get
            {
                return 6;
            }
        }
        
        // Timer interval between eadh tick event call the Render() method.



        public static UInt32 TimerMilliseconds
        {
            get { return 50; }
        }


        // Timer interval in centiSeconds (hundredths of a second, which is how the file is saved)
        public static int TimerCSec
        {
            // The cast applies to `TimerMilliseconds` before the division, so this is integer
            // division that truncates: 50 ms divided by 10 gives 5 centiseconds per tick.
            get 
            {
                return (int) TimerMilliseconds / 10;
            }
        }


        /// <summary>
        /// `AddEffectControls` subscribes one handler per generated control, and each call to it
        /// adds another set of handlers that stay attached to this instance.
        /// </summary>
        public event EventHandler PropertiesUpdated;
        /// <summary>
        /// Raise this after building the controls, or after changing parameters in code, so every
        /// bound control reloads its value from its property.
        /// </summary>
        public virtual void OnPropertiesUpdated(System.EventArgs e)
        {
            // Raises the PropertiesUpdated event
            if (PropertiesUpdated != null)
            {
                PropertiesUpdated(this, e);
            }
        }

        /// <summary>
        /// Fills `FontList` with the names of the installed font families; `AddEffectControls`
        /// calls it only while the list is empty, so it runs once per instance.
        /// </summary>
        private void PopulateFontList()
        {
            FontList.Clear();
            foreach (FontFamily family in FontFamily.Families)
            {
                FontList.Add(family.Name);
            }
        }

        public virtual void ImportParms(string programNameVersion, System.Collections.Generic.Dictionary<string, string> dicParms)
        {
            // Imports the effect parameters from the string supplied by another program.
            // Only the parameters relevant to each effect are imported, the others just go with the defaults.
            // This method is a stub, just so there is something to attempt to get data from in every class, but does nothing.
            // programNameVersion is a disambiguator so differences between permutations of programs can be accounted for
            // dicParms is a dictionary of the parameter strings
        }

        #region Effect Parameter handlers

        /// <summary>
        /// The string form joins fields in `Parms2String` and the char-array form splits them in
        /// `String2Parms`, so both must hold the same character.
        /// </summary>
        protected static string parmsep = ",";
        protected static char[] parmsepch = { ',' };
        
        /// <summary>
        /// Subclasses that work on a file can map this onto their own property, as `EffectMovie`
        /// does with `e_Movie_File`.
        /// </summary>
        public virtual string Filename
        {
            get;
            set;
        }
        
        /// <summary>
        /// Per-instance cache of font family names, filled lazily by `PopulateFontList`.
        /// </summary>
        private List<string> FontList = new List<string>();

        /// <summary>
        /// Builds one auto-sizing, two-column table docked at the top of `parent` and returns its
        /// height. Column 0 sizes itself to the labels, column 1 takes the remaining width, and
        /// controls fill cells in the order they are added, with rows added as needed.
        /// </summary>
        public  int AddEffectControls(ScrollableControl parent )
        {
            // Adds the appropriate controls for this effect to the parameters tab.
            // The VB code uses 'best fit' for things like font height and snowflake counts, to fill the available
            // resize space better. Not sure about how to do that here, so it might have to be explicit 'fit to size' rather
            // than 'layout to fit'. Not sure where to start calculating parameters 'best fit' values.
            TableLayoutPanel tlp = new TableLayoutPanel();
            // Layout stays suspended while controls are added and is resumed near the end, so no
            // layout pass runs for each addition.
            tlp.SuspendLayout();
            tlp.ColumnCount = 2;
            tlp.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            tlp.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            tlp.Dock = DockStyle.Top;
            tlp.GrowStyle = TableLayoutPanelGrowStyle.AddRows;
            tlp.AutoScroll = true;
            tlp.AutoSize = true;
            
            string label;

            // Iterate over all of the properties of this effect and find any that begin with "e_"
            foreach (PropertyInfo prop in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Only public instance properties named with the `e_` prefix become controls; the
                // label drops the prefix and turns underscores into spaces, so `e_Scale_Image`
                // shows as "Scale Image".
                if (prop.Name.StartsWith("e_"))
                {
                    // We're capturing prop in these anonymous PropertyUpdated functions, so it must live in a 
                    // different memory space for each iteration of the loop. But the compiler doesn't know that 
                    // so we have to make a copy of it to make sure it doesn't wind up getting re-used.
                    PropertyInfo EffectProp = prop;
                    label = EffectProp.Name.Substring(2).Replace("_", " ");

                    // Branches are tested in this order: `bool` type first, then the picture,
                    // movie and text names, then a label with an editor chosen by type. A `bool`
                    // property named `e_Text` would therefore still get a check box. Check boxes
                    // span both columns.
                    if (EffectProp.PropertyType == typeof(bool))
                    {
                        CheckBox cb = new CheckBox();
                        cb.Text = label;
                        // Setting `Checked` from `PropertiesUpdated` fires `CheckedChanged`, which
                        // writes the same value back through reflection.
                        PropertiesUpdated += delegate { cb.Checked = Convert.ToBoolean(EffectProp.GetValue(this, null)); };
                        cb.CheckedChanged += delegate { EffectProp.SetValue(this , cb.Checked , null); };
                        tlp.Controls.Add(cb);
                        tlp.SetColumnSpan(cb, 2);
                    }
                    else if (EffectProp.Name == "e_Picture_File")
                    {
                        Button b1 = new Button();
                        b1.Text = "Choose Picture File";
                        tlp.Controls.Add(b1);
                        tlp.SetColumnSpan(b1, 2);

                        TextBox tbPictureFile = new TextBox();
                        tbPictureFile.ReadOnly = true;
                        tlp.Controls.Add(tbPictureFile);
                        tlp.SetColumnSpan(tbPictureFile, 2);
                        tbPictureFile.Dock = DockStyle.Top;
                        // `ToString` on the fetched value needs the property to be non-null
                        // whenever `PropertiesUpdated` is raised.
                        PropertiesUpdated += delegate { tbPictureFile.Text = EffectProp.GetValue(this, null).ToString(); };
                       
                        b1.Click += delegate
                            {
                                OpenFileDialog dlg = new OpenFileDialog();
                                dlg.Filter = "Picture Files (*.jpg, *.png, *.bmp, *.gif, *.tiff)|*.jpg;*.png;*.bmp;*.gif;*.tiff";
                                if (dlg.ShowDialog() == DialogResult.OK)
                                {
                                    tbPictureFile.Text = dlg.FileName;
                                    // The box and the property change only when the dialog returns
                                    // OK; cancelling leaves both as they were.
                                    EffectProp.SetValue(this,dlg.FileName,null);
                                }
                            };
                    }
                    else if (EffectProp.Name == "e_Movie_File")
                    {
                        Button b1 = new Button();
                        b1.Text = "Choose Movie File";
                        tlp.Controls.Add(b1);
                        tlp.SetColumnSpan(b1, 2);

                        TextBox tbMovieFile = new TextBox();
                        tbMovieFile.ReadOnly = true;
                        tlp.Controls.Add(tbMovieFile);
                        tlp.SetColumnSpan(tbMovieFile, 2);
                        tbMovieFile.Dock = DockStyle.Top;
                        PropertiesUpdated += delegate { tbMovieFile.Text = EffectProp.GetValue(this, null).ToString(); };

                        b1.Click += delegate
                        {
                            OpenFileDialog dlg = new OpenFileDialog();
                            dlg.Filter = "Movie Files (*.avi)|*.avi";
                            if (dlg.ShowDialog() == DialogResult.OK)
                            {
                                // The chosen file is opened once as a check. An empty
                                // `LastErrorMessage` counts as a readable AVI; otherwise the
                                // message is shown and the property keeps its old value. The
                                // reader is closed in both cases.
                                RiffLib.AviReader reader = new RiffLib.AviReader(dlg.FileName);
                                if (string.IsNullOrEmpty(reader.LastErrorMessage))
                                {
                                    tbMovieFile.Text = dlg.FileName;
                                    EffectProp.SetValue(this, dlg.FileName, null);
                                }
                                else
                                {
                                    MessageBox.Show(reader.LastErrorMessage, "AVI Movie Error");
                                }
                                reader.Close();
                                reader = null;
                            }
                        };
                    }
                    else if (EffectProp.Name == "e_Text")
                    {
                        // `e_Text` is edited as HTML: every body change writes `getHTML()` into
                        // the property, and `PropertiesUpdated` loads the property back with
                        // `setHTML`.
                        HTMLWYSIWYG.htmlwysiwyg htmlEditor = new HTMLWYSIWYG.htmlwysiwyg();
                        htmlEditor.Height = 120;
                        htmlEditor.ShowFontSizeButton = false;
                        htmlEditor.ShowIndentButton = false;
                        htmlEditor.ShowOutdentButton = false;
                        htmlEditor.ShowNewButton = false;
                        htmlEditor.ShowPrintButton = false;
                        htmlEditor.ShowJustifyButton = false;
                        htmlEditor.ShowSeparators = false;
                        htmlEditor.BodyChanged += delegate { EffectProp.SetValue(this, htmlEditor.getHTML(), null); };
                        PropertiesUpdated += delegate { htmlEditor.setHTML(EffectProp.GetValue(this, null).ToString()); };
                        tlp.Controls.Add(htmlEditor);
                        tlp.SetColumnSpan(htmlEditor, 2);
                    }
                    else
                    {
                        // Every remaining property gets a label in column 0 and, when a branch
                        // below matches its type or name, an editor in column 1; other types get
                        // the label alone.
                        Label l = new Label();
                        l.Text = label;
                        l.AutoSize = true;
                        l.TextAlign = ContentAlignment.MiddleLeft;
                        l.Margin = new Padding(1, 5, 3, 2);
                        tlp.Controls.Add(l);

                        if (EffectProp.PropertyType.IsEnum)
                        {
                            // The list holds `Enum.GetNames`, which orders names by value, while
                            // the binding uses the numeric value as the index. The two line up
                            // only when the enum's values run 0, 1, 2 without gaps, as those of
                            // `RectangleMovement` do.
                            ComboBox combo = new ComboBox();
                            combo.DropDownStyle = ComboBoxStyle.DropDownList;
                            combo.Items.AddRange(Enum.GetNames(EffectProp.PropertyType));
                            PropertiesUpdated += delegate { combo.SelectedIndex = Convert.ToInt32(EffectProp.GetValue(this, null)); };
                            combo.SelectedValueChanged += delegate { EffectProp.SetValue(this, combo.SelectedIndex, null); };
                            SetDropDownWidth(combo);
                            tlp.Controls.Add(combo);
                        }
                        else if (EffectProp.Name == "e_Font_Name")
                        {
                            // Font names are gathered when the first font property is met and
                            // reused for any later one.
                            if (FontList.Count == 0)
                            {
                                PopulateFontList();
                            }
                            ComboBox combo = new ComboBox();
                            combo.DropDownStyle = ComboBoxStyle.DropDownList;
                            combo.Items.AddRange(FontList.ToArray());
                            // Selection is matched by the family name string held in the property.
                            PropertiesUpdated += delegate { combo.SelectedItem = EffectProp.GetValue(this, null).ToString(); };
                            combo.SelectedValueChanged += delegate { EffectProp.SetValue(this, combo.SelectedItem.ToString(), null); };
                            SetDropDownWidth(combo);
                            tlp.Controls.Add(combo);
                        }
                        else if (EffectProp.PropertyType == typeof(decimal))
                        {
                            // `Minimum` is set to 0 and `Maximum` keeps the control's default of
                            // 100, so assigning a property value outside 0 to 100 in
                            // `PropertiesUpdated` throws.
                            NumericUpDown numctl = new NumericUpDown();
                            numctl.Minimum = 0;
                            PropertiesUpdated += delegate { numctl.Value = Convert.ToDecimal(EffectProp.GetValue(this, null)); };
                            numctl.ValueChanged += delegate { EffectProp.SetValue(this, numctl.Value, null); };
                            tlp.Controls.Add(numctl);
                        }
                        else if (EffectProp.PropertyType == typeof(IntRange))
                        {
                            // This won't get called on something that is null, so don't worry about it here.
                            IntRange range = (IntRange)EffectProp.GetValue(this, null);
                            // Both handlers below work on the range object fetched above:
                            // `PropertiesUpdated` copies it into the slider, and slider moves copy
                            // back into it, with `labelValue` showing `slider.ToString()` each
                            // time.
                            StartStopSlider slider = new StartStopSlider();
                            slider.Init(range);
                            slider.Height = 35;
                            Label labelValue = new Label();
                            labelValue.ForeColor = Color.Blue;
                            labelValue.Text = slider.ToString();
                            labelValue.Margin = new Padding(8, 0, 0, 3);
                            labelValue.AutoSize = true;

                            PropertiesUpdated += delegate
                            {
                                slider.Update(range);
                                labelValue.Text = slider.ToString();
                            };
                            slider.ValueChanged += delegate
                            {
                                range.Update(slider);
                                labelValue.Text = slider.ToString();
                            };

                            tlp.Controls.Add(slider);
                            tlp.Controls.Add(labelValue);
                            // The slider spans two rows, so the value label takes the next free
                            // cell, which is column 0 below the name label.
                            tlp.SetRowSpan(slider, 2);
                            slider.Dock = DockStyle.Top;
                        }
                    }
                }
            }



            // Add the table layout panel to the parent
            parent.Controls.Add(tlp);
            tlp.ResumeLayout(false);

            // The height is needed to lay out the button at the bottom of the form.
            return tlp.Height;
        }

        /// <summary>
        /// Widens a combo box to its longest item text, measured in the box's own font, and never
        /// narrows it. When there are more items than `MaxDropDownItems`, the list scrolls, so a
        /// vertical scroll bar's width is added. Example: width 120 with items measuring 90 and 140
        /// pixels becomes 140, plus the scroll bar width when the item count exceeds
        /// `MaxDropDownItems`.
        /// </summary>
        void SetDropDownWidth(ComboBox myCombo)
        {
            int maxWidth = myCombo.Width;
            int itemWidth = 0;

            foreach (var obj in myCombo.Items)
            {
                itemWidth = (TextRenderer.MeasureText(myCombo.GetItemText(obj), myCombo.Font)).Width;
                if (itemWidth > maxWidth)
                {
                    maxWidth = itemWidth;
                }
            }
            if (myCombo.Items.Count > myCombo.MaxDropDownItems)
            {
                maxWidth = maxWidth + SystemInformation.VerticalScrollBarWidth;
            }
            myCombo.Width = maxWidth;
        }

        #endregion

        #region Effect support utilities
        /// <summary>
        /// Motions understood by `CalcRectMovement`: `none` centres the rectangle, the four
        /// straight and four diagonal moves wrap around the buffer, and the peekaboo moves slide in
        /// from one edge, hold, and slide back.
        /// </summary>
        public enum RectangleMovement
        {
            none,
            left,
            right,
            up,
            down,
            up_left,
            down_left,
            up_right,
            down_right,
            peekaboo_bottom,
            peekaboo_left,
            peekaboo_top,
            peekaboo_right
        }
        private Size LastRectSize = new Size(-1, -1);
        // Peek-a-boo can be in virtually any state from 'hidden' to 'shown'; to make it smooth, the peek must continue
        // when it reverses direction, but also know if it is revealing or hiding, and cease its 'hold time' count.
        private enum PeekState
        {
            hidden,
            revealing,
            shown,
            hiding
        }
        /// <summary>
        /// Motion state carried between `CalcRectMovement` calls; the wiggle angle and peekaboo
        /// state are reset when the `move` value differs from the previous call's.
        /// </summary>
        private PeekState peekState;
        private int peekabooTicks;
        private RectangleMovement LastMovement;
        private double WiggleAngle;
        /// <summary>
        /// Static, so one generator is shared by every effect instance and subclass.
        /// </summary>
        protected static Random random = new Random();

        /// <summary>
        /// Entering a state restarts the hold count, so the hold measures only the time spent in
        /// the current state.
        /// </summary>
        private void SetPeekState(PeekState newState)
        {
            // Change the state and clear the timer
            peekState = newState;
            peekabooTicks = 0;
        }
        /// <summary>
        /// Moves to `nextState` once the current state has lasted `PeekABoo_Hold_Time` calls;
        /// because ticks are counted before this check, a hold of 0 or 1 switches on the first
        /// call.
        /// </summary>
        private void CheckPeekTicks(PeekState nextState, int PeekABoo_Hold_Time)
        {
            if (peekabooTicks >= PeekABoo_Hold_Time)
            {
                SetPeekState(nextState);
            }
        }

        /// <summary>
        /// Returns the rectangle's top-left for this tick. `xOffset` and `yOffset` hold the travel
        /// position, which the caller keeps between calls by `ref`. A bounce differential is added
        /// across the direction of travel, and the sum is rounded to a `Point`. `speed` is divided
        /// by `speedMax`, `position` shifts the bounce centre by a percentage of the buffer side,
        /// and `bounce` sets the wiggle amplitude.
        /// </summary>
        protected Point CalcRectMovement(Size size, RectangleMovement move, int speed, int position, int bounce, int PeekABoo_Hold_Time,  ref double xOffset, ref double yOffset)
        {
            int height = buffer.height;
            int width = buffer.width;
            // Straight and diagonal moves travel the buffer plus the rectangle, so it fully leaves
            // one side before wrapping; peekaboo moves travel only the rectangle's own size. Each
            // tick moves one eighth of that distance, scaled by speed: width 20, rectangle width 6
            // and speed 25 give a travel of 26 and a step of 0.5 * 26 / 8 = 1.625.
            int travelx = ((((move == RectangleMovement.peekaboo_left) || (move == RectangleMovement.peekaboo_right)) ? size.Width : (width + size.Width)));
            int travely = ((((move == RectangleMovement.peekaboo_bottom) || (move == RectangleMovement.peekaboo_top)) ? size.Height : (height + size.Height)));
            // Counted on every call, before any state change, for `CheckPeekTicks`.
            peekabooTicks++;
            double baseSpeed = (double)speed / EffectBaseClass.speedMax;
            double stepx =  baseSpeed * travelx / 8;      
            double stepy =  baseSpeed * travely / 8;

            double yDifferential = 0;
            double xDifferential = 0;

            //  We are in a new window (boolean expression)
            bool newEffect = !(move == LastMovement);

            //
            // LastMovement, LastRectSize, WiggleAngle, peekState are state that needs to be reset
            // when a new effect begins, or when they are rolled around.
            //
            LastMovement = move;
            if (size != LastRectSize)
            {
                LastRectSize = size;
            }
            // A change of `move` restarts the motion. The fields start at their C# defaults, so
            // the first call counts as new unless `move` is `none`.
            if (newEffect)
            {
                WiggleAngle = 0;
                peekState = PeekState.hidden;
                peekabooTicks = 0;
            }
            else
            {
                // The wiggle phase advances faster with speed and slower with larger bounce:
                // `baseSpeed` 0.5 and bounce 50 add 0.5 * 150 / 100 = 0.75 radians per tick.
                WiggleAngle += baseSpeed * 150 / (bounce + 50);
            }

            // used for x & Y bounce text test; with text size, this can eventually bounce 'inFont' (off the monitor)
            // but it is totally harmless; it just gets a little scary. To prevent this, the effects bitmap would have to
            // be bigger than the grid, and clipped into it on final output. Too much effort to be worth it.

            double bounceFraction = bounce * 0.005 * Math.Sin(WiggleAngle) + position / 100.0;

            // `bounceFraction` is a fraction of the buffer side: bounce 20 swings it by up to 0.1
            // and position 10 adds a steady 0.1, so on a height of 10 a horizontal move shifts by
            // 0 to 2 pixels. The centre places the rectangle mid-buffer, for example (20 - 6) / 2
            // = 7.
            double centerX = (width - size.Width) / 2.0;
            double centerY = (height - size.Height) / 2.0;
            double diagonal = Math.Sqrt(height * height + width * width);
            // `diagonalAngle` is perpendicular to the top-left to bottom-right diagonal. The
            // diagonal cases use it, or it minus a right angle, so the bounce lies across the
            // direction of travel. With width 20, height 10 and `bounceFraction` 0.1, `up_left`
            // shifts by (1, -2) and `up_right` by (2, 1).
            double diagonalAngle = Math.Atan2(height, width) + (Math.PI /2);

            switch (move)
            {
                case RectangleMovement.left:
                    // The wrap test runs before the step: once the rectangle has passed fully
                    // beyond the left edge, or on a new motion, it restarts at x = width, just
                    // beyond the right edge, and then moves 1.625 per tick in the example above.
                    if ((xOffset < -size.Width) || newEffect) xOffset = width; else xOffset -= stepx;
                    yOffset = centerY;
                    yDifferential = height * bounceFraction;
                    break;
                case RectangleMovement.right:
                    if ((xOffset > width) || newEffect) xOffset = -size.Width; else xOffset += stepx;
                    yOffset = centerY;
                    yDifferential = height * bounceFraction;
                    break;
                case RectangleMovement.up:
                    if ((yOffset < -size.Height) || newEffect) yOffset = height; else yOffset -= stepy;
                    xOffset = centerX;
                    xDifferential = width * bounceFraction;
                    break;
                case RectangleMovement.down:
                    if ((yOffset > height) || newEffect) yOffset = -size.Height; else yOffset += stepy;
                    xOffset = centerX;
                    xDifferential = width * bounceFraction;
                    break;
                case RectangleMovement.up_left:
                    // Diagonal moves wrap when either axis leaves the buffer, restarting both axes
                    // at the opposite corner.
                    if ((xOffset < -size.Width) || (yOffset < -size.Height) || newEffect) { xOffset = width; yOffset = height; }
                    else { xOffset -= stepx; yOffset -= stepy;}
                    xDifferential = -diagonal * bounceFraction * Math.Cos(diagonalAngle);
                    yDifferential = -diagonal * bounceFraction * Math.Sin(diagonalAngle);
                    break;
                case RectangleMovement.up_right:
                    if ((xOffset > width) || (yOffset < -size.Height) || newEffect) { xOffset = -size.Width; yOffset = height; } 
                    else { xOffset += stepx; yOffset -= stepy; }
                    xDifferential = diagonal * bounceFraction * Math.Cos(diagonalAngle - (Math.PI / 2));
                    yDifferential = diagonal * bounceFraction * Math.Sin(diagonalAngle - (Math.PI / 2));
                    break;
                case RectangleMovement.down_left:
                    if ((xOffset < -size.Width) || (yOffset > height) || newEffect) { xOffset = width; yOffset = -size.Height; } 
                    else { xOffset -= stepx; yOffset += stepy; }
                    xDifferential = diagonal * bounceFraction * Math.Cos(diagonalAngle - (Math.PI / 2));
                    yDifferential = diagonal * bounceFraction * Math.Sin(diagonalAngle - (Math.PI / 2));
                    break;
                case RectangleMovement.down_right:
                    if ((xOffset > width) || (yOffset > height) || newEffect) { xOffset = -size.Width; yOffset = -size.Height; } 
                    else { xOffset += stepx; yOffset += stepy; }
                    xDifferential = -diagonal * bounceFraction * Math.Cos(diagonalAngle);
                    yDifferential = -diagonal * bounceFraction * Math.Sin(diagonalAngle);
                    break;
                case RectangleMovement.peekaboo_bottom:
                    // Peekaboo cycles through hidden, revealing, shown, hiding and back to hidden.
                    // The hidden and shown states hold for `PeekABoo_Hold_Time` calls, while
                    // revealing and hiding step until they reach an edge.
                    switch (peekState)
                    {
                        case PeekState.hidden: 
                            yOffset = height;
                            CheckPeekTicks(PeekState.revealing, PeekABoo_Hold_Time);
                            break;
                        case PeekState.revealing:
                            // A reveal step is `size.Height * baseSpeed / 8`, so at speed 50 the
                            // rectangle rises fully in 8 calls; arrival is snapped to the exact
                            // bottom-aligned position.
                            yOffset -= stepy;
                            // If it has revealed, set it to exactly on the bottomline, and make it stop and wait.
                            if (yOffset <= height - size.Height)
                            {
                                yOffset = height - size.Height;
                                SetPeekState(PeekState.shown);
                            }
                            break;
                        case PeekState.shown:
                            yOffset = height - size.Height;
                            CheckPeekTicks(PeekState.hiding, PeekABoo_Hold_Time);
                            break;
                        case PeekState.hiding:
                            // Hiding does not snap: the state returns to hidden on the call where
                            // `yOffset` reaches or passes `height`, and the hidden case resets it
                            // to exactly `height` on the next call.
                            yOffset += stepy;
                            // if it's hidden again, set the state back to hidden
                            if (yOffset >= height)
                            {
                                SetPeekState(PeekState.hidden);
                            }
                            break;
                    }
                    xOffset =  centerX;
                    xDifferential = width * bounceFraction;
                    break;
                case RectangleMovement.peekaboo_top:
                    switch (peekState)
                    {
                        case PeekState.hidden:
                            // Mirrors `peekaboo_bottom` from the top edge: hidden sits just above
                            // at `-size.Height` and shown sits flush at 0.
                            yOffset = -size.Height;
                            CheckPeekTicks(PeekState.revealing, PeekABoo_Hold_Time);
                            break;
                        case PeekState.revealing:
                            yOffset += stepy;
                            // If it has revealed, set it to exactly on the edge, and make it stop and wait.
                            if (yOffset >= 0)
                            {
                                yOffset = 0;
                                SetPeekState(PeekState.shown);
                            }
                            break;
                        case PeekState.shown:
                            yOffset = 0;
                            CheckPeekTicks(PeekState.hiding, PeekABoo_Hold_Time);
                            break;
                        case PeekState.hiding:
                            yOffset -= stepy;
                            // if it's hidden again, set the state back to hidden
                            if (yOffset <= -size.Height)
                            {
                                SetPeekState(PeekState.hidden);
                            }
                            break;
                    }
                    xOffset = centerX;
                    xDifferential = width * bounceFraction;
                    break;
                case RectangleMovement.peekaboo_left:
                    switch (peekState)
                    {
                        case PeekState.hidden:
                            // Horizontal mirror: hidden at `-size.Width`, shown flush at x = 0,
                            // stepping by `stepx`.
                            xOffset = -size.Width;
                            CheckPeekTicks(PeekState.revealing, PeekABoo_Hold_Time);
                            break;
                        case PeekState.revealing:
                            xOffset += stepx;
                            // If it has revealed, set it to exactly on the edge, and make it stop and wait.
                            if (xOffset >= 0)
                            {
                                xOffset = 0 ;
                                SetPeekState(PeekState.shown);
                            }
                            break;
                        case PeekState.shown:
                            xOffset = 0;
                            CheckPeekTicks(PeekState.hiding, PeekABoo_Hold_Time);
                            break;
                        case PeekState.hiding:
                            xOffset -= stepx;
                            // if it's hidden again, set the state back to hidden
                            if (xOffset <= -size.Width)
                            {
                                SetPeekState(PeekState.hidden);
                            }
                            break;
                    }
                    yOffset = centerY;
                    yDifferential = height * bounceFraction;
                    break;
                case RectangleMovement.peekaboo_right:

                    switch (peekState)
                    {
                        case PeekState.hidden:
                            // Hidden just past the right edge at x = width, shown flush at `width
                            // - size.Width`.
                            xOffset = width;
                            CheckPeekTicks(PeekState.revealing, PeekABoo_Hold_Time);
                            break;
                        case PeekState.revealing:
                            xOffset -= stepx;
                            // If it has revealed, set it to exactly on the edge, and make it stop and wait.
                            if (xOffset <= width - size.Width)
                            {
                                xOffset = width - size.Width ;
                                SetPeekState(PeekState.shown );
                            }
                            break;
                        case PeekState.shown:
                            xOffset = width - size.Width;
                            CheckPeekTicks(PeekState.hiding, PeekABoo_Hold_Time);
                            break;
                        case PeekState.hiding:
                            xOffset += stepx;
                            // if it's hidden again, set the state back to hidden
                            if (xOffset >= width)
                            {
                                SetPeekState(PeekState.hidden);
                            }
                            break;
                    }
                    yOffset = centerY;
                    yDifferential = height * bounceFraction;
                    break;
                // `none`, or any value not listed above, centres the rectangle with a vertical
                // bounce.
                default:
                    xOffset = centerX;
                    yOffset = centerY;
                    yDifferential = height * bounceFraction;
                    break;
            }
            // `Convert.ToInt32` rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
            return new Point(Convert.ToInt32(xOffset + xDifferential) , Convert.ToInt32(yOffset + yDifferential));

        }

        #endregion
    }
}
