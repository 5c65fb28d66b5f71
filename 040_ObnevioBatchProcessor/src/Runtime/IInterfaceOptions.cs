using Obnevio.Collections;

namespace Obnevio.BatchProcessor.Runtime
{
    /// <summary>
    /// The interface options of a tool window.
    /// </summary>
    public interface IInterfaceOptions
    {
        /// <summary>
        /// The key of these options.
        /// </summary>
        string Key { get; }

        /// <summary>
        /// Options come either as a property bag or as XML; the Uses flags tell which one is
        /// filled.
        /// </summary>
        bool UsesPropertyBag { get; }

        PropertyBag InterfaceProperties { get; }

        bool UsesXml { get; }

        string InterfaceOptionsXml { get; }
    }

    /// <summary>
    /// The format a document is passed in.
    /// </summary>
    public enum DocumentFormatType
    {
        /// <summary>
        /// A document is passed as an XML file path, an XML string or a live object.
        /// </summary>
        XmlFile,
        XmlString,
        RealObject,
        // The name the QuickFields output process gives RealObject.
        DocumentObject = RealObject,
    }
}
