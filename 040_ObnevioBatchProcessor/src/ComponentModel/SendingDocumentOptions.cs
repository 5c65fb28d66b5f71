using System;
using System.Xml;

namespace Obnevio.BatchProcessor.ComponentModel;

/// <summary>
/// Processed document disposition options: whether a document replaces (merges into) the one
/// already in the repository or is created anew, and how new and merged documents are versioned.
/// </summary>
[Serializable]
public class SendingDocumentOptions
{
    /// <summary>
    /// Whether the document is merged into the existing one of the same name rather than created.
    /// </summary>
    public bool ReplaceExisting { get; set; }

    public bool VersionNewDocuments { get; set; }

    public bool VersionMergedDocuments { get; set; }

    public string VersionComment { get; set; } = String.Empty;

    /// <summary>
    /// Whether the folders of the document's path must already exist.
    /// </summary>
    public bool ValidateFolderStructure { get; set; }

    /// <summary>
    /// The link type that relates a new document to the existing one of its name (when documents
    /// are not merged); null for none.
    /// </summary>
    public LinkProperties Link { get; set; }

    public void WriteXml(XmlWriter writer, IServiceProvider provider)
    {
        writer.WriteStartElement("SendingDocumentOptions");
        writer.WriteAttributeString("ReplaceExisting", ReplaceExisting.ToString());
        writer.WriteAttributeString("VersionNewDocuments", VersionNewDocuments.ToString());
        writer.WriteAttributeString("VersionMergedDocuments", VersionMergedDocuments.ToString());
        writer.WriteAttributeString("VersionComment", VersionComment ?? String.Empty);
        writer.WriteAttributeString("ValidateFolderStructure", ValidateFolderStructure.ToString());
        if (Link != null)
            Link.WriteXml(writer, provider);
        writer.WriteEndElement();
    }

    public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
    {
        reader.MoveToContent();
        if (reader.Name != "SendingDocumentOptions") return;
        ReplaceExisting = reader.GetAttribute("ReplaceExisting") == Boolean.TrueString;
        VersionNewDocuments = reader.GetAttribute("VersionNewDocuments") == Boolean.TrueString;
        VersionMergedDocuments = reader.GetAttribute("VersionMergedDocuments") == Boolean.TrueString;
        VersionComment = reader.GetAttribute("VersionComment") ?? String.Empty;
        ValidateFolderStructure = reader.GetAttribute("ValidateFolderStructure") == Boolean.TrueString;
        Link = null;
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }
        reader.Read();
        reader.MoveToContent();
        while (reader.NodeType == XmlNodeType.Element)
        {
            if (reader.Name == typeof(LinkProperties).Name)
            {
                Link = new LinkProperties();
                Link.ReadXml(reader, version, provider);
            }
            else
            {
                reader.Skip();
            }
            reader.MoveToContent();
        }
        reader.ReadEndElement();
    }
}
