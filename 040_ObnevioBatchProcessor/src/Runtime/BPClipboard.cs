using System;
using System.IO;
using System.Text;
using System.Xml;
using Obnevio.Serialization;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.Runtime
{
	/// <summary>
	/// Stores items that were cut or copied in the
	/// Batch Processor document tree. This object is more
	/// sophisticated than a standard Windows cut-and-paste clipboard
	/// in that it can hold a bundle of sibling items at once.
	/// </summary>
	public class BPClipboard
	{
		/// <summary>
		/// Held weakly, so an item that is collected while on the clipboard reads back as null.
		/// </summary>
		WeakReference clipboardItem;
		SessionItemType clipboardItemType;
		bool isCut;

		/// <summary>
		/// Allows clients to store an item that is cut or copied in the Batch Processor document tree.
		/// Setting to null allowed.
		/// </summary>
		public ISessionItem ClipboardItem
		{
			get 
			{ 
				if (clipboardItem != null && clipboardItem.IsAlive)
					return (ISessionItem)clipboardItem.Target;
				return null;
			}
			set 
			{ 
				if (value == null)
					clipboardItem = null;
				else
				{
					clipboardItem = new WeakReference(value);
					// ItemType is kept strongly, so it still holds the last type after the item is
					// cleared or collected.
					clipboardItemType = value.ItemType;
				}
			}
		}

		/// <summary>
		/// Allows clients to store the type of an item that is cut or copied in the Batch Processor document tree.
		/// </summary>
		public SessionItemType ItemType 
		{
			get { return clipboardItemType; }
			set { clipboardItemType = value;} 
		}

		/// <summary>
		/// Indicates whether clipboardItem came from a cut operation or a copy operation.
		/// True if item came from cut.
		/// </summary>
		public bool IsCut { get { return isCut; } set { isCut = value; } }

		public bool IsCutItem(ISessionItem item)
		{
			ISessionItem cutItem = ClipboardItem;
			// Items are matched by Key, not by reference, so a copy sharing the key also counts as
			// cut.
			return this.isCut && cutItem != null && cutItem.Key == item.Key;
		}

		/// <summary>
		/// Clears the clipboard and the IsCut flag
		/// </summary>
		public void Clear()
		{
			this.ClipboardItem = null;
			this.isCut = false;
		}

		/// <summary>
		/// Makes a deep copy of the current item in the clipboard and returns the copied item.
		/// </summary>
		/// <returns>A copy of the clipboard item</returns>
		/// <exception cref="NotSupportedException">If clipboard item is neither an ISessionXmlSerialize nor a serializable .NET type.</exception>
		public ISessionItem CreateCopy()
		{
			ISessionItem item = this.ClipboardItem;
			
			ISessionXmlSerialize ixml = item as ISessionXmlSerialize;
			if (ixml != null)
			{
				StringBuilder builder = new StringBuilder();
				using (XmlWriter writer = XmlWriter.Create(builder))
				{
					ixml.WriteXml(writer, BPManager.Instance);
				}

				using (TextReader reader = new StringReader(builder.ToString()))
				{
					using (XmlTextReader xreader = new XmlTextReader(reader))
					{
						xreader.WhitespaceHandling = WhitespaceHandling.None;
						// Advances past the XML declaration so ReadXml starts on the root element.
						while (xreader.NodeType != XmlNodeType.Element)
							xreader.Read();
						
						ISessionXmlSerialize copyItem = (ISessionXmlSerialize)Activator.CreateInstance(ixml.GetType());
						copyItem.ReadXml(xreader, BPManager.Application.AppInfo.Version, BPManager.Instance);
				
						ISessionItem sidCopy = copyItem as ISessionItem;
						if (sidCopy != null)
						{
							// The copy gets a new Key so it is never confused with the original.
							sidCopy.Key = Guid.NewGuid().ToString();
							return sidCopy;
						}
						else
							return null;
					}
				}				
			}
			else if (item != null && item.GetType().IsSerializable)
			{
				byte[] data;
				// Falls through to OnCustomCopy when binary serialization fails.
				if (BinarySerialize.TrySerializeData(item, out data))
					return (ISessionItem)BinarySerialize.DeserializeData(data, item.GetType());
			}

			return OnCustomCopy();
		}

		/// <summary>
		/// Sublcasses override this function to allow for custom copy behavior. 
		/// Allows subclasses to create a custom implementation of ISessionItem and handle copies of that type.
		/// </summary>
		/// <returns></returns>
		protected virtual ISessionItem OnCustomCopy()
		{
			throw ER.NewNotSupportedException();
		}

		/// <summary>
		/// Copy an item to the BPClipboard
		/// </summary>
		/// <param name="item">The item to copy</param>
		/// <param name="cut">True if operation is "cut", false if "copy"</param>
		public static void CopyItem(ISessionItem item, bool cut)
		{
			ISessionItem oldClip = BPManager.Instance.Clipboard.ClipboardItem;
			BPManager.Instance.Clipboard.ClipboardItem = item;
			BPManager.Instance.Clipboard.IsCut = cut;
			// Both the new item and the previous clip are refreshed so their cut or copy display
			// state updates.
			BPManager.Instance.ItemProcessor.UpdateItem(item);
			if (oldClip != null)
				BPManager.Instance.ItemProcessor.UpdateItem(oldClip);
		}

		/// <summary>
		/// Paste an item into a sessionItem. NOTE: This will either move or copy the item based
		/// on the value of IsCut.
		/// </summary>
		/// <param name="target">The parent item whose child item collection will have a copy of the clipboard item added as its child.</param>
		public static void PasteItem(ISessionItem target)
		{
			// An index of -1 is passed through to the item processor for both move and add.
			PasteItem(target, -1);
		}

		/// <summary>
		/// Paste an item into a sessionItem. NOTE: This will either move or copy the item based
		/// on the value of IsCut.
		/// </summary>
		/// <param name="target">The parent item whose child item collection will have a copy of the clipboard item added as its child.</param>
		/// <summary>
		/// Pastes an item that is not on the clipboard (a dragged item): a copy of it when
		/// <paramref name="copy"/> is set, else the item itself is moved. With
		/// <paramref name="keepClipboard"/> set, the clipboard afterwards holds what it held before.
		/// </summary>
		public static void PasteItem(ISessionItem target, ISessionItem item, bool copy, bool keepClipboard, int index)
		{
			BPClipboard clipboard = BPManager.Instance.Clipboard;
			ISessionItem oldClip = clipboard.ClipboardItem;
			bool oldCut = clipboard.IsCut;
			clipboard.ClipboardItem = item;
			clipboard.IsCut = !copy;
			try
			{
				PasteItem(target, index);
			}
			finally
			{
				if (keepClipboard)
				{
					clipboard.ClipboardItem = oldClip;
					clipboard.IsCut = oldCut;
				}
			}
		}

		public static void PasteItem(ISessionItem target, int index)
		{
			ISessionItem clip = BPManager.Instance.Clipboard.ClipboardItem;
			if (clip == null)
				return;

			if (BPManager.Instance.Clipboard.IsCut)
			{
                BPManager.Instance.ItemProcessor.MoveItem(clip, target, index);
				// The clipboard is cleared after a move so the same item cannot be pasted twice.
				BPManager.Instance.Clipboard.Clear();
                BPManager.Instance.ItemProcessor.UpdateItem(target);
                BPManager.Instance.ItemProcessor.UpdateItem(clip);
			}
			else
			{
				ISessionItem copy = BPManager.Instance.Clipboard.CreateCopy();
                BPManager.Instance.ItemProcessor.AddItem(target, copy, index);
                BPManager.Instance.ItemProcessor.UpdateItem(target);
                BPManager.Instance.ItemProcessor.UpdateItem(copy);
			}
		}

	}
}
