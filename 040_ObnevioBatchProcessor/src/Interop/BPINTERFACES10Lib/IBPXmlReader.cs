/*
 * COM interface of an XML reader kept inside a COM object: advancing with Read, reading element
 * content as a VARIANT, string, int or bool, moving to descendants, following elements, siblings
 * and attributes, and reading properties of the reader such as name, node type, depth and EOF.
 * Method ids run 0x3e8 to 0x3f7 (1000 to 1015) and property ids 0x3fc to 0x408 (1020 to 1032).
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.BPINTERFACES10Lib
{
    /// <summary>
    /// Binds to the COM interface with this IID; members take vtable slots in the order declared,
    /// properties included, so reordering them breaks calls.
    /// </summary>
    [ComImport]
    [Guid("300C2196-A2B3-47BA-A7DD-D1CDBF0B8A69")]
    public interface IBPXmlReader
    {
        // Methods
        [DispId(0x3e8), MethodImpl(MethodImplOptions.InternalCall)]
        bool Read();
        /// <summary>
        /// UnmanagedType.Struct on an object return marshals a VARIANT, so the caller receives
        /// whatever .NET type that VARIANT maps to, for example a string for VT_BSTR or an int for
        /// VT_I4.
        /// </summary>
        [DispId(0x3e9), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object ReadElementContentAsObject();
        [DispId(0x3ea), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string ReadElementContentAsString();
        /// <summary>
        /// Returns a 32-bit int.
        /// </summary>
        [DispId(0x3eb), MethodImpl(MethodImplOptions.InternalCall)]
        int ReadElementContentAsLong();
        [DispId(0x3ec), MethodImpl(MethodImplOptions.InternalCall)]
        bool ReadElementContentAsBoolean();
        [DispId(0x3ed), MethodImpl(MethodImplOptions.InternalCall)]
        bool ReadToDescendant([In, MarshalAs(UnmanagedType.BStr)] string Name);
        [DispId(0x3ee), MethodImpl(MethodImplOptions.InternalCall)]
        bool ReadToFollowing([In, MarshalAs(UnmanagedType.BStr)] string Name);
        [DispId(0x3ef), MethodImpl(MethodImplOptions.InternalCall)]
        bool ReadToNextSibling([In, MarshalAs(UnmanagedType.BStr)] string Name);
        [DispId(0x3f0), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetAttribute([In, MarshalAs(UnmanagedType.BStr)] string Name);
        [DispId(0x3f1), MethodImpl(MethodImplOptions.InternalCall)]
        void Close();
        [DispId(0x3f2), MethodImpl(MethodImplOptions.InternalCall)]
        bool MoveToFirstAttribute();
        [DispId(0x3f3), MethodImpl(MethodImplOptions.InternalCall)]
        bool MoveToNextAttribute();
        [DispId(0x3f4), MethodImpl(MethodImplOptions.InternalCall)]
        bool ReadAttributeValue();
        /// <summary>
        /// The name and namespeace are both passed as BSTRs.
        /// </summary>
        [DispId(0x3f5), MethodImpl(MethodImplOptions.InternalCall)]
        bool MoveToAttribute([In, MarshalAs(UnmanagedType.BStr)] string Name, [In, MarshalAs(UnmanagedType.BStr)] string namespeace);
        /// <summary>
        /// The index is passed by value as a 32-bit int.
        /// </summary>
        [DispId(0x3f6), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetAttributeAtIndex([In] int index);
        [DispId(0x3f7), MethodImpl(MethodImplOptions.InternalCall)]
        bool MoveToElement();

        /// <summary>
        /// Each property in this interface is read-only.
        /// </summary>
        [DispId(0x3fc)]
        string Name { [DispId(0x3fc), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// NodeType comes back as a raw int, not an enum, so callers compare integer codes.
        /// </summary>
        [DispId(0x3fd)]
        int NodeType { [DispId(0x3fd), MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(0x3fe)]
        bool IsEmptyElement { [DispId(0x3fe), MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(0x3ff)]
        int Depth { [DispId(0x3ff), MethodImpl(MethodImplOptions.InternalCall)] get; }
        /// <summary>
        /// Each read of IsEOF is a call into the COM object, not a cached value.
        /// </summary>
        [DispId(0x400)]
        bool IsEOF { [DispId(0x400), MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(0x401)]
        string BaseURI { [DispId(0x401), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(0x402)]
        int AttributeCount { [DispId(0x402), MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(0x403)]
        bool HasValue { [DispId(0x403), MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(0x404)]
        string LocalName { [DispId(0x404), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(0x405)]
        string NamespaceURI { [DispId(0x405), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(0x406)]
        string Prefix { [DispId(0x406), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(0x407)]
        string CurrentValue { [DispId(0x407), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// ReadState is likewise a raw int.
        /// </summary>
        [DispId(0x408)]
        int ReadState { [DispId(0x408), MethodImpl(MethodImplOptions.InternalCall)] get; }
    }
}
