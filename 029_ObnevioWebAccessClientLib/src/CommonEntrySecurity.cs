/*
 * Answers security and lock questions about an entry from three bitmasks: Flags for state,
 * EffectiveRight for entry rights and VolumeRights for volume rights. Unlike CommonEntry.HasRight,
 * each test here is true when any bit of the argument is set.
 */
using System;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;

namespace Obnevio.WebAccess.ClientLib
{
    public class CommonEntrySecurity
    {
        public CommonEntrySecurityFlags Flags { get; set; } = CommonEntrySecurityFlags.None;

        public CommonEntryRights EffectiveRight { get; set; }

        public CommonVolumeRights VolumeRights { get; set; }

        /// <summary>
        /// Locked and locked-by-me are separate flags, so one can be set without the other.
        /// </summary>
        public bool IsLocked
        {
            get
            {
                return HasFlag(CommonEntrySecurityFlags.IsTempLocked);
            }
        }

        public bool IsLockedByMe
        {
            get
            {
                return HasFlag(CommonEntrySecurityFlags.IsTempLockedByMe);
            }
        }

        public bool IsCheckOutByMe
        {
            get
            {
                return HasFlag(CommonEntrySecurityFlags.IsCheckedOutByMe);
            }
        }

        public bool IsPlockByMe
        {
            get
            {
                return HasFlag(CommonEntrySecurityFlags.IsPlockedByMe);
            }
        }

        public bool IsVersionControl
        {
            get
            {
                return HasFlag(CommonEntrySecurityFlags.IsVersioned);
            }
        }

        public bool IsEdoc
        {
            get
            {
                return HasFlag(CommonEntrySecurityFlags.IsElectDocument);
            }
        }

        public bool IsCreator
        {
            get 
            { 
                return HasFlag(CommonEntrySecurityFlags.IsCreator); 
            }
        }

        public bool InLinkGroup
        {
            get
            {
                return HasFlag(CommonEntrySecurityFlags.IsInLinkGroup);
            }
        }

        public bool IsPlocked
        {
            get
            {
                return HasFlag(CommonEntrySecurityFlags.IsPlocked);
            }
        }

        public bool IsCheckout
        {
            get
            {
                return HasFlag(CommonEntrySecurityFlags.IsCheckedOut);
            }
        }

        /// <summary>
        /// Any-bit test: with only one of two requested rights held this returns true, and a zero
        /// mask returns false.
        /// </summary>
        public bool HasRight(CommonEntryRights right)
        {
            return (right & EffectiveRight) != 0;
        }

        /// <summary>
        /// Same any-bit rule as HasRight, applied to the volume rights mask.
        /// </summary>
        public bool HasVolRight(CommonVolumeRights right)
        {
            return (right & VolumeRights) != 0;
        }

        /// <summary>
        /// Any shared bit counts, so a combined flag matches if just one of its parts is set.
        /// </summary>
        private bool HasFlag(CommonEntrySecurityFlags f)
        {
            return (Flags & f) != 0;
        }
    }
}
