using System;
using System.Collections.Generic;

namespace Obnevio.BatchProcessor;

/// <summary>
/// Lists process types and builds instances by type; CreateProcess returns object, so callers cast
/// to the process type they asked for.
/// </summary>
public interface IProcessFactory
{
    /// <summary>
    /// Get a collection of available processes
    /// </summary>
    IEnumerable<Type> AvailableProcesses { get; }

    /// <summary>
    /// Create an instance of the process
    /// </summary>
    /// <param name="processType">Type of process to create</param>
    object CreateProcess( Type processType );

    /// <summary>
    /// Creates a process of the type to add to the context item (such as a process list), named
    /// so that no process of the type in the session or the list has its name.
    /// </summary>
    object CreateProcess( Type processType, ISessionItem contextItem );
}
