using System;
using Obnevio.OfficePlugin.Base;

namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
    /// <summary>
    /// toolkits data model for classification level
    /// </summary>
    public class CommonClassificationLevel
    {
        /// <summary>
        /// Gets the ID of this classification level.
        /// </summary>
        /// <value>An unsigned value.</value>
        public int ID { get; set; }
        /// <summary>
        /// Gets the name of this level.
        /// </summary>
        /// <value>A non-null string.</value>
        public string Name { get; set; }
        /// <summary>
        /// Returns a System.String that represents this instance.
        /// </summary>
        /// <returns>
        /// A name.
        /// </returns>
        public override string ToString()
        {
            // Returns null when Name has not been set.
            return Name;
        }
    }
}
