/*
 * Base for the export tables, each holding its own XmlDocument whose elements live in the cr
 * namespace under the LF prefix. Subclasses build rows with CreateElement and the AddAttribute
 * helpers. Reading of the import package goes through the TableManager, whose LF prefix maps to a
 * different namespace. Select and SelectSingle query only this table's own content.
 * ConvertRefFiles resolves file references from import nodes and reports problems as warnings
 * through the manager instead of throwing.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml;
using Obnevio.DocumentServices;

namespace Obnevio.DocumentServices
{
    internal abstract class Table
    {
        protected XmlDocument content;
        protected TableManager tableManager;
        protected string name;
        /// <summary>
        /// Resolves the LF prefix for Select and SelectSingle against this table's output
        /// namespace, not the import namespace.
        /// </summary>
        protected XmlNamespaceManager contentNs;

        /// <summary>
        /// Load this table with data from the import package.
        /// </summary>
        public abstract void Load();

        public Table(TableManager tableManager, string name)
        {
            this.content = new XmlDocument();
            this.content.PreserveWhitespace = true;
            this.contentNs = new XmlNamespaceManager(content.NameTable);
            this.contentNs.AddNamespace("LF",
                "http://docservices.example/namespaces/cr/");
            this.tableManager = tableManager;
            this.name = name;
        }

        /// <summary>
        /// Name of this table.
        /// </summary>
        public string GetName()
        {
            return name;
        }

        /// <summary>
        /// Content of this table.
        /// </summary>
        public XmlDocument GetDocument()
        {
            return content;
        }

        public XmlNodeList Select(String xpath)
        {
            // Queries must use the LF prefix for table elements, such as //LF:tag, because in
            // XPath an unprefixed name only matches elements with no namespace.
            return this.content.SelectNodes(xpath, contentNs);
        }
        public XmlNode SelectSingle(String xpath)
        {
            return this.content.SelectSingleNode(xpath, contentNs);
        }

        protected XmlElement CreateElement(string localName)
        {
            return content.CreateElement("LF", 
                localName,
                "http://docservices.example/namespaces/cr/");
        }

        protected void IssueWarning(XmlNode node, string message, Exception e)
        {
            tableManager.IssueWarning(node, message, e);
        }

        /// <summary>
        /// Generate a temporary file name
        /// </summary>
        /// <returns>a new temporary file name</returns>
        protected string GetTempFile()
        {
            return GetTempFile(null);
        }

        /// <summary>
        /// Generate a temporary file name with a given extension
        /// </summary>
        /// <param name="extension">required file extension</param>
        /// <returns>a new temporary file name</returns>
        protected string GetTempFile(String extension)
        {
            return tableManager.GetTempFile(extension);
        }

        protected void AddAttribute(XmlElement root, String name, String value)
        {
            // Attributes are created without a namespace, so later lookups use the plain name,
            // such as node.Attributes["tag_id"].
            XmlAttribute attr = content.CreateAttribute(name);
            attr.Value = value;
            root.Attributes.Append(attr);
        }

        protected void AddAttribute(XmlElement root, XmlAttributeCollection attrs,
            String importName, String exportName, String defaultValue)
        {
            XmlAttribute attr = content.CreateAttribute(exportName);
            // A null collection or an absent source attribute falls back to the default, while a
            // present but empty attribute is copied as empty.
            if ((attrs == null) || (attrs[importName] == null))
                attr.Value = defaultValue;
            else
                attr.Value = attrs[importName].Value;
            root.Attributes.Append(attr);
        }

        protected void AddAttribute(XmlElement root, XmlAttributeCollection attrs,
            String importName, String exportName)
        {
            AddAttribute(root, attrs, importName, exportName, "");
        }

        protected void AddAttributeIfExisting(XmlElement root,
            XmlAttributeCollection attrs, String importName, String exportName)
        {
            // Unlike the defaulting overloads, nothing is appended when the source attribute is
            // absent, so the output element simply lacks it.
            XmlAttribute attr = content.CreateAttribute(exportName);
            if (attrs == null || attrs[importName] == null)
                return;
            attr.Value = attrs[importName].Value;
            root.Attributes.Append(attr);
        }

        protected string ConvertRefFiles(XmlNode node, String basePath)
        {
            try
            {
                String target = null;

                //get the fileref element from the passed-in node
                XmlNode fileref = tableManager.SelectSingleNode(node,
                    "child::LF:fileref");
                // With no fileref child the method returns null without a warning, while a fileref
                // lacking a ref attribute throws inside the try and ends as a warning.
                if (fileref != null)
                {
                    //use fileref relative to basePath if basePath is not null
                    if (String.IsNullOrEmpty(basePath))
                        target = fileref.Attributes["ref"].Value;
                    else
                    {
                        // Path.Combine returns the ref itself when it is rooted, so the
                        // containment check below is what rejects absolute references and ones
                        // that climb out of basePath.
                        target = Path.Combine(basePath,
                            fileref.Attributes["ref"].Value);
                        if (!IsWithinFolder(basePath, target))
                            throw new UnauthorizedAccessException();
                    }
                    if (!File.Exists(target))
                        throw new FileNotFoundException();
                    return target;
                }
            }
            catch (Exception e)
            {
                // Every failure, including a missing file or a reference outside basePath, raises
                // one warning through the manager, and the method then returns null.
                IssueWarning(node, Properties.Resources.ERR_IMPENG_EXFILE, e);
            }
            return null;
        }

        private static bool IsWithinFolder(string folder, string path)
        {
            string folderFull = Path.GetFullPath(folder);
            // The trailing separator stops prefix matches on sibling folders; for example, the
            // folder C:\data would otherwise accept C:\database\x.
            if (!folderFull.EndsWith(Path.DirectorySeparatorChar.ToString())
                && !folderFull.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                folderFull += Path.DirectorySeparatorChar;
            string pathFull = Path.GetFullPath(path);
            // The comparison is ordinal and ignores case, so c:\DATA\a counts as inside C:\data.
            return pathFull.StartsWith(folderFull, StringComparison.OrdinalIgnoreCase);
        }

        protected void AddAttribute(XmlElement root, XmlAttributeCollection attrs,
            String importName, String exportName, bool defaultValue)
        {
            XmlAttribute attr = content.CreateAttribute(exportName);
            bool value = defaultValue;
            // XmlConvert.ToBoolean accepts true, false, 1 and 0 and throws FormatException on
            // other text such as "yes"; the result is written as "1" or "0".
            if (attrs != null && attrs[importName] != null)
                value = XmlConvert.ToBoolean(attrs[importName].Value);
            attr.Value = value ? "1" : "0";
            root.Attributes.Append(attr);
        }
    }
}
