// Plain stand-in for MMC 3.0 (Microsoft.ManagementConsole): the collections of nodes, actions, views and
// columns. Each tells the host when it changes. Written from the Agent console snap-in's use; MMC is not served.
using System;
using System.Collections.ObjectModel;

namespace Microsoft.ManagementConsole
{
    /// <summary>A list that reports each change to the console host.</summary>
    public abstract class NotifyingCollection<T> : Collection<T>
    {
        private bool suspended;

        internal NotifyingCollection()
        {
        }

        internal event EventHandler Changed;

        internal void OnChanged()
        {
            if (!this.suspended && this.Changed != null)
                this.Changed(this, EventArgs.Empty);
        }

        internal virtual void OnAdded(T item)
        {
        }

        internal virtual void OnRemoved(T item)
        {
        }

        /// <summary>Adds several items with one change report.</summary>
        internal void AddMany(T[] items)
        {
            this.suspended = true;
            try
            {
                foreach (T item in items)
                    this.Add(item);
            }
            finally
            {
                this.suspended = false;
            }
            this.OnChanged();
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            this.OnAdded(item);
            this.OnChanged();
        }

        protected override void RemoveItem(int index)
        {
            T item = this[index];
            base.RemoveItem(index);
            this.OnRemoved(item);
            this.OnChanged();
        }

        protected override void SetItem(int index, T item)
        {
            T old = this[index];
            base.SetItem(index, item);
            this.OnRemoved(old);
            this.OnAdded(item);
            this.OnChanged();
        }

        protected override void ClearItems()
        {
            T[] items = new T[this.Count];
            this.CopyTo(items, 0);
            base.ClearItems();
            foreach (T item in items)
                this.OnRemoved(item);
            this.OnChanged();
        }
    }

    /// <summary>The children of a scope node.</summary>
    public sealed class ScopeNodeCollection : NotifyingCollection<ScopeNode>
    {
        private readonly ScopeNode owner;

        internal ScopeNodeCollection(ScopeNode owner)
        {
            this.owner = owner;
        }

        internal override void OnAdded(ScopeNode item)
        {
            item.ParentNode = this.owner;
        }

        internal override void OnRemoved(ScopeNode item)
        {
            if (item.ParentNode == this.owner)
                item.ParentNode = null;
        }
    }

    /// <summary>The result nodes of a list view; a change of a node counts as a change of the list.</summary>
    public sealed class ResultNodeCollection : NotifyingCollection<ResultNode>
    {
        internal ResultNodeCollection()
        {
        }

        public void AddRange(ResultNode[] nodes)
        {
            this.AddMany(nodes);
        }

        internal override void OnAdded(ResultNode item)
        {
            item.Changed += this.Node_Changed;
        }

        internal override void OnRemoved(ResultNode item)
        {
            item.Changed -= this.Node_Changed;
        }

        private void Node_Changed(object sender, EventArgs e)
        {
            this.OnChanged();
        }

        /// <summary>Puts the nodes in the given order.</summary>
        internal void Reorder(ResultNode[] ordered)
        {
            this.Items.Clear();
            foreach (ResultNode node in ordered)
                this.Items.Add(node);
            this.OnChanged();
        }
    }

    /// <summary>The nodes selected in a list view.</summary>
    public sealed class NodeSubsetCollection : ReadOnlyCollection<Node>
    {
        internal NodeSubsetCollection(Node[] nodes)
            : base(nodes)
        {
        }
    }

    /// <summary>The texts of a result node's columns after the first.</summary>
    public sealed class SubItemDisplayNameCollection : NotifyingCollection<string>
    {
        internal SubItemDisplayNameCollection()
        {
        }
    }

    /// <summary>The items of an actions pane (or of an action group).</summary>
    public sealed class ActionsPaneItemCollection : NotifyingCollection<ActionsPaneItem>
    {
        internal ActionsPaneItemCollection()
        {
        }
    }

    /// <summary>The views a scope node offers; DefaultIndex is the one shown when the node is selected.</summary>
    public sealed class ViewDescriptionCollection : NotifyingCollection<ViewDescription>
    {
        internal ViewDescriptionCollection()
        {
        }

        public int DefaultIndex { get; set; }
    }

    /// <summary>The columns of a list view.</summary>
    public sealed class MmcListViewColumnCollection : NotifyingCollection<MmcListViewColumn>
    {
        internal MmcListViewColumnCollection()
        {
        }

        internal override void OnAdded(MmcListViewColumn item)
        {
            item.Owner = this;
        }
    }
}
