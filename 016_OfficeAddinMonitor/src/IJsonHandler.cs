using System.Collections.Generic;

namespace OfficeAddinMonitor
{
    /// <summary>
    /// A handler of one JSON request: Name is the request's name, Process takes the request's
    /// object (JSON objects as Dictionary&lt;string, object&gt;, arrays as ArrayList) and gives the
    /// object that is answered.
    /// </summary>
    interface IJsonHandler
    {
        string Name { get; }

        Dictionary<string, object> Process(Dictionary<string, object> request);
    }
}
