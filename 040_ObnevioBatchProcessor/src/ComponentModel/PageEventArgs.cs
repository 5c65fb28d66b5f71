/*
 * Handler shapes for page creation and page processing, both passing PageArgs.
 */
namespace Obnevio.BatchProcessor.ComponentModel;

public delegate void PageCreatedEventHandler( object source, PageArgs e );
public delegate void PageProcessedEventHandler( object source, PageArgs e );
