/*
 * Names what was created, a page or a document, with its ItemCreateArgs handler.
 */
namespace Obnevio.BatchProcessor.ComponentModel;

public enum Create
{
    None,
    Page,
    Document
}

public delegate void CreateHandler( object sender, ItemCreateArgs e );
