/*
 * Holds the settings for documents that no rule identifies: a document name, a folder, a template,
 * a volume, a connection profile and two flags. ReadXml and WriteXml move these settings into and
 * out of an UnidentifiedDocumentSettings element that wraps a single Document element. Clone
 * builds an independent copy, so editing the copy leaves the original unchanged.
 */
using System;
using System.Xml;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.QuickFields.Runtime;
using Obnevio.Serialization;
using Obnevio.BatchProcessor;

namespace Obnevio.QuickFields
{
    public class SessionUnidentifiedDocumentsSettings : ICloneable, ISessionXmlSerialize, ILfSerializable
    {
        private bool isConfigured = false;

        private bool useProfile = false;
       
        private string documentName = String.Empty;
        /// <summary>
        /// An unset or empty name reads back as Resources.DefaultDocName, while the backing field
        /// keeps the empty value.
        /// </summary>
        public string DocumentName
        {
            get
            {
                if (string.IsNullOrEmpty(documentName))
                    return Resources.DefaultDocName;
                return documentName;
            }
            set
            {
                documentName = value;
            }
        }

        private SessionConnectionProfile profile = new SessionConnectionProfile();
        public SessionConnectionProfile ConnectionProfile
        {
            get { return profile; }
        }

        private VolumeProperties volume = new VolumeProperties();
        public VolumeProperties Volume
        {
            get { return volume; }
            set { volume = value; }
        }

        private string folder = string.Empty;
        public string Folder
        {
            get { return folder; }
            set { folder = value; }
        }

        private TemplateProperties template = new TemplateProperties();
        public TemplateProperties Template
        {
            get { return template; }
            set { template = value; }
        }

        public bool IsConfigured
        {
            get { return isConfigured; }
            set { isConfigured = value; }
        }

        public bool UseProfile
        {
            get { return useProfile; }
            set { useProfile = value; }
        }

        #region ISessionXmlSerialize Members

        /// <summary>
        /// Does nothing unless the reader is already positioned on UnidentifiedDocumentSettings.
        /// Its steps must mirror the order used by WriteXml.
        /// </summary>
        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            if (reader.Name == "UnidentifiedDocumentSettings")
            {
                isConfigured = XmlUtility.GetAttributeAsBoolean(reader, "IsConfigured", false);
                useProfile = XmlUtility.GetAttributeAsBoolean(reader, "UseProfile", false);

                // Moves from the outer element onto Document so that its Name and FolderPath
                // attributes can be read.
                reader.Read();

                documentName = reader.GetAttribute("Name");
                folder = reader.GetAttribute("FolderPath");

                // Steps into Document's first child, where the template's XML must start; template
                // and volume are then read in that order.
                reader.Read();

                template.ReadXml(reader, version, provider);
                volume.ReadXml(reader, version, provider);

                // WriteXml always writes a profile, but reading treats it as optional, so XML that
                // lacks one still loads.
                if (reader.Name == "ConnectionProfile")
                {
                    profile.ReadXml(reader);
                }
                
                // Closes Document and then the outer element, leaving the reader after the whole
                // block.
                reader.ReadEndElement();
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Writes the raw documentName field, so an unset name is saved as an empty Name attribute
        /// rather than as the default.
        /// </summary>
        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement("UnidentifiedDocumentSettings");

            XmlUtility.WriteAttributeString(writer, "IsConfigured", this.isConfigured);
            XmlUtility.WriteAttributeString(writer, "UseProfile", this.useProfile);

            writer.WriteStartElement("Document");

            writer.WriteAttributeString("Name", this.documentName);
            writer.WriteAttributeString("FolderPath", this.folder);

            template.WriteXml(writer, provider);
            volume.WriteXml(writer, provider);
            profile.WriteXml(writer);

            writer.WriteEndElement();//Document
            writer.WriteEndElement();
        }

        #endregion

        #region ICloneable Members
        /// <summary>
        /// The connection profile is copied through its copy constructor. Because DocumentName goes
        /// through its getter, an empty name arrives in the copy as the default name.
        /// </summary>
        public virtual SessionUnidentifiedDocumentsSettings Clone()
        {
            SessionUnidentifiedDocumentsSettings clone = new SessionUnidentifiedDocumentsSettings()
            {
                profile = new SessionConnectionProfile(this.profile),
                DocumentName = this.DocumentName,
                Folder = this.Folder,
                IsConfigured = this.IsConfigured,
                UseProfile = this.UseProfile
            };

            // The clone's own template and volume objects get these values one by one, so the
            // clone does not share them with the original.
            clone.Template.Name = this.Template.Name;
            clone.Template.Id = this.Template.Id;
            clone.Template.User = this.Template.User;
            clone.Volume.Name = this.Volume.Name;
            clone.Volume.Id = this.Volume.Id;
            clone.Volume.Repository = this.Volume.Repository;

            return clone;
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }
        #endregion
    }
}
