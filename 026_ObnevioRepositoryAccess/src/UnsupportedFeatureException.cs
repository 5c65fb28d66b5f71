using System;
using System.Security;
using System.Text;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Exception that gets thrown if an operation or property is used but not supported by the current repository
    /// version.
    /// </summary>
    [Serializable]
    public sealed class UnsupportedFeatureException : ObnevioRepositoryException
    {
        LFVersion minimumVer;
        string property;

        /// <summary>
        /// The numeric code 7002 is passed to the base with no message, so the base message comes
        /// from that code.
        /// </summary>
        internal UnsupportedFeatureException(LFVersion minVer) : base(7002)
        {
            minimumVer = minVer;
        }

        /// <summary>
        /// This overload carries a resource message instead of a numeric code, and records which
        /// property was requested.
        /// </summary>
        internal UnsupportedFeatureException(LFVersion minVer, string propertyName) : base(Properties.Resources.EIC_UNKNOWN_PROPERTY)
        {
            property = propertyName;
            minimumVer = minVer;
        }

        /// <summary>
        /// Return the message including the minimum version ans the property.
        /// </summary>
        public override string Message
        {
            get
            {
                // The capacity leaves about 64 extra characters for the version and property lines
                // appended below.
                StringBuilder sb = new StringBuilder(base.Message.Length + 64);
                sb.Append(base.Message);
                
                string version = LFUtil.GetVersionString(minimumVer);
                
                // The version line is omitted when no version string can be produced for
                // minimumVer.
                if (!String.IsNullOrEmpty(version))
                {
                    sb.Append("\n");
                    sb.Append("Minimum supported version: ");
                    sb.Append(version);
                    sb.Append(".");
                }
                
                // The property line appears only for instances created through the propertyName
                // overload with a non-empty name.
                if (!String.IsNullOrEmpty(property))
                {
                    sb.Append("\n");
                    sb.Append("Property: ");
                    sb.Append(property);
                }

                return sb.ToString();
            }
        }
    }
}
