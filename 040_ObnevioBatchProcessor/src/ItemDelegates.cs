namespace Obnevio.BatchProcessor
{
    /// <summary>
    /// Method in which the session tree manager will invoke on an object.
    /// </summary>
    public delegate void AddItemInvokeDelegate(ISessionItem parent, ISessionItem sessionItem);

    /// <summary>
    /// Method in which the session tree manager will invoke on an object.
    /// </summary>
    public delegate void ChangeItemInvokeDelegate(ISessionItem sessionItem, ISessionItem newItem);

    /// <summary>
    /// Method in which the session tree manager will invoke on an object.
    /// </summary>
    public delegate void InsertItemInvokeDelegate(ISessionItem parent, ISessionItem sessionItem, int index);

    /// <summary>
    /// Method in which the session tree manager will invoke on an object.
    /// </summary>
    public delegate bool IsEditingDelegate();

    /// <summary>
    /// Method in which the session tree manager will invoke on an object.
    /// </summary>
    public delegate void ItemInvokeDelegate(ISessionItem sessionItem);

    /// <summary>
    /// Method in which the session tree manager will invoke on an object.
    /// </summary>
    public delegate void MoveItemInvokeDelegate(ISessionItem childItem, ISessionItem newParent, int index);
}
