/*
 * Drives a storage progress dialog: show it, advance it per document and per page, close it, and
 * hear when it is closing.
 */
using System;

namespace Obnevio.BatchProcessor.ComponentModel;

public interface IUpdateStorageDialog
{
    void IncrementDocumentProgress( string documentName, int pageCount );
    void IncrementPageProgress();

    void ShowStorageDialog();
    void CloseStorageDialog();

    event EventHandler ClosingStorageDialog;
}
