using System;

namespace Obnevio.Project.TabbedUI
{
    /// <summary>
    /// This class represents a backend not set exception.
    /// </summary>
    public class BackendNotSetException : Exception
    {
        /// Initializes a new instance of the <see cref="BackendNotSetException"/> class.<summary>
        /// 
        /// </summary>
        public BackendNotSetException() : base() { }
    }
}
