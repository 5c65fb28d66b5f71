/*
 * Keeps an ordered list of RevisionProcess items as a node in the session tree and saves or loads
 * it as a "RevisionProcesses" XML element. Add, Insert and the indexer setter point each item's
 * Parent at this collection, while the collection holds its own parent only weakly. One list backs
 * three views: IList<RevisionProcess>, tree children through ICompositeTreeItem, and ISessionItem
 * enumeration. The settings key written to XML falls back to the instance's generated key until a
 * non-empty one is read back.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.QuickFields.Runtime;

namespace Obnevio.QuickFields.ComponentModel
{
	/// <summary>
	/// Declarative syntax for a collection of RevisionProcesses. This allows names to be assigned to groups of actions.
	/// </summary>
	public class RevisionProcessCollection : IList<RevisionProcess>, ICompositeTreeItem, ISessionXmlSerialize, IEnumerable<ISessionItem>
	{
		/// <summary>
		/// Held weakly, so the Parent getter returns null once the target has been collected
		/// instead of keeping it alive.
		/// </summary>
		[NonSerialized]
		private WeakReference parent;
		List<RevisionProcess> innerList = new List<RevisionProcess>();
		/// <summary>
		/// A fresh GUID for each instance, so keys differ between collections unless the
		/// ISessionItem.Key setter assigns one.
		/// </summary>
		string key = Guid.NewGuid().ToString();
		string settingsKey = string.Empty;

		public RevisionProcessCollection(ISessionItem parent)
		{
			((ISessionItem)this).Parent = parent;
		}

		#region ISessionItem Members

		string ISessionItem.Key
		{
			get
			{
				return key;
			}
			set
			{
				key = value;
			}
		}

		public string SettingsKey
		{
			get
			{
				// Adopts key the first time it is read while empty, including after ReadXml stored
				// null for a missing attribute; once filled it no longer follows later changes to
				// key.
				if (string.IsNullOrEmpty(settingsKey))
				{
					settingsKey = key;
				}
				return settingsKey;
			}
		}

		string ISessionItem.Name
		{
			get { return null; }
		}

		SessionItemType ISessionItem.ItemType
		{
			get
			{
				return SessionItemType.RevisionProcesses;
			}
		}

		ISessionItem ISessionItem.Parent
		{
			get
			{
				if (parent != null && parent.IsAlive)
				{
					return (ISessionItem)parent.Target;
				}
				return null;
			}
			set
			{
				if (value != null)
				{
					parent = new WeakReference(value);
				}
				else
				{
					parent = null;
				}
			}
		}

		#endregion

		#region IList<RevisionProcess> Members

		public int Count
		{
			get
			{
				return innerList.Count;
			}
		}

		bool ICollection<RevisionProcess>.IsReadOnly
		{
			get
			{
				return false;
			}
		}

		#endregion

		#region ICompositeTreeItem Members

		IEnumerable<ISessionItem> ICompositeTreeItem.Children
		{
			get
			{
				// Returns the collection itself; the explicit IEnumerable<ISessionItem>
				// implementation supplies the children.
				return this;
			}
		}

		int ICompositeTreeItem.ChildCount
		{
			get
			{
				return innerList.Count;
			}
		}

		ISessionItem ICompositeTreeItem.this[int index]
		{
			get
			{
				return innerList[index];
			}
		}

		#endregion

		public RevisionProcess this[int index]
		{
			get
			{
				return innerList[index];
			}
			set
			{
				innerList[index] = value;
				// The slot is replaced first, then the new item's Parent is set to this
				// collection.
				value.Parent = (ISessionItem)this;
			}
		}

		public int IndexOf(RevisionProcess item)
		{
			return innerList.IndexOf(item);
		}

		public void Insert(int index, RevisionProcess item)
		{
			innerList.Insert(index, item);
			// Setting Parent links the item to this collection; RemoveAt, Remove and Clear only
			// drop items from the list.
			item.Parent = this;
		}

		public void RemoveAt(int index)
		{
			innerList.RemoveAt(index);
		}

		public void Add(RevisionProcess item)
		{
			innerList.Add(item);
			item.Parent = this;
		}

		public void Clear()
		{
			innerList.Clear();
		}

		public bool Contains(RevisionProcess item)
		{
			return innerList.Contains(item);
		}

		public void CopyTo(RevisionProcess[] array, int arrayIndex)
		{
			innerList.CopyTo(array, arrayIndex);
		}

		public bool Remove(RevisionProcess item)
		{
			return innerList.Remove(item);
		}

		#region IEnumerable<RevisionProcess> Members

		public IEnumerator<RevisionProcess> GetEnumerator()
		{
			return innerList.GetEnumerator();
		}

		#endregion

		#region IEnumerable<ISessionItem> Members

		IEnumerator<ISessionItem> IEnumerable<ISessionItem>.GetEnumerator()
		{
			// Wraps the list so each RevisionProcess is yielded as an ISessionItem.
			return new SessionItemEnumerator<RevisionProcess>(innerList);
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return innerList.GetEnumerator();
		}

		#endregion

		int ICompositeTreeItem.IndexOf(ISessionItem child)
		{
			RevisionProcess cp = child as RevisionProcess;
			if (cp != null)
			{
				// Returns -1 for any child that is not a RevisionProcess, matching List.IndexOf's
				// not-found value.
				return (innerList.IndexOf(cp));
			}
			else
			{
				return -1;
			}
		}

		#region ISessionXmlSerialize Members
		public virtual void WriteXml(XmlWriter writer, IServiceProvider provider)
		{
			writer.WriteStartElement("RevisionProcesses");
			// Goes through the getter, so an empty settingsKey is written out as the collection's
			// key.
			writer.WriteAttributeString("settingsKey", this.SettingsKey);
			SessionSerializeHelper.WriteList(innerList, writer, provider);
			writer.WriteEndElement();
		}

		public virtual void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
		{
			if (reader.Name == "RevisionProcesses")
			{
				// GetAttribute gives null when the attribute is absent; the SettingsKey getter
				// then substitutes key.
				settingsKey = reader.GetAttribute("settingsKey");
				if (reader.IsEmptyElement)
				{
					// all of the children nodes of this node were elided, probably because they
					// have default values. Return without changes.
					reader.Read();
					return;
				}

				reader.Read();

				// Loaded children are appended after any items already in the list rather than
				// replacing them.
				List<RevisionProcess> tmpList = new List<RevisionProcess>();
				SessionSerializeHelper.ReadDynamicList(this, tmpList, "Process", reader, version, provider);
				innerList.AddRange(tmpList);
			}

			// Consumes the closing tag only when the reader stops on it, leaving the reader just
			// past this element.
			if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "RevisionProcesses")
			{
				// should be end of child element, probably end of this class so keep it going
				// by reading past the container element
				reader.ReadEndElement();
			}
		}
		#endregion
	}
}
