using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.BatchProcessor.UI.Design.DragDrop.Designers;

namespace Obnevio.QuickFields.ComponentModel.Design
{
    /// <summary>
    /// An drag/drop designer for QFEndIdentifications.
    /// </summary>
    public class QFEndIdentificationsDragDropDesigner : ProcessListDragDropDesigner
    {
        /// <summary>
        /// Gets a value payload class that determines if the source item can be dragged and dropped onto the node.
        /// </summary>
        /// <param name="sourceItem">The item being dropped onto the tree node.</param>
        /// <returns><c>true</c> if the source item can be dropped onto the node; otherwise, <c>false</c>.</returns>
        public override bool AllowDragDrop(object sourceItem)
        {
            bool allowDragDrop = base.AllowDragDrop(sourceItem);
            if (this.DragDropSessionItem is QFEndIdentifications)
            {
                // A QFEndIdentifications node accepts drops only while end page identification is
                // on; the base result must also allow it.
                allowDragDrop &= ((QFEndIdentifications)this.DragDropSessionItem).Options.UseEndPageIdentification;
            }

            return allowDragDrop;
        }
    }
}
