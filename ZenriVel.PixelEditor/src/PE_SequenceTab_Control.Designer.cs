using System;
using System.Drawing;
using System.Windows.Forms;
using OpenTK;
using ZenriVel.PixelEditor.Controls;
using ZenriVel.PixelEditor.Properties;

namespace ZenriVel.PixelEditor
{
    public partial class PE_SequenceTab_Control
    {
        private static ToolStripMenuItem NewMenuItem(string text, EventHandler click)
        {
            return new ToolStripMenuItem(text, null, click);
        }

        /// <summary>
        /// Items are added after the strip is made: Mono's constructors that take items leave
        /// them without an owner, and an item without one paints nothing.
        /// </summary>
        private static ToolStrip NewToolStrip(params ToolStripItem[] items)
        {
            ToolStrip strip = new ToolStrip { Dock = DockStyle.None, GripStyle = ToolStripGripStyle.Hidden };
            strip.Items.AddRange(items);
            return strip;
        }

        /// <summary>
        /// A column of three rows: the timeline's height (set again by WaveformHeight), the rest,
        /// and the horizontal scroll bar's height, so the list's rows and the grid's line up.
        /// </summary>
        private static TableLayoutPanel NewColumnPanel(int columns)
        {
            TableLayoutPanel panel = new TableLayoutPanel { Dock = DockStyle.Fill, Margin = new Padding(0), ColumnCount = columns, RowCount = 3 };
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, SystemInformation.VerticalScrollBarWidth));
            panel.RowStyles.Add(new RowStyle(SizeType.Absolute, 24));
            panel.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            panel.RowStyles.Add(new RowStyle(SizeType.Absolute, SystemInformation.HorizontalScrollBarHeight));
            return panel;
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip1 = new ToolTip(this.components);
            this.fontDialog1 = new FontDialog();
            this.timerDrag = new System.Windows.Forms.Timer(this.components) { Interval = 100 };
            this.timerDrag.Tick += new EventHandler(this.timerDrag_Tick);

            // select mode
            this.toolStripRadioButtonSelect = new ToolStripRadioButton { Text = "Select", Checked = true };
            this.toolStripRadioButtonOn = new ToolStripRadioButton { Text = "On" };
            this.toolStripRadioButtonOff = new ToolStripRadioButton { Text = "Off" };
            this.toolStripRadioButtonFadeUp = new ToolStripRadioButton { Text = "Fade Up" };
            this.toolStripRadioButtonFadeDown = new ToolStripRadioButton { Text = "Fade Down" };
            this.toolStripSelectMode = NewToolStrip(this.toolStripRadioButtonSelect, this.toolStripRadioButtonOn,
                this.toolStripRadioButtonOff, this.toolStripRadioButtonFadeUp, this.toolStripRadioButtonFadeDown);

            // edit
            this.cutToolStripButton = new ToolStripButton("Cut", Resources.tsCut, this.cutToolStripButton_Click);
            this.copyToolStripButton = new ToolStripButton("Copy", Resources.tsCopy, this.copyToolStripButton_Click);
            this.toolStripMenuItemPasteByCell = new ToolStripMenuItem("Paste By Cell", null, this.toolStripMenuItemPasteByCell_Click) { CheckOnClick = true, Checked = true };
            this.toolStripMenuItemPasteByTime = new ToolStripMenuItem("Paste By Time", null, this.toolStripMenuItemPasteByTime_Click) { CheckOnClick = true };
            this.toolStripMenuItemStretchToFit = new ToolStripMenuItem("Stretch To Fit", null, this.toolStripMenuItemStretchToFit_Click) { CheckOnClick = true };
            this.toolStripMenuItemRepeatToFit = new ToolStripMenuItem("Repeat To Fit", null, this.toolStripMenuItemRepeatToFit_Click) { CheckOnClick = true };
            this.toolStripSplitButtonPaste = new ToolStripSplitButton("Paste", Resources.tsPaste);
            this.toolStripSplitButtonPaste.DropDownItems.AddRange(new ToolStripItem[] { this.toolStripMenuItemPasteByCell,
                this.toolStripMenuItemPasteByTime, this.toolStripMenuItemStretchToFit, this.toolStripMenuItemRepeatToFit });
            this.toolStripSplitButtonPaste.ButtonClick += new EventHandler(this.toolStripSplitButtonPaste_ButtonClick);
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.toolStripButtonUndo = new ToolStripButton("Undo", Resources.Undo, this.toolStripButtonUndo_Click);
            this.toolStripButtonRedo = new ToolStripButton("Redo", Resources.Redo, this.toolStripButtonRedo_Click);
            this.toolStripButtonUndo.Enabled = false;
            this.toolStripButtonRedo.Enabled = false;
            this.toolStripSeparator5 = new ToolStripSeparator();
            this.toolStripButtonZoomOut = new ToolStripButton("Zoom Out", null, this.toolStripButtonZoomOut_Click);
            this.toolStripButtonZoomIn = new ToolStripButton("Zoom In", null, this.toolStripButtonZoomIn_Click);
            this.helpToolStripButton = new ToolStripButton("?", null, this.helpToolStripButton_Click);
            this.toolStrip2 = NewToolStrip(this.cutToolStripButton, this.copyToolStripButton, this.toolStripSplitButtonPaste,
                this.toolStripSeparator1, this.toolStripButtonUndo, this.toolStripButtonRedo, this.toolStripSeparator5,
                this.toolStripButtonZoomOut, this.toolStripButtonZoomIn, this.helpToolStripButton);

            // playback
            this.toolStripButtonPlayAll = new ToolStripButton("Play All", Resources.play_all, this.toolStripButtonPlayAll_Click);
            this.toolStripButtonPlayFromHere = new ToolStripButton("Play From Here", Resources.play_from_here, this.toolStripButtonPlayFromHere_Click);
            this.toolStripButtonPlayToHere = new ToolStripButton("Play To Here", Resources.play_to_here, this.toolStripButtonPlayToHere_Click);
            this.toolStripButtonPlayVisible = new ToolStripButton("Play Visible", Resources.play_visible, this.toolStripButtonPlayVisible_Click);
            this.toolStripButtonPause = new ToolStripButton("Pause", Resources.pause, this.toolStripButtonPause_Click);
            this.toolStripButtonStop = new ToolStripButton("Stop", Resources.stop, this.buttonStop_Click);
            this.toolStripButtonPause.Enabled = false;
            this.toolStripPlayButtons = NewToolStrip(this.toolStripButtonPlayAll, this.toolStripButtonPlayFromHere, this.toolStripButtonPlayToHere,
                this.toolStripButtonPlayVisible, this.toolStripButtonPause, this.toolStripButtonStop);

            // effect
            this.toolStripButtonEffectGen = new ToolStripButton("Effect...", null, this.buttonEffect_Click);
            this.toolStripEffectButton = NewToolStrip(this.toolStripButtonEffectGen);
            this.toolStripLabelEffectDescription = new ToolStripLabel("No Effect Selected");
            this.toolStripEffectDescription = NewToolStrip(this.toolStripLabelEffectDescription);

            // prop view
            this.addViewToolStripMenuItem = NewMenuItem("Add View...", this.addViewToolStripMenuItem_Click);
            this.updateViewToolStripMenuItem = NewMenuItem("Update View", this.updateViewToolStripMenuItem_Click);
            this.deleteViewToolStripMenuItem = NewMenuItem("Delete View", this.deleteViewToolStripMenuItem_Click);
            this.toolStripDropDownButtonPropView = new ToolStripDropDownButton("Prop View");
            this.toolStripDropDownButtonPropView.DropDownItems.AddRange(new ToolStripItem[] { this.addViewToolStripMenuItem,
                this.updateViewToolStripMenuItem, this.deleteViewToolStripMenuItem });
            this.toolStripComboBoxPropView = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            this.toolStripPropView = NewToolStrip(this.toolStripDropDownButtonPropView, this.toolStripComboBoxPropView);

            // timing grid
            this.lockTimingsToolStripMenuItem1 = NewMenuItem("Lock Timings", this.lockTimingsToolStripMenuItem1_Click);
            this.dragEventsWithTimingsToolStripMenuItem1 = NewMenuItem("Drag Events With Timings", this.dragEventsWithTimingsToolStripMenuItem1_Click);
            this.toolStripDropDownButtonTimingGrid = new ToolStripDropDownButton("Timing Grid");
            this.toolStripDropDownButtonTimingGrid.DropDownItems.AddRange(new ToolStripItem[] { this.lockTimingsToolStripMenuItem1,
                this.dragEventsWithTimingsToolStripMenuItem1 });
            this.toolStripDropDownButtonTimingGrid.DropDownOpening += new EventHandler(this.toolStripSplitButtonTimingGrid_DropDownOpening);
            this.toolStripComboBoxTimingGrid = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            this.toolStripTimingGrid = NewToolStrip(this.toolStripDropDownButtonTimingGrid, this.toolStripComboBoxTimingGrid);

            // preview
            this.toolStripPictureBoxPreviewCalc = new ToolStripPictureBox { PictureBoxImage = Resources.QuestionMark };
            this.previewDesignToolStripMenuItem = NewMenuItem("Design View", this.previewDesignToolStripMenuItem_Click);
            this.assignPreviewToolStripMenuItem = NewMenuItem("Assign Preview...", this.assignPreviewToolStripMenuItem_Click);
            this.toolStripMenuItem10Pct = NewMenuItem("10%", this.toolStripMenuItem10Pct_Click);
            this.toolStripMenuItem20Pct = NewMenuItem("20%", this.toolStripMenuItem20Pct_Click);
            this.toolStripMenuItem30Pct = NewMenuItem("30%", this.toolStripMenuItem30Pct_Click);
            this.toolStripMenuItem40Pct = NewMenuItem("40%", this.toolStripMenuItem40Pct_Click);
            this.toolStripMenuItem50Pct = NewMenuItem("50%", this.toolStripMenuItem50Pct_Click);
            this.toolStripMenuItem60Pct = NewMenuItem("60%", this.toolStripMenuItem60Pct_Click);
            this.toolStripMenuItem70Pct = NewMenuItem("70%", this.toolStripMenuItem70Pct_Click);
            this.toolStripMenuItem80Pct = NewMenuItem("80%", this.toolStripMenuItem80Pct_Click);
            this.toolStripMenuItem90Pct = NewMenuItem("90%", this.toolStripMenuItem90Pct_Click);
            this.toolStripMenuItem100Pct = NewMenuItem("100%", this.toolStripMenuItem100Pct_Click);
            this.backgroundImageToolStripMenuItem = new ToolStripMenuItem("Background Brightness", null,
                this.toolStripMenuItem10Pct, this.toolStripMenuItem20Pct, this.toolStripMenuItem30Pct, this.toolStripMenuItem40Pct,
                this.toolStripMenuItem50Pct, this.toolStripMenuItem60Pct, this.toolStripMenuItem70Pct, this.toolStripMenuItem80Pct,
                this.toolStripMenuItem90Pct, this.toolStripMenuItem100Pct);
            this.previewInformationToolStripMenuItem = NewMenuItem("Preview Information", this.previewInformationToolStripMenuItem_Click);
            this.fileReferencesToolStripMenuItem = NewMenuItem("File References", this.fileReferencesToolStripMenuItem_Click);
            this.toolStripSplitButtonPreviewName = new ToolStripSplitButton("No Preview Selected");
            this.toolStripSplitButtonPreviewName.DropDownItems.AddRange(new ToolStripItem[] { this.previewDesignToolStripMenuItem, this.assignPreviewToolStripMenuItem, this.backgroundImageToolStripMenuItem,
                this.previewInformationToolStripMenuItem, this.fileReferencesToolStripMenuItem });
            this.toolStripPreview = NewToolStrip(this.toolStripPictureBoxPreviewCalc, this.toolStripSplitButtonPreviewName);

            // The strips wrap onto as many rows as the width needs, and the panel takes their height.
            FlowLayoutPanel flowToolStrips = new FlowLayoutPanel { Dock = DockStyle.Fill, Margin = new Padding(0) };
            flowToolStrips.Controls.AddRange(new Control[] { this.toolStripSelectMode, this.toolStrip2, this.toolStripEffectButton,
                this.toolStripEffectDescription, this.toolStripPlayButtons, this.toolStripPropView, this.toolStripTimingGrid, this.toolStripPreview });
            this.tableLayoutPanelToolStrips = new TableLayoutPanel { Dock = DockStyle.Fill, Margin = new Padding(0), ColumnCount = 1 };
            this.tableLayoutPanelToolStrips.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            this.tableLayoutPanelToolStrips.Controls.Add(flowToolStrips);
            flowToolStrips.Layout += (sender, e) => this.tableLayoutPanelToolStrips.Height =
                flowToolStrips.GetPreferredSize(new Size(flowToolStrips.Width, 0)).Height;

            // grid context menu
            this.toolStripMenuItemOn = NewMenuItem("On", this.toolStripMenuItemOn_Click);
            this.toolStripMenuItemOff = NewMenuItem("Off", this.toolStripMenuItemOff_Click);
            this.toolStripMenuItemFadeUp = NewMenuItem("Fade Up", this.toolStripMenuItemFadeUp_Click);
            this.toolStripMenuItemFadeDown = NewMenuItem("Fade Down", this.toolStripMenuItemFadeDown_Click);
            this.modifyToolStripMenuItem = NewMenuItem("Modify...", this.modifyToolStripMenuItem_Click);
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.toolStripMenuItemUndo = NewMenuItem("Undo", this.toolStripMenuItemUndo_Click);
            this.toolStripMenuItemRedo = NewMenuItem("Redo", this.toolStripMenuItemRedo_Click);
            this.toolStripMenuItemUndo.Enabled = false;
            this.toolStripMenuItemRedo.Enabled = false;
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.toolStripMenuItemCut = NewMenuItem("Cut", this.toolStripMenuItemCut_Click);
            this.toolStripMenuItemCopy = NewMenuItem("Copy", this.toolStripMenuItemCopy_Click);
            this.toolStripMenuItemPaste = NewMenuItem("Paste", this.toolStripMenuItemPaste_Click);
            this.toolStripSeparator6 = new ToolStripSeparator();
            this.effectToolStripMenuItem = NewMenuItem("Effect", this.toolStripMenuItemSelectEffect_Click);
            this.rowToolStripMenuItem = NewMenuItem("Row", this.toolStripMenuItemSelectRow_Click);
            this.columnToolStripMenuItem = NewMenuItem("Column", this.toolStripMenuItemSelectCol_Click);
            this.allToolStripMenuItem = NewMenuItem("All", this.toolStripMenuItemSelectAll_Click);
            this.selectToolStripMenuItem = new ToolStripMenuItem("Select", null,
                this.effectToolStripMenuItem, this.rowToolStripMenuItem, this.columnToolStripMenuItem, this.allToolStripMenuItem);
            this.addToolStripMenuItem = NewMenuItem("Add", this.toolStripMenuItemTimingMarkAdd_Click);
            this.deleteToolStripMenuItem = NewMenuItem("Delete", this.toolStripMenuItemTimingMarkDelete_Click);
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.lockTimingsToolStripMenuItem = NewMenuItem("Lock Timings", this.lockTimingsToolStripMenuItem_Click);
            this.dragEventsWithTimingsToolStripMenuItem = NewMenuItem("Drag Events With Timings", this.dragEventsWithTimingsToolStripMenuItem_Click);
            this.timingMarkToolStripMenuItem = new ToolStripMenuItem("Timing Mark", null, this.addToolStripMenuItem,
                this.deleteToolStripMenuItem, this.toolStripSeparator2, this.lockTimingsToolStripMenuItem, this.dragEventsWithTimingsToolStripMenuItem);
            this.timingMarkToolStripMenuItem.DropDownOpening += new EventHandler(this.timingMarkToolStripMenuItem_DropDownOpening);
            this.contextMenuStripGrid = new ContextMenuStrip(this.components);
            this.contextMenuStripGrid.Items.AddRange(new ToolStripItem[] { this.toolStripMenuItemOn, this.toolStripMenuItemOff,
                this.toolStripMenuItemFadeUp, this.toolStripMenuItemFadeDown, this.modifyToolStripMenuItem, this.toolStripSeparator3,
                this.toolStripMenuItemUndo, this.toolStripMenuItemRedo, this.toolStripSeparator4, this.toolStripMenuItemCut,
                this.toolStripMenuItemCopy, this.toolStripMenuItemPaste, this.toolStripSeparator6, this.selectToolStripMenuItem,
                this.timingMarkToolStripMenuItem });

            // prop list context menu
            this.playVisibleToolStripMenuItem = NewMenuItem("Play Visible", this.playVisibleToolStripMenuItem_Click);
            this.playFullToolStripMenuItem = NewMenuItem("Play Full", this.playFullToolStripMenuItem_Click);
            this.playToHereToolStripMenuItem = NewMenuItem("Play To Here", this.playToHereToolStripMenuItem_Click);
            this.playToEndToolStripMenuItem = NewMenuItem("Play To End", this.playToEndToolStripMenuItem_Click);
            this.stopToolStripMenuItem = NewMenuItem("Stop", this.stopToolStripMenuItem_Click);
            this.contextMenuStripProps = new ContextMenuStrip(this.components);
            this.contextMenuStripProps.Items.AddRange(new ToolStripItem[] { this.playVisibleToolStripMenuItem,
                this.playFullToolStripMenuItem, this.playToHereToolStripMenuItem, this.playToEndToolStripMenuItem, this.stopToolStripMenuItem });

            // left: the prop list under its button
            this.buttonProps = new Button { Text = "Props", Dock = DockStyle.Fill, Margin = new Padding(0), Enabled = false };
            this.ListBoxProps = new PE_ListBox_NoScroll { Dock = DockStyle.Fill, Margin = new Padding(0), BorderStyle = BorderStyle.None,
                IntegralHeight = false, ContextMenuStrip = this.contextMenuStripProps };
            this.ListBoxProps.MouseMove += new MouseEventHandler(this.ListBoxProps_MouseMove);
            this.tableLayoutPanelLeft = NewColumnPanel(1);
            this.tableLayoutPanelLeft.Controls.Add(this.buttonProps, 0, 0);
            this.tableLayoutPanelLeft.Controls.Add(this.ListBoxProps, 0, 1);

            // right: the timeline (added by Init), the grid and its scroll bars
            this.glControlGrid = new GLControl { Dock = DockStyle.Fill, Margin = new Padding(0), AllowDrop = true, VSync = false,
                ContextMenuStrip = this.contextMenuStripGrid };
            this.glControlGrid.Load += new EventHandler(this.glControlGrid_Load);
            this.glControlGrid.Paint += new PaintEventHandler(this.glControlGrid_Paint);
            this.glControlGrid.Resize += new EventHandler(this.glControlGrid_Resize);
            this.glControlGrid.MouseDown += new MouseEventHandler(this.glControlGrid_MouseDown);
            this.glControlGrid.MouseMove += new MouseEventHandler(this.glControlGrid_MouseMove);
            this.glControlGrid.MouseUp += new MouseEventHandler(this.glControlGrid_MouseUp);
            this.glControlGrid.MouseLeave += new EventHandler(this.glControlGrid_MouseLeave);
            this.glControlGrid.DoubleClick += new EventHandler(this.glControlGrid_DoubleClick);
            this.glControlGrid.DragDrop += new DragEventHandler(this.glControlGrid_DragDrop);
            this.glControlGrid.DragEnter += new DragEventHandler(this.glControlGrid_DragEnter);
            this.vScrollBar1 = new VScrollBar { Dock = DockStyle.Fill, Margin = new Padding(0) };
            this.vScrollBar1.Scroll += new ScrollEventHandler(this.vScrollBar1_Scroll);
            this.hScrollBar1 = new HScrollBar { Dock = DockStyle.Fill, Margin = new Padding(0) };
            this.hScrollBar1.Scroll += new ScrollEventHandler(this.hScrollBar1_Scroll);
            this.tableLayoutPanelRight = NewColumnPanel(2);
            this.tableLayoutPanelRight.Controls.Add(this.glControlGrid, 0, 1);
            this.tableLayoutPanelRight.Controls.Add(this.vScrollBar1, 1, 1);
            this.tableLayoutPanelRight.Controls.Add(this.hScrollBar1, 0, 2);

            this.splitContainer1 = new SplitContainer { Dock = DockStyle.Fill, FixedPanel = FixedPanel.Panel1, Margin = new Padding(0) };
            this.splitContainer1.Panel1.Controls.Add(this.tableLayoutPanelLeft);
            this.splitContainer1.Panel2.Controls.Add(this.tableLayoutPanelRight);

            this.tableLayoutPanelOuter = new TableLayoutPanel { Dock = DockStyle.Fill, Margin = new Padding(0), ColumnCount = 1, RowCount = 2 };
            this.tableLayoutPanelOuter.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.tableLayoutPanelOuter.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            this.tableLayoutPanelOuter.Controls.Add(this.tableLayoutPanelToolStrips, 0, 0);
            this.tableLayoutPanelOuter.Controls.Add(this.splitContainer1, 0, 1);

            this.Controls.Add(this.tableLayoutPanelOuter);
            this.Size = new Size(800, 500);
            this.splitContainer1.SplitterDistance = 200;
        }
    }
}
