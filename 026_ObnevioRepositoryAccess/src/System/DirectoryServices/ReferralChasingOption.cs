#if !NET35
#pragma warning disable 1591
using System;
namespace System.DirectoryServices
{
    [Serializable]
    public enum ReferralChasingOption
    {
        All = 96,
        External = 64,
        None = 0,
        Subordinate = 32
    }
}
#pragma warning restore 1591
#endif
