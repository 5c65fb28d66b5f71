/*
 * Holds a device's name, ID and status, with equality defined by ID and status only, so two
 * devices differing just in Name compare equal. Both Equals overloads and != route through
 * operator ==, and GetHashCode uses the same two fields to stay consistent with it. The static
 * helpers test an ID for six two-digit hex pairs joined by dashes or colons, and rewrite an ID to
 * lowercase with dashes.
 */
using System;
using System.Linq;
using System.Text;
using System.ServiceModel;
using System.Text.RegularExpressions;

namespace Obnevio.RepositoryAccess.Admin
{
    /// <summary>
    /// A device.
    /// </summary>
    [Serializable]
    public class NamedDevice
    {
        private static readonly Regex regex = new Regex(@"[a-f|A-F|0-9]{2}([-:][a-f|A-F|0-9]{2}){5}");

        /// <summary>
        /// The device name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The device ID.
        /// </summary>
        public string DeviceId { get; set; }

        NamedUserStatus status;

        /// <summary>
        /// The device status (ex:Active).
        /// </summary>
        public NamedUserStatus Status
        {
            get { return status; }
            set { this.status = value; }
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // Null, or any object that is not a NamedDevice, gives false.
            if (!(obj is NamedDevice))
                return false;

            return this == (NamedDevice)obj;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // A null DeviceId hashes as an empty string, so it does not throw.
            return (DeviceId ?? "").GetHashCode() ^ (Status.GetHashCode() << 4);
        }

        /// <inheritdoc />
        public bool Equals(NamedDevice other)
        {
            return this == other;
        }

        /// <inheritdoc />
        public static bool operator ==(NamedDevice lhs, NamedDevice rhs)
        {
            if (ReferenceEquals(lhs, rhs))
                return true;

            // Uses 'is null' rather than == so the check does not recurse into this operator.
            if (lhs is null || rhs is null)
                return false;
            
            return lhs.DeviceId == rhs.DeviceId &&
                   lhs.Status == rhs.Status;
        }

        /// <inheritdoc />
        public static bool operator !=(NamedDevice lhs, NamedDevice rhs)
        {
            return !(lhs == rhs);
        }
        
        internal static bool IsValidId(string deviceId)
        {
            // The pattern is not anchored, so a matching run anywhere in the string is enough; a
            // null argument makes IsMatch throw.
            return regex.IsMatch(deviceId);
        }

        /// <summary>
        /// Format a string into the standard device ID format.
        /// </summary>
        public static string FormatDeviceId(string deviceId)
        {
            deviceId = deviceId.ToLowerInvariant(); 
            StringBuilder sb = new StringBuilder(deviceId.Length);
            int nextDashIndex = 2;
            for (int i = 0; i < deviceId.Length; i++)
            {
                // Replaces, not inserts, the characters at indexes 2, 5, 8, 11 and 14 with a dash,
                // so "AA:BB:CC:DD:EE:FF" becomes "aa-bb-cc-dd-ee-ff" and the length is unchanged.
                if (i == nextDashIndex && nextDashIndex < 15)
                {
                    sb.Append('-');
                    nextDashIndex += 3;
                }
                else
                {
                    sb.Append(deviceId[i]);
                }
            }
            return sb.ToString();
        }
    }
}
