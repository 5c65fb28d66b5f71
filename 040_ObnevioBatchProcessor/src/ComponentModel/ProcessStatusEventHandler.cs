/*
 * Handlers that report a process by its name, or its progress through StatusArgs.
 */
namespace Obnevio.BatchProcessor.ComponentModel;

public delegate void ProcessStatusEventHandler( object source, string processName );
public delegate void ProcessProgressEventHandler( object source, StatusArgs e );
