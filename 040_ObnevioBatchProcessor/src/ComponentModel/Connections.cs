using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// The saved connection of a document class to a repository: server, repository and user.
    /// The password is never kept in the session.
    /// </summary>
    [Serializable]
    public class ConnectionProfile
    {
        internal const string XmlNamespace = "http:\\obnevio\\quickfields\\connection";

        public string Server { get; set; }
        public string Repository { get; set; }
        public string UserName { get; set; }
        public bool UseWindowsAuthentication { get; set; }

        public bool IsEmpty()
        {
            return String.IsNullOrEmpty(Server) && String.IsNullOrEmpty(Repository);
        }

        public ConnectionInfo ToConnectionInfo()
        {
            return new ConnectionInfo(this);
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("ConnectionProfile", XmlNamespace);
            if (!IsEmpty())
            {
                writer.WriteAttributeString("Server", Server ?? String.Empty);
                writer.WriteAttributeString("Repository", Repository ?? String.Empty);
                writer.WriteAttributeString("User", UserName ?? String.Empty);
                writer.WriteAttributeString("WindowsAuthentication", UseWindowsAuthentication.ToString());
            }
            writer.WriteEndElement();
        }

        public void ReadXml(XmlReader reader)
        {
            reader.MoveToContent();
            if (reader.LocalName != "ConnectionProfile") return;
            Server = reader.GetAttribute("Server");
            Repository = reader.GetAttribute("Repository");
            UserName = reader.GetAttribute("User");
            UseWindowsAuthentication = reader.GetAttribute("WindowsAuthentication") == Boolean.TrueString;
            reader.Skip();
        }

        public override string ToString()
        {
            return IsEmpty() ? String.Empty : String.Format("{0}@{1}", Repository, Server);
        }
    }

    /// <summary>What a connection factory needs to open a repository connection.</summary>
    public class ConnectionInfo
    {
        public ConnectionInfo()
        {
        }

        public ConnectionInfo(ConnectionProfile profile)
        {
            Profile = profile;
        }

        public ConnectionProfile Profile { get; set; }
        public string Password { get; set; }
    }

    /// <summary>Opens connections to a repository; handed in by the program that hosts the session.</summary>
    public interface IConnectionFactory
    {
        IRepositoryInfoProvider CreateRepositoryInformationProvider(ConnectionInfo info);
    }

    /// <summary>Reads the volumes, templates and folders of a connected repository.</summary>
    public interface IRepositoryInfoProvider : IDisposable
    {
        IEnumerable<VolumeProperties> Volumes { get; }
        IList<TemplateProperties> Templates { get; }
        IEnumerable<TagProperties> Tags { get; }
        TemplateProperties RetrieveFullTemplate(TemplateProperties template, bool includeFields, bool includeListValues, IServiceProvider provider);
        string BrowseForFolder(IWin32Window owner);
    }

    /// <summary>An item (document class, destination) that stores into a repository.</summary>
    public interface ISupportConnections
    {
        IConnectionFactory ConnectionFactory { get; }
        ConnectionInfo ConnectionInfo { get; }
        RepositoryInfo Repository { get; }
    }

    /// <summary>
    /// What is known of a repository once connected: its templates (with their fields), volumes and tags.
    /// </summary>
    public class RepositoryInfo
    {
        readonly List<TemplateProperties> templates = new List<TemplateProperties>();
        readonly List<VolumeProperties> volumes = new List<VolumeProperties>();
        readonly List<TagProperties> tags = new List<TagProperties>();

        public string Name { get; set; }
        public IList<TemplateProperties> Templates { get { return templates; } }
        public IList<VolumeProperties> Volumes { get { return volumes; } }
        public IList<TagProperties> Tags { get { return tags; } }

        public TemplateProperties GetTemplate(int id)
        {
            return templates.Find(t => t.Id == id);
        }

        public TemplateProperties GetTemplate(string name)
        {
            return templates.Find(t => String.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public FieldProperties GetField(int id)
        {
            foreach (TemplateProperties template in templates)
                foreach (FieldProperties field in template.Fields)
                    if (field.Id == id) return field;
            return null;
        }

        public FieldProperties GetField(string name)
        {
            foreach (TemplateProperties template in templates)
                foreach (FieldProperties field in template.Fields)
                    if (String.Equals(field.Name, name, StringComparison.OrdinalIgnoreCase)) return field;
            return null;
        }

        public TagProperties GetTag(int id)
        {
            return tags.Find(t => t.Id == id);
        }

        readonly List<StampProperties> stamps = new List<StampProperties>();

        /// <summary>Gets or sets whether the repository keeps stamps every user may put on documents.</summary>
        public bool SupportsPublicStamps { get; set; }

        public IList<StampProperties> Stamps { get { return stamps; } }

        /// <summary>
        /// Returns the repository's copy of a stamp (found by id, else by name), with its image when
        /// asked; null when the repository has no such stamp.
        /// </summary>
        public StampProperties RequestLongTermStamp(StampProperties stamp, bool includeImage)
        {
            if (stamp == null)
                return null;
            StampProperties found = stamps.Find(s => s.Id == stamp.Id) ?? stamps.Find(s => String.Equals(s.Name, stamp.Name, StringComparison.OrdinalIgnoreCase));
            if (found == null)
                return null;
            StampProperties copy = new StampProperties(found.Id, found.Name);
            if (includeImage)
                copy.ImageBytes = found.ImageBytes;
            return copy;
        }
    }

    /// <summary>A stamp kept in a repository.</summary>
    [Serializable]
    public class StampProperties : ObnevioItemProperties
    {
        public StampProperties()
        {
        }

        public StampProperties(int id, string name)
            : base(id, name)
        {
        }

        public byte[] ImageBytes { get; set; }
    }

    /// <summary>Where a document class sends its finished documents.</summary>
    public interface IDestinationProcess : ISessionItem
    {
    }
}
