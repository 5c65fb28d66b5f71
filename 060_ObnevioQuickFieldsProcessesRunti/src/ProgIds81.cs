using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Obnevio.QuickFields.Processes.Runtime
{
    // The ProgIDs (and CLSIDs) of the 8.1 generation, which the design-time proxies of
    // Obnevio.QuickFields.Processes and the session's identification steps create: each stands
    // on the built class of the 10 generation, which keeps its own "*10" ProgID.

    [ComVisible(true)]
    [Guid("6107DE8F-2AC2-4a56-B72B-3C377DB5B9C3")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("AutoAnnotate.BPProcessEx.1")]
    [LicenseProvider(typeof(QFLicenseProvider))]
    public class AutoAnnotate81 : AutoAnnotate
    {
    }

    /// <summary>
    /// The bodies stay empty: each class registers its base class under the 8.1 ProgID and CLSID.
    /// Both attribute values must stay fixed, because COM clients create the class by them.
    /// </summary>
    [ComVisible(true)]
    [Guid("D8272107-3EA1-41A2-9412-A884E348E5A0")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("Conditional.BPProcessEx.1")]
    [LicenseProvider(typeof(QFLicenseProvider))]
    public class ConditionalProcess81 : ConditionalProcess
    {
    }

    /// <summary>
    /// ClassInterfaceType.None generates no class interface, so COM clients reach only the
    /// interfaces the base class implements. A member added here is not callable through COM.
    /// </summary>
    [ComVisible(true)]
    [Guid("8253C732-3307-4A9E-ACF1-187CCC4D6545")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("CustomProcess.BPProcessEx.1")]
    [LicenseProvider(typeof(QFLicenseProvider))]
    public class CustomProcess81 : CustomProcess
    {
    }

    /// <summary>
    /// GUID strings parse without regard to case, so the mixed letter case among these GUIDs
    /// changes nothing.
    /// </summary>
    [ComVisible(true)]
    [Guid("01e5fb64-8768-4021-a164-ef993edccc10")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("FixedAnnotation.BPProcessEx.1")]
    [LicenseProvider(typeof(QFLicenseProvider))]
    public class FixedAnnotation81 : FixedAnnotation
    {
    }

    [ComVisible(true)]
    [Guid("BE04441D-9AA6-4cc5-8808-406FE530A893")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("Lookup.BPProcessEx.1")]
    [LicenseProvider(typeof(QFLicenseProvider))]
    public class LookupProcess81 : LookupProcess
    {
    }

    [ComVisible(true)]
    [Guid("9F01FD08-8964-4fcf-91DC-C29F98D9D6E0")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("PatternMatching.BPProcessEx.1")]
    [LicenseProvider(typeof(QFLicenseProvider))]
    public class PatternMatchingProcess81 : PatternMatchingProcess
    {
    }

    [ComVisible(true)]
    [Guid("DCD44466-A370-4eea-8EA7-74057161BD93")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("TextIdentification.BPProcessEx.1")]
    [LicenseProvider(typeof(QFLicenseProvider))]
    public class TextIdentificationProcess81 : TextIdentificationProcess
    {
    }

    /// <summary>
    /// The ProgID keeps its Token name although the class is TextSubstitutionProcess81, since
    /// clients create the class by that ProgID.
    /// </summary>
    [ComVisible(true)]
    [Guid("62FD3AA6-D93F-4daa-879A-9B9CC1EC7698")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("TokenSubstitution.BPProcessEx.1")]
    [LicenseProvider(typeof(QFLicenseProvider))]
    public class TextSubstitutionProcess81 : TextSubstitutionProcess
    {
    }

    [ComVisible(true)]
    [Guid("1583221D-423F-4273-9AB1-D053A25C03B5")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("TokenAggregator.BPProcessEx.1")]
    public class TokenAggregatorProcess81 : TokenAggregatorProcess
    {
    }

    [ComVisible(true)]
    [Guid("D22AAA54-F853-46BE-A60E-DB6F96BAC9C3")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("TokenAssigner.BPProcessEx.1")]
    public class TokenAssignerProcess81 : TokenAssignerProcess
    {
    }

    [ComVisible(true)]
    [Guid("1520DE11-9BAD-4f9b-B814-D8D7F4D2A251")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("TokenIdentifier.BPProcessEx.1")]
    [LicenseProvider(typeof(QFLicenseProvider))]
    public class TokenIdentifier81 : TokenIdentifier
    {
    }

    [ComVisible(true)]
    [Guid("5FA4D1CA-2185-43a1-9742-74DD766A3381")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("TokenVerification.BPProcessEx.1")]
    [LicenseProvider(typeof(QFLicenseProvider))]
    public class TokenVerificationProcess81 : TokenVerificationProcess
    {
    }
}
