using System;
using Obnevio.Project;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor
{
  /// <summary>
  /// This class contains all UI functions related item management.
  /// </summary>
  public partial class BPCommands : IDisposable
  {
    #region Rename Item
    /// <summary>
    /// Handles renaming the properties tree item
    /// </summary>
    /// <param name="item">The session item in the property tree</param>
    public virtual void RenameItem(ISessionItem item)
    {
      if (item == null)
      {
        item = BPManager.Instance.CurrentItem;
      }
      // A null item falls back to the current item, and the rename is done in the session tree.
      BPManager.Instance.SessionTreeViewer.RenameItem(item);
    }

    /// <summary>
    /// Returns whether or not an item can be rrenamed
    /// </summary>
    /// <param name="item">The session item to check for renaming</param>
    public virtual bool CanRenameItem(ISessionItem item)
    {
      if (item == null)
      {
        item = BPManager.Instance.CurrentItem;
      }
      INamedItem named = item as INamedItem;
      // Items that do not implement INamedItem cannot be renamed.
      return (named != null && named.CanRename);
    }
    #endregion Rename Item
  }
}
