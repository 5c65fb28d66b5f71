using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Obnevio.UI;

namespace Obnevio.BatchProcessor.UI
{
    /// <summary>
    /// The title of a window item is its Name here: <see cref="IBackendItem.Title"/> reads and sets the Name, and
    /// <see cref="IBackendItem.TitleChanged"/> is raised with each NameChanged. Keeps, per item, the NameChanged
    /// handler made for each TitleChanged handler, so that removing one removes the other.
    /// </summary>
    internal sealed class TitleChangedRelay
    {
        private readonly Dictionary<TitleChangedEventHandler, NameChangedEventHandler> relays = new Dictionary<TitleChangedEventHandler, NameChangedEventHandler>();

        internal NameChangedEventHandler Add(TitleChangedEventHandler handler)
        {
            NameChangedEventHandler relay = (sender, e) => handler(sender, new TitleChangedEventArgs(e.OldName, e.NewName));
            this.relays[handler] = relay;
            return relay;
        }

        internal NameChangedEventHandler Remove(TitleChangedEventHandler handler)
        {
            NameChangedEventHandler relay;
            if (handler == null || !this.relays.TryGetValue(handler, out relay))
                return null;
            this.relays.Remove(handler);
            return relay;
        }
    }

    public partial class OutputView
    {
        private readonly TitleChangedRelay titleRelay = new TitleChangedRelay();

        string IBackendItem.Title
        {
            get { return this.Name; }
            set { this.Name = value; }
        }

        event TitleChangedEventHandler IBackendItem.TitleChanged
        {
            add { this.NameChanged += this.titleRelay.Add(value); }
            remove { this.NameChanged -= this.titleRelay.Remove(value); }
        }
    }

    public partial class ProcessResults
    {
        private readonly TitleChangedRelay titleRelay = new TitleChangedRelay();

        public string Title
        {
            get { return this.Name; }
            set { this.Name = value; }
        }

        event TitleChangedEventHandler IBackendItem.TitleChanged
        {
            add { this.NameChanged += this.titleRelay.Add(value); }
            remove { this.NameChanged -= this.titleRelay.Remove(value); }
        }
    }

    public partial class PropertyViewer
    {
        private readonly TitleChangedRelay titleRelay = new TitleChangedRelay();

        public string Title
        {
            get { return this.Name; }
            set { this.Name = value; }
        }

        event TitleChangedEventHandler IBackendItem.TitleChanged
        {
            add { this.NameChanged += this.titleRelay.Add(value); }
            remove { this.NameChanged -= this.titleRelay.Remove(value); }
        }

        /// <summary>Shows the current value of one property of the selected object again.</summary>
        public void RefreshValues(string property)
        {
            this.PropertiesControl.UpdatePropertyValue(property);
        }
    }

    public partial class ModalPropertyViewer
    {
        private readonly TitleChangedRelay titleRelay = new TitleChangedRelay();

        string IBackendItem.Title
        {
            get { return this.Name; }
            set { this.Name = value; }
        }

        event TitleChangedEventHandler IBackendItem.TitleChanged
        {
            add { this.NameChanged += this.titleRelay.Add(value); }
            remove { this.NameChanged -= this.titleRelay.Remove(value); }
        }

        /// <summary>Shows the current value of one property of the selected object again.</summary>
        public void RefreshValues(string property)
        {
            this.PropertiesControl.UpdatePropertyValue(property);
        }
    }

    public partial class RevisionTreeViewer
    {
        private int treeSplitterDistance;
        private TreeToggleState toggleState = TreeToggleState.Revision;

        /// <summary>The revision tree has no splitter of its own; the distance is kept for the session's layout.</summary>
        public int TreeSplitterDistance
        {
            get { return this.treeSplitterDistance; }
            set { this.treeSplitterDistance = value; }
        }

        /// <summary>The view the session's tree toggle shows; this viewer is the revision view.</summary>
        public TreeToggleState ToggleState
        {
            get { return this.toggleState; }
            set { this.toggleState = value; }
        }

        /// <summary>Raised when the revision tree takes the focus.</summary>
        public event EventHandler<Obnevio.EventArgs<Control>> StoleFocus
        {
            add { this.uxRevisionTree.TreeGotFocus += value; }
            remove { this.uxRevisionTree.TreeGotFocus -= value; }
        }
    }

    public partial class ProcessProfilesDisplay
    {
        private int treeSplitterDistance;
        private TreeToggleState toggleState = TreeToggleState.Configuration;
        private EventHandler<Obnevio.EventArgs<Control>> stoleFocus;

        /// <summary>The profiles tree has no splitter of its own; the distance is kept for the session's layout.</summary>
        public int TreeSplitterDistance
        {
            get { return this.treeSplitterDistance; }
            set { this.treeSplitterDistance = value; }
        }

        /// <summary>The view the session's tree toggle shows; this viewer is the configuration view.</summary>
        public TreeToggleState ToggleState
        {
            get { return this.toggleState; }
            set { this.toggleState = value; }
        }

        /// <summary>Raised when the profiles tree takes the focus.</summary>
        public event EventHandler<Obnevio.EventArgs<Control>> StoleFocus
        {
            add
            {
                if (this.stoleFocus == null)
                    this.uxProfilesTree.GotFocus += this.ProfilesTree_GotFocus;
                this.stoleFocus += value;
            }
            remove
            {
                this.stoleFocus -= value;
                if (this.stoleFocus == null)
                    this.uxProfilesTree.GotFocus -= this.ProfilesTree_GotFocus;
            }
        }

        private void ProfilesTree_GotFocus(object sender, EventArgs e)
        {
            if (this.stoleFocus != null)
                this.stoleFocus(this, new Obnevio.EventArgs<Control>(this.uxProfilesTree));
        }
    }
}
