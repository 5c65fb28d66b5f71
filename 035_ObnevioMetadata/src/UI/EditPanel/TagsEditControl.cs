/*
 * The control lists every tag the metadata service offers as a grid row, with a check box marking
 * whether that tag is in the edited Value (an ICollection<ObnevioTag>) and a text column holding
 * the tag's value. OnValueChanged calls LoadValue, which builds the rows and attaches the grid
 * handlers on its first successful call, and on later calls only re-ticks the existing rows. User
 * edits arrive through uxTags_CellValueChanged and the create-tag button; both write into the
 * row's ObnevioTag and then call SaveValue, which collects the ticked rows and replaces Value only
 * when that list differs from it. The Category title follows the tag count and raises
 * CategoryChanged whenever its text changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Obnevio.Metadata.ComponentModel;
using Obnevio.Metadata.Services;
using Obnevio.Metadata.UI.DataGridView;

namespace Obnevio.Metadata.UI.EditPanel
{
  /// <summary>
  /// A <see cref="MetadataEditPanelControlBase"/> for editing tags.
  /// </summary>
  public class TagsEditControl : MetadataEditPanelControlBase, ICustomCategoryControl
  {
    /// <summary>
    /// Keys into tagImages; rows built in LoadValue take the secure icon when the tag's IsSecure is
    /// set, and the normal one otherwise.
    /// </summary>
    private const string NormalKey = "normal";
    private const string SecureKey = "secure";
    private static readonly Size SMALL_ICON_SIZE = new Size(16,16);
    private ImageList tagImages = new ImageList();
    /// <summary>
    /// Applied as MaxInputLength to the tag value cells that LoadValue builds.
    /// </summary>
    private const int TagCommentsMaxLength = 200;
    /// <summary>
    /// Column positions follow the AddRange order in InitializeComponent: 0 is uxSelected and 4 is
    /// uxTagComments, so the tag value is edited in the comments column.
    /// </summary>
    private const int SelectIndex = 0;
    private const int TagValueIndex = 4;

    /// <summary>
    /// Null when Value is unset or is not an ICollection&lt;ObnevioTag&gt;; callers check for null
    /// before using it.
    /// </summary>
    private ICollection<ObnevioTag> Tags { get { return this.Value as ICollection<ObnevioTag>; } }
    /// <summary>
    /// Set only once LoadValue has built the rows; it stays false while MetadataService is null, so
    /// a later call can still build them.
    /// </summary>
    private bool loaded = false;
    /// <summary>
    /// True until the constructor ends, so resizes raised during InitializeComponent leave
    /// ResizeColumns doing nothing.
    /// </summary>
    private bool suspendLayout = true;
    private string category = Metadata.UI.Properties.Resources.Category_Tags;
    /// <summary>
    /// Gray-text copy of the grid's default style, used for unticked value cells and for every data
    /// cell when SetTag is disabled.
    /// </summary>
    private DataGridViewCellStyle readOnlyStyle;

    private IContainer components = null;
    private Button uxCreateTag;
    private DataGridViewEx uxTags;
    private DataGridViewDisableCheckBoxColumn uxSelected;
    private DataGridViewTextAndImageColumn uxTagName;
    private DataGridViewTextBoxColumn uxTagDescription;
    private DataGridViewTextBoxColumn uxTagWatermark;
    private DataGridViewTextBoxColumn uxTagComments;

    /// <inheritdoc/>
    [Browsable(false)]
    public override Type ExpectedValueType
    {
      get { return typeof(ICollection<ObnevioTag>); }
    }

    /// <summary>
    /// Occurs when <see cref="Category"/> is changed.
    /// </summary>
    public event EventHandler CategoryChanged;

    /// <summary>
    /// Gets the current category of the control.
    /// </summary>
    public string Category
    {
      get { return this.category; }
      private set
      {
        // Compares the new text with the current one, so assigning the same title raises no event.
        if (!String.Equals(value, this.category))
        {
          this.category = value;
          if (CategoryChanged != null)
            CategoryChanged(this, EventArgs.Empty);
        }
      }
    }
    
    /// <summary>
    /// Creates a new <see cref="TagsEditControl"/>.
    /// </summary>
    public TagsEditControl()
    {
      InitializeComponent();

      this.uxCreateTag.AccessibleName = this.uxCreateTag.Text = Metadata.UI.Properties.Resources.CreateTag;
      this.uxTagDescription.HeaderText = Metadata.UI.Properties.Resources.TagDescriptionHeaderText;
      this.uxTagName.HeaderText = Metadata.UI.Properties.Resources.TagNameHeaderText;
      this.uxTagComments.HeaderText = Metadata.UI.Properties.Resources.Comments;

      // Copied from DefaultCellStyle so that only the text colors differ from normal cells.
      readOnlyStyle = new DataGridViewCellStyle(uxTags.DefaultCellStyle);
      this.readOnlyStyle.ForeColor = SystemColors.GrayText;
      this.readOnlyStyle.SelectionForeColor = SystemColors.GrayText;

      tagImages.ColorDepth = ColorDepth.Depth32Bit;
      tagImages.ImageSize = SMALL_ICON_SIZE;
      tagImages.Images.Add(NormalKey, new Icon(Metadata.UI.Properties.Resources.InfoMarking, SMALL_ICON_SIZE));
      tagImages.Images.Add(SecureKey, new Icon(Metadata.UI.Properties.Resources.SecureMarking, SMALL_ICON_SIZE));
      // From here on OnResize can size the columns.
      this.suspendLayout = false;
    }
    
    /// <summary>
    /// Lets the grid measure every column to fit all its cells, records those widths, then turns
    /// auto-sizing off and assigns them as fixed widths so that the user can still drag the
    /// columns. A hidden column's width is handed to a neighbour: if column 3 is hidden with Width
    /// 100 and column 2 measures 150, column 2 gets 250 and column 3 is set to its MinimumWidth.
    /// </summary>
    private void ResizeColumns()
    {
      // Prevent some control recursion caused by executing this method in the constructor.
      if (!suspendLayout)
      {
        foreach (DataGridViewColumn column in uxTags.Columns)
        {
          column.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
        }

        int columnCount = uxTags.Columns.Count;

        // Store the widths of each column (including hidden ones)
        int[] widths = new int[columnCount];
        for (int i = 0; i < columnCount; i++)
        {
          if (uxTags.Columns[i].Visible)
          {
            // Adds rather than assigns, so a width handed right from a hidden column 0 is kept.
            widths[i] += uxTags.Columns[i].Width;
          }
          else
          {
            widths[i] = 0;

            // Hand off this invisible column's width to the column to its left (if possible)
            // otherwise give it to the column to its right
            if (i != 0)
            {
              widths[i - 1] += uxTags.Columns[i].Width;
            }
            else
            {
              widths[i + 1] = uxTags.Columns[i].Width;
            }
          }
        }

        foreach (DataGridViewColumn column in uxTags.Columns)
        {
          column.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
        }
        for (int i = 0; i < columnCount; i++)
        {
          // a hidden column keeps its least width (a column refuses one below it)
          uxTags.Columns[i].Width = Math.Max(widths[i], uxTags.Columns[i].MinimumWidth);
        }
      }
    }
    
    /// <summary>
    /// Does nothing without a MetadataService. A tag created through NewTagDialog gets a ticked row
    /// built in the same column order as LoadValue, using the normal icon whatever the tag's
    /// IsSecure is, and SaveValue then puts it into Value.
    /// </summary>
    private void uxCreateTag_Click(object sender, EventArgs e)
    {
      if (MetadataService == null)
        return;

      using (var ntd = new NewTagDialog(MetadataService))
      {
        if (ntd.ShowDialog() == DialogResult.OK)
        {
          ObnevioTag tag = ntd.NewTag;

          DataGridViewRow row = new DataGridViewRow();
          row.Tag = tag;

          DataGridViewDisableCheckBoxCell selectCell = new DataGridViewDisableCheckBoxCell();
          row.Cells.Add(selectCell);
          selectCell.Value = true;

          DataGridViewTextAndImageCell tagNameCell = new DataGridViewTextAndImageCell();
          row.Cells.Add(tagNameCell);
          tagNameCell.Image = this.tagImages.Images[NormalKey];
          tagNameCell.Value = tag.DisplayName;

          DataGridViewTextBoxCell tagDescriptionCell = new DataGridViewTextBoxCell();
          row.Cells.Add(tagDescriptionCell);
          tagDescriptionCell.Value = tag.Description;

          DataGridViewTextBoxCell tagWatermarkCell = new DataGridViewTextBoxCell();
          row.Cells.Add(tagWatermarkCell);
          tagWatermarkCell.Value = tag.WatermarkText;

          DataGridViewTextBoxCell tagValueCell = new DataGridViewTextBoxCell();
          row.Cells.Add(tagValueCell);
          tagValueCell.Value = tag.TagValue;

          uxTags.Rows.Add(row);

          ResizeColumns();
          // The new ticked row makes the collected list differ from Value, so Value is replaced.
          SaveValue();
        }
      }
    }
    
    /// <summary>
    /// Header clicks have a negative index and are ignored. Only an enabled
    /// DataGridViewDisableCheckBoxCell is toggled here; the new value raises CellValueChanged,
    /// which updates the tag and saves.
    /// </summary>
    private void uxTags_CellContentClick(object sender, DataGridViewCellEventArgs e)
    {
      if (e.RowIndex < 0 || e.ColumnIndex < 0)
        return;
      
      DataGridViewDisableCheckBoxCell cell = uxTags.Rows[e.RowIndex].Cells[e.ColumnIndex] as DataGridViewDisableCheckBoxCell;
      if (cell != null && cell.Enabled)
      {
        bool z = (bool)cell.Value;
        cell.Value = !z;
      }
    }
    
    /// <summary>
    /// Keeps each row's ObnevioTag in step with its cells: ticking gives the tag its cell text
    /// (never null), unticking sets TagValue to null, and editing the value cell ticks the row.
    /// Each change then repaints the grid and saves.
    /// </summary>
    private void uxTags_CellValueChanged(object sender, DataGridViewCellEventArgs e)
    {
      DataGridViewRow row = this.uxTags.Rows[e.RowIndex];

      if (e.ColumnIndex == SelectIndex)
      {
        ObnevioTag tag = row.Tag as ObnevioTag;
        bool selected = (bool)row.Cells[SelectIndex].Value;
        // An unticked row's value cell turns gray, showing that its text is not in use.
        row.Cells[TagValueIndex].Style = selected ? uxTags.DefaultCellStyle : this.readOnlyStyle;
        if (selected)
        {
          string value = row.Cells[TagValueIndex].Value as string;
          // tagValue string cannot be null. Use empty string instead 
          tag.TagValue = string.IsNullOrEmpty(value) ? string.Empty : value;
        }
        else
        {
          // Null marks an unselected tag; selected tags always carry a string.
          tag.TagValue = null;
        }
      } 
      else if (e.ColumnIndex == TagValueIndex)
      {
        // if we dont remove this then it will cause a recursive call into this function
        this.uxTags.CellValueChanged -= uxTags_CellValueChanged;

        ObnevioTag tag = row.Tag as ObnevioTag;
        // Editing a comment ticks the row. With the handler detached, the select branch does not
        // run, so TagValue takes the cell text, or an empty string when the cell is cleared.
        row.Cells[SelectIndex].Value = true;
        tag.TagValue = (row.Cells[TagValueIndex].Value as string) ?? string.Empty;
        // then add it back when we are done
        this.uxTags.CellValueChanged += uxTags_CellValueChanged;
      }

      // Repaints so the style switch above shows at once.
      this.uxTags.Invalidate();
      SaveValue();
    }
    
    /// <inheritdoc/>
    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);
      // Widths are measured again whenever the control's size changes.
      ResizeColumns();
    }

    /// <inheritdoc/>
    protected override void OnValueChanged(MetadataValueChangedEventArgs e)
    {
      base.OnValueChanged(e);
      // Rows are loaded or re-ticked before the title is recomputed from the new Value.
      LoadValue();

      // The category title shows the tag count. Rows are built only on the first successful load;
      // later Value changes re-tick them and update this title.
      if (Tags != null && Tags.Count > 0)
      {
        // With three tags, the format resource is filled with 3; an empty or null Value restores
        // the plain title.
        this.Category = string.Format(Metadata.UI.Properties.Resources.Category_Tags_UpdateFormat, this.Tags.Count);
      }
      else
      {
        this.Category = Metadata.UI.Properties.Resources.Category_Tags;
      }
    }

    /// <inheritdoc/>
    public override void SaveValue()
    {
      // Walks the rows in display order and keeps the tag of every ticked row. Each check cell
      // must hold a bool, which both row builders set.
      List<ObnevioTag> tags = new List<ObnevioTag>();
      foreach (DataGridViewRow row in uxTags.Rows)
      {
        if ((bool)row.Cells[SelectIndex].Value)
        {
          tags.Add(row.Tag as ObnevioTag);
        }
      }
      
      // If we selected new tags and deselected old ones, then we should update the metadata stored in Value.
      if (!MetadataHelper.TagsAreEquivalent(this.Tags, tags))
      {
        base.Value = tags;
      }
    }
    
    /// <inheritdoc/>
    public override void LoadValue()
    {
      // The first call (once a MetadataService exists) builds one row per tag from GetAllTags,
      // with the grid, the check boxes and the button following the service's SetTag and CreateTag
      // settings.
      if (!loaded)
      {
        if (MetadataService == null)
          return;
        
        bool readOnly = !MetadataService.OperationEnabled(MetadataOperation.SetTag);

        uxTags.ReadOnly = readOnly;
        uxCreateTag.Visible = MetadataService.OperationVisible(MetadataOperation.CreateTag);
        if (uxCreateTag.Visible)
        {
          uxCreateTag.Enabled = MetadataService.OperationEnabled(MetadataOperation.CreateTag);
        }
        else
        {
          // With the button hidden, the grid takes the control's full height.
          uxTags.Height = this.Height;
        }

        bool commentsVisible = MetadataService.OperationVisible(MetadataOperation.TagTagComments);
        bool watermarkVisible = MetadataService.OperationVisible(MetadataOperation.TagWatermarkText);

        // The comments and watermark columns are shown only where the service makes those
        // operations visible.
        this.uxTagComments.Visible = commentsVisible;
        this.uxTagWatermark.Visible = watermarkVisible;

        foreach (ObnevioTag linkedTag in MetadataService.GetAllTags())
        {
          string imageKey = linkedTag.IsSecure ? SecureKey : NormalKey;

          DataGridViewRow row = new DataGridViewRow();
          row.Tag = linkedTag;

          DataGridViewDisableCheckBoxCell selectCell = new DataGridViewDisableCheckBoxCell();
          row.Cells.Add(selectCell);
          selectCell.Enabled = !readOnly;
          // Ticked state depends on the current Value containing an equal ObnevioTag.
          selectCell.Value = this.Tags != null && this.Tags.Contains(linkedTag);

          DataGridViewTextAndImageCell tagNameCell = new DataGridViewTextAndImageCell();
          row.Cells.Add(tagNameCell);
          tagNameCell.Image = this.tagImages.Images[imageKey];
          tagNameCell.Value = linkedTag.DisplayName;
          if (readOnly)
            tagNameCell.Style = this.readOnlyStyle;

          DataGridViewTextBoxCell tagDescriptionCell = new DataGridViewTextBoxCell();
          row.Cells.Add(tagDescriptionCell);
          tagDescriptionCell.Value = linkedTag.Description;
          if (readOnly)
            tagDescriptionCell.Style = this.readOnlyStyle;

          DataGridViewTextBoxCell tagWatermarkCell = new DataGridViewTextBoxCell();
          row.Cells.Add(tagWatermarkCell);
          tagWatermarkCell.Value = linkedTag.WatermarkText;
          if (readOnly)
            tagWatermarkCell.Style = this.readOnlyStyle;

          DataGridViewTextBoxCell tagValueCell = new DataGridViewTextBoxCell();
          tagValueCell.MaxInputLength = TagCommentsMaxLength;
          row.Cells.Add(tagValueCell);
          tagValueCell.Value = linkedTag.TagValue;
          if (readOnly)
            tagValueCell.Style = this.readOnlyStyle;

          uxTags.Rows.Add(row);
        }

        // Attached only after all rows exist, so building the rows triggers neither tag updates
        // nor saves.
        uxTags.CellContentClick += uxTags_CellContentClick;
        uxTags.CellValueChanged += uxTags_CellValueChanged;
        loaded = true;
      }
      else
      {
        // A later Value (e.g. another item's) re-ticks the rows. The handler is detached so the
        // re-ticking neither changes TagValue nor saves a half-ticked grid over the new Value.
        this.uxTags.CellValueChanged -= uxTags_CellValueChanged;
        foreach (DataGridViewRow row in uxTags.Rows)
        {
          // A null Value unticks every row.
          row.Cells[SelectIndex].Value = this.Tags != null && this.Tags.Contains(row.Tag as ObnevioTag);
        }
        this.uxTags.CellValueChanged += uxTags_CellValueChanged;
      }
    }

    /// <inheritdoc/>
    public override void EditProperty()
    {
      // The create-tag button is the control's entry point for editing.
      uxCreateTag.Focus();
    }

    /// <inheritdoc/>
    public override void EditValue()
    {
      // Both branches end with focus on the create-tag button.
      if (uxTags.ContainsFocus)
      {
        uxCreateTag.Focus();
      }
      else
      {
        this.EditProperty();
      }
    }

    /// <summary>
    /// Releases unmanaged resources and optionally releases managed resources.
    /// </summary>
    /// <param name="disposing">
    /// <c>true</c> to release both managed and unmanaged resources; 
    /// <c>false</c> to release only unmanaged resources.
    /// </param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// The column order set here has to match SelectIndex and TagValueIndex.
    /// </summary>
    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(TagsEditControl));
      this.uxCreateTag = new Button();
      this.uxTags = new DataGridViewEx();
      this.uxSelected = new DataGridViewDisableCheckBoxColumn();
      this.uxTagName = new DataGridViewTextAndImageColumn();
      this.uxTagDescription = new DataGridViewTextBoxColumn();
      this.uxTagWatermark = new DataGridViewTextBoxColumn();
      this.uxTagComments = new DataGridViewTextBoxColumn();
      ((ISupportInitialize)(this.uxTags)).BeginInit();
      this.SuspendLayout();
      // 
      // uxCreateTag
      // 
      resources.ApplyResources(this.uxCreateTag, "uxCreateTag");
      this.uxCreateTag.Name = "uxCreateTag";
      this.uxCreateTag.UseVisualStyleBackColor = true;
      this.uxCreateTag.Click += new EventHandler(this.uxCreateTag_Click);
      // 
      // uxTags
      // 
      this.uxTags.AllowUserToAddRows = false;
      this.uxTags.AllowUserToDeleteRows = false;
      this.uxTags.AllowUserToResizeRows = false;
      resources.ApplyResources(this.uxTags, "uxTags");
      this.uxTags.BackgroundColor = SystemColors.Window;
      this.uxTags.BorderStyle = BorderStyle.Fixed3D;
      this.uxTags.CellBorderStyle = DataGridViewCellBorderStyle.None;
      this.uxTags.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
      this.uxTags.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
      this.uxTags.ColumnIndexForNavigation = 1;
      this.uxTags.Columns.AddRange(new DataGridViewColumn[] {
        this.uxSelected,
        this.uxTagName,
        this.uxTagDescription,
        this.uxTagWatermark,
        this.uxTagComments});
      this.uxTags.CustomSecondarySortColumn = null;
      this.uxTags.CustomSecondarySortDescending = true;
      this.uxTags.CustomSortColumn = null;
      this.uxTags.CustomSortDescending = true;
      this.uxTags.DefaultCustomSortOrder = SortOrder.Descending;
      this.uxTags.MultiSelect = false;
      this.uxTags.Name = "uxTags";
      this.uxTags.RowHeadersVisible = false;
      this.uxTags.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
      // 
      // uxSelected
      // 
      resources.ApplyResources(this.uxSelected, "uxSelected");
      this.uxSelected.Name = "uxSelected";
      this.uxSelected.Resizable = DataGridViewTriState.False;
      // 
      // uxTagName
      // 
      resources.ApplyResources(this.uxTagName, "uxTagName");
      this.uxTagName.Name = "uxTagName";
      this.uxTagName.ReadOnly = true;
      this.uxTagName.SortMode = DataGridViewColumnSortMode.NotSortable;
      // 
      // uxTagDescription
      // 
      resources.ApplyResources(this.uxTagDescription, "uxTagDescription");
      this.uxTagDescription.Name = "uxTagDescription";
      this.uxTagDescription.ReadOnly = true;
      this.uxTagDescription.SortMode = DataGridViewColumnSortMode.NotSortable;
      // 
      // uxTagWatermark
      // 
      resources.ApplyResources(this.uxTagWatermark, "uxTagWatermark");
      this.uxTagWatermark.Name = "uxTagWatermark";
      this.uxTagWatermark.ReadOnly = true;
      this.uxTagWatermark.SortMode = DataGridViewColumnSortMode.NotSortable;
      // 
      // uxTagComments
      // 
      resources.ApplyResources(this.uxTagComments, "uxTagComments");
      this.uxTagComments.Name = "uxTagComments";
      this.uxTagComments.SortMode = DataGridViewColumnSortMode.NotSortable;
      // 
      // TagsEditControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.uxTags);
      this.Controls.Add(this.uxCreateTag);
      this.Name = "TagsEditControl";
      ((ISupportInitialize)(this.uxTags)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
