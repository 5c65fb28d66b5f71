/*
 * Hosts a list of ViewerPanel controls and shows at most two of them, one on each side of a
 * SplitContainer. ViewItem is the main path: it picks a designer, keeps only the registered panels
 * whose keys are requested, and lets the designer initialize them and choose the pair to show. It
 * then places that pair, applies the visibility options and uninitializes every panel left out.
 * Panels enter through Add or Insert, which initialize them, and list event handlers record them
 * in a key map. Layout, toolbar and service members work on the shared split container, the two
 * placeholder panels and a lazily built ServiceContainer.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.Collections;
using Obnevio.Project;

namespace Obnevio.UI.Viewer
{
    /// <summary>
    /// Provides a standard item viewer. 
	/// </summary>
    [ToolboxItem(false)]
    public partial class Viewer : BackendUserControl, IViewer, IList<ViewerPanel>, IViewerLayoutDesign, IBackendItem, IServiceProvider
    {
        /// <summary>
        /// Shared zero-length array that DefaultPanels returns when no keys were set, so callers
        /// can loop over the result without a null check.
        /// </summary>
        internal static string[] EmptyPanels = new string[0];
        /// <summary>
        /// Keys of the panels ViewItem considers when its options give no panel list; null is
        /// reported as EmptyPanels.
        /// </summary>
        private string[] defaultPanels;

        #region Initialization
        /// <summary>
        /// Initializes a new instance of the Viewer class.
        /// </summary>
        public Viewer()
        {
            // Creates splitContainer1, so it must run before any statement that touches the split
            // container or its sides.
            InitializeComponent();
            Key = "Item Viewer";

            this.IsTabbedDocument = true;


            // Gives the two placeholders distinct names; ViewerPanel.Key falls back to Name when
            // no custom key is set.
            defaultLeftPanel.Name = "LeftPanel";
            defaultRightPanel.Name = "RightPanel";

            // The panels field initializer has already run, so the list exists here; from now on
            // every added or inserted panel is also recorded in keyMap.
            panels.ItemAdded += new NoisyList<ViewerPanel>.ItemAddedEventHandler(panels_ItemAdded);
            panels.ItemInserted += new NoisyList<ViewerPanel>.ItemInsertedEventHandler(panels_ItemInserted);
        }

        protected override void OnLoad(EventArgs e)
        {
            // Registers the derived class's standard panels before the base load processing runs,
            // so the panels already exist when that processing happens.
            LoadStandardPanels();
            base.OnLoad(e);
        }
        #endregion

        /// <summary>
        /// Built on first access to the ServiceContainer property, not in the constructor.
        /// </summary>
        ServiceContainer sc;
        /// <summary>
        /// Designer chosen by the latest ViewItem call; each call resets it before picking a new
        /// one.
        /// </summary>
        ViewItemDesigner designer;

        #region Members
        /// <summary>
        /// All registered panels in the order they were added; FindPanel and GetService(true) scan
        /// in this order, so the first match wins.
        /// </summary>
        NoisyList<ViewerPanel> panels = new NoisyList<ViewerPanel>();

        /// <summary>
        /// Placeholders that fill a side holding no real panel; InternalRetrievePanel and
        /// IsDefaultPanel treat them as no panel at all.
        /// </summary>
        ViewerPanel defaultLeftPanel = new EmptyViewerPanel();
        ViewerPanel defaultRightPanel = new EmptyViewerPanel();
        List<ViewerPanel> viewablePanels = new List<ViewerPanel>();
        /// <summary>
        /// When true, ViewItem puts its designer-chosen pair on opposite sides, and the
        /// InvertPanels setter swaps the panels shown now.
        /// </summary>
        bool arePanelsInverted = false;
        #endregion

        #region Options

        /// <summary>
        /// Options passed to the last ViewItem call, kept by reference; null if that call had none.
        /// </summary>
        ViewerOptions currentOptions;

        /// <summary>
        /// Gets the currently used options.
        /// </summary>
        public ViewerOptions CurrentOptions
        {
            get
            {
                // Before returning, the getter writes the current collapse state into the stored
                // options object. A caller that holds the same object sees it change.
                if (currentOptions != null)
				{ 
					UpdateOptions(currentOptions);
				}
                return currentOptions;
            }
        }

        /// <summary>
        /// Updates the provided options with information from current state of the viewer
        /// </summary>
        /// <param name="options"></param>
        protected virtual void UpdateOptions(ViewerOptions options)
        {
            // Visible means not collapsed, so a side collapsed by ShowPanel1 or ShowPanel2 reports
            // false here.
            options.Panel1Visible = ((IViewerLayoutDesign)this).Panel1Visible;
            options.Panel2Visible = ((IViewerLayoutDesign)this).Panel2Visible;
        }

        /// <summary>
        /// Method used to create ViewerOptions instance or to supply derived class implementations
        /// </summary>
        public virtual ViewerOptions CreateDefaultOptions()
        {
            // ViewItem calls this only when it was given null options, so the designer calls
            // always receive an object.
            return new ViewerOptions(this);
        }
        #endregion

        #region IList<ViewerPanel> Members


        /// <summary>
        /// Gets the panel with the supplied key or null if panel not available.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public ViewerPanel this[string key]
        {
            get
            {
                // Same linear, case-insensitive lookup as FindPanel; returns null for an unknown
                // key.
                return FindPanel(key);
            }
        }

        /// <summary>
        /// Gets the panel with the supplied key or null if panel not available.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public ViewerPanel FindPanel(string key)
        {
            foreach (ViewerPanel panel in panels)
            {
                // Invariant-culture comparison that ignores case, so "Details" matches a panel
                // keyed "details". String.Compare treats two nulls as equal, so a null key can
                // match only a panel whose Key is null.
                if (String.Compare(panel.Key, key, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    return panel;
                }
            }
            return null;
        }

        public int IndexOf(ViewerPanel item)
        {
            return panels.IndexOf(item);
        }

        public void Insert(int index, ViewerPanel item)
        {
            // Insert initializes the panel with the viewer itself as provider, while Add passes
            // ServiceContainer. The panel is marked available before it enters the list.
            item.Initialize(this, this);
            panels.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            panels.RemoveAt(index);
        }

        public ViewerPanel this[int index]
        {
            get
            {
                return panels[index];
            }
            set
            {
                // A panel cannot be replaced by index; Add and Insert are the only ways in, and
                // both initialize the panel.
                throw ER.NewNotSupportedException();
            }
        }

        #endregion

        #region ICollection<ViewerPanel> Members

        public void Add(ViewerPanel item)
        {

            // The first Add forces the ServiceContainer to be created, which registers this viewer
            // as IViewer before any panel sees the provider.
            item.Initialize(ServiceContainer, this);
            panels.Add(item);
        }

        public void Clear()
        {
            panels.Clear();
        }

        public bool Contains(ViewerPanel item)
        {
            return panels.Contains(item);
        }

        public void CopyTo(ViewerPanel[] array, int arrayIndex)
        {
            panels.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return panels.Count; }
        }

        public bool IsReadOnly
        {
            // Reported as writable even though the index setter throws; Add, Insert, Remove and
            // Clear all work.
            get { return false; }
        }

        public bool Remove(ViewerPanel item)
        {
            return panels.Remove(item);
        }
        #endregion

        #region IEnumerable<ViewerPanel> Members

        public IEnumerator<ViewerPanel> GetEnumerator()
        {
            return panels.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return panels.GetEnumerator();
        }

        #endregion
        
        #region IViewerLayoutDesign Members

        #region Horizontal layout

        bool IViewerLayoutDesign.HorizontalLayout
        {
            get
            {
                // Side-by-side panels need a vertical splitter, which SplitContainer calls
                // Vertical orientation, so horizontal layout maps to Orientation.Vertical.
                return splitContainer1.Orientation == Orientation.Vertical;
            }
            set
            {
                // An InvalidOperationException from the orientation change is swallowed, so this
                // setter reports no failure to the caller.
                try
                {
                    if (value)
                    {
                        splitContainer1.Orientation = Orientation.Vertical;
                    }
                    else
                    {
                        splitContainer1.Orientation = Orientation.Horizontal;
                    }
                }
                catch (InvalidOperationException)
                {
                }
            }
        }
        #endregion

        #region Panel1
        bool IViewerLayoutDesign.Panel1Fixed
        {
            get
            {
                // FixedPanel holds a single value, so Panel1Fixed and Panel2Fixed are never both
                // true.
                return splitContainer1.FixedPanel == FixedPanel.Panel1;
            }
            set
            {
                if (value)
                {
                    splitContainer1.FixedPanel = FixedPanel.Panel1;
                }
                else
                {
                    // Clearing the flag resets to None only when Panel2 isn't the fixed one. With
                    // FixedPanel set to Panel2, assigning false here leaves Panel2 fixed.
                    if (splitContainer1.FixedPanel != FixedPanel.Panel2)
                    {
                        splitContainer1.FixedPanel = FixedPanel.None;
                    }
                }
            }
        }
        #endregion
        #region Panel2

        bool IViewerLayoutDesign.Panel2Fixed
        {
            get
            {
                return splitContainer1.FixedPanel == FixedPanel.Panel2;
            }
            set
            {
                if (value)
                {
                    splitContainer1.FixedPanel = FixedPanel.Panel2;
                }
                else
                {
                    // Mirror of Panel1Fixed: clearing this flag does not unfix Panel1.
                    if (splitContainer1.FixedPanel != FixedPanel.Panel1)
                    {
                        splitContainer1.FixedPanel = FixedPanel.None;
                    }
                }
            }
        }
        #endregion

        bool IViewerLayoutDesign.Panel1Visible
        {
            get
            {
                return !splitContainer1.Panel1Collapsed;
            }
            set
            {
                splitContainer1.Panel1Collapsed = !value;
            }
        }
        bool IViewerLayoutDesign.Panel2Visible
        {
            get
            {
                return !splitContainer1.Panel2Collapsed;
            }
            set
            {
                splitContainer1.Panel2Collapsed = !value;
            }
        }

        int IViewerLayoutDesign.SplitterDistance
        {
            get
            {
                return splitContainer1.SplitterDistance;
            }
            set
            {
                splitContainer1.SplitterDistance = value;
            }
        }

        bool IViewerLayoutDesign.InvertPanels
        {
            get
            {
                return arePanelsInverted;
            }
            set
            {
                // Acts only on a real change, so assigning the current value again does not swap
                // the panels back.
                if (arePanelsInverted != value)
                {
                    arePanelsInverted = value;
                    InvertPanels();
                }
            }
        }

        void InvertPanels()
        {
            // Panel1 and Panel2 return null for placeholders. If side 1 shows A and side 2 a
            // placeholder, the swap collapses side 1 and shows A on side 2.
            ViewerPanel first = Panel1;
            ViewerPanel second = Panel2;
            // Nothing to swap when neither side holds a real panel.
            if (first == null && second == null)
            {
                return;
            }
            // Both sides change inside one suspended layout, so the split container isn't laid out
            // between the two moves.
            splitContainer1.SuspendLayout();
            ShowPanel1(second);
            ShowPanel2(first);
            splitContainer1.ResumeLayout();
        }

        #region SetViewerPanel methods

        /// <summary>
        /// Gets or sets the viewer panel displayed in the left (if horizontal layout) or upper (if vertical layout) panel.
        /// </summary>
        public ViewerPanel Panel1
        {
            get
            {
                // Returns the first real panel on side 1, or null when the side is empty or holds
                // only the placeholder.
                return InternalRetrievePanel(splitContainer1.Panel1);
            }
            set
            {
                // Null puts the placeholder back but leaves the side's collapse state as it was,
                // unlike ShowPanel1 with null, which collapses it.
                if (value == null)
                {
                    InternalSetViewerPanel(splitContainer1.Panel1, defaultLeftPanel);
                }
                else
                {
                    InternalSetViewerPanel(splitContainer1.Panel1, value);
                }
            }

        }

        /// <summary>
        /// Gets or sets the viewer panel displayed in the right (if horizontal layout) or lower (if vertical layout) panel.
        /// </summary>
        public ViewerPanel Panel2
        {
            get
            {
                return InternalRetrievePanel(splitContainer1.Panel2);
            }
            set
            {
                if (value == null)
                {
                    InternalSetViewerPanel(splitContainer1.Panel2, defaultRightPanel);
                }
                else
                {
                    InternalSetViewerPanel(splitContainer1.Panel2, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the key of panel in the left (if horizontal layout) or upper (if vertical layout) panel.
        /// </summary>
        public string Panel1Key
        {
            get
            {
                ViewerPanel panel;
                // Null when side 1 holds only the placeholder or nothing.
                if ((panel = Panel1) != null)
                {
                    return panel.Key;
                }
                return null;
            }
            set
            {
                // An unknown key makes FindPanel return null, so setting Panel1Key to a key that
                // no panel has puts the placeholder on side 1.
                Panel1 = FindPanel(value);
            }
        }

        /// <summary>
        /// Gets or sets the key of panel in the right (if horizontal layout) or lower (if vertical layout) panel.
        /// </summary>
        public string Panel2Key
        {
            get
            {
                ViewerPanel panel;
                if ((panel = Panel2) != null)
                {
                    return panel.Key;
                }
                return null;
            }
            set
            {
                // Same as Panel1Key: an unknown key clears side 2 to its placeholder.
                Panel2 = FindPanel(value);
            }
        }

        #endregion

        public virtual string[] DefaultPanels
        {
            get
            {
                // The getter never returns null, so ViewItem can pass the result straight to
                // FindViewablePanels.
                if (defaultPanels == null)
                {
                    return EmptyPanels;
                }
                return defaultPanels;
            }
            set
            {
                defaultPanels = value;
            }
        }

        /// <summary>
        /// Matches ViewItem's signature so the call can be marshaled onto the control's thread.
        /// </summary>
        private delegate void ViewItemDelegate(object item, ViewerOptions options);
        
        public void ViewItem(object item, ViewerOptions options)
        {
            // From a thread other than the UI thread, the call is re-posted to the control's
            // thread. With AsyncInvoke, BeginInvoke returns at once; otherwise Invoke blocks until
            // the UI thread has finished. The return makes the body below run only on the UI
            // thread.
            if (InvokeRequired)
            {
                if (options != null && options.AsyncInvoke)
                {
                    BeginInvoke(new ViewItemDelegate(ViewItem), new object[] { item, options });
                }
                else
                {
                    Invoke(new ViewItemDelegate(ViewItem), new object[] { item, options });
                }
                return;
            }
            // DefaultPanels is the fallback; options.Panels replaces it only when it has at least
            // one key.
            string[] currentPanels = DefaultPanels;
            designer = null;
            currentOptions = options;
            if (options != null)
            {
                // Designer order: options.CustomDesigner, then ViewItemDesigner.Create(item), then
                // this viewer's CreateDefaultViewDesigner. The last two are tried only when
                // options is not null. With null options, ViewItemDesigner.CreateDefault is the
                // only choice.
                designer = options.CustomDesigner;
                if (options.Panels != null && options.Panels.Length > 0)
                {
                    currentPanels = options.Panels;
                }
                if (designer == null)
                {
                    designer = ViewItemDesigner.Create(item);
                }
                if (designer == null)
                {
                    designer = CreateDefaultViewDesigner(item);
                }
            }
            if (designer == null)
            {
                designer = ViewItemDesigner.CreateDefault(item);
            }
            designer.Initialize(this);
            // Viewable panels come in the order of the requested keys, and unknown keys are
            // dropped. A key listed twice yields the same panel twice, so the loop below hands it
            // to the designer twice.
            List<ViewerPanel> viewable = FindViewablePanels(currentPanels);
            List<ViewerPanel> nonViewable = new List<ViewerPanel>();
            // Real panels shown now, the starting candidates for the new display.
            ViewerPanel actualPanel1 = Panel1;
            ViewerPanel actualPanel2 = Panel2;
            // Every registered panel not requested this time is queued for uninitialization. If it
            // is on screen now, it is dropped from the candidate pair, so it cannot stay
            // displayed.
            foreach (ViewerPanel panel in panels)
            {
                if (!viewable.Contains(panel))
                {
                    nonViewable.Add(panel);
                    if (actualPanel1 == panel)
                    {
                        actualPanel1 = null;
                    }
                    if (actualPanel2 == panel)
                    {
                        actualPanel2 = null;
                    }
                }
            }

            // From here on, options is not null.
            if (options == null)
            {
                options = CreateDefaultOptions();
            }
            // Whatever ActualPanel keys the caller set are overwritten with the keys of the
            // surviving candidates. The designer calls that follow receive these keys in options.
            options.ActualPanel1 = actualPanel1 != null ? actualPanel1.Key : null;
            options.ActualPanel2 = actualPanel2 != null ? actualPanel2.Key : null;
            designer.BeforePanelsInitialized(this, options);
            foreach (ViewerPanel panel in viewable)
            {
                // A panel uninitialized by an earlier call, because it wasn't requested then, is
                // initialized again with the viewer as provider before the designer sees it.
                if (!panel.IsAvailable)
                {
                    panel.Initialize(this, this);
                }
                designer.InitializePanel(panel, options);
            }
            designer.AfterPanelsInitialized(this, options);
            bool panelsSwitched = false;
            // Side 1 is chosen again when it has no candidate or when options names a different
            // key. The != test is case-sensitive: a candidate "Grid" with options naming "grid"
            // passes the test, and the case-insensitive search below finds Grid again.
            if (actualPanel1 == null ||
                IsDefaultPanel(actualPanel1) ||
                (options.ActualPanel1 != null && actualPanel1.Key != options.ActualPanel1))
            {
                if (String.IsNullOrEmpty(options.ActualPanel1))
                {
                    // When options names nothing, the designer picks from the viewable panels. If
                    // its pick has the same key as the side 2 candidate, side 2 is cleared so that
                    // one panel isn't shown twice. Otherwise panelsSwitched is set.
                    actualPanel1 = designer.GetDefaultPanel1(viewable);
                    if (actualPanel2 != null && actualPanel1.Key == actualPanel2.Key)
                    {
                        actualPanel2 = null;
                        options.ActualPanel2 = null;
                    }
                    else panelsSwitched = true;
                }
                else
                {
                    foreach (ViewerPanel ap in viewable)
                    {
                        // Ignore-case comparison using the current culture, while FindPanel uses
                        // the invariant culture. If the named key isn't among the viewable panels,
                        // actualPanel1 keeps its earlier value, which may be null.
                        if (String.Compare(ap.Key, options.ActualPanel1, true) == 0)
                        {
                            actualPanel1 = ap;
                            break;
                        }
                    }
                }
            }
            if (actualPanel2 == null ||
                IsDefaultPanel(actualPanel2) ||
                (options.ActualPanel2 != null && actualPanel2.Key != options.ActualPanel2))
            {
                if (String.IsNullOrEmpty(options.ActualPanel2))
                {
                    // Any pick made by the designer for side 2 marks the pair as switched, so
                    // inversion can apply below.
                    actualPanel2 = designer.GetDefaultPanel2(viewable);
                    panelsSwitched = true;
                }
                else
                {
                    foreach (ViewerPanel ap in viewable)
                    {
                        if (String.Compare(ap.Key, options.ActualPanel2, true) == 0)
                        {
                            actualPanel2 = ap;
                            break;
                        }
                    }
                }
            }
            // With nothing to show, the split container is hidden and the designer's empty color
            // fills the viewer.
            if (actualPanel1 == null && actualPanel2 == null)
            {
                splitContainer1.Visible = false;
                BackColor = designer.EmptyBackColor;
            }
            else
            {
                BackColor = DefaultContainerBackColor;

                splitContainer1.SuspendLayout();

                // Inversion applies only when a designer default was picked in this call. With
                // both sides picked that way as A and B while inverted, B goes on side 1 and A on
                // side 2. Panels kept from the earlier display or named in options stay on their
                // sides.
                if (arePanelsInverted && panelsSwitched)
                {
                    ShowPanel1(actualPanel2);
                    ShowPanel2(actualPanel1);
                }
                else
                {
                    ShowPanel1(actualPanel1);
                    ShowPanel2(actualPanel2);
                }
                // ApplyViewOptions reads Panel1 and Panel2, so it must run after both sides are
                // filled. It may hide the split container, which the next line makes visible
                // again.
                ApplyViewOptions(options);
                splitContainer1.Visible = true;

                splitContainer1.ResumeLayout();
            }
            // Runs after the display is settled, marking each panel that wasn't requested as
            // unavailable and calling its OnUninitialize.
            foreach (ViewerPanel panel in nonViewable)
            {
                panel.Uninitialize();
            }
        }

        /// <summary>
        /// Override this method to customize viewer options used while initializing
        /// this viewer.
        /// </summary>
        /// <param name="options"></param>
        protected virtual void ApplyViewOptions(ViewerOptions options)
        {
            if (options != null)
            {
                // A side is forced visible when the other side has no real panel. For example,
                // Panel1Visible false with side 2 empty still shows side 1.
                bool op1vis = options.Panel1Visible || Panel2 == null;
                bool op2vis = options.Panel2Visible || Panel1 == null;
                bool p1vis = ((IViewerLayoutDesign)this).Panel1Visible;
                bool p2vis = ((IViewerLayoutDesign)this).Panel2Visible;
                // The collapse states change while the split container is hidden; ViewItem sets
                // Visible back to true right after this call.
                if ((op1vis != p1vis) || (op2vis != p2vis))
                {
                    splitContainer1.Visible = false;
                }
                // Only a side holding a real panel gets its visibility set. A side with a
                // placeholder keeps the collapsed state that ShowPanel1 or ShowPanel2 gave it.
                if (Panel1 != null)
                {
                    ((IViewerLayoutDesign)this).Panel1Visible = op1vis;
                }
                if (Panel2 != null)
                {
                    ((IViewerLayoutDesign)this).Panel2Visible = op2vis;
                }
            }
        }
        
        /// <summary>
        /// Gets the last registered view designer
        /// </summary>
        public ViewItemDesigner ViewDesigner
        {
            get
            {
                return designer;
            }
        }

        /// <summary>
        /// Back color ViewItem applies whenever at least one real panel is shown.
        /// </summary>
        Color defaultBackColor = SystemColors.Control;

        /// <summary>
        /// Gets or sets the background color of the viewer's container control.
        /// </summary>
        public virtual Color DefaultContainerBackColor
        {
            get
            {
                return defaultBackColor;
            }
            set
            {
                defaultBackColor = value;
            }
        }

        /// <summary>
        /// Shows the specified panel in the 1st (usually the upper or left) panel.
        /// </summary>
        /// <returns>Returns true if the panel was shown. Returns false if an empty panel was shown.</returns>
        private bool ShowPanel1(ViewerPanel panel1)
        {
            // Any exception is reported through BaseProject.ShowErrorMessage and turned into
            // false. ShowPanel2 has no such handler, so its exceptions reach the caller.
            try
            {
                // Null collapses side 1 and replaces everything on it with the placeholder.
                if (panel1 == null)
                {
                    splitContainer1.Panel1Collapsed = true;
                    splitContainer1.Panel1.Controls.Clear();
                    defaultLeftPanel.Dock = DockStyle.Fill;
                    splitContainer1.Panel1.Controls.Add(defaultLeftPanel);
                    return false;
                }

                splitContainer1.Panel1.SuspendLayout();

                // When the panel is already first on this side, it is only refreshed, not
                // re-added, and the OnBeforeShowPanel1 hook is not called.
                if (splitContainer1.Panel1.Controls.Count > 0 && splitContainer1.Panel1.Controls[0] == panel1)
                {
                    panel1.Refresh();
                }
                else
                {
                    defaultLeftPanel.Dock = DockStyle.Fill;

                    OnBeforeShowPanel1(panel1);

                    // Add appends the new panel; if it was hosted on side 2, WinForms moves it,
                    // since a control has one parent. The control at index 0 is then removed: [X]
                    // becomes [X, P] and then [P]. A side collapsed earlier stays collapsed here;
                    // ApplyViewOptions can expand it.
                    splitContainer1.Panel1.Controls.Add(panel1);
                    if (splitContainer1.Panel1.Controls.Count > 1)
                    {
                        splitContainer1.Panel1.Controls.RemoveAt(0);
                    }
                }

                splitContainer1.Panel1.ResumeLayout();

                return true;
            }
            catch (Exception ex)
            {
                BaseProject.ShowErrorMessage(ex, true);
                return false;
            }
        }

        /// <summary>
        /// Occurs when a panel is about to be shown by the viewer
        /// </summary>
        /// <param name="panel1"></param>
        protected virtual void OnBeforeShowPanel1(ViewerPanel panel1)
        {
            panel1.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Shows the specified panel in the 2st (usually the lower or right) panel.
        /// </summary>
        /// <returns>Returns true if the panel was shown. Returns false if an empty panel was shown.</returns>
        private bool ShowPanel2(ViewerPanel panel2)
        {
            // Mirror of ShowPanel1 for side 2, using the right placeholder.
            if (panel2 == null)
            {
                splitContainer1.Panel2Collapsed = true;
                splitContainer1.Panel2.Controls.Clear();
                defaultLeftPanel.Dock = DockStyle.Fill;
                splitContainer1.Panel2.Controls.Add(defaultRightPanel);
                return false;
            }

            splitContainer1.Panel2.SuspendLayout();

            if (splitContainer1.Panel2.Controls.Count > 0 &&
                splitContainer1.Panel2.Controls[0] == panel2)
            {
                //Refresh the existing if it is the same
                panel2.Refresh();
            }
            else
            {
                defaultLeftPanel.Dock = DockStyle.Fill;

                // Side 2 also goes through OnBeforeShowPanel1, so an override of that hook affects
                // panels on both sides.
                OnBeforeShowPanel1(panel2); // Use same logic...

                splitContainer1.Panel2.Controls.Add(panel2);
                if (splitContainer1.Panel2.Controls.Count > 1)
                {
                    splitContainer1.Panel2.Controls.RemoveAt(0);
                }
            }

            splitContainer1.Panel2.ResumeLayout();

            return true;
        }

        /// <summary>
        /// Occurs when a panel is about to be shown by the viewer
        /// </summary>
        /// <param name="panel2"></param>
        protected virtual void OnBeforeShowPanel2(ViewerPanel panel2)
        {
            panel2.Dock = DockStyle.Fill;
        }

        private bool IsDefaultPanel(ViewerPanel panel)
        {
            // Compared by reference, so only the two placeholder instances count, not other
            // EmptyViewerPanel objects.
            return panel == defaultLeftPanel || panel == defaultRightPanel;
        }

        /// <summary>
        /// Attempts to find the panels supported by this viewer 
        /// from those requested by the specified item designer.
        /// </summary>
        private List<ViewerPanel> FindViewablePanels(string[] supportedPanels)
        {
            // Output order follows the requested keys, not the order in which panels were
            // registered.
            List<ViewerPanel> viewable = new List<ViewerPanel>();
            foreach (string key in supportedPanels)
            {
                // FormatKey lowercases the key and FindPanel then compares without regard to case.
                // An override of FormatKey that changes more than case changes which panels match.
                ViewerPanel viewer = FindPanel(FormatKey(key));
                if (viewer != null)
                {
                    viewable.Add(viewer);
                }
            }
            return viewable;
        }

        #endregion

        #region Sets first or second panel
        private void panels_ItemInserted(object sender, NoisyList<ViewerPanel>.ItemInsertedEventArgs e)
        {
            // The key is formatted when the panel is inserted. A later panel with the same
            // formatted key overwrites the entry.
            keyMap[FormatKey(e.Item.Key)] = e.Item;
        }

        private void panels_ItemAdded(object sender, NoisyList<ViewerPanel>.ItemAddedEventArgs e)
        {
            keyMap[FormatKey(e.Item.Key)] = e.Item;
        }

        /// <summary>
        /// Formatted key mapped to the most recently added or inserted panel with that key.
        /// </summary>
        Dictionary<string, ViewerPanel> keyMap = new Dictionary<string, ViewerPanel>();

        ViewerPanel InternalRetrievePanel(SplitterPanel splitterPanel)
        {
            // Controls that aren't ViewerPanels and the two placeholders are skipped, so the first
            // real panel on the side is returned, or null.
            ViewerPanel firstPanel = null;
            foreach (Control item in splitterPanel.Controls)
            {
                firstPanel = item as ViewerPanel;
                if (firstPanel != null)
                {
                    if (firstPanel == defaultLeftPanel ||
                        firstPanel == defaultRightPanel)
                    {
                        firstPanel = null;
                    }
                }
                if (firstPanel != null)
                {
                    break;
                }
            }
            return firstPanel;
        }

        /// <summary>
        /// Unlike ShowPanel1 and ShowPanel2, this method neither calls the OnBeforeShow hooks nor
        /// changes collapse state.
        /// </summary>
        void InternalSetViewerPanel(SplitterPanel splitterPanel, ViewerPanel panel)
        {
            if (panel == null)
            {
                throw ER.NewArgumentNullException("panel");
            }
            if (splitterPanel == null)
            {
                throw ER.NewArgumentNullException("splitterPanel");
            }
            // If the side already shows this panel, nothing happens. Otherwise everything on the
            // side, placeholder included, is replaced by the panel.
            ViewerPanel existing = InternalRetrievePanel(splitterPanel);
            if ((existing == null) ||
                (existing != panel))
            {
                splitterPanel.SuspendLayout();
                splitterPanel.Controls.Clear();
                panel.Dock = DockStyle.Fill;
                splitterPanel.Controls.Add(panel);
                splitterPanel.ResumeLayout();
            }
        }

        #endregion

        /// <summary>
        /// Enumerates panels of the viewer
        /// </summary>
        protected IEnumerable<ViewerPanel> Panels
        {
            get
            {
                // Returns the live list itself, not a copy.
                return panels;
            }
        }


        #region Abstract and virtual code

        /// <summary>
        /// Loads standard panels for this viewer.
        /// By default, this method does nothing.
        /// </summary>
        protected virtual void LoadStandardPanels()
        {
        }

        protected virtual ViewerPanel OnUnknownViewerPanelRequested(string panelKey)
        {
            return null;
        }

        protected virtual void InitializePanel(ViewerPanel panel)
        {
        }

        protected virtual string FormatKey(string key)
        {
            // Lowercases with invariant rules, so the key must not be null; ToLowerInvariant on
            // null throws.
            return key.ToLowerInvariant();
        }

        /// <summary>
        /// Gets a default view designer for this viewer.
        /// </summary>
        protected virtual ViewItemDesigner DefaultViewDesigner
        {
            get { return null; }
        }

        /// <summary>
        /// Determines the designer class used by this viewer to initialize the user interface
        /// to show the specified item
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        protected virtual ViewItemDesigner CreateDefaultViewDesigner(object item)
        {
            // Null falls through to ViewItemDesigner.CreateDefault. ViewItem consults this method
            // only when it received options.
            return null;
        }

        protected virtual ServiceContainer ServiceContainer
        {
            get
            {
                // Created once; InitializeViewerServices runs only on this first access.
                if (sc == null)
                {
                    sc = new ServiceContainer();
                    InitializeViewerServices(sc);
                }
                return sc;
            }
        }

        protected virtual void InitializeViewerServices(ServiceContainer serviceContainer)
        {
            // Registers the viewer as IViewer; an override must call this base method to keep that
            // registration.
            serviceContainer.AddService(typeof(IViewer), this);
        }

        object IServiceProvider.GetService(Type serviceType)
        {
            // Answers from the container only; panels are searched only through
            // GetService<T>(true).
            return ServiceContainer.GetService(serviceType);
        }

        public T GetService<T>()
        {
            return GetService<T>(false);
        }

        /// <summary>
        /// Gets a Panel associated with the specified service type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T GetPanelService<T>()
        {
            return GetService<T>(true);
        }

        /// <summary>
        /// Retrieves the specified service.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="panelService">When true, operates on IViewer panels; otherwise operates on IViewer container.</param>
        /// <returns></returns>
        public virtual T GetService<T>(bool panelService)
        {
            // Returns the first available panel, in list order, whose own GetService<T> finds
            // something. The panel itself is cast to T, not the service it returned, so the cast
            // fails when the service comes from GetToolsService and the panel isn't a T.
            if (panelService)
            {
                foreach (ViewerPanel panel in panels)
                {
                    if (panel.IsAvailable)
                    {
                        if (panel.GetService<T>() != null)
                        {
                            return (T)((object)panel);
                        }
                    }
                }
                // No available panel offered the service.
                return default(T);
            }
            else
            {
                Type serviceType = typeof(T);
                // A missing service gives null, which for a reference T becomes null.
                return (T)ServiceContainer.GetService(serviceType);
            }
        }

        #region Toolbar

        /// <summary>
        /// Toolbar shown at the bottom of the viewer; the control built for it is kept in
        /// lowerToolstrip.
        /// </summary>
        LfToolbar lowerToolbar;
        /// <summary>
        /// Gets or sets the toolbar that will appear at the bottom of the viewer's container control.
        /// </summary>
        protected virtual LfToolbar LowerToolbar
        {
            get
            {
                return lowerToolbar;
            }
            set
            {
                // On a change, the hook sees the old toolbar with its strip still present. A new
                // toolbar's strip then replaces the old one through LowerToolbarObject. A null
                // toolbar removes the strip explicitly.
                if (lowerToolbar != value)
                {
                    OnUninitializeToolbar(lowerToolbar, DockStyle.Bottom, lowerToolstrip);
                    lowerToolbar = value;
                    InitializeToolbar(lowerToolbar, DockStyle.Bottom);
                    if (lowerToolbar == null)
                    {
                        LowerToolbarObject = null;
                    }
                }
            }
        }

        LfToolbar upperToolbar;
        /// <summary>
        /// Gets or sets the toolbar that will appear at top of the viewer's container control.
        /// </summary>
        protected virtual LfToolbar UpperToolbar
        {
            get
            {
                return upperToolbar;
            }
            set
            {
                if (upperToolbar != value)
                {
                    // Same sequence as LowerToolbar, for the top slot.
                    OnUninitializeToolbar(upperToolbar, DockStyle.Top, upperToolstrip);
                    upperToolbar = value;
                    InitializeToolbar(upperToolbar, DockStyle.Top);
                    if (upperToolbar == null)
                    {
                        UpperToolbarObject = null;
                    }
                }
            }
        }

        /// <summary>
        /// Object built from the upper toolbar; typed as object so that GenerateToolbarObject may
        /// return something other than a Control.
        /// </summary>
        object upperToolstrip;
        protected virtual object UpperToolbarObject 
        {
            get
            {
                return upperToolstrip;
            }
            set
            {
                // The old object leaves the viewer's Controls before the new one is added; only
                // Control values are added or removed.
                if (upperToolstrip != value)
                {
                    RemoveToolbarObject(upperToolstrip);
                    upperToolstrip = value;
                    AddToolbarObject(upperToolstrip);
                }
            }
        }

        object lowerToolstrip;
        protected virtual object LowerToolbarObject
        {
            get
            {
                return lowerToolstrip;
            }
            set
            {
                if (lowerToolstrip != value)
                {
                    RemoveToolbarObject(lowerToolstrip);
                    lowerToolstrip = value;
                    AddToolbarObject(lowerToolstrip);
                }
            }
        }

        protected virtual void AddToolbarObject(object toolstrip)
        {
            Control control = toolstrip as Control;
            if (control != null)
            {
                // Adds the strip to the viewer itself, beside the filled split container, not
                // inside a side.
                Controls.Add(control);
            }
        }

        protected virtual void RemoveToolbarObject(object toolstrip)
        {
            Control control = toolstrip as Control;
            if (control != null)
            {
                Controls.Remove(control);
            }
        }

        void IViewerLayoutDesign.SetToolbars(LfToolbar upperToolbar, LfToolbar lowerToolbar)
        {
            // Both toolbars change inside one suspended layout; the lower one is set first.
            SuspendLayout();
            LowerToolbar = lowerToolbar;
            UpperToolbar = upperToolbar;
            ResumeLayout();
        }

        /// <summary>
        /// Provides a method for derived classes to perform standard initialization.
        /// </summary>
        protected virtual void InitializeToolbar(LfToolbar toolbar, DockStyle dockStyle)
        {
            if (toolbar != null)
            {
                // Only Top goes to the upper slot; any other dock style fills the lower slot.
                object toolstrip = GenerateToolbarObject(toolbar, dockStyle);

                if (dockStyle == DockStyle.Top)
                {
                    UpperToolbarObject = toolstrip;
                }
                else
                {
                    LowerToolbarObject = toolstrip;
                }
                // Called after the strip is already in place.
                OnToolStripInitialized(toolbar, dockStyle, toolstrip);
            }
        }

        protected virtual object GenerateToolbarObject(LfToolbar toolbar, DockStyle dockStyle)
        {
            ToolStrip strip = LfToolbar.GenerateToolStrip(toolbar);
            // Stretches the strip across its dock edge, docks it to the requested side and hides
            // its grip.
            strip.Stretch = true;
            strip.Dock = dockStyle;
            strip.GripStyle = ToolStripGripStyle.Hidden;
            strip.BringToFront();
            return strip;
        }

        protected virtual void OnToolStripInitialized(LfToolbar toolbar, DockStyle dockStyle, object toolstrip)
        {
        }

        protected virtual void OnUninitializeToolbar(LfToolbar toolbar, DockStyle dockStyle, object toolstrip)
        {
        }
        #endregion


		#region Data Members For IBackendItem

		/// <summary>
		/// Maps the interface's Visible to the control's own Visible property.
		/// </summary>
		bool IBackendItem.Visible
		{
			get
			{
				return base.Visible;
			}
			set
			{
				base.Visible = value;
			}
		}
		#endregion

        #endregion
    }
}
