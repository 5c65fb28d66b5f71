using MileVia.Security.Principal;

using System.Security;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Security.Permissions;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Represents an access rule on a volume. 
    /// A volume access rule is similar to a file system access rule
    /// and deals with the use or abuse of a system resource. 
    /// </summary>
    public sealed class VolumeAccessRule : CommonAccessRule
    {
        /// <summary>
        /// Constructs a VolumeAccessRule object to
        /// either allow or deny the account the specified volume rights.
        /// </summary>
        /// <param name="identity">the account that the rule applies to</param>
        /// <param name="volumeRights">the volume rights that should be set in the rule</param>
        /// <param name="type">AccessControlType.Allow to create an allow rule, or
        /// AccessControlType.Deny to create a deny rule</param>
        public VolumeAccessRule(LFIdentityReference identity, VolumeRights volumeRights, AccessControlType type) : base(identity, (int)volumeRights, false, InheritanceFlags.None, PropagationFlags.None, type)
        {
        }

        /// <summary>
        /// Constructs a VolumeAccessRule object to
        /// either allow or deny the account the specified volume rights.
        /// </summary>
        /// <param name="identity">the account that the rule applies to</param>
        /// <param name="volumeRights">the volume rights that should be set in the rule</param>
        /// <param name="type">AccessControlType.Allow to create an allow rule, or
        /// AccessControlType.Deny to create a deny rule</param>
        public VolumeAccessRule(IdentityReference identity, VolumeRights volumeRights, AccessControlType type) : base(identity, (int)volumeRights, false, InheritanceFlags.None, PropagationFlags.None, type)
        {
        }

        /// <summary>
        /// Constructs a VolumeAccessRule object to
        /// either allow or deny the account the specified volume rights.
        /// </summary>
        /// <param name="identity">the account that the rule applies to</param>
        /// <param name="volumeRights">the volume rights that should be set in the rule</param>
        /// <param name="type">AccessControlType.Allow to create an allow rule, or
        /// AccessControlType.Deny to create a deny rule</param>
        public VolumeAccessRule(AccountReference identity, VolumeRights volumeRights, AccessControlType type) : base(identity, (int)volumeRights, false, InheritanceFlags.None, PropagationFlags.None, type)
        {
        }


        /// <summary>
        /// Gets the volume rights associated with this Access Rule.
        /// </summary>
        public VolumeRights VolumeRights
        {
            // The base stores rights as an int mask, so this cast returns exactly the VolumeRights
            // bits passed to a constructor. Every constructor passes no inheritance and no
            // propagation flags, so a volume rule never flows to child objects, and any mask bits
            // outside VolumeRights come back unchanged as undefined enum values.
            get { return (VolumeRights)base.AccessMask; }
        }
    }
}
