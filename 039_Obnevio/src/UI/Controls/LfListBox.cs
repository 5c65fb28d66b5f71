using System.Windows.Forms;

namespace Obnevio.UI
{
    /// <summary>
    /// The list box of the control kit: right-to-left aware and double buffered.
    /// </summary>
    public class LfListBox : ListBox
    {
        public LfListBox()
        {
            DoubleBuffered = true;
        }

        /// <summary>
        /// Shows the items again, as their texts now read.
        /// </summary>
        public new void RefreshItems()
        {
            base.RefreshItems();
        }

        /// <summary>
        /// Whether items are selected that Delete would remove.
        /// </summary>
        public virtual bool CanDelete()
        {
            return SelectedItems.Count > 0;
        }

        /// <summary>
        /// Removes the selected items.
        /// </summary>
        public virtual void Delete()
        {
            object[] selected = new object[SelectedItems.Count];
            SelectedItems.CopyTo(selected, 0);
            foreach (object item in selected)
            {
                Items.Remove(item);
            }
        }
    }
}
