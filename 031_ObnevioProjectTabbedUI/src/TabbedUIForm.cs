using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using ActiproSoftware.ComponentModel;
using ActiproSoftware.Drawing;
using ActiproSoftware.Products;
using ActiproSoftware.UIStudio.Dock;
using ActiproSoftware.UIStudio.TabStrip;
using Obnevio.Collections;
using Obnevio.UI;
using DockAssemblyInfo = ActiproSoftware.Products.UIStudio.Dock.AssemblyInfo;
using ToolWindowState = Obnevio.UI.ToolWindowState;
using Sides = Obnevio.UI.Sides;
using DockLocation = Obnevio.UI.DockLocation;
using ToolWindow = ActiproSoftware.UIStudio.Dock.ToolWindow;

namespace Obnevio.Project.TabbedUI
{
    /// <summary>
    /// UIForm using an ActiPro DockManager.
    /// </summary>
    public partial class TabbedUIForm : AbstractUIForm
    {
        #region Instance Variables, Events and Constructors

        private IBackend backend;

        // Dictionaries for managing the relationship between items and Actipro windows
        private Dictionary<IBackendItem, ToolWindow> toolWindows;
        private Dictionary<IBackendItem, DocumentWindow> documentWindows;

        private string layoutFilePath;
        private string settingsFilePath;

        private bool initializing;
        private bool disposeOnClose;

        // Only needed for copying the ActiPro context menu in RTL
        private ContextMenuStrip feignedActiproContextMenu;

        // A timer for recognizing when IBackendItems are not visible
        private Timer uxVisibilityNotificationTimer;

        /// <summary>
        /// Event raised when the active <see cref="IBackendItem"/> has changed.
        /// </summary>
        public override event SelectedDocumentChangedEventHandler SelectedDocumentChanged;

        /// <summary>
        /// Event raised when the size has changed for the container of tabs.
        /// </summary>
        public override event EventHandler TabContainerResize;

        /// <summary>
        /// Event raised when the location has changed for the container of tabs.
        /// </summary>
        public override event EventHandler TabContainerLocationChanged;

        /// <summary>
        /// Event raised when an object is dragged into the area of the container of tabs.
        /// </summary>
        public override event DragEventHandler TabContainerDragEnter;

        /// <summary>
        /// Event raised when an object is dragged over the area of the container of tabs.
        /// </summary>
        public override event DragEventHandler TabContainerDragOver;

        /// <summary>
        /// Event raised when an object is dropped inside the area of the container of tabs.
        /// </summary>
        public override event DragEventHandler TabContainerDragDrop;

        /// <summary>
        /// Event raised when an object is dropped while dragging inside the area of the container of tabs.
        /// </summary>
        public override event QueryContinueDragEventHandler TabContainerQueryContinueDrag;

        /// <summary>
        /// Event raised when feedback is given to an object dragged inside the area of the container of tabs.
        /// </summary>
        public override event GiveFeedbackEventHandler TabContainerGiveFeedback;

        /// <summary>
        /// Event raised when an object is dragged out of the area of the container of tabs.
        /// </summary>
        public override event EventHandler TabContainerDragLeave;

        /// <summary>
        /// Creates a new Actipro UI form.
        /// </summary>
        public TabbedUIForm()
            : this(null, null)
        {
        }

        // Dictionary for the (delayed) titles of the IBackendItems
        // This dictionary is needed because the titles of the DocumentWindows can't be set before their Controls are added via AddItem()
        // but the Controls can't be added before the DocumentWindow is initialized which happens in the constructor
        // so when a new IBackendItem is added to the backend an AddItem is issued to assign the title
        // but the AddItem fails while FileTable is still constructing the GUI...
        // therefore this dictionary stores the name until AddItem() can succeed, it is not used anywhere else
        // NOTE that currently the title of the DocumentWindow is initially empty and will set when it is activated!
        private Dictionary<IBackendItem, string> delayLoadedTitles = new Dictionary<IBackendItem, string>();

        private Dictionary<IBackendItem, bool> visibleStates = new Dictionary<IBackendItem, bool>();

        /// <summary>
        /// Constructs a new ActiPro UI form.
        /// </summary>
        /// <param name="layoutFilePath">The file path to the Actipro layout file.</param>
        /// <param name="settingsFilePath">The file path to load and save the window settings.</param>
        /// <remarks>This constructor is needed in order for VSPro to automagically add this Form to the List of Forms.</remarks>
        public TabbedUIForm(string layoutFilePath, string settingsFilePath)
        {
            // This runs before InitializeComponent so the dock manager is created with the
            // localized menu strings already in place. The context-menu click handler compares
            // against these same strings.
            LocalizeActiproStrings();

            PreInitializeComponent();

            //
            // Required designer support.
            //
            InitializeComponent();

            // a timer for to signal what items are becoming visible
            this.uxVisibilityNotificationTimer = new Timer();
            // Visibility is polled rather than event-driven. A change is reported to
            // IBackendItemNotifications up to about 200 ms after it happens.
            uxVisibilityNotificationTimer.Interval = 200;
            uxVisibilityNotificationTimer.Tick += VisibilityNotificationTimer_Tick;
            uxVisibilityNotificationTimer.Start();

            this.toolWindows = new Dictionary<IBackendItem, ToolWindow>();
            this.documentWindows = new Dictionary<IBackendItem, DocumentWindow>();

            // By default, closing the form leaves each item's Control intact for reuse elsewhere.
            this.disposeOnClose = false;

            this.dockManager1.DocumentMdiStyle = DocumentMdiStyle.MultipleMdiGroups;
            this.dockManager1.TabbedMdiRootContainer.AllowDrop = true;
            // The dock manager does not dispose closed documents by itself. RemoveItem decides,
            // based on disposeOnClose, whether the item's Control goes with the window.
            this.dockManager1.DisposeDocumentWindowsAfterClose = false;
            // Keep everything in just one tab group
            this.dockManager1.MultipleTabbedMdiGroupsEnabled = false;

            this.dockManager1.SelectedDocumentChanged += DockManager_SelectedDocumentChanged;
            // OnClosing() IS to remove the item away because it can turn you down
            // NOTE the only reason why I use MultipleMdiGroups is because OnClose() is called
            // even for hidden windows (because Hide() internally closes the window...),
            // but with this style OnClosing() is called (obviously) only for the visible windows...
            this.dockManager1.WindowClosing += DockManager_WindowClosing;
            this.dockManager1.WindowClosed += DockManager_WindowClosed;
            this.dockManager1.WindowActivated += DockManager_WindowActivated;
            this.dockManager1.TabbedMdiRootContainer.Resize += TabbedMdiRootContainer_Resize;
            this.dockManager1.TabbedMdiRootContainer.LocationChanged += TabbedMdiRootContainer_LocationChanged;
            this.dockManager1.TabbedMdiRootContainer.DragEnter += new DragEventHandler(TabbedMdiRootContainer_DragEnter);
            this.dockManager1.TabbedMdiRootContainer.DragOver += new DragEventHandler(TabbedMdiRootContainer_DragOver);
            this.dockManager1.TabbedMdiRootContainer.DragLeave += new EventHandler(TabbedMdiRootContainer_DragLeave);
            this.dockManager1.TabbedMdiRootContainer.DragDrop += new DragEventHandler(TabbedMdiRootContainer_DragDrop);
            this.dockManager1.TabbedMdiRootContainer.QueryContinueDrag += new QueryContinueDragEventHandler(TabbedMdiRootContainer_QueryContinueDrag);
            this.dockManager1.TabbedMdiRootContainer.GiveFeedback += new GiveFeedbackEventHandler(TabbedMdiRootContainer_GiveFeedback);

            this.SettingsFilePath = settingsFilePath;
            this.LayoutFilePath = layoutFilePath;

            // save the settings on closing the Form (make sure we're saving before the Actipro dockmanager does)
            this.FormClosing += Form_FormClosing;

            // if main form is RTL, update docking renderer TabsOnRight so that the x is on the left
            this.dockManager1.TabbedMdiTabsAlignNear = (this.RightToLeft != RightToLeft.Yes);
            // Only a later change of RightToLeft swaps the renderers and installs the copied
            // context menus. A form constructed already in RTL gets only the tab alignment set on
            // the line above.
            this.RightToLeftChanged += TabbedUIForm_RightToLeftChanged;
        }

        /// <summary>
        /// Pre-initializes the form before any of the auto-generated components are set
        /// </summary>
        protected virtual void PreInitializeComponent()
        {
        }

        #endregion

        #region Properties, Methods and Events of the UIForm implementation

        /// <summary>
        /// Gets or sets the <see cref="IBackend"/> for this <see cref="IUIForm"/>.
        /// </summary>
        public override IBackend Backend
        {
            get { return this.backend; }
            set
            {
                // only set it when it hasn't been set before and the new value isn't null
                if (this.backend == null && value != null)
                {
                    this.backend = value;
                    this.backend.Items.ItemAdded += Items_ItemAdded;
                    this.backend.Items.ItemRangeAdded += Items_ItemRangeAdded;
                    this.backend.Items.ItemInserted += Items_ItemInserted;
                    this.backend.Items.ItemRangeInserted += Items_ItemRangeInserted;
                    this.backend.Items.ItemRemoved += Items_ItemRemoved;
                    this.backend.Items.RemoveAllItems += Items_RemoveAllItems;
                    this.backend.Items.ItemRemovedAt += Items_ItemRemovedAt;
                    this.backend.Items.ItemsCleared += Items_ItemsCleared;

                    // Everything between here and initializing = false runs with the close and
                    // visibility handlers muted. Adding items and restoring bounds can fire
                    // WindowClosing and VisibleChanged.
                    this.initializing = true;

                    // add the items in advance so the layout is better
                    foreach (IBackendItem currItem in this.backend.Items)
                        this.AddItem(currItem);

                    // (after the items have been added) load the window settings or maximize the form
                    if (SettingsFilePath != null && File.Exists(SettingsFilePath))
                    {
                        LoadWindowSettings();
                        // Manual is required so the Bounds restored by LoadWindowSettings are kept
                        // instead of being replaced by a default start position. If the settings
                        // file is corrupt, LoadWindowSettings swallows the error, and Manual is
                        // still set with the designer bounds.
                        this.StartPosition = FormStartPosition.Manual;
                    }
                    else
                    {
                        this.StartPosition = FormStartPosition.CenterScreen;
                        this.WindowState = FormWindowState.Maximized;
                    }

                    this.initializing = false;
                }
            }
        }

        /// <summary>
        /// Gets the path to the layout file.
        /// </summary>
        public virtual string LayoutFilePath
        {
            get { return this.layoutFilePath; }
            set
            {
                if (this.layoutFilePath != value)
                {
                    this.layoutFilePath = value;
                }
            }
        }

        /// <summary>
        /// Gets the path to the settings file.
        /// </summary>
        public virtual string SettingsFilePath
        {
            get { return this.settingsFilePath; }
            set
            {
                if (this.settingsFilePath != value)
                {
                    this.settingsFilePath = value;
                }
            }
        }

        /// <summary>
        /// Gets the currently selected <see cref="IBackendItem"/>.
        /// </summary>
        public override IBackendItem SelectedItem
        {
            // SelectedItem follows the focused tabbed MDI window, while SelectedDocument follows
            // the selected document. They can differ when a tool window is shown as a tab.
            get { return this.GetItemFromWindow(this.dockManager1.FocusedTabbedMdiWindow); }
        }

        /// <summary>
        /// Gets the currently selected <see cref="IBackendItem"/>.
        /// </summary>
        public override IBackendItem SelectedDocument
        {
            get { return this.GetItemFromWindow(this.dockManager1.SelectedDocument); }
        }

        /// <summary>
        /// Gets the client space available for the container of a <see cref="IBackendItem"/>.
        /// </summary>
        public override Size TabContainerSize
        {
            get { return this.dockManager1.TabbedMdiRootContainer.Size; }
        }

        /// <summary>
        /// Gets the location (of the browser window) of the container of a <see cref="IBackendItem"/>.
        /// </summary>
        public override Point TabContainerLocation
        {
            // !!! This doesn't take the .NET window border thickness into account for the location
            get { return this.dockManager1.TabbedMdiRootContainer.Parent.PointToScreen(this.dockManager1.TabbedMdiRootContainer.Location); }
        }

        /// <summary>
        /// Gets or sets the maximimum text with (in pixels) that any tab is allowed to reach.
        /// </summary>
        public virtual int TabMaxTextWidth
        {
            get { return this.dockManager1.TabbedMdiMaximumTabExtent; }
            set { this.dockManager1.TabbedMdiMaximumTabExtent = value; }
        }

        /// <summary>
        /// Gets or sets whether icons are visible in tabs.
        /// </summary>
        public virtual bool TabIcons
        {
            get { return this.dockManager1.TabbedMdiTabImagesVisible; }
            set { this.dockManager1.TabbedMdiTabImagesVisible = value; }
        }

        /// <summary>
        /// Gets the tool strip container for this <see cref="IUIForm"/>.
        /// </summary>
        /// <remarks>This cannot be null.</remarks>
        public override ToolStripContainer ToolStripContainer
        {
            get { return this.toolStripContainer1; }
        }

        /// <summary>
        /// Gets or sets whether all the <see cref="IBackendItem"/>'s Controls will be disposal with this form.
        /// </summary>
        /// <remarks>Use this only if each Control is used and disposed by only one form at a time.</remarks>
        public override bool DisposeOnClose
        {
            get { return this.disposeOnClose; }
            set { this.disposeOnClose = value; }
        }

        /// <summary>
        /// Any showing animation will animate its transition in this number of steps.
        /// </summary>
        public virtual int AutoHideShowSteps
        {
            get { return this.dockManager1.AutoHideShowSteps; }
            set { this.dockManager1.AutoHideShowSteps = value; }
        }

        /// <summary>
        /// Any hiding animation will animate its transition in this number of steps.
        /// </summary>
        public virtual int AutoHideHideSteps
        {
            get { return this.dockManager1.AutoHideHideSteps; }
            set { this.dockManager1.AutoHideHideSteps = value; }
        }

        /// <summary>
        /// Gets or sets whether an <see cref="IBackendItem"/> be visible when it's the only visible item even if allowed to be visible.
        /// </summary>
        public virtual bool SingleTabVisible
        {
            get { return this.dockManager1.TabbedMdiSingleTabVisible; }
            set { this.dockManager1.TabbedMdiSingleTabVisible = value; }
        }

        /// <summary>
        /// Gets a valid <see cref="Rectangle"/> that does not go outside of the current <see cref="Screen"/> bounds.
        /// </summary>
        /// <param name="bounds">The bounds to test against.</param>
        /// <returns>The valid bounds.</returns>
        public static Rectangle GetValidWindowBounds(Rectangle bounds)
        {
            // make sure it will be on a screen by backing up the bounds to where they should be
            while (bounds.X > SystemInformation.VirtualScreen.Width)
                bounds.X -= SystemInformation.VirtualScreen.Width;
            while (bounds.Y > SystemInformation.VirtualScreen.Height)
                bounds.Y -= SystemInformation.VirtualScreen.Height;

            // The screen is chosen after the shift, so the clamping below uses the screen the
            // window will actually land on.
            Screen closestScreen = FindClosestScreen(bounds);

            // make sure it will be fully visible on a screen by backing up the bounds to where they should be
            if (bounds.X < closestScreen.WorkingArea.X)
                bounds.X = closestScreen.WorkingArea.X;
            else if (bounds.Right > closestScreen.WorkingArea.Right)
                bounds.X = closestScreen.WorkingArea.Right - bounds.Width;
            // The vertical clamp follows the same rule: the top edge wins, otherwise the window is
            // pushed up so its bottom fits.
            if (bounds.Y < closestScreen.WorkingArea.Y)
                bounds.Y = closestScreen.WorkingArea.Y;
            else if (bounds.Bottom > closestScreen.WorkingArea.Bottom)
                bounds.Y = closestScreen.WorkingArea.Bottom - bounds.Height;

            return bounds;
        }

        /// <summary>
        /// Gets the <see cref="Screen"/> that is closest to the specified <paramref name="rect"/>.
        /// </summary>
        /// <param name="rect">The rectangle used to find the closest screen.</param>
        /// <returns>The closest screen.</returns>
        private static Screen FindClosestScreen(Rectangle rect)
        {
            double closestDistance = Double.MaxValue;
            // The primary screen is the fallback. With equal distances, the first screen in
            // AllScreens is kept, because only a strictly smaller distance replaces it.
            Screen closestScreen = Screen.PrimaryScreen;

            for (int index = 0; index < Screen.AllScreens.Length; index++)
            {
                Screen checkingScreen = Screen.AllScreens[index];
                Rectangle checkingBounds = checkingScreen.Bounds;

                // The distance is measured between centres. For example, a rectangle centred at
                // (960, 540) against a screen centred at (2880, 540) is 1920 pixels away.
                Point rectCenter = new Point((rect.X + (rect.Width / 2)), (rect.Y + (rect.Height / 2)));
                Point checkingCenter = new Point((checkingBounds.X + (checkingBounds.Width / 2)), (checkingBounds.Y + (checkingBounds.Height / 2)));

                double centerDistance = Math.Sqrt(Math.Pow(checkingCenter.X - rectCenter.X, 2.0) + Math.Pow(checkingCenter.Y - rectCenter.Y, 2.0));
                if (centerDistance < closestDistance)
                {
                    closestDistance = centerDistance;
                    closestScreen = checkingScreen;
                }
            }

            return closestScreen;
        }

        /// <summary>
        /// Determines if the <see cref="IBackendItem"/> is active, that is, focused.
        /// </summary>
        /// <param name="item">The <see cref="IBackendItem"/> to check for activation.</param>
        /// <returns>True if the <see cref="IBackendItem"/> is active, false otherwise.</returns>
        public override bool IsActive(IBackendItem item)
        {
            if (this.Backend == null) throw new BackendNotSetException();

            if (item != null)
            {
                // The document dictionary is checked first only for tabbed items. Any other item
                // falls through to the tool windows, and an unknown item gives false.
                if (item.IsTabbedDocument && this.documentWindows.ContainsKey(item))
                    return this.documentWindows[item].Active;
                else if (this.toolWindows.ContainsKey(item))
                    return this.toolWindows[item].Active;
            }

            return false;
        }

        /// <summary>
        /// Determines if the <see cref="IBackendItem"/> is currently visible.
        /// </summary>
        /// <param name="item">The <see cref="IBackendItem"/> to check if visible.</param>
        /// <returns>True if the <see cref="IBackendItem"/> is visible, false otherwise.</returns>
        public override bool IsVisible(IBackendItem item)
        {
            if (this.Backend == null) throw new BackendNotSetException();

            if (item != null)
            {
                if (item.IsTabbedDocument && this.documentWindows.ContainsKey(item))
                    return this.documentWindows[item].Visible;
                else if (this.toolWindows.ContainsKey(item))
                    return this.toolWindows[item].Visible;
            }

            return false;
        }

        /// <summary>
        /// Causes the <see cref="IBackendItem"/> to be activated which may cause it to be focused.
        /// </summary>
        /// <param name="item">The <see cref="IBackendItem"/> to focus.</param>
        public override void Activate(IBackendItem item)
        {
            // This method could probably use more testing when the IBackendItem is WITHIN another one (like FileTable is in RelatedFilesTable)
            // It's used when FileTable is clicked twice in the TaskBar to select the current item again.

            if (this.Backend == null) throw new BackendNotSetException();

            if (item != null)
            {
                // walk up the control heirachy and find the top most visible pane, and then show that
                while (true)
                {
                    // The item's own window is preferred. If it has none, the loop climbs the
                    // Control parents to the nearest enclosing IBackendItem and retries with that
                    // item.
                    if (item.IsTabbedDocument && this.documentWindows.ContainsKey(item))
                    {
                        this.documentWindows[item].Activate();
                        break;
                    }
                    else if (this.toolWindows.ContainsKey(item))
                    {
                        this.toolWindows[item].Activate();
                        break;
                    }
                    else
                    {
                        // walk up to the next "open" parent
                        Control parentControl = item.Control.Parent;
                        while (parentControl != null)
                        {
                            if (parentControl is IBackendItem)
                            {
                                item = parentControl as IBackendItem;
                                break;
                            }
                            parentControl = parentControl.Parent;
                        }
                        // Reaching the top of the control tree without finding an enclosing item
                        // ends the loop without activating anything.
                        if (parentControl == null)
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Causes the <see cref="IBackendItem"/> to be autohidden docked if its undocked.
        /// </summary>
        /// <param name="item">The <see cref="IBackendItem"/> to hide.</param>
        public override void Autohide(IBackendItem item, Sides side)
        {
            if (this.Backend == null) throw new BackendNotSetException();

            if (item != null && !item.IsTabbedDocument)
            {
                // Sides.Default means no specific side, so the dock manager picks one. The indexer
                // throws KeyNotFoundException for a non-document item that was never added.
                if (side == Sides.Default)
                    this.toolWindows[item].AutoHide();
                else
                    this.toolWindows[item].AutoHide(DockConverter.SidesToSides(side));
            }
        }

        /// <summary>
        /// Causes the <see cref="IBackendItem"/> to be docked at the specified location against another <see cref="IBackendItem"/>.
        /// </summary>
        /// <param name="item">The <see cref="IBackendItem"/> to dock.</param>
        /// <param name="target">The <see cref="IBackendItem"/> to dock against.</param>
        /// <param name="location">The <see cref="DockLocation"/> of where to dock against the target, ignored if target is null.</param>
        public override void DockTo(IBackendItem item, IBackendItem target, DockLocation location)
        {
            if (this.Backend == null) throw new BackendNotSetException();

            if (item != null)
            {
                if (!item.IsTabbedDocument)
                {
                    try
                    {
                        // Without a target, the window docks against the host edge given by the
                        // location. A document target is refused with a message, and any Actipro
                        // failure is shown as a message, not thrown.
                        if (target == null)
                            this.toolWindows[item].DockTo(this.dockManager1, DockConverter.DockLocationToDockOperation(location));
                        else if (!target.IsTabbedDocument)
                            this.toolWindows[item].DockTo(this.toolWindows[target], DockConverter.DockLocationToDockOperation(location));
                        else BaseProject.ShowErrorMessage("Tool windows can not be docked to document windows.");
                    }
                    catch (Exception e)
                    {
                        BaseProject.ShowErrorMessage("Invalid dock location for window.", e);
                    }
                }
            }
        }

        /// <summary>
        /// Causes the <see cref="IBackendItem"/> to be floating if its a tool window.
        /// </summary>
        /// <param name="item">The <see cref="IBackendItem"/> to float.</param>
        public override void Float(IBackendItem item)
        {
            if (item != null)
            {
                if (!item.IsTabbedDocument)
                {
                    // Only tool windows can float. A document item is ignored, and an unknown tool
                    // item throws KeyNotFoundException.
                    this.toolWindows[item].Undock();
                }
            }
        }

        /// <summary>
        /// Causes the <see cref="IBackendItem"/> to be floating at the specified location and size if its a tool window.
        /// </summary>
        /// <param name="item">The <see cref="IBackendItem"/> to float.</param>
        /// <param name="location">THe <see cref="Point"/> to put the <see cref="Control"/> at.</param>
        /// <param name="size">The <see cref="Size"/> to make the <see cref="Control"/>.</param>
        public override void Float(IBackendItem item, Point location, Size size)
        {
            if (item != null)
            {
                if (!item.IsTabbedDocument)
                {
                    // The location and size are applied before Undock so the floating window opens
                    // at the requested place.
                    this.toolWindows[item].FloatingLocation = location;
                    this.toolWindows[item].FloatingSize = size;

                    this.toolWindows[item].Undock();
                }
            }
        }

        /// <summary>
        /// Closes a <see cref="IBackendItem"/>.
        /// </summary>
        /// <param name="item">The <see cref="IBackendItem"/> to close.</param>
        public override void CloseWindow(IBackendItem item)
        {
            if (item != null)
            {
                // Closing goes through DockManager_WindowClosing, so a document may refuse to
                // close or be removed from the backend.
                if (item.IsTabbedDocument && this.documentWindows.ContainsKey(item))
                    this.documentWindows[item].Close();
                else if (this.toolWindows.ContainsKey(item))
                    this.toolWindows[item].Close();
            }
        }

        /// <summary>
        /// Gets the docked <see cref="Size"/> of the specified <see cref="IBackendItem"/>.
        /// </summary>
        /// <param name="item">The <see cref="IBackendItem"/> to get the size of.</param>
        /// <returns>The window size.</returns>
        /// <remarks>Only tool windows are capable of being docked in UIForms, document windows will return the same value as GetFloatSize().</remarks>
        public override Size GetDockedSize(IBackendItem item)
        {
            if (item != null)
            {
                // Documents and unknown items return Size.Empty, not the floating size.
                if (!item.IsTabbedDocument && this.toolWindows.ContainsKey(item))
                {
                    return this.toolWindows[item].DockedSize;
                }
            }

            return Size.Empty;
        }

        /// <summary>
        /// Sets the docked <see cref="Size"/> of the specified <see cref="IBackendItem"/>.
        /// </summary>
        /// <param name="item">The <see cref="IBackendItem"/> to set the size of.</param>
        /// <param name="size">The new <see cref="Size"/>.</param>
        /// <remarks>Only tool windows are capable of being docked in UIForms, document windows will be set like SetFloatSize().</remarks>
        public override void SetDockedSize(IBackendItem item, Size size)
        {
            if (item != null)
            {
                if (!item.IsTabbedDocument && this.toolWindows.ContainsKey(item))
                {
                    this.toolWindows[item].DockedSize = size;
                }
            }
        }

        /// <summary>
        /// Gets the floating <see cref="Size"/> of the specified <see cref="IBackendItem"/>.
        /// </summary>
        /// <param name="item">The <see cref="IBackendItem"/> to get the size of.</param>
        /// <returns>The window size.</returns>
        /// <remarks>Only tool windows are capable of being floated in UIForms, document windows will return the same value as GetDockedSize().</remarks>
        public override Size GetFloatSize(IBackendItem item)
        {
            if (item != null)
            {
                if (!item.IsTabbedDocument && this.toolWindows.ContainsKey(item))
                {
                    return this.toolWindows[item].FloatingSize;
                }
            }

            return Size.Empty;
        }

        /// <summary>
        /// Sets the floating <see cref="Size"/> of the specified <see cref="IBackendItem"/>.
        /// </summary>
        /// <param name="item">The <see cref="IBackendItem"/> to set the size of.</param>
        /// <param name="size">The new <see cref="Size"/>.</param>
        /// <remarks>Only tool windows are capable of being floated in UIForms, document windows will be set like SetDockedSize().</remarks>
        public override void SetFloatSize(IBackendItem item, Size size)
        {
            if (item != null)
            {
                if (!item.IsTabbedDocument && this.toolWindows.ContainsKey(item))
                {
                    this.toolWindows[item].FloatingSize = size;
                }
            }
        }

        /// <summary>
        /// Gets the floating <see cref="Point"/> of the specified <see cref="IBackendItem"/>.
        /// </summary>
        /// <param name="item">The <see cref="IBackendItem"/> to get the location of.</param>
        /// <returns>The window location.</returns>
        public override Point GetFloatLocation(IBackendItem item)
        {
            if (item != null)
            {
                if (!item.IsTabbedDocument && this.toolWindows.ContainsKey(item))
                {
                    return this.toolWindows[item].FloatingLocation;
                }
            }

            return Point.Empty;
        }

        /// <summary>
        /// Sets the floating <see cref="Point"/> of the specified <see cref="IBackendItem"/>.
        /// </summary>
        /// <param name="item">The <see cref="IBackendItem"/> to set the location of.</param>
        /// <param name="location">The new <see cref="Point"/>.</param>
        public override void SetFloatLocation(IBackendItem item, Point location)
        {
            if (item != null)
            {
                if (!item.IsTabbedDocument && this.toolWindows.ContainsKey(item))
                {
                    this.toolWindows[item].FloatingLocation = location;
                }
            }
        }

        /// <summary>
        /// Gets the auto-hidden <see cref="Size"/> of the specified <see cref="IBackendItem"/>.
        /// </summary>
        /// <param name="item">The <see cref="IBackendItem"/> to get the size of.</param>
        /// <returns>The auto-hide size.</returns>
        public override Size GetAutoHideSize(IBackendItem item)
        {
            if (item != null)
            {
                if (!item.IsTabbedDocument && this.toolWindows.ContainsKey(item))
                {
                    return this.toolWindows[item].AutoHideSize;
                }
            }

            return Size.Empty;
        }

        /// <summary>
        /// Sets the auto-hidden <see cref="Size"/> of the specified <see cref="IBackendItem"/>.
        /// </summary>
        /// <param name="item">The <see cref="IBackendItem"/> to set the size of.</param>
        /// <param name="size">The new <see cref="Size"/>.</param>
        public override void SetAutoHideSize(IBackendItem item, Size size)
        {
            if (item != null)
            {
                if (!item.IsTabbedDocument && this.toolWindows.ContainsKey(item))
                {
                    this.toolWindows[item].AutoHideSize = size;
                }
            }
        }

        /// <summary>
        /// Gets the state of the specified <see cref="ToolWindowSetting"/> for all <see cref="IBackendItem"/>s.
        /// </summary>
        /// <param name="setting">The <see cref="ToolWindowSetting"/> to check.</param>
        /// <returns>True if the <see cref="ToolWindowSetting"/> is true, false otherwise.</returns>
        public override bool GetToolWindowSetting(ToolWindowSetting setting)
        {
            switch (setting)
            {
                case ToolWindowSetting.CanAttach:
                    return this.dockManager1.ToolWindowsCanAttach;
                case ToolWindowSetting.CanAutoHide: 
                    return this.dockManager1.ToolWindowsCanAutoHide;
                case ToolWindowSetting.CanBecomeDocument: 
                    return this.dockManager1.ToolWindowsCanBecomeDocuments;
                case ToolWindowSetting.CanClose: 
                    return this.dockManager1.ToolWindowsCanClose;
                case ToolWindowSetting.CanDockHostBottom: 
                    return this.dockManager1.ToolWindowsCanDockHostBottom;
                case ToolWindowSetting.CanDockHostLeft: 
                    return this.dockManager1.ToolWindowsCanDockHostLeft;
                case ToolWindowSetting.CanDockHostRight: 
                    return this.dockManager1.ToolWindowsCanDockHostRight;
                case ToolWindowSetting.CanDockHostTop: 
                    return this.dockManager1.ToolWindowsCanDockHostTop;
                case ToolWindowSetting.CanDrag: 
                    return this.dockManager1.ToolWindowsCanDrag;
                case ToolWindowSetting.CanFloat: 
                    return this.dockManager1.ToolWindowsCanFloat;
				case ToolWindowSetting.HaveOptions:
					return this.dockManager1.ToolWindowsHaveOptions;
				case ToolWindowSetting.HaveTitleBars:
					return this.dockManager1.ToolWindowsHaveTitleBars;
                case ToolWindowSetting.ScreenBoundsCheckEnabled:
                    return this.dockManager1.ToolWindowScreenBoundsCheckEnabled;
                // Settings not listed in this switch read as false.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Gets the state of the specified <see cref="ToolWindowSetting"/> for the specified <see cref="IBackendItem"/>.
        /// </summary>
        /// <param name="item">The <see cref="IBackendItem"/> to check the property of.</param>
        /// <param name="setting">The <see cref="ToolWindowSetting"/> to check.</param>
        /// <returns>True if the <see cref="IBackendItem"/> has it's property set, false otherwise.</returns>
        public override bool GetToolWindowSetting(IBackendItem item, ToolWindowSetting setting)
        {
            if (item != null && !item.IsTabbedDocument && this.toolWindows.ContainsKey(item))
            {
                switch (setting)
                {
                    case ToolWindowSetting.CanAttach:
                        return DefBoolToBool(this.toolWindows[item].CanAttach, setting);
                    case ToolWindowSetting.CanAutoHide:
                        return DefBoolToBool(this.toolWindows[item].CanAutoHide, setting);
                    case ToolWindowSetting.CanBecomeDocument:
                        return DefBoolToBool(this.toolWindows[item].CanBecomeDocument, setting);
                    case ToolWindowSetting.CanClose:
                        return DefBoolToBool(this.toolWindows[item].CanClose, setting);
                    case ToolWindowSetting.CanDockHostBottom:
                        return DefBoolToBool(this.toolWindows[item].CanDockHostBottom, setting);
                    case ToolWindowSetting.CanDockHostLeft:
                        return DefBoolToBool(this.toolWindows[item].CanDockHostLeft, setting);
                    case ToolWindowSetting.CanDockHostRight:
                        return DefBoolToBool(this.toolWindows[item].CanDockHostRight, setting);
                    case ToolWindowSetting.CanDockHostTop:
                        return DefBoolToBool(this.toolWindows[item].CanDockHostTop, setting);
                    case ToolWindowSetting.CanDrag:
                        return DefBoolToBool(this.toolWindows[item].CanDrag, setting);
                    case ToolWindowSetting.CanFloat:
                        return DefBoolToBool(this.toolWindows[item].CanFloat, setting);
					case ToolWindowSetting.HaveOptions:
						return DefBoolToBool(this.toolWindows[item].HasOptions, setting);
					case ToolWindowSetting.HaveTitleBars:
						return DefBoolToBool(this.toolWindows[item].HasTitleBar, setting);
                    case ToolWindowSetting.ScreenBoundsCheckEnabled:
                        // ScreenCheck exists only as a dock-manager-wide setting, so the per-item
                        // getter returns the global value. The per-item setter ignores it.
                        return this.dockManager1.ToolWindowScreenBoundsCheckEnabled;
                }
            }

            // A null item, a document item, an unknown item or an unlisted setting falls back to
            // the form-wide value.
            return this.GetToolWindowSetting(setting);
        }

        /// <summary>
        /// Sets the state of the specified <see cref="ToolWindowSetting"/> for all <see cref="IBackendItem"/>s.
        /// </summary>
        /// <param name="setting">The <see cref="ToolWindowSetting"/> to set.</param>
        /// <param name="value">The new value of the specified <see cref="ToolWindowSetting"/>.</param>
        public override void SetToolWindowSetting(ToolWindowSetting setting, bool value)
        {
            switch (setting)
            {
                case ToolWindowSetting.CanAttach: 
                   this.dockManager1.ToolWindowsCanAttach = value;
                    break;
                case ToolWindowSetting.CanAutoHide: 
                   this.dockManager1.ToolWindowsCanAutoHide = value;
                    break;
                case ToolWindowSetting.CanBecomeDocument: 
                   this.dockManager1.ToolWindowsCanBecomeDocuments = value;
                    break;
                case ToolWindowSetting.CanClose: 
                   this.dockManager1.ToolWindowsCanClose = value;
                    break;
                case ToolWindowSetting.CanDockHostBottom: 
                   this.dockManager1.ToolWindowsCanDockHostBottom = value;
                    break;
                case ToolWindowSetting.CanDockHostLeft: 
                   this.dockManager1.ToolWindowsCanDockHostLeft = value;
                    break;
                case ToolWindowSetting.CanDockHostRight: 
                   this.dockManager1.ToolWindowsCanDockHostRight = value;
                    break;
                case ToolWindowSetting.CanDockHostTop: 
                   this.dockManager1.ToolWindowsCanDockHostTop = value;
                    break;
                case ToolWindowSetting.CanDrag: 
                   this.dockManager1.ToolWindowsCanDrag = value;
                    break;
                case ToolWindowSetting.CanFloat: 
                   this.dockManager1.ToolWindowsCanFloat = value;
                    break;
	            case ToolWindowSetting.HaveOptions:
			        this.dockManager1.ToolWindowsHaveOptions = value;
			        break;
                case ToolWindowSetting.HaveTitleBars:
				   this.dockManager1.ToolWindowsHaveTitleBars = value;
			        break;
                case ToolWindowSetting.ScreenBoundsCheckEnabled:
                   this.dockManager1.ToolWindowScreenBoundsCheckEnabled = value;
                    break;
            }
        }

        /// <summary>
        /// Sets the state of the specified <see cref="ToolWindowSetting"/> for the specified <see cref="IBackendItem"/>.
        /// </summary>
        /// <param name="item">The <see cref="IBackendItem"/> to set the property of.</param>
        /// <param name="setting">The <see cref="ToolWindowSetting"/> to set.</param>
        /// <param name="value">The new value of the specified <see cref="ToolWindowSetting"/>.</param>
        public override void SetToolWindowSetting(IBackendItem item, ToolWindowSetting setting, bool value)
        {
            if (item != null && !item.IsTabbedDocument && this.toolWindows.ContainsKey(item))
            {
                DefaultableBoolean dValue = BoolToDefBool(value);
                switch (setting)
                {
                    case ToolWindowSetting.CanAttach:
                        this.toolWindows[item].CanAttach = dValue;
                        break;
                    case ToolWindowSetting.CanAutoHide:
                        this.toolWindows[item].CanAutoHide = dValue;
                        break;
                    case ToolWindowSetting.CanBecomeDocument:
                        this.toolWindows[item].CanBecomeDocument = dValue;
                        break;
                    case ToolWindowSetting.CanClose:
                        this.toolWindows[item].CanClose = dValue;
                        break;
                    case ToolWindowSetting.CanDockHostBottom:
                        this.toolWindows[item].CanDockHostBottom = dValue;
                        break;
                    case ToolWindowSetting.CanDockHostLeft:
                        this.toolWindows[item].CanDockHostLeft = dValue;
                        break;
                    case ToolWindowSetting.CanDockHostRight:
                        this.toolWindows[item].CanDockHostRight = dValue;
                        break;
                    case ToolWindowSetting.CanDockHostTop:
                        this.toolWindows[item].CanDockHostTop = dValue;
                        break;
                    case ToolWindowSetting.CanDrag:
                        this.toolWindows[item].CanDrag = dValue;
                        break;
                    case ToolWindowSetting.CanFloat:
                        this.toolWindows[item].CanFloat = dValue;
                        break;
					case ToolWindowSetting.HaveOptions:
						this.toolWindows[item].HasOptions = dValue;
						break;
					case ToolWindowSetting.HaveTitleBars:
						this.toolWindows[item].HasTitleBar = dValue;
						break;
                    case ToolWindowSetting.ScreenBoundsCheckEnabled:
                        // DoNothing.
                        break;
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="ToolWindowState"/> of the specified <see cref="IBackendItem"/>.
        /// </summary>
        /// <param name="item">The <see cref="IBackendItem"/> to get the state of.</param>
        /// <returns>The current state of the <see cref="IBackendItem"/>.</returns>
        /// <exception cref="ArgumentException">Thrown if the specified <see cref="IBackendItem"/> is not found in this <see cref="IUIForm"/>.</exception>
        public override ToolWindowState GetToolWindowState(IBackendItem item)
        {
            // Only tool windows are known here. A document item throws ArgumentException, and a
            // null item makes the Dictionary throw ArgumentNullException.
            if (this.toolWindows.ContainsKey(item))
            {
                // An Actipro tool window shown as a tabbed document is reported as TabbedDocument.
                // SetToolWindowState maps it back, so the two methods
                // round-trip.
                switch (this.toolWindows[item].State)
                {
                    case ActiproSoftware.UIStudio.Dock.ToolWindowState.AutoHide:
                        return ToolWindowState.AutoHide;
                    case ActiproSoftware.UIStudio.Dock.ToolWindowState.DockableInsideHost:
                    // Both docked variants are reported as Docked. Setting Docked always picks
                    // DockableInsideHost, so DockableOutsideHost does not round-trip.
                    case ActiproSoftware.UIStudio.Dock.ToolWindowState.DockableOutsideHost:
                        return ToolWindowState.Docked;
                    case ActiproSoftware.UIStudio.Dock.ToolWindowState.Floating:
                        return ToolWindowState.Floating;
                    case ActiproSoftware.UIStudio.Dock.ToolWindowState.TabbedDocument:
                        return ToolWindowState.TabbedDocument;
                    default:
                        throw new InvalidOperationException();
                }
            }
            else
            {
                throw new ArgumentException("Backend Item not found.");
            }
        }

        /// <summary>
        /// Sets the <see cref="ToolWindowState"/> of the specified <see cref="IBackendItem"/>.
        /// </summary>
        /// <param name="item">The <see cref="IBackendItem"/> to set the state of.</param>
        /// <param name="state">The new <see cref="ToolWindowState"/> state of the <see cref="IBackendItem"/>.</param>
        /// <exception cref="NotSupportedException">Thrown if the specified <see cref="ToolWindowState"/> cannot be set on the <see cref="IBackendItem"/>.</exception>
        public override void SetToolWindowState(IBackendItem item, ToolWindowState state)
        {
            // An item that is not a tool window is ignored silently here, unlike the getter, which
            // throws.
            if (this.toolWindows.ContainsKey(item))
            {
                switch (state)
                {
                    case ToolWindowState.AutoHide:
                        this.toolWindows[item].State = ActiproSoftware.UIStudio.Dock.ToolWindowState.AutoHide;
                        break;
                    case ToolWindowState.Docked:
                        this.toolWindows[item].State = ActiproSoftware.UIStudio.Dock.ToolWindowState.DockableInsideHost;
                        break;
                    case ToolWindowState.Floating:
                        this.toolWindows[item].State = ActiproSoftware.UIStudio.Dock.ToolWindowState.Floating;
                        break;
                    case ToolWindowState.TabbedDocument:
                        this.toolWindows[item].State = ActiproSoftware.UIStudio.Dock.ToolWindowState.TabbedDocument;
                        break;
                    default:
                        throw new NotSupportedException();
                }
            }
        }

        /// <summary>
        /// Loads the window layout.
        /// </summary>
        public virtual void LoadWindowLayout()
        {
            try
            {
                // The flag is raised before the file is read and lowered in finally. If loading
                // fails, initializing never stays true, so the close and visibility handlers work
                // again.
                this.initializing = true;
                if (this.LayoutFilePath != null && File.Exists(this.LayoutFilePath))
                    this.dockManager1.LoadToolWindowLayoutFromFile(this.LayoutFilePath);
            }
            catch (Exception e)
            {
                BaseProject.ShowErrorMessage("Failed to load the ToolWindowLayout from file " + this.LayoutFilePath, e);
                // The error is shown to the user and then rethrown wrapped, so callers still see
                // the failure. The finally block runs before the exception leaves.
                throw new InvalidOperationException("An exception was thrown while loading the window layout.", e);
            }
            finally
            {
                this.initializing = false;
            }
        }

        /// <summary>
        /// Saves the window layout.
        /// </summary>
        public virtual void SaveWindowLayout()
        {
            if (this.LayoutFilePath != null)
            {
                // If the directory already exists, CreateDirectory is skipped. The second check
                // lets the save go ahead only when the directory now exists.
                if (!Directory.Exists(Path.GetDirectoryName(this.LayoutFilePath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(this.LayoutFilePath));
                }
                if (Directory.Exists(Path.GetDirectoryName(this.LayoutFilePath)))
                {
                    this.dockManager1.SaveToolWindowLayoutToFile(this.LayoutFilePath);
                }
            }
        }

        /// <summary>
        /// Called to dispose any unmanaged resources.
        /// </summary>
        /// <param name="disposing">True if called from <see cref="IDisposable.Dispose"/>, false if called from finalizer.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }

                if (this.uxVisibilityNotificationTimer != null)
                {
                    // The timer is stopped before visibleStates is cleared, so no Tick runs
                    // against a half-torn-down form.
                    this.uxVisibilityNotificationTimer.Stop();
                    this.uxVisibilityNotificationTimer.Dispose();
                    this.uxVisibilityNotificationTimer = null;
                }
                if (this.visibleStates != null)
                {
                    this.visibleStates.Clear();
                }

                if (this.dockManager1 != null)
                {
                    this.dockManager1.SelectedDocumentChanged -= DockManager_SelectedDocumentChanged;
                    this.dockManager1.WindowClosing -= DockManager_WindowClosing;
                    this.dockManager1.WindowClosed -= DockManager_WindowClosed;
                    this.dockManager1.WindowActivated -= DockManager_WindowActivated;
                    this.dockManager1.TabbedMdiRootContainer.Resize -= TabbedMdiRootContainer_Resize;
                    this.dockManager1.TabbedMdiRootContainer.LocationChanged -= TabbedMdiRootContainer_LocationChanged;
                    this.dockManager1.TabbedMdiRootContainer.DragEnter -= TabbedMdiRootContainer_DragEnter;
                    this.dockManager1.TabbedMdiRootContainer.DragOver -= TabbedMdiRootContainer_DragOver;
                    this.dockManager1.TabbedMdiRootContainer.DragLeave -= TabbedMdiRootContainer_DragLeave;
                    this.dockManager1.TabbedMdiRootContainer.DragDrop -= TabbedMdiRootContainer_DragDrop;
                    this.dockManager1.TabbedMdiRootContainer.QueryContinueDrag -= TabbedMdiRootContainer_QueryContinueDrag;
                    this.dockManager1.TabbedMdiRootContainer.GiveFeedback -= TabbedMdiRootContainer_GiveFeedback;

                    // Dispose all of the controls from the backend
                    try
                    {
                        // The keys are copied to a list because RemoveItem removes entries from
                        // documentWindows. Enumerating the dictionary directly would throw once it
                        // changes.
                        foreach (IBackendItem item in new List<IBackendItem>(this.documentWindows.Keys))
                            this.RemoveItem(item);
                    }
                    catch { }
                    try
                    {
                        // Copied for the same reason as the document keys. This runs after the
                        // document windows are gone.
                        foreach (IBackendItem item in new List<IBackendItem>(this.toolWindows.Keys))
                            this.RemoveItem(item);
                    }
                    catch { }

                    // After this, dockManager1 is null. Event handlers that touch it must not run
                    // once disposal has passed this point.
                    this.dockManager1 = null;
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Occurs after the visibility of an <see cref="Control"/> changes.
        /// </summary>
        /// <param name="sender">The <see cref="Control"/> that had it's visible property changed.</param>
        /// <param name="e">The <see cref="EventArgs"/> describing the event.</param>
        private void ToolWindow_VisibleChanged(object sender, EventArgs e)
        {
            Control control = (Control)sender;

            if (control.Visible)
            {
                Form parentForm = control.FindForm();
                if (parentForm != null)
                {
                    // Floating tool windows live on their own Form, which does not inherit this
                    // form's RTL settings. They are copied each time the window becomes visible.
                    parentForm.RightToLeftLayout = this.RightToLeftLayout;
                    parentForm.RightToLeft = this.RightToLeft;
                }
            }
        }

        /// <summary>
        /// Handles the active files context menu event.
        /// </summary>
        /// <param name="sender">The object that generated the event.</param>
        /// <param name="e">The arguments for the event.</param>
        /// <remarks>Copied from the Actiprodemo VSPro Browser.</remarks>
        private void DockManager_ActiveFilesContextMenu(object sender, TabbedMdiWindowContextMenuEventArgs e)
        {
            // Cancelling suppresses the built-in menu. The ToolStrip copy shown below replaces it,
            // so that it can render right-to-left.
            e.Cancel = true;

            feignedActiproContextMenu.Items.Clear();
            foreach (System.Windows.Forms.MenuItem activeFile in e.DefaultContextMenu.MenuItems)
            {
                // The default menu marks separators with the text "-". Those become
                // ToolStripSeparator items; every other entry becomes a clickable item.
                if (activeFile.Text == "-")
                    feignedActiproContextMenu.Items.Add(new ToolStripSeparator());
                else
                {
                    ToolStripMenuItem rtlAciveFile = new ToolStripMenuItem(activeFile.Text, null, ActiveFilesContextMenu_Click);
                    rtlAciveFile.Enabled = activeFile.Enabled;
                    rtlAciveFile.Checked = activeFile.Checked;
                    feignedActiproContextMenu.Items.Add(rtlAciveFile);
                }
            }
            // In RTL the menu is anchored by its right edge. For example, with Bounds.Right = 500
            // and a menu width of 180, it opens at x = 320, under the tab.
            if (this.feignedActiproContextMenu.RightToLeft == RightToLeft.Yes) this.feignedActiproContextMenu.Show(new Point(e.Bounds.Right - feignedActiproContextMenu.Width, e.Bounds.Bottom));
            else this.feignedActiproContextMenu.Show(new Point(e.Bounds.Left, e.Bounds.Bottom));
        }

        /// <summary>
        /// Handles the context menu event for each current <see cref="IBackendItem"/>.
        /// </summary>
        /// <param name="sender">The object that generated the event.</param>
        /// <param name="e">The arguments for the event.</param>
        /// <remarks>Copied from the Actiprodemo VSPro Browser.</remarks>
        private void DockManager_WindowContextMenu(object sender, TabbedMdiWindowContextMenuEventArgs e)
        {
            e.Cancel = true;

            feignedActiproContextMenu.Items.Clear();
            foreach (System.Windows.Forms.MenuItem windowPull in e.DefaultContextMenu.MenuItems)
            {
                if (windowPull.Text == "-")
                    feignedActiproContextMenu.Items.Add(new ToolStripSeparator());
                else
                {
                    ToolStripMenuItem windowPullTTS = new ToolStripMenuItem(windowPull.Text, null, WindowContextMenu_Click);
                    windowPullTTS.Enabled = windowPull.Enabled;
                    windowPullTTS.Checked = windowPull.Checked;
                    // The menu text is kept in Tag and later compared against the dock resource
                    // strings. This matching depends on LocalizeActiproStrings having set those
                    // same strings.
                    windowPullTTS.Tag = windowPull.Text;
                    feignedActiproContextMenu.Items.Add(windowPullTTS);

                }
            }
            // Same right-edge anchoring as in the active-files menu.
            if (this.feignedActiproContextMenu.RightToLeft == RightToLeft.Yes) this.feignedActiproContextMenu.Show(new Point(e.Bounds.Right - feignedActiproContextMenu.Width, e.Bounds.Bottom));
            else this.feignedActiproContextMenu.Show(new Point(e.Bounds.Left, e.Bounds.Bottom));
        }

        /// <summary>
        /// Handles the click in the main window context menu for each current <see cref="IBackendItem"/>.
        /// </summary>
        /// <param name="sender">The object that generated the event.</param>
        /// <param name="e">The arguments for the event.</param>
        /// <remarks>Copied from the Actiprodemo VSPro Browser.</remarks>
        private void WindowContextMenu_Click(object sender, EventArgs e)
        {
            ToolStripItem menuItem = (ToolStripItem)sender;
            // The command is applied to the focused tool window, not to the window whose tab was
            // right-clicked.
            ToolWindow wnd = this.dockManager1.FocusedToolWindow;

            // Get tag string from menu item
            string menuItemStr = (string)menuItem.Tag;

            // Without a focused tool window the menu is a document's: Close closes the selected
            // document, as the built-in menu does
            if (wnd == null && menuItemStr != DockAssemblyInfo.Instance.Resources.GetString("Dock_MenuItem_CloseAllButThis"))
            {
                if (menuItemStr == DockAssemblyInfo.Instance.Resources.GetString("Dock_MenuItem_Close") && this.dockManager1.SelectedDocument != null)
                    this.dockManager1.SelectedDocument.Close();
                return;
            }

            // Update AutoHide setting
            if (menuItemStr == DockAssemblyInfo.Instance.Resources.GetString("Dock_MenuItem_AutoHide"))
                wnd.State = ActiproSoftware.UIStudio.Dock.ToolWindowState.AutoHide;

            // Update dockable/floating setting
            else if (menuItemStr == DockAssemblyInfo.Instance.Resources.GetString("Dock_MenuItem_Dockable"))
            {
                wnd.State = ActiproSoftware.UIStudio.Dock.ToolWindowState.DockableInsideHost;
                wnd.Activate();
            }
            else if (menuItemStr == DockAssemblyInfo.Instance.Resources.GetString("Dock_MenuItem_Floating"))
                wnd.State = ActiproSoftware.UIStudio.Dock.ToolWindowState.Floating;

            // Update tabbed document settings
            else if (menuItemStr == DockAssemblyInfo.Instance.Resources.GetString("Dock_MenuItem_TabbedDocument"))
            {
                wnd.State = ActiproSoftware.UIStudio.Dock.ToolWindowState.TabbedDocument;
                wnd.Activate();
            }

            // Perform hide or close
            else if ((menuItemStr == DockAssemblyInfo.Instance.Resources.GetString("Dock_MenuItem_Hide")) ||
                (menuItemStr == DockAssemblyInfo.Instance.Resources.GetString("Dock_MenuItem_Close")))
            {
                wnd.Close();
            }
            else if (menuItemStr == DockAssemblyInfo.Instance.Resources.GetString("Dock_MenuItem_CloseAllButThis"))
            {
                // Close all except
                this.dockManager1.CloseAllButSelectedActiveDocuments();
            }
        }

        /// <summary>
        /// Handles the active window context menu event for each current <see cref="IBackendItem"/>.
        /// </summary>
        /// <param name="sender">The object that generated the event.</param>
        /// <param name="e">The arguments for the event.</param>
        /// <remarks>Copied from the Actiprodemo VSPro Browser.</remarks>
        private void ActiveFilesContextMenu_Click(object sender, EventArgs e)
        {
            ToolStripItem tsi = sender as ToolStripItem;

            // Find tool window
            foreach (ToolWindow toolWindow in this.dockManager1.ToolWindows)
            {
                // Windows are matched by their displayed text. Every tool window and document
                // window with that text is activated, so windows with duplicate titles are all
                // activated in turn.
                if (tsi.Text == toolWindow.Text)
                {
                    toolWindow.Activate();
                }
            }
            // Find document window
            foreach (DocumentWindow docWindow in this.dockManager1.DocumentWindows)
            {
                // Perform action on matching window
                if (tsi.Text == docWindow.Text)
                {
                    docWindow.Activate();
                }
            }
        }

        /// <summary>
        /// Localizes all of the strings in the 'ActiproSoftware.Products.UIStudio.Dock.AssemblyInfo.Instance.Resources'.
        /// </summary>
        private void LocalizeActiproStrings()
        {
            DockAssemblyInfo.Instance.Resources.SetCustomString("General_CancelButton_Text", Resources.Actipro_General_CancelButton_Text);
            DockAssemblyInfo.Instance.Resources.SetCustomString("General_CloseButton_Text", Resources.Actipro_General_CloseButton_Text);
            DockAssemblyInfo.Instance.Resources.SetCustomString("General_Error", Resources.Actipro_General_Error);
            DockAssemblyInfo.Instance.Resources.SetCustomString("General_OkButton_Text", Resources.Actipro_General_OkButton_Text);
            DockAssemblyInfo.Instance.Resources.SetCustomString("NextWindowNavForm_ActiveFiles", Resources.Actipro_NextWindowNavForm_ActiveFiles);
            DockAssemblyInfo.Instance.Resources.SetCustomString("NextWindowNavForm_ActiveToolWindows", Resources.Actipro_NextWindowNavForm_ActiveToolWindows);
            DockAssemblyInfo.Instance.Resources.SetCustomString("Dock_Command_ActiveFiles_Text", Resources.Actipro_Dock_Command_ActiveFiles_Text);
            DockAssemblyInfo.Instance.Resources.SetCustomString("Dock_Command_AutoHide_Text", Resources.Actipro_Dock_Command_AutoHide_Text);
            DockAssemblyInfo.Instance.Resources.SetCustomString("Dock_Command_Close_Text", Resources.Actipro_Dock_Command_Close_Text);
            DockAssemblyInfo.Instance.Resources.SetCustomString("Dock_Command_Options_Text", Resources.Actipro_Dock_Command_Options_Text);
            DockAssemblyInfo.Instance.Resources.SetCustomString("Dock_MenuItem_AutoHide", Resources.Actipro_Dock_MenuItem_AutoHide);
            DockAssemblyInfo.Instance.Resources.SetCustomString("Dock_MenuItem_Cancel", Resources.Actipro_Dock_MenuItem_Cancel);
            DockAssemblyInfo.Instance.Resources.SetCustomString("Dock_MenuItem_Close", Resources.Actipro_Dock_MenuItem_Close);
            DockAssemblyInfo.Instance.Resources.SetCustomString("Dock_MenuItem_CloseAllButThis", Resources.Actipro_Dock_MenuItem_CloseAllButThis);
            DockAssemblyInfo.Instance.Resources.SetCustomString("Dock_MenuItem_Dockable", Resources.Actipro_Dock_MenuItem_Dockable);
            DockAssemblyInfo.Instance.Resources.SetCustomString("Dock_MenuItem_Floating", Resources.Actipro_Dock_MenuItem_Floating);
            DockAssemblyInfo.Instance.Resources.SetCustomString("Dock_MenuItem_Hide", Resources.Actipro_Dock_MenuItem_Hide);
            DockAssemblyInfo.Instance.Resources.SetCustomString("Dock_MenuItem_MoveToNextTabbedMdiContainer", Resources.Actipro_Dock_MenuItem_MoveToNextTabbedMdiContainer);
            DockAssemblyInfo.Instance.Resources.SetCustomString("Dock_MenuItem_MoveToPreviousTabbedMdiContainer", Resources.Actipro_Dock_MenuItem_MoveToPreviousTabbedMdiContainer);
            DockAssemblyInfo.Instance.Resources.SetCustomString("Dock_MenuItem_NewHorizontalTabbedMdiContainer", Resources.Actipro_Dock_MenuItem_NewHorizontalTabbedMdiContainer);
            DockAssemblyInfo.Instance.Resources.SetCustomString("Dock_MenuItem_NewVerticalTabbedMdiContainer", Resources.Actipro_Dock_MenuItem_NewVerticalTabbedMdiContainer);
            DockAssemblyInfo.Instance.Resources.SetCustomString("Dock_MenuItem_TabbedDocument", Resources.Actipro_Dock_MenuItem_TabbedDocument);
            DockAssemblyInfo.Instance.Resources.SetCustomString("TabStrip_Command_Close_Text", Resources.Actipro_TabStrip_Command_Close_Text);
            DockAssemblyInfo.Instance.Resources.SetCustomString("TabStrip_Command_Options_Text", Resources.Actipro_TabStrip_Command_Options_Text);
            DockAssemblyInfo.Instance.Resources.SetCustomString("TabStrip_Command_ScrollBackward_Text", Resources.Actipro_TabStrip_Command_ScrollBackward_Text);
            DockAssemblyInfo.Instance.Resources.SetCustomString("TabStrip_Command_ScrollForward_Text", Resources.Actipro_TabStrip_Command_ScrollForward_Text);
        }

        /// <summary>
        /// Adds a new <see cref="IBackendItem"/> to this <see cref="IUIForm"/>.
        /// </summary>
        /// <param name="item">The <see cref="IBackendItem"/> to add to this <see cref="IUIForm"/>.</param>
        private void AddItem(IBackendItem item)
        {
            // The dock manager identifies the window by this key. Items with IBackendItemWithKey
            // supply their own key; all others use their Name, so two such items with the same
            // name share a key.
            string key = (item is IBackendItemWithKey) ? ((IBackendItemWithKey)item).Key : item.Key;

            // document windows aka "Files" are the tabbed documents
            if (item.IsTabbedDocument)
            {
                // add the document window
                DocumentWindow documentWindow = new DocumentWindow(this.dockManager1, key, item.Title, item.Image, item.Control);

                documentWindow.GotFocus += this.Window_GotFocus;

                // Dictionary.Add throws ArgumentException if the same item is added again, so an
                // item can be wrapped by only one window in this form.
                this.documentWindows.Add(item, documentWindow);

                documentWindow.RightToLeft = this.RightToLeft;

                documentWindow.ToolTipText = item.Description;

                // make the new document the current active window
                documentWindow.Activate();
            }
            // tool/pane windows are the ones that aren't tabbed
            else
            {
                // add the tool window
                ToolWindow toolWindow = new ToolWindow(this.dockManager1, key, item.Title, item.Image, item.Control);

                toolWindow.GotFocus += this.Window_GotFocus;
                toolWindow.VisibleChanged += this.ToolWindow_VisibleChanged;

                // As with document windows, adding the same item twice throws here, before any
                // events are subscribed.
                this.toolWindows.Add(item, toolWindow);

                toolWindow.RightToLeft = this.RightToLeft;

                toolWindow.ToolTipText = item.Description;
            }

            // save the visible state so that it can be updated later
            if (item is IBackendItemNotifications)
            {
                // The starting visibility is recorded so the first timer tick reports only a real
                // change, not the initial state. Dictionary.Add throws if the same item is added
                // twice.
                this.visibleStates.Add(item, this.IsVisible(item));
            }

            // subscribe to the item's events
            item.TitleChanged += IBackendItem_NameChanged;
            item.DescriptionChanged += IBackendItem_DescriptionChanged;
            item.VisibleChanged += IBackendItem_VisibleChanged;
        }

        /// <summary>
        /// Removes an <see cref="IBackendItem"/> from this <see cref="IUIForm"/>.
        /// </summary>
        /// <param name="item">The <see cref="IBackendItem"/> to remove from this <see cref="IUIForm"/>.</param>
        private void RemoveItem(IBackendItem item)
        {
            // unsubscribe to the item's events
            item.TitleChanged -= IBackendItem_NameChanged;
            item.DescriptionChanged -= IBackendItem_DescriptionChanged;
            item.VisibleChanged -= IBackendItem_VisibleChanged;

            if (this.visibleStates.ContainsKey(item))
            {
                this.visibleStates.Remove(item);
            }

            // remove the tabbed document windows
            if (item.IsTabbedDocument)
            {
                // The indexer throws KeyNotFoundException for an item that was never added. The
                // event unsubscriptions above have already run by then.
                DocumentWindow documentWindow = this.documentWindows[item];

                documentWindow.GotFocus -= this.Window_GotFocus;

                this.documentWindows.Remove(item);

                // remove the item's control but don't dispose it incase it's being used by something else
                if (!this.disposeOnClose)
                    documentWindow.Controls.Remove(item.Control);

                documentWindow.Dispose();
            }
            else // remove the tool windows
            {
                ToolWindow toolWindow = this.toolWindows[item];

                toolWindow.GotFocus -= this.Window_GotFocus;
                toolWindow.VisibleChanged -= this.ToolWindow_VisibleChanged;

                this.toolWindows.Remove(item);

                // remove the item's control but don't dispose it incase it's being used by something else
                if (!this.disposeOnClose)
                    toolWindow.Controls.Remove(item.Control);

                toolWindow.Dispose();
            }
        }

        /// <summary>
        /// Gets the <see cref="IBackendItem"/> represented by the specified window.
        /// </summary>
        /// <param name="window">The <see cref="Control"/> to find the <see cref="IBackendItem"/> for.</param>
        /// <returns>The <see cref="IBackendItem"/> corresponding to the <paramref name="window"/>, null otherwise.</returns>
        private IBackendItem GetItemFromWindow(TabbedMdiWindow window)
        {
            // Both lookups are linear scans over the dictionaries' values. A window that belongs
            // to no item gives null.
            if (window == null) return null;

            // search for the right window in both tool and document windows
            foreach (KeyValuePair<IBackendItem, ToolWindow> entry in this.toolWindows)
                if (window == entry.Value)
                    return entry.Key;
            foreach (KeyValuePair<IBackendItem, DocumentWindow> entry in this.documentWindows)
                if (window == entry.Value)
                    return entry.Key;

            return null;
        }

        /// <summary>
        /// Loads the window settings from disk.
        /// </summary>
        private void LoadWindowSettings()
        {
            try
            {
                using (XmlReader reader = XmlReader.Create(this.SettingsFilePath))
                {
                    // Each element may use either the literal name or the localized resource name.
                    // The order is fixed: State, X, Y, Width, Height. Any other order throws, and
                    // the catch below leaves the bounds unchanged.
                    if (reader.IsStartElement("TabbedUIForm"))
                    {
                        reader.ReadStartElement("TabbedUIForm");
                    }
                    else reader.ReadStartElement(Resources.SettingsRootNode);
                    if (reader.IsStartElement("Location"))
                    {
                        reader.ReadStartElement("Location");
                    }
                    else reader.ReadStartElement(Resources.LocationNode);
                    string stateString;
                    string x, y, width, height;
                    if (reader.IsStartElement("State"))
                    {
                        stateString = reader.ReadElementString("State");
                    }
                    else stateString = reader.ReadElementString(Resources.State);
                    if (reader.IsStartElement("X"))
                    {
                        x = reader.ReadElementString("X");
                    }
                    else x = reader.ReadElementString(Resources.X);
                    if (reader.IsStartElement("Y"))
                    {
                        y = reader.ReadElementString("Y");
                    }
                    else y = reader.ReadElementString(Resources.Y);
                    if (reader.IsStartElement("Width"))
                    {
                        width = reader.ReadElementString("Width");
                    }
                    else width = reader.ReadElementString(Resources.Width);
                    if (reader.IsStartElement("Height"))
                    {
                        height = reader.ReadElementString("Height");
                    }
                    else height = reader.ReadElementString(Resources.Height);
                    reader.ReadEndElement();
                    reader.ReadEndElement();

                    // int.Parse throws on a missing or non-numeric value. That is also swallowed
                    // below, so the form keeps its designer bounds.
                    Point location = new Point(int.Parse(x), int.Parse(y));
                    Size size = new Size(int.Parse(width), int.Parse(height));

                    Rectangle bounds = new Rectangle(location, size);
                    bounds = GetValidWindowBounds(bounds);
                    this.Bounds = bounds;

                    // Leave the Normal, Minimized, or Maximized state
                    this.WindowState = (stateString == "Normal") ? FormWindowState.Normal :
                        (stateString == "Maximized") ? FormWindowState.Maximized : FormWindowState.Minimized;
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Saves the window settings to disk.
        /// </summary>
        private void SaveWindowSettings()
        {
            // The caller guarantees a non-null path. The directory is created if missing, so the
            // first save after installation succeeds.
            if (!Directory.Exists(Path.GetDirectoryName(this.SettingsFilePath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(this.SettingsFilePath));
            }
            if (Directory.Exists(Path.GetDirectoryName(this.SettingsFilePath)))
            {
                using (XmlTextWriter writer = new XmlTextWriter(this.SettingsFilePath, Encoding.UTF8))
                {
                    writer.Formatting = Formatting.Indented;
                    writer.Indentation = 4;
                    writer.WriteStartDocument();
                    writer.WriteStartElement("TabbedUIForm");

                    writer.WriteStartElement("Location");

                    // save the current window state first to be restored before x,y,width,height are loaded
                    writer.WriteElementString("State", this.WindowState.ToString());

                    // if window is not normal, store the x,y,width,height of the restore bounds because its really what we need to store
                    // this prevents the position being stored as minimized position (-32000,-32000) and the width/height is fullscreen dimensions
                    if (this.WindowState == FormWindowState.Normal)
                    {
                        writer.WriteElementString("X", this.Location.X.ToString());
                        writer.WriteElementString("Y", this.Location.Y.ToString());
                        writer.WriteElementString("Width", this.Size.Width.ToString());
                        writer.WriteElementString("Height", this.Size.Height.ToString());
                    }
                    else
                    {
                        // For minimized or maximized windows, RestoreBounds gives the normal-state
                        // rectangle. This avoids saving off-screen minimized coordinates or
                        // full-screen sizes.
                        writer.WriteElementString("X", this.RestoreBounds.X.ToString());
                        writer.WriteElementString("Y", this.RestoreBounds.Y.ToString());
                        writer.WriteElementString("Width", this.RestoreBounds.Width.ToString());
                        writer.WriteElementString("Height", this.RestoreBounds.Height.ToString());
                    }

                    writer.WriteEndElement();

                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }
            }
        }

        /// <summary>
        /// Converts a boolean value into a defaultable boolean value.
        /// </summary>
        /// <param name="value">The boolean value to convert.</param>
        /// <returns>The converted value.</returns>
        private DefaultableBoolean BoolToDefBool(bool value)
        {
            // The conversion never produces Default, so once a per-item value is set, that window
            // no longer follows later form-wide changes for that setting.
            if (value)
                return DefaultableBoolean.True;
            else
                return DefaultableBoolean.False;
        }

        /// <summary>
        /// Converts a defaultable boolean value into a boolean value.
        /// </summary>
        /// <param name="value">The defaultable boolean value to convert.</param>
        /// <param name="setting">The <see cref="ToolWindowSetting"/> to get the value for if <paramref name="value"/> is <see cref="DefaultableBoolean.Default"/>.</param>
        /// <returns>The converted value.</returns>
        private bool DefBoolToBool(DefaultableBoolean value, ToolWindowSetting setting)
        {
            if (value == DefaultableBoolean.True)
                return true;
            else if (value == DefaultableBoolean.False)
                return false;
            else
                return this.GetToolWindowSetting(setting);
        }

        /// <summary>
        /// Handles the <see cref="NoisyList{T}.ItemAdded"/> <see cref="NoisyList{T}.ItemAddedEventHandler"/>
        /// of an <see cref="IBackendItemCollection"/>.
        /// </summary>
        /// <param name="sender">The object that generated the event.</param>
        /// <param name="e">The arguments for the event.</param>
        private void Items_ItemAdded(object sender, NoisyList<IBackendItem>.ItemAddedEventArgs e)
        {
            this.AddItem(e.Item);
        }

        /// <summary>
        /// Handles the <see cref="NoisyList{T}.ItemRangeAdded"/> <see cref="NoisyList{T}.ItemRangeAddedEventHandler"/>
        /// of an <see cref="IBackendItemCollection"/>.
        /// </summary>
        /// <param name="sender">The object that generated the event.</param>
        /// <param name="e">The arguments for the event.</param>
        private void Items_ItemRangeAdded(object sender, NoisyList<IBackendItem>.ItemRangeAddedEventArgs e)
        {
            foreach (IBackendItem item in e.Collection)
                this.AddItem(item);
        }

        /// <summary>
        /// Handles the <see cref="NoisyList{T}.ItemInserted"/> <see cref="NoisyList{T}.ItemInsertedEventHandler"/>
        /// of an <see cref="IBackendItemCollection"/>.
        /// </summary>
        /// <param name="sender">The object that generated the event.</param>
        /// <param name="e">The arguments for the event.</param>
        private void Items_ItemInserted(object sender, NoisyList<IBackendItem>.ItemInsertedEventArgs e)
        {
            this.AddItem(e.Item);
        }

        /// <summary>
        /// Handles the <see cref="NoisyList{T}.ItemRangeInserted"/> <see cref="NoisyList{T}.ItemRangeInsertedEventHandler"/>
        /// of an <see cref="IBackendItemCollection"/>.
        /// </summary>
        /// <param name="sender">The object that generated the event.</param>
        /// <param name="e">The arguments for the event.</param>
        private void Items_ItemRangeInserted(object sender, NoisyList<IBackendItem>.ItemRangeInsertedEventArgs e)
        {
            foreach (IBackendItem item in e.Collection)
                this.AddItem(item);
        }

        /// <summary>
        /// Handles the <see cref="NoisyList{T}.ItemsCleared"/> <see cref="NoisyList{T}.ItemsClearedEventHandler"/>
        /// of an <see cref="IBackendItemCollection"/>.
        /// </summary>
        /// <param name="sender">The object that generated the event.</param>
        /// <param name="e">The arguments for the event.</param>
        private void Items_ItemsCleared(object sender, NoisyList<IBackendItem>.ItemsClearedEventArgs e)
        {
            // Clearing the collection removes every item listed in the event. Each one must have
            // been added, or RemoveItem throws.
            foreach (IBackendItem item in e.Collection)
                this.RemoveItem(item);
        }

        /// <summary>
        /// Handles the <see cref="NoisyList{T}.ItemRemoved"/> <see cref="NoisyList{T}.ItemRemovedEventHandler"/>
        /// of an <see cref="IBackendItemCollection"/>.
        /// </summary>
        /// <param name="sender">The object that generated the event.</param>
        /// <param name="e">The arguments for the event.</param>
        private void Items_ItemRemoved(object sender, NoisyList<IBackendItem>.ItemRemovedEventArgs e)
        {
            this.RemoveItem(e.Item);
        }

        /// <summary>
        /// Handles the <see cref="NoisyList{T}.ItemRemovedAt"/> <see cref="NoisyList{T}.ItemRemovedAtEventHandler"/>
        /// of an <see cref="IBackendItemCollection"/>.
        /// </summary>
        /// <param name="sender">The object that generated the event.</param>
        /// <param name="e">The arguments for the event.</param>
        private void Items_ItemRemovedAt(object sender, NoisyList<IBackendItem>.ItemRemovedAtEventArgs e)
        {
            this.RemoveItem(e.Item);
        }

        /// <summary>
        /// Handles the <see cref="NoisyList{T}.RemoveAllItems"/> <see cref="NoisyList{T}.RemoveAllItemsEventHandler"/>
        /// of an <see cref="IBackendItemCollection"/>.
        /// </summary>
        /// <param name="sender">The object that generated the event.</param>
        /// <param name="e">The arguments for the event.</param>
        private void Items_RemoveAllItems(object sender, NoisyList<IBackendItem>.RemoveAllItemsEventArgs e)
        {
            foreach (IBackendItem item in e.Collection)
                this.RemoveItem(item);
        }

        /// <summary>
        /// Handles the <see cref="IBackendItem.TitleChanged"/> <see cref="TitleChangedEventHandler"/>
        /// of an <see cref="IBackendItem"/>.
        /// </summary>
        /// <param name="sender">The object that generated the event.</param>
        /// <param name="e">The arguments for the event.</param>
        private void IBackendItem_NameChanged(object sender, TitleChangedEventArgs e)
        {
            Debug.Assert(sender is IBackendItem, "The sender must be an IBackendItem!");

            // update the name
            IBackendItem item = sender as IBackendItem;
            if (item.IsTabbedDocument)
            {
                try
                {
                    // A NullReferenceException here is read as "the window cannot take a title
                    // yet". The name is then parked in delayLoadedTitles. If the item is renamed
                    // several times before that, only the newest name is kept, because later
                    // writes overwrite the earlier entry.
                    this.documentWindows[item].Text = e.NewTitle;
                }
                catch (NullReferenceException)
                {
                    // store the title for later (reread the other comment on delayLoadedTitles)

                    if (this.delayLoadedTitles == null)
                        this.delayLoadedTitles = new Dictionary<IBackendItem, string>();

                    if (this.delayLoadedTitles.ContainsKey(item))
                        this.delayLoadedTitles[item] = e.NewTitle;
                    else
                        this.delayLoadedTitles.Add(item, e.NewTitle);
                }
            }
            else
            {
                // A tool window has no delayed-title path, so renaming an item that is not in
                // toolWindows throws KeyNotFoundException.
                this.toolWindows[item].Text = e.NewTitle;
            }
        }

        /// <summary>
        /// Handles the <see cref="IBackendItem.DescriptionChanged"/> <see cref="DescriptionChangedEventHandler"/>
        /// of an <see cref="IBackendItem"/>.
        /// </summary>
        /// <param name="sender">The object that generated the event.</param>
        /// <param name="e">The arguments for the event.</param>
        private void IBackendItem_DescriptionChanged(object sender, DescriptionChangedEventArgs e)
        {
            Debug.Assert(sender is IBackendItem, "The sender must be an IBackendItem!");
            
            // Update the tooltip
            IBackendItem item = sender as IBackendItem;
            if (item.IsTabbedDocument)
            {
                // The tooltip is updated directly. An item with no window throws
                // KeyNotFoundException.
                this.documentWindows[item].ToolTipText = e.NewDescription;
            }
            else
            {
                this.toolWindows[item].ToolTipText = e.NewDescription;
            }
        }

        /// <summary>
        /// Handles the <see cref="IBackendItem.VisibleChanged"/> <see cref="EventHandler"/>
        /// of an <see cref="IBackendItem"/>.
        /// </summary>
        /// <param name="sender">The object that generated the event.</param>
        /// <param name="e">The arguments for the event.</param>
        private void IBackendItem_VisibleChanged(object sender, EventArgs e)
        {
            Debug.Assert(sender is IBackendItem, "The sender must be an IBackendItem!");

            // Same guard as in DockManager_WindowClosing. During initialization, an item's Visible
            // flag must not activate or close its tool window, or the restored layout would be
            // overridden.
            if (!this.initializing)
            {
                // activate/close the window
                IBackendItem item = sender as IBackendItem;
                if (item.IsTabbedDocument && this.documentWindows.ContainsKey(item))
                {
                    // document windows are handled through the selected document
                }
                else if (this.toolWindows.ContainsKey(item))
                {
                    // Only tool windows react to the item's Visible flag here. Document visibility
                    // follows the selected document instead.
                    if (item.Visible)
                        this.toolWindows[item].Activate();
                    else
                        this.toolWindows[item].Close();
                }
            }
        }

        /// <summary>
        /// Handles the got focus event of a <see cref="TabbedMdiWindow"/>.
        /// </summary>
        /// <param name="sender">The object that generated the event.</param>
        /// <param name="e">The arguments for the event.</param>
        private void Window_GotFocus(object sender, EventArgs e)
        {
            // put the clicking/focusing forward to the control on the window
            TabbedMdiWindow window = sender as TabbedMdiWindow;
            this.OnWindowFocused(this.GetItemFromWindow(window));
            // Focus on the dock window is passed on to every hosted control. With several
            // children, the last one selected keeps the focus.
            foreach (Control control in window.Controls)
                control.Select();
        }

        /// <summary>
        /// Handles the location changed event of the tabbed mdi container.
        /// </summary>
        /// <param name="sender">The object that generated the event.</param>
        /// <param name="e">The arguments for the event.</param>
        private void TabbedMdiRootContainer_LocationChanged(object sender, EventArgs e)
        {
            if (this.TabContainerLocationChanged != null)
                this.TabContainerLocationChanged.Invoke(sender, e);
        }

        /// <summary>
        /// Handles the resize event of the tabbed mdi container.
        /// </summary>
        /// <param name="sender">The object that generated the event.</param>
        /// <param name="e">The arguments for the event.</param>
        private void TabbedMdiRootContainer_Resize(object sender, EventArgs e)
        {
            if (this.TabContainerResize != null)
                this.TabContainerResize.Invoke(sender, e);
        }

        /// <summary>
        /// Handles the <see cref="DockManager.SelectedDocumentChanged"/> <see cref="TabbedMdiWindowEventHandler"/> event.
        /// </summary>
        /// <param name="sender">The object that generated the event.</param>
        /// <param name="e">The arguments for the event.</param>
        private void DockManager_SelectedDocumentChanged(object sender, TabbedMdiWindowEventArgs e)
        {
            // delay loading stuff that MIGHT have been loaded before the controls was added
            // we just must make sure the correct title is set BEFORE the backenditem is shown (VisibleChanged)
            // because the title is also changed in there...
            if (this.dockManager1.SelectedDocument != null && this.delayLoadedTitles != null)
            {
                // Every key stored in delayLoadedTitles must still have an entry in
                // documentWindows when this runs, or the indexer throws KeyNotFoundException. The
                // stored value goes to TitleBarText, not to Text as in IBackend_NameChanged.
                foreach (KeyValuePair<IBackendItem, string> item in this.delayLoadedTitles)
                    this.documentWindows[item.Key].TitleBarText = item.Value;
                // The pending titles are applied once, on the first selection change that has a
                // selected document. After that the dictionary is set to null and this block never
                // runs again.
                this.delayLoadedTitles = null;
            }

            // The event carries the item of the newly selected window, which is null when no
            // document is selected or the window is not one of ours.
            if (this.SelectedDocumentChanged != null)
                this.SelectedDocumentChanged(this, new SelectedDocumentChangedEventArgs(this.GetItemFromWindow(e.TabbedMdiWindow)));
        }

        /// <summary>
        /// Handles the <see cref="DockManager.WindowClosing"/> <see cref="TabbedMdiWindowClosingEventHandler"/> event.
        /// </summary>
        /// <param name="sender">The object that generated the event.</param>
        /// <param name="e">The arguments for the event.</param>
        private void DockManager_WindowClosing(object sender, TabbedMdiWindowClosingEventArgs e)
        {
            IBackendItem item = this.GetItemFromWindow(e.TabbedMdiWindow);

            if (item != null)
            {
                // close the DocumentWindow and Control in the BackendItem
                if (!this.initializing)
                {
                    if (item.IsTabbedDocument)
                    {
                        // Only tabbed documents ask the backend for permission. Setting Cancel to
                        // true keeps the window open. Tool windows close without this check and
                        // stay in backend.Items.
                        e.Cancel = !this.backend.ItemCanClose(item);
                        if (!e.Cancel)
                        {
                            // Removing the item from the backend raises ItemRemoved, which reaches
                            // RemoveItem. That disposes this DocumentWindow and drops it from
                            // documentWindows while the dock manager is still inside its closing
                            // event.
                            this.backend.Items.Remove(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the <see cref="DockManager.WindowClosed"/> <see cref="TabbedMdiWindowEventHandler"/> event.
        /// </summary>
        /// <param name="sender">The object that generated the event.</param>
        /// <param name="e">The arguments for the event.</param>
        private void DockManager_WindowClosed(object sender, TabbedMdiWindowEventArgs e)
        {
            IBackendItem item = this.GetItemFromWindow(e.TabbedMdiWindow);
            this.OnWindowEvent(this.WindowClosed, item);

            // A closed window is reported as no longer active. The matching true comes from
            // DockManager_WindowActivated.
            if (item is IBackendItemNotifications)
            {
                ((IBackendItemNotifications)item).OnIsActiveChanged(false);
            }
        }

        /// <summary>
        /// Handles the <see cref="DockManager.WindowActivated"/> <see cref="TabbedMdiWindowEventHandler"/>
        /// of a <see cref="DockManager"/>.
        /// </summary>
        /// <param name="sender">The object that generated the event.</param>
        /// <param name="e">The arguments for the event.</param>
        private void DockManager_WindowActivated(object sender, TabbedMdiWindowEventArgs e)
        {
            IBackendItem item = this.GetItemFromWindow(e.TabbedMdiWindow);
            this.OnWindowEvent(this.WindowActivated, item);

            if (item is IBackendItemNotifications)
            {
                ((IBackendItemNotifications)item).OnIsActiveChanged(true);
            }
        }

        /// <summary>
        /// Handles the closing event of the form.
        /// </summary>
        /// <param name="sender">The object that generated the event.</param>
        /// <param name="e">The arguments for the event.</param>
        private void Form_FormClosing(object sender, FormClosingEventArgs e)
        {
            // save the layout stuff of the toolwindows with the current state of the iBackendItems
            if (this.LayoutFilePath != null)
            {
                if (!Directory.Exists(Path.GetDirectoryName(this.LayoutFilePath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(this.LayoutFilePath));
                }
                if (Directory.Exists(Path.GetDirectoryName(this.LayoutFilePath)))
                {
                    this.dockManager1.SaveToolWindowLayoutToFile(this.LayoutFilePath);
                }
            }

            // save the settings here
            // because VSPro is still accessing the Location and Size properties after
            // we disposed of the components (i.e. the underlying ActiPro form)
            // to save the position of the UIForm into the layout file (but we already saved the settings there!)
            if (this.SettingsFilePath != null)
            {
                // The settings are written here, while Location, Size and RestoreBounds still
                // reflect the live form.
                this.SaveWindowSettings();
            }
        }

        private void TabbedMdiRootContainer_DragEnter(object sender, DragEventArgs e)
        {
            // The sender passed on is the tabbed MDI root container, not this form.
            if (TabContainerDragEnter != null) TabContainerDragEnter(sender, e);
        }
        private void TabbedMdiRootContainer_DragOver(object sender, DragEventArgs e)
        {
            if (TabContainerDragOver != null) TabContainerDragOver(sender, e);
        }

        private void TabbedMdiRootContainer_DragLeave(object sender, EventArgs e)
        {
            if (TabContainerDragLeave != null) TabContainerDragLeave(sender, e);
        }

        private void TabbedMdiRootContainer_DragDrop(object sender, DragEventArgs e)
        {
            if (TabContainerDragDrop != null) TabContainerDragDrop(sender, e);
        }
        private void TabbedMdiRootContainer_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            if (TabContainerQueryContinueDrag != null) TabContainerQueryContinueDrag(sender, e);
        }
        private void TabbedMdiRootContainer_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            if (TabContainerGiveFeedback != null) TabContainerGiveFeedback(sender, e);
        }

        private void TabbedUIForm_RightToLeftChanged(object sender, EventArgs e)
        {
            if (this.RightToLeft == RightToLeft.Yes)
            {
                // Tabs align far in RTL so the close button sits on the left.
                this.dockManager1.TabbedMdiTabsAlignNear = false;
                this.dockManager1.WindowContextMenu += DockManager_WindowContextMenu;
                this.dockManager1.ActiveFilesContextMenu += DockManager_ActiveFilesContextMenu;
                this.dockManager1.DockRenderer = new RTLVisualStudio2005DockRenderer();
                this.dockManager1.TabbedMdiContainerTabStripRenderer = new RTLVisualStudio2005DocumentWindowTabStripRenderer();
                this.dockManager1.ToolWindowContainerTabStripRenderer = new RTLVisualStudio2005ToolWindowTabStripRenderer();
                // A new menu is created on each switch to RTL. Leaving RTL sets it to null, and
                // the handlers that use it are unsubscribed at the same time.
                this.feignedActiproContextMenu = new ContextMenuStrip();
                this.feignedActiproContextMenu.RightToLeft = RightToLeft.Yes;
            }
            else
            {
                this.dockManager1.TabbedMdiTabsAlignNear = true;
                this.dockManager1.WindowContextMenu -= DockManager_WindowContextMenu;
                this.dockManager1.ActiveFilesContextMenu -= DockManager_ActiveFilesContextMenu;
                this.dockManager1.DockRenderer = new VisualStudio2005DockRenderer();
                this.dockManager1.TabbedMdiContainerTabStripRenderer = new VisualStudio2005DocumentWindowTabStripRenderer();
                this.dockManager1.ToolWindowContainerTabStripRenderer = new VisualStudio2005ToolWindowTabStripRenderer();
                this.feignedActiproContextMenu = null;
            }
        }

        /// <summary>
        /// Handles the periodic timer event used to notifying subcomponents that they are not currently visible.
        /// </summary>
        /// <param name="sender">The object that generated the event.</param>
        /// <param name="e">The arguments for the event.</param>
        private void VisibilityNotificationTimer_Tick(object sender, EventArgs e)
        {
            if (this.Backend != null)
            {
                foreach (IBackendItem item in this.Backend.Items)
                {
                    if (item is IBackendItemNotifications)
                    {
                        if (this.visibleStates.ContainsKey(item))
                        {
                            bool isVisible = this.IsVisible(item);
                            if (isVisible != this.visibleStates[item])
                            {
                                this.visibleStates[item] = isVisible;
                                ((IBackendItemNotifications)item).OnIsVisibleChanged(isVisible);
                                this.OnWindowEvent(this.WindowVisibilityChanged, item);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region windows form designer

        private System.ComponentModel.IContainer components = null;
        private ActiproSoftware.UIStudio.Dock.DockManager dockManager1;
        private System.Windows.Forms.ToolStripContainer toolStripContainer1;
        private BufferControl dockManagerParent;

        /// <summary>
        /// HostContainerControl is first set to the form and later to dockManagerParent. The later
        /// assignment, the buffer panel inside the tool-strip container, is the one that sticks.
        /// </summary>
        private void InitializeComponent()
        {
            this.dockManager1 = new ActiproSoftware.UIStudio.Dock.DockManager();
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();

            ActiproSoftware.UIStudio.Dock.VisualStudio2005DockRenderer visualStudio2005DockRenderer1 = new ActiproSoftware.UIStudio.Dock.VisualStudio2005DockRenderer();
            ActiproSoftware.Drawing.MultiColorLinearGradient multiColorLinearGradient1 = new ActiproSoftware.Drawing.MultiColorLinearGradient();
            ActiproSoftware.Drawing.MultiColorLinearGradient multiColorLinearGradient2 = new ActiproSoftware.Drawing.MultiColorLinearGradient();
            ActiproSoftware.UIStudio.TabStrip.VisualStudio2005DocumentWindowTabStripRenderer visualStudio2005DocumentWindowTabStripRenderer1 = new ActiproSoftware.UIStudio.TabStrip.VisualStudio2005DocumentWindowTabStripRenderer();
            ActiproSoftware.Drawing.MultiColorLinearGradient multiColorLinearGradient3 = new ActiproSoftware.Drawing.MultiColorLinearGradient();
            ActiproSoftware.Drawing.MultiColorLinearGradient multiColorLinearGradient4 = new ActiproSoftware.Drawing.MultiColorLinearGradient();
            ActiproSoftware.UIStudio.TabStrip.VisualStudio2005ToolWindowTabStripRenderer visualStudio2005ToolWindowTabStripRenderer1 = new ActiproSoftware.UIStudio.TabStrip.VisualStudio2005ToolWindowTabStripRenderer();
            ActiproSoftware.Drawing.MultiColorLinearGradient multiColorLinearGradient5 = new ActiproSoftware.Drawing.MultiColorLinearGradient();
            ActiproSoftware.Drawing.MultiColorLinearGradient multiColorLinearGradient6 = new ActiproSoftware.Drawing.MultiColorLinearGradient();
            this.dockManagerParent = new Obnevio.Project.TabbedUI.BufferControl();

            ((System.ComponentModel.ISupportInitialize)(this.dockManager1)).BeginInit();
            this.SuspendLayout();
            //
            // dockManager1
            //
            multiColorLinearGradient1.Angle = 90F;
            multiColorLinearGradient1.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(203)))), ((int)(((byte)(136)))));
            multiColorLinearGradient1.IntermediateColors = new ActiproSoftware.Drawing.LinearGradientColorPosition[] {
                new ActiproSoftware.Drawing.LinearGradientColorPosition(System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(225)))), ((int)(((byte)(172))))), 0.5F)};
            multiColorLinearGradient1.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(222)))));
            visualStudio2005DockRenderer1.DockContainerTitleBarButtonHotBackgroundFill = multiColorLinearGradient1;
            multiColorLinearGradient2.Angle = 90F;
            multiColorLinearGradient2.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(223)))), ((int)(((byte)(154)))));
            multiColorLinearGradient2.IntermediateColors = new ActiproSoftware.Drawing.LinearGradientColorPosition[] {
                new ActiproSoftware.Drawing.LinearGradientColorPosition(System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(177)))), ((int)(((byte)(109))))), 0.5F)};
            multiColorLinearGradient2.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(128)))), ((int)(((byte)(62)))));
            visualStudio2005DockRenderer1.DockContainerTitleBarButtonHotPressedBackgroundFill = multiColorLinearGradient2;
            this.dockManager1.DockRenderer = visualStudio2005DockRenderer1;
            this.dockManager1.HostContainerControl = this;
            this.dockManager1.NextWindowNavigationEnabled = true;
            multiColorLinearGradient3.Angle = 90F;
            multiColorLinearGradient3.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(203)))), ((int)(((byte)(136)))));
            multiColorLinearGradient3.IntermediateColors = new ActiproSoftware.Drawing.LinearGradientColorPosition[] {
                new ActiproSoftware.Drawing.LinearGradientColorPosition(System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(225)))), ((int)(((byte)(172))))), 0.5F)};
            multiColorLinearGradient3.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(222)))));
            visualStudio2005DocumentWindowTabStripRenderer1.TabStripButtonHotBackgroundFill = multiColorLinearGradient3;
            multiColorLinearGradient4.Angle = 90F;
            multiColorLinearGradient4.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(223)))), ((int)(((byte)(154)))));
            multiColorLinearGradient4.IntermediateColors = new ActiproSoftware.Drawing.LinearGradientColorPosition[] {
                new ActiproSoftware.Drawing.LinearGradientColorPosition(System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(177)))), ((int)(((byte)(109))))), 0.5F)};
            multiColorLinearGradient4.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(128)))), ((int)(((byte)(62)))));
            visualStudio2005DocumentWindowTabStripRenderer1.TabStripButtonHotPressedBackgroundFill = multiColorLinearGradient4;
            this.dockManager1.TabbedMdiContainerTabStripRenderer = visualStudio2005DocumentWindowTabStripRenderer1;
            this.dockManager1.TabbedMdiMaximumTabExtent = 150;
            multiColorLinearGradient5.Angle = 90F;
            multiColorLinearGradient5.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(203)))), ((int)(((byte)(136)))));
            multiColorLinearGradient5.IntermediateColors = new ActiproSoftware.Drawing.LinearGradientColorPosition[] {
                new ActiproSoftware.Drawing.LinearGradientColorPosition(System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(225)))), ((int)(((byte)(172))))), 0.5F)};
            multiColorLinearGradient5.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(222)))));
            visualStudio2005ToolWindowTabStripRenderer1.TabStripButtonHotBackgroundFill = multiColorLinearGradient5;
            multiColorLinearGradient6.Angle = 90F;
            multiColorLinearGradient6.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(223)))), ((int)(((byte)(154)))));
            multiColorLinearGradient6.IntermediateColors = new ActiproSoftware.Drawing.LinearGradientColorPosition[] {
                new ActiproSoftware.Drawing.LinearGradientColorPosition(System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(177)))), ((int)(((byte)(109))))), 0.5F)};
            multiColorLinearGradient6.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(128)))), ((int)(((byte)(62)))));
            visualStudio2005ToolWindowTabStripRenderer1.TabStripButtonHotPressedBackgroundFill = multiColorLinearGradient6;
            this.dockManager1.ToolWindowContainerTabStripRenderer = visualStudio2005ToolWindowTabStripRenderer1;
            // 
            // toolStripContainer1
            // 
            this.dockManagerParent.Dock = DockStyle.Fill;
            this.toolStripContainer1.ContentPanel.Controls.Add(this.dockManagerParent);
            this.dockManager1.HostContainerControl = this.dockManagerParent;
            this.toolStripContainer1.Location = new Point(0, 0);
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.Size = new Size(292, 266);
            this.toolStripContainer1.ContentPanel.Size = new Size(292, 241);
            this.toolStripContainer1.Text = "toolStripContainer1";
            this.toolStripContainer1.TabIndex = 0;
            this.toolStripContainer1.Dock = DockStyle.Fill;
            this.Controls.Add(this.toolStripContainer1);
            // 
            // TabbedUIForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(656, 444);
            this.Name = "TabbedUIForm";
            this.Text = "Form1";
            ((System.ComponentModel.ISupportInitialize)(this.dockManager1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
