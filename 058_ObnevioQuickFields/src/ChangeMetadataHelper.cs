using System;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor;
using Obnevio.QuickFields.UI;
using Obnevio.QuickFields.ComponentModel;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// Helper class for Change Template on the Metadata Customization dialog
    /// </summary>
    public class ChangeMetadataHelper : ChangeTemplateHelper
    {
        private string startupTab = string.Empty;

        /// <summary>
        /// startupTabKey selects the tab the metadata customization dialog opens on.
        /// </summary>
        public ChangeMetadataHelper(QFFields fields, ISupportConnections documentClass, string startupTabKey, object contextItem, BPItemDesigner itemDesigner)
            : base(fields, documentClass, contextItem, itemDesigner)
        {
            this.startupTab = startupTabKey;
        }

        /// <summary>
        /// Applies the changes made in the dialog to the associated template.
        /// </summary>
        /// <exception cref="InvalidOperationException">If the <see cref=" ChangeTemplateHelper.Dialog"/> has been disposed.</exception>
        public override void ApplyDialogChanges()
        {
            // The base applies the template and field changes first, then the dialog's own
            // changes. The cast holds because CreateDialog here always builds a
            // MetadataCustomizationDialog.
            base.ApplyDialogChanges();
            ((MetadataCustomizationDialog)Dialog).ApplyChanges();
        }

        protected override ManageMetadataDialog CreateDialog()
        {
            return new MetadataCustomizationDialog(this.startupTab, Fields, this.ItemDesigner);
        }

    }
}
