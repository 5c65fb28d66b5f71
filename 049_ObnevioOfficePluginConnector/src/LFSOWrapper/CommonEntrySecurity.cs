using System;
using Obnevio.OfficePlugin.Base;

namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
    /// <summary>
    /// Represents toolkits model for entry security object
    /// </summary>
    public class CommonEntrySecurity
    {
        /// <summary>
        /// Get Current user's effective right on the entry
        /// </summary>
        private CommonEntryRights effectiveRight = CommonEntryRights.None;

        /// <summary>
        /// Gets or sets the effective rights.
        /// </summary>
        public CommonEntryRights EffectiveRight
        {
            get { return effectiveRight; }
            set { effectiveRight = value; }
        }


        /// <summary>
        /// None means no state flags, so every Is... property below reads false.
        /// </summary>
        private CommonEntrySecurityFlags flags = CommonEntrySecurityFlags.None;

        /// <summary>
        ///Gets or sets the flags.
        /// </summary>
        public CommonEntrySecurityFlags Flags
        {
            get { return flags; }
            set { flags = value; }
        }


        /// <summary>
        /// None means no volume rights, so HasVolRight returns false for any argument.
        /// </summary>
        private CommonVolumeRights volRights = CommonVolumeRights.None;

        /// <summary>
        /// Gets or sets the volume rights.
        /// </summary>
        public CommonVolumeRights VolumeRights
        {
            get
            {
                return volRights;
            }
            set
            {
                volRights = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is locked by some one.
        /// </summary>
        public bool IsLocked
        {
            get
            {
                // Checks only the temp-lock flag; pessimistic locks are read through IsPlocked.
                return HasFlag(CommonEntrySecurityFlags.IsTempLocked);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is locked by me.
        /// </summary>
        public bool IsLockedByMe
        {
            get
            {
                return HasFlag(CommonEntrySecurityFlags.IsTempLockedByMe);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is check out by me.
        /// </summary>
        public bool IsCheckOutByMe
        {
            get
            {
                return HasFlag(CommonEntrySecurityFlags.IsCheckedOutByMe);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is pessimistic lock by me.
        /// </summary>
        public bool IsPlockByMe
        {
            get
            {
                return HasFlag(CommonEntrySecurityFlags.IsPlockedByMe);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the document contains multiple versions
        /// </summary>
        public bool IsVersionControl
        {
            get
            {
                return HasFlag(CommonEntrySecurityFlags.IsVersioned);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is electdoc.
        /// </summary>
        public bool IsEdoc
        {
            get
            {
                return HasFlag(CommonEntrySecurityFlags.IsElectDocument);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is created by the user
        /// </summary>
        public bool IsCreator
        {
            get
            {
                return HasFlag(CommonEntrySecurityFlags.IsCreator);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is in link group.
        /// </summary>
        public bool InLinkGroup
        {
            get
            {
                return HasFlag(CommonEntrySecurityFlags.IsInLinkGroup);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is pessimistically locked.
        /// </summary>
        public bool IsPlocked
        {
            get
            {
                return HasFlag(CommonEntrySecurityFlags.IsPlocked);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is checked out.
        /// </summary>
        public bool IsCheckout
        {
            get
            {
                return HasFlag(CommonEntrySecurityFlags.IsCheckedOut);
            }
        }
        /// <summary>
        /// Determines whether the user have the specified security right.
        /// </summary>
        /// <param name="right">The security right to compare.</param>
        /// <returns>
        /// false - user does not have the given access.
        /// true - user has all the access rights that given in right argument.
        /// </returns>
        public bool HasRight(CommonEntryRights right)
        {
            // True only when every bit of right is granted. Asking for two rights when
            // one is held returns false.
            return right != 0 && (right & this.EffectiveRight) == right;
        }

        /// <summary>
        /// Determines whether the user have the specified volume right.
        /// </summary>
        /// <param name="right">The volume right.</param>
        /// <returns>
        /// false - user does not have the given access.
        /// true - user has all the access rights that given in right argument.
        /// </returns>
        public bool HasVolRight(CommonVolumeRights right)
        {
            // Same all-bits test as HasRight, applied to the volume rights.
            return right != 0 && (right & this.VolumeRights) == right;
        }

        /// <summary>
        /// Determines whether [has flag] [the specified f].
        /// </summary>
        /// <param name="f">The f.</param>
        /// <returns>
        ///   <c>true</c> if [has flag] [the specified f]; otherwise, <c>false</c>.
        /// </returns>
        private bool HasFlag(CommonEntrySecurityFlags f)
        {
            // Any-bit test; the callers each pass a single flag.
            return (this.flags & f) != 0;
        }
    }
}
