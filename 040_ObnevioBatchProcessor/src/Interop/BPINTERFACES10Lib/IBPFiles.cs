// COM interop definitions of the engine's file objects (annotation, location and text files), from the
// fuller copy of Interop.BPINTERFACES10Lib in Obnevio.QuickFields.Processes.Runtime; built once here.
using System.Runtime.InteropServices;

namespace Interop.BPINTERFACES10Lib
{


    /// <summary>
    /// Like the other file interfaces, this one exposes only Filename. The DispIds differ between
    /// the image file (4) and the text and location files (5), so they must not be copied across.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.GuidAttribute("7172078B-122F-4DA8-BFA6-629A8A5073F5")]
    public interface IBPImageFile
    {
        
        /// <summary>
        /// The file name crosses as BSTR. The engine treats it as a plain string, and no path
        /// validation happens on the managed side.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        string Filename
        {
            [System.Runtime.InteropServices.DispIdAttribute(4)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(4)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
    }



    /// <summary>
    /// Filename here uses DispId 5, unlike IBPImageFile, which uses 4. Late-bound callers rely on
    /// these exact numbers.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.GuidAttribute("E8CB3CBD-D48C-4C9C-8EB5-78A9378AEEF5")]
    public interface IBPLocFile
    {
        
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        string Filename
        {
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
    }



    /// <summary>
    /// IBPTextFile's Filename uses DispId 5, the same as IBPLocFile and different from
    /// IBPImageFile.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.GuidAttribute("206E2BBA-826F-4EA6-867A-8759989D2593")]
    public interface IBPTextFile
    {
        
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        string Filename
        {
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.InteropServices.DispIdAttribute(5)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
    }


    
    /// <summary>
    /// Contains the fields, properties, and methods specific to annotation process files
    /// (BXA) documents.
    /// </summary>
    [GuidAttribute("671B2667-DB81-460B-97B8-776B92523684")]
    [ComImportAttribute()]
    public interface IBPAnnotationFile {
        
        /// <summary>
        /// Specifies the filename and path for the XML file.
        /// </summary>
        [DispIdAttribute(1)]
        string Filename {
            // COM slots follow declaration order, so the getter and setter must keep this order.
            // The BStr marshaling must match the library's string type.
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            [DispIdAttribute(1)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            // The setter shares DispId 1 with the getter, as a COM property put does. Changing it
            // breaks late-bound callers.
            [DispIdAttribute(1)]
            [param: MarshalAsAttribute(UnmanagedType.BStr), In]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
    }

}
