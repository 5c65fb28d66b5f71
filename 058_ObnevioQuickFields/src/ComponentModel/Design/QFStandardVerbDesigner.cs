/*
 * Extends the standard field-verb designer so each field gets an unverified-field verb and, when a
 * zoom field applies, a zoom-field verb. It also resolves their images by key. Both
 * CheckAndAddFieldVerb overloads run the base checks first and then append these verbs, whether
 * the context is a document or a document class. Fields for a document class come from
 * QFDocumentProperties when the class has them, otherwise from the base.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.QuickFields.ComponentModel.Design
{
    public class QFStandardVerbDesigner : StandardFieldVerbDesigner
    {
		public override Image ResolveFieldVerbImage(string key)
		{
			Image result;
			// Only these two keys are handled here; any other key falls through to the base
			// resolver.
			if (key == "UnverifiedFieldVerb")
			{
				return Resources.FieldVerbUnverified;
			}
			else if (key == "ZoomField")
			{
				// The icon resource is loaded at 16x16 and copied to a bitmap, so the Icon can be
				// disposed while the bitmap is returned.
				using (Icon icon = new Icon(Resources.ZoomField_FieldIcon, 16, 16))
				{
					result = icon.ToBitmap();
				}
			}
			else
			{			
				return base.ResolveFieldVerbImage(key);
			}

			return result;
		}

		protected override IList<FieldProperties> GetDocumentClassFields(DocumentClass documentClass)
		{
			QFDocumentProperties docProp = documentClass.DocumentProperties as QFDocumentProperties;
			if (docProp != null)
			{
				return docProp.Fields.Fields;
			}

			return base.GetDocumentClassFields(documentClass);
		}


		protected override void CheckAndAddFieldVerb(FieldProperties field, IDocument document, BPItemDesigner designer, List<FieldVerb> verbs)
		{
			base.CheckAndAddFieldVerb(field, document, designer, verbs);
			AddUnverifiedFieldVerb(field, document, designer, verbs);
			AddZoomFieldVerb(field, document, designer, verbs);
		}

		protected override void CheckAndAddFieldVerb(FieldProperties field, DocumentClass documentClass, ISessionItem item, BPItemDesigner designer, List<FieldVerb> verbs)
		{
			base.CheckAndAddFieldVerb(field, documentClass, item, designer, verbs);	

			// The same helpers serve both overloads because each takes an ISessionItem, and the
			// document class is passed in that role.
			AddUnverifiedFieldVerb(field, documentClass, designer, verbs);
			AddZoomFieldVerb(field, documentClass, designer, verbs);
		}

		protected virtual void AddUnverifiedFieldVerb(FieldProperties field, ISessionItem sessionItem, BPItemDesigner designer, List<FieldVerb> verbs)
		{
			// This verb is added for every field, with no condition.
			UnverifiedFieldVerb verb = new UnverifiedFieldVerb(new FieldContext(field, sessionItem, designer));
			verb.ImageKey = "UnverifiedFieldVerb";
			// Rank 30 against the zoom verb's 10 sets the relative order of the two verbs.
			verb.SuggestedRank = 30;
			verbs.Add(verb);
		}


		private void AddZoomFieldVerb(FieldProperties field, ISessionItem sessionItem, BPItemDesigner designer, List<FieldVerb> verbs)
		{
			ZoomField zoomField = ZoomFieldUtility.GetZoomField(field, sessionItem);
			if (zoomField != null)
			{
				// On a document the verb shows only when the zoom field is enabled; on any other
				// item type, such as a document class, it shows whenever a zoom field exists.
				if ((zoomField.Enabled) || (sessionItem.ItemType != SessionItemType.Document))
				{
					FieldVerb fv = new FieldVerb("ZoomField", new FieldContext(field, sessionItem, designer));
					fv.ImageKey = "ZoomField";
					fv.Name = "ZoomField";
					fv.SuggestedRank = 10;
					fv.ToolTipText = Resources.ZoomFieldVerb;
					verbs.Add(fv);
				}
			}
		}
	}
}
