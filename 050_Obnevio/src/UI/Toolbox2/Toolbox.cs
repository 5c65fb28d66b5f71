using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Xml;
using System.Xml.Schema;
using Xml = System.Xml;
using IO = System.IO;
using System.Xml.Serialization;
using System.AddIn;

using Obnevio.Serialization;
using Obnevio.Dragging;
using Obnevio.Collections;
using Obnevio.ComponentModel;

namespace Obnevio.UI.Toolbox2
{
	/// <summary>
	/// Provides a UI to navigate among toolbox items.
	/// </summary>
	public class Toolbox : BackendUserControl, IToolbox, IBackendItem, ISupportEditMenu, IComparer<IToolboxCategory>, IComparer<IToolboxItem>, IXmlSerializable
	{
		#region Fields

		#region Backing

		/// <summary>
		/// Members of this list are cast to ToolboxCategory during layout, hit testing and drops,
		/// so CreateCategory overrides must return that type or a derivative.
		/// </summary>
		private List<IToolboxCategory> categories = new List<IToolboxCategory>();
		private IToolboxSettings settings;
		private IToolboxMemberSettings itemSettings;
		private IToolboxMemberSettings itemLinkSettings;
		private IToolboxMemberSettings categorySettings;
		private IToolboxMemberSettings categoryLinkSettings;
		private int suspendLayoutUpdates;
		private bool updateLayoutOnNextResume;
		private IToolboxMember selectedMember;
		private IToolboxMember hotMember;
		private ToolboxNavigator navigator;
		private string clipboardItemID;
		private bool clipboardOperationWasCut;
		private IToolboxMember contextMenuTarget;
		private Size emptyCategoryMessageSize;
		private TextFormatFlags emptyCategoryFlags = TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter | TextFormatFlags.NoClipping | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak | TextFormatFlags.LeftAndRightPadding;
		private TextFormatFlags emptyToolboxFlags = TextFormatFlags.HorizontalCenter | TextFormatFlags.NoClipping | TextFormatFlags.NoPrefix | TextFormatFlags.WordBreak | TextFormatFlags.LeftAndRightPadding;
		private List<IToolboxCategory> deletedCategoriesWithOriginalItems = new List<IToolboxCategory>();
		private ContextMenuStrip contextMenuStrip;
		private string defaultLayout;
		private Dictionary<string, object> cachedData = new Dictionary<string, object>();
		private Dictionary<string, Image> imageList = new Dictionary<string, Image>();
		private IComparer<IToolboxItem> itemSorter;
		private IComparer<IToolboxCategory> categorySorter;
		private bool canItemsBeActivated = true;

		#endregion Backing

		private Rectangle dragBoxFromMouseDown = Rectangle.Empty;
		private int dropIndicatorHeight = 1;
		private int dropIndicatorY = -1;
		private ToolTip toolTip;
		private Timer toolTipTimer;
		private Rectangle toolTipTimerStartedLocation = Rectangle.Empty;
		private bool layoutHasChanged;
		private bool doingDragDrop;
		private bool mouseClickWasHandled = true;
		private bool showingContextMenu;
		private bool autoCollapseMode;
		private string emptyToolboxMessage;
		private bool dragDropWasInToolbox;
		private ScrollArrows edgeScrollArrows;
		private bool scrollbarIsVisible;

		#region Designer

		private System.ComponentModel.IContainer components;
		private VerticalScrollBar uxScrollBar;
		private ContextMenuStrip uxContextMenu;
		private ToolStripMenuItem uxCut;
		private ToolStripMenuItem uxCopy;
		private ToolStripMenuItem uxPaste;
		private ToolStripMenuItem uxDelete;
		private ToolStripSeparator uxSeparator1;
		private ToolStripMenuItem uxRename;
		private ToolStripMenuItem uxAddCategory;
		private ToolStripSeparator uxSeparator3;
		private ToolStripMenuItem uxMoveUp;
		private ToolStripMenuItem uxMoveDown;
		private ToolStripSeparator uxSeparator2;
		private ToolStripMenuItem uxSortItems;
		private ToolStripMenuItem uxRenameCategory;
		private ToolStripMenuItem uxDeleteCategory;
		private ToolStripMenuItem uxToolboxMenu;
		private ToolStripMenuItem uxExpandCollapse;
		private ToolStripSeparator uxSeparator4;
		private ContextMenuStrip uxToolboxContextMenu;
		private ToolStripMenuItem uxToolboxAddCategory;
		private ToolStripMenuItem uxToolboxSort;
		private ToolStripMenuItem uxToolboxReset;
		private ToolStripSeparator uxToolboxSeparator;
		private ToolStripMenuItem uxActivate;
		private ToolStripSeparator uxSeparator0;

		#endregion Designer

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Toolbox"/> class.
		/// </summary>
		public Toolbox()
		{
			InitializeComponent();

			Key = "Toolbox";
			AllowDrop = true;

			//
			// toolTipTimer
			//
			toolTipTimer = new Timer();
			// Settings is created here through the virtual OnCreateSettings. A derived override
			// runs before the derived constructor body.
			toolTipTimer.Interval = Settings.ToolTipDelay;
			toolTipTimer.Tick += new EventHandler(ToolTipTimer_Tick);
			//
			// edgeScrollArrows
			//
			edgeScrollArrows = new ScrollArrows(this, null, uxScrollBar);
			edgeScrollArrows.VerticalSpeed = 5;
			//
			// uxCut
			//
			using (Icon cutIcon = new Icon(Resource.CutIcon, new Size(16, 16)))
			{
				// ToBitmap returns a separate bitmap, so disposing the icon afterwards leaves the
				// menu image intact.
				uxCut.Image = cutIcon.ToBitmap();
			}
			//
			// uxCopy
			//
			using (Icon copyIcon = new Icon(Resource.CopyIcon, new Size(16, 16)))
			{
				uxCopy.Image = copyIcon.ToBitmap();
			}
			//
			// uxPaste
			//
			using (Icon pasteIcon = new Icon(Resource.PasteIcon, new Size(16, 16)))
			{
				uxPaste.Image = pasteIcon.ToBitmap();
			}
			//
			// uxDelete
			//
			using (Icon deleteIcon = new Icon(Resource.DeleteIcon, new Size(16, 16)))
			{
				uxDelete.Image = deleteIcon.ToBitmap();
			}

			// Prevent flickering.
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			UpdateStyles();
		}
		
		#endregion Constructors

		#region Events

		#region ResolveData

		/// <summary>
		/// Raised when the backing data for an item needs to be resolved. This occurs after an item has been activated.
		/// </summary>
		public event EventHandler<ResolveDataEventArgs> ResolveData;

		/// <summary>
		/// Raises the <see cref="ResolveData"/> event. 
		/// </summary>
		/// <param name="e">
		/// A <see cref="ResolveDataEventArgs"/> that contains the event data.
		/// </param>
		protected virtual void OnResolveData(ResolveDataEventArgs e)
		{
			if (ResolveData != null)
			{
				ResolveData(this, e);
			}
		}

		#endregion

		#region ItemActivated

		/// <summary>
		/// Raised when an item is activated.
		/// </summary>
		public event EventHandler<ItemActivatedEventArgs> ItemActivated;

		/// <summary>
		/// Raises the <see cref="ItemActivated"/> event. 
		/// </summary>
		/// <param name="e">
		/// A <see cref="ItemActivatedEventArgs"/> that contains the event data.
		/// </param>
		protected virtual void OnItemActivated(ItemActivatedEventArgs e)
		{
			if (ItemActivated != null)
			{
				ItemActivated(this, e);
			}
		}

		#endregion

		#region DragDropBeginning

		/// <summary>
		/// Occurs when a drag drop operation begins, regardless of whether the toolbox is the source or target of the operation.
		/// </summary>
		public event EventHandler<CancelEventArgs<IDataObject>> DragDropBeginning;

		/// <summary>
		/// Raises the <see cref="DragDropBeginning"/> event. 
		/// </summary>
		/// <param name="e">
		/// Event data.
		/// </param>
		protected virtual void OnBeforeDragDrop(CancelEventArgs<IDataObject> e)
		{
			if (DragDropBeginning != null)
			{
				DragDropBeginning(this, e);
			}
		}

		#endregion

		#region DragDropEnded

		/// <summary>
		/// Occurs when a drag drop operation ends, regardless of whether the toolbox is the source or target of the operation.
		/// </summary>
		public event EventHandler<EventArgs<DragDropEffects>> DragDropEnded;

		/// <summary>
		/// Raises the <see cref="DragDropEnded"/> event. 
		/// </summary>
		/// <param name="effects">
		/// Event data.
		/// </param>
		/// <param name="data">
		/// The source of the operation. Can be null if the operation failed without providing any additional data.
		/// </param>
		/// <param name="dragDropWasInToolbox">
		/// Whether the operation occurred within the toolbox.
		/// </param>
		protected virtual void OnAfterDragDrop(DragDropEffects effects, IDataObject data, bool dragDropWasInToolbox)
		{
			if (DragDropEnded != null)
			{
				DragDropEnded(this, new EventArgs<DragDropEffects>(effects));
			}
		}

		#endregion DragDropCompleted

		#region DefaultRestored

		/// <summary>
		/// Occurs when the <see cref="RestoreDefault"/> has finished.
		/// </summary>
		public event EventHandler DefaultRestored;

		/// <summary>
		/// Raises the <see cref="DefaultRestored"/> event. 
		/// </summary>
		protected virtual void OnDefaultRestored()
		{
			if (DefaultRestored != null)
			{
				DefaultRestored(this, EventArgs.Empty);
			}
		}

		#endregion

		#endregion

		#region Properties

		#region Public

		/// <summary>
		/// Gets the categories of the control.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ReadOnlyCollection<IToolboxCategory> Categories
		{
			get
			{
				return categories.AsReadOnly();
			}
		}

		/// <summary>
		/// Gets the number of categories present on the toolbox.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int CategoryCount
		{
			get { return categories.Count; }
		}

		/// <summary>
		/// Gets whether the layout has changed since the last time the application had a valid layout state.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool HasLayoutChanged
		{
			get { return layoutHasChanged; }
		}

		/// <summary>
		/// Gets the <see cref="IToolboxMemberSettings"/> that contains presentation information about the items in this toolbox.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IToolboxMemberSettings ItemSettings
		{
			get
			{
				// Two settings sets exist, one for link mode and one for normal mode. Each is
				// created on first use and kept, so toggling ShowItemsAsLinks swaps between them
				// without rebuilding.
				if (Settings.ShowItemsAsLinks)
				{
					if (itemLinkSettings == null)
					{
						itemLinkSettings = OnCreateItemLinkSettings();
					}
					return itemLinkSettings;
				}
				else
				{
					if (itemSettings == null)
					{
						itemSettings = OnCreateItemSettings();
					}
					return itemSettings;
				}
			}
		}

		/// <summary>
		/// Gets the <see cref="IToolboxMemberSettings"/> that contains presentation information about the categories in this toolbox.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IToolboxMemberSettings CategorySettings
		{
			get
			{
				if (Settings.ShowItemsAsLinks)
				{
					if (categoryLinkSettings == null)
					{
						categoryLinkSettings = OnCreateCategoryLinkSettings();
					}
					return this.categoryLinkSettings;
				}
				else
				{
					if (categorySettings == null)
					{
						categorySettings = OnCreateCategorySettings();
					}
					return this.categorySettings;
				}
			}
		}

		/// <summary>
		/// Gets the <see cref="IToolboxSettings"/> associated with this instance.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IToolboxSettings Settings
		{
			get
			{
				if (settings == null)
				{
					settings = OnCreateSettings();
				}
				return settings;
			}
		}

		/// <summary>
		/// Gets or sets the currently selected <see cref="IToolboxMember"/>.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IToolboxMember SelectedMember
		{
			get { return selectedMember; }
			set
			{
				if (selectedMember != value)
				{
					// Selection cannot move away from a member that is being renamed. The
					// assignment is ignored without notice.
					if (selectedMember == null || !selectedMember.IsEditing)
					{
						IToolboxMember oldMember = selectedMember;
						selectedMember = value;
						if (oldMember != null)
						{
							Invalidate(oldMember.Bounds);
						}
						if (selectedMember != null)
						{
							Invalidate(selectedMember.Bounds);
						}

						IToolboxCategory category = Navigator.GetCategory(SelectedMember);
						// Selecting an item expands its category before the bounds below are read.
						// In AutoCollapseMode, selecting a category expands it.
						if ((SelectedMember as IToolboxItem) != null && !category.IsExpanded)
						{
							category.IsExpanded = true;
						}
						else if ((SelectedMember as IToolboxCategory) != null && AutoCollapseMode)
						{
							((IToolboxCategory)selectedMember).IsExpanded = true;
						}

						if (SelectedMember != null)
						{
							Rectangle selectedMemberVisibilityBounds = ((ToolboxMember)SelectedMember).BoundsWithMargin;
							if (SelectedMember as IToolboxCategory != null)
							{
								if (((IToolboxCategory)SelectedMember).ItemCount == 0)
								{
									// Include the empty message (if any)
									selectedMemberVisibilityBounds.Height += ((ToolboxCategory)SelectedMember).EmptyBoundsWithMargin.Height;
								}
							}
							// Bounds are in client coordinates, so the scroll value is added back
							// to get a content position, and one extra pixel is included in the
							// height.
							this.uxScrollBar.ScrollIntoView(selectedMemberVisibilityBounds.Y + this.uxScrollBar.Value, selectedMemberVisibilityBounds.Height + 1);
						}
						else
						{
							// Clearing the selection scrolls back to the top.
							this.uxScrollBar.ScrollTo(0);
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets the item that is being hovered over.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IToolboxMember HotMember
		{
			get { return hotMember; }
			private set
			{
				if (hotMember != value)
				{
					IToolboxMember oldMember = hotMember;
					hotMember = value;
					if (oldMember != null)
					{
						Invalidate(oldMember.Bounds);
					}
					if (hotMember != null)
					{
						Invalidate(hotMember.Bounds);
					}
				}
			}
		}

		/// <summary>
		/// Gets a collection of key-image pairs that map data keys to display images.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IDictionary<string, Image> ImageList
		{
			get { return imageList; }
		}
		
		/// <summary>
		/// Gets or sets the item sorter.
		/// </summary>
		/// <remarks>
		/// The toolbox uses items' name if it does not have an item sorter.
		/// </remarks>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IComparer<IToolboxItem> ItemSorter
		{
			get { return itemSorter; }
			set
			{
				if (itemSorter != value)
				{
					itemSorter = value;
					// Clearing the sorter does not re-sort existing items.
					if (itemSorter != null)
					{
						foreach (IToolboxCategory category in this.Categories)
						{
							SortItems(category);
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the category sorter.
		/// </summary>
		/// <remarks>
		/// The toolbox uses categories' name if it does not have a category sorter.
		/// </remarks>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IComparer<IToolboxCategory> CategorySorter
		{
			get { return categorySorter; }
			set
			{
				if (categorySorter != value)
				{
					categorySorter = value;
					if (categorySorter != null)
					{
						SortCategories();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets whether items can be activated.
		/// </summary>
		public bool CanItemsBeActivated
		{
			get { return canItemsBeActivated; }
			set { canItemsBeActivated = value; }
		}

		/// <summary>
		/// The <see cref="ToolboxNavigator"/> for this instance.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ToolboxNavigator Navigator
		{
			get
			{
				if (navigator == null)
				{
					navigator = new ToolboxNavigator(this);
				}
				return navigator;
			}
		}

		/// <summary>
		/// Gets or sets whether the operation is a cut. If not, it is a copy.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool WasCut
		{
			get { return clipboardOperationWasCut; }
			set
			{
				if (this.clipboardOperationWasCut != value)
				{
					this.clipboardOperationWasCut = value;
					if (!String.IsNullOrEmpty(this.clipboardItemID) && this.clipboardOperationWasCut)
					{
						IToolboxItem item = FindItem(this.clipboardItemID);
						Invalidate(item.Bounds);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the ID of the currently copied or cut item.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string ClipboardItemID
		{
			get { return clipboardItemID; }
			set
			{
				if (clipboardItemID != value)
				{
					string oldClipboardItemID = this.clipboardItemID;
					this.clipboardItemID = value;
					// Only a cut item is repainted, since its appearance differs from the rest.
					// Both the old and the new clipboard item are redrawn.
					if (!String.IsNullOrEmpty(oldClipboardItemID) && this.clipboardOperationWasCut)
					{
						IToolboxItem item = FindItem(oldClipboardItemID);
						Invalidate(item.Bounds);
					}
					if (!String.IsNullOrEmpty(this.clipboardItemID) && this.clipboardOperationWasCut)
					{
						IToolboxItem item = FindItem(this.clipboardItemID);
						Invalidate(item.Bounds);
					}
				}
			}
		}
		
		/// <summary>
		/// Gets the size of the message that is drawn when a category is empty.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Size EmptyCategoryMessageSize
		{
			get { return emptyCategoryMessageSize; }
		}

		/// <summary>
		/// Gets the <see cref="TextFormatFlags"/> that should be used to display the message that is drawn when a category is empty.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TextFormatFlags EmptyCategoryFlags
		{
			get
			{
				if (RightToLeft == RightToLeft.Yes)
				{
					return emptyCategoryFlags | TextFormatFlags.RightToLeft;
				}
				else
				{
					return emptyCategoryFlags;
				}
			}
		}

		/// <summary>
		/// Gets the <see cref="TextFormatFlags"/> that should be used to display the message that is drawn when the toolbox is empty.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TextFormatFlags EmptyToolboxFlags
		{
			get
			{
				if (RightToLeft == RightToLeft.Yes)
				{
					return emptyToolboxFlags | TextFormatFlags.RightToLeft;
				}
				else
				{
					return emptyToolboxFlags;
				}
			}
		}

		/// <summary>
		/// Gets the vertical scroll bar.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public VerticalScrollBar ScrollBar
		{
			get { return uxScrollBar; }
		}

		/// <summary>
		/// Gets or sets the context menu to use when right clicking on an item. If it is null, the default context
		/// menu will be used.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override ContextMenuStrip ContextMenuStrip
		{
			get { return contextMenuStrip; }
			set
			{
				if (contextMenuStrip != value)
				{
					contextMenuStrip = value;
					OnContextMenuStripChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the default layout for this toolbox, in xml format.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string DefaultLayout
		{
			get { return defaultLayout; }
			set { defaultLayout = value; }
		}

		/// <summary>
		/// Gets or sets whether the item is being restored to the default layout.
		/// </summary>
		public bool RestoringDefaultLayout { get; protected set; }

		/// <summary>
		/// Gets or sets whether items are collapsed when another category is clicked.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool AutoCollapseMode
		{
			get { return autoCollapseMode; }
			set
			{
				if (autoCollapseMode != value)
				{
					autoCollapseMode = value;
					try
					{
						SuspendLayoutUpdates();

						// Turning the mode on keeps only the category holding the selection
						// expanded. Turning it off expands all categories. One layout pass runs
						// for the whole change.
						if (autoCollapseMode == true)
						{
							IToolboxCategory category = Navigator.GetCategory(SelectedMember);
							foreach (IToolboxCategory testCategory in categories)
							{
								testCategory.IsExpanded = category == testCategory;
							}
						}
						else
						{
							foreach (IToolboxCategory testCategory in categories)
							{
								testCategory.IsExpanded = true;
							}
						}
					}
					finally
					{
						ResumeLayoutUpdates(true);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the message to show when the Toolbox is empty.
		/// </summary>
		[Localizable(true)]
		public string EmptyToolboxMessage
		{
			get { return emptyToolboxMessage; }
			set
			{
				if (emptyToolboxMessage != value)
				{
					emptyToolboxMessage = value;
					if (categories.Count == 0)
					{
						Invalidate();
					}
				}
			}
		}

		/// <summary>
		/// Gets the number of visible categories in the toolbox.
		/// </summary>
		public int VisibleCategoryCount
		{
			get
			{
				int count = 0;
				foreach (IToolboxCategory category in this.categories)
				{
					if (((ToolboxCategory)category).Visible)
					{
						count++;
					}
				}
				return count;
			}
		}

		/// <summary>
		/// The amount by which to indent items in the ToolBox.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual int ItemIndent
		{
			get { return 3; }
		}

		#endregion Public

		#region Protected / Internal

		/// <summary>
		/// Gets or sets the height of the drop indicator.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal int DropIndicatorHeight
		{
			get { return dropIndicatorHeight; }
			set 
			{
				if (dropIndicatorHeight != value)
				{
					dropIndicatorHeight = value;
					UpdateLayout();
				}
			}
		}

		/// <summary>
		/// Gets the preferred tooltip control for the toolbox.
		/// </summary>
		protected ToolTip ToolTip
		{
			get
			{
				if (toolTip == null)
				{
					// The right-to-left setting is fixed when the tooltip is first created.
					toolTip = new ToolTip(RightToLeft == RightToLeft.Yes);
					toolTip.MaxWidth = 400;
				}
				return toolTip;
			}
		}

		/// <summary>
		/// Gets the category and item context menu.
		/// </summary>
		protected ContextMenuStrip ContextMenu
		{
			get { return uxContextMenu; }
		}

		/// <summary>
		/// Gets the toolbox context menu.
		/// </summary>
		protected ContextMenuStrip ToolboxContextMenu
		{
			get { return uxToolboxContextMenu; }
		}

		/// <summary>
		/// Gets the list of categories backing this instance.
		/// </summary>
		protected List<IToolboxCategory> CategoriesInternal
		{
			get { return categories; }
		}

		/// <summary>
		/// Gets or sets the y-coordinate of the drop indicator.
		/// </summary>
		protected int DropIndicatorY
		{
			get { return dropIndicatorY; }
			set
			{
				if (dropIndicatorY != value)
				{
					// Both the old and new stripes are repainted. A value of -1 hides the line,
					// because OnPaint draws only when it is zero or above.
					int oldDropIndicatorY = dropIndicatorY;
					dropIndicatorY = value;
					Invalidate(new Rectangle(0, oldDropIndicatorY, Width, DropIndicatorHeight));
					Invalidate(new Rectangle(0, dropIndicatorY, Width, DropIndicatorHeight));
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the context menu is being shown.
		/// </summary>
		protected virtual bool ShowingContextMenu
		{
			get { return showingContextMenu; }
			set { showingContextMenu = value; }
		}

		/// <summary>
		/// Gets whether the currently selected member is being edited.
		/// </summary>
		protected bool IsEditingMember
		{
			get
			{
				IToolboxMember member = SelectedMember;
				return member != null && member.IsEditing;
			}
		}

		/// <summary>
		/// Gets the <see cref="ISupportEditMenu"/> associated with the item being edited, or null if 
		/// no items are being edited.
		/// </summary>
		private ISupportEditMenu EditingControl
		{
			get
			{
				// While a member is renamed, the edit commands go to the shared rename text box
				// instead of acting on members.
				if (this.IsEditingMember && this.SelectedMember as ToolboxMember != null)
				{
					return ToolboxMember.RenamingTextBox;
				}
				return null;
			}
		}

		/// <summary>
		/// Gets the xml name for a category.
		/// </summary>
		protected string XmlCategoryName
		{
			get { return "Category"; }
		}

		/// <summary>
		/// Gets the xml name for an item.
		/// </summary>
		protected string XmlItemName
		{
			get { return "Item"; }
		}

		#endregion Protected / Internal

		#region Indexers

		/// <summary>
		/// Gets the <see cref="IToolboxCategory"/> with the given <see cref="IToolboxCategory.Name"/>.
		/// </summary>
		public IToolboxCategory this[string name]
		{
			get
			{
				foreach (IToolboxCategory category in this.categories)
				{
					if (category.Name == name)
					{
						return category;
					}
				}
				return null;
			}
		}

		#endregion Indexers

		#endregion Properties

		#region Methods

		#region Public

		/// <summary>
		/// Activates the item that has the given data key.
		/// </summary>
		/// <param name="dataKey">
		/// The key of the item to activate.
		/// </param>
		public void Activate(string dataKey)
		{
			foreach (IToolboxCategory category in categories)
			{
				foreach (IToolboxItem item in category.Items)
				{
					if (item.DataKey == dataKey)
					{
						// The first item with the key, in category order, is activated. If no item
						// matches, nothing happens.
						ItemActivatedEventArgs e = new ItemActivatedEventArgs(item, this.GetData(item.DataKey));
						OnItemActivated(e);
						return;
					}
				}
			}

		}

		/// <summary>
		/// Finds an <see cref="IToolboxItem"/> in the toolbox.
		/// </summary>
		/// <param name="id">
		/// The <see cref="IToolboxItem.ID"/> of the item to get
		/// </param>
		/// <returns>
		/// A <see cref="IToolboxItem"/>, or null, if the item does not exist.
		/// </returns>
		public IToolboxItem FindItem(string id)
		{
			foreach (IToolboxCategory category in categories)
			{
				IToolboxItem item = category[id];
				if (item != null)
				{
					return item;
				}
			}
			return null;
		}

		/// <summary>
		/// Sorts the specified category's items and redraws them.
		/// </summary>
		/// <param name="category">
		/// The category whose items should be sorted.
		/// </param>
		public void SortItems(IToolboxCategory category)
		{
			ToolboxCategory cat = category as ToolboxCategory;
			if (cat != null)
			{
				// Without a sorter, items compare by Name with String.CompareTo. Categories that
				// are not ToolboxCategory are left unsorted but still mark the layout dirty.
				if (this.ItemSorter == null)
				{
					// We can use IComparer<IToolboxItem>.Compare.
					cat.Sort(this);
				}
				else
				{
					cat.Sort(this.ItemSorter);
				}
			}
			MarkLayoutDirty();
		}

		/// <summary>
		/// Sorts the categories and redraws them.
		/// </summary>
		public void SortCategories()
		{
			if (CategorySorter == null)
			{
				// We can use IComparer<IToolboxCategory>.Compare.
				categories.Sort(this);
			}
			else
			{
				categories.Sort(CategorySorter);
			}
			UpdateLayout();
			MarkLayoutDirty();
		}

		/// <summary>
		/// Sorts all categories and items in the toolbox.
		/// </summary>
		public void Sort()
		{
			// Suspending makes the category and item sorts share one layout pass. The UpdateLayout
			// inside SortCategories returns early.
			try
			{
				SuspendLayoutUpdates();

				SortCategories();
				if (this.ItemSorter == null)
				{
					// We can use IComparer<IToolboxItem>.Compare.
					foreach (IToolboxCategory category in categories)
					{
						((ToolboxCategory)category).Sort(this);
					}
				}
				else
				{
					foreach (IToolboxCategory category in categories)
					{
						((ToolboxCategory)category).Sort(this.ItemSorter);
					}
				}
			}
			finally
			{
				ResumeLayoutUpdates(true);
			}
			MarkLayoutDirty();
		}

		/// <summary>
		/// Removes all categories in the control.
		/// </summary>
		public virtual void Clear()
		{
			selectedMember = null;
			// Disposal runs over a copy, so the loop does not depend on the list staying
			// unchanged. The field is cleared directly to skip the setter's editing guard, expand
			// and scroll logic.
			foreach (IToolboxCategory category in categories.ToArray())
			{
				category.Dispose();
			}
			categories.Clear();
			MarkLayoutDirty();
			// Only a repaint is requested here. Bounds are recomputed by the next UpdateLayout.
			Invalidate();
		}

		/// <summary>
		/// Adds an item to the specified category.
		/// </summary>
		/// <param name="name">
		/// Name of the item.
		/// </param>
		/// <param name="dataKey">
		/// <see cref="DataKey"/> of the item.
		/// </param>
		/// <param name="description">
		/// Description of the item.
		/// </param>
		/// <param name="category">
		/// Category that will contain item
		/// </param>
		/// <param name="imageKey">
		/// Name of the item image.
		/// </param>
		/// <param name="index">
		/// The index at which to insert the item in the category.
		/// Use -1 to add it to the end.
		/// </param>
		/// <returns>
		/// The <see cref="IToolboxItem"/> created.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// The name is empty or null.
		/// </exception>
		public virtual IToolboxItem AddItem(string name, string dataKey, string description, string category, string imageKey, int index)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name");
			}
			if (string.IsNullOrEmpty(category))
			{
				throw new ArgumentNullException("category");
			}

			IToolboxItem item = null;
			try
			{
				SuspendLayoutUpdates();
				item = CreateItem(name, dataKey, description, category, imageKey);
				// A missing category is created, appended and, with automatic category sorting,
				// re-sorted before the item is added. An empty name or category throws
				// ArgumentNullException.
				ToolboxCategory cat = this[item.Category] as ToolboxCategory;
				if (cat == null)
				{
					cat = CreateCategory(item.Category) as ToolboxCategory;
					categories.Add(cat);
					if (this.Settings.AutomaticCategorySorting)
					{
						this.SortCategories();
					}
				}

				cat.AddItem(item, index);
			}
			finally
			{
				ResumeLayoutUpdates(true);
			}
			MarkLayoutDirty();
			return item;
		}

		/// <summary>
		/// Adds a category.
		/// </summary>
		/// <param name="name">
		/// Name of category.
		/// </param>
		/// <param name="index">
		/// The index at which to insert the category.
		/// Use -1 to add it to the end.
		/// </param>
		/// <returns>
		/// The <see cref="IToolboxCategory"/> created.
		/// </returns>
		public IToolboxCategory AddCategory(string name, int index)
		{
			IToolboxCategory category = CreateCategory(name);
			AddCategory(category, index);
			return category;
		}

		#endregion Public

		#region IXmlSerializable

		/// <summary>
		/// Not supported.
		/// </summary>
		/// <returns>
		/// Never returns.
		/// </returns>
		public XmlSchema GetSchema()
		{
			throw ER.NewNotSupportedException();
		}

		/// <summary>
		/// Adds an item described by a proxy.
		/// </summary>
		/// <param name="proxy">
		/// The proxy.
		/// </param>
		/// <returns>
		/// The resulting item.
		/// </returns>
		protected virtual IToolboxItem AddItem(ToolboxItem.ToolboxItemProxy proxy)
		{
			return AddItem(proxy.Name, proxy.DataKey, proxy.Description, proxy.Category, proxy.ImageKey, -1);
		}

		/// <summary>
		/// Gets an xml-encodable proxy for a toolbox item.
		/// </summary>
		/// <param name="reader">
		/// The reader to deserialize from.
		/// </param>
		/// <param name="category">
		/// The category of the item being read.
		/// </param>
		/// <returns>
		/// An xml-encodable proxy for a toolbox item.
		/// </returns>
		protected virtual ToolboxItem.ToolboxItemProxy ReadXmlForItem(XmlReader reader, string category)
		{
			reader.ReadStartElement(XmlItemName);

			// ReadElementString reads elements in sequence, so the order must match
			// WriteXmlForItem exactly: Name, DataKey, Description, ImageKey, Selected.
			string name = reader.ReadElementString("Name");
			string dataKey = reader.ReadElementString("DataKey");
			string description = reader.ReadElementString("Description");
			string imageKey = reader.ReadElementString("ImageKey");
			// bool.Parse accepts only "True" or "False", ignoring case and surrounding whitespace.
			// WriteXmlForItem writes bool.ToString, so a saved layout round-trips.
			bool selected = bool.Parse(reader.ReadElementString("Selected"));

			ToolboxItem.ToolboxItemProxy proxy = new ToolboxItem.ToolboxItemProxy(name, dataKey, description, category, imageKey, selected);

			// Custom content sits between Selected and the end element. A derived class must read
			// exactly what its WriteCustomXmlForItem writes, or ReadEndElement will fail.
			ReadCustomXmlForItem(reader, proxy);

			reader.ReadEndElement();

			return proxy;
		}

		/// <summary>
		/// Reads custom xml for an item.
		/// </summary>
		/// <param name="reader">
		/// The reader.
		/// </param>
		/// <param name="itemProxy">
		/// The item proxy.
		/// </param>
		/// <remarks> 
		/// This method can be used by derived classes to stuff custom properties into the item proxy. <see cref="IXmlSerializable.ReadXml"/> for more information.
		/// </remarks>
		protected virtual void ReadCustomXmlForItem(XmlReader reader, ToolboxItem.ToolboxItemProxy itemProxy)
		{
		}

		/// <summary>
		/// Writes the xml for the specified item.
		/// </summary>
		/// <param name="writer">
		/// The writer to which to serialize the item.
		/// </param>
		/// <param name="item">
		/// The item to serialize.
		/// </param>
		protected virtual void WriteXmlForItem(XmlWriter writer, IToolboxItem item)
		{
			writer.WriteStartElement(XmlItemName);
			writer.WriteElementString("Name", item.Name);
			writer.WriteElementString("DataKey", item.DataKey);
			writer.WriteElementString("Description", item.Description);
			writer.WriteElementString("ImageKey", item.ImageKey);
			writer.WriteElementString("Selected", item.IsSelected.ToString());

			WriteCustomXmlForItem(writer, item);

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes custom xml for the specified item.
		/// </summary>
		/// <param name="writer">
		/// The XmlWriter.
		/// </param>
		/// <param name="item">
		/// The item to serialize.
		/// </param>
		/// <remarks> 
		/// This method can be invoked by derived-classes to serialize additional custom properties. <see cref="IXmlSerializable.WriteXml"/> for more information.
		/// </remarks>
		protected virtual void WriteCustomXmlForItem(XmlWriter writer, IToolboxItem item)
		{
		}

		/// <summary>
		/// Adds a category to the toolbox.
		/// </summary>
		/// <param name="category">
		/// The category to add.
		/// </param>
		/// <param name="index">
		/// The index at which to insert the category.
		/// Use -1 to add it to the end.
		/// </param>
		protected virtual void AddCategory(IToolboxCategory category, int index)
		{
			// Any index past the end appends. A negative index other than -1 makes List.Insert
			// throw. The new category becomes the selection.
			if (index == -1 || index > categories.Count - 1)
			{
				categories.Add(category);
			}
			else
			{
				categories.Insert(index, category);
			}
			this.SelectedMember = category;
			UpdateLayout();
			MarkLayoutDirty();
		}

		/// <summary>
		/// Converts a serialized version of a category to a <see cref="IToolboxCategory"/> instance.
		/// </summary>
		/// <param name="reader">
		/// The reader to deserialize from.
		/// </param>
		/// <param name="xmlItems">
		/// List of toolbox item proxies to populate.
		/// </param>
		/// <param name="expanded">
		/// Whether the serialized object had the Expanded attribute.
		/// </param>
		/// <param name="selected">
		/// Whether the category was selected.
		/// </param>
		/// <returns>
		/// The name of the category being serialized.
		/// </returns>
		protected virtual string ReadXmlForCategory(XmlReader reader, List<ToolboxItem.ToolboxItemProxy> xmlItems, out bool expanded, out bool selected)
		{
			// Attributes are read while the reader is still on the start element. A missing
			// Expanded attribute counts as expanded, and a missing Selected attribute counts as
			// not selected.
			string name = reader.GetAttribute("Name");
			expanded = XmlUtility.GetAttributeAsBoolean(reader, "Expanded", true);
			selected = XmlUtility.GetAttributeAsBoolean(reader, "Selected", false);

			// A self-closing Category element has no end tag, so ReadStartElement/ReadEndElement
			// cannot be used for it.
			if (reader.IsEmptyElement)
			{
				reader.Read();
			}
			else
			{
				reader.ReadStartElement(XmlCategoryName);
				// Every child element is treated as an item. ReadXmlForItem throws if the child is
				// not named Item.
				while (reader.IsStartElement())
				{
					ToolboxItem.ToolboxItemProxy itemProxy = ReadXmlForItem(reader, name);
					xmlItems.Add(itemProxy);
				}
				reader.ReadEndElement();
			}
			return name;
		}

		/// <summary>
		/// Converts a <see cref="IToolboxCategory"/> instance to a serialized version.
		/// </summary>
		/// <param name="writer">
		/// The writer to which to serialize the category.
		/// </param>
		/// <param name="category">
		/// Instance of <see cref="IToolboxCategory"/> to convert.
		/// </param>
		protected virtual void WriteXmlForCategory(XmlWriter writer, IToolboxCategory category)
		{
			writer.WriteStartElement(XmlCategoryName);
			writer.WriteAttributeString("Name", category.Name);

			// Non-ToolboxCategory categories save their current IsExpanded value.
			bool isExpanded = category.IsExpanded;
			if (category is ToolboxCategory)
			{
				// ToolboxCategory saves IsExpandedForSaving rather than the IsExpanded value read
				// above.
				isExpanded = ((ToolboxCategory)category).IsExpandedForSaving;
			}
			XmlUtility.WriteAttributeString(writer, "Expanded", isExpanded);
			XmlUtility.WriteAttributeString(writer, "Selected", category.IsSelected);

			foreach (IToolboxItem item in category.Items)
			{
				WriteXmlForItem(writer, item);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Converts this toolbox to a serialized version.
		/// </summary>
		/// <param name="writer">
		/// The writer to which to serialize the toolbox.
		/// </param>
		public virtual void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement("Toolbox");
			foreach (IToolboxCategory category in categories)
			{
				WriteXmlForCategory(writer, category);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Converts a serialized version of this toolbox to an instance.
		/// </summary>
		/// <param name="reader">
		/// The reader to deserialize from.
		/// </param>
		public virtual void ReadXml(XmlReader reader)
		{
			// Every category and item is read into the lists before Clear is called. If the XML is
			// malformed, the reader throws before the current layout is touched. The finally block
			// still balances the suspension.
			try
			{
				SuspendLayoutUpdates();

				List<ToolboxItem.ToolboxItemProxy> xmlItems = new List<ToolboxItem.ToolboxItemProxy>();
				List<string> categoryNames = new List<string>();
				// When the current node is not a Toolbox element, nothing is read, the reader is
				// not advanced and the toolbox is left unchanged.
				if (reader.IsStartElement("Toolbox"))
				{
					if (!reader.IsEmptyElement)
					{
						reader.ReadStartElement("Toolbox");

						Dictionary<string, bool> expandMap = new Dictionary<string, bool>();
						Dictionary<string, bool> selectedMap = new Dictionary<string, bool>();
						IToolboxMember selectedMember = null;

						while (reader.IsStartElement())
						{
							bool expanded;
							bool selected;
							string name = ReadXmlForCategory(reader, xmlItems, out expanded, out selected);
							expandMap[name] = expanded;
							selectedMap[name] = selected;
							categoryNames.Add(name);
						}
						reader.ReadEndElement();
						// Categories are added in saved order first. Items are then appended to
						// their category by name, so each item's saved position within its
						// category is kept.
						Clear();
						foreach (string name in categoryNames)
						{
							// AddCategory selects each new category as it goes. The real selection
							// is applied once at the end from selectedMember.
							IToolboxCategory category = this.AddCategory(name, -1);
							if (selectedMap[name])
							{
								selectedMember = category;
							}
						}

						foreach (ToolboxItem.ToolboxItemProxy itemProxy in xmlItems)
						{
							// Items whose data key fails IsLicensed are dropped without notice.
							// They are never re-saved by WriteXml.
							if (IsLicensed(itemProxy.DataKey))
							{
								IToolboxItem item = AddItem(itemProxy);
								if (itemProxy.IsSelected)
								{
									// Items are processed after categories, so a selected item
									// wins over a selected category. Among several selected
									// entries, the last one read wins.
									selectedMember = item;
								}
							}
						}
						// Expansion is applied after the items exist. Until then each category
						// keeps the state chosen by CreateCategory, which is collapsed in
						// AutoCollapseMode.
						foreach (IToolboxCategory category in this.Categories)
						{
							if (expandMap.ContainsKey(category.Name))
							{
								category.IsExpanded = expandMap[category.Name];
							}
						}

						this.SelectedMember = selectedMember;
					}
					else
					{
						Clear();
						reader.Read();
					}
				}
			}
			finally
			{
				ResumeLayoutUpdates(true);
			}
			// The AddCategory and AddItem calls above marked the layout dirty, so a freshly loaded
			// layout is reset to unchanged. An exception skips this line and leaves the flag as it
			// was.
			this.layoutHasChanged = false;
		}

		/// <summary>
		/// Returns whether the application is authorized to use the given data key.
		/// </summary>
		/// <param name="dataKey">
		/// Data key to authenticate.
		/// </param>
		/// <returns>
		/// True if the application is authorized to use the given data key.
		/// </returns>
		protected virtual bool IsLicensed(string dataKey)
		{
			return true;
		}

		/// <summary>
		/// If the settings allow for caching, obtains data from the cache.
		/// Otherwise, resolves the data from the application.
		/// </summary>
		/// <param name="key">
		/// Key of the data object to get.
		/// </param>
		/// <returns>
		/// A data object, or null, if the given key is not in the cache.
		/// </returns>
		/// <remarks>
		/// If <see cref="ToolboxSettings.CacheData"/> is set to true and data has already been cached for the given key,
		/// this method will not raise ResolveData. If caching is disabled or the data is not in the cache, the method will
		/// perform ResolveData, and if caching is enabled, it will cache the resolved data.
		/// </remarks>
		public virtual object GetData(string key)
		{
			// When CacheData is on, a cached entry, including a cached null, suppresses
			// ResolveData. A null key then throws from the dictionary.
			if (Settings.CacheData && cachedData.ContainsKey(key))
			{
				return cachedData[key];
			}

			ResolveDataEventArgs e = new ResolveDataEventArgs(key);
			OnResolveData(e);
			// Checked again because a ResolveData handler may itself have cached this key, and
			// Dictionary.Add would throw on the duplicate.
			if (Settings.CacheData && !cachedData.ContainsKey(key))
			{
				cachedData.Add(key, e.Data);
			}
			return e.Data;
		}

		#endregion ISerializable

		#region ISupportEditMenu

		/// <summary>
		/// Gets whether the last edit can be undone.
		/// </summary>
		public virtual bool CanUndo()
		{
			return EditingControl != null && EditingControl.CanUndo();
		}

		/// <summary>
		/// Gets whether the last undone edit can be redone.
		/// </summary>
		public virtual bool CanRedo()
		{
			return EditingControl != null && EditingControl.CanRedo();
		}

		/// <summary>
		/// Gets whether a cut can be performed.
		/// </summary>
		public virtual bool CanCut()
		{
			if (EditingControl != null)
			{
				return EditingControl.CanCut();
			}
			return SelectedMember is IToolboxItem && ((IToolboxItem)SelectedMember).CanCut;
		}

		/// <summary>
		/// Gets whether a copy can be performed.
		/// </summary>
		public virtual bool CanCopy()
		{
			if (EditingControl != null)
			{
				return EditingControl.CanCopy();
			}
			return SelectedMember is IToolboxItem && ((IToolboxItem)SelectedMember).CanCopy;
		}

		/// <summary>
		/// Gets whether a paste can be performed.
		/// </summary>
		public virtual bool CanPaste()
		{
			if (EditingControl != null)
			{
				return EditingControl.CanPaste();
			}
			return SelectedMember != null && SelectedMember.CanPaste;
		}

		/// <summary>
		/// Gets whether a delete can be performed.
		/// </summary>
		public virtual bool CanDelete()
		{
			if (EditingControl != null)
			{
				return EditingControl.CanDelete();
			}
			return SelectedMember != null && SelectedMember.CanDelete;
		}

		/// <summary>
		/// Gets whether all text can be selected.
		/// </summary>
		public virtual bool CanSelectAll()
		{
			return EditingControl != null && EditingControl.CanSelectAll();
		}

		/// <summary>
		/// Undoes the last edit.
		/// </summary>
		public virtual void Undo()
		{
			if (EditingControl != null)
			{
				EditingControl.Undo();
				return;
			}
			// Undo, Redo and SelectAll apply only to rename text. Callers check CanUndo, CanRedo
			// or CanSelectAll first.
			throw new NotSupportedException();
		}

		/// <summary>
		/// Redoes the last undone edit.
		/// </summary>
		public virtual void Redo()
		{
			if (EditingControl != null)
			{
				EditingControl.Redo();
				return;
			}
			throw new NotSupportedException();
		}

		/// <summary>
		/// Cuts the edited text or the selected item.
		/// </summary>
		public virtual void Cut()
		{
			if (EditingControl != null)
			{
				EditingControl.Cut();
				return;
			}
			// Cut and copy act only on items. Paste and delete act on any selected member.
			if (SelectedMember is IToolboxItem)
			{
				((IToolboxItem)SelectedMember).Cut();
			}
		}

		/// <summary>
		/// Copies the edited text or the selected item.
		/// </summary>
		public virtual void Copy()
		{
			if (EditingControl != null)
			{
				EditingControl.Copy();
				return;
			}
			if (SelectedMember is IToolboxItem)
			{
				((IToolboxItem)SelectedMember).Copy();
			}
		}

		/// <summary>
		/// Pastes into the edited text or the selected member.
		/// </summary>
		public virtual void Paste()
		{
			if (EditingControl != null)
			{
				EditingControl.Paste();
				return;
			}
			if (SelectedMember != null)
			{
				SelectedMember.Paste();
			}
		}

		/// <summary>
		/// Deletes the edited text or the selected member.
		/// </summary>
		public virtual void Delete()
		{
			if (EditingControl != null)
			{
				EditingControl.Delete();
				return;
			}
			if (SelectedMember != null)
			{
				SelectedMember.Delete();
			}
		}

		/// <summary>
		/// Selects all of the edited text.
		/// </summary>
		public virtual void SelectAll()
		{
			if (EditingControl != null)
			{
				EditingControl.SelectAll();
				return;
			}
			throw new NotSupportedException();
		}

		#endregion ISupportEditMenu

		#region IComparer<IToolboxCategory>

		/// <summary>
		/// Compares two <see cref="IToolboxMember"/> instances.
		/// </summary>
		int IComparer<IToolboxCategory>.Compare(IToolboxCategory x, IToolboxCategory y)
		{
			return x.Name.CompareTo(y.Name);
		}

		#endregion IComparer<IToolboxCategory> Members

		#region IComparer<IToolboxItem>

		/// <summary>
		/// Compares two <see cref="IToolboxItem"/> instances.
		/// </summary>
		int IComparer<IToolboxItem>.Compare(IToolboxItem x, IToolboxItem y)
		{
			return x.Name.CompareTo(y.Name);
		}

		#endregion IComparer<IToolboxItem> Members

		#region Item Methods

		/// <summary>
		/// Activates the specified item.
		/// </summary>
		/// <param name="item">
		/// The item to activate.
		/// </param>
		public void Activate(IToolboxItem item)
		{
			ItemActivatedEventArgs e = new ItemActivatedEventArgs(item, this.GetData(item.DataKey));
			OnItemActivated(e);
		}

		/// <summary>
		/// Whether the toolbox contains a category that has the given <see cref="IToolboxCategory.Name"/>.
		/// </summary>
		public bool HasCategory(string name)
		{
			foreach (IToolboxCategory category in categories)
			{
				if (category.Name == name)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Whether the toolbox contains an item that has the given <see cref="IToolboxItem.DataKey"/>.
		/// </summary>
		public bool HasItem(string dataKey)
		{
			foreach (IToolboxCategory category in categories)
			{
				foreach (IToolboxItem item in category.Items)
				{
					if (item.DataKey == dataKey)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Called after an item has been copied within the toolbox.
		/// </summary>
		/// <param name="source">
		/// The item that was copied.
		/// </param>
		/// <param name="copy">
		/// The new item.
		/// </param>
		protected internal virtual void OnToolboxItemCopied(IToolboxItem source, IToolboxItem copy)
		{
		}

		/// <summary>
		/// Asks the user to confirm deleting an item.
		/// </summary>
		/// <param name="item">
		/// The item to delete.
		/// </param>
		/// <returns>
		/// True if the user confirmed the deletion.
		/// </returns>
		protected internal virtual bool ConfirmItemDelete(IToolboxItem item)
		{
			if (RtlMessageBox.Show(this, String.Format(ItemSettings.ConfirmDeleteMessage, item.Name), Project.BaseProject.Name, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
			{
				return false;
			}
			return true;
		}

		#endregion Item Methods

		#region Category Methods

		/// <summary>
		/// Deletes a category and its items.
		/// </summary>
		/// <param name="category">
		/// The category to delete.
		/// </param>
		/// <param name="prompt">
		/// Whether to prompt the user before deleting the category and its items.
		/// </param>
		public void Delete(IToolboxCategory category, bool prompt)
		{
			Delete(category, prompt, true);
		}

		/// <summary>
		/// Deletes a category and its items.
		/// </summary>
		/// <param name="category">
		/// The category to delete.
		/// </param>
		/// <param name="prompt">
		/// Whether to prompt the user before deleting the category and its items.
		/// </param>
		/// <param name="removeCategory">
		/// Whether to remove the category from the <see cref="Categories"/> list.
		/// </param>
		public void Delete(IToolboxCategory category, bool prompt, bool removeCategory)
		{
			// A category with items asks for confirmation only when prompt is true and
			// CategorySettings.ConfirmDelete is set. Declining leaves everything unchanged.
			if (category.ItemCount > 0 & prompt && this.CategorySettings.ConfirmDelete && !ConfirmCategoryDelete(category))
			{
				return;
			}

			// Pick a new selected member before deleting categories.
			IToolboxMember member = null;
			// The replacement selection is picked while the category is still in the list. The
			// next category is preferred, then the previous one, then none when the navigator
			// returns this same category.
			if (category == this.SelectedMember)
			{
				member = Navigator.GetNextCategory(false);
				if (member == category)
				{
					member = Navigator.GetPreviousCategory(false);
					if (member == category)
					{
						member = null;
					}
				}
			}

			try
			{
				SuspendLayoutUpdates();

				// We don't want to prompt per item.
				foreach (IToolboxItem item in new System.Collections.Generic.List<IToolboxItem>(category.Items))
				{
					((ToolboxCategory)category).Delete(item, true);
				}

				if (removeCategory)
				{
					// If we leave empty categories, the user may get confused.
					categories.Remove(category);
					category.Dispose();
				}

				SelectedMember = member;
			}
			finally
			{
				ResumeLayoutUpdates(true);
			}
			MarkLayoutDirty();
		}

		/// <summary>
		/// Asks the user to confirm deleting a category.
		/// </summary>
		/// <param name="category">
		/// The category to delete.
		/// </param>
		/// <returns>
		/// True if the user confirmed the deletion.
		/// </returns>
		protected virtual bool ConfirmCategoryDelete(IToolboxCategory category)
		{
			if (RtlMessageBox.Show(this, String.Format(CategorySettings.ConfirmDeleteMessage, category.Name), Project.BaseProject.Name, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
			{
				return false;
			}
			return true;
		}

		#endregion Category Methods

		#region Layout Methods

		/// <summary>
		/// Calculates the size of each item in the toolbox and relayouts each item.
		/// </summary>
		public virtual void UpdateLayout()
		{
			// A call made while suspended is dropped, not queued. It is only made up for if some
			// ResumeLayoutUpdates call in the batch passes true.
			if (suspendLayoutUpdates > 0)
			{
				// ResumeLayoutUpdate(True) will invoke UpdateLayout() again.
				return;
			}

			bool isRtl = this.RightToLeft == RightToLeft.Yes;
			// Bounds are in client coordinates. In right-to-left layout the scroll bar sits on the
			// left, so content starts after its width. Otherwise the offset is 0.
			int scrollbarWidth = isRtl && scrollbarIsVisible ? uxScrollBar.Width : 0;
			// Every member is followed by a gap of DropIndicatorHeight, and the first header also
			// has one above it. The drop line is drawn in these gaps.
			int curY = this.DropIndicatorHeight;
			int catWidth = scrollbarIsVisible ? this.Width - uxScrollBar.Width : this.Width;
			// Example: a 13px font, a 9px minus box and vertical padding of 4 give a 17px header.
			// Item rows are at least 16px plus padding.
			int catHeight = Math.Max(this.CategorySettings.DrawingInfo.Font.Height, Resource.MinusBox.Height) + this.CategorySettings.Padding.Vertical;
			int itemHeight = Math.Max(this.ItemSettings.DrawingInfo.Font.Height, 16) + this.ItemSettings.Padding.Vertical;
			// Scrolling shifts every bound up by the scroll value. Example: with Value 50, a
			// member 120 px into the content is placed at y=70.
			int yOffset = scrollbarIsVisible ? -uxScrollBar.Value : 0;

			int emptyMessageHeightMinimum = ItemSettings.DrawingInfo.Font.Height;
			// The height limit of int.MaxValue makes the text wrap to catWidth with unbounded
			// height. One extra font line is added to the measured height.
			int emptyMessageHeight = TextRenderer.MeasureText(Settings.EmptyCategoryMessage, ItemSettings.DrawingInfo.Font, new Size(catWidth, int.MaxValue), EmptyCategoryFlags).Height;
			emptyCategoryMessageSize = new Size(catWidth, emptyMessageHeightMinimum + emptyMessageHeight);

			foreach (IToolboxCategory category in categories)
			{
				if (category.Visible)
				{
					// Calculate bounds for category.
					((ToolboxMember)category).Bounds = new Rectangle(scrollbarWidth, curY + yOffset, catWidth, catHeight);
					curY += catHeight;
					curY += DropIndicatorHeight;

					// Calculate bounds for items, and the empty message if necessary.
					if (category.ItemCount > 0)
					{
						foreach (IToolboxItem item in category.Items)
						{
							if (category.IsExpanded && item.Visible)
							{
								((ToolboxMember)item).Bounds = new Rectangle(scrollbarWidth + (isRtl ? 0 : ItemIndent), curY + yOffset, catWidth - ItemIndent, itemHeight);
								curY += itemHeight;
								curY += DropIndicatorHeight;
							}
							else
							{
								((ToolboxMember)item).Bounds = new Rectangle(scrollbarWidth + (isRtl ? 0 : ItemIndent), curY + yOffset, catWidth - ItemIndent, 0);
							}
						}
					}
					else if (category.IsExpanded && ! String.IsNullOrEmpty(Settings.EmptyCategoryMessage) && category.Visible)
					{
						curY += emptyCategoryMessageSize.Height;
						curY += DropIndicatorHeight;
					}
				}
				else
				{
					((ToolboxMember)category).Bounds = new Rectangle(scrollbarWidth, curY + yOffset, catWidth, 0);
				}
			}

			// One page equals the visible height. With 500 px of content and Height 200, the
			// scroll range is 300.
			uxScrollBar.LargeChange = Height;
			// The trailing gap after the last member is not counted as content.
			uxScrollBar.Maximum = curY - DropIndicatorHeight;
			if (uxScrollBar.Value > uxScrollBar.MaximumScrollValue)
			{
				// Make sure we don't go past the end of the scroll bar.
				uxScrollBar.Value = uxScrollBar.MaximumScrollValue;
			}

			// MaximumScrollValue is 0 when the content fits in the control. A change in scroll bar
			// visibility changes catWidth and the x offsets, so every bound must be recomputed.
			bool showsScrollbar = uxScrollBar.MaximumScrollValue != 0;
			if (scrollbarIsVisible != showsScrollbar)
			{
				// This will cause UpdateLayout() to be called again, causing a flicker.
				// Thus we will disable Layout and then enable it again.
				try
				{
					SuspendLayoutUpdates();

					// Resetting the value raises ValueChanged, which calls UpdateLayout. That call
					// returns at once because of the suspension. The resume below then runs one
					// full pass that uses the new scrollbarIsVisible, and it does not toggle again
					// because the field already matches.
					uxScrollBar.Value = 0;
					// Update the field here to avoid an infinite loop.
					scrollbarIsVisible = showsScrollbar;
				}
				finally
				{
					ResumeLayoutUpdates(true);
				}
			}

			updateLayoutOnNextResume = false;

			Invalidate();
		}

		/// <summary>
		/// Suspends calls to <see cref="UpdateLayout"/>.
		/// </summary>
		public void SuspendLayoutUpdates()
		{
			suspendLayoutUpdates++;
		}

		/// <summary>
		/// Resumes calls to <see cref="UpdateLayout"/>.
		/// </summary>
		/// <param name="updateLayout">
		/// Whether the toolbox should update its layout. This value is ignored if <see cref="SuspendLayoutUpdates"/> has been
		/// called more times than this property has been called. 
		/// </param>
		public void ResumeLayoutUpdates(bool updateLayout)
		{
			// Suspensions nest as a counter. A true argument sticks in updateLayoutOnNextResume,
			// so the layout runs once, at the outermost resume, if any resume asked for it.
			// Example: suspend twice, resume(true), then resume(false). The first resume leaves
			// the count at 1 and sets the flag; the second brings it to 0 and runs UpdateLayout.
			suspendLayoutUpdates--;
			updateLayoutOnNextResume |= updateLayout;
			if (updateLayoutOnNextResume && suspendLayoutUpdates <= 0)
			{
				UpdateLayout();
				// The layout runs before this clamp. A surplus resume that drove the counter
				// negative is reset here, so the next single suspend still blocks updates.
				suspendLayoutUpdates = 0;
			}
		}

		/// <summary>
		/// Gets the index of the provided category.
		/// </summary>
		/// <param name="category">
		/// A <see cref="IToolboxCategory"/>.
		/// </param>
		/// <returns>
		/// The zero-based index of the category.
		/// </returns>
		public int IndexOf(IToolboxCategory category)
		{
			return categories.IndexOf(category);
		}

		/// <summary>
		/// Moves a category to another location.
		/// </summary>
		/// <param name="category">
		/// The <see cref="IToolboxCategory"/> to move.
		/// </param>
		/// <param name="moveUp">
		/// Whether to move up or down.
		/// </param>
		/// <returns>
		/// True if the category was moved; false otherwise.
		/// </returns>
		public bool MoveUpOrDown(IToolboxCategory category, bool moveUp)
		{
			if (category == null || (!category.CanMoveUp & moveUp) || (!category.CanMoveDown && !moveUp))
			{
				return false;
			}
			// The index is taken before the remove. CanMoveUp and CanMoveDown keep old ±1 within
			// the list.
			int newIndex = category.Index + (moveUp ? -1 : 1);
			categories.Remove(category);
			categories.Insert(newIndex, category);

			UpdateLayout();
			MarkLayoutDirty();
			return true;
		}
		#endregion Layout Methods

		#region Context Menus

		/// <summary>
		/// Shows a context menu for the toolbox or for a toolbox member.
		/// </summary>
		/// <param name="member">
		/// The toolbox member for which the menu is being shown, or null, if the toolbox is being targeted.
		/// </param>
		/// <param name="x">
		/// x-coordinate at which to show the menu.
		/// </param>
		/// <param name="y">
		/// y-coordinate at which to show the menu.
		/// </param>
		public virtual void ShowContextMenu(IToolboxMember member, int x, int y)
		{
			// A custom ContextMenuStrip replaces both built-in menus, and contextMenuTarget is not
			// updated for it.
			if (ContextMenuStrip == null)
			{
				contextMenuTarget = member;
				if (member != null)
				{
					uxContextMenu.Show(this, x, y);
				}
				else
				{
					uxToolboxContextMenu.Show(this, x, y);
				}
			}
			else
			{
				ContextMenuStrip.Show(this, x, y);
			}
		}

		/// <summary>
		/// Called when the context menu is about to show. The derived class can modify the menu according to the target.
		/// </summary>
		/// <param name="member">
		/// The toolbox member for which the menu is being shown, or null, if the toolbox is being targeted.
		/// </param>
		/// <param name="contextMenu">
		/// The context menu that will be shown.
		/// </param>
		/// <returns>
		/// Whether to show the menu. Returning false will cancel the operation.
		/// </returns>
		protected virtual bool OnShowContextMenu(IToolboxMember member, ContextMenuStrip contextMenu)
		{
			bool showMenu = ToolboxCommandHelper.OnShowContextMenu(this, member, contextMenu);
			contextMenu.Tag = member;
			if (showMenu)
			{
				ToolTip.Hide(this);
			}
			return showMenu;
		}

		/// <summary>
		/// Called when a context menu item has been clicked.
		/// </summary>
		/// <param name="clickedItem">
		/// The clicked item from the context menu.
		/// </param>
		protected virtual void OnContextMenuItemClicked(ToolStripItem clickedItem)
		{
			// uxToolboxMenu only opens its submenu, so clicking it runs no command.
			if (clickedItem != this.uxToolboxMenu)
			{
				((ContextMenuStrip)clickedItem.Owner).Close(ToolStripDropDownCloseReason.ItemClicked);
				ToolboxCommandHelper.OnContextMenuItemClicked(this, contextMenuTarget, clickedItem.Name);
			}
		}

		/// <summary>
		/// Called when the given toolbox member should show a tooltip, if applicable.
		/// </summary>
		/// <param name="member">
		/// The member for which to show a tooltip.
		/// </param>
		/// <param name="location">
		/// The location at which to show the tooltip.
		/// </param>
		/// <remarks>
		/// This method will only be called if the user hovers the mouse over a toolbox member for the tooltip delay.
		/// </remarks>
		protected virtual void OnShowToolTip(IToolboxMember member, Point location)
		{
			if (member as IToolboxItem != null)
			{
				if (Settings.UseToolTipTitle)
				{
					// The shared ToolTip keeps its title, so categories clear it below before
					// showing their name.
					ToolTip.ToolTipTitle = member.Name;
				}

				Point adjustedLocation = ToolTip.GetToolTipLocation(
					this,
					location,
					member.Description,
					ToolTip.ToolTipTitle,
					ToolTip.MaxWidth,
					true);

				ToolTip.Show(member.Description, this, adjustedLocation);
			}
			else if (member as ToolboxCategory != null && ((ToolboxCategory)member).NeedsToolTip)
			{
				ToolTip.ToolTipTitle = String.Empty;
				Point adjustedLocation = ToolTip.GetToolTipLocation(
					this,
					location,
					member.Name,
					ToolTip.ToolTipTitle,
					ToolTip.MaxWidth,
					true);

				ToolTip.Show(member.Name, this, adjustedLocation);
			}
		}

		/// <summary>
		/// Called when a tooltip should be hidden.
		/// </summary>
		protected virtual void OnHideToolTip()
		{
			ToolTip.Hide(this);
		}

		#endregion Context Menu Methods

		#region Create Methods

		/// <summary>
		/// Creates the <see cref="IToolboxSettings"/> for this toolbox. Derived classes can return a new
		/// instance of a <see cref="IToolboxSettings"/> derivative.
		/// </summary>
		/// <returns>
		/// An implementation of <see cref="IToolboxSettings"/>.
		/// </returns>
		protected virtual IToolboxSettings OnCreateSettings()
		{
			return new ToolboxSettings(this);
		}

		/// <summary>
		/// Creates the item settings.
		/// </summary>
		/// <returns>
		/// An implementation of <see cref="IToolboxMemberSettings"/> associated with display information of the actual item.
		/// </returns>
		protected virtual IToolboxMemberSettings OnCreateItemSettings()
		{
			return new ToolboxItemSettings(this.Font);
		}

		/// <summary>
		/// Creates the item settings used when items are shown as links.
		/// </summary>
		/// <returns>
		/// An implementation of <see cref="IToolboxMemberSettings"/> associated with display information of the actual link.
		/// </returns>
		protected virtual IToolboxMemberSettings OnCreateItemLinkSettings()
		{
			return new ToolboxItemLinkSettings(this.Font);
		}

		/// <summary>
		/// Creates the category settings.
		/// </summary>
		/// <returns>
		/// An implementation of <see cref="IToolboxMemberSettings"/> associated with display information of the category.
		/// </returns>
		protected virtual IToolboxMemberSettings OnCreateCategorySettings()
		{
			return new ToolboxCategorySettings(this.Font);
		}

		/// <summary>
		/// Creates the category settings used when ShowItemsAsLinks is true.
		/// </summary>
		/// <returns>
		/// An implementation of <see cref="IToolboxMemberSettings"/> associated with display information of
		/// the actual category when ShowItemsAsLinks
		/// </returns>
		protected virtual IToolboxMemberSettings OnCreateCategoryLinkSettings()
		{
			return new ToolboxCategoryLinkSettings(this.Font);
		}

		/// <summary>
		/// Creates a <see cref="IToolboxCategory"/> instance.
		/// </summary>
		/// <param name="name">
		/// The name for the category to create.
		/// </param>
		/// <returns>
		/// An instance of category.
		/// </returns>
		protected virtual IToolboxCategory CreateCategory(string name)
		{
			// New categories start collapsed in AutoCollapseMode and expanded otherwise.
			return new ToolboxCategory(this, name, string.Empty, !AutoCollapseMode);
		}

		/// <summary>
		/// Creates a <see cref="IToolboxItem"/> instance.
		/// </summary>
		/// <param name="name">
		/// The name of the item to create.
		/// </param>
		/// <param name="dataKey">
		/// The data key of the item to create.
		/// </param>
		/// <param name="description">
		/// The description of the item to be created.
		/// </param>
		/// <param name="category">
		/// The category name of the item.
		/// </param>
		/// <param name="imageKey">
		/// The name of the image for the item.
		/// </param>
		/// <returns>
		/// An instance of <see cref="IToolboxItem"/>.
		/// </returns>
		protected virtual IToolboxItem CreateItem(string name, string dataKey, string description, string category, string imageKey)
		{
			return new ToolboxItem(this, name, dataKey, description, category, imageKey);
		}

		#endregion Create Methods

		#region Protected Methods

		/// <summary>
		/// Gets the index at which to insert a category given a y-coordinate.
		/// </summary>
		/// <param name="y">
		/// The y-coordinate at which the category is to be inserted.
		/// </param>
		/// <returns>
		/// An index, or null if the y-coordinate lies outside the toolbox.
		/// </returns>
		protected Pair<int, DropPosition> GetCategoryInsertionIndex(int y)
		{
			int minY = 0;
			for (int i = 0; i < categories.Count; i++)
			{
				// Boundaries fall at each category header's vertical midpoint. Example: headers at
				// y=1 and y=100, both 20 high, give boundaries 11 and 110.
				int maxY = categories[i].Bounds.Y + categories[i].Bounds.Height / 2;
				if (y >= minY && y < maxY)
				{
					if (i == 0)
					{
						return new Pair<int, DropPosition>(0, DropPosition.Before);
					}
					else
					{
						// Between two header midpoints, the upper half goes after the previous
						// category and the lower half goes before this one. With 11 and 110, y=40
						// gives (0, After) and y=80 gives (1, Before).
						int middleY = minY + (maxY - minY) / 2;
						if (y < middleY)
						{
							return new Pair<int, DropPosition>(i - 1, DropPosition.After);
						}
						else
						{
							return new Pair<int, DropPosition>(i, DropPosition.Before);
						}
					}
				}
				minY = maxY;
			}
			// Below the last midpoint down to the control's height, the drop goes after the last
			// category. A y above 0 or below Height returns null.
			if (y >= minY && y <= Height)
			{
				return new Pair<int, DropPosition>(categories.Count - 1, DropPosition.After);
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Gets the index at which to insert an item given a y-coordinate.
		/// </summary>
		/// <param name="y">
		/// The y-coordinate at which the item is to be inserted.
		/// </param>
		/// <param name="item">
		/// The item to be inserted.
		/// </param>
		/// <returns>
		/// The index at which an item should be inserted. This could be inside a category that already has items or in the middle
		/// of an empty category's empty message. Null is returned if there are no categories.
		/// </returns>
		protected Pair<IToolboxCategory, int> GetItemInsertionIndex(int y, IToolboxItem item)
		{
			int minY = 0;
			// Only visible categories take part. Hidden ones have zero-height bounds and would
			// break the midpoint ranges.
			List<ToolboxCategory> visibleCategories = new List<ToolboxCategory>();
			foreach (ToolboxCategory testCategory in categories)
			{
				if (testCategory.Visible)
				{
					visibleCategories.Add(testCategory);
				}
			}

			for (int i = 0; i < visibleCategories.Count; i++)
			{
				// Calculate the halfway point down this category. If y is above that point, but is below the
				// previous category's middle, y should be inserted at the beginning of this category.
				int maxY = visibleCategories[i].Bounds.Y + visibleCategories[i].Bounds.Height / 2;
				// The span from the previous boundary to this header's midpoint belongs to the end
				// of the previous category. For the first category it belongs to its start. With
				// automatic sorting, the sorted position is used instead.
				if (y >= minY && y < maxY)
				{
					// This is the category before which we think y should be inserted.
					IToolboxCategory insertCategory;
					int position;
					// If this is the first category, insert it before this category. Otherwise, insert it after the previous category.
					if (i == 0)
					{
						insertCategory = visibleCategories[i];
						position = Settings.AutomaticItemSorting ? GetSortPosition(insertCategory, item): 0;
						return new Pair<IToolboxCategory, int>(insertCategory, position);
					}
					else
					{
						insertCategory = visibleCategories[i - 1];
						position = Settings.AutomaticItemSorting ? GetSortPosition(insertCategory, item) : insertCategory.ItemCount;
						return new Pair<IToolboxCategory, int>(insertCategory, position);
					}
				}
				else if (visibleCategories[i].ItemCount == 0 || !visibleCategories[i].IsExpanded)
				{
					minY = maxY;
					if (i == visibleCategories.Count - 1)
					{
						// This is the last category and it is empty or collapsed. Insert at position 0
						// if y is anywhere below its middle.
						if (y >= minY && y <= Height)
						{
							return new Pair<IToolboxCategory, int>(visibleCategories[i], 0);
						}
					}
					else
					{
						maxY = visibleCategories[i + 1].Bounds.Y + visibleCategories[i + 1].Bounds.Height / 2;
						if (y >= minY && y < maxY)
						{
							return new Pair<IToolboxCategory, int>(visibleCategories[i], visibleCategories[i].ItemCount);
						}
					}
				}
				else
				{
					ReadOnlyCollection<IToolboxItem> items = visibleCategories[i].Items;
					if (Settings.AutomaticItemSorting)
					{
						// With automatic item sorting the whole span below the header maps to one
						// sorted position, so no per-item ranges are needed.
						if (i < visibleCategories.Count - 1)
						{
							maxY = visibleCategories[i + 1].Bounds.Y;
						}
						else
						{
							maxY = Height;
						}
						if (y >= minY && y < maxY)
						{
							int position = GetSortPosition(visibleCategories[i], item);
							return new Pair<IToolboxCategory, int>(visibleCategories[i], position);
						}
					}
					else
					{
						minY = maxY;
						// This is an expanded, nonempty category.
						for (int j = 0; j < visibleCategories[i].ItemCount; j++)
						{
							// Each item's midpoint is a boundary. A y above item j's midpoint
							// inserts before j. Example: an item at y=22 and 18 high gives 31.
							maxY = items[j].Bounds.Y + items[j].Bounds.Height / 2;
							if (y >= minY && y < maxY)
							{
								return new Pair<IToolboxCategory, int>(visibleCategories[i], j);
							}
							minY = maxY;
						}

						if (i < visibleCategories.Count - 1)
						{
							maxY = visibleCategories[i + 1].Bounds.Y;
						}
						else
						{
							maxY = Height;
						}
						// Allow the user to insert the item into the end of the category.
						if (y >= minY && y < maxY)
						{
							// The space below the last item's midpoint, down to the next header's
							// top, appends to the end of this category.
							return new Pair<IToolboxCategory, int>(visibleCategories[i], items.Count);
						}
					}
				}
				minY = maxY;
			}
			return null;
		}

		/// <summary>
		/// Gets the index at which to insert the provided item to uphold alphabetical sorting.
		/// </summary>
		/// <param name="category">
		/// The category to which the item will be added.
		/// </param>
		/// <param name="item">
		/// The item to be inserted.
		/// </param>
		/// <returns>
		/// The alphabetical index at which an item should be added, if automatic item sorting is on.
		/// </returns>
		protected virtual int GetSortPosition(IToolboxCategory category, IToolboxItem item)
		{
			for (int i = 0; i < category.ItemCount; i++)
			{
				// The comparison ignores case and uses the current culture, unlike the name
				// comparer used by Sort. It returns the first item that sorts after the new one,
				// so equal names go after existing ones. Example: "Alpha","Gamma" plus "beta"
				// gives 1.
				if (String.Compare(item.Name, category.Items[i].Name, true) < 0)
				{
					return i;
				}
			}
			return category.ItemCount;
		}

		/// <summary>
		/// Known indices to position indicator lines to.
		/// </summary>
		protected enum DropPosition
		{
			Before,
			After
		}

		/// <summary>
		/// Updates the drop indicator as needed to accomodate dropping the provided category.
		/// </summary>
		/// <param name="index">
		/// The index for which to update.
		/// </param>
		/// <param name="category">
		/// The category for which to update.
		/// </param>
		/// <returns>
		/// true if this category can be moved to the given location.
		/// </returns>
		protected virtual bool UpdateDropIndicatorY(Pair<int, DropPosition> index, IToolboxCategory category)
		{
			// A drop is rejected when it would leave the category where it is: the same index,
			// before the next category, or after the previous one. The indicator is hidden then.
			if (category == null ||
				category.Index == index.First ||
				(category.Index == index.First - 1 && index.Second == DropPosition.Before) ||
				(category.Index == index.First + 1 && index.Second == DropPosition.After)) // Category is already here!
			{
				DropIndicatorY = -1;
				return false;
			}

			if (index.Second == DropPosition.Before)
			{
				// The indicator sits in the DropIndicatorHeight gap above a category, or right at
				// the bottom of the one it follows.
				DropIndicatorY = categories[index.First].Bounds.Y - DropIndicatorHeight;
			}
			else
			{
				DropIndicatorY = categories[index.First].Bounds.Bottom;
			}
			return true;
		}

		/// <summary>
		/// Updates the drop indicator as needed to accomodate dropping the provided item.
		/// </summary>
		/// <param name="index">
		/// The category and index for which to update, or null if there index is invalid.
		/// </param>
		/// <param name="item">
		/// The item for which to update.
		/// </param>
		/// <returns>
		/// false if this item can not be moved to the given location.
		/// </returns>
		protected virtual bool UpdateDropIndicatorY(Pair<IToolboxCategory, int> index, IToolboxItem item)
		{
			// Inserting an item at its own index, or at the slot right after it in the same
			// category, changes nothing, so the drop is refused.
			if (item == null || index == null || 
				(index.First.Name == item.Category && item.Index == index.Second) ||
				(index.First.Name == item.Category && item.Index == index.Second - 1)) // Item is already here!
			{
				DropIndicatorY = -1;
				return false;
			}

			int itemIndex = index.Second;
			// Indices at or past ItemCount mean the end of the category. The line is drawn under
			// the last item for the last category, and in the gap above the next category
			// otherwise.
			if (itemIndex >= 0 && itemIndex < index.First.ItemCount)
			{
				DropIndicatorY = index.First.Items[itemIndex].Bounds.Y - DropIndicatorHeight;
			}
			else
			{
				if (index.First.Index == categories.Count - 1)
				{
					DropIndicatorY = Navigator.GetLastItemInCategory(index.First).Bounds.Bottom;
				}
				else
				{
					DropIndicatorY = categories[index.First.Index + 1].Bounds.Top - DropIndicatorHeight;
				}
			}

			return true;
		}

		/// <summary>
		/// Gets the toolbox member at the given point.
		/// </summary>
		/// <param name="point">
		/// The point at which to check for a category or item.
		/// </param>
		/// <returns>
		/// A <see cref="IToolboxMember"/> that includes the point, or null, if no member includes the point. Members in the left and right
		/// margins are considered.
		/// </returns>
		protected IToolboxMember GetMemberAtPoint(Point point)
		{
			foreach (IToolboxCategory category in categories)
			{
				ToolboxCategory cat = (ToolboxCategory)category;
				if (cat.Visible)
				{
					if (cat.BoundsWithMargin.Contains(point))
					{
						return category;
					}
					else if (category.IsExpanded)
					{
						// The category is open.
						if (!String.IsNullOrEmpty(Settings.EmptyCategoryMessage) && category.ItemCount == 0)
						{
							// Checks to see if the empty category message bounds contain the point.
							if (cat.EmptyBoundsWithMargin.Contains(point))
							{
								return category;
							}
						}
						else
						{
							foreach (IToolboxItem item in category.Items)
							{
								ToolboxItem itm = (ToolboxItem)item;
								if (itm.Visible)
								{
									if (itm.BoundsWithMargin.Contains(point))
									{
										return item;
									}
								}
							}
						}
					}
				}
			}
			return null;
		}

		#endregion Protected Methods

		#region Event Handlers

		private void ScrollBar_ValueChanged(object sender, System.EventArgs e)
		{
			UpdateLayout();
			// A synthetic mouse move updates the hot member and cursor for whatever content
			// scrolled under the pointer.
			Point pos = PointToClient(Control.MousePosition);
			OnMouseMove(new MouseEventArgs(Control.MouseButtons, 0, pos.X, pos.Y, 0));
			ToolTip.Hide(this); // Prevent the tooltip from floating away from the item it represents.
		}

		private void ContextMenu_Opening(object sender, CancelEventArgs e)
		{
			// Both menus share these handlers. The toolbox menu also opens as the submenu of
			// uxToolboxMenu, with a non-null target, and these checks stop that from running
			// OnShowContextMenu or changing ShowingContextMenu a second time.
			if (contextMenuTarget == null && sender == uxToolboxContextMenu || 
				contextMenuTarget != null && sender == uxContextMenu)
			{
				e.Cancel = !OnShowContextMenu(contextMenuTarget, (ContextMenuStrip)sender);
				ShowingContextMenu = !e.Cancel;
			} 
		}

		private void ContextMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
		{
			if (contextMenuTarget == null && sender == uxToolboxContextMenu ||
				contextMenuTarget != null && sender == uxContextMenu)
			{
				ShowingContextMenu = false;
			}
		}

		private void ContextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			OnContextMenuItemClicked(e.ClickedItem);
		}

		private void ToolTipTimer_Tick(object sender, EventArgs e)
		{
			// The timer is one-shot. A tooltip is shown only when the pointer is over content
			// rather than the scroll bar, with no context menu open and no drag in progress.
			toolTipTimer.Stop();
			Point pos = PointToClient(Cursor.Position);
			int scrollbarWidth = ScrollBar.Visible ? ScrollBar.Width : 0;
			Rectangle rectWithoutScrollBar = new Rectangle(this.RightToLeft == RightToLeft.No ? 0 : scrollbarWidth, 0, Width - scrollbarWidth, Height);
			if (rectWithoutScrollBar.Contains(pos) && !ShowingContextMenu && Visible)
			{
				IToolboxMember member = GetMemberAtPoint(pos);
				if (member != null && !Settings.DisableToolTips && !doingDragDrop)
				{
					OnShowToolTip(member, pos);
				}
			}
		}

		#endregion Event Handlers

		#region Private Methods

		/// <summary>
		/// Marks the layout as changed.
		/// </summary>
		public void MarkLayoutDirty()
		{
			layoutHasChanged = true;
		}

		internal void StopToolTipTimer()
		{
			if (toolTipTimer != null)
			{
				toolTipTimer.Stop();
			}
		}

		internal void UpdateToolTipDelay()
		{
			if (toolTipTimer != null)
			{
				toolTipTimer.Interval = Settings.ToolTipDelay;
			}
		}

		#endregion Private Methods

		#region Menu Methods

		/// <summary>
		/// Remembers the current layout as the default.
		/// </summary>
		public virtual void SaveAsDefault()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			using (Xml.XmlWriter writer = XmlUtility.CreateXmlWriter(sb, false))
			{
				WriteXml(writer);
			}

			// The default is kept only in memory as an XML string. RestoreDefault reads it back
			// through ReadXml.
			defaultLayout = sb.ToString();
		}

		/// <summary>
		/// Restores the default layout of the toolbox. If no default has been provided, this method does nothing.
		/// </summary>
		/// <param name="prompt">
		/// Whether to prompt the user before proceeding.
		/// </param>
		/// <returns>
		/// True if the user confirmed the action.
		/// </returns>
		public virtual bool RestoreDefault(bool prompt)
		{
			if (prompt && RtlMessageBox.Show(this, Resource.Toolbox_ResetPrompt, Project.BaseProject.Name, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
			{
				return false;
			}

			// If ReadXml throws, the error is shown and false is returned.
			this.RestoringDefaultLayout = true;
			if (!String.IsNullOrEmpty(this.defaultLayout))
			{
				try
				{
					using (System.IO.StringReader reader = new System.IO.StringReader(defaultLayout))
					{
						using (Xml.XmlTextReader xReader = new Xml.XmlTextReader(reader))
						{
							// With whitespace nodes dropped, the reader sees only elements between
							// the layout's tags.
							xReader.WhitespaceHandling = WhitespaceHandling.None;
							ReadXml(xReader);
						}
					}
				}
				catch (Exception ex)
				{
					RtlMessageBox.ShowError(this, String.Format(Resource.Toolbox_FailedToRestoreDefault, ex.Message), Project.BaseProject.Name);
					return false;
				}
			}
			else
			{
				return false;
			}

			// ReadXml reset the dirty flag, so it is set again here. A restored default counts as
			// a change to the layout.
			MarkLayoutDirty();
			this.RestoringDefaultLayout = false;
			OnDefaultRestored();
			return true;
		}

		#endregion

		#region Protected / Internal

		/// <summary>
		/// Raised when the item is resized.
		/// </summary>
		/// <param name="e"><see cref="EventArgs.Empty"/></param>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			UpdateLayout();
		}

		/// <summary>
		/// Raised when the visibility of the control changes.
		/// </summary>
		/// <param name="e"><see cref="EventArgs.Empty"/></param>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (!Visible)
			{
				toolTipTimer.Stop();
				OnHideToolTip();
			}
		}

		/// <summary>
		/// Raised when the RightToLeft value changes.
		/// </summary>
		/// <param name="e"><see cref="EventArgs.Empty"/></param>
		protected override void OnRightToLeftChanged(EventArgs e)
		{
			base.OnRightToLeftChanged(e);

			CategorySettings.RightToLeft = RightToLeft == RightToLeft.Yes;
			ItemSettings.RightToLeft = RightToLeft == RightToLeft.Yes;
			RtlConverter.UpdateRTL(uxContextMenu, RightToLeft);
		}

		/// <summary>
		/// Raised when the toolbox gets the focus.
		/// </summary>
		/// <param name="e"><see cref="EventArgs.Empty"/></param>
		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			// In link mode the selected item's drawing can depend on focus, so it is repainted
			// when focus changes.
			if (Settings.ShowItemsAsLinks && SelectedMember is IToolboxItem)
			{
				Invalidate(SelectedMember.Bounds);
			}
		}

		/// <summary>
		/// Raised when the toolbox loses the focus.
		/// </summary>
		/// <param name="e"><see cref="EventArgs.Empty"/></param>
		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			if (Settings.ShowItemsAsLinks && SelectedMember is IToolboxItem)
			{
				Invalidate(SelectedMember.Bounds);
			}

			OnHideToolTip();
		}

		/// <summary>
		/// Draws the toolbox.
		/// </summary>
		/// <param name="e">
		/// Paint info.
		/// </param>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (VisibleCategoryCount > 0)
			{
				foreach (IToolboxCategory category in categories)
				{
					category.Draw(e.Graphics);
				}
				if (DropIndicatorY >= 0 && Settings.ShowDropIndicator)
				{
					DrawDropIndicator(e.Graphics);
				}
			}
			else
			{
				DrawEmptyMessage(e.Graphics);
			}

			this.edgeScrollArrows.Draw(e.Graphics);
		}

		/// <summary>
		/// Draws the drop indicator.
		/// </summary>
		/// <param name="g">
		/// The drawing surface.
		/// </param>
		protected virtual void DrawDropIndicator(Graphics g)
		{
			using (Pen p = new Pen(this.Settings.DropIndicatorColor, this.DropIndicatorHeight))
			{
				g.DrawLine(p, 0, DropIndicatorY, Width, DropIndicatorY);
			}
		}

		/// <summary>
		/// Draws the empty toolbox message.
		/// </summary>
		/// <param name="g">
		/// The drawing surface.
		/// </param>
		protected virtual void DrawEmptyMessage(Graphics g)
		{
			// Nothing is drawn at a width of 36 px or less. The text box is inset 6 px on each
			// side: a 200x100 control gives 188x88.
			if (!String.IsNullOrEmpty(EmptyToolboxMessage) && Width > 36)
			{
				// Draw the empty toolbox message.
				int margin = 6;
				Font font = ItemSettings.DrawingInfo.Font;
				TextRenderer.DrawText(g, EmptyToolboxMessage, font, new Rectangle(margin, margin, Width - (margin * 2), Height - (margin * 2)), ItemSettings.DrawingInfo.TextColor, EmptyToolboxFlags);
			}
		}

		/// <summary>
		/// Raised when the mouse is moved away from the control.
		/// </summary>
		/// <param name="e"><see cref="EventArgs.Empty"/></param>
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			HotMember = null;
			Cursor = Cursors.Default;
			
			// MouseLeave can arrive while the pointer is still over the content area. The tooltip
			// is kept in that case.
			Point mousePosition = this.PointToClient(Cursor.Position);
			Rectangle toolboxBoundsWithoutScrollbar = new Rectangle(0, 0, Width - (this.ScrollBar.Visible ? ScrollBar.Width : 0), Height);
			if (toolTipTimer != null && !toolboxBoundsWithoutScrollbar.Contains(mousePosition))
			{
				toolTipTimer.Stop();
				OnHideToolTip();
			}
		}

		/// <summary>
		/// Called when the user drags the mouse over the control.
		/// </summary>
		/// <param name="e"><see cref="MouseEventArgs"/></param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			
			IToolboxMember oldHotMember = HotMember;
			HotMember = GetMemberAtPoint(e.Location);

			this.Cursor = HotMember as IToolboxItem != null && Settings.ShowItemsAsLinks ? Cursors.Hand : Cursors.Default;

			// The delay timer restarts only after the pointer leaves a drag-size box around where
			// it last started, so small jitter does not reset the delay. The tooltip is hidden
			// only when the hot member changes.
			if (toolTipTimer != null && !Settings.DisableToolTips && !toolTipTimerStartedLocation.Contains(e.Location))
			{
				toolTipTimerStartedLocation = Rectangle.Empty;
				toolTipTimer.Stop();
				if (oldHotMember != HotMember)
				{
					OnHideToolTip();
				}

				if (HotMember != null && !ShowingContextMenu)
				{
					toolTipTimerStartedLocation = new Rectangle(e.X - SystemInformation.DragSize.Width / 2, e.Y - SystemInformation.DragSize.Height / 2, SystemInformation.DragSize.Width, SystemInformation.DragSize.Height);
					toolTipTimer.Start();
				}
			}

			// Initiate drag drop.
			if (SelectedMember != null && dragBoxFromMouseDown != Rectangle.Empty && !dragBoxFromMouseDown.Contains(e.X, e.Y))
			{
				// Marks the press as consumed so the following MouseUp is not treated as a click.
				mouseClickWasHandled = true;

				// Cleared so that one press starts at most one drag.
				dragBoxFromMouseDown = System.Drawing.Rectangle.Empty;
				System.Windows.Forms.DataObject dataObj = new System.Windows.Forms.DataObject();

				if (SelectedMember as IToolboxCategory != null)
				{
					// These string formats are the only ones OnDragOver and OnDragDrop recognise.
					// Categories travel by name and items by ID.
					dataObj.SetData("IToolboxCategory.Name", SelectedMember.Name);
				}
				else if (SelectedMember as IToolboxItem != null)
				{
					IToolboxItem item = SelectedMember as IToolboxItem;
					dataObj.SetData("IToolboxItem.ID", item.ID);

					// Add the item's data so that an application can use it to implement drag-drop.
					dataObj.SetData(typeof(IToolboxItem), GetData(item.DataKey));
				}

				// Fire off our custom event to see if we can proceed.
				CancelEventArgs<IDataObject> e2 = new CancelEventArgs<IDataObject>(dataObj, false);
				// Subscribers can cancel the drag before DoDragDrop is called.
				OnBeforeDragDrop(e2);

				// A subscriber might have told us not to proceed.
				if (!e2.Cancel)
				{
					doingDragDrop = true;

					// Blocks in the OLE drag loop until the drop or cancel. OnDragOver and
					// OnDragDrop of this same control run during the call.
					DragDropEffects effect = DoDragDrop(dataObj, DragDropEffects.Copy | DragDropEffects.Move);

					doingDragDrop = false;

					// We are providing the source of the data because the
					// window where the drop occurred is not always our window. 
					OnAfterDragDrop(effect, dataObj, dragDropWasInToolbox);
					// Reset after each drag so that a drag into another window does not report an
					// earlier in-toolbox drop.
					dragDropWasInToolbox = false;
				}
			}
		}

		/// <summary>
		/// Raised when the user presses the mouse button.
		/// </summary>
		/// <param name="e"><see cref="MouseEventArgs"/></param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// A press starts a pending click. MouseUp acts only if neither a drag nor a
			// double-click has consumed it.
			mouseClickWasHandled = false;

			Point location = e.Location;
			IToolboxMember newMember = GetMemberAtPoint(location);
			// Clicking the member being renamed leaves the edit alone. Any other click takes
			// focus, and if the selected member still reports editing afterwards, the click
			// selects nothing.
			if (newMember == null || newMember != SelectedMember || ! newMember.IsEditing)
			{
				Focus();
				if (SelectedMember != null && SelectedMember.IsEditing)
				{
					return;
				}
				SelectedMember = newMember;
			}

			if (e.Button == MouseButtons.Right)
			{
				contextMenuTarget = newMember;
			}
			else if (e.Button == MouseButtons.Left)
			{
				// A drag starts once the pointer leaves this system drag-size rectangle centred on
				// the press point.
				dragBoxFromMouseDown = new Rectangle(new Point(e.X - SystemInformation.DragSize.Width / 2, e.Y - SystemInformation.DragSize.Height / 2), SystemInformation.DragSize);
			}
		}

		/// <summary>
		/// Raised when the user double-clicks within the bounds of the control.
		/// </summary>
		/// <param name="e"><see cref="MouseEventArgs"/></param>
		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			if (e.Button == MouseButtons.Left)
			{
				Point location = e.Location;
				IToolboxMember newMember = GetMemberAtPoint(location);
				// Double-click activates only outside link mode. Categories toggle on double-click
				// only when a single click would not already toggle them.
				if (!Settings.ShowItemsAsLinks && newMember as IToolboxItem != null)
				{
					((IToolboxItem)newMember).Activate();
					mouseClickWasHandled = true;
				}
				else if (Settings.AllowCategoriesToCollapse && !Settings.SingleClickCollapsesCategories)
				{
					if (newMember as IToolboxCategory != null)
					{
						IToolboxCategory category = (IToolboxCategory)newMember;
						category.IsExpanded = !category.IsExpanded;
						mouseClickWasHandled = true;
					}
				}
			}
		}

		/// <summary>
		/// Raised when the user releases the mouse button.
		/// </summary>
		/// <param name="e"><see cref="MouseEventArgs"/></param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			if (e.Button == MouseButtons.Left)
			{
				dragBoxFromMouseDown = Rectangle.Empty;
			}

			if (!mouseClickWasHandled)
			{
				if (e.Button == MouseButtons.Left)
				{
					dragBoxFromMouseDown = Rectangle.Empty;
					Point location = e.Location;
					IToolboxMember member = GetMemberAtPoint(location);
					// In link mode a single click activates an item. A category toggles on a
					// single click only when SingleClickCollapsesCategories is set or the
					// plus/minus box was hit, and never in AutoCollapseMode.
					if (Settings.ShowItemsAsLinks && member as IToolboxItem != null)
					{
						((IToolboxItem)member).Activate();
					}
					else if (Settings.AllowCategoriesToCollapse && member as IToolboxCategory != null)
					{
						ToolboxCategory cat = member as ToolboxCategory;
						if (cat != null)
						{
							if (Settings.SingleClickCollapsesCategories || cat.PlusMinusBounds.Contains(location))
							{
								if (!AutoCollapseMode)
								{
									cat.IsExpanded = !cat.IsExpanded;
								}
							}
						}
					}
				}
				else if (e.Button == MouseButtons.Right)
				{
					IToolboxMember member = GetMemberAtPoint(e.Location);
					// The context menu opens on button release, and not over a member that is
					// being renamed.
					if (member == null || !member.IsEditing)
					{
						ShowContextMenu(member, e.X, e.Y);
					}
				}
			}
		}

		/// <summary>
		/// Raised when the user turns the mouse wheel.
		/// </summary>
		/// <param name="e"><see cref="MouseEventArgs"/></param>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			// A negative delta scrolls down. Marking the event handled keeps the wheel message
			// from passing to the parent. Once the scroll bar is at its limit, the base handler
			// receives it.
			if (e.Delta < 0 && uxScrollBar.CanScroll(false) || e.Delta > 0 && uxScrollBar.CanScroll(true))
			{
				// Allow the scroll bar to have a try at scrolling.
				uxScrollBar.Scroll(- e.Delta);
				((HandledMouseEventArgs)e).Handled = true;
			}
			else
			{
				base.OnMouseWheel(e);
			}
		}

		/// <summary>
		/// Handles the DragEnter event of the control.
		/// </summary>
		/// <param name="drgevent">
		/// Event info.
		/// </param>
		protected override void OnDragEnter(DragEventArgs drgevent)
		{
			base.OnDragEnter(drgevent);
			// Edge scrolling is active only while a drag is over the control. It is turned off
			// again on leave and on drop.
			edgeScrollArrows.Enabled = true;

		}

		/// <summary>
		/// Handles the DragOver event of the control.
		/// </summary>
		/// <param name="e">
		/// Event info.
		/// </param>
		protected override void OnDragOver(DragEventArgs e)
		{
			base.OnDragOver(e);
			OnHideToolTip();
			Point mousePosition = PointToClient(new Point(e.X, e.Y));

			if (e.Data.GetDataPresent("IToolboxCategory.Name"))
			{
				// Compute the drop indicator position.
				string categoryName = e.Data.GetData("IToolboxCategory.Name") as string;
				Pair<int, DropPosition> index = GetCategoryInsertionIndex(mousePosition.Y);
				if (UpdateDropIndicatorY(index, this[categoryName]))
				{
					e.Effect = DragDropEffects.Move;
				}
				else
				{
					e.Effect = DragDropEffects.None;
				}
			}
			else if (e.Data.GetDataPresent("IToolboxItem.ID"))
			{
				// Compute the drop indicator position.
				string id = e.Data.GetData("IToolboxItem.ID") as string;
				IToolboxItem item = FindItem(id);
				Pair<IToolboxCategory, int> index = GetItemInsertionIndex(mousePosition.Y, item);
				if (UpdateDropIndicatorY(index, item))
				{
					if (((ModifierKeys & Keys.Control) == Keys.Control) && ItemSettings.AllowCreation)
					{
						e.Effect = DragDropEffects.Copy;
					}
					else
					{
						e.Effect = DragDropEffects.Move;
					}
				}
				else
				{
					e.Effect = DragDropEffects.None;
				}
			}
			else
			{
				DropIndicatorY = -1;
				e.Effect = DragDropEffects.None;
			}
		}

		/// <summary>
		/// Handles the DragLeave event of the control.
		/// </summary>
		/// <param name="e">
		/// Event info.
		/// </param>
		protected override void OnDragLeave(EventArgs e)
		{
			base.OnDragLeave(e);
			edgeScrollArrows.Enabled = false;
			DropIndicatorY = -1;
		}

		/// <summary>
		/// Handles the DragDrop event of the control.
		/// </summary>
		/// <param name="e">
		/// Event info.
		/// </param>
		protected override void OnDragDrop(DragEventArgs e)
		{
			base.OnDragDrop(e);

			Point mousePosition = PointToClient(new Point(e.X, e.Y));

			if (e.Data.GetDataPresent("IToolboxCategory.Name"))
			{
				Pair<int, DropPosition> indexAndPlaceholder = GetCategoryInsertionIndex(mousePosition.Y);
				string categoryName = e.Data.GetData("IToolboxCategory.Name") as string;
				// A drop after index i becomes insertion index i + 1.
				int newIndex = indexAndPlaceholder.Second == DropPosition.Before ?
					indexAndPlaceholder.First : indexAndPlaceholder.First + 1; // Insert category after the insertion index.
				IToolboxCategory category = this[categoryName];
				// Removing the dragged category first shifts every later index down by one.
				// Example: with A,B,C,D, dropping A after C gives 3, then 2. After the remove the
				// list is B,C,D, and inserting at 2 gives B,C,A,D.
				newIndex = category.Index < newIndex ? newIndex -1 : newIndex;

				#region Move updates index to avoid needing to replace the category in the list.

				categories.Remove(category);
				categories.Insert(newIndex, category);

				#endregion

				UpdateLayout();
				MarkLayoutDirty();
				dragDropWasInToolbox = true;
			}
			else if (e.Data.GetDataPresent("IToolboxItem.ID"))
			{
				string id = e.Data.GetData("IToolboxItem.ID") as string;
				ToolboxItem draggedItem = (ToolboxItem)FindItem(id);

				Pair<IToolboxCategory, int> index = GetItemInsertionIndex(mousePosition.Y, draggedItem);
				ToolboxCategory catToBeAddedTo = (ToolboxCategory)index.First;

				// e.Effect is the value chosen in OnDragOver: Copy when Ctrl was held and item
				// creation is allowed, otherwise Move.
				if (e.Effect == DragDropEffects.Move)
				{
					((ToolboxCategory)this[draggedItem.Category]).Move(draggedItem, catToBeAddedTo, index.Second);
				}
				else if (e.Effect == DragDropEffects.Copy)
				{
					// A copy is a new item with the same name, data key, description and image,
					// inserted at the drop position. OnToolboxItemCopied lets derived classes
					// carry over anything else.
					IToolboxItem newItem = AddItem(draggedItem.Name, draggedItem.DataKey, draggedItem.Description, index.First.Name, draggedItem.ImageKey, index.Second);
					OnToolboxItemCopied(draggedItem, newItem);
				}

				// The target category is expanded so the dropped item is visible.
				if (!catToBeAddedTo.IsExpanded)
				{
					catToBeAddedTo.IsExpanded = true;
				}

				MarkLayoutDirty();
				// DoDragDrop is synchronous, so when the toolbox is also the source, this flag is
				// set before DoDragDrop returns in OnMouseMove.
				dragDropWasInToolbox = true;
			}

			edgeScrollArrows.Enabled = false;
			DropIndicatorY = -1;
		}

		/// <summary>
		/// Raised when the user uses an accelerator key.
		/// </summary>
		/// <param name="keyData">
		/// The accelerator key.
		/// </param>
		/// <returns>
		/// true to handle the keypress; false otherwise.
		/// </returns>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (ToolboxCommandHelper.ProcessKey(this, keyData))
			{
				return true;
			}
			return base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// Raised when we are disposing the item.
		/// </summary>
		/// <param name="disposing">
		/// If false, we should release only native resources; otherwise, we should release managed resources.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
				if (itemSettings != null)
				{
					itemSettings.Dispose();
					itemSettings = null;
				}
				if (categorySettings != null)
				{
					categorySettings.Dispose();
					categorySettings = null;
				}
				if (edgeScrollArrows != null)
				{
					edgeScrollArrows.Dispose();
					edgeScrollArrows = null;
				}
				foreach (IToolboxCategory category in categories.ToArray())
				{
					category.Dispose();
				}
				// Images in ImageList are owned by the toolbox and disposed with it.
				if (imageList != null)
				{
					foreach (Image image in imageList.Values)
					{
						image.Dispose();
					}
					imageList.Clear();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Raised when the font changes.
		/// </summary>
		/// <param name="e"><see cref="EventArgs.Empty"/></param>
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			ItemSettings.OnFontChanged(Font);
			CategorySettings.OnFontChanged(Font);
		}

		#endregion Protected / Internal

		#region Designer

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Toolbox));
			this.uxScrollBar = new VerticalScrollBar();
			this.uxContextMenu = new ThemedContextMenuStrip(this.components);
			this.uxActivate = new System.Windows.Forms.ToolStripMenuItem();
			this.uxExpandCollapse = new System.Windows.Forms.ToolStripMenuItem();
			this.uxSeparator0 = new System.Windows.Forms.ToolStripSeparator();
			this.uxCut = new System.Windows.Forms.ToolStripMenuItem();
			this.uxCopy = new System.Windows.Forms.ToolStripMenuItem();
			this.uxPaste = new System.Windows.Forms.ToolStripMenuItem();
			this.uxDelete = new System.Windows.Forms.ToolStripMenuItem();
			this.uxRename = new System.Windows.Forms.ToolStripMenuItem();
			this.uxSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.uxAddCategory = new System.Windows.Forms.ToolStripMenuItem();
			this.uxDeleteCategory = new System.Windows.Forms.ToolStripMenuItem();
			this.uxRenameCategory = new System.Windows.Forms.ToolStripMenuItem();
			this.uxSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.uxMoveUp = new System.Windows.Forms.ToolStripMenuItem();
			this.uxMoveDown = new System.Windows.Forms.ToolStripMenuItem();
			this.uxSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.uxSortItems = new System.Windows.Forms.ToolStripMenuItem();
			this.uxSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.uxToolboxMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.uxToolboxContextMenu = new ThemedContextMenuStrip(this.components);
			this.uxToolboxAddCategory = new System.Windows.Forms.ToolStripMenuItem();
			this.uxToolboxSort = new System.Windows.Forms.ToolStripMenuItem();
			this.uxToolboxSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.uxToolboxReset = new System.Windows.Forms.ToolStripMenuItem();
			this.uxContextMenu.SuspendLayout();
			this.uxToolboxContextMenu.SuspendLayout();
			this.SuspendLayout();
			//
			// uxScrollBar
			//
			this.uxScrollBar.CaptureInputKeys = false;
			resources.ApplyResources(this.uxScrollBar, "uxScrollBar");
			this.uxScrollBar.HideWhenNotNeeded = true;
			this.uxScrollBar.Name = "uxScrollBar";
			this.uxScrollBar.UseCumulativeScroll = true;
			this.uxScrollBar.ValueChanged += new System.EventHandler(this.ScrollBar_ValueChanged);
			//
			// uxContextMenu
			//
			this.uxContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.uxActivate,
				this.uxExpandCollapse,
				this.uxSeparator0,
				this.uxCut,
				this.uxCopy,
				this.uxPaste,
				this.uxDelete,
				this.uxRename,
				this.uxSeparator1,
				this.uxAddCategory,
				this.uxDeleteCategory,
				this.uxRenameCategory,
				this.uxSeparator2,
				this.uxMoveUp,
				this.uxMoveDown,
				this.uxSeparator3,
				this.uxSortItems,
				this.uxSeparator4,
				this.uxToolboxMenu});
			this.uxContextMenu.Name = "uxContextMenu";
			resources.ApplyResources(this.uxContextMenu, "uxContextMenu");
			this.uxContextMenu.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.ContextMenu_Closed);
			this.uxContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenu_Opening);
			this.uxContextMenu.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.ContextMenu_ItemClicked);
			//
			// uxActivate
			//
			this.uxActivate.Name = "uxActivate";
			resources.ApplyResources(this.uxActivate, "uxActivate");
			//
			// uxExpandCollapse
			//
			this.uxExpandCollapse.Name = "uxExpandCollapse";
			resources.ApplyResources(this.uxExpandCollapse, "uxExpandCollapse");
			//
			// uxSeparator0
			//
			this.uxSeparator0.Name = "uxSeparator0";
			resources.ApplyResources(this.uxSeparator0, "uxSeparator0");
			//
			// uxCut
			//
			this.uxCut.Name = "uxCut";
			resources.ApplyResources(this.uxCut, "uxCut");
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
			// uxRename
			//
			this.uxRename.Name = "uxRename";
			resources.ApplyResources(this.uxRename, "uxRename");
			//
			// uxSeparator1
			//
			this.uxSeparator1.Name = "uxSeparator1";
			resources.ApplyResources(this.uxSeparator1, "uxSeparator1");
			//
			// uxAddCategory
			//
			this.uxAddCategory.Name = "uxAddCategory";
			resources.ApplyResources(this.uxAddCategory, "uxAddCategory");
			//
			// uxDeleteCategory
			//
			this.uxDeleteCategory.Name = "uxDeleteCategory";
			resources.ApplyResources(this.uxDeleteCategory, "uxDeleteCategory");
			//
			// uxRenameCategory
			//
			this.uxRenameCategory.Name = "uxRenameCategory";
			resources.ApplyResources(this.uxRenameCategory, "uxRenameCategory");
			//
			// uxSeparator2
			//
			this.uxSeparator2.Name = "uxSeparator2";
			resources.ApplyResources(this.uxSeparator2, "uxSeparator2");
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
			// uxSeparator3
			//
			this.uxSeparator3.Name = "uxSeparator3";
			resources.ApplyResources(this.uxSeparator3, "uxSeparator3");
			//
			// uxSortItems
			//
			this.uxSortItems.Name = "uxSortItems";
			resources.ApplyResources(this.uxSortItems, "uxSortItems");
			//
			// uxSeparator4
			//
			this.uxSeparator4.Name = "uxSeparator4";
			resources.ApplyResources(this.uxSeparator4, "uxSeparator4");
			//
			// uxToolboxMenu
			//
			this.uxToolboxMenu.DropDown = this.uxToolboxContextMenu;
			this.uxToolboxMenu.Name = "uxToolboxMenu";
			resources.ApplyResources(this.uxToolboxMenu, "uxToolboxMenu");
			//
			// uxToolboxContextMenu
			//
			this.uxToolboxContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.uxToolboxAddCategory,
				this.uxToolboxSort,
				this.uxToolboxSeparator,
				this.uxToolboxReset});
			this.uxToolboxContextMenu.Name = "uxContextMenu";
			resources.ApplyResources(this.uxToolboxContextMenu, "uxToolboxContextMenu");
			this.uxToolboxContextMenu.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.ContextMenu_Closed);
			this.uxToolboxContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenu_Opening);
			this.uxToolboxContextMenu.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.ContextMenu_ItemClicked);
			//
			// uxToolboxAddCategory
			//
			this.uxToolboxAddCategory.Name = "uxToolboxAddCategory";
			resources.ApplyResources(this.uxToolboxAddCategory, "uxToolboxAddCategory");
			//
			// uxToolboxSort
			//
			this.uxToolboxSort.Name = "uxToolboxSort";
			resources.ApplyResources(this.uxToolboxSort, "uxToolboxSort");
			//
			// uxToolboxSeparator
			//
			this.uxToolboxSeparator.Name = "uxToolboxSeparator";
			resources.ApplyResources(this.uxToolboxSeparator, "uxToolboxSeparator");
			//
			// uxToolboxReset
			//
			this.uxToolboxReset.Name = "uxToolboxReset";
			resources.ApplyResources(this.uxToolboxReset, "uxToolboxReset");
			//
			// Toolbox
			//
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.uxScrollBar);
			this.Name = "Toolbox";
			this.uxContextMenu.ResumeLayout(false);
			this.uxToolboxContextMenu.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion Designer

		bool IBackendItem.Visible
		{
			get { return base.Visible; }
			set { base.Visible = value; }
		}
		#endregion Methods

		#region Nested Types

		/// <summary>
		/// Provides data for the <see cref="ResolveData"/> event.
		/// </summary>
		public class ResolveDataEventArgs : EventArgs
		{
			private string key;
			private object data;

			/// <summary>
			/// Initializes a new instance of the <see cref="ResolveDataEventArgs"/> class.
			/// </summary>
			/// <param name="key">
			/// The key of the data to resolve.
			/// </param>
			public ResolveDataEventArgs(string key)
			{
				this.key = key;
			}

			/// <summary>
			/// Gets the key of the data to resolve.
			/// </summary>
			public string Key
			{
				get { return key; }
			}

			/// <summary>
			/// Gets or sets the resolved data.
			/// </summary>
			public object Data
			{
				get { return data; }
				set { data = value; }
			}
		}

		/// <summary>
		/// Provides data for the <see cref="ItemActivated"/> event.
		/// </summary>
		public class ItemActivatedEventArgs : EventArgs
		{
			private IToolboxItem item;
			private object data;

			/// <summary>
			/// Initializes a new instance of the <see cref="ItemActivatedEventArgs"/> class.
			/// </summary>
			/// <param name="item">
			/// The activated item.
			/// </param>
			/// <param name="data">
			/// The data of the activated item.
			/// </param>
			public ItemActivatedEventArgs(IToolboxItem item, object data)
			{
				this.item = item;
				this.data = data;
			}

			/// <summary>
			/// Gets the activated item.
			/// </summary>
			public IToolboxItem Item
			{
				get { return item; }
			}

			/// <summary>
			/// Gets the data of the activated item.
			/// </summary>
			public object Data
			{
				get { return data; }
			}
		}

		#endregion Nested Types
	}
}
