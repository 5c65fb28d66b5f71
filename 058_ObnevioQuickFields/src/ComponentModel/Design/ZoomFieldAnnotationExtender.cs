/*
 * Builds the zoom field annotation overlay for an item. A document class yields editable, labelled
 * zones. A QFDocument yields read-only, hidden ones. Any other item yields an empty collection
 * named ZoomFields.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Annotations;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.Collections;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace Obnevio.QuickFields.ComponentModel.Design
{
    public class ZoomFieldAnnotationExtender : ItemAnnotationExtender
    {
        /// <summary>
        /// The Designer attribute makes these zones use ZoomFieldZoneDesigner, which handles their
        /// moves, removals, context menu and configuration.
        /// </summary>
        [Designer(typeof(ZoomFieldZoneDesigner), typeof(AnnotationCollectionDesigner))]
        private class ZoomFieldCollection : ZoneCollection
        {
            /// <summary>
            /// Creates a new instance of the ZoomFieldCollection class.
            /// </summary>
            /// <param name="owner"></param>
            public ZoomFieldCollection(object owner)
                : base(owner)
            {
            }
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Collection is disposed later in UI")]
        public override BPAnnotationCollection RequestAnnotations(ISessionItem itemToShow, BPItemDesigner itemDesigner)
        {
            QFDocumentClass documentClass = itemToShow as QFDocumentClass;
            BPFields fields = null;
            bool readOnly = false;

            ZoomFieldCollection zoomFields = new ZoomFieldCollection(this);
            zoomFields.Name = "ZoomFields";

            // A document class supplies the fields from its document properties; a QFDocument
            // supplies its own fields and switches to read-only mode.
            if (documentClass != null)
            {
                fields = documentClass.DocumentProperties.Fields;
            }
            else
            {
                var doc = itemToShow as QFDocument;

                if (doc != null)
                {
                    fields = doc.Fields;
                    readOnly = true;
                }
            }

            if (fields != null)
            {
                foreach (FieldProperties fieldProperties in fields.Fields)
                {
                    // Fields whose design holds no zoom field return null here and are skipped.
                    ZoomField zoomField = ZoomFieldUtility.GetZoomField(fieldProperties, fields);

                    if (zoomField != null)
                    {
                        // In read-only mode the zone is hidden, unselectable and unlabelled.
                        // Otherwise it is selectable, shows the field name, and is drawn only
                        // while the ViewZoomFields preference is also on, because the IsVisible
                        // getter requires it.
                        zoomField.IsReadOnly = readOnly;
                        zoomField.IsVisible = !readOnly;
                        zoomField.FillColor = zoomField.ZoomFieldColor;
                        // The fill uses the zone's own color and the shared opacity preference,
                        // which defaults to 25.
                        zoomField.Opacity = ZoomField.GlobalOpacity;
                        zoomField.LineStyle = LineStyles.Dashed;
                        zoomField.Text = readOnly ? string.Empty: zoomField.FieldName;
                        zoomField.Thickness = 2;
                        zoomField.CanBeSelected = !readOnly;
                        zoomFields.Add(zoomField);
                    }
                }
            }

            return zoomFields;
        }
    }
}
