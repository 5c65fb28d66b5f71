using System.Diagnostics;
using Obnevio.Collections;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System;
using Obnevio.Compatibility;

namespace Obnevio.Project {
    /// <summary>
    /// Summary description for LfMenu.
    /// </summary>
    public class LfMenu : IXmlSerializable
	{
		/// <summary>
		/// How the menu is drawn and opened (a drop-down, a toolbar or home tab menu ...).
		/// </summary>
		public Obnevio.Base.Menu.MenuItemCategory MenuCategory { get; set; }

		/// <summary>
		/// Static, so it applies to every menu in the process at once.
		/// </summary>
		private static bool supressToolTipInStatus = false;

		private PropertyBag propertyBag = null;

		private LfMenuItemCollection items = null;
		private string name = null;
		private bool isDirty;
		private int rank;
		private string key;
		private object actualItem;

		private bool autoUpdateWhenOpened = true;

		/// <summary>
		/// Starts clean with an empty name and rank 0; adding items afterwards marks it dirty.
		/// </summary>
		public LfMenu() {
			items = new LfMenuItemCollection(this);
			isDirty = false;
			name = string.Empty;
			rank = 0;
		}

        /// <summary>
        /// Used to suppress the tool-tips when the mouse is over the Menu Items
        /// </summary>
        public static bool SupressToolTipInStatusMessage
        {
            get { return LfMenu.supressToolTipInStatus; }
            set { LfMenu.supressToolTipInStatus = value; }
        }

        public bool AutoUpdateWhenOpened
        {
            get { return autoUpdateWhenOpened; }
            set { autoUpdateWhenOpened = value; }
        }

        /// <summary>
        /// Collection of items in the menu
        /// </summary>
        public LfMenuItemCollection Items{
            [DebuggerStepThrough]
            get { return items; }
        }

        /// <summary>
        /// Key to be used to store the menu in the MenuManager
        /// </summary>
        public string Key {
            [DebuggerStepThrough]
            get { return key; }
            [DebuggerStepThrough]
            set { key = value; }
        }

        /// <summary>
        /// Name which will be displayed in the menu
        /// </summary>
        public string Name {
            [DebuggerStepThrough]
            get { return name; }
            [DebuggerStepThrough]
            set { name = value; }
        }

        /// <summary>
        /// Indicates if the menu was modified by the application during runtime.
        /// </summary>
        public bool IsDirty {
            // Dirty when the menu itself was flagged or any of its items is dirty.
            get {
                if (isDirty)
                    return isDirty;
                return items.IsDirty();
            }
            // Clearing the flag also clears every item's flag; setting it true leaves the items
            // alone.
            set {
                isDirty = value;
                if (!isDirty)
                    items.SetNotDirty();
            }
        }

        /// <summary>
        /// Rank of the menu.  Higher ranked menus appear to the right and lower ranked menus 
        /// appear to the left
        /// </summary>
        public int Rank {
            [DebuggerStepThrough]
            get { return rank; }
            [DebuggerStepThrough]
            set { rank = value; }
        }

        /// <summary>
        /// Created on first access, so an untouched menu carries no property bag.
        /// </summary>
        public PropertyBag UIProperties {
            get {
                if (propertyBag == null) {
                    propertyBag = new PropertyBag();
                }
                return propertyBag;
            }
        }

        /// <summary>
        /// The actual menuItem generated in the UI (ToolStripMenuitem, etc.)
        /// </summary>
        public object ActualItem {
            [DebuggerStepThrough]
            get { return actualItem; }
            [DebuggerStepThrough]
            set { actualItem = value; }
        }

        /// <summary>
        /// Matches command IDs ignoring case and changes only the first match; items without a
        /// command, such as separators, are skipped. The list is not re-sorted here.
        /// </summary>
        public void SetItemRank(string commandId, int rank) {
            foreach (LfMenuItem item in items) {
                if ((item.Command != null) && string.Equals(item.Command.ID,commandId,StringComparison.InvariantCultureIgnoreCase)) {
                    item.Rank = rank;
                    break;
                }
            }
        }

        public override string ToString() {
            return String.Format("Name: {0}; Count={1}; Dirty={2}", Name, Items.Count, IsDirty);
        }

        #region IXmlSerializable Members

        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema() {
            return null;
        }

        /// <summary>
        /// Does nothing unless the reader is on a Menu element. Rank must be present and a valid
        /// integer or int.Parse throws.
        /// </summary>
        public void ReadXml(XmlReader reader) {
            if (reader.Name == "Menu") {
                Rank = int.Parse(reader.GetAttribute("Rank"));
                Name = reader.GetAttribute("Name");
                Key = reader.GetAttribute("Key");

                // Steps inside the Menu element before the items.
                bool isEmptyElement = reader.IsEmptyElement;
                reader.Read();
                if (isEmptyElement)
                    return;

                // Consumes any resource string stored ahead of the items.
                XmlCompatibility.ReadResourceString(reader);

                // Reads items until the next node is not a MenuItem start tag.
                while (reader.Name == "MenuItem" && reader.IsStartElement()) {
                    LfMenuItem item = new LfMenuItem();
                    item.ReadXml(reader);
                    // Items.Add marks the menu dirty, so a freshly loaded menu reports IsDirty
                    // until it is reset.
                    Items.Add(item);
                }
                // Moves past the Menu end tag so the caller sees the next sibling.
                reader.Read();
            }
        }

        public void WriteXml(XmlWriter writer) {
            writer.WriteStartElement("Menu");
            // Rank is written with the current culture's format, while ReadXml parses it the same
            // way.
            writer.WriteAttributeString("Rank", Rank.ToString());
            writer.WriteAttributeString("Name", Name);
            writer.WriteAttributeString("Key", Key);

            foreach (LfMenuItem item in items) {
                item.WriteXml(writer);
            }

            writer.WriteEndElement();
        }
        #endregion

        internal static ToolStripMenuItem GenerateToolStripItems(LfMenu menu)
        {
			return (new WinForms.WinFormsMenuGenerator().GenerateMenuItem(menu) as ToolStripMenuItem);
        }
    }
}
