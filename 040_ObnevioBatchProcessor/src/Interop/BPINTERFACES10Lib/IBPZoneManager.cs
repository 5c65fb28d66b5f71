using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.BPINTERFACES10Lib;
/// <summary>
/// COM zone collection; like IBPTokenManager, its XML property is the default member.
/// </summary>
[ComImport]
[DefaultMember("XML")]
[Guid("F3E8E62C-46F7-4E81-A6EF-8C2853C19010")]
public interface IBPZoneManager
{
    /// <summary>
    /// DispId 0 makes XML the default property.
    /// </summary>
    [DispId(0)]
    string XML
    {
        // Getter for the XML text.
        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        get;
    }
}
