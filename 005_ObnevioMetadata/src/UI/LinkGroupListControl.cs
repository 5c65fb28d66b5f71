namespace Obnevio.Metadata.UI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Windows.Forms;
    using Obnevio.Metadata.ComponentModel;
    using Obnevio.Metadata.UI.Properties;

    /// <summary>
    /// Lists the entries of the link group of the current entry, each with the version it is
    /// linked at; a double click opens the entry.
    /// </summary>
    public class LinkGroupListControl : MetadataEditPanelControlBase, ICustomCategoryControl
    {
        private string category = Resources.Category_Links;
        private ListView uxLinkGroup;

        public event EventHandler CategoryChanged;

        public event EventHandler<EventArgs<ObnevioEntryItem>> OpenItem;

        public LinkGroupListControl()
        {
            this.uxLinkGroup = new ListView();
            this.uxLinkGroup.View = View.Details;
            this.uxLinkGroup.FullRowSelect = true;
            this.uxLinkGroup.HideSelection = false;
            this.uxLinkGroup.Dock = DockStyle.Fill;
            this.uxLinkGroup.Columns.Add(Resources.EntryBrowserView_FileName_Col, 180);
            this.uxLinkGroup.Columns.Add(Resources.Version, 60);
            this.uxLinkGroup.Columns.Add(Resources.EntryBrowserView_Path_Col, 200);
            this.uxLinkGroup.Columns.Add(Resources.EntryBrowserView_Comments_Col, 150);
            this.uxLinkGroup.DoubleClick += this.uxLinkGroup_DoubleClick;
            this.Controls.Add(this.uxLinkGroup);
        }

        [Browsable(false)]
        public override Type ExpectedValueType
        {
            get { return typeof(List<ObnevioLinkGroupInfo>); }
        }

        [Browsable(false)]
        public string Category
        {
            get { return this.category; }
            private set
            {
                // CategoryChanged is raised only when the text actually changes, compared
                // ordinally.
                if (!string.Equals(value, this.category))
                {
                    this.category = value;
                    if (this.CategoryChanged != null)
                        this.CategoryChanged(this, EventArgs.Empty);
                }
            }
        }

        public void Initialize(IEnumerable<ObnevioLinkGroupInfo> linkGroupItems)
        {
            // The items are copied into a List, the type ExpectedValueType names; null clears the
            // value.
            base.Value = linkGroupItems == null ? null : new List<ObnevioLinkGroupInfo>(linkGroupItems);
        }

        protected override void OnValueChanged(MetadataValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            this.LoadValue();
        }

        protected override void OnThemeChanged()
        {
            this.BackColor = Theme.TitleSelectedBackColor;
        }

        public override void EditValue()
        {
            this.EditProperty();
        }

        public override void EditProperty()
        {
            this.uxLinkGroup.Focus();
        }

        public override void LoadValue()
        {
            // The list is cleared first, so a null value shows an empty list.
            this.uxLinkGroup.Items.Clear();
            List<ObnevioLinkGroupInfo> list = base.Value as List<ObnevioLinkGroupInfo>;
            if (list == null)
                return;
            foreach (ObnevioLinkGroupInfo info in list)
            {
                ObnevioEntryItem entry = info.EntryItem;
                // Cells follow the column order set in the constructor; an info without an entry
                // shows a blank name and path.
                ListViewItem item = new ListViewItem(new string[]
                {
                    entry == null ? string.Empty : entry.Name,
                    info.VersionNumber.ToString(CultureInfo.CurrentCulture),
                    entry == null ? string.Empty : entry.Path,
                    info.Comments
                });
                // The info is kept on the row for the double click.
                item.Tag = info;
                this.uxLinkGroup.Items.Add(item);
            }
            // With three entries the category uses the update format with 3, and an empty list
            // restores the plain title. A null value returns earlier and leaves the category
            // unchanged.
            this.Category = list.Count > 0 ? string.Format(Resources.Category_Links_UpdateFormat, list.Count) : Resources.Category_Links;
        }

        private void uxLinkGroup_DoubleClick(object sender, EventArgs e)
        {
            if (this.uxLinkGroup.SelectedItems.Count == 0)
                return;
            // Only the first selected row opens, and only when it has an entry and a handler is
            // attached.
            ObnevioLinkGroupInfo info = this.uxLinkGroup.SelectedItems[0].Tag as ObnevioLinkGroupInfo;
            if (this.OpenItem != null && info != null && info.EntryItem != null)
                this.OpenItem(this, new EventArgs<ObnevioEntryItem>(info.EntryItem));
        }
    }
}
