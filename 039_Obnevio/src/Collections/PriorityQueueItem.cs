namespace Obnevio.Collections
{
    // Summary:
    //     Item used in the PriorityQueueCollection to store Data and Priority.
    //
    // Type parameters:
    //   T:
    //     The type of the priority for this item.
    //
    //   Y:
    //     The type of the item for the priority.
    public class PriorityQueueItem<T, Y>
    {
        /// <summary>
        /// No Equals or GetHashCode override, so collections compare these items by reference.
        /// </summary>
        private T itemPriority;
        private Y itemData;
        //
        // Summary:
        //     Parameterized constructor the PriorityQueueItem class used to construct objects
        //     of PriorityQueueItem with a priority and item initialized.
        //
        // Parameters:
        //   priority:
        //     Priority of the item.
        //
        //   item:
        //     The data that will be used in Priority Queue.
        public PriorityQueueItem(T priority, Y item)
        {
            this.itemPriority = priority;
            this.itemData = item;
        }
        //
        // Summary:
        //     Property that refers to the priority of the item.
        //
        // Returns:
        //     Returns the priority of the item.
        public T Priority
        {
            get { return itemPriority; }
            // Changing Priority while the item sits in a PriorityQueueCollection does not move it,
            // which can leave that queue out of order.
            set { itemPriority = value; }
        }

        //
        // Summary:
        //     Property that refers to the actual data of the item that will be later sorted
        //     based on Priority.
        //
        // Returns:
        //     Returns the actual infromation needed.
        public Y Item
        {
            get { return itemData; }
            set { itemData = value; }
        }

    }
}
