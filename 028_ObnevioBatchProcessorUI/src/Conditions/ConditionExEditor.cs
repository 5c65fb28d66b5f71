/*
 * Hosts a condition tree editor in a scrollable control and passes most properties, methods and
 * events through to it. When no condition is set, the editor shows a centered link instead;
 * clicking it builds a new root condition with one blank child, using Factory. While the user
 * drags, the inner container reports the pointer position in screen coordinates. The editor
 * converts that point to client coordinates and scrolls when it falls inside one of four edge
 * strips. Those strips are recomputed whenever ViewArea changes. When the condition changes, the
 * link is shown or hidden before ConditionChanged is raised again from this editor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Obnevio.BatchProcessor.ComponentModel.Conditions;
using Obnevio.ComponentModel;
using Obnevio.UI;
using EventArgs = System.EventArgs;

namespace Obnevio.BatchProcessor.UI.Conditions
{
    public partial class ConditionExEditor : ScrollBarControl, ICustomRtl
    {
        /// <summary>
        /// Raised after the no-condition link's visibility has been updated, so handlers see a
        /// consistent UI.
        /// </summary>
        public event EventHandler ConditionChanged;

        public event EventHandler<Obnevio.EventArgs<RtlContextMenu>> ConditionContextMenuCreated;

        /// <summary>
        /// Handlers are attached straight to the inner container, so the sender they receive is the
        /// container, not this editor; ConditionInserted and Modified behave the same way.
        /// </summary>
        public event EventHandler ConditionSelected
        {
            add { this.conditionLinkPanelContainer1.ConditionSelected += value; }
            remove { this.conditionLinkPanelContainer1.ConditionSelected -= value; }
        }

        public event EventHandler ConditionInserted
        {
            add { this.conditionLinkPanelContainer1.ConditionInserted += value; }
            remove { this.conditionLinkPanelContainer1.ConditionInserted -= value; }
        }

        public event EventHandler<Obnevio.EventArgs<String>> Modified
        {
            add { this.conditionLinkPanelContainer1.Modified += value; }
            remove { this.conditionLinkPanelContainer1.Modified -= value; }
        }

        /// <summary>
        /// Edge strips measured from the control's origin, rebuilt by UpdateScrollZones whenever
        /// the view area changes.
        /// </summary>
        private Rectangle topZone;
        private Rectangle bottomZone;
        private Rectangle leftZone;
        private Rectangle rightZone;
        /// <summary>
        /// Strip thickness in pixels; the horizontal and vertical strips overlap in the four
        /// corners.
        /// </summary>
        private int EdgeScrollWidth = 20;

        public void Invalidate(IConditionNode condition)
        {
            this.Invalidate(condition, true);
        }

        /// <summary>
        /// Repaints the node's panel, then recurses into each child through the one-argument
        /// overload, so the whole subtree is repainted; a null node is still passed to the
        /// container, but recursion stops there.
        /// </summary>
        public void Invalidate(IConditionNode condition, bool children)
        {
            this.conditionLinkPanelContainer1.Invalidate(condition);
            if (condition != null && condition.SupportsChildren)
            {
                foreach (IConditionNode child in condition.Children)
                    this.Invalidate(child);
            }
        }

        public ConditionExEditor()
        {
            this.InitializeComponent();
            
            // Registering the container in ContainedControls places it under the base
            // ScrollBarControl's handling.
            this.ContainedControls.Add(this.conditionLinkPanelContainer1);
            this.conditionLinkPanelContainer1.ConditionValidated += new EventHandler(this.conditionLinkPanelContainer1_ConditionValidated);
            this.conditionLinkPanelContainer1.ConditionContextMenuCreated += HandleConditionContextMenuCreated;
            // Centering uses the editor's size at construction time; the ReadOnly setter centers
            // the link again later.
            this.CenterControl(this.uxNoConditionLink, this);
            this.conditionLinkPanelContainer1.ConditionChanged += new EventHandler(this.conditionLinkPanelContainer1_ConditionChanged);
            this.conditionLinkPanelContainer1.EdgeScroll += new EventHandler<Obnevio.EventArgs<Point>>(conditionLinkPanelContainer1_EdgeScroll);
            ViewAreaChanged += ConditionExEditor_ViewAreaChanged;
            // Builds the zones once up front so they exist before the first ViewAreaChanged event.
            UpdateScrollZones();
        }

        private void ConditionExEditor_ViewAreaChanged(object sender, EventArgs e)
        {
            UpdateScrollZones();
        }

        private void UpdateScrollZones()
        {
            // For a 300x200 view, the bottom strip spans y 180 to 200 and the right strip spans x
            // 280 to 300.
            topZone = new Rectangle(0, 0, ViewArea.Width, EdgeScrollWidth);
            bottomZone = new Rectangle(0, ViewArea.Height - EdgeScrollWidth, ViewArea.Width, EdgeScrollWidth);
            leftZone = new Rectangle(0, 0, EdgeScrollWidth, ViewArea.Height);
            rightZone = new Rectangle(ViewArea.Width - EdgeScrollWidth, 0, EdgeScrollWidth, ViewArea.Height);
        }

        /// <summary>
        /// Each check runs independently, so a point in a corner, such as (5,5), scrolls both up
        /// and left by 5 pixels in one call; Update forces each invalidated strip to repaint at
        /// once.
        /// </summary>
        private void EdgeScroll(Point p)
        {
            var scrollHorizontal = 5;
            var scrollVertical = 5;
            if (topZone.Contains(p))
            {
                this.Scroll(-scrollVertical, ScrollOrientation.VerticalScroll);
                Invalidate(topZone);
                this.Update();
            }
            if (bottomZone.Contains(p))
            {
                this.Scroll(scrollVertical, ScrollOrientation.VerticalScroll);
                Invalidate(bottomZone);
                this.Update();
            }
            if (leftZone.Contains(p))
            {
                this.Scroll(-scrollHorizontal, ScrollOrientation.HorizontalScroll);
                Invalidate(leftZone);
                this.Update();
            }
            if (rightZone.Contains(p))
            {
                this.Scroll(scrollHorizontal, ScrollOrientation.HorizontalScroll);
                Invalidate(rightZone);
                this.Update();
            }
        }

        private void conditionLinkPanelContainer1_EdgeScroll(object sender, Obnevio.EventArgs<Point> e)
        {
            // The event carries a screen position, while the zones are in this control's client
            // coordinates, so the point must be converted before testing.
            Point mousePos = this.PointToClient(e.Value);
            EdgeScroll(mousePos);
        }

        private void conditionLinkPanelContainer1_ConditionChanged(object sender, EventArgs e)
        {
            // Focus moves to the link only when its visibility flips; for example, clearing the
            // condition shows the link and selects it, while replacing one condition with another
            // leaves focus alone.
            bool oldValue = this.uxNoConditionLink.Visible;
            this.uxNoConditionLink.Visible = (this.conditionLinkPanelContainer1.Condition == null);
            if (oldValue != this.uxNoConditionLink.Visible)
            {
                this.uxNoConditionLink.Select();
            }
            this.OnConditionChanged();
        }

        protected virtual void OnConditionChanged()
        {
            if (this.ConditionChanged != null)
            {
                // Raised with this editor as the sender, not the container that reported the
                // change.
                this.ConditionChanged(this, System.EventArgs.Empty);
            }
        }

        // control center position within container
        private void CenterControl(Control ctl, Control container)
        {
            //horizontally center
            int containerX = container.Width / 2;
            // Centering a 100x20 label in a 400x300 container gives (200-50, 150-10) = (150, 140);
            // odd sizes round down through integer division.
            int labelX = ctl.Width / 2;
            int x = containerX - labelX;

            //vertically center
            int containerY = container.Height / 2;
            int labelY = ctl.Height / 2;
            int y = containerY - labelY;

            //set the new location
            ctl.Location = new Point(x, y);
        }

        private void conditionLinkPanelContainer1_ConditionValidated(object sender, EventArgs e)
        {
            // Forwards the container's validation as this editor's own ConditionValidated event.
            this.OnConditionValidated();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // A click anywhere on the editor's background sends focus back to the selected
            // condition's panel.
            this.conditionLinkPanelContainer1.SetFocusOnSelected();
        }

        public CompositeConditionEx Condition
        {
            get { return this.conditionLinkPanelContainer1.Condition; }
            set
            {
                this.conditionLinkPanelContainer1.Condition = value;
            }
        }

        /// <summary>
        /// Gets or sets the value indicating whether the control is read-only.
        /// </summary>
        public bool ReadOnly
        {
            get { return this.conditionLinkPanelContainer1.ReadOnly; }
            set
            {
                this.conditionLinkPanelContainer1.ReadOnly = value;
                // In read-only mode the link is disabled and shows the non-interactive text
                // instead of the clickable one.
                this.uxNoConditionLink.Enabled = !this.ReadOnly;
                this.uxNoConditionLink.Text = this.ReadOnly ? Resources.NullConditionText : Resources.NullConditionTextHot;
                // New text can change the label's size, so it is centered again within its parent.
                this.CenterControl(this.uxNoConditionLink, this.uxNoConditionLink.Parent);
            }
        }

        /// <summary>
        /// Gets or sets the editor's currently selected condition.
        /// </summary>
        public IConditionNode SelectedCondition
        {
            get { return this.conditionLinkPanelContainer1.SelectedCondition; }
            set { this.conditionLinkPanelContainer1.SelectedCondition = value; }
        }

        /// <summary>
        /// Gets or sets a integer value defining how limit the number of root conditions sub-conditions.
        /// </summary>
        public int MaxNestingDepth
        {
            get { return this.conditionLinkPanelContainer1.MaxNestingDepth; }
            set { this.conditionLinkPanelContainer1.MaxNestingDepth = value; }
        }

        public IConditionExFactory Factory
        {
            get { return this.conditionLinkPanelContainer1.Factory; }
            set { this.conditionLinkPanelContainer1.Factory = value; }
        }

        public IServiceProvider Provider
        {
            get { return this.conditionLinkPanelContainer1.Provider; }
            set { this.conditionLinkPanelContainer1.Provider = value; }
        }

        public bool AllowNullConditions
        {
            get { return this.conditionLinkPanelContainer1.AllowNullCondition; }
            set { this.conditionLinkPanelContainer1.AllowNullCondition = value; }
        }

        /// <summary>
        /// Passes straight through to the container, as do RegenerateSelectedPanel, IsValid and
        /// ShowCategories.
        /// </summary>
        public void RefreshMenus()
        {
            this.conditionLinkPanelContainer1.RefreshMenus();
        }

        public void RegenerateSelectedPanel()
        {
            this.conditionLinkPanelContainer1.RegenerateSelectedPanel();
        }

        public bool IsValid
        {
            get { return this.conditionLinkPanelContainer1.IsValid; }
        }

        public bool ShowCategories
        {
            get { return this.conditionLinkPanelContainer1.ShowCategories; }
            set { this.conditionLinkPanelContainer1.ShowCategories = value; }
        }

        public event EventHandler ConditionValidated;

        protected virtual void OnConditionValidated()
        {
            if (this.ConditionValidated != null)
            {
                this.ConditionValidated(this, System.EventArgs.Empty);
            }
        }

        public void Initialize(IServiceProvider provider)
        {
            // The editor passes itself along with the provider, so the container gets a reference
            // back to its host.
            this.conditionLinkPanelContainer1.Initialize(provider, this);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
        }

        private void uxNoConditionLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Factory must be set before the link can be clicked. The new root gets one blank
            // child so the user has something to edit. Assigning Condition goes to the container;
            // when the container raises ConditionChanged, the handler above hides the link.
            var newCriteria = this.Factory.CreateRootCondition();
            newCriteria.Add(Factory.CreateBlankCondition());
            this.Condition = newCriteria;
        }

        private void HandleConditionContextMenuCreated(object sender, Obnevio.EventArgs<RtlContextMenu> e)
        {
            if (ConditionContextMenuCreated != null)
            {
                // The container's event arguments are passed on unchanged with this editor as the
                // sender, so handlers that change the menu are changing the same RtlContextMenu
                // object the container created.
                ConditionContextMenuCreated(this, e);
            }
        }
    }
}
