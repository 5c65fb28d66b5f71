/*
 * COM interface for an XML markup document held inside the COM object. A document can be set from
 * or returned as a string, opened from or saved to a file, built with start-element, attribute and
 * end-element writes, and searched by element, sibling or child name while reading attributes,
 * data and whole nodes. Every call acts on state kept by that one object, so the effect of a call
 * depends on the calls made before it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.BPINTERFACES10Lib
{
    /// <summary>
    /// Members map to vtable slots in declaration order, each property taking its slot where it is
    /// declared; the DispIds serve late-bound IDispatch callers.
    /// </summary>
    [ComImport]
    [Guid("48F64EA5-45DC-46D8-8F2A-1A171B9725F9")]
    public interface IBPXMLMarkup
    {
        // Methods
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetDocument();      
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
        void SetDocument([In, MarshalAs(UnmanagedType.BStr)] string bstrDocument);
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
        void OpenFile([In, MarshalAs(UnmanagedType.BStr)] string bstrFilename);
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
        void Create();
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        void Close();
        /// <summary>
        /// The target file name is passed as a BSTR.
        /// </summary>
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
        void SaveAs([In, MarshalAs(UnmanagedType.BStr)] string bstrFilename);
        /// <summary>
        /// Both the element name and its data are passed as BSTRs.
        /// </summary>
        [DispId(7), MethodImpl(MethodImplOptions.InternalCall)]
        void WriteStartElement([In, MarshalAs(UnmanagedType.BStr)] string elementName, [In, MarshalAs(UnmanagedType.BStr)] string data);

        [DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
        void WriteAttribute([In, MarshalAs(UnmanagedType.BStr)] string attributeName, [In, MarshalAs(UnmanagedType.BStr)] string data);
        [DispId(9), MethodImpl(MethodImplOptions.InternalCall)]
        void WriteEndElement();
        [DispId(10), MethodImpl(MethodImplOptions.InternalCall)]
        bool FindElement([In, MarshalAs(UnmanagedType.BStr)] string elementName);
        /// <summary>
        /// String results come back as BSTRs and arrive as .NET strings.
        /// </summary>
        [DispId(11), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ReadAttribute([In, MarshalAs(UnmanagedType.BStr)] string attributeName);
        [DispId(12), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ReadData();
        [DispId(13), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ReadNode();
        [DispId(14), MethodImpl(MethodImplOptions.InternalCall)]
        void WriteNode([In, MarshalAs(UnmanagedType.BStr)] string data);
        [DispId(15), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetCurrentElementName();
        /// <summary>
        /// The getter and setter share DispId 0x10 (16); IDispatch tells them apart by property get
        /// versus property put.
        /// </summary>
        [DispId(0x10)]
        string Version
        {
            [DispId(0x10), MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(0x10), MethodImpl(MethodImplOptions.InternalCall)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
        [DispId(0x11), MethodImpl(MethodImplOptions.InternalCall)]
        bool IsElementEmpty();
        [DispId(0x12), MethodImpl(MethodImplOptions.InternalCall)]
        bool FindSibling([In, MarshalAs(UnmanagedType.BStr)] string siblingElementName);
        [DispId(0x13), MethodImpl(MethodImplOptions.InternalCall)]
        bool FindChild([In, MarshalAs(UnmanagedType.BStr)] string childElementName);
        /// <summary>
        /// 20 is decimal and equals 0x14, so the ids here run 0x13, 0x14, 0x15 with no gap.
        /// </summary>
        [DispId(20), MethodImpl(MethodImplOptions.InternalCall)]
        bool ReadToNextElement();
        [DispId(0x15), MethodImpl(MethodImplOptions.InternalCall)]
        int GetDepth();
        [DispId(0x16), MethodImpl(MethodImplOptions.InternalCall)]
        bool IsStartElement();
    }
}
