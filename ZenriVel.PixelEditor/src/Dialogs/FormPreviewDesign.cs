/*
 * Edits a preview's props and groups in place, while keeping enough to undo everything on Cancel.
 * The constructor records the original object references and reflection-made value copies of them.
 * On any result but OK, FormClosed copies those values back into the same objects and restores the
 * lists, the background and the aspect ratio. FillList rebuilds the item list and reselects an
 * item, and the selection handler then drives the property grid, the member checklist and the name
 * kept for rename checks. The filling flag stops handlers from writing to the preview while code
 * fills the controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ZenriVel.DotNetShared;
using ZenriVel.PixelEditor.Core;

namespace ZenriVel.PixelEditor
{
   /// <summary>
   /// The design view of a preview: its props and groups, edited in a property grid, a group's
   /// members, the background image and the aspect ratio. The preview is edited in place; OK keeps
   /// the changes (the caller saves them), Cancel puts back what the preview held when opened:
   /// the same prop and group objects, which open sequences hold, with their values of then.
   /// </summary>
   public class FormPreviewDesign : FormBase
   {
      private readonly PreviewClass preview;
      /// <summary>
      /// References, not copies: putting these same objects back keeps them valid for whatever else
      /// holds them.
      /// </summary>
      private readonly List<PropClass> originalProps;
      private readonly List<PropGroup> originalGroups;
      /// <summary>
      /// Value snapshots made by Copy, index-aligned with originalProps and originalGroups;
      /// FormClosed depends on that alignment.
      /// </summary>
      private readonly List<PropClass> savedProps;
      private readonly List<PropGroup> savedGroups;
      private readonly string savedBackground;
      private readonly double savedAspectRatio;
      /// <summary>
      /// True while code sets control values, so ItemCheck and ValueChanged ignore those changes
      /// instead of writing them into the preview.
      /// </summary>
      private bool filling = false;
      /// <summary>
      /// Name of the selected item as it was at selection; the rename check compares against it and
      /// writes it back on refusal.
      /// </summary>
      private string selectedName;

      public FormPreviewDesign(PreviewClass preview)
      {
         InitializeComponent();
         this.preview = preview;
         originalProps = preview.Props.ToList();
         originalGroups = preview.Groups.ToList();
         // Snapshots go into fresh objects, so edits made to the originals through the grid leave
         // them untouched.
         savedProps = originalProps.Select(p => Copy(p, new PropClass())).ToList();
         savedGroups = originalGroups.Select(g => Copy(g, new PropGroup())).ToList();
         savedBackground = preview.BackgroundFile;
         savedAspectRatio = preview.AspectRatio;
         Text = "Preview Design - " + preview.Name;
         textBoxBackground.Text = preview.BackgroundFile;
         // Value is clamped to the spinner's Minimum and Maximum, since setting it outside that
         // range throws; a ratio of 12 shows as 10. The flag keeps the clamped value from being
         // written back, so the preview keeps 12 unless the user changes the spinner.
         filling = true;
         numericUpDownAspect.Value = Math.Max(numericUpDownAspect.Minimum, Math.Min(numericUpDownAspect.Maximum, (decimal)preview.AspectRatio));
         filling = false;
         FillList(null);
      }

      /// <summary>Adds a prop with a free name: a string of 10 RGB pixels across the middle.</summary>
      public PropClass AddProp()
      {
         PropClass prop = new PropClass();
         prop.Name = FreeName("Prop");
         prop.Columns = 10;
         prop.StringType = PropStringType.RGB;
         prop.propBoundaryTop = 0.55f;
         prop.propBoundaryBottom = 0.45f;
         preview.Props.Add(prop);
         // FillList selects the new prop, so the grid opens on it straight away.
         FillList(prop);
         return prop;
      }

      /// <summary>Adds an empty group with a free name; its members are checked in the list.</summary>
      public PropGroup AddGroup()
      {
         PropGroup group = new PropGroup();
         group.Name = FreeName("Group");
         preview.Groups.Add(group);
         FillList(group);
         return group;
      }

      /// <summary>A removed prop leaves every group it was in.</summary>
      public void RemoveItem(IPropOrGroup item)
      {
         PropClass prop = item as PropClass;
         if (prop != null)
         {
            preview.Props.Remove(prop);
            foreach (PropGroup g in preview.Groups)
            {
               // Membership is by name, so removing the name is what detaches the prop; groups
               // without that name are left as they were.
               g.PropNames.Remove(prop.Name);
            }
         }
         else
         {
            // Any item that is not a prop is taken to be a group.
            preview.Groups.Remove((PropGroup)item);
         }
         FillList(null);
      }

      private string FreeName(string stem)
      {
         // Counts up from 1 until preview.Find returns null: with Prop 1 and Prop 2 taken the
         // result is Prop 3, and if only Prop 2 exists the result is Prop 1.
         int n = 1;
         while (preview.Find(stem + " " + n) != null)
         {
            n++;
         }
         return stem + " " + n;
      }

      /// <summary>
      /// Copies the settable properties into copy; a group's members are a list of its own.
      /// </summary>
      private static T Copy<T>(T item, T copy)
      {
         // Values are assigned property by property, not cloned. For a group, copy's member list
         // is then cleared and refilled from item's, so restoring also drops members added while
         // editing.
         foreach (PropertyInfo p in typeof(T).GetProperties().Where(p => p.CanRead && p.CanWrite))
         {
            p.SetValue(copy, p.GetValue(item, null), null);
         }
         PropGroup group = item as PropGroup;
         if (group != null)
         {
            (copy as PropGroup).PropNames.Clear();
            (copy as PropGroup).PropNames.AddRange(group.PropNames);
         }
         return copy;
      }

      private void FillList(object selected)
      {
         // Props come before groups. The list holds the objects themselves, and
         // listBoxItems_Format supplies the text shown for each.
         listBoxItems.Items.Clear();
         listBoxItems.Items.AddRange(preview.Props.ToArray());
         listBoxItems.Items.AddRange(preview.Groups.ToArray());
         listBoxItems.SelectedItem = selected;
         // Called directly, so the grid, the member list and selectedName always match the rebuilt
         // list, whether or not the control raised its own event.
         listBoxItems_SelectedIndexChanged(listBoxItems, EventArgs.Empty);
      }

      private void listBoxItems_Format(object sender, ListControlConvertEventArgs e)
      {
         // Marks groups so they stand apart from props in the mixed list.
         e.Value = ((IPropOrGroup)e.ListItem).Name + (e.ListItem is PropGroup ? " (group)" : string.Empty);
      }

      /// <summary>A group's members are checked among the preview's props.</summary>
      private void listBoxItems_SelectedIndexChanged(object sender, EventArgs e)
      {
         propertyGrid1.SelectedObject = listBoxItems.SelectedItem;
         // Taken before any edit, so the rename handler still knows the previous name after the
         // grid has changed it.
         selectedName = listBoxItems.SelectedItem == null ? null : ((IPropOrGroup)listBoxItems.SelectedItem).Name;
         PropGroup group = listBoxItems.SelectedItem as PropGroup;
         // Adding items that are already checked can raise ItemCheck; the flag keeps those events
         // from adding the names to the group again.
         filling = true;
         checkedListBoxMembers.Items.Clear();
         if (group != null)
         {
            foreach (PropClass p in preview.Props)
            {
               checkedListBoxMembers.Items.Add(p.Name, group.PropNames.Contains(p.Name));
            }
         }
         // With a prop or nothing selected, the checklist is empty and disabled.
         checkedListBoxMembers.Enabled = group != null;
         filling = false;
      }

      private void checkedListBoxMembers_ItemCheck(object sender, ItemCheckEventArgs e)
      {
         PropGroup group = listBoxItems.SelectedItem as PropGroup;
         if (filling || group == null)
            return;
         // ItemCheck fires before the state changes, so NewValue, not the current state, tells
         // what the user chose.
         string name = (string)checkedListBoxMembers.Items[e.Index];
         if (e.NewValue == CheckState.Checked)
            group.PropNames.Add(name);
         else
            group.PropNames.Remove(name);
         propertyGrid1.Refresh();
      }

      /// <summary>
      /// Names must stay unique in the preview: a name in use is refused. A renamed prop keeps its
      /// place in its groups. The old name is the one kept at selection (Mono's OldValue already
      /// holds the new one).
      /// </summary>
      private void propertyGrid1_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
      {
         object item = listBoxItems.SelectedItem;
         // The grid has already written the value, so Name is the new one. An edit to any other
         // property leaves it equal to selectedName, and the method returns early.
         string newName = ((IPropOrGroup)item).Name;
         if (newName == selectedName)
            return;
         // The check covers props and groups together and leaves out the item itself by reference:
         // renaming Prop 2 to Group 1 is refused while a group has that name.
         if (string.IsNullOrWhiteSpace(newName) || preview.Props.Cast<IPropOrGroup>().Concat(preview.Groups).Any(i => i != item && i.Name == newName))
         {
            MessageBox.Show(this, "\"" + newName + "\" is empty or already in use.", "Preview Design");
            // Writes the old name back through the descriptor of the edited property.
            e.ChangedItem.PropertyDescriptor.SetValue(item, selectedName);
         }
         else if (item is PropClass)
         {
            // Groups list members by name, so every group holding the old name gets the new one at
            // the same index, which keeps member order.
            foreach (PropGroup g in preview.Groups)
            {
               int i = g.PropNames.IndexOf(selectedName);
               if (i >= 0)
                  g.PropNames[i] = newName;
            }
         }
         // Reselecting through FillList resets selectedName to the name now in force.
         FillList(item);
      }

      private void buttonAddProp_Click(object sender, EventArgs e)
      {
         AddProp();
      }

      private void buttonAddGroup_Click(object sender, EventArgs e)
      {
         AddGroup();
      }

      private void buttonRemove_Click(object sender, EventArgs e)
      {
         if (listBoxItems.SelectedItem != null)
            RemoveItem((IPropOrGroup)listBoxItems.SelectedItem);
      }

      private void buttonBackground_Click(object sender, EventArgs e)
      {
         using (OpenFileDialog dlg = new OpenFileDialog())
         {
            dlg.Filter = "Picture Files (*.jpg, *.png, *.bmp, *.gif)|*.jpg;*.jpeg;*.png;*.bmp;*.gif|All files (*.*)|*.*";
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
               // The path reaches the preview at once; on Cancel, FormClosed puts savedBackground
               // back.
               preview.BackgroundFile = textBoxBackground.Text = dlg.FileName;
            }
         }
      }

      private void buttonNoBackground_Click(object sender, EventArgs e)
      {
         preview.BackgroundFile = textBoxBackground.Text = string.Empty;
      }

      private void numericUpDownAspect_ValueChanged(object sender, EventArgs e)
      {
         // Each user change writes through at once; Cancel restores the ratio saved at opening.
         if (!filling)
            preview.AspectRatio = (double)numericUpDownAspect.Value;
      }

      private void FormPreviewDesign_FormClosed(object sender, FormClosedEventArgs e)
      {
         // Any result other than OK counts as Cancel, including closing the window any other way.
         if (DialogResult != DialogResult.OK)
         {
            // Values are copied back into the original objects, not swapped for the snapshots, so
            // references held outside the form stay valid. This relies on each saved list matching
            // its original list in order and length, as built in the constructor.
            for (int i = 0; i < originalProps.Count; i++)
            {
               Copy(savedProps[i], originalProps[i]);
            }
            for (int i = 0; i < originalGroups.Count; i++)
            {
               Copy(savedGroups[i], originalGroups[i]);
            }
            // Resetting the lists to exactly the originals drops items added here and brings back
            // removed ones, in their first order.
            preview.Props.Clear();
            preview.Props.AddRange(originalProps);
            preview.Groups.Clear();
            preview.Groups.AddRange(originalGroups);
            preview.BackgroundFile = savedBackground;
            preview.AspectRatio = savedAspectRatio;
         }
      }

      #region Designer
      /// <summary>
      /// Value is set before ValueChanged is attached, so the designer's starting value raises no
      /// event; the handler would otherwise run before preview is assigned.
      /// </summary>
      private void InitializeComponent()
      {
         this.listBoxItems = new System.Windows.Forms.ListBox();
         this.buttonAddProp = new System.Windows.Forms.Button();
         this.buttonAddGroup = new System.Windows.Forms.Button();
         this.buttonRemove = new System.Windows.Forms.Button();
         this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
         this.labelMembers = new System.Windows.Forms.Label();
         this.checkedListBoxMembers = new System.Windows.Forms.CheckedListBox();
         this.labelBackground = new System.Windows.Forms.Label();
         this.textBoxBackground = new System.Windows.Forms.TextBox();
         this.buttonBackground = new System.Windows.Forms.Button();
         this.buttonNoBackground = new System.Windows.Forms.Button();
         this.labelAspect = new System.Windows.Forms.Label();
         this.numericUpDownAspect = new System.Windows.Forms.NumericUpDown();
         this.buttonOK = new System.Windows.Forms.Button();
         this.buttonCancel = new System.Windows.Forms.Button();
         ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAspect)).BeginInit();
         this.SuspendLayout();
         // 
         // listBoxItems
         // 
         this.listBoxItems.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
         this.listBoxItems.FormattingEnabled = true;
         this.listBoxItems.IntegralHeight = false;
         this.listBoxItems.Location = new System.Drawing.Point(12, 12);
         this.listBoxItems.Name = "listBoxItems";
         this.listBoxItems.Size = new System.Drawing.Size(200, 340);
         this.listBoxItems.TabIndex = 0;
         this.listBoxItems.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.listBoxItems_Format);
         this.listBoxItems.SelectedIndexChanged += new System.EventHandler(this.listBoxItems_SelectedIndexChanged);
         // 
         // buttonAddProp
         // 
         this.buttonAddProp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
         this.buttonAddProp.Location = new System.Drawing.Point(12, 358);
         this.buttonAddProp.Name = "buttonAddProp";
         this.buttonAddProp.Size = new System.Drawing.Size(64, 23);
         this.buttonAddProp.TabIndex = 1;
         this.buttonAddProp.Text = "Add Prop";
         this.buttonAddProp.Click += new System.EventHandler(this.buttonAddProp_Click);
         // 
         // buttonAddGroup
         // 
         this.buttonAddGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
         this.buttonAddGroup.Location = new System.Drawing.Point(80, 358);
         this.buttonAddGroup.Name = "buttonAddGroup";
         this.buttonAddGroup.Size = new System.Drawing.Size(70, 23);
         this.buttonAddGroup.TabIndex = 2;
         this.buttonAddGroup.Text = "Add Group";
         this.buttonAddGroup.Click += new System.EventHandler(this.buttonAddGroup_Click);
         // 
         // buttonRemove
         // 
         this.buttonRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
         this.buttonRemove.Location = new System.Drawing.Point(154, 358);
         this.buttonRemove.Name = "buttonRemove";
         this.buttonRemove.Size = new System.Drawing.Size(58, 23);
         this.buttonRemove.TabIndex = 3;
         this.buttonRemove.Text = "Remove";
         this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
         // 
         // propertyGrid1
         // 
         this.propertyGrid1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
         this.propertyGrid1.Location = new System.Drawing.Point(220, 12);
         this.propertyGrid1.Name = "propertyGrid1";
         this.propertyGrid1.Size = new System.Drawing.Size(340, 369);
         this.propertyGrid1.TabIndex = 4;
         this.propertyGrid1.ToolbarVisible = false;
         this.propertyGrid1.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGrid1_PropertyValueChanged);
         // 
         // labelMembers
         // 
         this.labelMembers.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
         this.labelMembers.AutoSize = true;
         this.labelMembers.Location = new System.Drawing.Point(568, 12);
         this.labelMembers.Name = "labelMembers";
         this.labelMembers.Text = "Props of the group:";
         // 
         // checkedListBoxMembers
         // 
         this.checkedListBoxMembers.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
         this.checkedListBoxMembers.CheckOnClick = true;
         this.checkedListBoxMembers.IntegralHeight = false;
         this.checkedListBoxMembers.Location = new System.Drawing.Point(571, 30);
         this.checkedListBoxMembers.Name = "checkedListBoxMembers";
         this.checkedListBoxMembers.Size = new System.Drawing.Size(181, 351);
         this.checkedListBoxMembers.TabIndex = 5;
         this.checkedListBoxMembers.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBoxMembers_ItemCheck);
         // 
         // labelBackground
         // 
         this.labelBackground.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
         this.labelBackground.AutoSize = true;
         this.labelBackground.Location = new System.Drawing.Point(12, 397);
         this.labelBackground.Name = "labelBackground";
         this.labelBackground.Text = "Background:";
         // 
         // textBoxBackground
         // 
         this.textBoxBackground.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
         this.textBoxBackground.Location = new System.Drawing.Point(100, 394);
         this.textBoxBackground.Name = "textBoxBackground";
         this.textBoxBackground.ReadOnly = true;
         this.textBoxBackground.Size = new System.Drawing.Size(490, 20);
         this.textBoxBackground.TabIndex = 6;
         // 
         // buttonBackground
         // 
         this.buttonBackground.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
         this.buttonBackground.Location = new System.Drawing.Point(596, 392);
         this.buttonBackground.Name = "buttonBackground";
         this.buttonBackground.Size = new System.Drawing.Size(75, 23);
         this.buttonBackground.TabIndex = 7;
         this.buttonBackground.Text = "Browse...";
         this.buttonBackground.Click += new System.EventHandler(this.buttonBackground_Click);
         // 
         // buttonNoBackground
         // 
         this.buttonNoBackground.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
         this.buttonNoBackground.Location = new System.Drawing.Point(677, 392);
         this.buttonNoBackground.Name = "buttonNoBackground";
         this.buttonNoBackground.Size = new System.Drawing.Size(75, 23);
         this.buttonNoBackground.TabIndex = 8;
         this.buttonNoBackground.Text = "None";
         this.buttonNoBackground.Click += new System.EventHandler(this.buttonNoBackground_Click);
         // 
         // labelAspect
         // 
         this.labelAspect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
         this.labelAspect.AutoSize = true;
         this.labelAspect.Location = new System.Drawing.Point(12, 429);
         this.labelAspect.Name = "labelAspect";
         this.labelAspect.Text = "Aspect ratio:";
         // 
         // numericUpDownAspect
         // 
         this.numericUpDownAspect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
         this.numericUpDownAspect.DecimalPlaces = 2;
         this.numericUpDownAspect.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
         this.numericUpDownAspect.Location = new System.Drawing.Point(100, 426);
         this.numericUpDownAspect.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
         this.numericUpDownAspect.Minimum = new decimal(new int[] { 1, 0, 0, 65536 });
         this.numericUpDownAspect.Name = "numericUpDownAspect";
         this.numericUpDownAspect.Size = new System.Drawing.Size(80, 20);
         this.numericUpDownAspect.TabIndex = 9;
         this.numericUpDownAspect.Value = new decimal(new int[] { 1, 0, 0, 0 });
         this.numericUpDownAspect.ValueChanged += new System.EventHandler(this.numericUpDownAspect_ValueChanged);
         // 
         // buttonOK
         // 
         this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
         this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
         this.buttonOK.Location = new System.Drawing.Point(596, 426);
         this.buttonOK.Name = "buttonOK";
         this.buttonOK.Size = new System.Drawing.Size(75, 23);
         this.buttonOK.TabIndex = 10;
         this.buttonOK.Text = "OK";
         // 
         // buttonCancel
         // 
         this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
         this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         this.buttonCancel.Location = new System.Drawing.Point(677, 426);
         this.buttonCancel.Name = "buttonCancel";
         this.buttonCancel.Size = new System.Drawing.Size(75, 23);
         this.buttonCancel.TabIndex = 11;
         this.buttonCancel.Text = "Cancel";
         // 
         // FormPreviewDesign
         // 
         this.AcceptButton = this.buttonOK;
         this.CancelButton = this.buttonCancel;
         this.ClientSize = new System.Drawing.Size(764, 461);
         this.Controls.Add(this.listBoxItems);
         this.Controls.Add(this.buttonAddProp);
         this.Controls.Add(this.buttonAddGroup);
         this.Controls.Add(this.buttonRemove);
         this.Controls.Add(this.propertyGrid1);
         this.Controls.Add(this.labelMembers);
         this.Controls.Add(this.checkedListBoxMembers);
         this.Controls.Add(this.labelBackground);
         this.Controls.Add(this.textBoxBackground);
         this.Controls.Add(this.buttonBackground);
         this.Controls.Add(this.buttonNoBackground);
         this.Controls.Add(this.labelAspect);
         this.Controls.Add(this.numericUpDownAspect);
         this.Controls.Add(this.buttonOK);
         this.Controls.Add(this.buttonCancel);
         this.MinimizeBox = false;
         this.Name = "FormPreviewDesign";
         this.SaveLocationID = "FormPreviewDesign";
         this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
         this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormPreviewDesign_FormClosed);
         ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAspect)).EndInit();
         this.ResumeLayout(false);
         this.PerformLayout();
      }

      private System.Windows.Forms.ListBox listBoxItems;
      private System.Windows.Forms.Button buttonAddProp;
      private System.Windows.Forms.Button buttonAddGroup;
      private System.Windows.Forms.Button buttonRemove;
      private System.Windows.Forms.PropertyGrid propertyGrid1;
      private System.Windows.Forms.Label labelMembers;
      private System.Windows.Forms.CheckedListBox checkedListBoxMembers;
      private System.Windows.Forms.Label labelBackground;
      private System.Windows.Forms.TextBox textBoxBackground;
      private System.Windows.Forms.Button buttonBackground;
      private System.Windows.Forms.Button buttonNoBackground;
      private System.Windows.Forms.Label labelAspect;
      private System.Windows.Forms.NumericUpDown numericUpDownAspect;
      private System.Windows.Forms.Button buttonOK;
      private System.Windows.Forms.Button buttonCancel;
      #endregion
   }
}
