/*
 * Extension helpers read, set and delete a field's zoom field. A QFFieldDesign stores it in its
 * ZoomField property; any other design from FieldDesignUtility.GetFieldDesign stores it as a
 * property named ZoomField. Deleting marks the session item modified, and deleting from a zone
 * also refreshes the item designer and the property viewer.
 */
namespace Obnevio.QuickFields.ComponentModel.Design
{
    using Obnevio.BatchProcessor;
    using Obnevio.BatchProcessor.ComponentModel.Design;
    using Obnevio.Collections;
    using System.ComponentModel;

    public static class ZoomFieldUtility
    {
        /// <summary>
        /// Returns null when no design exists, or when a plain design lacks the ZoomField property.
        /// </summary>
        public static ZoomField GetZoomField(this Obnevio.BatchProcessor.ComponentModel.FieldProperties field, object contextItem)
        {
            BPFieldDesign design = FieldDesignUtility.GetFieldDesign(field, contextItem, true);
            var fieldDesign = design as QFFieldDesign;
            if (fieldDesign != null)
            {
                return fieldDesign.ZoomField;
            }

            if (design != null && design.HasProperty("ZoomField"))
            {
                return design.GetProperty<ZoomField>("ZoomField");
            }

            return null;
        }

        public static void DeleteZoomField(this Obnevio.BatchProcessor.ComponentModel.FieldProperties field, object contextItem)
        {
            BPFieldDesign design = FieldDesignUtility.GetFieldDesign(field, contextItem, true);
            var fieldDesign = design as QFFieldDesign;

            if (fieldDesign != null)
            {
                fieldDesign.ZoomField = null;
                // When the context is a document class, that class is marked modified; any other
                // context marks the whole current session.
                BPManager.Instance.CurrentSession.MarkModified(contextItem is Obnevio.BatchProcessor.ComponentModel.DocumentClass ? (ISessionItem)contextItem: BPManager.Instance.CurrentSession);
            }
            else if (design != null)
            {
                design.DeleteProperty("ZoomField");
                BPManager.Instance.CurrentSession.MarkModified(contextItem is Obnevio.BatchProcessor.ComponentModel.DocumentClass ? (ISessionItem)contextItem : BPManager.Instance.CurrentSession);
            }
        }

        /// <summary>
        /// Acts only while the current item is a QFDocumentClass. The zone is matched to a field by
        /// name, and only the first matching field is cleared.
        /// </summary>
        public static void DeleteZoomField(this ZoomField field)
        {
            var documentClass = BPManager.Instance.CurrentItem as QFDocumentClass;
            if (documentClass == null)
                return;

            foreach (Obnevio.BatchProcessor.ComponentModel.FieldProperties fieldProperties in documentClass.DocumentProperties.Fields.Fields)
            {
                if (field.FieldName == fieldProperties.Name)
                {
                    DeleteZoomField(fieldProperties, documentClass);

                    // Update the Item Designer, if it is open
                    if (BPManager.Instance.CurrentItemDesigner != null)
                    {
                        BPManager.Instance.CurrentItemDesigner.ViewItem();
                    }

                    // Update the Designer's PropertyViewer, if it is open so the QuickFields Tab is in sync with the field zoom designer
                    if (BPManager.Instance.PropertyViewer != null)
                    {
                        BPManager.Instance.PropertyViewer.RefreshValues("Fields");
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Passing null removes the zoom field, and with no design nothing happens. Unlike
        /// DeleteZoomField, this marks nothing modified, so callers must do so themselves.
        /// </summary>
        public static void SetZoomField(this Obnevio.BatchProcessor.ComponentModel.FieldProperties field, ZoomField zoomField, object contextItem)
        {
            BPFieldDesign design = FieldDesignUtility.GetFieldDesign(field, contextItem, true);
            var fieldDesign = design as QFFieldDesign;

            if (fieldDesign != null)
            {
                fieldDesign.ZoomField = zoomField;
            }
            else if (zoomField == null && design != null)
            {
                design.DeleteProperty("ZoomField");
            }
            else if (zoomField != null && design != null)
            {
                design.SetProperty("ZoomField", zoomField);
            }
        }
    }
}
