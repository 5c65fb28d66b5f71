// Plain stand-in for MMC 3.0 (Microsoft.ManagementConsole): scope nodes (the console tree) and result nodes
// (the rows of a list view), with the callbacks the console host calls. Written from the Agent console snap-in's use; MMC is not served.
using System;
using System.Collections.Generic;

namespace Microsoft.ManagementConsole
{
    /// <summary>What a node shows: its name, image and the caller's data.</summary>
    public abstract class Node
    {
        private string displayName;
        private int imageIndex;

        internal Node()
        {
        }

        internal event EventHandler Changed;

        public string DisplayName
        {
            get { return this.displayName; }
            set
            {
                this.displayName = value;
                this.OnChanged();
            }
        }

        public int ImageIndex
        {
            get { return this.imageIndex; }
            set
            {
                this.imageIndex = value;
                this.OnChanged();
            }
        }

        public object Tag { get; set; }

        internal void OnChanged()
        {
            if (this.Changed != null)
                this.Changed(this, EventArgs.Empty);
        }
    }

    /// <summary>A row of a list view: the first column's text is DisplayName, the others SubItemDisplayNames.</summary>
    public class ResultNode : Node
    {
        private readonly SubItemDisplayNameCollection subItemDisplayNames = new SubItemDisplayNameCollection();

        public ResultNode()
        {
            this.subItemDisplayNames.Changed += (sender, e) => this.OnChanged();
        }

        public SubItemDisplayNameCollection SubItemDisplayNames
        {
            get { return this.subItemDisplayNames; }
        }
    }

    /// <summary>A node of the console tree: its children, its actions, its views and the verbs it allows.</summary>
    public class ScopeNode : Node
    {
        private readonly ScopeNodeCollection children;
        private readonly ActionsPaneItemCollection actionsPaneItems = new ActionsPaneItemCollection();
        private readonly ViewDescriptionCollection viewDescriptions = new ViewDescriptionCollection();
        private StandardVerbs enabledStandardVerbs;
        private int selectedImageIndex;
        internal ScopeNode ParentNode;
        internal SnapIn OwnerSnapIn;
        internal bool Expanded;

        public ScopeNode()
            : this(Guid.Empty, false)
        {
        }

        public ScopeNode(Guid nodeType, bool hideExpandIcon)
        {
            this.NodeType = nodeType;
            this.HideExpandIcon = hideExpandIcon;
            this.children = new ScopeNodeCollection(this);
            this.actionsPaneItems.Changed += (sender, e) => this.OnChanged();
        }

        public Guid NodeType { get; private set; }

        internal bool HideExpandIcon { get; private set; }

        /// <summary>Gets the snap-in whose tree holds the node.</summary>
        public SnapIn SnapIn
        {
            get { return this.ParentNode != null ? this.ParentNode.SnapIn : this.OwnerSnapIn; }
        }

        public ScopeNode Parent
        {
            get { return this.ParentNode; }
        }

        public ScopeNodeCollection Children
        {
            get { return this.children; }
        }

        public int SelectedImageIndex
        {
            get { return this.selectedImageIndex; }
            set
            {
                this.selectedImageIndex = value;
                this.OnChanged();
            }
        }

        public string HelpTopic { get; set; }

        public ActionsPaneItemCollection ActionsPaneItems
        {
            get { return this.actionsPaneItems; }
        }

        public ViewDescriptionCollection ViewDescriptions
        {
            get { return this.viewDescriptions; }
        }

        public StandardVerbs EnabledStandardVerbs
        {
            get { return this.enabledStandardVerbs; }
            set
            {
                this.enabledStandardVerbs = value;
                this.OnChanged();
            }
        }

        /// <summary>Called the first time the node is expanded, before its children are shown.</summary>
        protected virtual void OnExpand(AsyncStatus status)
        {
        }

        /// <summary>Called for the Refresh verb.</summary>
        protected virtual void OnRefresh(AsyncStatus status)
        {
        }

        /// <summary>Called for the Delete verb.</summary>
        protected virtual void OnDelete(SyncStatus status)
        {
        }

        protected virtual void OnAction(Action action, AsyncStatus status)
        {
        }

        protected virtual void OnSyncAction(SyncAction action, SyncStatus status)
        {
        }

        /// <summary>Called when the node's property sheet opens; the node adds its pages.</summary>
        protected virtual void OnAddPropertyPages(PropertyPageCollection propertyPageCollection)
        {
        }

        internal void DoExpand(AsyncStatus status)
        {
            this.Expanded = true;
            this.OnExpand(status);
        }

        internal void DoRefresh(AsyncStatus status)
        {
            this.OnRefresh(status);
        }

        internal void DoDelete(SyncStatus status)
        {
            this.OnDelete(status);
        }

        internal void DoAction(Action action, AsyncStatus status)
        {
            this.OnAction(action, status);
        }

        internal void DoSyncAction(SyncAction action, SyncStatus status)
        {
            this.OnSyncAction(action, status);
        }

        internal void DoAddPropertyPages(PropertyPageCollection pages)
        {
            this.OnAddPropertyPages(pages);
        }
    }

    /// <summary>The pages of a property sheet.</summary>
    public sealed class PropertyPageCollection : List<object>
    {
        internal PropertyPageCollection()
        {
        }
    }

    /// <summary>The console's standard verbs a node or a selection allows.</summary>
    [Flags]
    public enum StandardVerbs
    {
        None = 0,
        Refresh = 1,
        Delete = 2,
        Properties = 4
    }

    /// <summary>
    /// How a callback reports its end; the host shows the text. AsyncStatus is given to callbacks that may take
    /// long, SyncStatus to quick ones.
    /// </summary>
    public abstract class Status
    {
        internal Status()
        {
        }

        internal string StatusText { get; private set; }
        internal bool? Succeeded { get; private set; }

        public void Complete(string statusText, bool succeeded)
        {
            this.StatusText = statusText;
            this.Succeeded = succeeded;
        }
    }

    public sealed class AsyncStatus : Status
    {
        internal AsyncStatus()
        {
        }
    }

    public sealed class SyncStatus : Status
    {
        internal SyncStatus()
        {
        }
    }
}
