namespace Obnevio.DocumentServices
{
    using System.Xml;

    /// <summary>
    /// The version groups of the briefcase (vergrp.xml). An import package carries no version groups, so the
    /// table holds only its empty versiongroups element, as VolumeMaker also writes it.
    /// </summary>
    internal class VersionGroupTable : Table
    {
        public VersionGroupTable(TableManager tableManager, string name)
            : base(tableManager, name)
        {
            content.AppendChild(content.CreateXmlDeclaration("1.0", "UTF-8", null));
            XmlElement root = CreateElement("versiongroups");
            AddAttribute(root, null, "version", "version", "1.0");
            content.AppendChild(root);
        }

        public override void Load()
        {
        }
    }
}
