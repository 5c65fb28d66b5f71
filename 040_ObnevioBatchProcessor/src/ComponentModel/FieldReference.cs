/*
 * Base for references to a metadata field that store the field's id and resolve it to
 * FieldProperties through a repository. The repository comes either from the document class of a
 * session item or from an ISupportConnections service. A design object is created lazily on first
 * use of Design and can be dropped with ClearDesign. ReadXml and WriteXml store the reference as a
 * FieldRef element with Id and, when it resolves, Name attributes, with the design written as a
 * Field child.
 */
using System;
using System.ComponentModel.Design;
using System.Xml;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.Serialization;

namespace Obnevio.BatchProcessor.ComponentModel
{
    public abstract class FieldReference : ILfSerializable
    {
        int referencedId;

        /// <summary>
        /// Null until Design is first read or ReadXml finds a Field child. HasDesign tests it
        /// without creating it, and WriteXml writes a design only when one exists.
        /// </summary>
        BPFieldDesign fieldDesign;

        /// <summary>
        /// Determines the value of the ReferenceType property.
        /// </summary>
        public abstract MetadataReferenceType ReferenceType
        {
            get;
        }

        /// <summary>
        /// Determines the value of the ReferencedId property.
        /// </summary>
        public int ReferencedId
        {
            get => referencedId;
            set => referencedId = value;
        }

        /// <summary>
        /// Determines whether this field reference is pointing to a certain field.
        /// </summary>
        /// <param name="fieldProperties">The selected field properties.</param>
        /// <returns>True if this field reference is pointing to the same group as the specified field properties.</returns>
        public abstract bool IsReferenceTo(FieldProperties fieldProperties);

        public BPFieldDesign Design
        {
            get
            {
                if (fieldDesign == null)
                    fieldDesign = CreateFieldDesignObject();
                return fieldDesign;
            }
        }

        public bool HasDesign => fieldDesign != null;

        public static string GetFieldName(FieldReference reference) => null;

        public static FieldProperties ResolveFieldReference(FieldReference fieldReference, ISessionItem contextSessionItem)
        {
            // Returns null when the document class found for the item does not implement
            // ISupportConnections.
            if (BPManager.Instance.FindDocumentClass(contextSessionItem) is ISupportConnections session)
                return ResolveFieldReference(fieldReference, session.Repository);
            return null;
        }

        public static FieldProperties ResolveFieldReference(FieldReference fieldReference, RepositoryInfo repositoryInformation)
        {
            if (repositoryInformation == null)
                return null;
            string fieldName = GetFieldName(fieldReference);
            // When GetFieldName yields no name, the lookup falls back to ReferencedId.
            if (string.IsNullOrEmpty(fieldName))
                return repositoryInformation.GetField(fieldReference.ReferencedId);
            return repositoryInformation.GetField(fieldName);
        }

        public static FieldProperties ResolveFieldReference(FieldReference fieldReference, IServiceProvider provider)
        {
            // A null provider throws, while a provider with no ISupportConnections service yields
            // null.
            if (provider == null)
                throw ER.NewArgumentNullException("provider");
            if (provider.GetService(typeof(ISupportConnections)) is ISupportConnections connectionService)
            {
                return ResolveFieldReference(fieldReference, connectionService.Repository);
            }
            return null;
        }

        public static FieldProperties ResolveFieldByName(string fieldName, IServiceProvider provider)
        {
            if (provider == null)
                throw ER.NewArgumentNullException("provider");
            // Also returns null when the service has no repository.
            if (provider.GetService(typeof(ISupportConnections)) is ISupportConnections connectionService && connectionService.Repository != null)
            {
                return connectionService.Repository.GetField(fieldName);
            }
            return null;
        }

        public FieldProperties GetFieldProperties(ISessionItem contextSessionItem)
        {
            return ResolveFieldReference(this, contextSessionItem);
        }

        public FieldProperties GetFieldProperties(RepositoryInfo repositoryInformation)
        {
            return ResolveFieldReference(this, repositoryInformation);
        }

        public virtual void ClearDesign()
        {
            fieldDesign = null;
        }

        #region ILfSerializable Members

        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            if (reader.Name == "FieldRef")
            {
                // A missing Id is read as -1. The field is then looked up by its Name attribute,
                // and the id stays -1 if no match is found. Name is absent when the reference was
                // saved unresolved.
                referencedId = XmlUtility.GetAttributeAsInt32(reader, "Id", -1);
                string fieldName = reader.GetAttribute("Name");
                // A null provider throws here, because ResolveFieldByName requires one even when
                // the Name attribute is absent.
                if (referencedId == -1)
                {
                    var properties = ResolveFieldByName(fieldName, provider);
                    if (properties != null)
                        referencedId = properties.Id;
                }
                // The design is written as a Field child element, so only a FieldRef with content
                // has one; the reader ends past FieldRef either way.
                bool isEmpty = reader.IsEmptyElement;
                reader.Read();
                if (!isEmpty)
                {
                    reader.MoveToContent();
                    if (reader.Name == "Field")
                    {
                        fieldDesign = CreateFieldDesignObject();
                        fieldDesign.ReadXml(reader, version, provider);
                    }
                    // Consumes the FieldRef end tag after the design has been read.
                    reader.ReadEndElement();
                }
            }
        }

        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement("FieldRef");
            // Resolving throws on a null provider. A resolved field writes its current Id and Name
            // from the repository in place of the stored id.
            FieldProperties properties = ResolveFieldReference(this, provider);
            if (properties != null)
            {
                XmlUtility.WriteAttributeString(writer, "Id", properties.Id);
                writer.WriteAttributeString("Name", properties.Name);
            }
            else
            {
                XmlUtility.WriteAttributeString(writer, "Id", referencedId);
            }
            if (fieldDesign != null)
            {
                fieldDesign.WriteXml(writer, provider);
            }
            writer.WriteEndElement();
        }
        #endregion

        /// <summary>
        /// Every call returns a new BPFieldDesign, so Design keeps the first one it creates.
        /// </summary>
        protected BPFieldDesign CreateFieldDesignObject()
        {
            return new BPFieldDesign();
        }
    }
}
