/*
 * Builds an XML document under a versioned briefcases root; Load adds one briefcase element per
 * LF:briefcase node whose converted target is non-empty, recording that target and the node's
 * folder path.
 */
using System.Xml;
using Obnevio.RepositoryAccess;

namespace Obnevio.DocumentServices
{
	class BriefcaseTable : Table
	{
		public BriefcaseTable(TableManager tableManager, string name) : base(tableManager, name)
		{
			// XmlDocument accepts a declaration only as its first node, so it goes in before the
			// root.
			content.AppendChild(content.CreateXmlDeclaration("1.0", "UTF-8", null));
			XmlElement rTag = CreateElement("briefcases");
			AddAttribute(rTag, null, "version", "version", "1.0");
			content.AppendChild(rTag);
		}

		public override void Load()
		{
			XmlElement root = tableManager.GetRootElement();
			foreach (XmlNode node in tableManager.SelectNodes(root, "//LF:briefcase"))
			{
				string target = ConvertRefFiles(node, null);
				if (!string.IsNullOrEmpty(target))
				{
					XmlElement t = CreateElement("briefcase");
					AddAttribute(t, "ds_path", GetRelativePath(node));
					AddAttribute(t, "ds_external", target);
					content.DocumentElement.AppendChild(t);
				}
			}
		}

		/// <summary>
		/// Climbs through ancestors, merging each folder's name attribute, until a toc node or a
		/// null parent ends the walk.
		/// </summary>
		public string GetRelativePath(XmlNode n)
		{
			if (n == null)
				return "";
			else if (n.LocalName == "toc")
				return "\\";
			else if (n.LocalName == "folder")
			{
				XmlAttribute a = n.Attributes["name"];
				return EntryPath.Merge("\\" + a.Value, GetRelativePath(n.ParentNode));
			}
			else
				return GetRelativePath(n.ParentNode);
		}
	}
}
