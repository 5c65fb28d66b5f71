/*
 * Handler shapes for a document's creation and its completion, both passing DocumentArgs.
 */
namespace Obnevio.BatchProcessor.ComponentModel;

public delegate void DocumentCreatedEventHandler( object source, DocumentArgs e );
public delegate void DocumentCompletedEventHandler( object source, DocumentArgs e );
