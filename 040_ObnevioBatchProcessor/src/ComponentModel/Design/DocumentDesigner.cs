/*
 * Drives how a document behaves in the session tree. Selecting it moves page selection into the
 * document, and leaving it saves pending property edits and then revalidates it. While the
 * document is invalid, its icon switches to a shared error image. ValidateDocument redraws the
 * tree node only when validity actually flips.
 */
using System;
using System.Collections.Generic;
using Obnevio.BatchProcessor.ComponentModel;
using System.Drawing;
using Obnevio.Project;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
	public class DocumentDesigner : BPTypedItemDesigner<IDocument>
	{
		/// <summary>
		/// Shared by every document designer; it is built once from the error icon on the first
		/// invalid document and reused afterwards.
		/// </summary>
		public static Image InvalidImage;
		#region Events
		protected override void OnAfterSelected()
		{
			// A non-empty document whose pages don't include the current page gets its first page
			// selected; an empty document clears any current page, so a page from another document
			// does not stay current.
			if (Item != null && !Item.Contains(BPManager.Instance.CurrentPage) && Item.Count > 0)
			{
				BPManager.Instance.ItemProcessor.SelectItem(Item[0]);
			}
			else if (Item != null && Item.Count == 0 && BPManager.Instance.CurrentPage != null)
			{
				BPManager.Instance.CurrentPage = null;
			}

			base.OnAfterSelected ();
		}

		protected override void OnUpdate(string property)
		{
			base.OnUpdate (property);
			if (property == "Pages" && BPManager.Instance.ThumbnailViewer != null)
				BPManager.Instance.ThumbnailViewer.UpdateItem();
		}

		protected override void OnLostSelection()
		{
			// Pending edits in the property viewer are saved before validation, so the check sees
			// them.
			if(BPManager.Instance.PropertyViewer != null)
				BPManager.Instance.PropertyViewer.Save();
			ValidateDocument();
		}

		void ValidateDocument()
		{
			if(Item != null)
			{
				// The old validity is kept so the tree is refreshed only on a change, e.g. from
				// valid to invalid.
				bool previous = Item.IsValid;
				((IValidatedItem)Item).Validate();
				if (previous != Item.IsValid && BPManager.Instance.SessionTreeViewer != null)
					BPManager.Instance.SessionTreeViewer.UpdateItem(Item);
			}
		}
		#endregion
		#region Implementation
		protected override string ConfirmDeleteMessage
		{
			get
			{
				return Resources.DocumentDeleteMessage;
			}
		}

		protected override Image Image
		{
			get
			{
				if (Item.IsValid == true)
					return GetItemImage(Item);
				if (InvalidImage == null)
					InvalidImage = Resources.DocumentError.ToBitmap();
				return InvalidImage;
			}
		}

        protected override string ImageKey
        {
            get
            {
                return base.ImageKey;
            }
        }

        protected override string SelectedImageKey
        {
            get
            {
                // The selected state reuses the normal image key.
                return base.ImageKey;
            }
        }

        protected override Image SelectedImage
		{
			get
			{
				return Image;
			}
		}
		#endregion
		#region Validation
		protected override bool OnValidateProperty(string property, object newValue, List<string> validationErrors)
		{
			string message;
			// A Name that fails Document.ValidateName adds its message to the error list; the
			// whole document is then revalidated whatever the property was.
			if (property == "Name" && 
				Document.ValidateName((string)newValue, out message) == false)
				validationErrors.Add(message);
			ValidateDocument();
			return base.OnValidateProperty(property, newValue, validationErrors);
		}
		#endregion

	}
}
