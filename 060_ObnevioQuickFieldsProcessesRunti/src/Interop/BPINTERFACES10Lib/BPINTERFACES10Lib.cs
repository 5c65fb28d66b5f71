namespace Interop.BPINTERFACES10Lib {
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    
    
    /// <summary>
    /// Embedded interop types are matched to the type library through these GUID and identifier
    /// attributes. Member values must stay equal to the library's, or values exchanged over COM
    /// lose their meaning.
    /// </summary>
    [CompilerGeneratedAttribute()]
    [GuidAttribute("ABFC212F-CCAD-400E-A52C-7DBBA40C13AC")]
    [TypeIdentifierAttribute("9AC2FAE8-A9D6-4A57-A2E0-2D50ECD90524", "Interop.BPINTERFACES10Lib.BPProcessMode")]
    public enum BPProcessMode {
        
        /// <summary>
        /// Each non-zero mode is a single bit, so modes combine without loss. For example, Silent
        /// with Test is 1 | 8 = 9.
        /// </summary>
        bpProcessModeNone = 0,
        
        bpProcessModeSilent = 1,
        
        bpProcessModeUnattended = 2,
        
        bpProcessModeDebug = 4,
        
        bpProcessModeTest = 8,
    }
    
    [CompilerGeneratedAttribute()]
    [GuidAttribute("48B8C784-4B57-472A-9FA1-4C6B388093B5")]
    [TypeIdentifierAttribute("9AC2FAE8-A9D6-4A57-A2E0-2D50ECD90524", "Interop.BPINTERFACES10Lib.BPAnnotationTypeEx")]
    public enum BPAnnotationTypeEx {
        
        /// <summary>
        /// Values are not consecutive: 0, 2, 4, 6, then 8 through 18. Casting any other integer
        /// yields an unnamed value.
        /// </summary>
        bpHighlight = 0,
        
        bpBlackout = 2,
        
        bpStrikeout = 4,
        
        bpUnderline = 6,
        
        bpStickyNote = 8,
        
        bpAttachment = 9,
        
        bpTextbox = 10,
        
        bpBitmap = 11,
        
        bpLine = 12,
        
        bpRectangle = 13,
        
        bpPolygon = 14,
        
        bpCallout = 15,
        
        bpStamp = 16,
        
        bpFreehand = 17,
        
        bpUnknown = 18,
    }
    
    /// <summary>
    /// Rotate to degrees rotation.
    /// </summary>
    [CompilerGeneratedAttribute()]
    [GuidAttribute("CAE29359-8C0F-48DF-A3B9-318C8131E643")]
    [TypeIdentifierAttribute("9AC2FAE8-A9D6-4A57-A2E0-2D50ECD90524", "Interop.BPINTERFACES10Lib.BPRotation")]
    public enum BPRotation {
        
        /// <summary>
        ///0 degrees.
        ///</summary>
        BPRotate0 = 0,
        
        /// <summary>
        ///90 degrees.
        ///</summary>
        BPRotate90 = 90,
        
        /// <summary>
        ///180 degrees.
        ///</summary>
        BPRotate180 = 180,
        
        /// <summary>
        ///270 degrees.
        ///</summary>
        BPRotate270 = 270,
    }
    
    /// <summary>
    /// The process types as defined at the project level.
    /// </summary>
    [CompilerGeneratedAttribute()]
    [GuidAttribute("E8E47AA8-4E20-4C6A-84BB-D17DE4A549A0")]
    [TypeIdentifierAttribute("9AC2FAE8-A9D6-4A57-A2E0-2D50ECD90524", "Interop.BPINTERFACES10Lib.BPProcessTypeEnum")]
    public enum BPProcessTypeEnum {
        
        /// <summary>
        ///No process.
        ///</summary>
        bpUnknownProcess = 0,
        
        /// <summary>
        ///Engine process.
        ///</summary>
        bpEngineProcess6 = 600,
        
        /// <summary>
        ///Extraction process.
        ///</summary>
        bpExtractionProcess6 = 601,
        
        /// <summary>
        ///Enhancement process.
        ///</summary>
        bpEnhancementProcess6 = 602,
        
        /// <summary>
        ///Form process.
        ///</summary>
        bpFormProcess6 = 603,
        
        /// <summary>
        ///Output process.
        ///</summary>
        bpOutputProcess6 = 699,
        
        /// <summary>
        ///Engine process.
        ///</summary>
        bpEngineProcess = 700,
        
        /// <summary>
        ///Extraction process.
        ///</summary>
        bpExtractionProcess = 701,
        
        /// <summary>
        ///Enhancement process.
        ///</summary>
        bpEnhancementProcess = 702,
        
        /// <summary>
        ///Identification process.
        ///</summary>
        bpIdentificationProcess = 703,
        
        /// <summary>
        ///Any process.
        ///</summary>
        bpProcess = 798,
        
        /// <summary>
        ///Output process.
        ///</summary>
        bpOutputProcess = 799,
    }
    
    [CompilerGeneratedAttribute()]
    [GuidAttribute("625DA75D-047A-4436-A16B-E8458E9DF6CF")]
    [TypeIdentifierAttribute("9AC2FAE8-A9D6-4A57-A2E0-2D50ECD90524", "Interop.BPINTERFACES10Lib.BPStatusMessageType")]
    public enum BPStatusMessageType {
        
        /// <summary>
        /// Numbering starts at 1, so the default value 0 matches no named member.
        /// </summary>
        bpStatusTypeError = 1,
        
        bpStatusTypeWarning = 2,
        
        bpStatusTypeInformation = 3,
    }
    
    [CompilerGeneratedAttribute()]
    [GuidAttribute("6A1C0A6F-0934-4535-9C48-30F110D74800")]
    [TypeIdentifierAttribute("9AC2FAE8-A9D6-4A57-A2E0-2D50ECD90524", "Interop.BPINTERFACES10Lib.BPTokenDataType")]
    public enum BPTokenDataType {
        
        /// <summary>
        ///Undefined or unknown data type.
        ///</summary>
        bpTokenDataTypeUndefined = 0,
        
        /// <summary>
        ///2-byte integer.
        ///</summary>
        bpTokenDataTypeShort = 1,
        
        /// <summary>
        ///4-byte integer.
        ///</summary>
        bpTokenDataTypeLong = 2,
        
        /// <summary>
        ///String data type.
        ///</summary>
        bpTokenDataTypeString = 3,
        
        /// <summary>
        ///Date value in normal short date format.
        ///</summary>
        bpTokenDataTypeDate = 4,
        
        /// <summary>
        ///Date and time value in normal date/time format.
        ///</summary>
        bpTokenDataTypeDateTime = 5,
        
        bpTokenDataTypeCurrency = 6,
        
        /// <summary>
        ///Array of values of same type.
        ///</summary>
        bpTokenDataTypeArray = 7,
        
        bpTokenDataTypeBoolean = 8,
    }
    
    /// <summary>
    /// The verification status of a token.
    /// </summary>
    [CompilerGeneratedAttribute()]
    [GuidAttribute("D450081D-867D-4B6E-A1D9-77869B218CF7")]
    [TypeIdentifierAttribute("9AC2FAE8-A9D6-4A57-A2E0-2D50ECD90524", "Interop.BPINTERFACES10Lib.BPTokenVerificationStatus")]
    public enum BPTokenVerificationStatus {
        
        /// <summary>
        ///The token is verified for use by the QuickFields.
        ///</summary>
        bpTokenStatusVerified = 0,
        
        /// <summary>
        ///The token is not verified.
        ///</summary>
        bpTokenStatusUnverified = 1,
    }
    
    /// <summary>
    /// Contains the fields, properties, and methods specific to annotation process files
    /// (BXA) documents.
    /// </summary>
    [TypeIdentifierAttribute()]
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
