using System;
using System.Collections.Generic;
using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor
{
    /// <summary>
    /// Represents a factory for creating engines.
    /// </summary>
    public interface IEngineFactory
    {
        IEnumerable<Type> AvailableEngines { get; }

        /// <summary>
        /// Builds an engine of the given type, one of those listed in AvailableEngines.
        /// </summary>
        EngineProxy CreateEngine(Type engineType);
    }
}
