using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Obnevio.Metadata.ComponentModel;
using Obnevio.Metadata.Services;
using Obnevio.Metadata.UI.Properties;
using Obnevio.Metadata.UI.EditPanel;

namespace Obnevio.Metadata.UI
{
	public partial class VersionHistoryControl : MetadataEditPanelControlBase, ICustomCategoryControl
	{
		#region Members

		/// <summary>
		/// Longer column text is cut so the shown value is exactly this many characters, including
		/// the "..." suffix.
		/// </summary>
		private const int COLUMN_TEXT_LIMIT = 259;
		private int preferWidth;
		private IVersionService versionService;
    private bool windowsBeforeVista;
    private bool columnResized;
    private bool rightToLeftLayoutChanged;
		private ColumnHeader sortColumn;
		/// <summary>
		/// An empty string means no filter.
		/// </summary>
		private String search = "";
		private SortOrder sortOrder = SortOrder.Descending;
		private TextFormatFlags flags = TextFormatFlags.Default |
		TextFormatFlags.VerticalCenter | TextFormatFlags.WordEllipsis | TextFormatFlags.PreserveGraphicsClipping;
    /// <summary>
    /// Null until the first selection change.
    /// </summary>
    private ObnevioVersionInfo[] selectedVersions;

		#endregion

    public VersionHistoryControl()
    {
      InitializeComponent();
      DoubleBuffered = true;

      // Configure some UI 
      this.uxChangesTitle.AccessibleName = this.uxChangesTitle.Text = Resources.Metadata_Version_Changes_Colon;

      this.colChanges.Text = Resources.Changes;
      this.colComment.Text = Resources.Comments;
      this.colCreator.Text = Resources.Metadata_Version_Column_Creator;
      this.colLabels.Text = Resources.Labels;
      this.colVersion.Text = Resources.Version;
      this.colCreationTime.Text = Resources.Metadata_Version_Column_CreationTime;

      this.tsbOpenElect.AccessibleName
        = this.tsbOpenElect.ToolTipText
        = this.tssbOpen.AccessibleName
        = this.tssbOpen.ToolTipText = Resources.Metadata_Version_OpenSelectedVersion;

      this.tsbCompare.ToolTipText
        = this.tsbCompare.AccessibleName = Resources.Metadata_Version_CompareSelectedVersions;

      this.tsbEditComment.ToolTipText
        = this.tsbEditComment.AccessibleName = Resources.Metadata_Version_EditLabelCommentSelectedVersions;

      this.tsbRevert.ToolTipText
        = this.tsbRevert.AccessibleName = Resources.Metadata_Version_RevertToSelectedVersion;

      this.tsbDeleteVersion.ToolTipText
       = this.tsbDeleteVersion.AccessibleName = Resources.Metadata_Version_DeleteSelectedVersions;

      this.tssbExport.ToolTipText
        = this.tssbExport.AccessibleName
        = this.tsbExportElect.ToolTipText
        = this.tsbExportElect.AccessibleName = Resources.Metadata_Version_ExportSelectedVersions;
      
      // The filter box starts after its title plus both margins and stretches to the control's
      // right edge.
      this.uxFilter.Left = this.uxFilterTitle.Left
        + this.uxFilterTitle.Width
        + this.uxFilterTitle.Margin.Right
        + this.uxFilter.Margin.Left;

      this.uxFilter.Width = this.Width - this.uxFilter.Left - this.uxFilter.Margin.Right;

      this.uxFilter.AccessibleName = this.uxFilter.HintText = Resources.Version_SearchHit;

      this.uxFilterTitle.AccessibleName = this.uxFilterTitle.Text = Resources.Metadata_VersionHist_Filter;

      this.uxCommentTitle.AccessibleName = this.uxCommentTitle.Text = Resources.Metadata_Version_Comments_Colon;

      // preferWidth is the furthest right edge of the three title labels, margins included. For
      // example, edges 80, 95 and 70 give 95. The value controls start there.
      this.preferWidth = this.uxChangesTitle.Left + this.uxChangesTitle.Width + this.uxChangesTitle.Margin.Right;
      if (this.preferWidth < this.uxSignaturesTitle.Left + this.uxSignaturesTitle.Width + this.uxSignaturesTitle.Margin.Right)
      {
        this.preferWidth = this.uxSignaturesTitle.Left + this.uxSignaturesTitle.Width + this.uxSignaturesTitle.Margin.Right;
      }
      if (this.preferWidth < this.uxCommentTitle.Left + this.uxCommentTitle.Width + this.uxCommentTitle.Margin.Right)
      {
        this.preferWidth = this.uxCommentTitle.Left + this.uxCommentTitle.Width + this.uxCommentTitle.Margin.Right;
      }

      // The comment box starts just past the widest title and fills the remaining width.
      this.uxCommentValue.Left = this.preferWidth + this.uxCommentValue.Margin.Left;
      this.uxCommentValue.Width = this.Width - this.uxCommentValue.Left - this.uxCommentValue.Margin.Right;

      // Only affects the vertical offset of the highlight bands.
      this.windowsBeforeVista = Environment.OSVersion.Version.Major <= 5;
      // Rows start sorted by version number, descending because of the sortOrder default.
      this.sortColumn = this.colVersion;
    }

    #region Properties

    /// <summary>
    /// Get the flags used for when drawing item text.
    /// </summary>
    private TextFormatFlags Flags
    {
      get
      {
        // Right-to-left layouts draw cell text right-aligned with right-to-left reading order.
        if (this.RightToLeft == RightToLeft.No)
        {
          return flags | TextFormatFlags.Default;
        }
        else
        {
          return flags | TextFormatFlags.Right | TextFormatFlags.RightToLeft;
        }
      }
    }

		[Browsable(false)]
		public override Type ExpectedValueType
		{
			get { return typeof(ObnevioVersionHistory); }
		}


		private string category = Resources.Category_Versions;
    /// <summary>
    /// Get the display text of the category.
    /// </summary>
    [Browsable(false)]
    public string Category
    {
      get { return category; }
      private set
      {
        // CategoryChanged fires only when the text really changes.
        if (!string.Equals(value, category))
        {
          category = value;
          if (this.CategoryChanged != null)
          {
            this.CategoryChanged.Invoke(this, EventArgs.Empty);
          }
        }
      }
    }

    /// <summary>
    /// Event to notify the category changed.
    /// </summary>
    public event EventHandler CategoryChanged;

    /// <summary>
    /// Get the controls associated with this control to allow it to access inside the current control.
    /// </summary>
    protected internal override System.Collections.Generic.ICollection<MetadataEditPanelControlBase> RelatedControls
    {
      // Parent must be a MetadataEditPanelControlBase, or the cast throws.
      get { return ((MetadataEditPanelControlBase)this.Parent).RelatedControls; }
    }

    private IVersionService VersionService
    {
      get
      {
        // A null lookup result is not cached, so the service is asked for again on the next
        // access.
        if (versionService == null)
        {
          versionService = (IVersionService)this.Context.GetService(typeof(IVersionService));
        }
        return versionService;
      }
    }

    #endregion

    #region UI events

		/// <summary>
		/// Draw a sub item of the ListView control, highlighting the parts
		/// that match the filter text.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void lstViewHist_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
		{
			// With no filter the list draws its sub items itself, and nothing is highlighted.
			if (string.IsNullOrEmpty(search))
			{
				e.DrawDefault = true;
				return;
			}
			int idx = -1;
			if (!string.IsNullOrEmpty(search))
			{
				idx = e.SubItem.Text.IndexOf(search, StringComparison.InvariantCultureIgnoreCase);
			}
			int holizontalPaddingCompensation;
			int verticalPaddingCompensation;
			// With HideSelection off, a selected row keeps a visible background: the system
			// highlight color while it has focus and light gray otherwise.
			if (e.Item.Selected)
			{
				Color color;
				if ((e.ItemState & ListViewItemStates.Focused) == ListViewItemStates.Focused)
				{
					color = Color.FromKnownColor(KnownColor.Highlight);
				}
				else
				{
					color = Color.FromKnownColor(KnownColor.LightGray);
				}
        e.Graphics.FillRectangle(new SolidBrush(color), e.Bounds);
			}
			else
			{
				e.DrawBackground();
			}
      holizontalPaddingCompensation = e.Bounds.X;
         // Bands sit 2 pixels below the cell top, or flush with it when the OS major version is 5
         // or lower.
         verticalPaddingCompensation = (windowsBeforeVista ? 0 : 2) + e.Bounds.Y;
			// Each pass measures the text before the match and the match itself, then paints a
			// yellow band that starts after the leading text's width and is clipped to the cell.
			// The next search starts one character after the current match, so overlapping hits
			// are all painted. For example, "aa" in "aaa" is found at 0 and at 1.
			while (idx != -1)
			{
				SizeF leftTextSize = (SizeF)TextRenderer.MeasureText(
          e.SubItem.Text.Substring(0, idx),
          e.SubItem.Font);
				SizeF highlightTextSize = (SizeF)TextRenderer.MeasureText(
          e.SubItem.Text.Substring(idx, search.Length),
          e.SubItem.Font);
				Rectangle highlightRect = new Rectangle(holizontalPaddingCompensation + (int)leftTextSize.Width,
        verticalPaddingCompensation, (int)highlightTextSize.Width, (int)highlightTextSize.Height);
				highlightRect.Intersect(e.Bounds);
				e.Graphics.FillRectangle(Brushes.Yellow, highlightRect);
				// A match on the last character ends the loop, because searching from idx + 1
				// would start past the end of the text.
				if (idx < e.SubItem.Text.Length - 1)
				{
					idx = e.SubItem.Text.IndexOf(search, idx + 1, StringComparison.InvariantCultureIgnoreCase);
				}
				else
				{
					idx = -1;
				}
			}
			// Text is drawn after the highlight bands so the yellow stays behind the letters.
			TextRenderer.DrawText(e.Graphics, e.SubItem.Text, e.SubItem.Font,
				e.Bounds, e.SubItem.ForeColor, this.Flags);
		}

		/// <summary>
		/// Draw the column header of the ListView control.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void lstViewHist_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
		{
			// If the mouse hover on a column that has less space for column title, we must
			// draw default the column header.
			// This is a workaround to get column header draw default. If the mouse hover
			// on a column, set the DrawDefault = false will get no display on the header.
			e.DrawDefault = true;
		}

    /// <summary>
    /// Call back event when the filter text box content is changed.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
		private void tbFilter_TextChanged(object sender, EventArgs e)
		{
			// Reloads only when the typed text actually differs from the current filter.
			if (this.search != this.uxFilter.InputText)
			{
				this.search = this.uxFilter.InputText;
				this.LoadValue();
			}
		}

		/// <summary>
		/// Manually call the auto resize width for each column. Using the 
		/// different style to find the max width among them and set this 
		/// width to the column header.
		/// </summary>
		private void ResizeColumns()
		{
			// Each column gets the larger of its content width and its header width. For example,
			// content 80 and header 120 give 120.
			int[] items = new int[this.uxVersionHistory.Columns.Count];

			this.uxVersionHistory.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
			for (int i = 0; i < items.Length; i++)
			{
				items[i] = this.uxVersionHistory.Columns[i].Width;
			}

			this.uxVersionHistory.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
			for (int i = 0; i < items.Length; i++)
			{
				items[i] = Math.Max(items[i], this.uxVersionHistory.Columns[i].Width);
			}

			for (int i = 0; i < uxVersionHistory.Columns.Count; i++)
			{
				this.uxVersionHistory.Columns[i].Width = items[i];
			}
		}

    /// <summary>
    /// Callback event handler when user or program change the column order in
    /// the ListView control. If so, we must reload the value.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void lstViewHist_ColumnReordered(object sender, ColumnReorderedEventArgs e)
    {
      this.LoadValue();
    }

		/// <summary>
		/// Do real sorting when the user click on the column header of the ListView.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void lstViewHist_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			// Clicking the current sort column flips the order. Clicking another column keeps the
			// current order.
			if (this.uxVersionHistory.Columns[e.Column] == this.sortColumn)
			{
				sortOrder = sortOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
			}
			else
			{
				sortColumn = this.uxVersionHistory.Columns[e.Column];
			}
			this.LoadValue();
		}

    /// <summary>
    /// This routine is called when the user sort the items in ListView.
    /// It returns &lt; 0 if x lower than y; &gt; 0 if x is higher than y;
    ///           0 if x equals to y
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    private int CompareVersion(ObnevioVersionInfo x, ObnevioVersionInfo y)
    {
      if (x == null || y == null) return (x == null ? 0 : 1) - (y == null ? 0 : 1);
      int result = 0;

      if (this.sortColumn == this.colVersion)
      {
        // The sign of the version difference orders rows by version number.
        result = x.Version - y.Version;
      }
      else if (this.sortColumn == this.colCreator)
      {
        result = String.Compare(x.CreatedBy, y.CreatedBy);
      }
      else if (this.sortColumn == this.colCreationTime)
      {
        result = x.CreationDateTime.CompareTo(y.CreationDateTime);
      }
      else if (this.sortColumn == this.colComment)
      {
        result = String.Compare(x.Comment, y.Comment);
      }
      else if (this.sortColumn == this.colLabels)
      {
        result = String.Compare(x.GetLabelString(), y.GetLabelString());
      }
      else if (this.sortColumn == this.colChanges)
      {
        result = String.Compare(x.GetChangesString(), y.GetChangesString());
      }
      else if (this.sortColumn == this.colSignatures)
      {
        result = String.Compare(x.GetSignatureString(), y.GetSignatureString());
      }
      else  // default case
      {
        result = x.Version - y.Version;
      }

      // Any order other than Ascending negates the result, so None sorts like Descending.
      if (sortOrder != SortOrder.Ascending) result = 0 - result;

      return result;
    }

    /// <summary>
    /// Interact with related controls when selection changed.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void lstViewHist_SelectedIndexChanged(object sender, EventArgs e)
    {
      ListView.SelectedIndexCollection selIndexCol = this.uxVersionHistory.SelectedIndices;
      // With no selection or a multiple selection, the detail panel is cleared and hidden. Details
      // appear only for exactly one row.
      if (selIndexCol.Count == 0 || selIndexCol.Count > 1)
      {
        this.uxVersionTile.Visible = false;
        this.uxChangesValue.Text = string.Empty;
        this.uxSignaturesValue.Text = string.Empty;
        this.uxCommentValue.ResetText();
      }
      else
      {
        ObnevioVersionInfo verInfo = this.uxVersionHistory.SelectedItems[0].Tag as ObnevioVersionInfo;
        // A row without a version tag ends the handler here, so selectedVersions and the enabled
        // states keep their earlier values.
        if (verInfo == null) return;
        this.uxVersionTile.Visible = true;
        this.uxVersionTile.Text = string.Format(Resources.Version_Details_Title, verInfo.Version);
        if (string.IsNullOrEmpty(verInfo.GetChangesString()))
        {
          this.uxChangesValue.Text = Resources.Version_Details_NoValue;
        }
        else
        {
          this.uxChangesValue.Text = verInfo.GetChangesString();
        }

        if (verInfo.HasSignatures() && this.VersionService != null)
        {
          // Signatures are fetched from the service only when the version reports having any;
          // otherwise the no-value text is shown.
          this.PopulateSigLinks(this.VersionService.LoadVersionSignatures(false, verInfo.Version));
        }
        else
        {
          this.PopulateSigLinks(null);
        }

        this.uxCommentValue.Text = verInfo.Comment;
      }
      // After a right-to-left layout, the value labels are placed from the right edge. For
      // example, Width 500, preferWidth 100, label width 200 and margin 3 give Left 197.
      if (rightToLeftLayoutChanged && RightToLeft == RightToLeft.Yes)
      {
        this.uxChangesValue.Left = Width - preferWidth - uxChangesValue.Width - uxChangesValue.Margin.Right;
        this.uxSignaturesValue.Left = Width - preferWidth - uxSignaturesValue.Width - uxSignaturesValue.Margin.Right;
      }

      // The array length equals the selected count; a selected row without a version tag leaves a
      // null slot.
      this.selectedVersions = new ObnevioVersionInfo[this.uxVersionHistory.SelectedItems.Count];
      for (int i = 0; i < this.uxVersionHistory.SelectedItems.Count; i++)
      {
        ObnevioVersionInfo v = this.uxVersionHistory.SelectedItems[i].Tag as ObnevioVersionInfo;
        if (v != null) this.selectedVersions[i] = v;
      }

      // The service decides each command for the whole selection. Menu items below copy these
      // toolbar states, so the toolbar states must be set first.
      this.tsbCompare.Enabled = this.OnVersioningCmdEnable(this.selectedVersions, ObnevioVersionCommand.CompareVersions);
      this.tsbCopy.Enabled = this.OnVersioningCmdEnable(this.selectedVersions, ObnevioVersionCommand.CopyVersion);
      this.tsbDeleteVersion.Enabled = this.OnVersioningCmdEnable(this.selectedVersions, ObnevioVersionCommand.DeleteVersion);
      this.tsbEditComment.Enabled = this.OnVersioningCmdEnable(this.selectedVersions, ObnevioVersionCommand.EditVersionDetails);
      this.tsbNewVersion.Enabled = this.OnVersioningCmdEnable(this.selectedVersions, ObnevioVersionCommand.UploadNewVersion);
      this.tsbRevert.Enabled = this.OnVersioningCmdEnable(this.selectedVersions, ObnevioVersionCommand.RevertToVersion);

      this.tssbExportElectronicFile.Enabled = this.OnVersioningCmdEnable(this.selectedVersions, ObnevioVersionCommand.ExportVersionEdoc);
      this.exportElectronicFileToolStripMenuItem.Enabled = this.tssbExportElectronicFile.Enabled;
      this.tssbExportImages.Enabled = this.OnVersioningCmdEnable(this.selectedVersions, ObnevioVersionCommand.ExportVersionImages);
      this.tssbExportText.Enabled = this.OnVersioningCmdEnable(this.selectedVersions, ObnevioVersionCommand.ExportVersionText);
      this.tssbExport.Enabled = this.OnVersioningCmdEnable(this.selectedVersions, ObnevioVersionCommand.ExportVersion);

      this.tssbOpenEdoc.Enabled = this.OnVersioningCmdEnable(this.selectedVersions, ObnevioVersionCommand.OpenVersionEdoc);
      // This toolbar button follows the open-electronic-file command.
      this.tsbOpenElect.Enabled = this.tssbOpenEdoc.Enabled;
      this.tssbOpenFields.Enabled = this.OnVersioningCmdEnable(this.selectedVersions, ObnevioVersionCommand.OpenVersionFields);
      this.tssbOpenPages.Enabled = this.OnVersioningCmdEnable(this.selectedVersions, ObnevioVersionCommand.OpenVersionPages);
      this.tssbOpen.Enabled = this.OnVersioningCmdEnable(this.selectedVersions, ObnevioVersionCommand.OpenVersion);

      this.tssbSign.Enabled = this.OnVersioningCmdEnable(this.selectedVersions, ObnevioVersionCommand.SignVersion);
      this.tssbViewSignatures.Enabled = this.OnVersioningCmdEnable(this.selectedVersions, ObnevioVersionCommand.ViewVersionSigntures);
      // The signature split button needs the edit-signatures command and at least one of sign or
      // view.
      this.tssbSignature.Enabled = this.OnVersioningCmdEnable(this.selectedVersions, ObnevioVersionCommand.EditVersionSigntures)
        && (this.tssbSign.Enabled || this.tssbViewSignatures.Enabled);

      this.openToolStripMenuItem.Enabled = this.tssbOpen.Enabled;
      this.pagesToolStripMenuItem.Enabled = this.tssbOpenPages.Enabled;
      this.fieldsToolStripMenuItem.Enabled = this.tssbOpenFields.Enabled;
      this.electronicFilesToolStripMenuItem.Enabled = this.tssbOpenEdoc.Enabled;

      this.exportToolStripMenuItem.Enabled = this.tssbExport.Enabled;
      this.exportTextToolStripMenuItem.Enabled = this.tssbExportText.Enabled;
      this.exportImagesToolStripMenuItem.Enabled = this.tssbExportImages.Enabled;
      // This toolbar button follows the export-electronic-file menu state.
      this.tsbExportElect.Enabled = this.exportElectronicFileToolStripMenuItem.Enabled;

      this.copyToolStripMenuItem.Enabled = this.tsbCopy.Enabled;
      this.uploadVersionToolStripMenuItem.Enabled = this.tsbNewVersion.Enabled;
      this.revertToolStripMenuItem.Enabled = this.tsbRevert.Enabled;
      this.deleteToolStripMenuItem.Enabled = this.tsbDeleteVersion.Enabled;
      this.compareChangesToolStripMenuItem.Enabled = this.tsbCompare.Enabled;
      this.editDetailsToolStripMenuItem.Enabled = this.tsbEditComment.Enabled;

      this.digitalSignatureToolStripMenuItem.Enabled = this.tssbSignature.Enabled;
      this.signVersionToolStripMenuItem.Enabled = this.tssbSign.Enabled;
      this.viewSignaturesToolStripMenuItem.Enabled = this.tssbViewSignatures.Enabled;
      
      this.abbrOpenToolStripMenuItem.Enabled = this.tsbOpenElect.Enabled;
      this.abbrExportToolStripMenuItem.Enabled = this.tsbExportElect.Enabled;
      this.abbrRevertToolStripMenuItem.Enabled = this.tsbRevert.Enabled;
      this.abbrDeleteToolStripMenuItem.Enabled = this.tsbDeleteVersion.Enabled;
      this.abbrCompareToolStripMenuItem.Enabled = this.tsbCompare.Enabled;
      this.abbrEditDetailsToolMenuItem.Enabled = this.tsbEditComment.Enabled;
      this.abbrSignatureToolStripMenuItem.Enabled = this.tssbSignature.Enabled;
      this.abbrSignVersionToolStripMenuItem.Enabled = this.tssbSign.Enabled;
      this.abbrViewSigToolStripMenuItem.Enabled = this.tssbViewSignatures.Enabled;
      this.abbrAttachAsElectronicFileToolStripMenuItem.Enabled = 
        this.OnVersioningCmdEnable(this.selectedVersions, ObnevioVersionCommand.AttachVersionAsEelectronicFile);
      this.abbrAttachAsShortcutsToolStripMenuItem.Enabled
        = this.OnVersioningCmdEnable(this.selectedVersions, ObnevioVersionCommand.AttachVersionAsShortcuts);
      // The attach parent is enabled when either attach option is.
      this.abbrAttachMenuItem.Enabled = this.abbrAttachAsElectronicFileToolStripMenuItem.Enabled
        || this.abbrAttachAsShortcutsToolStripMenuItem.Enabled;
    }

    private void PopulateSigLinks(List<ObnevioSignatureInfo> signatures)
    {
      LinkLabel.LinkCollection linkCollection = this.uxSignaturesValue.Links;
      // Old links are cleared first; they hold character offsets into the previous text.
      linkCollection.Clear();

      // A null or empty list shows the no-value text and no links.
      if (signatures == null || signatures.Count == 0)
      {
        this.uxSignaturesValue.Text = Resources.Version_Details_NoValue;
      }
      else
      {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < signatures.Count; i++)
        {
          ObnevioSignatureInfo sigInfo = signatures[i];
          // Names are joined with ";". Each link starts at the current builder length and spans
          // the name. For example, "Ann" and "Bob" give "Ann;Bob" with links (0,3) and (4,3).
          if (builder.Length != 0) builder.Append(";");
          LinkLabel.Link link = new LinkLabel.Link(builder.Length, sigInfo.Name.Length);
          // Each link carries the whole list plus its own index.
          link.LinkData = new ObnevioSigDetails()
          {
            Signatures = signatures,
            SelectedIndex = i
          };
          linkCollection.Add(link);
          builder.Append(sigInfo.Name);
        }
        this.uxSignaturesValue.Text = builder.ToString();
      }
    }

    #endregion

    #region Handle tool bar operation, event after user click the bar item.

    /// <summary>
    /// Compare the selected version with current version.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void tsbCompare_Click(object sender, EventArgs e)
    {
      OnDoVersioningCmd(this.selectedVersions, ObnevioVersionCommand.CompareVersions);
    }

    /// <summary>
    /// Callback event handler of the ToolStripButton for editing comment.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
		private void tsbEditComment_Click(object sender, EventArgs e)
		{
      // The list is reloaded only when the service reports the command succeeded.
      if (this.OnDoVersioningCmd(this.selectedVersions, ObnevioVersionCommand.EditVersionDetails))
      {
        this.LoadValue();
      }
		}

    /// <summary>
    /// Callback event handler of the ToolStripButton for deleting versions.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
		private void tsbDeleteVersion_Click(object sender, EventArgs e)
		{
      // After a successful delete, the list is rebuilt and related controls are updated.
      if (this.OnDoVersioningCmd(this.selectedVersions, ObnevioVersionCommand.DeleteVersion))
      {
        this.LoadValue();
        this.UpdateRelatedControls();
      }
		}

    /// <summary>
    /// Callback event handler of the ToolStripButton for  exporting version entries.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
		private void tssbExportElectronicFile_Click(object sender, EventArgs e)
		{
      if (this.OnDoVersioningCmd(this.selectedVersions, ObnevioVersionCommand.ExportVersionEdoc))
      {
        this.LoadValue();
      }
		}

    /// <summary>
    /// Callback event handler of the ToolStripButton for view signatures.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void tssbViewSignatures_Click(object sender, EventArgs e)
    {
      if (this.OnDoVersioningCmd(selectedVersions, ObnevioVersionCommand.ViewVersionSigntures))
      {
        // After a successful command, the value is refetched from the service through SaveValue
        // and related controls are updated.
        this.SaveValue();
        this.UpdateRelatedControls();
      }
    }

    /// <summary>
    /// Callback event handler of the ToolStripButton for openning 
    /// version pages.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void tssbOpenPages_Click(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Callback event handler of the ToolStripButton for openning electronic files.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
		private void tssbOpenEdoc_Click(object sender, EventArgs e)
		{
			this.OnDoVersioningCmd(this.selectedVersions, ObnevioVersionCommand.OpenVersionEdoc);
		}

    /// <summary>
    /// Callback event handler of the ToolStripButton for openning  version fields.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
		private void tssbOpenFields_Click(object sender, EventArgs e)
		{
      this.OnDoVersioningCmd(this.selectedVersions, ObnevioVersionCommand.OpenVersionFields);
		}

    /// <summary>
    /// Callback event handler of the ToolStripButton to upload new versions.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
		private void tsbNewVersion_Click(object sender, EventArgs e)
		{
		}

    /// <summary>
    /// Callback event handler of the ToolStripButton to reverting version.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
		private void tsbRevert_Click(object sender, EventArgs e)
		{
      if (this.OnDoVersioningCmd(this.selectedVersions, ObnevioVersionCommand.RevertToVersion))
      {
        this.SaveValue();
        this.UpdateRelatedControls();
      }
		}

    /// <summary>
    /// Callback event handler of the ToolStripButton for exporting version pages.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
		private void tssbExportImages_Click(object sender, EventArgs e)
		{
		}

    /// <summary>
    /// Callback event handler of the ToolStripButton for exporting  text from versions.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
		private void tssbExportText_Click(object sender, EventArgs e)
		{
		}

    /// <summary>
    /// Callback event handler of the ToolStripButton for copying  all entries from a previous version.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
		private void tsbCopy_Click(object sender, EventArgs e)
		{
		}

    /// <summary>
    /// Callback event handler of the ToolStripButton for signing a version.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void tssbSign_Click(object sender, EventArgs e)
    {
      if (this.OnDoVersioningCmd(selectedVersions, ObnevioVersionCommand.SignVersion))
      {
        this.SaveValue();
        this.UpdateRelatedControls();
      }
    }

    /// <summary>
    /// Callback event handler of the ToolStripButton for exporting  all entries in the selected version.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
		private void tssbExport_ButtonClick(object sender, EventArgs e)
		{
		}

    /// <summary>
    /// Callback event handler of the ToolStripButton for exporting version entries.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
		private void tsbExportElect_Click(object sender, EventArgs e)
		{
      this.OnDoVersioningCmd(this.selectedVersions, ObnevioVersionCommand.ExportVersionEdoc);
		}

    /// <summary>
    /// return true if the command is enabled for all selected versions
    /// </summary>
    /// <param name="versionNumbers"></param>
    /// <param name="command"></param>
    /// <returns></returns>
    private bool OnVersioningCmdEnable(ObnevioVersionInfo[] versionNumbers, ObnevioVersionCommand command)
    {
      // With no version service, every command is disabled.
      if (this.VersionService == null) return false;
      return this.VersionService.IsOperationSupported(versionNumbers, command);
    }

    private bool OnDoVersioningCmd(ObnevioVersionInfo[] versionNumbers, ObnevioVersionCommand command)
    {
      // With no service, the command reports false, so callers skip reloading.
      if (this.VersionService == null) return false;
      return this.VersionService.DoCmd(versionNumbers, command);
    }

    private void lbSigValues_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      if (this.VersionService == null) return;
      ObnevioSigDetails linkedDetails = e.Link.LinkData as ObnevioSigDetails;
      
      this.VersionService.ShowVersionSignatureDetails(linkedDetails);
    }

    private void tssbSignature_ButtonClick(object sender, EventArgs e)
    {
      // The split button's body prefers viewing signatures over signing.
      if (this.tssbViewSignatures.Enabled)
      {
        this.tssbViewSignatures.PerformClick();
      }
      else if (this.tssbSign.Enabled)
      {
        this.tssbSign.PerformClick();
      }
    }

    #endregion Event Handler

    #region ControlBase overrides

    /// <summary>
    /// Event handler when the selected version change.
    /// </summary>
    /// <param name="preSelectedVers"></param>
		private void OnSelectedVersionChanged(ICollection<ObnevioVersionInfo> preSelectedVers)
		{
      bool isSelected = false;
      // Earlier selections are matched with == against each row's tag. Every match is selected,
      // which raises SelectedIndexChanged by itself.
      foreach (ObnevioVersionInfo ver in preSelectedVers)
      {
        foreach (ListViewItem item in this.uxVersionHistory.Items)
        {
          if (item.Tag as ObnevioVersionInfo == ver)
          {
            item.Selected = true;
            isSelected = true;
            break;
          }
        }
      }

      // If nothing was matched, the first row is selected instead. If the list is empty, the
      // handler is called directly so the details and buttons are cleared.
      if (!isSelected && this.uxVersionHistory.Items.Count > 0)
      {
        this.uxVersionHistory.Items[0].Selected = true;
      }
      else
      {
        lstViewHist_SelectedIndexChanged(null, null);
      }
		}

    /// <summary>
    /// Handle the event after the user or program change the value of the control.
    /// Refresh the history list or clear the list if necessary.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnValueChanged(MetadataValueChangedEventArgs e)
    {
      base.OnValueChanged(e);
      // A new value allows one more column auto-size in LoadValue.
      this.columnResized = false;
      this.LoadValue();
    }

    protected override void OnThemeChanged()
    {
      this.BackColor = Theme.TitleSelectedBackColor;
    }

    protected override void OnBeforeRightToLeftAutoLayout()
    {
      this.abbrMenuVersionHist.RightToLeft = this.RightToLeft;
      this.menuVersionHist.RightToLeft = this.RightToLeft;

      // Before a layout flip, the value labels are reset to start just after the widest title.
      this.uxChangesValue.Left = preferWidth + uxChangesValue.Margin.Left;
      this.uxSignaturesValue.Left = preferWidth + uxSignaturesValue.Margin.Left;

      base.OnBeforeRightToLeftAutoLayout();
    }

    /// <summary>
    /// Event handler when Right to left layout built finished.
    /// </summary>
    protected override void OnRightToLeftLayoutChanged()
    {
      // Later selection changes use this flag to realign the value labels from the right edge.
      this.rightToLeftLayoutChanged = true;
      base.OnRightToLeftLayoutChanged();
    }

    /// <summary>
    /// Callback event when user press tab on the control.
    /// </summary>
    public override void EditValue()
    {
      // Tab moves from the filter box to the list, and from anywhere else to the filter box.
      if (uxFilter.ContainsFocus)
      {
        uxVersionHistory.Focus();
      }
      else
      {
        this.EditProperty();
      }
    }

    /// <summary>
    /// Callback event when user press F2 on the control.
    /// </summary>
    public override void EditProperty()
    {
      this.uxFilter.Focus();
    }

		/// <summary>
		/// Call this method to update the GUI after set the value
		/// </summary>
		public override void LoadValue()
		{
      //// Save existing selection.
      List<ObnevioVersionInfo> preSelectedVers = new List<ObnevioVersionInfo>();
			// The selection is captured before Items.Clear, which discards it, so it can be
			// restored after the rebuild.
			foreach (ListViewItem selected in this.uxVersionHistory.SelectedItems)
			{
				preSelectedVers.Add(selected.Tag as ObnevioVersionInfo);
			}

			this.uxVersionHistory.Items.Clear();

			int idx = 0;
			ObnevioVersionHistory value = this.Value as ObnevioVersionHistory;
			// For a value that is not a version history, the list stays empty, and neither the
			// selection nor the category is updated.
			if (value == null) return;
      List<ObnevioVersionInfo> vList = value.Versions;
      // Sorting reorders the list returned by Versions, using the current sort column and order.
      vList.Sort(CompareVersion);

			List<ListViewItem> list = new List<ListViewItem>();

      foreach(ObnevioVersionInfo verInfo in vList)
			{
				// Null and deleted versions are never shown. idx counts every other version,
				// including those the filter hides, so the category count ignores the filter.
				if (verInfo == null || verInfo.Deleted) continue;
				idx++;

        List<string> subItemsString = new List<string>();
				// Cell text follows the Columns collection, so columns taken out in Initialize are
				// neither shown nor searched.
				foreach (ColumnHeader column in uxVersionHistory.Columns)
				{
					if (column == this.colVersion)
					{
            subItemsString.Add(GetShortColumnValue(Convert.ToString(verInfo.Version)));
					}
          else if (column == this.colCreator)
          {
            subItemsString.Add(GetShortColumnValue(verInfo.CreatedBy));
          }
          else if (column == this.colCreationTime)
          {
            string temp = ObnevioCalendar.CurrentLfCalendar.GetDateTimeAsString(verInfo.CreationDateTime);
            subItemsString.Add(GetShortColumnValue(temp));
          }
          else if (column == this.colComment)
          {
            subItemsString.Add(GetShortColumnValue(verInfo.Comment));
          }
          else if (column == this.colLabels)
          {
            subItemsString.Add(GetShortColumnValue(verInfo.GetLabelString()));
          }
          else if (column == this.colChanges)
          {
            subItemsString.Add(GetShortColumnValue(verInfo.GetChangesString()));
          }
          else if (column == this.colSignatures)
          {
            subItemsString.Add(GetShortColumnValue(verInfo.GetSignatureString()));
          }
          else
					{
            subItemsString.Add(String.Empty);
					}
				}

        bool passed = false;
				if (String.IsNullOrEmpty(search))
				{
					passed = true;
				}
				else
				{
          // The filter is a case-insensitive substring test against the shortened column text, so
          // text past the cut can never match. A row passes if any visible column matches.
          foreach (string subItemText in subItemsString)
					{
            if (subItemText.IndexOf(search, StringComparison.InvariantCultureIgnoreCase) != -1)
						{
							passed = true;
							break;
						}
					}
				}

				if (!passed) continue;   // Not item pass the filter.

        ListViewItem item = new ListViewItem(subItemsString.ToArray());
        // This must be off for the bold font set on each sub item below to take effect.
        item.UseItemStyleForSubItems = false;
        // The row whose number equals LatestVersionNumber is drawn bold.
        if (verInfo.Version == value.LatestVersionNumber)
				{
					// Set a bold font for the latest item.
					Font boldFont = new Font(item.Font, FontStyle.Bold);
					foreach (ListViewItem.ListViewSubItem subItem in item.SubItems)
					{
						subItem.Font = boldFont;
					}
					item.Font = boldFont;
				}

        item.Tag = verInfo;
        list.Add(item);
      }
			this.uxVersionHistory.BeginUpdate();
			this.uxVersionHistory.Items.AddRange(list.ToArray());
			this.uxVersionHistory.EndUpdate();

			// Columns are auto-sized only on the first load after a new value; OnValueChanged
			// resets the flag. Later filtering and sorting keep the user's widths.
			if (!this.columnResized)
			{
				this.ResizeColumns();
        this.columnResized = true;
			}

			// Reselect existing selection.
			this.OnSelectedVersionChanged(preSelectedVers);

      // The category text carries the count of non-deleted versions, or the plain title when there
      // are none.
      if (idx > 0)
      {
        this.Category = string.Format(Resources.Category_Versions_UpdateFormat, idx);
      }
      else
      {
        this.Category = Resources.Category_Versions;
      }
		}

		/// <summary>
		/// Read save version change to the ValueProvider.
		/// </summary>
    public override void SaveValue()
    {
      base.SaveValue();
      // Replaces the control's value with the history the service returns now.
      this.Value = VersionService.GetEntryVersionHistory();
    }

    #endregion

    #region Public Methods
    /// <summary>
    /// Initialize this control according to the flag parameter.
    /// </summary>
    /// <param name="vHist"></param>
    /// <param name="flag"></param>
    public void Initialize(ObnevioVersionHistory vHist, VersionTabFlags flag)
    {
      // Each option is on only when its flag bit is set.
      bool allowSig = (flag & VersionTabFlags.AllowSignatures) == VersionTabFlags.AllowSignatures;
      bool canRevertAndDelete = (flag & VersionTabFlags.AllowDeleteAndRevert) == VersionTabFlags.AllowDeleteAndRevert;
      bool attach = (flag & VersionTabFlags.ShowAttachAsVersionsOptions) == VersionTabFlags.ShowAttachAsVersionsOptions;
      bool hideLabel = (flag & VersionTabFlags.HideLabelsColumns) == VersionTabFlags.HideLabelsColumns;

      if (hideLabel)
      {
        // Removing a column also drops it from the cell text and from filtering.
        this.uxVersionHistory.Columns.Remove(this.colLabels);
      }
      this.tssbSignature.Visible = allowSig;
      this.uxSignaturesTitle.Visible = this.uxSignaturesValue.Visible = allowSig;

      // The hint leaves out signatures when they are not allowed.
      this.uxFilter.HintText = allowSig ? Resources.Version_SearchHit : Resources.Version_SearchHit_NoSig;
      this.toolStripSeparator4.Visible = this.digitalSignatureToolStripMenuItem.Visible = allowSig;
      this.toolStripSeparator8.Visible = this.abbrSignatureToolStripMenuItem.Visible = allowSig;

      this.toolStripSeparator5.Visible = this.abbrAttachMenuItem.Visible = attach;

      if (!allowSig)
      {
        this.uxVersionHistory.Columns.Remove(this.colSignatures);
      }

      // With revert and delete allowed, the abbreviated menu is used; otherwise the full menu.
      this.uxVersionHistory.ContextMenuStrip = canRevertAndDelete ? this.abbrMenuVersionHist : this.menuVersionHist;

      // The single-button open and export variants and the split-button variants are shown
      // exclusively of each other.
      bool showEntriesInExportMenu = canRevertAndDelete;
      this.tsbExportElect.Visible = showEntriesInExportMenu;
      this.tsbOpenElect.Visible = showEntriesInExportMenu;

      this.tssbExport.Visible = !showEntriesInExportMenu;
      this.tssbOpen.Visible = !showEntriesInExportMenu;

      // Copy and upload appear only when revert and delete are not allowed.
      bool showCopyNewVersion = !canRevertAndDelete;
      this.tsbCopy.Visible = showCopyNewVersion;
      this.tsbNewVersion.Visible = showCopyNewVersion;

      // The list is filled from the new value before the first row is selected below.
      this.Value = vHist;

      // The first row is selected and focused so the details show at once.
      if (this.uxVersionHistory.Items.Count > 0)
      {
        this.uxVersionHistory.Items[0].Selected = true;
        this.uxVersionHistory.Items[0].Focused = true;
      }
    }
    #endregion

    private void uxVersionHistory_DoubleClick(object sender, EventArgs e)
    {
      // A double-click runs the service's default command on the current selection.
      if (this.VersionService == null) return;
      this.OnDoVersioningCmd(this.selectedVersions, this.VersionService.GetDefaultCommand());
    }

    private void menuVersionHist_Opening(object sender, CancelEventArgs e)
    {
      // Neither context menu opens without a selection. selectedVersions is null until the first
      // selection change.
      if (this.selectedVersions == null || this.selectedVersions.Length == 0)
      {
        e.Cancel = true;
      }
    }

    /// <summary>
    /// Returns null or empty input unchanged. A 300-character value becomes its first 256
    /// characters plus "...", 259 in all.
    /// </summary>
    private string GetShortColumnValue(string v)
    {
      if (string.IsNullOrEmpty(v)) return v;
      if (v.Length <= COLUMN_TEXT_LIMIT) return v;
      return v.Substring(0, COLUMN_TEXT_LIMIT - 3) + "...";
    }
    private void abbrAttachAsShortcutsToolStripMenuItem_Click(object sender, EventArgs e)
    {
      this.OnDoVersioningCmd(selectedVersions, ObnevioVersionCommand.AttachVersionAsShortcuts);
    }

    private void abbrAttachAsElectronicFileToolStripMenuItem_Click(object sender, EventArgs e)
    {
      this.OnDoVersioningCmd(selectedVersions, ObnevioVersionCommand.AttachVersionAsEelectronicFile);
    }
	}
}
