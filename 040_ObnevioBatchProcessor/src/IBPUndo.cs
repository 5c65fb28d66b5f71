/*
 * Exposes global, current-item, keyed and per-item undo histories, with capped transaction counts.
 */
using Obnevio.ComponentModel;

namespace Obnevio.BatchProcessor
{
    public interface IBPUndo
    {
        IUndo<string> GlobalUndo { get; }
        IUndo<string> CurrentItemUndo { get; }

        int MaximumGlobalTransactions { get; set; }
        int MaximumItemTransactions { get; set; }

        IUndo<string> this[string key] { get; }
        IUndo<string> this[ISessionItem item] { get; }
        void RemoveItemUndo(string key);
        void Dispose();
    }
}
