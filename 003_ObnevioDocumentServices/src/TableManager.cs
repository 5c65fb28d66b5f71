/*
 * Coordinates the import: it owns the import package document, a repository session and a fixed
 * array of seven tables. It offers lookups and inserts that the tables and other callers use
 * during conversion. MakeTables must run before any query, contains or insert method, because
 * those index the array by position: 0 fields and templates, 1 tags, 2 stamps, 3 link types, 4
 * version groups, 5 entries, 6 briefcases. The Contains methods search table content already
 * built, while the Insert methods fetch an item through the session and append it to the matching
 * table. Warnings and new temporary file names reach subscribers through two events.
 */
using System;
using System.Linq;
using System.Xml;
using Obnevio.RepositoryAccess;
using Obnevio.DocumentServices;

namespace Obnevio.DocumentServices
{
    internal class TableManager
    {
        /// <summary>
        /// Here LF maps to the import engine namespace and is used only to read the import package;
        /// the tables query their own content with a separate mapping.
        /// </summary>
        private XmlNamespaceManager manager;
        private XmlDocument importXml;
        private ISession session;
        private Table[] tables;

        public TableManager(XmlDocument xmlDoc, ISession session)
        {
            this.importXml = xmlDoc;
            this.session = session;
            this.manager = new XmlNamespaceManager(xmlDoc.NameTable);
            this.manager.AddNamespace("LF",
                "http://docservices.example/namespaces/importengine");
        }

        /// <summary>
        /// Both events are raised synchronously, and with no subscriber a warning or temp file
        /// notice is dropped.
        /// </summary>
        public event WarningOccurs Warning;
        public event TempFileCreated NewTempFile;

        /// <summary>
        /// Folder conflict action for the import package.
        /// </summary>
        public Obnevio.RepositoryAccess.FolderConflictStrategy FolderConflictAction
        {
            get
            {
                // Before MakeTables the array is null and the default is returned; afterwards the
                // entry table at index 5 decides.
                if (tables != null && tables.Length > 0)
                    return ((EntryTable)tables[5]).FolderConflictAction;
                else
                    return FolderConflictStrategy.DoNotOverwrite;
            }
        }

        public DocumentConflictStrategy DocumentConflictAction
        {
            get
            {
                // Follows the same rule as FolderConflictAction, with Rename as the default before
                // MakeTables.
                if (tables != null && tables.Length > 0)
                    return ((EntryTable)tables[5]).DocumentConflictAction;
                else
                    return DocumentConflictStrategy.Rename;
            }
        }

        public void MakeTables()
        {
            // The positions are fixed, and the other methods cast by position, so reordering this
            // array would break those casts.
            tables = new Table[7];
            tables[0] = new FieldTable(this, "prop.xml");
            tables[1] = new TagTable(this, "tag.xml");
            tables[2] = new StampTable(this, "stamp.xml");
            tables[3] = new LinkTypeTable(this, "link.xml");
            tables[4] = new VersionGroupTable(this, "vergrp.xml");
            tables[5] = new EntryTable(this, "toc.xml");
            tables[6] = new BriefcaseTable(this, null);

            // Every table is constructed before any is loaded, so a Load that calls back into this
            // manager finds every slot filled, as TagTable.Load does through ContainsTag. Tables
            // earlier in the array are already loaded when later ones run.
            for (int i = 0; i < tables.Length; i++)
                tables[i].Load();
        }

        public Table[] QueryTables()
        {
            return tables;
        }

        public ElectFileItem[] QueryEFiles()
        {
            //search edoc(@storeid), altedoc(@storeid) and ann(@attach_storeid) elements
            XmlNodeList list = ((EntryTable)tables[5]).Select(
                "//LF:edoc[@storeid] | //LF:altedoc[@storeid] | //LF:ann[@attach_storeid]");

            // The union returns nodes in document order, and ann elements supply their
            // attach_storeid instead of storeid.
            ElectFileItem[] items = new ElectFileItem[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                string storeid = "0";
                string externalPath = null;
                XmlNode node = list[i];
                if (node.LocalName == "edoc")
                {
                    storeid = node.Attributes["storeid"].Value;
                    externalPath = node.Attributes["ds_external"] == null ? null : node.Attributes["ds_external"].Value;
                }
                else if (node.LocalName == "altedoc")
                {
                    storeid = node.Attributes["storeid"].Value;
                    externalPath = node.Attributes["ds_external"] == null ? null : node.Attributes["ds_external"].Value;
                }
                else if (node.LocalName == "ann")
                {
                    storeid = node.Attributes["attach_storeid"].Value;
                    externalPath = node.Attributes["ds_external"] == null ? null : node.Attributes["ds_external"].Value;
                }

                // XmlConvert.ToInt32 throws FormatException for a store id that is not an integer,
                // and ds_external is optional and becomes null when absent.
                items[i] = new ElectFileItem
                {
                    ExternalPath = externalPath,
                    StoreId = XmlConvert.ToInt32(storeid)
                };
            }

            return items;
        }

        public PageItem[] QueryPages()
        {
            // Only pg elements that carry a storeid are returned, and each absent ds_external
            // attribute maps to null.
            XmlNodeList list = ((EntryTable)tables[5]).Select("//LF:pg[@storeid]");
            PageItem[] items = new PageItem[list.Count];

            for (int i = 0; i < list.Count; i++)
            {
                XmlNode node = list[i];
                String storeid = node.Attributes["storeid"].Value;
                XmlAttribute imageExternal = node.Attributes["ds_external_image"];
                XmlAttribute textExternal = node.Attributes["ds_external_text"];
                XmlAttribute locationExternal = node.Attributes["ds_external_location"];
                XmlAttribute textBegin = node.Attributes["ds_text_begin"];
                XmlAttribute textEnd = node.Attributes["ds_text_end"];
                // Missing text offsets become -1; for example, a page without ds_text_begin gets
                // TextBegin -1 while its other fields are read normally.
                items[i] = new PageItem
                {
                    StoreId = XmlConvert.ToInt32(storeid),
                    ExternalImage = imageExternal == null ? null : imageExternal.Value,
                    ExternalText = textExternal == null ? null : textExternal.Value,
                    ExternalLocation = locationExternal == null ? null : locationExternal.Value,
                    TextBegin = textBegin == null ? -1 : XmlConvert.ToInt64(textBegin.Value),
                    TextEnd = textEnd == null ? -1 : XmlConvert.ToInt64(textEnd.Value)
                };
            }

            return items;
        }

        public BriefcaseItem[] QueryBriefcases()
        {
            // Both ds_external and ds_path are optional and become null when absent.
            XmlNodeList list = ((BriefcaseTable)tables[6]).Select("//LF:briefcase");
            BriefcaseItem[] items = new BriefcaseItem[list.Count];

            for (int i = 0; i < list.Count; i++)
            {
                XmlNode node = list[i];
                XmlAttribute externalPath = node.Attributes["ds_external"];
                XmlAttribute targetFolder = node.Attributes["ds_path"];
                items[i] = new BriefcaseItem
                {
                    ExternalPath = externalPath == null ? null : externalPath.Value,
                    TargetFolder = targetFolder == null ? null : targetFolder.Value
                };
            }

            return items;
        }

        public BriefcaseFieldMatchStrategy QueryFieldMatchStrategy(String fieldName)
        {
            XmlNodeList list = ((FieldTable)tables[0]).Select("//LF:prop");
            foreach (XmlNode node in list)
            {
                XmlAttribute nameAttr = node.Attributes["name"];
                // Names are matched ignoring case under the current culture; a matching prop
                // without ds_on_conflict is passed over and the search continues.
                if (nameAttr != null
                    && String.Compare(fieldName, nameAttr.Value, true) == 0)
                {
                    XmlAttribute conflictAction
                        = node.Attributes["ds_on_conflict"];
                    if (conflictAction != null)
                        return ConflictActionFromString(conflictAction.Value);
                }
            }

            // With no usable match the result is Rename, whereas a present but unrecognised
            // ds_on_conflict value maps to Merge in ConflictActionFromString.
            return BriefcaseFieldMatchStrategy.Rename;
        }

        public BriefcaseTemplateMatchStrategy QueryTemplateMatchStrategy(String psetName)
        {
            // Templates are the pset elements in the same field table, matched by the same rules
            // as QueryFieldMatchStrategy.
            XmlNodeList list = ((FieldTable)tables[0]).Select("//LF:pset");
            foreach (XmlNode node in list)
            {
                XmlAttribute nameAttr = node.Attributes["name"];
                if (nameAttr != null
                    && String.Compare(psetName, nameAttr.Value, true) == 0)
                {
                    XmlAttribute conflictAction = node.Attributes["ds_on_conflict"];
                    if (conflictAction != null)
                        return TemplateConflictActionFromString(conflictAction.Value);
                }
            }

            return BriefcaseTemplateMatchStrategy.Rename;
        }

        public int ContainsLinkType(String sourceLabel, string targetLabel)
        {
            //matching by name in a case-insensitive manner
            XmlNodeList list = ((LinkTypeTable)tables[3]).Select("//LF:linktype");
            foreach (XmlNode node in list)
            {
                XmlAttribute src = node.Attributes["src"];
                XmlAttribute dest = node.Attributes["dest"];
                if (src != null && dest != null
                    && String.Compare(src.Value, sourceLabel, true) == 0
                    && String.Compare(dest.Value, targetLabel, true) == 0)
                {
                    // The first linktype whose src and dest both match is returned; an id
                    // attribute that is missing or not an integer throws.
                    return XmlConvert.ToInt32(node.Attributes["id"].Value);
                }
            }
            // Zero means no pair matched both labels.
            return 0;
        }

        public int InsertLinkType(String sourceLabel, string targetLabel)
        {
            //get target LinkTypeTable
            LinkTypeTable target = (LinkTypeTable)tables[3];

            //search repository for matches - comparing in case-insensitive manner
            StringComparer comp = StringComparer.InvariantCultureIgnoreCase;
            // The repository is scanned until the first pair whose labels both match ignoring case
            // under the invariant culture. The using block disposes the reader even on the early
            // return, and the table's own return value is passed back.
            using (EntryLinkTypeInfoReader reader = EntryLinkType.EnumAll(this.session))
            {
                foreach (EntryLinkTypeInfo info in reader)
                {
                    if (comp.Compare(info.SourceLabel, sourceLabel) == 0
                        && comp.Compare(info.TargetLabel, targetLabel) == 0)
                    {
                        //add to link type table
                        return target.InsertItem(info);
                    }
                }
            }

            // Zero is returned when the repository has no link type with these labels.
            return 0;
        }

        public bool ContainsField(String fieldName)
        {
            //matching by name in a case-insensitive manner
            XmlNodeList list = ((FieldTable)tables[0]).Select("//LF:prop");
            foreach (XmlNode node in list)
            {
                XmlAttribute nameAttr = node.Attributes["name"];
                // Returns on the first prop whose name equals fieldName ignoring case, and a prop
                // without a name never matches.
                if (nameAttr != null
                    && String.Compare(fieldName, nameAttr.Value, true) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        public String InsertField(String field)
        {
            try
            {
                FieldTable target = (FieldTable)tables[0];
                // Only repository error code 9016 becomes a null result; other repository errors
                // and every other exception propagate.
                FieldInfo info = Field.GetInfo(field, session);
                target.InsertItem(info);
                return field;
            }
            catch (ObnevioRepositoryException e)
            {
                if (e.ErrorCode == 9016)
                    return null;
                else
                    throw e;
            }
        }

        public bool ContainsTemplate(String templateName)
        {
            //matching by name in a case-insensitive manner
            XmlNodeList list = ((FieldTable)tables[0]).Select("//LF:pset");
            foreach (XmlNode node in list)
            {
                XmlAttribute nameAttr = node.Attributes["name"];
                if (nameAttr != null
                    && String.Compare(templateName, nameAttr.Value, true) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        public String InsertTemplate(String template)
        {
            try
            {
                FieldTable target = (FieldTable)tables[0];
                TemplateInfo info = Template.GetInfo(template, session);
                target.InsertItem(info);
                return template;
            }
            catch (ObnevioRepositoryException e)
            {
                // Follows the same pattern as InsertField, with 9015 as the code that yields null.
                if (e.ErrorCode == 9015)
                    return null;
                else
                    throw e;
            }
        }

        public int ContainsStamp(String stampName)
        {
            //find a matching stamp in the stamp table
            XmlNodeList list = ((StampTable)tables[2]).Select("//LF:stamp");
            foreach (XmlNode node in list)
            {
                XmlAttribute attr = node.Attributes["stampName"];
                // Stamp ids start at 1, so a result of 0 can only mean that no stamp of this name
                // is in the table.
                if (attr != null && String.Compare(stampName, attr.Value, true) == 0)
                {
                    return XmlConvert.ToInt32(node.Attributes["stampId"].Value);
                }
            }
            return 0;
        }

        public int InsertStamp(String stampName)
        {
            StampTable target = (StampTable)tables[2];
            // The personal base is searched first; only error 9096 moves on to the public base,
            // and any other repository error ends the call.
            try
            {
                //find a matching stamp in the personal info base
                StampInfo stamp = Stamp.GetInfoPersonal(stampName, session);
                return target.InsertItem(stamp);
            }
            catch (ObnevioRepositoryException e)
            {
                if (e.ErrorCode != 9096)
                    throw e;
            }
            try
            {
                //find a matching stamp in admin info base
                StampInfo stamp = Stamp.GetInfoPublic(stampName, session);
                return target.InsertItem(stamp);
            }
            catch (ObnevioRepositoryException e)
            {
                if (e.ErrorCode != 9096)
                    throw e;
            }
            // Zero is returned only when both lookups failed with 9096.
            return 0;
        }


        public int ContainsTag(String tagName)
        {
            //matching by name - case-insensitive
            XmlNodeList list = ((TagTable)tables[1]).Select("//LF:tag");
            foreach (XmlNode tagNode in list)
            {
                XmlAttribute attr = tagNode.Attributes["tag_name"];
                // Tag ids start at 1, so 0 means the tag is absent, which TagTable.Load relies on
                // with its <= 0 test.
                if (attr != null && String.Compare(attr.Value, tagName, true) == 0)
                {
                    return XmlConvert.ToInt32(tagNode.Attributes["tag_id"].Value);
                }
            }
            return 0;
        }

        public bool IsTagAuthorized(int tagId)
        {
            TagTable table = (TagTable)tables[1];
            // The invariant culture keeps the id as plain digits; for example, 7 gives
            // //LF:tag[@tag_id=7], which XPath compares numerically with the attribute.
            String xpath = String.Format(
                System.Globalization.CultureInfo.InvariantCulture,
                "//LF:tag[@tag_id={0}]", tagId);
            XmlNode node = table.SelectSingle(xpath);
            if (node == null)
                return false;
            // Every tag element written by TagTable carries ds_assigned as true or false, which
            // XmlConvert.ToBoolean parses; an unknown id has already returned false.
            return XmlConvert.ToBoolean(node.Attributes["ds_assigned"].Value);
        }

        public int InsertTag(String tagName)
        {
            TagTable target = (TagTable)tables[1];
            // Error 9077 yields 0, which cannot clash with a real id because tag ids start at 1;
            // other repository errors propagate.
            try
            {
                TagInfo info = Tag.GetInfo(tagName, session);
                // A non-secure tag is always recorded as assigned, and a secure one only if its Id
                // appears among the session's authorized tags.
                if (info.IsSecure)
                {
                    //enum authorized tags - comparing by Id
                    bool found = false;
                    // The reader is consumed to the end even after a match, and found only ever
                    // turns true.
                    using (TagInfoReader reader = session.EnumAuthorizedTags())
                    {
                        foreach (TagInfo tag in reader)
                        {
                            if (tag.Id == info.Id)
                                found = true;
                        }
                    }
                    return target.InsertItem(info, found);
                }
                return target.InsertItem(info, true);
            }
            catch (ObnevioRepositoryException e)
            {
                //insert fails
                if (e.ErrorCode == 9077)
                    return 0;
                else
                    throw e;
            }
        }

        public System.Security.Principal.SecurityIdentifier GetSidByName(String trusteeName)
        {
            // Resolves an account name to a SID through the session; nothing is caught here, so
            // errors reach the caller, such as StampTable.Load.
            return new AccountReference(trusteeName, session).ToSecurityIdentifier();
        }

        public System.Security.Principal.SecurityIdentifier GetCreatorSid()
        {
            return session.UserIdentity;
        }

        public String GetCreator()
        {
            return session.UserName;
        }

        public XmlNode SelectSingleNode(XmlNode node, String xpath)
        {
            // Queries on the import package go through here so that LF resolves to the import
            // namespace, as in child::LF:stamps.
            return node.SelectSingleNode(xpath, manager);
        }

        public XmlNodeList SelectNodes(XmlNode node, String xpath)
        {
            return node.SelectNodes(xpath, manager);
        }

        public XmlElement GetRootElement()
        {
            return importXml.DocumentElement;
        }

        public void IssueWarning(XmlNode node, String message, Exception e)
        {
            if (Warning != null)
                Warning(node, message, e);
        }

        public String GetTempFile(String extension)
        {
            //generate a new file name and associate a file extension to it
            String name = DSUtil.GetTempFile();
            // The extension is appended as given, so it must include its own dot, such as ".tif".
            // NewTempFile subscribers receive the final name, extension included, before it is
            // returned.
            if (!String.IsNullOrEmpty(extension))
                name += extension;

            //fire NewTempFile event
            if (NewTempFile != null)
                NewTempFile(name);

            return name;
        }

        private static BriefcaseFieldMatchStrategy ConflictActionFromString(String str)
        {
            // Matching is exact and case-sensitive, so anything else, such as "Rename" or an empty
            // string, falls through to the Merge default.
            BriefcaseFieldMatchStrategy strategy = BriefcaseFieldMatchStrategy.Merge;
            switch (str)
            {
                case "rename":
                    strategy = BriefcaseFieldMatchStrategy.Rename;
                    break;
                case "merge":
                    strategy = BriefcaseFieldMatchStrategy.Merge;
                    break;
                case "ignore":
                    strategy = BriefcaseFieldMatchStrategy.Ignore;
                    break;
            }

            return strategy;
        }

        private static BriefcaseTemplateMatchStrategy TemplateConflictActionFromString(
            String str)
        {
            // Uses the same mapping as ConflictActionFromString, here for template strategies,
            // with Merge for unrecognised text.
            BriefcaseTemplateMatchStrategy strategy = BriefcaseTemplateMatchStrategy.Merge;
            switch (str)
            {
                case "rename":
                    strategy = BriefcaseTemplateMatchStrategy.Rename;
                    break;
                case "merge":
                    strategy = BriefcaseTemplateMatchStrategy.Merge;
                    break;
                case "ignore":
                    strategy = BriefcaseTemplateMatchStrategy.Ignore;
                    break;
            }

            return strategy;
        }
    }
}
