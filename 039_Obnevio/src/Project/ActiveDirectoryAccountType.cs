namespace Obnevio.Project
{
    /// <summary>
    /// Specifies the values for Active Directory account controls.  
    /// </summary>
    public enum ActiveDirectoryAccountType
    {
        /// <summary>
        /// No control
        /// </summary>
        None = 0, // 0x00000000
        /// <summary>
        /// This is the default account type that represents a typical user.  
        /// </summary>
        NormalAccount = 805306368, // 0x30000000
        /// <summary>
        /// This is a computer account for a computer running Microsoft Windows NT 4.0 Workstation, Microsoft Windows NT 4.0 Server, Microsoft Windows 2000 Professional, or Windows 2000 Server that is a member of this domain.  
        /// </summary>
        WorkstationTrust = 805306369, // 0x30000001
        /// <summary>
        /// This is an interdomain trust account; it is a mechanism for entities in one domain to access resources in another domain.  
        /// </summary>
        InterDomainTrust = 805306370, // 0x30000002
        /// <summary>
        /// This is a security group account used to manage accounts in a domain. Use this flag to create groups that grant access to resources in a domain. You can assign security group accounts to access control lists.  
        /// </summary>
        SecurityGlobalGroup = 268435456, // 0x10000000
        /// <summary>
        /// This is a distribution group account that is not security enabled. Use this flag group to create an email distribution list.  
        /// </summary>
        DistributionGlobalGroup = 268435457, // 0x10000001
        /// <summary>
        /// This is not currently implemented.  
        /// </summary>
        SecurityLocalGroup = 536870912, // 0x20000000
        /// <summary>
        /// This is not currently implemented.  
        /// </summary>
        DistributionLocalGroup = 536870913, // 0x20000001
        /// <summary>
        /// This is a user account. A user or service account typically has the lowest level of privilege.  
        /// </summary>
        Account = 805306368, // 0x30000000
        /// <summary>
        /// Specifies a group account.
        /// </summary>
        GlobalGroup = 268435456, // 0x10000000
        /// <summary>
        /// Specifies a local group account.
        /// </summary>
        LocalGroup = 536870912, // 0x20000000
    }
}
