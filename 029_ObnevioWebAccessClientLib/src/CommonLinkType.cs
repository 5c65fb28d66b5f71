using System;

namespace Obnevio.WebAccess.ClientLib
{
    /// <summary>
    /// Link type seen from one end, with the name of the opposite end.
    /// </summary>
    public class CommonLinkType : CommonObnevioItem
    {
        public String CounterpartName { get; private set; }

        /// <summary>
        /// Used to tell if true name is source or target
        /// </summary>
        public Boolean IsSource { get; protected set; }

        #region Constructors

        /// <summary>
        /// Uses the protected base constructor, so Repository and User stay null.
        /// </summary>
        public CommonLinkType(int id, string name, String counterpartName, Boolean isSource)
        {
            Id = id;
            Name = name;
            CounterpartName = counterpartName;
            IsSource = isSource;
        }

        #endregion Constructors
    }
}
