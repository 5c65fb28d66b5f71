/*
 * Decides which tags an edit control shows for a QuickFields document class. InitializeDesigner
 * takes the class's tag set from the type-descriptor context. IsTagVisible checks that set's
 * design properties only when the settings ask to hide metadata from the administrator in
 * configuration.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.UI;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
namespace Obnevio.QuickFields.ComponentModel.Design
{
    public class QFDocumentClassTagsDesigner : ITagEditControlDesigner
    {
        /// <summary>
        /// Stays null until InitializeDesigner receives a context whose instance is a
        /// QFDocumentClass; while it is null, every tag is visible.
        /// </summary>
        private Tags tagsObject;

        /// <summary>
        /// Initialize the tag edit control designer
        /// </summary>
        /// <param name="context">context the tag edit control has</param>
        [SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly", Justification = "preventing copy paste risks. not localized")]
        public void InitializeDesigner(Control control, ITypeDescriptorContext context, IServiceProvider provider)
        {
            if (context != null)
            {
                QFDocumentClass documentItem = context.Instance as QFDocumentClass;
                if (documentItem != null)
                {
                    tagsObject = documentItem.DocumentProperties.Tags;
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "tagsObject is validated")]
        public bool IsTagVisible(TagProperties tagValue)
        {
            // With hiding switched off, every tag is shown without looking at its design.
            if (!QFSettings.Current.HideMetadataFromAdminInConfiguration)
            {
                return true;
            }

            if (tagsObject != null)
            {
                var design = tagsObject.GetDesignProperties(tagValue);
                // A tag with no design entry counts as visible.
                if (design == null)
                    return true;

                return !design.IsHidden;
            }

            return true;
        }
    }
}
