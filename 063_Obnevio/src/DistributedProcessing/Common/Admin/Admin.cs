using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Obnevio.DistributedProcessing.Common.Admin
{
    /// <summary>
    /// Which principals hold which role on this node, and whether callers must authenticate.
    /// </summary>
    public class AuthorizationPolicy
    {
        private readonly object dataLock = new object();
        private readonly Dictionary<AuthorizationRole, HashSet<string>> principalsByRole = new Dictionary<AuthorizationRole, HashSet<string>>();

        public AuthenticationMode AuthenticationMode { get; set; }

        public void AddRoleToPrincipals(AuthorizationRole role, List<string> sids)
        {
            lock (this.dataLock)
            {
                HashSet<string> principals;
                if (!this.principalsByRole.TryGetValue(role, out principals))
                {
                    principals = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    this.principalsByRole[role] = principals;
                }
                principals.UnionWith(sids);
            }
        }

        public void RemoveRoleFromPrincipals(AuthorizationRole role, List<string> sids)
        {
            lock (this.dataLock)
            {
                HashSet<string> principals;
                if (this.principalsByRole.TryGetValue(role, out principals))
                {
                    principals.ExceptWith(sids);
                }
            }
        }
    }

    [DataContract]
    public enum MaxConcurrentTaskCountPolicyType
    {
        /// <summary>One task per processor.</summary>
        [EnumMember]
        ProcessorCount = 0,
        /// <summary>The number the administrator set.</summary>
        [EnumMember]
        FixedCount = 1,
    }

    /// <summary>
    /// How many tasks a node may run at once: one per processor, or a number the administrator
    /// set.
    /// </summary>
    [DataContract]
    public class MaxConcurrentTaskCountPolicy
    {
        [DataMember]
        public MaxConcurrentTaskCountPolicyType PolicyType { get; set; }

        [DataMember]
        public int FixedCount { get; set; }

        public override string ToString()
        {
            return this.PolicyType == MaxConcurrentTaskCountPolicyType.FixedCount ? this.FixedCount.ToString() : this.PolicyType.ToString();
        }
    }

    /// <summary>
    /// A snapshot of current CPU and memory usage at the node.
    /// </summary>
    [DataContract]
    public class NodeAdminPerformanceInfo
    {
        [DataMember]
        public float CpuUsagePercent { get; set; }

        [DataMember]
        public long AvailableMemoryBytes { get; set; }
    }

    /// <summary>
    /// The communication settings an administrator changes on a node; a null (or, for the SSL
    /// configuration, invalid) value leaves the setting as it is.
    /// </summary>
    [DataContract]
    public class NodeComminicationSettingsChanges
    {
        [DataMember]
        public AuthenticationMode? AuthenticationMode { get; set; }

        [DataMember]
        public PrivacySecurityMode? PrivacySecurityMode { get; set; }

        [DataMember]
        public SslConfig SslConfig { get; set; }

        [DataMember]
        public int? BufferedCommunicationPortNumber { get; set; }

        [DataMember]
        public int? NodeMetaDataPortNumber { get; set; }
    }

    public class Admin
    {
        /// <summary>
        /// The number of tasks a node runs at once under a policy. A scheduler keeps one processor
        /// for its own work; every node runs at least one task.
        /// </summary>
        public class EffectiveConcurrentTaskCount
        {
            public EffectiveConcurrentTaskCount(MaxConcurrentTaskCountPolicy policy, bool isScheduler)
            {
                int count;
                if (policy != null && policy.PolicyType == MaxConcurrentTaskCountPolicyType.FixedCount)
                {
                    count = policy.FixedCount;
                }
                else
                {
                    count = isScheduler ? Environment.ProcessorCount - 1 : Environment.ProcessorCount;
                }
                this.EffectiveMaxConcurrentTaskCount = Math.Max(1, count);
            }

            public int EffectiveMaxConcurrentTaskCount { get; private set; }
        }
    }
}
