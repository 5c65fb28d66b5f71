/*
 * Shows a checkable list of the toolbox items found in a set of assemblies, with items already in
 * the toolbox pre-checked, and reports the user's choices through GetToolboxItems. Setting Toolbox
 * refills the assembly collection. That collection's ItemAdded and ItemRangeAdded events pass each
 * assembly's types to AddType. AddType filters and deduplicates by key, then adds one row per item
 * with its ToolboxItem in the row's Tag. Browsing adds more assemblies the same way, Reset
 * rebuilds the list from the reset toolbox, and selecting a row fills the detail group box from
 * its ToolboxItem.
 */
using Obnevio;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Obnevio.UI.Toolbox
{
    /// <summary>
    /// The ChooseItemsDialog lets the user choose which items appear in the toolbox.
    /// </summary>
    public class ChooseItemsDialog : Form
    {
        /// <summary>
        /// The toolbox being edited: it decides which types are allowed and supplies their item
        /// info, and its current Items decide which rows start checked.
        /// </summary>
        private Toolbox toolbox;

        // Disable the code analysis warning since this is standard pattern to disable designer
        // created components.
#pragma warning disable CA2213 // Disposable fields should be disposed
        private IContainer components;
        private Button cancelButton;
        private Button okButton;
        private Button resetButton;
        /// <summary>
        /// Detail-view list with checkboxes, sorted ascending; each row holds a ToolboxItem in Tag,
        /// with sub-items for category, assembly name and assembly version after the name.
        /// </summary>
        private CustomListView Items;
        private ColumnHeader nameColumn;
        private ColumnHeader categoryColumn;
        private ColumnHeader assemblyNameColumn;
        private ColumnHeader assemblyVersionColumn;
        private Button browseButton;
        private RtlGroupBox ItemGroupBox;
        private PictureBox ItemImage;
        private Label ItemDescription;
        private Button helpButton;
        private Button selectAllButton;
#pragma warning restore CA2213 // Disposable fields should be disposed

        // These assemblies have already had their toolbox items added to
        // the list.
        private AssemblyCollection assemblies = new AssemblyCollection();

        // Construct a new ChooseItemsDialog.
        public ChooseItemsDialog(Toolbox toolbox)
        {
            InitializeComponent();
            // Handlers are attached before Toolbox is set below, so the AddRange done by the
            // setter already raises ItemRangeAdded and fills the list.
            this.assemblies.ItemAdded +=
                new NoisyList<Assembly>.ItemAddedEventHandler(Assemblies_ItemAdded);
            this.assemblies.ItemRangeAdded +=
                new NoisyList<Assembly>.ItemRangeAddedEventHandler(Assemblies_ItemRangeAdded);
            this.Toolbox = toolbox;

            // Registers this form under the Tasks_1009_AddToolboxItems help topic;
            // helpButton_Click later calls ShowHelp with this form.
            DordaRio.RegisterControl(this, DordaRio.HelpTopicIndex.Tasks_1009_AddToolboxItems);
        }

        /// <summary>
        /// Sizes each column to the wider of its header and its content. With a header 80 pixels
        /// wide and content needing 50, the content pass shrinks the column to 50, which is below
        /// 80, so it is resized back to the header.
        /// </summary>
        private void ChooseItemsDialog2_Shown(object sender, EventArgs e)
        {
            for (int i = 0; i < Items.Columns.Count; i++)
            {
                Items.Columns[i].AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
                int headerWidth = Items.Columns[i].Width;
                Items.Columns[i].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
                if (Items.Columns[i].Width < headerWidth)
                {
                    Items.Columns[i].AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
                }
            }
        }

        /// <summary>
        /// Adding to this collection, singly or by range, lists the new assemblies' toolbox items.
        /// </summary>
        public AssemblyCollection Assemblies { get { return this.assemblies; } }

        public Toolbox Toolbox
        {
            get { return this.toolbox; }
            set
            {
                // Assigning the same toolbox again does nothing, while a different one clears and
                // refills the assemblies. Rows already listed are left in place, and AddType skips
                // any key already present.
                if (this.toolbox != value)
                {
                    this.toolbox = value;
                    this.Assemblies.Clear();
                    this.Assemblies.AddRange(this.toolbox.Assemblies);
                }
            }
        }

        /// <summary>
        /// Go through the Items listview and turn each one into a Pair of item and whether it's checked.
        /// </summary>
        public List<Pair<ToolboxItem, bool>> GetToolboxItems()
        {
            // Returns every row, checked or not, in the list's ascending order, pairing each row's
            // Tag with its Checked state; the cast relies on every row having come from AddType.
            List<Pair<ToolboxItem, bool>> toolboxItems = new List<Pair<ToolboxItem, bool>>();
            foreach (ListViewItem item in Items.Items)
            {
                toolboxItems.Add(new Pair<ToolboxItem, bool>((ToolboxItem)item.Tag, item.Checked));
            }
            return toolboxItems;
        }

        /// <summary>
        /// Add toolbox items for the specified type.
        /// Don't add duplicates or toolbox items that are disallowed.
        /// Make sure it's checked if it's already in the toolbox.
        /// </summary>
        private void AddType(Type type)
        {
            // Don't add types that aren't supposed to be in the toolbox
            if (toolbox.IsItemAllowed(type.AssemblyQualifiedName))
            {
                // A type that is allowed but yields no item info adds no row.
                Obnevio.ComponentModel.ToolboxItemInfo itemInfo = toolbox.GetItemInfo(type.AssemblyQualifiedName);
                if (itemInfo == null)
                {
                    return;
                }

                // make sure the item is not already in the list
                foreach (ListViewItem item in Items.Items)
                {
                    // Duplicates are matched by Key, so the same item reached through a second
                    // assembly, or an assembly added twice, adds no second row.
                    if (((ToolboxItem)item.Tag).Key == itemInfo.Key)
                    {
                        return;
                    }
                }

                // Check the item in listview if the item is already in the toolbox.
                // We also don't want to alter any previous properties of tools that
                // are already in the toolbox, so we keep track of the data object
                // that gets passed on by scanning the toolbox.
                ListViewItem listViewItem = new ListViewItem();
                // Reusing the toolbox's own ToolboxItem keeps its current properties. The loop
                // does not stop at the first match, so if several items share the key, the last
                // one is kept.
                ToolboxItem tempToolboxItem = null;
                foreach (ToolboxItem toolboxItem in toolbox.Items)
                {
                    if (toolboxItem.Key == itemInfo.Key)
                    {
                        tempToolboxItem = toolboxItem;
                        listViewItem.Checked = true;
                    }
                }
                if (tempToolboxItem == null)
                {
                    // Items not yet in the toolbox get a new ToolboxItem built from the item info
                    // and start unchecked.
                    tempToolboxItem = new ToolboxItem(toolbox, itemInfo.Name, itemInfo.Category, itemInfo.Key, itemInfo.Description, itemInfo.Image, itemInfo.Data);
                }

                // Set our Item properties.
                listViewItem.Text = tempToolboxItem.Name;
                listViewItem.SubItems.Add(tempToolboxItem.Category);
                listViewItem.SubItems.Add(TypeGetter.GetAssemblyName(type));
                listViewItem.SubItems.Add(TypeGetter.GetAssemblyVersion(type));
                listViewItem.ToolTipText = tempToolboxItem.ToolTipText;
                listViewItem.Tag = tempToolboxItem; // store ToolboxItem in Tag

                // add the new item
                Items.Items.Add(listViewItem);
            }
        }

        // add toolbox items for the specified array of types
        private void AddTypes(Type[] types)
        {
            foreach (Type type in types)
            {
                AddType(type);
            }
        }

        /// <summary>
        /// Add ToolboxItems created for each Type in the added assembly.
        /// </summary>
        private void Assemblies_ItemAdded(object sender, NoisyList<Assembly>.ItemAddedEventArgs e)
        {
            // Raised by a single Add, as browseButton_Click does for each chosen file.
            AddTypes(e.Item.GetTypes());
        }

        /// <summary>
        /// Add ToolboxItems created for each Type in the added assemblies.
        /// </summary>
        private void Assemblies_ItemRangeAdded(object sender, NoisyList<Assembly>.ItemRangeAddedEventArgs e)
        {
            // Raised by AddRange, as in the Toolbox setter and resetButton_Click; assemblies are
            // scanned in collection order.
            foreach (Assembly assembly in e.Collection)
            {
                AddTypes(assembly.GetTypes());
            }
        }

        /// <summary>
        /// Update selected item's name, image, and description.
        /// </summary>
        private void Items_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The detail pane shows only the first selected row. An empty tooltip shows the
            // NoDescription text, and no selection resets the pane to the default browse text.
            if (Items.SelectedItems.Count > 0)
            {
                ToolboxItem toolboxItem = ((ToolboxItem)Items.SelectedItems[0].Tag);
                ItemGroupBox.Text = toolboxItem.Name;
                ItemImage.Image = toolboxItem.Image;
                ItemDescription.Text = String.IsNullOrEmpty(toolboxItem.ToolTipText)
                    ? ToolboxResources.NoDescription : toolboxItem.ToolTipText;
            }
            else
            {
                ItemGroupBox.Text = string.Empty;
                ItemImage.Image = null;
                ItemDescription.Text = ToolboxResources.BrowseDialogDefaultText;
            }
        }

        /// <summary>
        /// Show the browse dialog an load assemblies that the user selects.
        /// </summary>
        private void browseButton_Click(object sender, EventArgs e)
        {
            // Several files can be chosen at once; each accepted file is loaded and added to
            // Assemblies, whose ItemAdded handler lists its types.
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // Browsing starts in Obnevio\Workflow\Activities under the common program files
            // folder.
            openFileDialog.InitialDirectory = Environment.GetFolderPath(
                    Environment.SpecialFolder.CommonProgramFiles) + @"\Obnevio\Workflow\Activities";
            openFileDialog.Filter = ToolboxResources.BrowseDialogFilter;
            openFileDialog.FilterIndex = 1;
            openFileDialog.Multiselect = true;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                foreach (string fileName in openFileDialog.FileNames)
                {
                    this.Assemblies.Add(Assembly.LoadFile(fileName));
                }
            }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // The result is set before closing so the caller's ShowDialog returns OK.
            this.DialogResult = DialogResult.OK;
            Close();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            Close();
        }

        private void resetButton_Click(object sender, EventArgs e)
        {
            // The toolbox is reset first so its Assemblies reflect the reset state. The list is
            // cleared before the assemblies are re-added because AddType skips keys already
            // listed, so old rows would otherwise keep their previous checked state.
            this.toolbox.ResetToolbox();
            this.Items.Items.Clear();
            this.Assemblies.Clear();
            this.Assemblies.AddRange(this.toolbox.Assemblies);
        }

        private void selectAllButton_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in Items.Items)
            {
                // Only the checkboxes change here; nothing reaches the toolbox unless a caller
                // reads GetToolboxItems.
                item.Checked = true;
            }
        }

        private void helpButton_Click(object sender, EventArgs e)
        {
            DordaRio.ShowHelp(this);
        }

        #region Standard Windows Form Class Implementation

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

#pragma warning disable CA1502, MA0051
        /// <summary>
        /// Designer layout: texts and positions come from the form's resources, okButton and
        /// cancelButton act as the accept and cancel buttons, and Shown runs the column sizing once
        /// the list is filled.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseItemsDialog));
            cancelButton = new Button();
            okButton = new Button();
            resetButton = new Button();
            Items = new CustomListView();
            nameColumn = new ColumnHeader();
            categoryColumn = new ColumnHeader();
            assemblyNameColumn = new ColumnHeader();
            assemblyVersionColumn = new ColumnHeader();
            browseButton = new Button();
            ItemGroupBox = new RtlGroupBox();
            ItemDescription = new Label();
            ItemImage = new PictureBox();
            helpButton = new Button();
            selectAllButton = new Button();
            ItemGroupBox.SuspendLayout();
            ((ISupportInitialize)ItemImage).BeginInit();
            SuspendLayout();
            // 
            // cancelButton
            // 
            resources.ApplyResources(cancelButton, "cancelButton");
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Name = "cancelButton";
            cancelButton.UseVisualStyleBackColor = true;
            cancelButton.Click += new EventHandler(cancelButton_Click);
            // 
            // okButton
            // 
            resources.ApplyResources(okButton, "okButton");
            okButton.Name = "okButton";
            okButton.UseVisualStyleBackColor = true;
            okButton.Click += new EventHandler(okButton_Click);
            // 
            // resetButton
            // 
            resources.ApplyResources(resetButton, "resetButton");
            resetButton.Name = "resetButton";
            resetButton.UseVisualStyleBackColor = true;
            resetButton.Click += new EventHandler(resetButton_Click);
            // 
            // Items
            // 
            resources.ApplyResources(Items, "Items");
            Items.CheckBoxes = true;
            Items.Columns.AddRange(new ColumnHeader[] {
            nameColumn,
            categoryColumn,
            assemblyNameColumn,
            assemblyVersionColumn});
            Items.FullRowSelect = true;
            Items.Name = "Items";
            Items.ShowGroups = false;
            Items.ShowItemToolTips = true;
            Items.Sorting = SortOrder.Ascending;
            Items.UseCompatibleStateImageBehavior = false;
            Items.View = View.Details;
            Items.SelectedIndexChanged += new EventHandler(Items_SelectedIndexChanged);
            // 
            // nameColumn
            // 
            resources.ApplyResources(nameColumn, "nameColumn");
            // 
            // categoryColumn
            // 
            resources.ApplyResources(categoryColumn, "categoryColumn");
            // 
            // assemblyNameColumn
            // 
            resources.ApplyResources(assemblyNameColumn, "assemblyNameColumn");
            // 
            // assemblyVersionColumn
            // 
            resources.ApplyResources(assemblyVersionColumn, "assemblyVersionColumn");
            // 
            // browseButton
            // 
            resources.ApplyResources(browseButton, "browseButton");
            browseButton.Name = "browseButton";
            browseButton.UseVisualStyleBackColor = true;
            browseButton.Click += new EventHandler(browseButton_Click);
            // 
            // ItemGroupBox
            // 
            resources.ApplyResources(ItemGroupBox, "ItemGroupBox");
            ItemGroupBox.Controls.Add(ItemDescription);
            ItemGroupBox.Controls.Add(ItemImage);
            ItemGroupBox.Name = "ItemGroupBox";
            ItemGroupBox.TabStop = false;
            // 
            // ItemDescription
            // 
            resources.ApplyResources(ItemDescription, "ItemDescription");
            ItemDescription.Name = "ItemDescription";
            // 
            // ItemImage
            // 
            resources.ApplyResources(ItemImage, "ItemImage");
            ItemImage.Name = "ItemImage";
            ItemImage.TabStop = false;
            // 
            // helpButton
            // 
            resources.ApplyResources(helpButton, "helpButton");
            helpButton.Name = "helpButton";
            helpButton.UseVisualStyleBackColor = true;
            helpButton.Click += new EventHandler(helpButton_Click);
            // 
            // selectAllButton
            // 
            resources.ApplyResources(selectAllButton, "selectAllButton");
            selectAllButton.Name = "selectAllButton";
            selectAllButton.UseVisualStyleBackColor = true;
            selectAllButton.Click += new EventHandler(selectAllButton_Click);
            // 
            // ChooseItemsDialog
            // 
            this.AcceptButton = okButton;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = cancelButton;
            Controls.Add(selectAllButton);
            Controls.Add(helpButton);
            Controls.Add(ItemGroupBox);
            Controls.Add(Items);
            Controls.Add(browseButton);
            Controls.Add(resetButton);
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            Name = "ChooseItemsDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Shown += new EventHandler(ChooseItemsDialog2_Shown);
            ItemGroupBox.ResumeLayout(false);
            ((ISupportInitialize)ItemImage).EndInit();
            ResumeLayout(false);
            PerformLayout();

        }
#pragma warning restore CA1502, MA0051

        #endregion
    }
}
