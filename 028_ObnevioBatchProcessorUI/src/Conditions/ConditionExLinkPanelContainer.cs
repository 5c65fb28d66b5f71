/*
 * Displays and edits a tree of conditions, a root CompositeConditionEx holding ConditionEx leaves
 * and nested groups, as one child panel per node, stacked vertically and indented 30 pixels per
 * nesting level. Adding, pasting, moving and dropping insert or remove nodes in the condition
 * model. The matching panels are created, removed and re-laid out when the public Handle* methods
 * are called with those changes, unless IgnoreConditionListEvents is set. Panels are found by
 * scanning Controls for a matching node, and GetPanels walks the tree depth-first to give the
 * display order behind the line numbers, Move To entries and drop zones. Shared state is the
 * selected panel, the suspendLayout flag, a private clipboard node, and the dragged node with its
 * drop indicator. Factory must be set before any panel is generated, and ReadOnly should be set
 * before Factory so that no blank root is created.
 */
namespace Obnevio.BatchProcessor.UI.Conditions
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Obnevio;
    using Obnevio.BatchProcessor.ComponentModel.Conditions;
    using Obnevio.Collections;
    using Obnevio.ComponentModel;
    using Obnevio.UI;
    using TypeDescriptorContext = Obnevio.Metadata.ComponentModel.TypeDescriptorContext;

    /// <summary>
    /// Controls holds the designer's AddButton and AddGroupButton first, then the overlay
    /// PictureBox, and after them one ConditionExLinkPanelBase per condition node. So panels start
    /// at index 3.
    /// </summary>
    public class ConditionExLinkPanelContainer : UserControl, IInitialize
    {
        /// <summary>
        /// Private clipboard, not the system one. It holds a clone taken at Copy time, so later
        /// edits to the selected node do not change what will be pasted.
        /// </summary>
        private IConditionNode clipboardCondition;
        /// <summary>
        /// Node being dragged, set by InitiateDragDrop. The drag data object carries only a marker
        /// string, so the drag handlers read the node from this field.
        /// </summary>
        private IConditionNode dragDropCondition;
        /// <summary>
        /// Black bar painted by OnPaint to show where a drop would land. Rectangle.Empty means no
        /// bar.
        /// </summary>
        private Rectangle dropIndicatorRect = Rectangle.Empty;
        /// <summary>
        /// Bar height in pixels. UpdateDropIndicatorRect centres it in the 4-pixel gap: (4 - 2) / 2
        /// = 1 pixel below the top of the gap.
        /// </summary>
        private int dropIndicatorThickness = 2;
        /// <summary>
        /// Display index (GetPanels order) of the group whose dotted bracket OnPaint draws during a
        /// drag. -1 means no bracket.
        /// </summary>
        private int dropIndicatorGroupNumber = -1;
        /// <summary>
        /// Bold copy of the control's font, created in the constructor and released in Dispose.
        /// </summary>
        private Font dropIndicatorLineFont;
        /// <summary>
        /// Overlay that fills the control and shows a bitmap snapshot while panels are being added
        /// or removed, so the intermediate states are covered.
        /// </summary>
        PictureBox screen = new PictureBox();
        /// <summary>
        /// Width of the line-number strip that is repainted after panels are inserted or removed.
        /// </summary>
        int LineNumberIndent = 16;
        TextFormatFlags lineNumberFlags = TextFormatFlags.NoClipping | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;
        /// <summary>
        /// Gap between stacked panels, also used as the root panel's top margin and as the trailing
        /// space counted by GetConditionHeight.
        /// </summary>
        private int verticalPanelSpacing = 4;

        /// <summary>
        /// Sets up the hidden overlay and enables dropping on the container. AddGroupButton starts
        /// hidden; the Condition setter shows it once a condition exists.
        /// </summary>
        public ConditionExLinkPanelContainer()
        {
            this.InitializeComponent();
            this.screen.Visible = false;
            this.screen.Dock = DockStyle.Fill;
            this.screen.SizeMode = PictureBoxSizeMode.Normal;
            this.screen.Name = "HideyScreen";
            // Derived from the font in effect at construction time; a later Font change does not
            // update it.
            this.dropIndicatorLineFont = new Font(this.Font, FontStyle.Bold);
            this.AllowDrop = true;
            this.DoubleBuffered = true;
            // Added after InitializeComponent has added the two buttons, which leaves the first
            // panel at index 3. OnControlAdded relies on this when naming panels.
            this.Controls.Add(screen);
            this.AddGroupButton.Visible = false;
        }

        /// <summary>
        /// Raised by OnConditionValidated after every CheckValidation call, including the calls
        /// made while panels are created or selection changes.
        /// </summary>
        public event EventHandler ConditionValidated;
        public event EventHandler ConditionChanged;
        /// <summary>
        /// Carries the drag position in screen coordinates. It is raised when dragging over the
        /// container or over any panel or its children, so a host can scroll near the edges.
        /// </summary>
        public event EventHandler<EventArgs<Point>> EdgeScroll;
        public event EventHandler ConditionSelected;
        /// <summary>
        /// Raised by NotifyModified with the name of the property that changed.
        /// </summary>
        public event EventHandler<EventArgs<string>> Modified;
        public event EventHandler ConditionInserted;
        /// <summary>
        /// Refreshes every panel's menus, then re-runs Initialize with the container itself as the
        /// value. Every child that implements IInitialize is initialised again.
        /// </summary>
        void filterService_FilterValueChanged(object sender, PropertyChangedEventArgs e)
        {
            RefreshMenus();
            Initialize(this.provider, this);
        }

        /// <summary>
        /// Only acts once a provider exists. It builds a type descriptor context around the root
        /// condition and gives it the container's service provider.
        /// </summary>
        private void SetFilterServiceContext()
        {
            if (this.provider != null)
            {
                new TypeDescriptorContext(null, this.condition, null).ServiceProvider = this.provider;
            }
        }

        private IConditionExFactory factory;
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IConditionExFactory Factory
        {
            get { return this.factory; }
            // A null factory is stored and nothing else happens. Otherwise it is pushed to
            // existing panels before any new panels are built, so they all use the same factory.
            set
            {
                this.factory = value;
                if (this.factory == null)
                {
                    return;
                }

                foreach (Control c in this.Controls)
                {
                    if (c is ConditionExLinkPanelBase)
                    {
                        ((ConditionExLinkPanelBase)c).Factory = this.factory;
                    }
                }

                // With no condition in an editable control, a root holding one blank condition is
                // created. The blank is added before the root is assigned, so the Condition setter
                // generates both panels in one pass.
                if (this.condition == null && !this.readOnly)
                {
                    CompositeConditionEx rootCondition = this.factory.CreateRootCondition();
                    rootCondition.Add(this.factory.CreateBlankCondition());
                    this.Condition = rootCondition;
                }
                else
                {
                    // When a condition already exists, or the control is read-only, the panels are
                    // built now. If Condition is null, GeneratePanels does nothing.
                    GeneratePanels();
                }
            }
        }

        private CompositeConditionEx condition;
        public CompositeConditionEx Condition
        {
            get { return this.condition; }
            // A new value clears the old panels, which also clears the selection. Panels are
            // generated only when a factory exists; otherwise the Factory setter builds them
            // later.
            set
            {
                if (this.condition != value)
                {
                    if (this.condition != null)
                    {
                        ClearPanels();
                    }
                    this.condition = value;
                    if (this.condition != null && this.Factory != null)
                    {
                        GeneratePanels();
                    }
                    // Calls Control.Select with directed and forward both true, which activates a
                    // child control moving forward in tab order after the panels change.
                    Select(true, true);
                    if (ConditionChanged != null)
                    {
                        ConditionChanged(this, EventArgs.Empty);
                    }
                }
                // Runs even when the value is unchanged, so assigning the same condition again
                // still re-syncs button visibility, tab stop and the AddGroupButton enabled state.
                this.AddButton.Visible = this.condition != null && !this.ReadOnly;
                this.AddGroupButton.Visible = this.condition != null && !this.ReadOnly;
                this.TabStop = this.condition != null;
                UpdateButtonStates();
            }
        }

        /// <summary>
        /// Asks every panel to rebuild its own menus.
        /// </summary>
        public void RefreshMenus()
        {
            foreach (Control c in this.Controls)
            {
                if (c is ConditionExLinkPanelBase)
                {
                    ((ConditionExLinkPanelBase)c).RefreshMenus();
                }
            }
        }

        /// <summary>
        /// Only leaf panels are regenerated; a selected group, or no selection, does nothing.
        /// </summary>
        public void RegenerateSelectedPanel()
        {
            if (selectedPanel is ConditionExLinkPanel)
            {
                ((ConditionExLinkPanel)selectedPanel).RegeneratePanel();
            }
        }

        /// <summary>
        /// Created on the first Provider assignment and then kept. Panels receive this container,
        /// whose Parent is the provider most recently assigned.
        /// </summary>
        private ServiceContainer provider;
        public IServiceProvider Provider
        {
            get { return this.provider; }
            // Each assignment, including null, only replaces the container's Parent. Panels
            // created earlier keep the same container object and so see the new parent.
            set
            {
                if (this.provider == null)
                {
                    this.provider = new ServiceContainer();

                }
                this.provider.Parent = value;
                SetFilterServiceContext();
            }
        }

        /// <summary>
        /// Horizontal step in pixels per nesting level, used by layout, drop targeting and the drop
        /// bar position.
        /// </summary>
        internal const int SubconditionIndent = 30;

        /// <summary>
        /// When true, deleting the root, or deleting the only leaf directly under the root, can
        /// leave Condition null. When false, a fresh root with one blank condition replaces it.
        /// </summary>
        private bool allowNullCondition = true;
        public bool AllowNullCondition
        {
            get { return this.allowNullCondition; }
            set { this.allowNullCondition = value; }
        }

        /// <summary>
        /// Zero or a negative value means unlimited nesting; CanAddGroup returns true immediately
        /// in that case.
        /// </summary>
        private int maxNestingDepth = -1;
        public int MaxNestingDepth
        {
            get { return this.maxNestingDepth; }
            // Re-evaluates AddGroupButton.Enabled against the current selection straight away.
            set { this.maxNestingDepth = value; UpdateButtonStates(); }
        }

        private bool readOnly;
        public bool ReadOnly
        {
            get { return this.readOnly; }
            // Shows or hides both add buttons regardless of whether a condition exists. It does
            // not regenerate panels or change their own read-only state.
            set
            {
                this.readOnly = value;
                this.AddButton.Visible = !this.ReadOnly;
                this.AddGroupButton.Visible = !this.ReadOnly;
            }
        }

        public bool ShowCategories { get; set; }

        /// <summary>
        /// Container-level flag, separate from WinForms SuspendLayout. While it is true,
        /// UpdateLayout and the panel size handlers do nothing; UpdateLayout also sets it while
        /// running so that size events raised by its own moves do not start another layout.
        /// </summary>
        private bool suspendLayout = false;
        /// <summary>
        /// Calls do not nest: a single RequestResumeLayout ends any number of earlier suspend
        /// requests.
        /// </summary>
        public void RequestSuspendLayout()
        {
            this.suspendLayout = true;
        }

        public void RequestResumeLayout()
        {
            this.suspendLayout = false;
            // Runs the layout that was skipped while suspended.
            UpdateLayout();
        }

        private const int AddButtonSpacing = 5;
        #region Event Handlers
        /// <summary>
        /// Intended for an append. The index passed is the parent's current Count, so it assumes
        /// the node is already in its parent when this runs.
        /// </summary>
        public void HandleConditionAdded(IConditionNode condition)
        {
            if (!ignoreConditionListEvents)
            {
                int newConditionIndex = ((CompositeConditionEx)condition.Parent).Count;
                HandleConditionInserted(condition, newConditionIndex);
            }
        }

        /// <summary>
        /// Takes a snapshot overlay and creates the node's panel. Descendant panels are added in
        /// pre-order, then the new panel is selected, layout runs, and the view scrolls so the
        /// whole inserted subtree is visible. After that the parent and every new panel are
        /// validated, and the line numbers beside them are repainted.
        /// </summary>
        public void HandleConditionInserted(IConditionNode condition, int index)
        {
            if (!ignoreConditionListEvents)
            {
                ShowHideyScreen();
                ConditionExLinkPanelBase newPanel = CreatePanel(condition);
                // Returns null when inserting the root. CheckValidation below accepts null, and
                // IndexOf(null) then gives -1.
                ConditionExLinkPanelBase parentPanel = GetPanel(condition.Parent);
                this.Controls.Add(newPanel);
                // Puts the panel just after its parent plus the insertion index in Controls order.
                // For example, a parent at index 3 and an insertion at index 0 gives child index
                // 4. Screen position comes from UpdateLayout, not from this order.
                this.Controls.SetChildIndex(newPanel, this.Controls.IndexOf(parentPanel) + index + 1);
                List<ConditionExLinkPanelBase> panelsCreated = new List<ConditionExLinkPanelBase>();
                panelsCreated.Add(newPanel);
                if (condition.SupportsChildren)
                {
                    RecursivelyInsertChildren(condition, ref panelsCreated);
                }
                newPanel.Selected = true;
                UpdateLayout();
                // Panels are collected in pre-order, so the last entry is the deepest last
                // descendant, and scrolling to it brings the bottom of the inserted subtree into
                // view.
                ScrollIntoView(panelsCreated[panelsCreated.Count - 1].Bounds);
                // The parent group's validity can depend on its children, so it is rechecked after
                // the insertion.
                CheckValidation(parentPanel);
                if (ConditionInserted != null)
                {
                    ConditionInserted(this, EventArgs.Empty);
                }

                // Validation runs again after layout, and the line-number strip beside each new
                // panel is invalidated because numbering below the insertion point shifts.
                foreach (ConditionExLinkPanelBase panel in panelsCreated)
                {
                    CheckValidation(panel);
                    this.Invalidate(new Rectangle(0, panel.Top, this.LineNumberIndent, panel.Height));
                }
                HideHideyScreen();
            }
        }

        /// <summary>
        /// Appends panels for all descendants in pre-order to the end of Controls and records them
        /// in panelsCreated for the caller's validation and scrolling.
        /// </summary>
        private void RecursivelyInsertChildren(IConditionNode condition, ref List<ConditionExLinkPanelBase> panelsCreated)
        {
            foreach (IConditionNode child in condition.Children)
            {
                ConditionExLinkPanelBase childPanel = CreatePanel(child);
                this.Controls.Add(childPanel);
                panelsCreated.Add(childPanel);
                if (child.SupportsChildren)
                {
                    RecursivelyInsertChildren(child, ref panelsCreated);
                }
            }
        }

        /// <summary>
        /// Re-runs the node's own Validate, then stores the result and the error list on the panel
        /// for it to display. A null panel is ignored.
        /// </summary>
        internal void CheckValidation(ConditionExLinkPanelBase panel)
        {
            if (panel != null)
            {
                List<ConditionValidationError> validationErrors = new List<ConditionValidationError>();
                panel.IsValid = panel.ConditionNode.Validate(validationErrors);
                panel.ValidationErrors = validationErrors;
            
                OnConditionValidated();
            }

        }

        protected virtual void OnConditionValidated()
        {
            if(ConditionValidated != null)
            {
                ConditionValidated(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Reads the validity last stored on each panel by CheckValidation rather than
        /// re-validating. With no panels it returns true.
        /// </summary>
        public bool IsValid
        {
            get
            {
                foreach (object o in this.Controls)
                {
                    ConditionExLinkPanelBase panel = o as ConditionExLinkPanelBase;
                    if (panel != null &&
                        !panel.IsValid)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Removes panels for the node and all its descendants, lays out again, then repaints the
        /// line-number strip on the side given by RightToLeft, because every line number below the
        /// removed block changes.
        /// </summary>
        public void HandleConditionRemoved(IConditionNode condition)
        {
            if (!ignoreConditionListEvents)
            {
                ShowHideyScreen();
                RecursiveRemove(condition);
                UpdateLayout();

                if(this.RightToLeft == RightToLeft.No)
                    this.Invalidate(new Rectangle(0, 0, LineNumberIndent, this.Height));
                else
                    this.Invalidate(new Rectangle(this.Width-LineNumberIndent, 0, LineNumberIndent, this.Height));
                HideHideyScreen();
            }
        }

        /// <summary>
        /// Removal goes by the node, exactly as in HandleConditionRemoved.
        /// </summary>
        public void HandleConditionRemovedAt(IConditionNode condition, int index)
        {
            if (!ignoreConditionListEvents)
            {
                ShowHideyScreen();
                RecursiveRemove(condition);
                UpdateLayout();

                if (this.RightToLeft == RightToLeft.No)
                    this.Invalidate(new Rectangle(0, 0, LineNumberIndent, this.Height));
                else
                    this.Invalidate(new Rectangle(this.Width - LineNumberIndent, 0, LineNumberIndent, this.Height));
                HideHideyScreen();
            }
        }

        /// <summary>
        /// Removes every panel through ClearPanels, which also clears the selection.
        /// </summary>
        public void HandleConditionsCleared()
        {
            if (!ignoreConditionListEvents)
            {
                ClearPanels();
            }
        }
        #endregion

        #region User interaction methods
        /// <summary>
        /// When true, all four Handle* methods return at once, so model changes are not mirrored
        /// into panels until the caller rebuilds them.
        /// </summary>
        private bool ignoreConditionListEvents;
        public bool IgnoreConditionListEvents
        {
            get { return this.ignoreConditionListEvents; }
            set { this.ignoreConditionListEvents = value; }
        }

        public void SelectNextCondition(bool forward)
        {
            SelectNextCondition(forward, false);
        }

        /// <summary>
        /// Keyboard order is a pre-order walk of the tree, then AddButton, then AddGroupButton,
        /// then back to the root. When skipChildren is true, a group's children are passed over.
        /// Delete uses this to move the selection past the subtree being removed.
        /// </summary>
        public void SelectNextCondition(bool forward, bool skipChildren)
        {
            IConditionNode currentCondition = this.SelectedCondition;
            if (forward)
            {
                if (currentCondition == null)
                {
                    // With nothing selected, focus is on one of the add buttons. AddButton steps
                    // to AddGroupButton; otherwise the cycle restarts at the root.
                    if (this.AddButton.Focused)
                    {
                        this.AddGroupButton.Focus();
                    }
                    else
                    {
                        this.SelectedCondition = this.condition;
                    }
                }
                else if (GetPanel(currentCondition) == LastPanel && !this.ReadOnly)
                {
                    // The selection is cleared before focusing AddButton, because
                    // AddConditionButton.OnGotFocus sends focus back to the selected panel if one
                    // exists.
                    this.SelectedCondition = null;
                    this.AddButton.Focus();
                    ScrollIntoView(this.AddButton.Bounds);
                }
                else
                {
                    // A group with children steps into its first child; otherwise the next sibling
                    // is sought.
                    if (!skipChildren && currentCondition.SupportsChildren && ((CompositeConditionEx)currentCondition).Count > 0)
                    {
                        this.SelectedCondition = ((CompositeConditionEx)currentCondition)[0];
                    }
                    else
                    {
                        // Climbs the ancestors until one has a next sibling. For root{A, G{B}, C}
                        // with B selected: B is last in G, so the walk climbs to G, and G's next
                        // sibling C is selected.
                        while (true)
                        {
                            // Reaching the root without a next sibling wraps to the root. This
                            // happens in read-only mode at the last panel, because the add buttons
                            // are skipped there.
                            if (currentCondition.Parent == null)
                            {
                                this.SelectedCondition = this.condition;
                                break;
                            }
                            else
                            {

                                CompositeConditionEx parent = (CompositeConditionEx)currentCondition.Parent;
                                int i = parent.IndexOf(currentCondition);
                                if (i >= 0 && i < parent.Count - 1)
                                {
                                    this.SelectedCondition = parent[i + 1];
                                    break;
                                }
                                else
                                {
                                    currentCondition = parent;
                                }
                            }
                        }
                    }
                }

            }
            else
            {
                // In read-only mode the root acts like an empty selection when moving back, so the
                // walk wraps to the last panel instead of focusing the hidden buttons.
                if (currentCondition == null || (currentCondition == this.condition && this.ReadOnly))
                {
                    if (this.AddGroupButton.Focused)
                    {
                        this.AddButton.Focus();
                    }
                    else if (this.LastPanel != null)
                    {
                        this.SelectedCondition = this.LastPanel.ConditionNode;
                    }
                }
                else if (currentCondition == (object)this.condition && !this.ReadOnly)
                {
                    // As when moving forward, the selection is cleared before focusing
                    // AddGroupButton so its focus handler keeps the focus there.
                    this.SelectedCondition = null;
                    this.AddGroupButton.Focus();
                    ScrollIntoView(this.AddGroupButton.Bounds);
                }
                else
                {
                    CompositeConditionEx parent = (CompositeConditionEx)currentCondition.Parent;
                    int i = parent.IndexOf(currentCondition);
                    // The previous sibling is entered at its deepest last descendant. For root{A,
                    // G{B, C}, D} with D selected, the walk goes from G to C.
                    if (i > 0)
                    {
                        IConditionNode node = parent[i - 1];

                        while (node.SupportsChildren && ((CompositeConditionEx)node).Count > 0)
                        {
                            CompositeConditionEx childParent = (CompositeConditionEx)node;
                            node = childParent[childParent.Count - 1];
                        }
                        this.SelectedCondition = node;
                    }
                    else
                    {
                        // A first child steps back to its parent group.
                        this.SelectedCondition = parent;
                    }

                }
            }
        }

        /// <summary>
        /// Linear scan of Controls comparing node references, so each lookup costs one pass over
        /// all children, and GetPanels costs a pass per node. A null node, or a node with no panel,
        /// gives null.
        /// </summary>
        private ConditionExLinkPanelBase GetPanel(IConditionNode node)
        {
            if (node == null)
            {
                return null;

            }
            foreach (Control c in this.Controls)
            {
                if (c is ConditionExLinkPanelBase && ((ConditionExLinkPanelBase)c).ConditionNode == node)
                {
                    return (ConditionExLinkPanelBase)c;
                }
            }
            return null;
        }

        /// <summary>
        /// Depth-first pre-order with an explicit stack. For root{A, G{B}, C} the result is [root,
        /// A, G, B, C]; index 0 is the root and the others match the painted line numbers. Nodes
        /// without a panel are skipped, and a null Condition gives an empty list.
        /// </summary>
        private List<ConditionExLinkPanelBase> GetPanels()
        {
            List<ConditionExLinkPanelBase> panels = new List<ConditionExLinkPanelBase>();
            Stack<IConditionNode> s = new Stack<IConditionNode>();
            s.Push(this.Condition);
            while (s.Count > 0)
            {
                IConditionNode node = s.Pop();
                ConditionExLinkPanelBase panel = GetPanel(node);
                if (panel != null)
                {
                    panels.Add(panel);
                }

                if (node != null && node.SupportsChildren)
                {
                    List<IConditionNode> conditionList = new List<IConditionNode>(node.Children);
                    // Children are pushed in reverse so the first child is popped, and therefore
                    // listed, first.
                    conditionList.Reverse();
                    foreach ( IConditionNode child in conditionList)
                    {
                        s.Push(child);
                    }
                }
            }
            return panels;
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Enter clicks whichever add button has focus; otherwise Enter falls through to the
            // base handling.
            if (Keys.Return == keyData)
            {
                if (this.AddButton.Focused)
                {
                    this.AddButton.PerformClick();
                    return true;
                }
                if (this.AddGroupButton.Focused)
                {
                    this.AddGroupButton.PerformClick();
                    return true;
                }
            }
            else if (Keys.Delete == keyData)
            {
                // Returning false without calling the base reports the key as not handled when
                // deletion is not allowed.
                if (CanDelete() && !this.ReadOnly)
                {
                    this.Delete();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if ((Keys.Control | Keys.N) == keyData)
            {
                this.AddButton.PerformClick();
                return true;
            }
            else if ((Keys.Control | Keys.G) == keyData)
            {
                this.AddGroupButton.PerformClick();
                return true;
            }
            else if ((Keys.Control | Keys.C) == keyData)
            {
                this.Copy();
                return true;
            }
            else if ((Keys.Control | Keys.X) == keyData && !this.ReadOnly)
            {
                this.Cut();
                return true;
            }
            else if ((Keys.Control | Keys.V) == keyData && !this.ReadOnly)
            {
                this.Paste();
                return true;
            }
            else if (Keys.F12 == keyData)
            {
                Obnevio.Diagnostics.FocusForm focusForm = new Obnevio.Diagnostics.FocusForm(this.FindForm());
                focusForm.Show();
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Skips silently when CanDelete refuses. The read-only check is made by the callers
        /// (keyboard and context menu), not here.
        /// </summary>
        public void Cut()
        {
            if (this.CanDelete())
            {
                this.Copy();
                this.Delete();
            }
        }

        /// <summary>
        /// Keeps a clone, so edits made to the selected node after copying do not alter the
        /// clipboard.
        /// </summary>
        public void Copy()
        {
            if (this.SelectedCondition != null)
            {
                this.clipboardCondition = (IConditionNode)this.SelectedCondition.Clone();
            }
        }

        /// <summary>
        /// A group on the clipboard needs nesting room at the current selection; a leaf only needs
        /// something on the clipboard.
        /// </summary>
        public bool CanPaste()
        {
            if (this.clipboardCondition != null && this.clipboardCondition.SupportsChildren)
            {
                return this.CanAddGroup();
            }
            else
            {
                return this.clipboardCondition != null;
            }
        }

        /// <summary>
        /// Clones again on each paste, so pasting repeatedly inserts independent nodes. Only the
        /// model changes here; the panel appears when HandleConditionInserted runs.
        /// </summary>
        public void Paste()
        {
            if (this.clipboardCondition != null)
            {
                IConditionNode itemToPaste = (IConditionNode)this.clipboardCondition.Clone();
                if (itemToPaste != null)
                {
                    int index = 0;
                    IConditionNode target = this.SelectedCondition;
                    // With nothing selected, the node goes to the start of the root (index stays
                    // 0). With no condition at all, nothing happens.
                    if (target == null)
                    {
                        if (this.Condition != null)
                        {
                            target = this.Condition;
                        }
                        else
                        {
                            return;
                        }
                    }
                    else if (target.Parent != null)
                    {
                        index = ((CompositeConditionEx)target.Parent).IndexOf(target) + 1;
                        target = target.Parent;
                    }
                    else
                    {
                        // The root has no parent, so pasting with the root selected appends at its
                        // end.
                        index = ((CompositeConditionEx)target).Count;
                    }
                    ((CompositeConditionEx)target).Insert(index, itemToPaste);
                }
            }
        }

        /// <summary>
        /// A non-root node is deletable if its parent really lists it. The root is deletable only
        /// when AllowNullCondition is true.
        /// </summary>
        public bool CanDelete()
        {
            IConditionNode current = this.SelectedCondition;
            if (current != null && current.Parent != null)
            {
                if ((current.Parent as CompositeConditionEx).IndexOf(current) > -1)
                {
                    return true;
                }
            }
            else if (current != null && current.Parent == null && this.allowNullCondition)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Deleting the root either replaces it with a fresh root holding one blank or sets
        /// Condition to null. Deleting any other node first moves the selection forward past the
        /// node's subtree, then removes the node. A group would otherwise be left empty, so it is
        /// removed along with its only child.
        /// </summary>
        public void Delete()
        {
            if (this.SelectedCondition != null)
            {
                if (this.SelectedCondition == this.condition)
                {
                    if (!this.AllowNullCondition)
                    {
                        // Condition is assigned before the blank is added, so the blank's panel
                        // depends on HandleConditionAdded running for that Add.
                        this.Condition = this.Factory.CreateRootCondition();
                        this.Condition.Add(this.Factory.CreateBlankCondition());
                    }
                    else
                    {
                        this.Condition = null;
                    }
                }
                else
                {
                    IConditionNode currentSelected = this.SelectedCondition;
                    SelectNextCondition(true, true);
                    int numChildren = 0;
                    // Counts siblings including the node itself; Children is enumerated because
                    // IConditionNode exposes no count.
                    foreach (IConditionNode child in currentSelected.Parent.Children)
                    {
                        numChildren++;
                    }
                    if (numChildren == 1)
                    {
                        // For root{A} with A as the only child, the whole condition is reset: to a
                        // fresh root with a blank if null is not allowed or A is a group,
                        // otherwise to null.
                        if (currentSelected.Parent.Parent == null)
                        {
                            if (!this.AllowNullCondition || currentSelected.SupportsChildren)
                            {
                                this.Condition = this.Factory.CreateRootCondition();
                                this.Condition.Add(this.Factory.CreateBlankCondition());
                            }
                            else
                            {
                                this.Condition = null;
                            }
                        }
                        else
                        {
                            ((CompositeConditionEx)currentSelected.Parent.Parent).Remove(currentSelected.Parent);
                        }
                    }
                    else
                    {
                        ((CompositeConditionEx)currentSelected.Parent).Remove(currentSelected);
                    }
                    // Relayout so the add buttons follow the new last panel.
                    this.UpdateLayout();
                }
            }
        }


        /// <summary>
        /// Follows the last child downward through groups and returns the panel of the last leaf,
        /// or of the first empty group met, which can be the root itself. This is the final entry
        /// of GetPanels. For root{A, G{B, H{}}} it returns H's panel.
        /// </summary>
        private ConditionExLinkPanelBase LastPanel
        {
            get
            {
                CompositeConditionEx parent = this.condition;
                while (true)
                {
                    if (parent.Count == 0)
                    {
                        return GetPanel(parent);
                    }

                    IConditionNode node = parent[parent.Count - 1];
                    if (!(node is CompositeConditionEx))
                    {
                        return GetPanel(node);

                    }

                    parent = (CompositeConditionEx)node;
                }
            }
        }

        /// <summary>
        /// The selected panel is the single source of truth. Setting a node that has no panel ends
        /// with no selection.
        /// </summary>
        public IConditionNode SelectedCondition
        {
            get
            {
                if (this.selectedPanel == null)
                {
                    return null;
                }
                else
                {
                    return this.selectedPanel.ConditionNode;
                }
            }
            set
            {
                if (value != null)
                {
                    ConditionExLinkPanelBase panel = GetPanel(value);
                    SetSelectedPanel(panel);
                }
                else
                {
                    SetSelectedPanel(null);
                }
            }
        }

        /// <summary>
        /// The only selection state in the control; panels hold their own InternalSelected flag
        /// that mirrors it.
        /// </summary>
        private ConditionExLinkPanelBase selectedPanel;

        /// <summary>
        /// Validates the panel being left, then clears its flag. The new panel is marked, scrolled
        /// into view and validated. ConditionSelected is raised only if the selected node actually
        /// changed, but re-selecting the same panel still revalidates it. AddGroupButton is
        /// re-enabled or disabled because nesting room depends on the selection.
        /// </summary>
        internal void SetSelectedPanel(ConditionExLinkPanelBase panel)
        {
            IConditionNode prevSelection = null;
            IConditionNode newSelection = null;
            if (this.selectedPanel != null)
            {
                prevSelection = this.selectedPanel.ConditionNode;
                CheckValidation(this.selectedPanel);
                this.selectedPanel.InternalSelected = false;
                this.selectedPanel = null;
            }
            if (panel != null)
            {
                this.selectedPanel = panel;
                newSelection = this.selectedPanel.ConditionNode;
                if (this.selectedPanel != null)
                {
                    this.selectedPanel.InternalSelected = true;
                    ScrollIntoView(this.selectedPanel.Bounds);
                }
                CheckValidation(selectedPanel);
            }
            if (prevSelection != newSelection)
            {
                FireSelectedConditionChanged();
            }

            UpdateButtonStates();

        }

        private void FireSelectedConditionChanged()
        {
            if (ConditionSelected != null)
            {
                ConditionSelected(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// AddGroupButton.Enabled follows CanAddGroup for the current selection.
        /// </summary>
        private void UpdateButtonStates()
        {
            AddGroupButton.Enabled = CanAddGroup();
        }

        /// <summary>
        /// Decides whether a new group fits under MaxNestingDepth at the given target. A selected
        /// group would receive the new group inside it, so its Depth + 1 must stay below the limit.
        /// A selected leaf would receive it as a sibling, so its own Depth must. With a limit of 3:
        /// a group at depth 2 gives 3 &lt; 3, false; a leaf at depth 2 gives 2 &lt; 3, true.
        /// </summary>
        private bool CanAddGroup(IConditionNode target)
        {
            if (this.maxNestingDepth <= 0)
            {
                return true;
            }
            else
            {
                if (target != null)
                {
                    if (target.SupportsChildren)
                    {
                        return target.Depth + 1 < this.maxNestingDepth;
                    }
                    else
                    {
                        return target.Depth < this.maxNestingDepth;
                    }
                }
                else
                {
                    // A null target means the root receives the group; with no condition nothing
                    // can be added.
                    return this.condition != null && this.Condition.Depth + 1 < this.maxNestingDepth;
                }
            }
        }

        private bool CanAddGroup()
        {
            return CanAddGroup(this.SelectedCondition);
        }

        /// <summary>
        /// Scrolling is delegated to the control three parents up, which is cast to
        /// ScrollBarControl. The rectangle is padded 4 pixels above and below, so (0, 100, 200, 30)
        /// becomes (0, 96, 200, 38) and the neighbouring gaps stay visible.
        /// </summary>
        private void ScrollIntoView(Rectangle rect)
        {
            if (this.Parent != null &&
                this.Parent.Parent != null &&
                this.Parent.Parent.Parent != null)
            {
                // invoke via scroll bar control
                ScrollBarControl sbc = this.Parent.Parent.Parent as ScrollBarControl;
                rect.Y -= 4;
                rect.Height += 8;
                sbc.ScrollIntoView(rect);
            }
        }
        #endregion

        #region RTL Context Menu
        /// <summary>
        /// Built lazily by the ConditionContextMenu getter.
        /// </summary>
        private RtlContextMenu conditionContextMenu;

        /// <summary>
        /// Raised once, when the menu is first built, so a host can add or adjust items before it
        /// is shown.
        /// </summary>
        public event EventHandler<EventArgs<RtlContextMenu>> ConditionContextMenuCreated;

        /// <summary>
        /// Gets the context menu.
        /// </summary>
        /// <value>The item context menu.</value>
        public RtlContextMenu ConditionContextMenu
        {
            // The Opening handler is attached only on creation, so each menu instance gets it
            // exactly once.
            get
            {
                if (this.conditionContextMenu == null)
                {
                    this.conditionContextMenu = CreateContextMenu(ConditionContexMenu_Click);
                    this.conditionContextMenu.Opening += ConditionContextMenu_Opening;
                    if (ConditionContextMenuCreated != null)
                    {
                        this.ConditionContextMenuCreated(this, new EventArgs<RtlContextMenu>(conditionContextMenu));
                    }
                }
                return this.conditionContextMenu;
            }
        }

        /// <summary>
        /// Each item's Name is the key used by the Opening and Click handlers. An override must
        /// keep these names, and MoveTo must stay a ToolStripMenuItem because Opening casts it to
        /// rebuild its drop-down.
        /// </summary>
        protected virtual RtlContextMenu CreateContextMenu(EventHandler clickHandler)
        {
            RtlContextMenu retval = new RtlContextMenu();
            retval.Items.Add(Resources.InsertCondition, null, clickHandler).Name = "InsertCondition";
            retval.Items.Add(Resources.InsertGroup, null, clickHandler).Name = "InsertGroup";
            retval.Items.Add(Resources.AddConditionToGroup, null, clickHandler).Name = "AddCondition";
            retval.Items.Add(Resources.AddGroupToGroup, null, clickHandler).Name = "AddGroup";
            retval.Items.Add(new ToolStripSeparator());
            retval.Items.Add(Resources.CutText, null, clickHandler).Name = "Cut";
            retval.Items.Add(Resources.CopyText, null, clickHandler).Name = "Copy";
            retval.Items.Add(Resources.PasteText, null, clickHandler).Name = "Paste";
            retval.Items.Add(Resources.DeleteText, null, clickHandler).Name = "Delete";
            retval.Items.Add(new ToolStripSeparator());
            retval.Items.Add(Resources.MoveTo, null, clickHandler).Name = "MoveTo";
            return retval;
        }

        /// <summary>
        /// Enables items for the current selection. The root cannot be cut or have siblings
        /// inserted, and Add items need a selected group. Move To is rebuilt on every opening from
        /// GetMoveToLocations. With nothing selected, every item is disabled.
        /// </summary>
        private void ConditionContextMenu_Opening(object sender, CancelEventArgs e)
        {
            if (this.SelectedCondition != null)
            {
                bool isRoot = this.SelectedCondition.Parent == null;
                this.conditionContextMenu.Items["Cut"].Enabled = !isRoot;
                this.conditionContextMenu.Items["Copy"].Enabled = true;
                this.conditionContextMenu.Items["Paste"].Enabled = CanPaste();
                this.conditionContextMenu.Items["Delete"].Enabled = true;
                ToolStripMenuItem moveMenu = (ToolStripMenuItem)this.conditionContextMenu.Items["MoveTo"];
                moveMenu.DropDownItems.Clear();
                EventHandler moveClick = ConditionContexMenu_MoveToClick;
                foreach (Pair<int, bool> location in GetMoveToLocations(this.SelectedCondition))
                {
                    // Negative entries mean into the group on that line and use the MoveToGroup
                    // text; positive ones use MoveToLine. Both show the absolute line number.
                    string text = string.Format(location.First < 0 ? Resources.MoveToGroup : Resources.MoveToLine, Math.Abs(location.First));
                    ToolStripItem item = moveMenu.DropDownItems.Add(text, null, moveClick);
                    item.Enabled = location.Second;
                    // The signed value goes in Tag, where the move handler reads it back to tell
                    // the two kinds apart.
                    item.Tag = location.First;
                }
                moveMenu.Enabled = moveMenu.DropDownItems.Count > 0;

                this.conditionContextMenu.Items["InsertCondition"].Enabled = !isRoot;
                this.conditionContextMenu.Items["InsertGroup"].Enabled = !isRoot && CanAddGroup();

                this.conditionContextMenu.Items["AddCondition"].Enabled = this.SelectedCondition.SupportsChildren;
                this.conditionContextMenu.Items["AddGroup"].Enabled = this.SelectedCondition.SupportsChildren && CanAddGroup();
            }
            else
            {
                foreach (ToolStripItem item in this.ConditionContextMenu.Items)
                {
                    item.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Insert items place a new node at the selection's own index, that is before it. Add items
        /// append inside the selected group. A new group gets its blank child only after the group
        /// is already in the tree. Move To entries have their own handler, and clicking the Move To
        /// parent item matches no branch.
        /// </summary>
        private void ConditionContexMenu_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menuItem = (ToolStripMenuItem)sender;
            if (this.SelectedCondition != null)
            {
                IConditionNode target = this.SelectedCondition;
                if (menuItem.Name == "InsertCondition" ||
                    menuItem.Name == "InsertGroup")
                {
                    int i = ((CompositeConditionEx)target.Parent).IndexOf(target);
                    target = target.Parent;
                    if (menuItem.Name == "InsertCondition")
                    {
                        ConditionEx newCondition = this.Factory.CreateBlankCondition();
                        ((CompositeConditionEx)target).Insert(i, newCondition);
                    }
                    else
                    {
                        CompositeConditionEx newCondition = this.Factory.CreateCompositeCondition();
                        ((CompositeConditionEx)target).Insert(i, newCondition);
                        newCondition.Add(this.Factory.CreateBlankCondition());
                    }
                }
                else if (menuItem.Name == "AddCondition" ||
                    menuItem.Name == "AddGroup")
                {
                    if (menuItem.Name == "AddCondition")
                    {
                        ConditionEx newCondition = this.Factory.CreateBlankCondition();
                        ((CompositeConditionEx)target).Add(newCondition);
                    }
                    else
                    {
                        CompositeConditionEx newCondition = this.Factory.CreateCompositeCondition();
                        ((CompositeConditionEx)target).Add(newCondition);
                        newCondition.Add(this.Factory.CreateBlankCondition());
                    }
                }
                else if (menuItem.Name == "Delete")
                {
                    this.Delete();
                }
                else if (menuItem.Name == "Cut")
                {
                    this.Cut();
                }
                else if (menuItem.Name == "Copy")
                {
                    this.Copy();
                }
                else if (menuItem.Name == "Paste")
                {
                    this.Paste();
                }
            }
            
        }

        /// <summary>
        /// Layout is suspended for the remove-and-insert so a single layout runs at the end. The
        /// selection moves to the old parent's panel before the node is detached, and then to the
        /// node's panel in its new place.
        /// </summary>
        private void ConditionContexMenu_MoveToClick(object sender, EventArgs e)
        {
            this.RequestSuspendLayout();
            ToolStripMenuItem menuItem = (ToolStripMenuItem)sender;
            if (menuItem.Tag is int)
            {
                IConditionNode targetCondition = this.SelectedCondition;
                CompositeConditionEx originalParent = (CompositeConditionEx)this.SelectedCondition.Parent;
                CompositeConditionEx destParent;
                int index = 0;

                int relativeLocation = (int)menuItem.Tag;
                if (relativeLocation < 0)
                {
                    destParent = (CompositeConditionEx)GetPanels()[-relativeLocation].ConditionNode;
                }
                else
                {
                    ConditionExLinkPanelBase panelBefore = GetPanels()[relativeLocation];
                    IConditionNode nodeBefore = panelBefore.ConditionNode;
                    destParent = (CompositeConditionEx)nodeBefore.Parent;
                    index = destParent.IndexOf(nodeBefore);
                }
                GetPanel(originalParent).Selected = true;

                originalParent.Remove(targetCondition);
                destParent.Insert(index, targetCondition);


                GetPanel(targetCondition).Selected = true;
            }
            this.RequestResumeLayout();
        }

        /// <summary>
        /// Returns no entries when the node is the root. Every other line gives an entry that is
        /// disabled if the line is the node or lies inside it; groups also give a negative "into
        /// group" entry. For root{A, G{B}} with A selected the result is (1, false), (2, true),
        /// (-2, true), (3, true).
        /// </summary>
        private List<Pair<int, bool>> GetMoveToLocations(IConditionNode node)
        {
            List<Pair<int, bool>> locations = new List<Pair<int, bool>>();
            List<ConditionExLinkPanelBase> panels = GetPanels();
            if (panels[0].ConditionNode == node)
            {
                return locations;
            }
            for (int i = 0; i < panels.Count; i++)
            {
                if (i != 0)
                {
                    bool enabled = !IsSelfOrDescendant(node, panels[i].ConditionNode);
                    locations.Add(new Pair<int, bool>(i, enabled));
                    if (panels[i].ConditionNode.SupportsChildren)
                    {
                        // Moving into the group the node already belongs to, or into itself, is
                        // disabled as well.
                        bool enabled2 = panels[i].ConditionNode != node.Parent &&
                            panels[i].ConditionNode != node &&
                            enabled;
                        locations.Add(new Pair<int, bool>(-i, enabled2));
                    }
                }
            }
            return locations;
        }

        /// <summary>
        /// Walks up from descendent through its Parent chain looking for parent, reference by
        /// reference. With root{G{B}}, IsSelfOrDescendant(G, B) is true and IsSelfOrDescendant(B,
        /// G) is false. Two nulls compare equal and give true.
        /// </summary>
        private bool IsSelfOrDescendant(IConditionNode parent, IConditionNode descendent)
        {
            if (descendent == parent)
            {
                return true;
            }
            if (parent == null || descendent == null)
            {
                return false;
            }
            else if (descendent.Parent != null)
            {
                return IsSelfOrDescendant(parent, descendent.Parent);
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region Methods to render the panel collection
        /// <summary>
        /// Builds panels for the whole tree in pre-order, so Controls order matches display order,
        /// and runs layout once at the end. Existing panels are not removed first.
        /// </summary>
        private void GeneratePanels()
        {
            if (this.Condition != null && this.Factory != null)
            {
                Stack<IConditionNode> s = new Stack<IConditionNode>();
                s.Push(this.Condition);
                this.RequestSuspendLayout();
                while (s.Count > 0)
                {
                    IConditionNode node = s.Pop();
                    ConditionExLinkPanelBase panel = CreatePanel(node);
                    this.Controls.Add(panel);

                    if (node.SupportsChildren)
                    {
                        List<IConditionNode> conditionList = new List<IConditionNode>(node.Children);
                        conditionList.Reverse();
                        foreach ( IConditionNode child in conditionList)
                        {
                            s.Push(child);
                        }
                    }
                }
                this.RequestResumeLayout();
            }
        }

        /// <summary>
        /// Leaves get a ConditionExLinkPanel and groups a CompositeConditionExLinkPanel. Only leaf
        /// panels report height changes to the container. Provider and Factory are set before
        /// ConditionNode, and the new panel is validated straight away.
        /// </summary>
        private ConditionExLinkPanelBase CreatePanel(IConditionNode condition)
        {
            ConditionExLinkPanelBase panel = null;
            if (condition is ConditionEx)
            {
                panel = new ConditionExLinkPanel();
                panel.HeightChanged += Panel_HeightChanged;
            }
            else if (condition is CompositeConditionEx)
            {
                panel = new CompositeConditionExLinkPanel();
            }
            panel.WidthChanged += Panel_WidthChanged;
            panel.Provider = this.provider;
            panel.Factory = this.Factory;
            panel.ConditionNode = condition;
            CheckValidation(panel);
            return panel;
        }

        /// <summary>
        /// Panels are copied into a separate list first, because removing from Controls while
        /// enumerating it would change the collection being iterated. The selection is cleared
        /// before removal so the old panel is validated and deselected.
        /// </summary>
        private void ClearPanels()
        {
            this.ShowHideyScreen();
            this.SelectedCondition = null;
            List<ConditionExLinkPanelBase> panels = new List<ConditionExLinkPanelBase>();
            foreach (Control c in this.Controls)
            {
                if (c is ConditionExLinkPanelBase)
                {
                    panels.Add((ConditionExLinkPanelBase)c);
                }
            }

            foreach (ConditionExLinkPanelBase panel in panels)
            {
                panel.HeightChanged -= Panel_HeightChanged;
                panel.WidthChanged -= Panel_WidthChanged;

                this.Controls.Remove(panel);
            }
            this.HideHideyScreen();
        }

        /// <summary>
        /// Skipped while layout is suspended, and for a panel's first sizing from zero, so initial
        /// sizes do not each trigger a full relayout. WinForms SuspendLayout and ResumeLayout(true)
        /// wrap the moves.
        /// </summary>
        private void Panel_WidthChanged(object sender, ChangedEventArgs<int> e)
        {
            if (!this.suspendLayout && e.OldValue > 0)
            {
                this.SuspendLayout();
                UpdateLayout();
                this.ResumeLayout(true);
            }
        }

        private void Panel_HeightChanged(object sender, ChangedEventArgs<int> e)
        {
            if (!this.suspendLayout && e.OldValue > 0)
            {
                this.SuspendLayout();
                UpdateLayout();
                this.ResumeLayout(true);
            }
        }

        /// <summary>
        /// Takes a snapshot only if the control is visible and no snapshot is already showing, so
        /// nested calls keep the first image. BringToFront puts the overlay above every panel.
        /// </summary>
        private void ShowHideyScreen()
        {
            if (!this.screen.Visible && this.Visible)
            {
                this.screen.Image = this.ControlToBitmap();
                this.screen.Visible = true;
                this.screen.BringToFront();
            }
        }

        private void HideHideyScreen()
        {
            if (this.screen.Visible)
            {
                // The image is detached from the PictureBox before it is disposed, so the box
                // never tries to paint a disposed bitmap.
                Image screenImage = this.screen.Image;
                this.screen.Image = null;
                this.screen.Visible = false;
                if (screenImage != null)
                {
                    screenImage.Dispose();
                }
            }
        }

        private void UpdateLayout()
        {
            this.UpdateLayout(0);
        }

        /// <summary>
        /// Places the root at (horzOffset, 4) and lays out its subtree. The add buttons go 5 pixels
        /// under the last panel, indented 35 pixels from its edge, with AddGroupButton beside
        /// AddButton separated by both buttons' margins. The flag blocks re-entry from size events
        /// raised by these moves.
        /// </summary>
        private void UpdateLayout(int horzOffset)
        {
            if (!this.suspendLayout)
            {
                int x;
                int y;
                this.suspendLayout = true;
                CompositeConditionExLinkPanel rootPanel = (CompositeConditionExLinkPanel)GetPanel(this.condition);
                if (rootPanel != null)
                {
                    rootPanel.Location = new Point(horzOffset, this.verticalPanelSpacing);
                    UpdateLayout(rootPanel, 0);
                    ConditionExLinkPanelBase lastPanel = this.LastPanel;
                    if (lastPanel != null)
                    {
                        if (this.RightToLeft == RightToLeft.Yes)
                        {
                            // In right-to-left mode the buttons mirror: AddButton's right edge
                            // sits 35 pixels in from the last panel's right edge, and
                            // AddGroupButton goes to its left.
                            x = (lastPanel.Right - this.AddButton.Width - 32) - 3;
                            y = lastPanel.Bottom + 5;
                            this.AddButton.Location = new Point(x, y);
                            //add group button
                            this.AddGroupButton.Location = new Point(this.AddButton.Left - this.AddButton.Margin.Left - this.AddGroupButton.Margin.Right - this.AddGroupButton.Width, this.AddButton.Top);
                        }
                        else
                        {
                            x = (lastPanel.Left + 32) + 3;
                            y = lastPanel.Bottom + 5;
                            this.AddButton.Location = new Point(x, y);
                            //add group button
                            this.AddGroupButton.Location = new Point(this.AddButton.Right + this.AddButton.Margin.Right + this.AddGroupButton.Margin.Left, this.AddButton.Top);

                        }
                    }
                }
                this.suspendLayout = false;
                // In right-to-left mode, deep groups can push panels past the left edge. If the
                // leftmost control is at -40, layout runs again with horzOffset 40, shifting the
                // root right, and its children follow because they are placed relative to it.
                if (this.RightToLeft == RightToLeft.Yes)
                {
                    int left = int.MaxValue;
                    foreach (Control control in this.Controls)
                    {
                        left = Math.Min(left, control.Left);
                    }
                    if (left < 0)
                    {
                        this.UpdateLayout(-left);
                    }
                }
            }
        }

        private int UpdateLayout(CompositeConditionExLinkPanel parentPanel)
        {
            return UpdateLayout(parentPanel, 0);
        }

        /// <summary>
        /// Stacks the group's children below it, each indented 30 pixels (in right-to-left, its
        /// right edge 30 pixels inside the parent's right edge), and lays out nested groups
        /// recursively. It returns the height of the whole child block, gaps included. For two leaf
        /// children of heights 20 and 24 it returns (20 + 4) + (24 + 4) = 48, or 0 for an empty
        /// group.
        /// </summary>
        private int UpdateLayout(CompositeConditionExLinkPanel parentPanel, int horzOffset)
        {
            int memberTop = parentPanel.Bottom + this.verticalPanelSpacing;
            foreach (IConditionNode node in parentPanel.Condition)
            {
                ConditionExLinkPanelBase panel = GetPanel(node);
                // A node without a panel is skipped and takes no space.
                if (panel != null)
                {
                    int x = parentPanel.Left + SubconditionIndent + horzOffset;
                    if (this.RightToLeft == RightToLeft.Yes)
                    {
                        x = parentPanel.Right - SubconditionIndent - panel.Width + horzOffset;
                    }
                    panel.Location = new Point(x, memberTop);
                    memberTop += panel.Height + this.verticalPanelSpacing;
                    if (panel is CompositeConditionExLinkPanel)
                    {
                        // The nested group's child block is added so the next sibling starts below
                        // it.
                        memberTop += UpdateLayout((CompositeConditionExLinkPanel)panel);
                    }
                }
            }
            return memberTop - parentPanel.Bottom - this.verticalPanelSpacing;
        }

        /// <summary>
        /// Post-order: descendants' panels are removed before the node's own. Each panel is taken
        /// out of Controls, detached from its node and disposed, then the parent's panel is
        /// revalidated because its children changed.
        /// </summary>
        private void RecursiveRemove(IConditionNode node)
        {
            if (node.SupportsChildren)
            {
                foreach (IConditionNode child in node.Children)
                {
                    RecursiveRemove(child);
                }
            }
            ConditionExLinkPanelBase panel = GetPanel(node);
            if (panel != null)
            {
                this.Controls.Remove(panel);
                panel.ConditionNode = null;
                panel.Dispose();
            }
            if (node != null && node.Parent != null)
            {
                CheckValidation(GetPanel(node.Parent));
            }
        }

        #endregion

        #region Buttons for adding conditions
        /// <summary>
        /// The add buttons send Up and Down to the container's keyboard walk. When a condition is
        /// selected they pass focus to its panel, so a button keeps focus only while the selection
        /// is empty.
        /// </summary>
        private class AddConditionButton : Button
        {
            private ConditionExLinkPanelContainer host;
            protected override void OnParentChanged(EventArgs e)
            {
                base.OnParentChanged(e);
                if (this.Parent != null &&
                    this.Parent is ConditionExLinkPanelContainer)
                {
                    // The host is recorded only when the new parent is this container type.
                    this.host = (ConditionExLinkPanelContainer)Parent;
                }
            }

            protected ConditionExLinkPanelContainer Host
            {
                get { return this.host; }
            }

            protected override bool ProcessDialogKey(Keys keyData)
            {
                if (keyData == Keys.Up)
                {
                    this.Host.SelectNextCondition(false);
                    return true;
                }
                else if (keyData == Keys.Down)
                {
                    this.Host.SelectNextCondition(true);
                    return true;
                }
                else
                {
                    return base.ProcessDialogKey(keyData);
                }
            }

            protected override void OnGotFocus(EventArgs e)
            {
                base.OnGotFocus(e);
                if (this.Host.SelectedCondition != null)
                {
                    ConditionExLinkPanelBase panel = this.Host.GetPanel(this.Host.SelectedCondition);
                    if (panel != null)
                    {
                        panel.Focus();
                    }
                }
            }
        }

        private AddConditionButton AddButton;
        /// <summary>
        /// With no condition, creates a root holding one blank. Otherwise a new blank goes right
        /// after a selected leaf, or at the end of a selected group, or at the end of the root when
        /// nothing is selected. For root{A, B} with A selected the result is root{A, new, B}.
        /// </summary>
        private void AddButton_Click(Object sender, EventArgs e)
        {
            if (this.condition == null)
            {
                CompositeConditionEx rootCondition = this.Factory.CreateRootCondition();
                rootCondition.Add(this.Factory.CreateBlankCondition());
                this.Condition = rootCondition;
            }
            else
            {
                ConditionEx newCondition = this.Factory.CreateBlankCondition();
                IConditionNode target;
                if (this.SelectedCondition == null)
                {
                    IConditionNode c = this.condition;
                    target = c;
                }
                else
                {
                    target = this.SelectedCondition;
                }
                if (target is ConditionEx)
                {
                    CompositeConditionEx parent = (CompositeConditionEx)target.Parent;
                    int idx = parent.IndexOf(target) + 1;
                    parent.Insert(idx, newCondition);
                }
                else
                {
                    ((CompositeConditionEx)target).Add(newCondition);
                }
                this.ScrollIntoView(this.AddButton.Bounds);
            }
        }

        private AddConditionButton AddGroupButton;
        /// <summary>
        /// Inserts a new group by the same placement rules as AddButton_Click and then adds one
        /// blank condition inside it. The nesting limit is enforced through the button's Enabled
        /// state.
        /// </summary>
        private void AddGroupButton_Click(Object sender, EventArgs e)
        {
            CompositeConditionEx newCondition = this.Factory.CreateCompositeCondition();
            IConditionNode target;
            if (this.SelectedCondition == null)
            {
                IConditionNode c = this.condition;
                target = c;
            }
            else
            {
                target = this.SelectedCondition;
            }
            if (target is ConditionEx)
            {
                CompositeConditionEx parent = (CompositeConditionEx)target.Parent;
                int idx = parent.IndexOf(target) + 1;
                parent.Insert(idx, newCondition);
            }
            else
            {
                ((CompositeConditionEx)target).Add(newCondition);
            }
            newCondition.Add(this.Factory.CreateBlankCondition());
            this.ScrollIntoView(this.AddGroupButton.Bounds);
        }
        #endregion

        #region Drawing
        /// <summary>
        /// Focus entering the container is forwarded to the selected panel, or to AddButton when
        /// nothing is selected.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            SetFocusOnSelected();
        }

        public void SetFocusOnSelected()
        {
            if (this.SelectedCondition == null)
            {
                this.AddButton.Focus();
                this.ScrollIntoView(this.AddButton.Bounds);
            }
            else
            {
                ConditionExLinkPanelBase panel = this.selectedPanel;
                if (panel != null)
                {
                    panel.Focus();
                    this.ScrollIntoView(panel.Bounds);
                }
            }
        }

        /// <summary>
        /// A click in the margin beside a panel (left of it, or right of it in right-to-left mode)
        /// and strictly within its vertical span selects that panel; the first match in Controls
        /// order wins. In an editable control a right click opens the context menu, and a left
        /// click with a selection arms a drag box.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            foreach (Control c in this.Controls)
            {
                bool y = ((e.Y > c.Top) && (e.Y < c.Bottom));
                bool x;
                if (this.RightToLeft == RightToLeft.No)
                {
                    x = e.X < c.Left;
                }
                else
                {
                    x = e.X > c.Right;
                }

                if (c is ConditionExLinkPanelBase && y && x)
                {
                    ((ConditionExLinkPanelBase)c).Selected = true;
                    break;
                }
            }
            SetFocusOnSelected();
            if (e.Button == MouseButtons.Right && !this.ReadOnly)
            {
                if (this.ConditionContextMenu != null)
                {
                    this.ConditionContextMenu.Show(this, e.Location);
                }
            }
            else if (e.Button == MouseButtons.Left && !this.ReadOnly && this.SelectedCondition != null)
            {
                Size dragSize = SystemInformation.DragSize;
                // A SystemInformation.DragSize box centred on the press point. Moving outside it
                // starts the drag.
                dragBoxFromMouseDown =
                    new Rectangle(new Point(e.X - (dragSize.Width / 2), e.Y - (dragSize.Height / 2)), dragSize);
            }
        }

        /// <summary>
        /// Rectangle.Empty means no drag is pending.
        /// </summary>
        private Rectangle dragBoxFromMouseDown = Rectangle.Empty;
        /// <summary>
        /// The box is cleared before the drag starts, so one press can start at most one drag.
        /// DoDragDrop does not return until the drag ends.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (dragBoxFromMouseDown != Rectangle.Empty && !dragBoxFromMouseDown.Contains(e.X, e.Y))
            {
                dragBoxFromMouseDown = Rectangle.Empty;
                if (this.SelectedCondition != null)
                {
                    InitiateDragDrop(this.SelectedCondition);
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            this.dragBoxFromMouseDown = Rectangle.Empty;
        }

        /// <summary>
        /// In right-to-left mode line numbers are drawn from the right edge at Width - 24, so a
        /// resize redoes layout and repaints the control with all its children.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (this.RightToLeft == RightToLeft.Yes)
            {
                UpdateLayout();
                this.Invalidate(true);
            }
        }

        /// <summary>
        /// Panels are named by their Controls position minus 2; the first panel at index 3 becomes
        /// "Condition 1". Every added control, and its current and later direct children, gets the
        /// drag-over hook so EdgeScroll fires wherever the pointer is.
        /// </summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control is ConditionExLinkPanelBase)
            {
                e.Control.Name = "Condition " + (this.Controls.IndexOf(e.Control) - 2).ToString();
            }
            e.Control.AllowDrop = true;
            e.Control.DragOver += new DragEventHandler(Control_DragOver);
            e.Control.ControlAdded += new ControlEventHandler(Control_ControlAdded);
            e.Control.ControlRemoved += new ControlEventHandler(Control_ControlRemoved);

            foreach (Control c in e.Control.Controls)
            {
                c.DragOver += new DragEventHandler(Control_DragOver);
            }
        }

        /// <summary>
        /// Removing with a new delegate works because delegates compare equal when they have the
        /// same target and method.
        /// </summary>
        protected override void OnControlRemoved(ControlEventArgs e)
        {
            foreach (Control c in e.Control.Controls)
            {
                c.DragOver -= new DragEventHandler(Control_DragOver);
            }
            e.Control.DragOver -= new DragEventHandler(Control_DragOver);
            base.OnControlRemoved(e);
        }

        /// <summary>
        /// DragEventArgs X and Y are screen coordinates and are passed on unchanged.
        /// </summary>
        private void Control_DragOver(object sender, DragEventArgs e)
        {
            if (this.EdgeScroll != null)
            {
                this.EdgeScroll(this, new EventArgs<Point>(new Point(e.X, e.Y)));
            }
        }

        private void Control_ControlAdded(object sender, ControlEventArgs e)
        {
            e.Control.DragOver += new DragEventHandler(Control_DragOver);
        }

        private void Control_ControlRemoved(object sender, ControlEventArgs e)
        {
            e.Control.DragOver -= new DragEventHandler(Control_DragOver);
        }

        /// <summary>
        /// Line numbers are positions in GetPanels order, and the root at index 0 is not numbered.
        /// During a drag, the target group gets a dotted bracket spanning its children, and the
        /// drop bar is drawn last, above everything else.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            List<ConditionExLinkPanelBase> panels = GetPanels();

            for (int i = 0; i < panels.Count; i++)
            {
                if (i != 0)
                {
                    if (this.RightToLeft == RightToLeft.Yes)
                    {
                        // Right-to-left numbers sit in a 20-pixel box ending 4 pixels from the
                        // right edge; left-to-right ones start 4 pixels from the left edge.
                        Rectangle lineNumbers = new Rectangle(this.Width - 24, panels[i].Top + 1, 20, panels[i].Height);
                        TextRenderer.DrawText(e.Graphics, i.ToString(), this.Font, lineNumbers, SystemColors.ControlText, lineNumberFlags);
                    }
                    else
                    {
                        Rectangle lineNumbers = new Rectangle(4, panels[i].Top + 1, 20, panels[i].Height);
                        TextRenderer.DrawText(e.Graphics, i.ToString(), this.Font, lineNumbers, SystemColors.ControlText, lineNumberFlags);
                    }
                }
                if (i == this.dropIndicatorGroupNumber)
                {
                    using (Pen p = new Pen(Color.Black))
                    {
                        p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                        // If it has children ...
                        if (((CompositeConditionEx)panels[i].ConditionNode).Count > 0)
                        {
                            int y1 = panels[i].Bottom + this.verticalPanelSpacing / 2;
                            // Subtree height minus the group's own panel and gap. For a group
                            // panel of 20 with two leaves of 20: 72 - 20 - 4 = 48. The bracket
                            // then runs from 2 pixels below the group to 50, the middle of the gap
                            // after the last child.
                            int height = this.GetConditionHeight(panels[i].ConditionNode) - panels[i].Height - this.verticalPanelSpacing;
                            if (this.RightToLeft == RightToLeft.Yes)
                            {
                                int x = panels[i].Right - 32 + 3;
                                e.Graphics.DrawLine(p, x, y1, x, y1 + height);
                                e.Graphics.DrawLine(p, x, y1, x - 7, y1);
                                e.Graphics.DrawLine(p, x, y1 + height, x - 7, y1 + height);
                            }
                            else
                            {
                                int x = panels[i].Left + 32 - 3;
                                e.Graphics.DrawLine(p, x, y1, x, y1 + height);
                                e.Graphics.DrawLine(p, x, y1, x + 7, y1);
                                e.Graphics.DrawLine(p, x, y1 + height, x + 7, y1 + height);
                            }
                        }
                    }
                }
            }
            if (!this.dropIndicatorRect.IsEmpty)
            {
                e.Graphics.FillRectangle(Brushes.Black, this.dropIndicatorRect);
            }
        }

        /// <summary>
        /// The data object is only the marker string "Condition"; the node itself is kept in
        /// dragDropCondition. When the blocking DoDragDrop returns, the indicator is cleared and
        /// the control repainted.
        /// </summary>
        public void InitiateDragDrop(IConditionNode condition)
        {
            this.dragDropCondition = condition;
            this.DoDragDrop("Condition", DragDropEffects.Copy | DragDropEffects.Move);
            this.dropIndicatorRect = Rectangle.Empty;
            this.dropIndicatorGroupNumber = -1;
            this.Invalidate(false);
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);
            HandleDragEnter(e);
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            HandleDragOver(e);
            if (this.EdgeScroll != null)
            {
                this.EdgeScroll(this, new EventArgs<Point>(new Point(e.X, e.Y)));
            }
        }

        /// <summary>
        /// The indicator is not cleared here; it is reset when DoDragDrop returns or when a host
        /// calls HandleDragLeave.
        /// </summary>
        protected override void OnDragLeave(EventArgs e)
        {
            base.OnDragLeave(e);
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);
            HandleDragDrop(e);
        }

        /// <summary>
        /// Copy when Ctrl is held or the dragged node is the root, which has no parent to be moved
        /// out of; otherwise Move. Any other drag data is refused.
        /// </summary>
        public void HandleDragEnter(DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(string)) &&
                (string)e.Data.GetData(typeof(string)) == "Condition")
            {
                if ((Control.ModifierKeys & Keys.Control) == Keys.Control ||
                    this.dragDropCondition.Parent == null)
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

        public void HandleDragOver(DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(string)) &&
                 (string)e.Data.GetData(typeof(string)) == "Condition")
            {
                ConditionExLinkPanelBase rootPanel = GetPanel(this.condition);
                int halfway = rootPanel.Top + rootPanel.Height / 2;
                // The accepted area runs from the middle of the root panel to 4 pixels below the
                // last panel, across the full width. These are exactly the outer bounds of the
                // drop zones, so the pair found is non-null whenever it is used below.
                Rectangle area = new Rectangle(0, halfway, this.Width, LastPanel.Bottom + this.verticalPanelSpacing - halfway);
                // Drag coordinates are in screen space and must be converted before comparing them
                // with panel bounds.
                Point posCli = this.PointToClient(new Point(e.X, e.Y));
                Pair<IConditionNode, int> pair = GetDropTargetFromPoint(posCli);
                if (area.Contains(posCli))
                {
                    bool groupAllowed = true;
                    // A dragged group must fit under MaxNestingDepth at the target group.
                    if (this.dragDropCondition.SupportsChildren)
                    {
                        groupAllowed = CanAddGroup(pair.First);
                    }
                    if (groupAllowed)
                    {
                        if ((Control.ModifierKeys & Keys.Control) == Keys.Control ||
                            this.dragDropCondition.Parent == null)
                        {
                            e.Effect = DragDropEffects.Copy;
                        }
                        else if (!IsSelfOrDescendant(this.dragDropCondition, pair.First))
                        {
                            e.Effect = DragDropEffects.Move;
                        }
                        else
                        {
                            e.Effect = DragDropEffects.None;
                        }
                    }
                    else
                    {
                        e.Effect = DragDropEffects.None;
                    }
                    // The indicator is refreshed even when the effect is None, and
                    // UpdateDropIndicatorRect hides it when the refusal is a move into the node's
                    // own subtree.
                    UpdateDropIndicatorRect(pair, e.Effect == DragDropEffects.Copy);
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                }
            }
        }

        public void HandleDragLeave()
        {
            this.dropIndicatorRect = Rectangle.Empty;
            this.dropIndicatorGroupNumber = -1;
            this.Invalidate(false);
        }

        /// <summary>
        /// Finds the target group and index from the drop point. A move detaches the node and
        /// reinserts it; a copy inserts a clone. The effect read here is the one the last drag-over
        /// chose.
        /// </summary>
        public void HandleDragDrop(DragEventArgs e)
        {
            Point posCli = this.PointToClient(new Point(e.X, e.Y));
            Pair<IConditionNode, int> pair = GetDropTargetFromPoint(posCli);
            if (pair != null && this.dragDropCondition != null)
            {
                CompositeConditionEx target = (CompositeConditionEx)pair.First;
                int index = pair.Second;
                if (e.Effect == DragDropEffects.Move)
                {
                    CompositeConditionEx parent = (CompositeConditionEx)this.dragDropCondition.Parent;
                    if (parent == target)
                    {
                        // Dropping at the node's own index, or just after it, leaves the order
                        // unchanged. For parent{A, B, C}, dragging B (index 1) to index 1 or 2
                        // returns.
                        if (this.dragDropCondition.Index == index ||
                            this.dragDropCondition.Index == index - 1)
                        {
                            return;
                        }

                        // Removing the node shifts later siblings up by one. For parent{A, B, C,
                        // D}, dragging A to index 3 (before D) becomes index 2, giving {B, C, A,
                        // D}.
                        if (this.dragDropCondition.Index < index)
                        {
                            index--;
                        }
                    }

                    // The selection moves to the old parent before the node leaves it.
                    GetPanel(parent).Selected = true;
                    parent.Remove(this.dragDropCondition);
                    target.Insert(index, this.dragDropCondition);
                }
                else
                {
                    IConditionNode newCondition = (IConditionNode)dragDropCondition.Clone();
                    target.Insert(index, newCondition);
                }
            }
        }

        /// <summary>
        /// Zone boundaries are the vertical middle of each panel in display order, plus one
        /// boundary 4 pixels below the last panel. Panels at tops 4, 28 and 52 with height 20 give
        /// [14, 38, 62, 76]; zone i runs from the middle of line i to the middle of line i + 1.
        /// </summary>
        private List<int> GetDropZones()
        {
            List<int> points = new List<int>();
            List<ConditionExLinkPanelBase> panels = GetPanels();
            for (int i = 0; i < panels.Count; i += 1)
            {
                points.Add(panels[i].Top + panels[i].Height / 2);
            }
            points.Add(LastPanel.Bottom + this.verticalPanelSpacing);
            return points;
        }

        /// <summary>
        /// Positions the drop bar unless a move targets the dragged node's own subtree. It starts
        /// at the group panel's bottom and adds the subtree heights of the children before the
        /// insertion index. It also records the group's display index so OnPaint can bracket the
        /// group.
        /// </summary>
        private void UpdateDropIndicatorRect(Pair<IConditionNode, int> dropTargetPair, bool copying)
        {
            if (!IsSelfOrDescendant(this.dragDropCondition, dropTargetPair.First) || copying)
            {
                CompositeConditionEx target = (CompositeConditionEx)dropTargetPair.First;
                ConditionExLinkPanelBase targetPanel = GetPanel(dropTargetPair.First);
                int groupBottom = targetPanel.Bottom;
                // Each child's height includes its trailing gap, so the sum lands on the bottom of
                // the previous child's panel. Group bottom 50, index 1, first child 20 high: 50 +
                // 24 = 74, and the bar goes at 75, in the middle of the 74 to 78 gap.
                for (int i = 0; i < dropTargetPair.Second; i++)
                {
                    groupBottom += GetConditionHeight(target[i]);
                }

                int width = 100;
                // Fixed 100-pixel bar, 62 pixels in from the group panel's edge on the side given
                // by RightToLeft.
                int horzPos = targetPanel.Left + 32 + SubconditionIndent;
                if (this.RightToLeft == RightToLeft.Yes)
                {
                    horzPos = targetPanel.Right - 32 - SubconditionIndent - width;
                }
                int vertPos = groupBottom + (this.verticalPanelSpacing - this.dropIndicatorThickness) / 2;
                this.dropIndicatorRect = new Rectangle(horzPos, vertPos, width, this.dropIndicatorThickness);

                this.dropIndicatorGroupNumber = this.GetPanels().IndexOf(targetPanel);
            }
            else
            {
                this.dropIndicatorRect = Rectangle.Empty;
                this.dropIndicatorGroupNumber = -1;
            }
            this.Invalidate(false);
        }

        /// <summary>
        /// Vertical space a node takes in layout: its panel plus one gap, plus the same for every
        /// descendant. A leaf of 20 gives 24; a group of 20 holding two leaves of 20 gives 72.
        /// </summary>
        private int GetConditionHeight(IConditionNode node)
        {
            if (node.SupportsChildren)
            {
                int retval = this.GetPanel(node).Height + this.verticalPanelSpacing;
                foreach (IConditionNode child in node.Children)
                {
                    retval += GetConditionHeight(child);
                }
                return retval;
            }
            else
            {
                return this.GetPanel(node).Height + this.verticalPanelSpacing;
            }
        }

        /// <summary>
        /// Finds the zone containing the pointer's Y. By default a group line receives the drop as
        /// its first child, and a leaf line gets the drop right after it in its parent. Where the
        /// boundary below line i closes one or more groups, the pointer's X chooses how far out the
        /// drop goes. Returns null outside every zone.
        /// </summary>
        private Pair<IConditionNode, int> GetDropTargetFromPoint(Point p)
        {
            List<int> points = GetDropZones();
            List<ConditionExLinkPanelBase> panels = GetPanels();
            IConditionNode target;
            int insertionIndex = 0;
            for (int i = 0; i < points.Count - 1; i++)
            {
                if (p.Y >= points[i] && p.Y < points[i + 1])
                {
                    // The last zone closes groups when the last line is not a direct child of the
                    // root. Between other lines, groups close when the next line has a different
                    // parent and is not a first child.
                    bool atRootBottom = (i == points.Count - 2 && panels[i].ConditionNode.Parent != this.condition);
                    if (atRootBottom || (i + 1 < panels.Count && panels[i + 1].ConditionNode.Index != 0 && panels[i].ConditionNode.Parent != panels[i + 1].ConditionNode.Parent))
                    {
                        IConditionNode startingParent = panels[i].ConditionNode.SupportsChildren ? panels[i].ConditionNode : panels[i].ConditionNode.Parent;
                        IConditionNode endingParent = atRootBottom ? this.condition : panels[i + 1].ConditionNode.Parent;
                        // Example root{A, G{B}, C}, pointer between B and C: parents is [G, root].
                        // With X at or past G's indent, the drop is appended to G at index 1. With
                        // X only past the root's indent, it goes into the root at IndexOf(G) + 1 =
                        // 2, before C.
                        List<IConditionNode> parents = this.GetParentRange(startingParent, endingParent);
                        for (int k = 0; k < parents.Count; k++)
                        {
                            ConditionExLinkPanelBase panel = this.GetPanel(parents[k]);
                            if (this.RightToLeft == RightToLeft.No)
                            {
                                // A level is chosen when the pointer is at or right of that
                                // group's child indent. The innermost level is tested first, and
                                // the right-to-left branch mirrors this using the right edge.
                                int groupLeft = panel.Left + SubconditionIndent;
                                if (p.X >= groupLeft)
                                {
                                    target = parents[k];
                                    if (k == 0)
                                    {
                                        insertionIndex = ((CompositeConditionEx)parents[k]).Count;
                                    }
                                    else
                                    {
                                        insertionIndex = ((CompositeConditionEx)parents[k]).IndexOf(parents[k - 1]) + 1;
                                    }
                                    return new Pair<IConditionNode, int>(target, insertionIndex);
                                }
                            }
                            else
                            {
                                int groupRight = panel.Right - SubconditionIndent;
                                if (p.X <= groupRight)
                                {
                                    target = parents[k];
                                    if (k == 0)
                                    {
                                        insertionIndex = ((CompositeConditionEx)parents[k]).Count;
                                    }
                                    else
                                    {
                                        insertionIndex = ((CompositeConditionEx)parents[k]).IndexOf(parents[k - 1]) + 1;
                                    }
                                    return new Pair<IConditionNode, int>(target, insertionIndex);
                                }
                            }
                        }
                    }
                    // Reached when no special case applies, or when X matched none of the
                    // enclosing levels.
                    if (panels[i].ConditionNode.SupportsChildren)
                    {
                        target = panels[i].ConditionNode;
                        insertionIndex = 0;
                    }
                    else
                    {
                        target = panels[i].ConditionNode.Parent;
                        insertionIndex = panels[i].ConditionNode.Index + 1;
                    }
                    return new Pair<IConditionNode, int>(target, insertionIndex);
                }
            }
            return null;
        }

        /// <summary>
        /// Lists groups from startingParent up through its ancestors to endingParent, both
        /// included. For B's group G under the root, it gives [G, root].
        /// </summary>
        private List<IConditionNode> GetParentRange(IConditionNode startingParent, IConditionNode endingParent)
        {
            List<IConditionNode> parentList = new List<IConditionNode>();
            for (IConditionNode n = startingParent; n != endingParent; n = n.Parent)
            {
                parentList.Add(n);
            }
            parentList.Add(endingParent);
            return parentList;
        }
        #endregion

        /// <summary>
        /// Forwards the call to every direct child control that implements IInitialize, with the
        /// same provider and value.
        /// </summary>
        public void Initialize(IServiceProvider provider, object value)
        {
            foreach (Control c in this.Controls)
            {
                IInitialize initialize = c as IInitialize;
                if (initialize != null)
                {
                    initialize.Initialize(provider, value);
                }
            }
        }

        /// <summary>
        /// Node-based overload, separate from Control.Invalidate: it asks that node's panel to
        /// redraw its text, and does nothing for a node without a panel.
        /// </summary>
        internal void Invalidate(IConditionNode condition)
        {
            ConditionExLinkPanelBase panel = this.GetPanel(condition);
            if (panel != null)
            {
                panel.InvalidateText();
            }
        }

        /// <summary>
        /// Gives panels a way to report an edit; the property name is passed to Modified listeners.
        /// </summary>
        internal void NotifyModified(string modifiedProperty)
        {
            if (Modified != null)
            {
                Modified(this, new EventArgs<string>(modifiedProperty));
            }
        }

        /// <summary>
        /// Designer component container; it stays null unless the designer adds components.
        /// </summary>
        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            // The bold font is released on both the disposing and the finalizer path, and the
            // field is nulled so a second Dispose skips it.
            if (this.dropIndicatorLineFont != null)
            {
                this.dropIndicatorLineFont.Dispose();
                this.dropIndicatorLineFont = null;
            }
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConditionExLinkPanelContainer));
            this.AddButton = new Obnevio.BatchProcessor.UI.Conditions.ConditionExLinkPanelContainer.AddConditionButton();
            this.AddGroupButton = new Obnevio.BatchProcessor.UI.Conditions.ConditionExLinkPanelContainer.AddConditionButton();
            this.SuspendLayout();
            // 
            // AddButton
            // 
            resources.ApplyResources(this.AddButton, "AddButton");
            this.AddButton.Name = "AddButton";
            this.AddButton.Text = Resources.AddNewCondition;
            this.AddButton.UseVisualStyleBackColor = true;
            this.AddButton.Click += new System.EventHandler(this.AddButton_Click);
            // 
            // AddGroupButton
            // 
            resources.ApplyResources(this.AddGroupButton, "AddGroupButton");
            this.AddGroupButton.Name = "AddGroupButton";
            this.AddGroupButton.Text = Resources.AddNewGroup;
            this.AddGroupButton.UseVisualStyleBackColor = true;
            this.AddGroupButton.Click += new System.EventHandler(this.AddGroupButton_Click);
            // 
            // ConditionExLinkPanelContainer
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.AddButton);
            this.Controls.Add(this.AddGroupButton);
            this.Name = "ConditionExLinkPanelContainer";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
