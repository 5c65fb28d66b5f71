using System;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// An add-in registered in a type configuration file for a Quick Fields event: it is created for each
    /// event raised, initialized with the item and services of the event, then executed with its context.
    /// </summary>
    public interface IQFAddIn
    {
        void Initialize(IServiceProvider provider, object item);
        void Execute(AddinExecutionContext context);
    }
}
