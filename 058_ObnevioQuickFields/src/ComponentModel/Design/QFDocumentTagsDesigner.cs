using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.UI;
using System;
using System.ComponentModel;
using System.Windows.Forms;
namespace Obnevio.QuickFields.ComponentModel.Design
{
    /// <summary>
    /// Decides tag visibility for a document instance, in revision or operator view, using the tag
    /// designs held by that document.
    /// </summary>
    public class QFDocumentTagsDesigner : ITagEditControlDesigner
    {
        private Tags tagsObject;

        /// <summary>
        /// Intializes the designer to fit the provided context
        /// </summary>
        /// <param name="control"></param>
        /// <param name="context"></param>
        /// <param name="provider"></param>
        public void InitializeDesigner(Control control, ITypeDescriptorContext context, IServiceProvider provider)
        {
            if (context != null)
            {
                // Only document instances supply tags; any other context leaves tagsObject null
                // and all tags visible.
                IDocument serviceInstance = context.Instance as IDocument;

                if (serviceInstance != null)
                {
                    // Get a reference for this designer's tags, so controls can find attributes
                    tagsObject = serviceInstance.Tags;
                }
            }
        }

        /// <summary>
        /// Determines if the tag should be hidden in the UI
        /// </summary>
        /// <param name="tagValue">the tag to check</param>
        /// <returns>true if the tag should be visible, else false</returns>
        public bool IsTagVisible(TagProperties tagValue)
        {
            /*
            * Outside operator mode, the tag is always shown unless the settings hide
            * metadata from the administrator in revision mode.
            */
            if (!QFSettings.Current.HideMetadataFromAdminInRevision && (QFManager.CurrentSession.DisplayMode != SessionDisplayMode.Operator))
            {
                // Both conditions must hold to skip the design check: operator mode always goes on
                // to the design check, even when the revision setting is off.
                return true;
            }

            /*
             * Otherwise only show the tag if its design does not hide it.
             */
            if (tagsObject != null)
            {
                TagDesign propertiesDesign = tagsObject.GetDesignProperties(tagValue);
                // No design for the tag means it was never marked hidden, so show it.
                if (propertiesDesign == null)
                    return true;

                return (!propertiesDesign.IsHidden);
            }

            // Without a tags object there are no designs to consult, so the tag is shown.
            return true;
        }
    }
}
