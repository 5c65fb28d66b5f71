using System;
using System.ComponentModel.Design;
using System.Xml;
using Obnevio.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Represents the base class for referencing a template
    /// </summary>
    public abstract class TemplateReference : ILfSerializable
    {
        /// <summary>
        /// Holds -1 after ReadXml when the element has no Id and the name cannot be resolved.
        /// </summary>
        private int referencedId;

        /// <summary>
        /// gets a value indicating the type of reference this is
        /// </summary>
        public abstract MetadataReferenceType ReferenceType { get; }

        /// <summary>
        /// gets a value indicating whether the specified template properties is reference by this template reference
        /// </summary>
        /// <param name="templateProperties"></param>
        /// <returns></returns>
        public abstract bool IsReferenceTo(TemplateProperties templateProperties);

        /// <summary>
        /// gets or sets the id that this template references
        /// </summary>
        public int ReferencedId
        {
            get { return this.referencedId; }
            set { this.referencedId = value; }
        }

        /// <summary>
        /// Gets the template name for this template reference, if known
        /// </summary>
        public static string GetTemplateName(TemplateReference reference)
        {
            return null;
        }

        /// <summary>
        /// Resolves the template references
        /// </summary>
        /// <param name="templateReference">The template reference to resolve</param>
        /// <param name="contextSessionItem">The session item to begin the resolution with</param>
        /// <returns></returns>
        public static TemplateProperties ResolveTemplateReference(TemplateReference templateReference, ISessionItem contextSessionItem)
        {
            if (!(BPManager.Instance.FindDocumentClass(contextSessionItem) is ISupportConnections documentClass))
            {
                return null;
            }

            return ResolveTemplateReference(templateReference, documentClass.Repository);
        }

        /// <summary>
        /// Resolves the template references
        /// </summary>
        /// <param name="templateReference"></param>
        /// <param name="repositoryInformation"></param>
        /// <returns></returns>
        public static TemplateProperties ResolveTemplateReference(TemplateReference templateReference, RepositoryInfo repositoryInformation)
        {
            if (repositoryInformation != null)
            {
                string templateName = GetTemplateName(templateReference);
                if (string.IsNullOrEmpty(templateName))
                {
                    return repositoryInformation.GetTemplate(templateReference.ReferencedId);
                }
                else
                {
                    return repositoryInformation.GetTemplate(templateName);
                }
            }

            return null;
        }

        /// <summary>
        /// Resolves the template references
        /// </summary>
        /// <param name="templateReference"></param>
        /// <param name="provider"></param>
        /// <returns></returns>
        public static TemplateProperties ResolveTemplateReference(TemplateReference templateReference, IServiceProvider provider)
        {
            if (provider == null)
            {
                throw ER.NewArgumentNullException("provider");
            }

            if (!(provider.GetService(typeof(ISupportConnections)) is ISupportConnections support))
            {
                return null;
            }

            return ResolveTemplateReference(templateReference, support.Repository);
        }

        /// <summary>
        /// Resolves a template by name
        /// </summary>
        /// <param name="templateName"></param>
        /// <param name="provider"></param>
        /// <returns></returns>
        public static TemplateProperties ResolveTemplateByName(string templateName, IServiceProvider provider)
        {
            if (provider == null)
            {
                throw ER.NewArgumentNullException("provider");
            }

            if (!(provider.GetService(typeof(ISupportConnections)) is ISupportConnections support))
            {
                return null;
            }

            if (support.Repository != null)
            {
                return support.Repository.GetTemplate(templateName);
            }

            return null;
        }

        /// <summary>
        /// Gets the TemplateProperties for this reference
        /// </summary>
        /// <param name="contextSessionItem">The contextual session item that this reference is on.</param>
        /// <returns></returns>
        public TemplateProperties GetTemplateProperties(ISessionItem contextSessionItem)
        {
            return TemplateReference.ResolveTemplateReference(this, contextSessionItem);
        }

        /// <summary>
        /// Gets the template properties for this template reference
        /// </summary>
        /// <param name="repositoryInformation">the context of repository information.</param>
        /// <returns></returns>
        public TemplateProperties GetTemplateProperties(RepositoryInfo repositoryInformation)
        {
            return TemplateReference.ResolveTemplateReference(this, repositoryInformation);
        }

        /// <summary>
        /// Reads the template reference from the specified XmlReader.
        /// </summary>
        /// <param name="reader">The XmlReader to use when reading the object.</param>
        /// <param name="version">The version of the values being read</param>
        /// <param name="provider">The provider to use when resolving a template by name.</param>
        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            if (reader.Name == "TemplateRef")
            {
                this.referencedId = reader.GetAttributeAsInt32("Id", -1);
                string name = reader.GetAttributeAsString("Name", null);
                // An id of -1 means none was stored, so the name is looked up to recover the id;
                // if that fails, -1 stays.
                if (referencedId == -1)
                {
                    TemplateProperties template = ResolveTemplateByName(name, provider);
                    if (template != null)
                    {
                        referencedId = template.Id;
                    }
                }

                // Advances past the element so the caller's next read starts on the following
                // node.
                reader.Read();
            }
        }

        /// <summary>
        /// Writes the template reference to the specified XmlWriter.
        /// </summary>
        /// <param name="writer">The XmlWriter to use when writing the object.</param>
        /// <param name="provider">The provider to use when resolving the current object being written.</param>
        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement("TemplateRef");
            // When the template resolves, both its current id and name are written, so a later
            // load can fall back to the name; otherwise only the stored id is written.
            TemplateProperties properties = TemplateReference.ResolveTemplateReference(this, provider);
            if (properties != null)
            {
                writer.WriteAttributeString("Id", properties.Id);
                writer.WriteAttributeString("Name", properties.Name);
            }
            else
            {
                writer.WriteAttributeString("Id", referencedId);
            }

            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Represents a template reference that is referenced by Id and Name
    /// </summary>
    public class FullTemplateReference : TemplateReference
    {
        private string templateName;

        public FullTemplateReference()
        {

        }

        public FullTemplateReference(string templateName, int templateId)
        {
            this.templateName = templateName;
            this.ReferencedId = templateId;
        }

        public string TemplateName
        {
            get { return this.templateName; }
        }

        public override MetadataReferenceType ReferenceType
        {
            get { return MetadataReferenceType.Full; }
        }

        /// <summary>
        /// Compares names while ignoring case; a null stored name matches only a template whose
        /// name is also null.
        /// </summary>
        public override bool IsReferenceTo(TemplateProperties templateProperties)
        {
            return string.Equals(this.templateName, templateProperties.Name, StringComparison.InvariantCultureIgnoreCase);
        }
    }

    /// <summary>
    /// Represents a template reference that is referenced by Id only
    /// </summary>
    public sealed class DocumentClassTemplateReference : FullTemplateReference
    {
        public DocumentClassTemplateReference() { }

        public DocumentClassTemplateReference(string templateName, int templateId)
            : base(templateName, templateId) { }

        /// <summary>
        /// Compares by id, so a rename keeps the match.
        /// </summary>
        public override bool IsReferenceTo(TemplateProperties templateProperties)
        {
            return templateProperties.Id == this.ReferencedId;
        }
    }

    /// <summary>
    /// Represents a template reference that is referenced by only by name
    /// </summary>
    public sealed class LegacyTemplateReference : FullTemplateReference
    {
        /// <summary>
        /// Reports ByName even though an id is stored.
        /// </summary>
        public LegacyTemplateReference(string templateName, int templateId) : base(templateName, templateId) { }

        public override MetadataReferenceType ReferenceType
        {
            get { return MetadataReferenceType.ByName; }
        }
    }
}
