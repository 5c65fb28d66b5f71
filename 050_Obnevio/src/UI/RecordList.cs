using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.Collections;
using Obnevio.ComponentModel;

namespace Obnevio.UI
{
	/// <summary>
	/// Contains a list of Records.  A Record consists of a Title, and a list of
	/// values which are paired with Subjects.  For instance, a Record might contain
	/// a Title of 'John Q. Public' and a subject/value pair of 'Address' and a
	/// street address.
	/// </summary>
	[Designer("System.Windows.Forms.Design.ControlDesigner, System.Design, "
		+ "Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public class RecordList : RtlUserControl, IResizable, IResizableWidth, IResizableHeight, ISupportEditMenu
	{
		/// <summary>
		/// Specifies the different situations in which <see cref="HandleEditRecord"/>
		/// may be called.
		/// </summary>
		public enum EditRecordSourceAction
		{
			CreateNew,
			Edit,
			CopyPaste,
			// Names other versions of the callers give the same situations.
			AddNewRecord = CreateNew,
			EditItem = Edit,
			EditRecord = Edit
		}

		#region Limits

		private const int RecordToRecordGap = 6;
		private const int TitleToButtonGap = -3;
		private const int TitleToContentGap = 0;
		private const int SubjectToSubjectGap = 3;
		private const int SubjectToValueGap = 1;
		private const int ButtonSize = 18;
		private const int ButtonToButtonGap = 0;

		#endregion

		#region Variables

		private Color titleColor = Color.Black;
		private Color subjectColor = Color.Black;
		private Color valueColor = Color.Black;

		private Font titleFont;

		private Color hotColor;
		private Color pressedColor;
		private Color normalColor;

		private Image deleteButtonImage;
		private Image expandButtonImage;
		private Image collapseButtonImage;
		private Image moveUpButtonImage;
		private Image moveDownButtonImage;

		private TextFormatFlags titleFlags =
			TextFormatFlags.EndEllipsis |
			TextFormatFlags.NoClipping |
			TextFormatFlags.NoPrefix |
			TextFormatFlags.SingleLine;
		private TextFormatFlags subjectFlags =
			TextFormatFlags.NoClipping |
			TextFormatFlags.NoPrefix |
			TextFormatFlags.WordBreak |
			TextFormatFlags.WordEllipsis;
		private TextFormatFlags valueFlags =
			TextFormatFlags.Bottom |
			TextFormatFlags.NoClipping |
			TextFormatFlags.NoPrefix |
			TextFormatFlags.WordBreak |
			TextFormatFlags.WordEllipsis;

		private bool readOnly;
		private int prevWidth;
		private int prevHeight;

		private Record copiedRecord;

		#endregion

		#region Construction

		/// <summary>
		/// Constructs an empty record list.
		/// </summary>
		public RecordList()
		{
			InitializeComponent();
			this.DoubleBuffered = true;
			// The temporary bold font can be disposed here because TitleFont stores a clone.
			using (Font boldFont = new Font(this.Font, FontStyle.Bold))
			{
				TitleFont = boldFont;
			}
			hotColor = this.BackColor;
			pressedColor = this.BackColor;
			normalColor = this.BackColor;
			// SubjectFont and ValueFont also clone, so the control's own Font is not owned or
			// disposed by these properties.
			SubjectFont = this.Font;
			ValueFont = this.Font;
			prevWidth = Width;
			prevHeight = Height;
			using (Icon icon = new Icon(Resource.CopyIcon, new Size(16, 16)))
			{
				uxCopy.Image = icon.ToBitmap();
			}
			using (Icon icon = new Icon(Resource.PasteIcon, new Size(16, 16)))
			{
				uxPaste.Image = icon.ToBitmap();
			}
			using (Icon icon = new Icon(Resource.DeleteIcon, new Size(16, 16)))
			{
				uxDelete.Image = icon.ToBitmap();
			}
			uxExpandCollapseAll.Text = Resource.CollapseAll;
		}

		#endregion

		#region Events

		#region EditRecord

		/// <summary>
		/// Describes a Title and values pair.
		/// </summary>
		public class EditRecordEventArgs : CancelEventArgs
		{
			private string title;
			private string newTitle;
			private object[] values;
			private object[] newValues;
			private object recordTag;
			private object newRecordTag;
			private EditRecordSourceAction action;

			/// <summary>
			/// Basic constructor.  Requires a Title and values array.
			/// </summary>
			public EditRecordEventArgs(string title, object[] values, object tag,
				EditRecordSourceAction action)
			{
				this.title = title;
				this.newTitle = title;
				this.values = values;
				this.newValues = values;
				this.recordTag = tag;
				this.newRecordTag = tag;
				this.action = action;
			}

			/// <summary>
			/// The title of the current record.
			/// </summary>
			public string Title
			{
				get { return title; }
			}

			/// <summary>
			/// The Title of the record that will replace this one.
			/// </summary>
			public string NewTitle
			{
				get { return newTitle; }
				set { newTitle = value; }
			}

			/// <summary>
			/// The values of the current record.
			/// </summary>
			public object[] Values
			{
				get { return values; }
			}

			/// <summary>
			/// The values of the record that will replace this one.
			/// </summary>
			public object[] NewValues
			{
				get { return newValues; }
				set { newValues = value; }
			}

			/// <summary>
			/// The tag data of the current record.
			/// </summary>
			public object RecordTag
			{
				get { return recordTag; }
			}

			/// <summary>
			/// The tag data of the record that will replace this one.
			/// </summary>
			public object NewRecordTag
			{
				get { return newRecordTag; }
				set { newRecordTag = value; }
			}

			/// <summary>
			/// Indicates the situation in which this event is created.
			/// </summary>
			public EditRecordSourceAction Action
			{
				get { return action; }
			}
		}

		/// <summary>
		/// Raised when a new Record is added to the list.  The callback is passed the
		/// default title of the new Record, assuming the Title should be unique among
		/// sibling Records.
		/// </summary>
		public event EventHandler<EditRecordEventArgs> HandleEditRecord;

		/// <summary>
		/// Raises the <see cref="HandleEditRecord"/> event.
		/// </summary>
		protected virtual void OnHandleEditRecord(EditRecordEventArgs e)
		{
			if (HandleEditRecord != null)
				HandleEditRecord(this, e);
		}

		#endregion

		#region ContentsChanged

		/// <summary>
		/// Raised when the contents of this list changes.
		/// </summary>
		public event EventHandler ContentsChanged;

		/// <summary>
		/// Raises the <see cref="OnContentsChanged"/> event.
		/// </summary>
		protected virtual void OnContentsChanged()
		{
			if (ContentsChanged != null)
				ContentsChanged(this, EventArgs.Empty);
		}

		#endregion

		#region GetIsTitleUnique

		/// <summary>
		/// Specifies the event arguments that are provided to
		/// the IsTitleUnique event.
		/// </summary>
		public class IsTitleUniqueArgs : EventArgs
		{
			string title;

			/// <summary>
			/// Constructs the event argument with the specified information.
			/// </summary>
			public IsTitleUniqueArgs(string title)
			{
				this.title = title;
			}

			/// <summary>
			/// The title that will be tested to determine its uniqueness.
			/// </summary>
			public string Title
			{
				get
				{
					return title;
				}
			}
		}

		/// <summary>
		/// Raised when the application needs to know if a given
		/// title is unique amongst all other titles.  Because this
		/// control has no concept of where the title will reside
		/// (we know nothing about its hierarchy, if we're in a tree,
		/// etc.), the application must determine the uniqueness of
		/// the title.
		/// </summary>
		public delegate bool GetIsTitleUniqueHandler(object sender, IsTitleUniqueArgs e);

		/// <summary>
		/// Raised when the application needs to know if a given
		/// title is unique amongst all other titles.  Because this
		/// control has no concept of where the title will reside
		/// (we know nothing about its hierarchy, if we're in a tree,
		/// etc.), the application must determine the uniqueness of
		/// the title.
		/// </summary>
		public event GetIsTitleUniqueHandler GetIsTitleUnique;

		/// <summary>
		/// Raises the <see cref="OnGetIsTitleUnique"/> event.
		/// </summary>
		protected virtual bool OnGetIsTitleUnique(IsTitleUniqueArgs e)
		{
			// With no handler attached, every title counts as unique.
			return (GetIsTitleUnique == null || GetIsTitleUnique(this, e));
		}

		#endregion

		#region LayoutUpdated

		/// <summary>
		/// Raised when the layout is updated.
		/// </summary>
		public event EventHandler LayoutUpdated;

		/// <summary>
		/// Raises the <see cref="OnLayoutUpdated"/> event.
		/// </summary>
		protected virtual void OnLayoutUpdated()
		{
			if (LayoutUpdated != null)
				LayoutUpdated(this, EventArgs.Empty);
		}

		#endregion

		#region AddButtonBoundsChanged

		/// <summary>
		/// Raised when the bounds of the Add button changes.
		/// </summary>
		public event EventHandler AddButtonBoundsChanged;

		/// <summary>
		/// Raises the <see cref="OnAddButtonBoundsChanged"/> event.
		/// </summary>
		protected virtual void OnAddButtonBoundsChanged()
		{
			if (AddButtonBoundsChanged != null)
				AddButtonBoundsChanged(this, EventArgs.Empty);
		}

		#endregion

		#region OnCreateRecord

		/// <summary>
		/// Called from derived classes that wish to create a <see cref="Record"/> with custom
		/// functionality.
		/// </summary>
		/// <param name="title">The title for the new record.</param>
		/// <param name="values">The values for the new record.</param>
		/// <returns>A new <see cref="Record"/> instance.</returns>
		protected virtual Record OnCreateRecord(string title, object[] values)
		{
			return new Record(this, title, values);
		}
		#endregion

		#region HeightChanged

		/// <summary>
		/// Raised after the height has changed, so that other controls may resize to
		/// accomodate this height change.
		/// </summary>
		public event EventHandler<ChangedEventArgs<int>> HeightChanged;

		#endregion

		#region WidthChanged

		/// <summary>
		/// Raised after the width has changed, so that other controls may resize to
		/// accomodate this width change.
		/// </summary>
		public event EventHandler<ChangedEventArgs<int>> WidthChanged;

		#endregion

		#endregion

		#region Properties

		#region Subjects

		/// <summary>
		/// Determines the text of each possilbe subject.
		/// </summary>
		public string[] Subjects
		{
			get
			{
				return subjects;
			}
			set
			{
				if (subjects != value)
				{
					subjects = value;
					this.UpdateLayout(true);
				}
			}
		}

		private string[] subjects = new string[] {};

		#endregion

		#region ReadOnly

		/// <summary>
		/// Get or set whether the list is currently read only.  When the list
		/// becomes read only, no buttons are shown.
		/// </summary>
		public bool ReadOnly
		{
			get
			{
				return readOnly;
			}
			set
			{
				if (readOnly != value)
				{
					readOnly = value;
					// Read-only state also turns off the add button and the menu's delete
					// commands. Each record re-lays out because the delete button disappears and
					// the title gains its space.
					uxAddButton.Enabled = !readOnly;
					uxDelete.Enabled = !readOnly;
					uxDeleteAll.Enabled = !readOnly;
					foreach (Record rec in this.Records)
						rec.OnReadOnlyChanged();
					this.UpdateLayout(false);
				}
			}
		}

		#endregion

		#region Records

		/// <summary>
		/// Provides access to the Records collection.
		/// </summary>
		public ReadOnlyCollection<Record> Records
		{
			get
			{
				List<Record> records = new List<Record>();
				foreach (Control control in Controls)
				{
					if (control is Record)
						records.Add((Record)control);
				}
				return records.AsReadOnly();
			}
		}

		#endregion

		#region HotColor

		/// <summary>
		/// Get or set the color of a Record when the mouse enters it's bounds.
		/// </summary>
		public Color HotColor
		{
			get { return hotColor; }
			set { hotColor = MakeColorValid(value); }
		}

		#endregion

		#region PressedColor

		/// <summary>
		/// Get or set the color of a Record which has been mouse down'd but not
		/// mouse up'd.
		/// </summary>
		public Color PressedColor
		{
			get { return pressedColor; }
			set { pressedColor = MakeColorValid(value); }
		}

		#endregion

		#region NormalColor

		/// <summary>
		/// Get or set the normal color of a Record.
		/// </summary>
		public Color NormalColor
		{
			get { return normalColor; }
			set { normalColor = MakeColorValid(value); }
		}

		#endregion

		#region TitleColor

		/// <summary>
		/// Get or set the color of each Record title.
		/// </summary>
		public Color TitleColor
		{
			get { return titleColor; }
			set { titleColor = value; }
		}

		#endregion

		#region SubjectColor

		/// <summary>
		/// Get or set the color of each subject.
		/// </summary>
		public Color SubjectColor
		{
			get { return subjectColor; }
			set { subjectColor = value; }
		}

		#endregion

		#region ValueColor

		/// <summary>
		/// Get or set the color of each value.
		/// </summary>
		public Color ValueColor
		{
			get { return valueColor; }
			set { valueColor = value; }
		}

		#endregion

		#region TitleFont

		/// <summary>
		/// Get or set the font of the title.
		/// </summary>
		public Font TitleFont
		{
			get
			{
				return titleFont;
			}
			set
			{
				// The setter keeps its own clone and disposes the previous one, so the caller
				// still owns and may dispose the font it passed. The value must not be null,
				// because Clone is called on it.
				if (!ReferenceEquals(titleFont, value))
				{
					if (titleFont != null)
						titleFont.Dispose();
					titleFont = (Font)value.Clone();
				}
			}
		}

		#endregion

		#region SubjectFont

		/// <summary>
		/// Get or set the font of each subject.
		/// </summary>
		public Font SubjectFont
		{
			get
			{
				return subjectFont;
			}
			set
			{
				if (!ReferenceEquals(subjectFont, value))
				{
					if (subjectFont != null)
						subjectFont.Dispose();
					subjectFont = (Font)value.Clone();
					// A subject font change alters subject widths and heights, so every record
					// must be laid out again.
					UpdateLayout(true);
				}
			}
		}

		private Font subjectFont;

		#endregion

		#region ValueFont

		/// <summary>
		/// Get or set the font of each value.
		/// </summary>
		public Font ValueFont
		{
			get
			{
				return valueFont;
			}
			set
			{
				if (!ReferenceEquals(valueFont, value))
				{
					if (valueFont != null)
						valueFont.Dispose();
					valueFont = (Font)value.Clone();
				}
			}
		}

		private Font valueFont;

		#endregion

		#region DefaultTitle

		/// <summary>
		/// Provides access to the default record title, which is used when adding
		/// a new record.
		/// </summary>
		public virtual string DefaultTitle
		{
			get
			{
				return this.defaultTitle;
			}
			set
			{
				this.defaultTitle = value;
			}
		}
		private string defaultTitle = string.Empty;

		#endregion

		#region DefaultValues

		/// <summary>
		/// Provides access to the default record values, which is used when adding
		/// a new record.
		/// </summary>
		public virtual object[] DefaultValues
		{
			get
			{
				return this.defaultValues;
			}
			set
			{
				this.defaultValues = value;
			}
		}
		private object[] defaultValues = new object[] { };

		#endregion

		#region AddButtonText

		/// <summary>
		/// Get or set the text for the add button and add new record context menu item.
		/// </summary>
		public string AddButtonText
		{
			get
			{
				return uxAddButton.Text;
			}
			set
			{
				uxAddButton.Text = value;
				uxAddNew.Text = value;
			}
		}

		#endregion

		#region AddButtonEnabled

		/// <summary>
		/// Get or set whether the add button is enabled.
		/// </summary>
		public bool AddButtonEnabled
		{
			get
			{
				return uxAddButton.Enabled;
			}
			set
			{
				uxAddButton.Enabled = value;
			}
		}

		#endregion

		#region AddButtonAutoSize

		/// <summary>
		/// Get or set whether the add button is auto-sized.
		/// </summary>
		public bool AddButtonAutoSize
		{
			get
			{
				return uxAddButton.AutoSize;
			}
			set
			{
				uxAddButton.AutoSize = value;
			}
		}

		#endregion

		#region AddButtonBounds

		/// <summary>
		/// Get the RecordList's AddButton's bounds
		/// </summary>
		public Rectangle AddButtonBounds
		{
			get
			{
				return uxAddButton.Bounds;
			}
		}

		#endregion

		#region AddButtonMargin

		/// <summary>
		/// Get the RecordList's AddButton's Margin
		/// </summary>
		public Padding AddButtonMargin
		{
			get
			{
				return uxAddButton.Margin;
			}
		}

		#endregion

		#region ToolTip

		/// <summary>
		/// Get the tool tip which is assigned to each <see cref="Record"/>.
		/// </summary>
		public ToolTip ToolTip
		{
			get
			{
				if (uxToolTip == null)
				{
					// The tooltip is created on first use. Its right-to-left setting is fixed from
					// RightToLeft at that moment.
					uxToolTip = new ToolTip(this.RightToLeft == System.Windows.Forms.RightToLeft.Yes);
					uxToolTip.MaxWidth = Width;
				}
				return uxToolTip;
			}
		}
		private ToolTip uxToolTip;

		#endregion

		#region AllowIndividualExpandCollapse

		/// <summary>
		/// Get or set if each <see cref="Record"/> can be individually expanded
		/// and collapsed.
		/// </summary>
		public bool AllowIndividualExpandCollapse
		{
			get
			{
				return allowIndividualExpandCollapse;
			}
			set
			{
				if (allowIndividualExpandCollapse != value)
				{
					allowIndividualExpandCollapse = value;
					UpdateLayout(true);
				}
			}
		}
		private bool allowIndividualExpandCollapse = false;
		#endregion

		#region AllowExpandCollapseAll

		/// <summary>
		/// Get or set if the "Expand/Collapse All" link should be shown.
		/// </summary>
		public bool AllowExpandCollapseAll
		{
			get
			{
				return allowExpandCollapseAll;
			}
			set
			{
				if (allowExpandCollapseAll != value)
				{
					allowExpandCollapseAll = value;
					UpdateLayout(true);
				}
			}
		}
		private bool allowExpandCollapseAll = true;
		#endregion

		#region AllowReordering

		/// <summary>
		/// Get or set whether each <see cref="Record"/> can be reordered by the user.
		/// </summary>
		public bool AllowReordering
		{
			get
			{
				return allowReordering;
			}
			set
			{
				if (allowReordering != value)
				{
					allowReordering = value;
					UpdateLayout(true);
				}
			}
		}
		private bool allowReordering = false;
		#endregion

		#region AllowCopyPaste

		/// <summary>
		/// Get or set whether "copy/paste" is a valid edit operation.
		/// </summary>
		public bool AllowCopyPaste
		{
			get
			{
				return allowCopyPaste;
			}
			set
			{
				allowCopyPaste = value;
			}
		}
		private bool allowCopyPaste = true;
		#endregion

		#region ShowAddNew

		/// <summary>
		/// Get or set whether "Add New" is a valid operation.
		/// </summary>
		public bool ShowAddNew
		{
			get
			{
				return showAddNew;
			}
			set
			{
				showAddNew = value;
			}
		}
		private bool showAddNew = true;

		#endregion

		#region SelectedRecord

		/// <summary>
		/// Get the currently selected record or null if none have been selected.
		/// </summary>
		public virtual Record SelectedRecord
		{
			get
			{
				foreach (Control control in this.Controls)
				{
					Record record = control as Record;
					if (record != null && record.ContainsFocus)
						return record;
				}
				return null;
			}
		}
		#endregion

		#region DeleteButtonImage

		/// <summary>
		/// Get the image of the delete button inside each record.
		/// </summary>
		protected virtual Image DeleteButtonImage
		{
			get
			{
				if (deleteButtonImage == null)
				{
					using (Icon icon = new Icon(Resource.DeleteIcon, 16, 16))
					{
						deleteButtonImage = icon.ToBitmap();
					}
				}
				return deleteButtonImage;
			}
		}
		#endregion

		#region ExpandButtonImage

		/// <summary>
		/// Get the image of the expand button inside each record.
		/// </summary>
		protected virtual Image ExpandButtonImage
		{
			get
			{
				if (this.expandButtonImage == null)
					this.expandButtonImage = Resource.PlusBox;
				return expandButtonImage;
			}
		}

		#endregion

		#region CollapseButtonImage

		/// <summary>
		/// Get the image of the collpase button inside each record.
		/// </summary>
		protected virtual Image CollapseButtonImage
		{
			get
			{
				if (this.collapseButtonImage == null)
					this.collapseButtonImage = Resource.MinusBox;
				return collapseButtonImage;
			}
		}

		#endregion

		#region MoveUpButtonImage

		/// <summary>
		/// Get the image of the move-up button inside each record.
		/// </summary>
		protected virtual Image MoveUpButtonImage
		{
			get
			{
				if (moveUpButtonImage == null)
				{
					using (Icon icon = new Icon(Resource.UpArrowIcon, 16, 16))
					{
						moveUpButtonImage = icon.ToBitmap();
					}
				}
				return moveUpButtonImage;
			}
		}
		#endregion

		#region MoveDownButtonImage

		/// <summary>
		/// Get the image of the move-down button inside each record.
		/// </summary>
		protected virtual Image MoveDownButtonImage
		{
			get
			{
				if (moveDownButtonImage == null)
				{
					using (Icon icon = new Icon(Resource.DownArrowIcon, 16, 16))
					{
						moveDownButtonImage = icon.ToBitmap();
					}
				}
				return moveDownButtonImage;
			}
		}
		#endregion

		#region TitleFlags

		/// <summary>
		/// Returns the TextFormatFlags to use when drawing the Record title.
		/// </summary>
		protected virtual TextFormatFlags TitleFlags
		{
			get
			{
				if (RightToLeft == RightToLeft.Yes)
					return this.titleFlags | TextFormatFlags.Right | TextFormatFlags.RightToLeft;
				return this.titleFlags;
			}
		}
		#endregion

		#region SubjectFlags

		/// <summary>
		/// Returns the TextFormatFlags to use when drawing the Record subjects.
		/// </summary>
		protected virtual TextFormatFlags SubjectFlags
		{
			get
			{
				if (RightToLeft == RightToLeft.Yes)
					return this.subjectFlags | TextFormatFlags.Right | TextFormatFlags.RightToLeft;
				return this.subjectFlags;
			}
		}
		#endregion

		#region ValueFlags

		/// <summary>
		/// Returns the TextFormatFlags to use when drawing the Record values.
		/// </summary>
		protected virtual TextFormatFlags ValueFlags
		{
			get
			{
				if (RightToLeft == RightToLeft.Yes)
					return this.valueFlags | TextFormatFlags.Right |
						TextFormatFlags.RightToLeft;
				return this.valueFlags;
			}
		}
		#endregion

		#endregion

		#region Methods

		#region AddNewRecord

		/// <summary>
		/// Adds a new record to the list, with the default title returned by the
		/// GetUniqueTitle method, but with no value for any subject.
		/// </summary>
		/// <returns>Returns the newly created record.</returns>
		public Record AddNewRecord()
		{
			// New records start from DefaultTitle made unique, for example "Item" becomes "Item
			// (1)" when "Item" exists, with DefaultValues and a null tag.
			return AddNewRecord(GetUniqueTitle(DefaultTitle), DefaultValues, null,
				EditRecordSourceAction.CreateNew);
		}

		/// <summary>
		/// The host's HandleEditRecord handler may rewrite the title, values and tag or cancel.
		/// Cancelling returns null and adds nothing. With no handler, the supplied values are used
		/// unchanged.
		/// </summary>
		public Record AddNewRecord(string defaultTitle, object[] defaultValues, 
			object tag, EditRecordSourceAction action)
		{
			EditRecordEventArgs e = new EditRecordEventArgs(defaultTitle, defaultValues, tag,
				action);
			OnHandleEditRecord(e);
			if (!e.Cancel)
				return AddRecord(e.NewTitle, e.NewValues, e.NewRecordTag);
			return null;
        }
        #endregion

        #region AddRecord

        /// <summary>
        /// Adds a new record to the list, with a custom title and values.
        /// </summary>
        /// <param name="title">The title of the record to create.  The final title
        /// may not be the one provided.  The only necessary part of this parameter
        /// is that it is non-null and non-empty.</param>
        /// <param name="values">The values of the record to create.  This
        /// array must contain values for each subject.  If there are fewer values than
        /// there are subjects, than no value at a given index will be set.</param>
        /// <param name="tag">The tag which should be associated with this record.
        /// This is useful for determining what data belongs to this particular Record.
        /// </param>
        /// <returns>Returns the newly created record.</returns>
        public Record AddRecord(string title, object[] values, object tag)
        {
            // Suspend host layout while the record is built and sized. record.UpdateLayout below
            // calls host.UpdateLayout when the height changes. That call only sets needsLayout,
            // and the single UpdateLayout(false) after the decrement does the real pass.
            this.suspendLayout++;

            Record record = OnCreateRecord(title, values);
            record.Tag = tag;
            record.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            record.Width = Width;
            // New records follow the link's current state. They start collapsed only when the link
            // is shown and offers "Expand All", which means the records were collapsed.
            record.IsExpanded = !AllowExpandCollapseAll
                || uxExpandCollapseAll.Text != Resource.ExpandAll;
            Controls.Add(record);
            // Size the new record first, so the host pass below can stack it by its real height
            // without asking every record to lay out again.
            record.UpdateLayout();

            this.suspendLayout--;
            // The new record is already laid out, so false avoids recalculating every existing
            // record.
            UpdateLayout(false);
            OnContentsChanged();
            return record;
        }

        #endregion

        #region AddRecordRange

        /// <summary>
        /// Adds new records to the list, with a custom title and values.
        /// </summary>
        /// <param name="titleValuesPairings">An array of a title first, values array
        /// second. When adding the record, the title may not be the one provided.
        /// The only necessary part of this parameter is that it is non-null and
        /// non-empty. must contain values for each subject.  If there are fewer vallues
        /// than there are subjects, than no value at a given index will be set.</param>
        /// <returns>Returns the list of newly created records. They are in the same
        /// order as the titleValuesPairings.</returns>
        public Record[] AddRecordRange(Pair<string, object[]>[] titleValuesPairings)
        {
            return AddRecordRange(titleValuesPairings, null);
        }

        /// <summary>
        /// Adds new records to the list, with a custom title and values.
        /// </summary>
        /// <param name="titleValuesPairings">An array of a title first, values array
        /// second. When adding the record, the title may not be the one provided.
        /// The only necessary part of this parameter is that it is non-null and
        /// non-empty. Must contain values for each subject.  If there are fewer vallues
        /// than there are subjects, than no value at a given index will be set.</param>
        /// <param name="tags">An array of tags which correspond to the title values
        /// pair in the same index.  If this array is shorter than the titleValuesPairings,
        /// null tags will be applied to the remaining records.</param>
        /// <returns>Returns the list of newly created records.  They are in the same
        /// order as the titleValuesPairings.</returns>
        public Record[] AddRecordRange(Pair<string, object[]>[] titleValuesPairings, object[] tags)
        {
            // Records are added without laying out each one. The UpdateLayout(true) after the loop
            // sizes all of them in one pass.
            this.suspendLayout += 1;

            Record[] records = new Record[titleValuesPairings.Length];
            for (int i = 0; i < titleValuesPairings.Length; i++)
            {
                string title = titleValuesPairings[i].First;
                object[] values = titleValuesPairings[i].Second;

                Record record = OnCreateRecord(title, values);
                record.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
                record.Width = Width;
                record.IsExpanded = !AllowExpandCollapseAll
                    || uxExpandCollapseAll.Text != Resource.ExpandAll;
                Controls.Add(record);
                // A tags array shorter than the pairings leaves the remaining records with a null
                // Tag. A null tags array leaves every Tag null.
                if (tags != null && i < tags.Length)
                    record.Tag = tags[i];
                records[i] = record;
            }

            this.suspendLayout -= 1;

            // True is required here because none of the records added in the loop has run its own
            // layout yet.
            UpdateLayout(true);
            OnContentsChanged();

            return records;
        }

        #endregion

        #region EditRecord

        public void EditRecord(Record record)
        {
            // With no handler attached, a record cannot be edited, so a click or Enter does
            // nothing.
            if (HandleEditRecord != null)
            {
                //
                // Someone in our chain is listening for this event, so it's
                // OK to go forward.
                //
                EditRecordEventArgs e = new EditRecordEventArgs(record.Title, record.Values,
                    record.Tag, EditRecordSourceAction.Edit);
                OnHandleEditRecord(e);
                // Changes are applied only if the handler did not cancel and the list is not read
                // only. Setting Title and Values each re-run the record's layout when they change.
                if (!e.Cancel && !ReadOnly)
                {
                    record.Title = e.NewTitle;
                    record.Values = e.NewValues;
                    record.Tag = e.NewRecordTag;
                    OnContentsChanged();
                }
            }
        }
        
        #endregion

        #region DeleteRecord

        /// <summary>
        /// Deletes the supplied record.
        /// </summary>
        public void DeleteRecord(Record record)
        {
            // Determine if we will need to focus an existing record, before
            // we actually delete this record.
            int index = record.Focused ? this.Records.IndexOf(record) : -1;
            
            // The index was captured before removal. The record now at that index is the one that
            // followed the deleted record.
            Controls.Remove(record);
            // The removed record is disposed here. A caller must not use it after deletion.
            record.Dispose();
            UpdateLayout(false);
            OnContentsChanged();

            // Explicitly focus an existing record
            if (index >= 0)
            {
                ReadOnlyCollection<Record> records = this.Records;
                // Focus moves to the next record, or to the previous one if the last was deleted,
                // or to the add button when none remain. For example, deleting index 2 of 3
                // focuses the new last record at index 1.
                if (index < records.Count)
                    records[index].Focus();
                else if (records.Count > 0)
                    records[index - 1].Focus();
                else
                    this.uxAddButton.Focus();
            }
        }

        /// <summary>
        /// Deletes all record
        /// </summary>
        public void ClearRecords()
        {
            this.ClearRecords(true);
        }

        /// <summary>
        /// Clears all of the current records.
        /// </summary>
        /// <param name="update">If true, calls UpdateLayout</param>
        public void ClearRecords(bool update)
        {
            // copy the enumeration before we remove controls
            foreach (Record record in new List<Record>(this.Records))
            {
                // Iterate over a copied list, because removing controls changes the Controls
                // collection that Records is built from.
                Controls.Remove(record);
                record.Dispose();
            }
            // When update is false the caller must run UpdateLayout and expect no ContentsChanged
            // event. Focus still moves to the add button.
            if (update)
            {
                UpdateLayout(false);
                OnContentsChanged();
            }
            this.uxAddButton.Focus();
        }
        #endregion

        #region GetHeight

        /// <summary>
        /// Returns the height required to show the controls with the
        /// supplied width.
        /// </summary>
        /// <param name="proposedWidth">The width of attempted control.</param>
        /// <returns>Returns the optimal height of the control for the
        /// supplied width.</returns>
        public int GetHeight(int proposedWidth)
        {
            // This must add up the same parts as UpdateLayout: the link height plus its bottom
            // margin when shown, each record plus the gap, then the add button. Otherwise the
            // predicted height would not match the height that layout sets.
            int y = 0;

            if (this.uxExpandCollapseAll.Visible)
                y += uxExpandCollapseAll.Height + uxExpandCollapseAll.Margin.Bottom;

            // Record.GetHeight measures without applying, so this does not move or resize
            // anything.
            foreach (Record record in this.Records)
                y += record.GetHeight(proposedWidth) + RecordToRecordGap;
            y += this.uxAddButton.Height;

            return y;
        }

        #endregion

        #region UpdateLayout

        /// <summary>
        /// Updates the size and positions of all child controls.
        /// </summary>
        /// <param name="updateRecords">True if each record should run its UpdateLayout
        /// method, or false if the records may skip processing it.</param>
        public void UpdateLayout(bool updateRecords)
        {
            // Layout runs only when nothing has suspended it. Setting a record's Title, Values or
            // IsExpanded calls Record.UpdateLayout, which calls back here whenever the record's
            // height changes. The counter keeps those nested calls from re-entering, and
            // needsLayout remembers that one was requested.
            if (this.suspendLayout == 0)
            {
                // Clear the flag before the pass, so only requests made during the pass cause the
                // rerun below.
                needsLayout = false;
                this.suspendLayout += 1;
                int top = 0;
                int tabIndex = 0;
                // The expand/collapse link is hidden when the list is empty, so an empty list is
                // just the add button.
                this.uxExpandCollapseAll.Visible = this.AllowExpandCollapseAll && this.Records.Count > 0;
                if (this.uxExpandCollapseAll.Visible)
                {
                    top += this.uxExpandCollapseAll.Height + this.uxExpandCollapseAll.Margin.Bottom;
                    tabIndex++;
                }

                // Records are stacked in child-control order. Tab order follows the same order,
                // and the add button comes last. When the link is shown it takes the slot before
                // the records.
                foreach (Record record in Records)
                {
                    record.TabIndex = tabIndex++;
                    record.Top = top;
                    if (updateRecords)
                        record.UpdateLayout();
                    // Every record, including the last, is followed by RecordToRecordGap (6), so
                    // the add button sits 6 pixels below the final record.
                    top += record.Height + RecordToRecordGap;
                }
                this.uxAddButton.TabIndex = tabIndex;
                top += uxAddButton.Height;

                // Setting Height raises OnResize, which fires HeightChanged for hosts that resize
                // around this control.
                Height = top;
                this.suspendLayout -= 1;
                // Someone asked for layout while this pass held the counter, for example a record
                // whose height changed as it was laid out. Run once more with the flag that caller
                // asked for.
                if (this.needsLayout)
                {
                    // run the layout again, as someone updated values while we were
                    // processing the initial update
                    this.UpdateLayout(this.needsLayoutUpdateRecords);
                    this.needsLayoutUpdateRecords = false;
                }
                // Let people know that our layout has been updated.
                OnLayoutUpdated();
            }
            else
            {
                this.needsLayout = true;
                this.needsLayoutUpdateRecords = updateRecords;
            }
        }
        
        private bool needsLayout = false;
        private bool needsLayoutUpdateRecords = false;
        private int suspendLayout = 0;

        #endregion

        #region GetSubjectSize

        /// <summary>
        /// Determines the Size of the subject at the specified index with respect
        /// to the proposed width.
        /// </summary>
        /// <param name="index">The index of the subject to calculate.</param>
        /// <param name="proposedWidth">The width of the attempted control.</param>
        public Size GetSubjectSize(int index, int proposedWidth)
        {
            // A subject may take at most half the proposed width and two lines of SubjectFont.
            // With WordEllipsis, longer text is cut to fit. For example, a width of 300 allows 150
            // pixels across.
            Size proposed = new Size(proposedWidth / 2, SubjectFont.Height * 2);
            return TextRenderer.MeasureText(subjects[index], SubjectFont, proposed, SubjectFlags);
        }

        /// <summary>
        /// The widest subject label sets the column where all values start, so values line up
        /// across rows.
        /// </summary>
        private int GetSubjectWidth(int proposedWidth)
        {
            int width = 0;
            for (int i = 0; i < this.subjects.Length; i++)
                width = Math.Max(this.GetSubjectSize(i, proposedWidth).Width, width);
            return width;
        }

        #endregion

        #region GetUniqueTitle

        /// <summary>
        /// Provides a mechanism to obtain a unique title compared with other records
        /// and using conventional file name formatting.  For instance, if the title
        /// supplied were "16" and no two records were named "16", this function
        /// would return "16".  If the title supplied were "16" and a record already
        /// existed named "16", this function would return "16 (1)".
        /// </summary>
        /// <param name="format">The base name for the new record.</param>
        /// <returns>Returns an available record name in the following format:
        /// "title", "title (1)", "title (2)", ... "title (n-1)", "title (n)".</returns>
        public string GetUniqueTitle(string format)
        {
            List<string> titles = new List<string>();
            foreach (Record record in this.Records)
                titles.Add(record.Title);
            // Titles are compared with StringComparison.CurrentCulture against every record
            // currently in this list. Records in other lists are not seen.
            return format.Uniquify(titles, false, true, true, StringComparison.CurrentCulture);
        }

        #endregion

        #region SelectFirstRecord / SelectNextRecord / SelectAddButton

        /// <summary>
        /// Gives focus to the first record, or if no records are present, the add
        /// button.
        /// </summary>
        public void SelectFirstRecord()
        {
            ReadOnlyCollection<Record> records = this.Records;
            if (records.Count > 0)
                records[0].Focus();
            else
                this.uxAddButton.Focus();
        }

        /// <summary>
        /// Gives focus to the next record, or to the add button if none record is
        /// currently selected.  Returns false if the selection was not changed.
        /// </summary>
        public bool SelectNextRecord()
        {
            ReadOnlyCollection<Record> records = this.Records;
            if (records.Count == 0)
            {
                if (uxAddButton.Enabled)
                    uxAddButton.Focus();
                else
                    return false;
            }
            else
            {
                if (SelectedRecord == null)
                    records[0].Focus();
                int index = records.IndexOf(SelectedRecord);
                if (index < records.Count - 1)
                    records[index + 1].Focus();
                else if (uxAddButton.Enabled)
                    uxAddButton.Focus();
                else
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Gives focus to the add button.
        /// </summary>
        public void SelectAddButton()
        {
            uxAddButton.Focus();
        }

        #endregion

        #region CanMove / MoveUp / MoveDown

        public bool CanMoveUp(Record record)
        {
            ReadOnlyCollection<Record> records = this.Records;
            // A record not in this list gives IndexOf -1, so it cannot move up. The first record
            // cannot move up either.
            return record != null && records.IndexOf(record) > 0 && !ReadOnly;
        }
        public bool CanMoveDown(Record record)
        {
            ReadOnlyCollection<Record> records = this.Records;
            return record != null && records.IndexOf(record) < records.Count - 1 && !ReadOnly;
        }
        public void MoveUp(Record record)
        {
            if (record != null)
            {
                // The index is taken within Controls, which also holds the add button and the
                // link. Records reads children back in Controls order, so this position decides
                // both the display order and the tab order.
                int i = Controls.IndexOf(record);
                Controls.SetChildIndex(record, i - 1);
            }
            UpdateLayout(false);
            // Invalidate children too, so the move buttons redraw their enabled or disabled state
            // at the new positions.
            Invalidate(true);
            OnContentsChanged();
        }
        public void MoveDown(Record record)
        {
            if (record != null)
            {
                int i = Controls.IndexOf(record);
                Controls.SetChildIndex(record, i + 1);
            }
            UpdateLayout(false);
            Invalidate(true);
            OnContentsChanged();
        }

        #endregion

        #region MakeColorValid

        private Color MakeColorValid(Color value)
        {
            // A fully opaque color is used as it is. Anything more transparent is pre-blended onto
            // a solid ancestor color, so the record can paint an opaque BackColor.
            if (value.A < 255)
            {
                // Since we don't implement a custom OnPaint method, our background
                // is automatically painted by the base class.  That means that the
                // underlying background color will not show through our alpha color
                // which is what the user probably intended.  If the alpha of this
                // color is less than 255, we paint the color of our back on to the
                // parent, and then paint the color on top of our back.

                //
                // Try to find a valid color on which to draw this color.
                //
                Color parent = this.BackColor;
                // Walk up the parents while the color is still Transparent or the default Control
                // color, to find a background that the translucent color is meant to appear over.
                // If no parent is solid, the last color found is used.
                for (Control control = this.Parent; control != null && (parent == Color.Transparent
                    || parent == SystemColors.Control); control = control.Parent)
                {
                    parent = control.BackColor;
                }

                //
                // Blend the two colors.
                //
                return CreateBlendedColor(value.A, parent,
                    Color.FromArgb(value.R, value.G, value.B));
            }
            else
            {
                return value;
            }
        }

        /// <summary>
        /// Creates a blend of the supplied background and ovleray colors at
        /// the supplied alpha.
        /// </summary>
        /// <param name="alpha">The alpha of the overlay.</param>
        /// <param name="background">The background color.</param>
        /// <param name="overlay">The overlay color.</param>
        /// <returns>Returns a color that contains the blend results of the two
        /// supplied colors at the supplied alpha.</returns>
        private Color CreateBlendedColor(int alpha, Color background, Color overlay)
        {
            // This is a linear mix per channel. For example, alpha 128 gives f≈0.502, so a
            // background R of 255 and an overlay R of 0 give round(0.498*255)=127. The result is
            // always opaque.
            float f = (float)alpha / 255;
            int r = (int)Math.Round(((1 - f) * background.R) + f * overlay.R);
            int g = (int)Math.Round(((1 - f) * background.G) + f * overlay.G);
            int b = (int)Math.Round(((1 - f) * background.B) + f * overlay.B);
            return Color.FromArgb(r, g, b);
        }

        #endregion

        #region Copy / Paste

        public bool CanUndo() { return false; }
        public bool CanRedo() { return false; }
        public bool CanCut() { return false; }
        /// <summary>
        /// Copying needs a focused record. Pasting needs something copied and a list that is not
        /// read only.
        /// </summary>
        public bool CanCopy() { return allowCopyPaste && SelectedRecord != null; }
        public bool CanPaste() { return allowCopyPaste && copiedRecord != null && !this.ReadOnly; }
        public bool CanDelete() { return SelectedRecord != null && !this.ReadOnly; }
        public bool CanSelectAll() { return false; }
        public void Undo() { }
        public void Redo() { }
        public void Cut() { }
        public void Copy()
        {
            // This stores a reference to the record, not a snapshot. Paste reads the record's
            // Title, Values and Tag as they are when pasting, and the Values array is passed on as
            // the same reference.
            this.copiedRecord = SelectedRecord;
        }
        public void Paste()
        {
            // Nothing happens until Copy has stored a record.
            if (copiedRecord != null)
            {
                // The pasted title is made unique against the current records before the host's
                // edit handler sees it. The handler may still replace it.
                string title = this.GetUniqueTitle(copiedRecord.Title);
                this.AddNewRecord(title, copiedRecord.Values, copiedRecord.Tag,
                    EditRecordSourceAction.CopyPaste);
            }
        }
        public void Delete()
        {
            Record record = this.SelectedRecord;
            if (record != null)
                DeleteRecord(record);
        }
        public void SelectAll() { }

        #endregion

        #region AddContextMenuItem

        public delegate bool ShouldItemShowDelegate(Record record);

        /// <summary>
        /// A null or empty text adds a separator. A negative index appends to the end. Otherwise
        /// the item is inserted at that position among the menu's existing items.
        /// </summary>
        public void AddContextMenuItem(string text = null, int index = -1,
            EventHandler onClickAction = null, ShouldItemShowDelegate shouldShow = null)
        {
            ToolStripItem item;
            if (string.IsNullOrEmpty(text))
                item = new ToolStripSeparator();
            else
                item = new ToolStripMenuItem(text, null, onClickAction);

            // Registered items are shown or hidden each time the menu opens, according to
            // shouldShow.
            customContextActions.Add(new Pair<ToolStripItem, ShouldItemShowDelegate>(
                item, shouldShow));

            if (index >= 0)
                uxContextMenu.Items.Insert(index, item);
            else
                uxContextMenu.Items.Add(item);
        }

        private List<Pair<ToolStripItem, ShouldItemShowDelegate>> customContextActions
            = new List<Pair<ToolStripItem, ShouldItemShowDelegate>>();
        
        #endregion

        #endregion

        #region Overrides

        #region OnResize

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // A width change wraps subjects and values differently, so records must be
            // re-measured. The tooltip wrap width follows the control width.
            if (prevWidth != Width)
            {
                if (uxToolTip != null)
                    uxToolTip.MaxWidth = Width;
                this.UpdateLayout(true);
                if (WidthChanged != null)
                    WidthChanged(this, new ChangedEventArgs<int>(prevWidth, Width));
                // prevWidth is updated after the event, so handlers see the old and new values in
                // ChangedEventArgs.
                prevWidth = Width;
            }
            if (prevHeight != Height)
            {
                if (HeightChanged != null)
                    HeightChanged(this, new ChangedEventArgs<int>(prevHeight, Height));
                prevHeight = Height;
            }
        }

        #endregion

        #region OnRightToLeftChanged

        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            try
            {
                // A layout failure here is reported to ExceptionHandler rather than thrown out of
                // the property change.
                UpdateLayout(true);
            }
            catch (Exception ex)
            {
                ExceptionHandler.DiagnosticException(ex);
            }
        }
        #endregion

        #region ProcessCmdKey

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Ctrl+N anywhere inside the list adds a record, the same as clicking the add button.
            if (keyData == (Keys.Control | Keys.N))
            {
                if (uxAddButton.Enabled && !ReadOnly)
                    AddNewRecord();
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }
        #endregion

        #endregion

        #region Events

        #region AddButton_Click

        private void AddButton_Click(object sender, EventArgs e)
        {
            AddNewRecord();
        }
        #endregion

        #region ContextMenu_Opening

        private void ContextMenu_Opening(object sender, CancelEventArgs e)
        {
            Record current = SelectedRecord;
            ReadOnlyCollection<Record> records = Records;

            uxExpandCollapse.Visible = this.AllowIndividualExpandCollapse;
            uxSeparator3.Visible = this.AllowIndividualExpandCollapse;
            uxMoveUp.Visible = this.AllowReordering;
            uxMoveDown.Visible = this.AllowReordering;
            uxSeparator4.Visible = this.AllowReordering;
            // The Expand/Collapse text is only updated when a record has focus. With no focused
            // record the item is disabled anyway.
            if (current != null)
                uxExpandCollapse.Text = current.IsExpanded ? Resource.Collapse : Resource.Expand;
            uxExpandCollapse.Enabled = SelectedRecord != null;

            foreach (Pair<ToolStripItem, ShouldItemShowDelegate> item in this.customContextActions)
            {
                // With no predicate the item is always shown. A shown item's Tag is set to the
                // focused record, or null if none, so its click handler can find the target.
                bool show = item.Second == null || item.Second(this.SelectedRecord);
                item.First.Visible = show;
                if (show)
                    item.First.Tag = this.SelectedRecord;
            }

            uxAddNew.Visible = showAddNew;
            uxAddNew.Enabled = uxAddButton.Enabled && !ReadOnly;
            uxEdit.Enabled = current != null;

            // When copy and paste are disallowed, both items and their separator are hidden rather
            // than just disabled.
            if (!allowCopyPaste)
            {
                uxCopy.Visible = false;
                uxPaste.Visible = false;
                uxSeparator2.Visible = false;
            }
            else
            {
                uxCopy.Enabled = CanCopy();	
                uxPaste.Enabled = CanPaste() && !ReadOnly;
            }
            uxDelete.Enabled = CanDelete() && !ReadOnly;
            uxMoveUp.Enabled = CanMoveUp(current);
            uxMoveDown.Enabled = CanMoveDown(current);
            uxDeleteAll.Enabled = records.Count > 0 && !ReadOnly;
        }

        #endregion

        #region ContextMenu_ItemClicked

        private void ContextMenu_ItemClicked(object sender,
            ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem == uxAddNew)
                AddNewRecord();
            else if (e.ClickedItem == uxEdit)
                EditRecord(this.SelectedRecord);
            else if (e.ClickedItem == uxExpandCollapse)
            {
                Record record = this.SelectedRecord;
                record.IsExpanded = !record.IsExpanded;
            }
            else if (e.ClickedItem == uxCopy)
                Copy();
            else if (e.ClickedItem == uxPaste)
                Paste();
            else if (e.ClickedItem == uxDelete)
                Delete();
            else if (e.ClickedItem == uxMoveUp)
                MoveUp(this.SelectedRecord);
            else if (e.ClickedItem == uxMoveDown)
                MoveDown(this.SelectedRecord);
            else if (e.ClickedItem == uxDeleteAll)
                this.ClearRecords();
        }

        #endregion

        #region ExpandCollapseAll_LinkClicked

        private void ExpandCollapseAll_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Each record's IsExpanded change would ask for host layout. Suspending turns those
            // requests into one pass at the end.
            this.suspendLayout += 1;
            // The link text is the only record of the collective state. If it currently offers
            // ExpandAll, every record is expanded and the text flips to CollapseAll.
            bool expand = uxExpandCollapseAll.Text == Resource.ExpandAll;
            foreach (Record record in Records)
                record.IsExpanded = expand;
            uxExpandCollapseAll.Text = expand ? Resource.CollapseAll : Resource.ExpandAll;
            this.suspendLayout -= 1;
            this.UpdateLayout(false);
        }
        #endregion

        #region AddButton_Move / AddButton_Resize

        private void AddButton_Move(object sender, EventArgs e)
        {
            OnAddButtonBoundsChanged();
        }

        private void AddButton_Resize(object sender, EventArgs e)
        {
            OnAddButtonBoundsChanged();
        }

        #endregion

        #endregion

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                if (components != null)
                    components.Dispose();
                if (titleFont != null)
                {
                    titleFont.Dispose();
                    titleFont = null;
                }
                if (subjectFont != null)
                {
                    subjectFont.Dispose();
                    subjectFont = null;
                }
                if (valueFont != null)
                {
                    valueFont.Dispose();
                    valueFont = null;
                }
                if (deleteButtonImage != null)
                {
                    deleteButtonImage.Dispose();
                    deleteButtonImage = null;
                }
            }
        }
        #endregion

        #region InitializeComponent

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button uxAddButton;
        private System.Windows.Forms.ContextMenuStrip uxContextMenu;
        private System.Windows.Forms.ToolStripMenuItem uxAddNew;
        private System.Windows.Forms.ToolStripMenuItem uxEdit;
        private System.Windows.Forms.ToolStripSeparator uxSeparator1;
        private System.Windows.Forms.ToolStripMenuItem uxCopy;
        private System.Windows.Forms.ToolStripMenuItem uxPaste;
        private System.Windows.Forms.ToolStripMenuItem uxDelete;
        private System.Windows.Forms.ToolStripSeparator uxSeparator2;
        private System.Windows.Forms.ToolStripMenuItem uxDeleteAll;
        private System.Windows.Forms.ToolStripMenuItem uxMoveUp;
        private System.Windows.Forms.ToolStripMenuItem uxMoveDown;
        private System.Windows.Forms.ToolStripSeparator uxSeparator3;
        private System.Windows.Forms.ToolStripMenuItem uxExpandCollapse;
        private System.Windows.Forms.ToolStripSeparator uxSeparator4;
        private EvsaTroLabel uxExpandCollapseAll;

        private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(RecordList));
            this.uxAddButton = new System.Windows.Forms.Button();
            this.uxContextMenu = new ThemedContextMenuStrip(this.components);
            this.uxAddNew = new System.Windows.Forms.ToolStripMenuItem();
            this.uxEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.uxSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.uxCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.uxPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.uxDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.uxSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.uxExpandCollapse = new System.Windows.Forms.ToolStripMenuItem();
            this.uxSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.uxMoveUp = new System.Windows.Forms.ToolStripMenuItem();
            this.uxMoveDown = new System.Windows.Forms.ToolStripMenuItem();
            this.uxSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.uxDeleteAll = new System.Windows.Forms.ToolStripMenuItem();
            this.uxExpandCollapseAll = new Obnevio.UI.EvsaTroLabel();
            this.uxContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxAddButton
            // 
            resources.ApplyResources(this.uxAddButton, "uxAddButton");
            this.uxAddButton.Name = "uxAddButton";
            this.uxAddButton.UseVisualStyleBackColor = true;
            this.uxAddButton.Click += new System.EventHandler(this.AddButton_Click);
            this.uxAddButton.Move += new System.EventHandler(this.AddButton_Move);
            this.uxAddButton.Resize += new System.EventHandler(this.AddButton_Resize);
            // 
            // uxContextMenu
            // 
            this.uxContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.uxAddNew,
            this.uxEdit,
            this.uxSeparator1,
            this.uxCopy,
            this.uxPaste,
            this.uxDelete,
            this.uxSeparator2,
            this.uxExpandCollapse,
            this.uxSeparator3,
            this.uxMoveUp,
            this.uxMoveDown,
            this.uxSeparator4,
            this.uxDeleteAll});
            this.uxContextMenu.Name = "uxContextMenu";
            resources.ApplyResources(this.uxContextMenu, "uxContextMenu");
            this.uxContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenu_Opening);
            this.uxContextMenu.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.ContextMenu_ItemClicked);
            // 
            // uxAddNew
            // 
            this.uxAddNew.Name = "uxAddNew";
            resources.ApplyResources(this.uxAddNew, "uxAddNew");
            // 
            // uxEdit
            // 
            this.uxEdit.Name = "uxEdit";
            resources.ApplyResources(this.uxEdit, "uxEdit");
            // 
            // uxSeparator1
            // 
            this.uxSeparator1.Name = "uxSeparator1";
            resources.ApplyResources(this.uxSeparator1, "uxSeparator1");
            // 
            // uxCopy
            // 
            this.uxCopy.Name = "uxCopy";
            resources.ApplyResources(this.uxCopy, "uxCopy");
            // 
            // uxPaste
            // 
            this.uxPaste.Name = "uxPaste";
            resources.ApplyResources(this.uxPaste, "uxPaste");
            // 
            // uxDelete
            // 
            this.uxDelete.Name = "uxDelete";
            resources.ApplyResources(this.uxDelete, "uxDelete");
            // 
            // uxSeparator2
            // 
            this.uxSeparator2.Name = "uxSeparator2";
            resources.ApplyResources(this.uxSeparator2, "uxSeparator2");
            // 
            // uxExpandCollapse
            // 
            this.uxExpandCollapse.Name = "uxExpandCollapse";
            resources.ApplyResources(this.uxExpandCollapse, "uxExpandCollapse");
            // 
            // uxSeparator3
            // 
            this.uxSeparator3.Name = "uxSeparator3";
            resources.ApplyResources(this.uxSeparator3, "uxSeparator3");
            // 
            // uxMoveUp
            // 
            this.uxMoveUp.Name = "uxMoveUp";
            resources.ApplyResources(this.uxMoveUp, "uxMoveUp");
            // 
            // uxMoveDown
            // 
            this.uxMoveDown.Name = "uxMoveDown";
            resources.ApplyResources(this.uxMoveDown, "uxMoveDown");
            // 
            // uxSeparator4
            // 
            this.uxSeparator4.Name = "uxSeparator4";
            resources.ApplyResources(this.uxSeparator4, "uxSeparator4");
            // 
            // uxDeleteAll
            // 
            this.uxDeleteAll.Name = "uxDeleteAll";
            resources.ApplyResources(this.uxDeleteAll, "uxDeleteAll");
            // 
            // uxExpandCollapseAll
            // 
            resources.ApplyResources(this.uxExpandCollapseAll, "uxExpandCollapseAll");
            this.uxExpandCollapseAll.LookStupidLikeStandardLinkLabel = true;
            this.uxExpandCollapseAll.Name = "uxExpandCollapseAll";
            this.uxExpandCollapseAll.TabStop = true;
            this.uxExpandCollapseAll.UseSystemPainting = true;
            this.uxExpandCollapseAll.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ExpandCollapseAll_LinkClicked);
            // 
            // RecordList
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ContextMenuStrip = this.uxContextMenu;
            this.Controls.Add(this.uxAddButton);
            this.Controls.Add(this.uxExpandCollapseAll);
            this.Name = "RecordList";
            this.uxContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

        int IResizableWidth.Width
        {
            get
            {
                return Width;
            }
            set
            {
                Width = value;
            }
        }
        int IResizableHeight.Height
        {
            get
            {
                return Height;
            }
            set
            {
                Height = value;
            }
        }

		#region Record

		/// <summary>
		/// Represents one element of the list.  The record and host are notified when
		/// the record becomes hot, cold, pressed, or unpressed.  The host may then
		/// indicate specific drawing behavior in response to these events.  When using
        /// this object to draw on the client, it is necessary to draw colors
        /// and/or text that is configured along with the RecordList.
        /// </summary>
		public class Record : Control
		{
			#region OnReadOnlyChanged

			/// <summary>
			/// Called when the value of ReadOnly in the host <see cref="RecordList"/>
			/// has chnaged.
			/// </summary>
			public virtual void OnReadOnlyChanged()
			{
				UpdateLayout();
			}
			#endregion

			#region Variables

			private RecordList host;
			private Rectangle titleBounds;
			private Rectangle[] subjectBounds;
			private Rectangle[] valueBounds;
			private Rectangle deleteBounds;
			private Rectangle collapseBounds;
			private Rectangle moveUpBounds;
			private Rectangle moveDownBounds;
			#endregion

			#region Properties

			#region Title

			/// <summary>
			/// Get or set the title for this record.
			/// </summary>
			public virtual string Title
			{
				get
				{
					return title;
				}
				set
				{
					if (title != value)
					{
						title = value;
						UpdateLayout();
					}
				}
			}
			private string title = string.Empty;
			#endregion

			#region Values

			/// <summary>
			/// Get or set the values for each subject.
			/// </summary>
			public virtual object[] Values
			{
				get
				{
					return values;
				}
				set
				{
					if (values != value)
					{
						values = value;
						UpdateLayout();
					}
				}
			}
			private object[] values = new object[] { };
			#endregion

			#region IsExpanded

			/// <summary>
			/// Get or set whether this record is expanded.
			/// </summary>
			public bool IsExpanded
			{
				get
				{
					return isExpanded;
				}
				set
				{
					if (isExpanded != value)
					{
						isExpanded = value;
						UpdateLayout();
					}
				}
			}
			private bool isExpanded = true;
			#endregion

			#region Hot

			/// <summary>
			/// Determines whether this record is hot.
			/// </summary>
			public bool Hot
			{
				get
				{
					return hot;
				}
				protected set
				{
					if (hot != value)
					{
						hot = value;
						UpdateBackColor();
					}
				}
			}
			private bool hot;
			#endregion

			#region Pressed

			/// <summary>
			/// Determines whether this record is pressed.
			/// </summary>
			public bool Pressed
			{
				get
				{
					return pressed;
				}
				protected set
				{
					if (pressed != value)
					{
						pressed = value;
						UpdateBackColor();
					}
				}
			}
			private bool pressed;
			#endregion

			#region DeleteButtonIsHot

			/// <summary>
			/// Determines whether the delete button is hot.
			/// </summary>
			public bool DeleteButtonIsHot
			{
				get
				{
					return deleteButtonIsHot;
				}
				protected set
				{
					if (deleteButtonIsHot != value)
					{
						deleteButtonIsHot = value;
						Invalidate(deleteBounds);
					}
				}
			}
			private bool deleteButtonIsHot;
			#endregion

			#region DeleteButtomIsPressed

			/// <summary>
			/// Determines whether the delete button is pressed.
			/// </summary>
			public bool DeleteButtonIsPressed
			{
				get
				{
					return deleteButtonIsPressed;
				}
				protected set
				{
					if (deleteButtonIsPressed != value)
					{
						deleteButtonIsPressed = value;
						Invalidate(deleteBounds);
					}
				}
			}
			private bool deleteButtonIsPressed;
			#endregion

			#region CollapseButtonIsHot

			/// <summary>
			/// Determines whether the collapse button is hot.
			/// </summary>
			public bool CollapseButtonIsHot
			{
				get
				{
					return collapseButtonIsHot;
				}
				protected set
				{
					if (collapseButtonIsHot != value)
					{
						collapseButtonIsHot = value;
						Invalidate(collapseBounds);
					}
				}
			}
			private bool collapseButtonIsHot;
			#endregion

			#region CollapseButtonIsPressed

			/// <summary>
			/// Determines whether the collapse button is pressed.
			/// </summary>
			public bool CollapseButtonIsPressed
			{
				get
				{
					return collapseButtonIsPressed;
				}
				protected set
				{
					if (collapseButtonIsPressed != value)
					{
						collapseButtonIsPressed = value;
						Invalidate(collapseBounds);
					}
				}
			}
			private bool collapseButtonIsPressed;
			#endregion

			#region MoveUpButtonIsHot

			/// <summary>
			/// Determines whether the move-up button is hot.
			/// </summary>
			public bool MoveUpButtonIsHot
			{
				get
				{
					return moveUpButtonIsHot;
				}
				protected set
				{
					if (moveUpButtonIsHot != value)
					{
						moveUpButtonIsHot = value;
						Invalidate(moveUpBounds);
					}
				}
			}

			private bool moveUpButtonIsHot;
			#endregion

			#region MoveUpButtonIsPressed

			/// <summary>
			/// Determines whether the move-up button is pressed.
			/// </summary>
			public bool MoveUpButtonIsPressed
			{
				get
				{
					return moveUpButtonIsPressed;
				}
				protected set
				{
					if (moveUpButtonIsPressed != value)
					{
						moveUpButtonIsPressed = value;
						Invalidate(moveUpBounds);
					}
				}
			}

			private bool moveUpButtonIsPressed;
			#endregion

			#region MoveDownButtonIsHot

			/// <summary>
			/// Determines whether the move-down button is hot.
			/// </summary>
			public bool MoveDownButtonIsHot
			{
				get
				{
					return moveDownButtonIsHot;
				}
				protected set
				{
					if (moveDownButtonIsHot != value)
					{
						moveDownButtonIsHot = value;
						Invalidate(moveDownBounds);
					}
				}
			}
			private bool moveDownButtonIsHot;
			#endregion

			#region MoveDownButtonIsPressed

			/// <summary>
			/// Determines whether the move-down button is pressed.
			/// </summary>
			public bool MoveDownButtonIsPressed
			{
				get
				{
					return moveDownButtonIsPressed;
				}
				protected set
				{
					if (moveDownButtonIsPressed != value)
					{
						moveDownButtonIsPressed = value;
						Invalidate(moveDownBounds);
					}
				}
			}
			private bool moveDownButtonIsPressed;
			#endregion

			#endregion

			#region Methods

			#region Construction

			/// <summary>
			/// Constructs a Record for the specified host.
			/// </summary>
			/// <param name="host">The host of this record.</param>
			public Record(RecordList host)
			{
				InitializeComponent();
				this.DoubleBuffered = true;
				Cursor = Cursors.Hand;
                TabStop = true;
                Padding = new Padding(3, 3, 3, 3);

				this.host = host;
				ContextMenuStrip = this.host.ContextMenuStrip;
				// These are placeholder positions from the default width. CalculateLayout replaces
				// them on the first layout.
				deleteBounds = new Rectangle(Width - RecordList.ButtonSize, 0, RecordList.ButtonSize,
					RecordList.ButtonSize);
				collapseBounds = new Rectangle(deleteBounds.Left - RecordList.ButtonSize, 0,
					RecordList.ButtonSize, RecordList.ButtonSize);
			}

			/// <summary>
			/// Constructs a Record with the specified title and values.
			/// </summary>
			/// <param name="host">The Host</param>
			/// <param name="title">The title for this Record.</param>
			/// <param name="values">The values for each subject.</param>
			public Record(RecordList host, string title, object[] values) : this(host)
			{
				this.title = title;
				this.values = values;
			}

			#endregion

            #region OnGotFocus | OnLostFocus

            protected override void OnGotFocus(EventArgs e)
            {
                base.OnGotFocus(e);
                this.Invalidate();
            }

            protected override void OnLostFocus(EventArgs e)
            {
                base.OnLostFocus(e);
                this.Invalidate();
            }

            #endregion

            #region OnResize

            protected override void OnResize(EventArgs e)
			{
				base.OnResize(e);

                UpdateToolTip();
			}

			#endregion

            #region ProcessCmdKey

            protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
            {
                // The key is consumed even when the action is not allowed, so the parent form
                // never receives it.
                if (keyData == Keys.Delete)
                {
                    if (host.CanDelete())
                        host.DeleteRecord(this);
                    return true;
                }
                if (keyData == (Keys.Control | Keys.C))
                {
                    if (host.CanCopy())
                        host.Copy();
                    return true;
                }
                if (keyData == (Keys.Control | Keys.V))
                {
                    if (host.CanPaste())
                        host.Paste();
                    return true;
                }

                return base.ProcessCmdKey(ref msg, keyData);
            }

            #endregion

			#region ProcessDialogKey

			protected override bool ProcessDialogKey(Keys keyData)
			{
				// Space or Enter edits the record, with a brief pressed look that Update paints at
				// once, then focus moves on. If focus cannot move, the key falls through to normal
				// dialog handling.
				if (keyData == Keys.Space || keyData == Keys.Return)
				{
					Pressed = true;
					this.Update();
					host.EditRecord(this);
					Pressed = false;
					if (host.SelectNextRecord())
						return true;
				}
				return base.ProcessDialogKey(keyData);
			}
			#endregion

			#endregion

			#region Events

			#region DrawGraphics

			/// <summary>
			/// Draws the contents of this control using the specified graphics
			/// and paint data.
			/// </summary>
			protected override void OnPaint(PaintEventArgs e)
			{
				base.OnPaint(e);

                if (Focused)
                {
                    ControlPaint.DrawFocusRectangle(e.Graphics,
                        new Rectangle(0, 0, Width, Height));
                }

				// Draw the title.
				TextRenderer.DrawText(e.Graphics, Title, host.TitleFont,
					titleBounds, host.TitleColor, host.TitleFlags);

				if (!host.ReadOnly)
					DrawButton(e.Graphics, host.DeleteButtonImage, deleteBounds,
						DeleteButtonIsHot, DeleteButtonIsPressed, false);

				if (host.AllowIndividualExpandCollapse)
				{
					Image toggleImage = IsExpanded
						? host.CollapseButtonImage
						: host.ExpandButtonImage;
					DrawButton(e.Graphics, toggleImage, collapseBounds,
						CollapseButtonIsHot, CollapseButtonIsPressed, false);
				}

				if (host.AllowReordering)
				{
					DrawButton(e.Graphics, host.MoveDownButtonImage,
						moveDownBounds, MoveDownButtonIsHot,
						MoveDownButtonIsPressed, !host.CanMoveDown(this));
					DrawButton(e.Graphics, host.MoveUpButtonImage,
						moveUpBounds, MoveUpButtonIsHot,
						MoveUpButtonIsPressed, !host.CanMoveUp(this));
				}

				if (IsExpanded)
				{
					// Rows are drawn only up to the shorter of Subjects and values. Missing values
					// leave their subjects undrawn, although layout reserved space for them.
					for (int i = 0; i < host.Subjects.Length && values != null && i < values.Length; i++)
					{
						// Draw Subject
						TextRenderer.DrawText(e.Graphics,
							host.Subjects[i],
							host.SubjectFont,
							subjectBounds[i],
							host.SubjectColor,
							host.SubjectFlags);

						// Draw Values
						string value = GetValueAsString(values[i]);
						TextRenderer.DrawText(e.Graphics, value,
							host.ValueFont,
							valueBounds[i], host.ValueColor, host.ValueFlags);
					}
				}

				// If Hot, then colored border
				if (Hot || Pressed)
				{
					e.Graphics.DrawRectangle(Pens.Black, new Rectangle(0, 0,
						this.Width - 1, this.Height - 1));
				}
			}


			/// <summary>
			/// Draws a single image in the specified bounds, user graphics, adding a
			/// border.  If the mouse is Hot, then the border is of the
			/// Color/Host.HotColors, unless the mouse is Hot and it is
			/// pressed, in which case the Host.PressedColors are used.
			/// </summary>
			/// <param name="g">The graphics to which we will draw.</param>
			/// <param name="image">The image to draw.</param>
			/// <param name="bounds">The bounds of the image.</param>
			/// <param name="isHot">True if this button is hot, or false otherwise.</param>
			/// <param name="isPressed">Ture if this button is pressed, or false otherwise.</param>
			/// <param name="disabled">True if this button is disabled or false otherwise.</param>
			protected void DrawButton(Graphics g, Image image, Rectangle bounds,
				bool isHot, bool isPressed, bool disabled)
			{
				// The slot's highlight is drawn only while the button itself is hot or pressed,
				// not the record as a whole.
				if (isHot | isPressed)
				{
					Rectangle fillBounds = new Rectangle(bounds.X, bounds.Y, bounds.Width - 1,
						bounds.Height - 1);
					using (SolidBrush brush = new SolidBrush(isPressed ? host.PressedColor
						: host.HotColor))
					{
						g.FillRectangle(brush, fillBounds);
					}
					g.DrawRectangle(Pens.Black, fillBounds);
				}
				// The image is centered in its slot. For example, a 16-pixel image in an 18-pixel
				// slot is inset by (18-16)/2=1.
				Rectangle imageBounds = new Rectangle(
					bounds.X + (bounds.Width - image.Width) / 2,
					bounds.Y + (bounds.Height - image.Height) / 2,
					image.Width, image.Height);
				if (disabled)
				{
					// A disabled image is blended against the record's current fill, so it matches
					// the hot, pressed or normal background.
					Color background = Pressed ? host.PressedColor
						: Hot ? host.HotColor : host.NormalColor;
					ControlPaint.DrawImageDisabled(g, image, imageBounds.X, imageBounds.Y,
						background);
				}
				else
					g.DrawImageUnscaledAndClipped(image, imageBounds);
			}
			#endregion

			#region MouseEvents

			protected override void OnMouseEnter(EventArgs e)
			{
				base.OnMouseEnter(e);

				Point coordinates = PointToClient(Control.MousePosition);
				bool collapseIsHot = collapseBounds.Contains(coordinates)
					&& host.AllowIndividualExpandCollapse;
				bool deleteIsHot = deleteBounds.Contains(coordinates)
					&& !host.ReadOnly;
				bool moveUpIsHot = moveUpBounds.Contains(coordinates)
					&& host.AllowReordering;
				bool moveDownIsHot = moveDownBounds.Contains(coordinates)
					&& host.AllowReordering;

				// The record body counts as hot only when the pointer is not over a visible
				// button. The body highlight and a button highlight never show together.
				Hot = !collapseIsHot && !deleteIsHot && !moveUpIsHot && !moveDownIsHot;
				CollapseButtonIsHot = collapseIsHot;
				DeleteButtonIsHot = deleteIsHot;
				MoveUpButtonIsHot = moveUpIsHot;
				MoveDownButtonIsHot = moveDownIsHot;
			}

			protected override void OnMouseMove(MouseEventArgs e)
			{
				base.OnMouseMove(e);

				bool collapseIsHot = collapseBounds.Contains(e.Location)
					&& host.AllowIndividualExpandCollapse;
				bool deleteIsHot = deleteBounds.Contains(e.Location)
					&& !host.ReadOnly;
				bool moveUpIsHot = moveUpBounds.Contains(e.Location)
					&& host.AllowReordering;
				bool moveDownIsHot = moveDownBounds.Contains(e.Location)
					&& host.AllowReordering;

				Hot = !collapseIsHot && !deleteIsHot && !moveUpIsHot && !moveDownIsHot;
				CollapseButtonIsHot = collapseIsHot;
				DeleteButtonIsHot = deleteIsHot;
				MoveUpButtonIsHot = moveUpIsHot;
				MoveDownButtonIsHot = moveDownIsHot;
			}

			protected override void OnMouseLeave(EventArgs e)
			{
				base.OnMouseLeave(e);
				Hot = false;
				CollapseButtonIsHot = false;
				DeleteButtonIsHot = false;
				MoveUpButtonIsHot = false;
				MoveDownButtonIsHot = false;
			}

			protected override void OnMouseDown(MouseEventArgs e)
			{
				base.OnMouseDown(e);

				bool collapseIsPressed = collapseBounds.Contains(e.Location)
					&& host.AllowIndividualExpandCollapse;
				bool deleteIsPressed = deleteBounds.Contains(e.Location)
					&& !host.ReadOnly;
				bool moveUpIsPressed = moveUpBounds.Contains(e.Location)
					&& host.AllowReordering;
				bool moveDownIsPressed = moveDownBounds.Contains(e.Location)
					&& host.AllowReordering;
				// Pressing on a button does not press the record body. Only a press on the body
				// leads to edit on release.
				bool pressed = !collapseIsPressed && !deleteIsPressed && !moveUpIsPressed
					&& !moveDownIsPressed;

                // Only a press on the body takes focus. Clicking a button leaves focus where it
                // was.
                if (!collapseIsPressed && !deleteIsPressed && !moveUpIsPressed && !moveDownIsPressed)
                    this.Focus();

				// A move button for a record that cannot move in that direction never becomes
				// pressed, so releasing over it does nothing.
				if (moveUpIsPressed)
					moveUpIsPressed = host.CanMoveUp(this);
				if (moveDownIsPressed)
					moveDownIsPressed = host.CanMoveDown(this);

				// Only the left button changes pressed state. A right click leaves it alone, so
				// the context menu can open.
				if (e.Button == MouseButtons.Left)
				{
					Pressed = pressed;
					CollapseButtonIsPressed = collapseIsPressed;
					DeleteButtonIsPressed = deleteIsPressed;
					MoveUpButtonIsPressed = moveUpIsPressed;
					MoveDownButtonIsPressed = moveDownIsPressed;
				}
			}

			protected override void OnMouseUp(MouseEventArgs e)
			{
				base.OnMouseUp(e);

				if (e.Button == MouseButtons.Left)
				{
					bool collapseIsHot = collapseBounds.Contains(e.Location) && host.AllowIndividualExpandCollapse;
					bool deleteIsHot = deleteBounds.Contains(e.Location) && !host.ReadOnly;
					bool moveUpIsHot = moveUpBounds.Contains(e.Location) && host.AllowReordering;
					bool moveDownIsHot = moveDownBounds.Contains(e.Location) && host.AllowReordering;
					// Releasing outside the record is not a click, even if the press began on the
					// body.
					bool pressed = new Rectangle(Point.Empty, Size).Contains(e.Location);

					// Edit only when the press began on the body and the release is still on the
					// body. Dragging off and back in keeps Pressed set.
					if (pressed && !collapseIsHot && !deleteIsHot && !moveUpIsHot
						&& !moveDownIsHot && Pressed)
					{
						//
						// Record was clicked.  Edit it.
						//
						host.EditRecord(this);
						// Return early, because the edit handler may have shown UI. The hot states
						// are left as they were.
						Pressed = false;
						return;
					}
					else if (deleteIsHot && DeleteButtonIsPressed)
					{
						//
						// Delete button was clicked.  Remove it.
						//
						host.DeleteRecord(this);
					}
					else if (collapseIsHot && CollapseButtonIsPressed)
					{
						//
						// Collapse button was clicked.  Toggle collapse.
						//
						IsExpanded = !IsExpanded;
					}
					else if (moveUpIsHot && MoveUpButtonIsPressed)
					{
						//
						// Move-Up button cliked.  Move record up.
						//
						MoveUpButtonIsPressed = false;
						// The record moves under the pointer, so the move button's hot state is
						// cleared rather than carried to the new position.
						MoveUpButtonIsHot = false;
						moveUpIsHot = false;
						host.MoveUp(this);
					}
					else if (moveDownIsHot && MoveDownButtonIsPressed)
					{
						//
						// Move-Down button clicked.  Move record down.
						//
						MoveDownButtonIsPressed = false;
						MoveDownButtonIsHot = moveDownIsHot;
						moveDownIsHot = false;
						host.MoveDown(this);
					}

					//
					// Unpress all buttons, update the hot values.
					//
					Pressed = false;
					CollapseButtonIsPressed = false;
					DeleteButtonIsPressed = false;
					MoveUpButtonIsPressed = false;
					MoveDownButtonIsPressed = false;
					Hot = pressed;
					CollapseButtonIsHot = collapseIsHot;
					DeleteButtonIsHot = deleteIsHot;
					MoveUpButtonIsHot = moveUpIsHot;
					MoveDownButtonIsHot = moveDownIsHot;
				}
			}

			#endregion MouseUp

			#region GetValueAsString

			/// <summary>
			/// Converts a value to a string.
			/// </summary>
			/// <param name="value">The value to convert.</param>
			/// <returns>Returns the value as a string.</returns>
			protected virtual string GetValueAsString(object value)
			{
				if (value == null)
					return string.Empty;
				// Strings are shown directly. Other types go through their TypeConverter, and
				// ToString is used only if the converter cannot produce a string.
				if (value is string)
					return value as string;

				TypeConverter converter = TypeDescriptor.GetConverter(value);
				if (converter.CanConvertTo(typeof(string)))
					return converter.ConvertToString(value);

				return value.ToString();
			}

			#endregion

			#region UpdateToolTip

			/// <summary>
			/// Updates the title of this Record in the ToolTips, or removes the ToolTip
			/// if the ToolTip is no longer necessary.
			/// </summary>
			protected virtual void UpdateToolTip()
			{
				if (host != null)
				{
					// A tooltip is set only when the full single-line title is wider than its
					// bounds, that is when the ellipsis hides part of it. Setting an empty string
					// removes it.
					if (TextRenderer.MeasureText(Title, host.TitleFont, new Size(int.MaxValue,
						host.TitleFont.Height), host.TitleFlags).Width > titleBounds.Width)
					{
						host.ToolTip.SetToolTip(this, Title);
					}
					else
						host.ToolTip.SetToolTip(this, string.Empty);
				}
			}
			#endregion

			#endregion

			#region HelperFunctions

			#region CalculateBounds/UpdateBounds

			/// <summary>
			/// Calculates the bounds of the items in this record, with respect to the
			/// current height.
			/// </summary>
			/// <returns>Returns the bounds derived from this height.</returns>
			private int CalculateLayout(int width, bool applyCalculations)
			{
				//
				// Calculate common values.
				//
				bool rtlSwitch = RightToLeft == RightToLeft.Yes;
				bool deleteDrawn = !host.ReadOnly;
				bool collapseDrawn = host.AllowIndividualExpandCollapse;
				int buttonCount = (deleteDrawn ? 1 : 0) + (collapseDrawn ? 1 : 0)
					+ ((host.AllowReordering) ? 2 : 0);
				// Total width reserved for buttons on the title line. For example, with delete,
				// collapse and reordering all shown, that is 4 buttons, so 4*18+0=72 pixels.
				int buttonWidth = buttonCount * RecordList.ButtonSize + RecordList.ButtonToButtonGap;

				//
				// Calculate the title size for this control, with respect to the width.
				//
				Size maximumTitleSize = new Size(width - buttonWidth - Padding.Horizontal,
					host.TitleFont.Height);
				Size titleSize = TextRenderer.MeasureText(Title, host.TitleFont, maximumTitleSize,
					host.TitleFlags);
				// In right-to-left mode the title is right-aligned against the right padding, and
				// the buttons move to the left edge.
				Rectangle newTitleBounds = new Rectangle(rtlSwitch ? width -titleSize.Width - Padding.Right : Padding.Left, Padding.Top,
					titleSize.Width, titleSize.Height);

				//
				// Calculate the bounds of each button for this control.
				//
				Rectangle newDeleteBounds = new Rectangle(rtlSwitch ? 0 : width
					- RecordList.ButtonSize, 0, RecordList.ButtonSize, RecordList.ButtonSize);
				// A hidden delete button gives up its slot, so collapse moves to the outer edge.
				int deleteOffset = deleteDrawn ? RecordList.ButtonSize : 0;
				int collapseLocation = rtlSwitch ? deleteOffset : width - RecordList.ButtonSize - deleteOffset;
				Rectangle newCollapseBounds = new Rectangle(collapseLocation, 0,
					RecordList.ButtonSize, RecordList.ButtonSize);
				int moveUpOffset = (deleteDrawn ? RecordList.ButtonSize : 0)
					+ (collapseDrawn ? RecordList.ButtonSize : 0);
				int moveUpLocation = rtlSwitch ? moveUpOffset : width - RecordList.ButtonSize - moveUpOffset;
				Rectangle newMoveUpBounds = new Rectangle(moveUpLocation, 0,
					RecordList.ButtonSize, RecordList.ButtonSize);
				// Move-down always sits one slot beyond move-up, because both appear only together
				// with AllowReordering.
				int moveDownOffset = (deleteDrawn ? RecordList.ButtonSize : 0)
					+ (collapseDrawn ? RecordList.ButtonSize : 0)
					+ RecordList.ButtonSize;
				int moveDownLocation = rtlSwitch ? moveDownOffset : width - RecordList.ButtonSize
					- moveDownOffset;
				Rectangle newMoveDownBounds = new Rectangle(moveDownLocation, 0,
					RecordList.ButtonSize, RecordList.ButtonSize);

				//
				// Calculate the subject and value sizes for each subject.
				//
				int subjectCount = host.Subjects.Length;
				Rectangle[] newSubjectBounds = new Rectangle[subjectCount];
				Rectangle[] newValueBounds = new Rectangle[subjectCount];
				int y;
				if (IsExpanded)
				{
					//
					// If the record is expanded, then we have more wo do.
					//
					y = Math.Max(newTitleBounds.Bottom, newDeleteBounds.Bottom);
					int maximumWidth = host.GetSubjectWidth(width);
					// Values get the width left after the subject column, one pixel of separation
					// and padding, and at most three lines of ValueFont. For example, width 300,
					// subject column 100 and padding 6 leave 193 pixels.
					Size maximumSize = new Size(width - maximumWidth - 1 - Padding.Horizontal,
						host.ValueFont.Height * 3);
					for (int i = 0; i < subjectCount; i++)
					{
						// A values array shorter than the subjects, or a null one, measures the
						// missing entries as empty strings.
						string value = values != null && values.Length > i ? GetValueAsString(values[i])
							: string.Empty;
						Size subjectSize = host.GetSubjectSize(i, width);
						Size valueSize = TextRenderer.MeasureText(value, host.ValueFont, maximumSize,
							host.ValueFlags);

						//
						// The height and start of both value and subject are set with respect to the
						// subject.
						//
						int height = Math.Max(subjectSize.Height, valueSize.Height);
						newSubjectBounds[i] = new Rectangle(rtlSwitch ? width -subjectSize.Width - Padding.Right : Padding.Left,
							y, subjectSize.Width, height);
						newValueBounds[i] = new Rectangle(rtlSwitch ? width -maximumWidth - 1 - Padding.Right - valueSize.Width
							: Padding.Left + maximumWidth + 1, y, valueSize.Width, height);
						// SubjectToSubjectGap (3) is added only between rows, never after the last
						// one.
						y += height + (i < subjectCount - 1 ? RecordList.SubjectToSubjectGap : 0);
					}
					y += Padding.Bottom;
				}
				else
				{
					//
					// There is no need for subjects or values when a record is not expanded.
					//
					y = Math.Max(newTitleBounds.Bottom + Padding.Bottom, newDeleteBounds.Bottom);
				}
                // When not applying, the record is measured without being changed. This lets the
                // host predict heights for another width.
                if (applyCalculations)
                {
                    this.titleBounds = newTitleBounds;
                    this.deleteBounds = newDeleteBounds;
                    this.collapseBounds = newCollapseBounds;
                    this.moveUpBounds = newMoveUpBounds;
                    this.moveDownBounds = newMoveDownBounds;
                    this.subjectBounds = newSubjectBounds;
                    this.valueBounds = newValueBounds;
                    // Setting Height raises OnResize, and OnResize refreshes the tooltip.
                    this.Height = y;
                    Invalidate();
                    UpdateToolTip();
                }

				return y;
			}

			public int GetHeight(int proposedWidth)
			{
				return CalculateLayout(proposedWidth, false);
			}

			public void UpdateLayout()
			{
                int oldHeight = this.Height;
				int newHeight = CalculateLayout(this.Width, true);

                // The host re-stacks records only when this record's height actually changed.
                // While the host is suspended, this only marks the host as needing layout.
                if (oldHeight != newHeight)
                    host.UpdateLayout(false);
            }

			#endregion

			#region UpdateBackColor

			private void UpdateBackColor()
			{
				// The pressed color takes precedence over the hot color. All three colors are
				// already made opaque by the host.
				if (pressed)
					BackColor = host.PressedColor;
				else
					BackColor = hot ? host.HotColor : host.NormalColor;
				Invalidate();
			}
			#endregion

			#region InitializeComponents

			private void InitializeComponent()
			{
				this.Name = "Record";
				this.Size = new Size(200, 61);
			}
			#endregion

			#endregion
		}
		#endregion
    }
}
