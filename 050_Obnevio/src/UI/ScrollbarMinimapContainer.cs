/*
 * Hosts a ScrollbarMinimap inside a ScrollBarControl with the content centered, and presents it as
 * an IBackendItem. Title maps onto Name and Description onto Text, and each raises its own change
 * event only when the value really changes. Key, Image and IsTabbedDocument return fixed values,
 * and Control returns the container itself. The control keeps its own record of the last requested
 * visibility, raises a separate VisibleChanged event when that request changes, and reapplies it
 * after reparenting.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.UI
{
    [Obsolete]
    public class ScrollbarMinimapContainer : ScrollBarControl, IBackendItem
    {
        public event TitleChangedEventHandler TitleChanged;
        public event DescriptionChangedEventHandler DescriptionChanged;
        /// <summary>
        /// This event hides the inherited VisibleChanged. It is raised only from SetVisibleCore
        /// when the requested visibility changes.
        /// </summary>
        public event EventHandler VisibleChanged;
        /// <summary>
        /// The last visibility requested through SetVisibleCore. It can differ from Visible, which
        /// also depends on the parent.
        /// </summary>
        private bool visible = true;
        private ScrollbarMinimap minimap;
        private System.ComponentModel.IContainer components;

        public ScrollbarMinimapContainer()
        {
            InitializeComponent();
            this.CenterContentPanel = true;
        }

        public ScrollbarMinimapContainer(ScrollbarMinimap minimap)
            : this()
        {
            this.Minimap = minimap;
        }

        public ScrollbarMinimap Minimap
        {
            get { return minimap; }
            set
            {
                // Adds the minimap to ContainedControls only when a different instance is
                // assigned, so setting the same one twice does not add it twice.
                if (this.minimap != value)
                {
                    this.minimap = value;
                    this.ContainedControls.Add(this.minimap);
                }
            }
        }

        public string Title
        {
            get { return this.Name; }
            set
            {
                if (this.Name != value)
                {
                    string prev = this.Name;
                    this.Name = value;
                    if (this.TitleChanged != null)
                    {
                        // The event carries the previous and the new title, so subscribers can
                        // look up entries keyed by the old name.
                        this.TitleChanged(this, new TitleChangedEventArgs(prev, value));
                    }
                }
            }
        }

        public string Description
        {
            get { return base.Text; }
            set
            {
                if (base.Text != value)
                {
                    string prev = base.Text;
                    base.Text = value;
                    if (this.DescriptionChanged != null)
                    {
                        this.DescriptionChanged(this, new DescriptionChangedEventArgs(prev, value));
                    }
                }
            }
        }

        public string Key
        {
            get { return "Minimap"; }
        }

        public Image Image
        {
            get { return null; }
        }

        public bool IsTabbedDocument
        {
            get { return false; }
        }

        public Control Control
        {
            get { return this; }
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            // After a move to a new parent, Visible may read differently from the last request, so
            // the stored request is reapplied.
            if (this.Visible != visible)
            {
                this.Visible = this.visible;
            }
        }

        protected override void SetVisibleCore(bool value)
        {
            // Only a change in the requested value raises the event. The base call always runs, so
            // the actual state still updates.
            if (visible != value)
            {
                visible = value;
                if (this.VisibleChanged != null)
                {
                    this.VisibleChanged(this, EventArgs.Empty);
                }
            }
            base.SetVisibleCore(value);
        }

        #region IDisposable Support

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Obnevio.UI.ScrollbarMinimapContainer));
            this.SuspendLayout();
            // 
            // ScrollbarMinimapContainer
            // 
            this.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.CornerColor = System.Drawing.SystemColors.AppWorkspace;
            this.Title = "ScrollbarMinimapContainer";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Explicit interface implementation that routes to the control's Visible, and so through
        /// SetVisibleCore and its event.
        /// </summary>
        bool IBackendItem.Visible
        {
            get { return this.Visible; }
            set { this.Visible = value; }
        }
    }
}
