namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Designer for a class manager; the child notification hooks do nothing here and are meant to
    /// be overridden.
    /// </summary>
    public class ClassManagerDesigner : BPTypedItemDesigner<ClassManager>, ICompositeItemDesigner
    {
        /// <summary>
        /// Called when a child is added to this item
        /// </summary>
        public virtual void OnChildAdded(ISessionItem child)
        {

        }

        /// <summary>
        /// Called when a child is removed from this item
        /// </summary>
        public virtual void OnChildRemoved(ISessionItem child, int previousIndex)
        {

        }

        /// <summary>
        /// Called when a child is moved within this item
        /// </summary>
        public virtual void OnChildMoved(ISessionItem child, int previousIndex)
        {

        }

        /// <summary>
        /// Called when a child is moved from another parent into this one.
        /// </summary>
        public virtual void OnChildMoved(ISessionItem child, ISessionItem previousParent, int previousIndex)
        {

        }
    }
}
