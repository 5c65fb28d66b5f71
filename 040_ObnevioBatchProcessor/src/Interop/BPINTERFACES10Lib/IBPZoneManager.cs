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

    // Members the fixed annotation process of Obnevio.QuickFields.Processes.Runtime calls: the zones are read from and written to the process's
    // markup, and handed out one copy at a time (an IBPZoneEx).
    [MethodImpl(MethodImplOptions.InternalCall)]
    void LoadProperties([In][MarshalAs(UnmanagedType.Interface)] IBPXMLMarkup pXMLMarkup);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void SaveProperties([In][MarshalAs(UnmanagedType.Interface)] IBPXMLMarkup pXMLMarkup);

    [MethodImpl(MethodImplOptions.InternalCall)]
    int GetZoneCount();

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.IDispatch)]
    object GetZoneCopy([In] int lIndex);
}

/// <summary>
/// A zone on a page, measured in its Units (the 10 engine's form of the IBPZoneEx of Interop.BPINTERFACES81Lib; its type-library
/// id is not in this code, so it is declared as a plain interface).
/// </summary>
public interface IBPZoneEx
{
    int Left { get; set; }

    int Top { get; set; }

    int Width { get; set; }

    int Height { get; set; }

    ZoneExUnitEnum Units { get; set; }

    /// <summary>Converts the zone to the given units: for percent the two values are the page's width
    /// and height in pixels, otherwise its horizontal and vertical resolution.</summary>
    void Convert([In] ZoneExUnitEnum eUnits, [In] int lHorizontal, [In] int lVertical);
}
