namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// A designer told when its item becomes the root node of a tree, so that it can add the
    /// items that hang under that root.
    /// </summary>
    public interface IRootNodeDesigner
    {
        void OnRootItemSet(ISessionItem rootItem);
    }
}
