using System;
using Obnevio.OfficePlugin.Base;

namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
    /// <summary>
    /// Represents the common model for repository link type information
    /// </summary>
    public class CommonLinkType : CommonObnevioItem
    {
        /// <summary>
        /// Gets the counterpart name.
        /// </summary>
        public string CounterpartName
        {
            get;
            private set;
        }

        /// <summary>
        /// a value indicate source entry
        /// </summary>
        public bool IsSource
        {
            get;
            protected set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommonLinkType"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="name">The name.</param>
        /// <param name="counterpartName">Name of the counterpart.</param>
        /// <param name="isSource">if set to <c>true</c> [is source].</param>
        public CommonLinkType(int id, String name, String counterpartName, bool isSource)
        {
            // Goes through the protected base constructor, so Repository and User stay null and Id
            // is then overwritten.
            Id = id;
            Name = name;
            CounterpartName = counterpartName;
            IsSource = isSource;
        }
    }

}
