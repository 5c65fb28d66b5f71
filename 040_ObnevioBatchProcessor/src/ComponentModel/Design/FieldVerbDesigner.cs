using System;
using System.Collections.Generic;
using System.Drawing;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.Collections;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
	/// <summary>
	/// Base for types that supply field verbs and their images for a session item; FieldVerbHelper
	/// creates them by reflection.
	/// </summary>
	public abstract class FieldVerbDesigner
	{
		public abstract FieldVerb[] RetrieveFieldVerbs(ISessionItem item, BPItemDesigner designer);
		public abstract Image ResolveFieldVerbImage(string key);

		/// <summary>
		/// Returning false stops FieldVerbHelper from asking this designer for any verbs.
		/// </summary>
		public virtual bool ShowFieldIcons
		{
			get
			{
				return true;
			}
		}

		public abstract class FieldVerbDesignerBase : FieldVerbDesigner
		{
			protected abstract void CheckAndAddFieldVerb(FieldProperties field, IDocument document, BPItemDesigner designer, List<FieldVerb> verbs);
			protected abstract void CheckAndAddFieldVerb(FieldProperties field, DocumentClass documentClass, ISessionItem item, BPItemDesigner designer, List<FieldVerb> verbs);

			/// <summary>
			/// Documents take their fields from their own template; any other item uses the fields
			/// of its document class, and gets no verbs when none is found.
			/// </summary>
			public override FieldVerb[] RetrieveFieldVerbs(ISessionItem item, BPItemDesigner designer)
			{
				List<FieldVerb> verbs = new List<FieldVerb>();
				if (item.ItemType == SessionItemType.Document)
				{
					InitializeDocumentVerbs(item as IDocument, designer, verbs);
				}
				else
				{
					DocumentClass documentClass = Obnevio.BatchProcessor.BPManager.Instance.FindDocumentClass(item);
					if (documentClass != null)
					{
						InitializeDocumentClassVerbs(documentClass, item, designer, verbs);
					}
				}

				return verbs.ToArray();
			}

			protected virtual void InitializeDocumentVerbs(IDocument document, BPItemDesigner designer, List<FieldVerb> verbs)
			{
				IList<FieldProperties> fields = this.GetDocumentFields(document);
				if (fields != null)
				{
					foreach (FieldProperties field in fields)
						CheckAndAddFieldVerb(field, document, designer, verbs);
				}
			}

			protected virtual void InitializeDocumentClassVerbs(DocumentClass docClass, ISessionItem item, BPItemDesigner designer, List<FieldVerb> verbs)
			{
				IList<FieldProperties> fields = this.GetDocumentClassFields(docClass);
				if (fields != null)
				{
					foreach (FieldProperties field in fields)
						CheckAndAddFieldVerb(field, docClass, item, designer, verbs);
				}
			}

			/// <summary>
			/// Returns all of the fields of a document class
			/// </summary>
			/// <param name="documentClass">The document class to get the fields from</param>
			/// <returns>Array of fields of the document class</returns>
			protected virtual IList<FieldProperties> GetDocumentClassFields(DocumentClass documentClass)
			{
				// Only document classes that implement IObnevioDocumentClass expose fields; any
				// other class gives null, which callers treat as having no fields.
				IObnevioDocumentClass docClass = documentClass as IObnevioDocumentClass;
				if(docClass != null)
				{
					return docClass.Fields;
				}

				return null;
			}
			
			/// <summary>
			/// Returns all of the fields of a document's template
			/// </summary>
			/// <param name="document">The document to get the fields from</param>
			/// <returns>Fields of the document's template</returns>
			protected virtual IList<FieldProperties> GetDocumentFields(IDocument document)
			{
				// Null is returned unless the document, its Fields and its Template are all set.
				if (document != null)
				{
					if (document.Fields != null)
					{
						if (document.Template != null)
						{
							return document.Fields.Template.Fields;
						}
					}
				}

				return null;
			}
		}
	}
}
