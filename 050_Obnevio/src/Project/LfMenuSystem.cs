/*
 * Registers main menus and context menus under string IDs and persists both to MenuSystem.xml in
 * the application data directory. Save goes through WriteXml and Load through ReadXml, so the
 * layout they write and expect must stay in step: a MenuSystem root, MainMenu elements with an ID
 * and any number of Menu children, then ContextMenu elements with an ID and one Menu each. Loading
 * replaces everything registered before.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Text;

namespace Obnevio.Project
{
	/// <summary>
	/// Summary description for LfMenuSystem.
	/// </summary>
	public class LfMenuSystem : System.Xml.Serialization.IXmlSerializable {

		private Dictionary<string, LfMainMenu> m_RegisteredMainMenus;
		private Dictionary<string, LfMenu> m_RegisteredContextMenus;

		public LfMenuSystem() {
			m_RegisteredMainMenus = new Dictionary<string, LfMainMenu>();
			m_RegisteredContextMenus = new Dictionary<string, LfMenu>();
		}

		/// <summary>
		/// Returns null for an unregistered ID instead of throwing.
		/// </summary>
		public LfMainMenu GetMainMenu(string id) {
			if (m_RegisteredMainMenus.ContainsKey(id))
				return m_RegisteredMainMenus[id];
			else
				return null;
		}

		/// <summary>
		/// Dictionary.Add throws ArgumentException when the ID is already registered, here and in
		/// AddContextMenu.
		/// </summary>
		public void AddMainMenu(string id, LfMainMenu menu) {
			m_RegisteredMainMenus.Add(id, menu);
		}

		public void RemoveMainMenu(string id) {
			m_RegisteredMainMenus.Remove(id);
		}

		/// <summary>
		/// Returns a copy of the IDs, so later registrations do not change the returned collection.
		/// </summary>
		public StringCollection GetMainMenuIDs() {
			StringCollection collection = new StringCollection();
            foreach (string id in m_RegisteredMainMenus.Keys)
            {
				collection.Add(id);
			}
			return collection;
		}

		public LfMenu GetContextMenu(string id) {
			if (m_RegisteredContextMenus.ContainsKey(id))
				return m_RegisteredContextMenus[id];
			else
				return null;
		}

		public void AddContextMenu(string id, LfMenu menu) {
			m_RegisteredContextMenus.Add(id, menu);
		}

		public void RemoveContextMenu(string id) {
			m_RegisteredContextMenus.Remove(id);
		}

		public StringCollection GetContextMenuIDs() {
			StringCollection collection = new StringCollection();
			foreach (string id in m_RegisteredContextMenus.Keys)
            {
				collection.Add(id);
			}
			return collection;
		}

		public void Save() {
			using (XmlTextWriter writer = new XmlTextWriter(BaseProject.ApplicationDataDirectory + "\\MenuSystem.xml", Encoding.UTF8))
            {
				writer.Formatting = Formatting.Indented;
				WriteXml(writer);
			}
		}

		/// <summary>
		/// Whitespace is ignored because ReadXml decides what to read next from reader.Name, and a
		/// whitespace node between elements has an empty name that would end its loops early.
		/// </summary>
		public void Load() {
			string filePath = BaseProject.ApplicationDataDirectory + "\\MenuSystem.xml";
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.IgnoreComments = true;
			settings.IgnoreProcessingInstructions = true;
			settings.IgnoreWhitespace = true;
			using (XmlReader reader = XmlReader.Create(filePath, settings))
            {
				ReadXml(reader);
			}
		}

		#region IXmlSerializable Members

		public XmlSchema GetSchema() {
			return null;
		}

		public void ReadXml(XmlReader reader) {
			// If no MenuSystem element is found, both registries are left untouched.
			if (reader.Name == "MenuSystem" || reader.ReadToFollowing("MenuSystem"))
            {
				m_RegisteredContextMenus.Clear();
				m_RegisteredMainMenus.Clear();

				// Steps past the MenuSystem start tag onto its first child.
				reader.Read();
				reader.MoveToContent();
				while (reader.Name == "MainMenu")
                {
					string id = reader.GetAttribute("ID");
					LfMainMenu menu = new LfMainMenu();
					// Captured before Read moves off the MainMenu element, since an empty element
					// has no end tag for ReadEndElement to consume.
					bool isEmpty = reader.IsEmptyElement;

					reader.Read();
					while (reader.Name == "Menu")
                    {
						LfMenu submenu = new LfMenu();
						// Each call consumes its whole Menu element, leaving the reader on the
						// next sibling.
						submenu.ReadXml(reader);
						menu.Menus.Add(submenu);
					}
					m_RegisteredMainMenus.Add(id, menu);
					if (!isEmpty)
						reader.ReadEndElement();
				}

				// Skips ahead to the first ContextMenu unless the reader is already on one or on
				// an end tag such as the closing MenuSystem.
				if (reader.Name != "ContextMenu" && reader.NodeType != XmlNodeType.EndElement)
					reader.ReadToFollowing("ContextMenu");
				while (reader.Name == "ContextMenu")
                {
					string id = reader.GetAttribute("ID");
					LfMenu menu = new LfMenu();
					reader.Read();
					menu.ReadXml(reader);
					m_RegisteredContextMenus.Add(id, menu);
					reader.ReadEndElement();
				}
				reader.ReadEndElement();
			}
		}

		public void WriteXml(XmlWriter writer) {
			writer.WriteStartElement("MenuSystem");
			foreach (string id in m_RegisteredMainMenus.Keys)
            {
				LfMainMenu menu = m_RegisteredMainMenus[id];
				writer.WriteStartElement("MainMenu");
				writer.WriteAttributeString("ID", id);
                foreach (var item in menu.Menus)
                {
                    ((LfMenu)item).WriteXml(writer);
                }
				writer.WriteEndElement();
			}

			foreach (string id in m_RegisteredContextMenus.Keys) 
            {
				LfMenu menu = m_RegisteredContextMenus[id];
				writer.WriteStartElement("ContextMenu");
				writer.WriteAttributeString("ID", id);
				menu.WriteXml(writer);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		#endregion
	}
}
