#if !NET35
#pragma warning disable 1591
namespace System.DirectoryServices
{
    [Serializable, Flags]
    public enum DirectoryServicesPermissionAccess
    {
        None = 0,
        Browse = 2,
        Write = 6
    }
}
#pragma warning restore 1591
#endif
