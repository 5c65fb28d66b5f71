/*
 * A single handler delegate for events that carry ValueArgs.
 */
namespace Obnevio.BatchProcessor.ComponentModel;

public delegate void ValueHandler( object sender, ValueArgs e );
