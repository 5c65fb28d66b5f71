using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Obnevio.UI;

namespace Obnevio.Project.TabbedUI
{
    /// <summary>
    /// The members of <see cref="AbstractUIForm"/> that the tabbed form fills on top of its dock manager: the
    /// options, the open documents, the window events, the layout to and from paths and XML streams, the form
    /// position and the floating windows.
    /// </summary>
    public partial class TabbedUIForm
    {
        private AbstractUIFormOptions options;

        // the item whose window had the focus last, so that it is told when another window takes it
        private IBackendItem focusedItem;

        /// <summary>
        /// Event raised when the window of an <see cref="IBackendItem"/> has been activated.
        /// </summary>
        public override event EventHandler<EventArgs<IBackendItem>> WindowActivated;

        /// <summary>
        /// Event raised when the window of an <see cref="IBackendItem"/> has been closed.
        /// </summary>
        public override event EventHandler<EventArgs<IBackendItem>> WindowClosed;

        /// <summary>
        /// Event raised when the window of an <see cref="IBackendItem"/> has become visible or invisible.
        /// </summary>
        public override event EventHandler<EventArgs<IBackendItem>> WindowVisibilityChanged;

        /// <summary>
        /// Event raised when the window of an <see cref="IBackendItem"/> has got the focus.
        /// </summary>
        public override event EventHandler<EventArgs<IBackendItem>> WindowGotFocus;

        /// <summary>
        /// Event raised when the window of an <see cref="IBackendItem"/> has lost the focus to another window.
        /// </summary>
        public override event EventHandler<EventArgs<IBackendItem>> WindowLostFocus;

        /// <summary>
        /// Gets the tab and tool window options; a change to them is applied to the dock manager at once.
        /// </summary>
        public override AbstractUIFormOptions Options
        {
            get
            {
                if (this.options == null)
                {
                    this.options = new AbstractUIFormOptions();
                    this.options.TabMaxTextWidth = this.TabMaxTextWidth;
                    this.options.TabIcons = this.TabIcons;
                    this.options.AutoHideShowSteps = this.AutoHideShowSteps;
                    this.options.AutoHideHideSteps = this.AutoHideHideSteps;
                    this.options.SingleTabVisible = this.SingleTabVisible;
                    this.options.Changed += Options_Changed;
                }
                return this.options;
            }
        }

        /// <summary>
        /// Gets the <see cref="IBackendItem"/>s shown as tabbed documents.
        /// </summary>
        public override ReadOnlyCollection<IBackendItem> Documents
        {
            get { return new List<IBackendItem>(this.documentWindows.Keys).AsReadOnly(); }
        }

        /// <summary>
        /// Loads the tool window layout from the specified file.
        /// </summary>
        public override void LoadWindowLayout(string path)
        {
            try
            {
                this.initializing = true;
                this.dockManager1.LoadToolWindowLayoutFromFile(path);
            }
            finally
            {
                this.initializing = false;
            }
        }

        /// <summary>
        /// Saves the tool window layout to the specified file, creating its folder when missing.
        /// </summary>
        public override void SaveWindowLayout(string path)
        {
            string directory = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!Directory.Exists(directory))
                Directory.CreateDirectory(directory);
            this.dockManager1.SaveToolWindowLayoutToFile(path);
        }

        /// <summary>
        /// Loads the tool window layout from the element at the reader's position.
        /// </summary>
        public override void LoadWindowLayout(XmlReader reader)
        {
            try
            {
                this.initializing = true;
                this.dockManager1.LoadToolWindowLayout(reader);
            }
            finally
            {
                this.initializing = false;
            }
        }

        /// <summary>
        /// Writes the tool window layout as one element to the writer.
        /// </summary>
        public override void SaveWindowLayout(XmlWriter writer)
        {
            this.dockManager1.SaveToolWindowLayout(writer);
        }

        /// <summary>
        /// Reads the form's state and bounds from the Location element at the reader's position (as
        /// <see cref="SaveFormPosition"/> writes it) and puts the form there, kept on a screen.
        /// </summary>
        public override void LoadFormPosition(XmlReader reader)
        {
            reader.MoveToContent();
            reader.ReadStartElement("Location");
            string stateString = reader.ReadElementString("State");
            int x = XmlConvert.ToInt32(reader.ReadElementString("X"));
            int y = XmlConvert.ToInt32(reader.ReadElementString("Y"));
            int width = XmlConvert.ToInt32(reader.ReadElementString("Width"));
            int height = XmlConvert.ToInt32(reader.ReadElementString("Height"));
            reader.ReadEndElement();

            this.StartPosition = FormStartPosition.Manual;
            this.Bounds = GetValidWindowBounds(new Rectangle(x, y, width, height));
            this.WindowState = (stateString == "Normal") ? FormWindowState.Normal :
                (stateString == "Maximized") ? FormWindowState.Maximized : FormWindowState.Minimized;
        }

        /// <summary>
        /// Writes the form's state and its normal bounds as a Location element.
        /// </summary>
        public override void SaveFormPosition(XmlWriter writer)
        {
            Rectangle bounds = this.WindowState == FormWindowState.Normal ? this.Bounds : this.RestoreBounds;
            writer.WriteStartElement("Location");
            writer.WriteElementString("State", this.WindowState.ToString());
            writer.WriteElementString("X", bounds.X.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("Y", bounds.Y.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("Width", bounds.Width.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("Height", bounds.Height.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        /// <summary>
        /// Shows again the floating tool windows that <see cref="HideFloatingWindows"/> hid.
        /// </summary>
        public override void RestoreFloatingWindows()
        {
            this.dockManager1.RestoreFloatingWindows();
        }

        /// <summary>
        /// Hides the floating tool windows, for example while a dialog covers the form.
        /// </summary>
        public override void HideFloatingWindows()
        {
            this.dockManager1.HideFloatingWindows();
        }

        /// <summary>
        /// Raises one of the window events for the item, when the item is known.
        /// </summary>
        private void OnWindowEvent(EventHandler<EventArgs<IBackendItem>> handler, IBackendItem item)
        {
            if (handler != null && item != null)
                handler(this, new EventArgs<IBackendItem>(item));
        }

        /// <summary>
        /// Tells the item that had the focus that it lost it, then the newly focused item that it got it.
        /// </summary>
        private void OnWindowFocused(IBackendItem item)
        {
            if (item == this.focusedItem)
                return;
            IBackendItem previous = this.focusedItem;
            this.focusedItem = item;
            this.OnWindowEvent(this.WindowLostFocus, previous);
            this.OnWindowEvent(this.WindowGotFocus, item);
        }

        private void Options_Changed(object sender, EventArgs e)
        {
            this.TabMaxTextWidth = this.options.TabMaxTextWidth;
            this.TabIcons = this.options.TabIcons;
            this.AutoHideShowSteps = this.options.AutoHideShowSteps;
            this.AutoHideHideSteps = this.options.AutoHideHideSteps;
            this.SingleTabVisible = this.options.SingleTabVisible;
        }
    }
}
