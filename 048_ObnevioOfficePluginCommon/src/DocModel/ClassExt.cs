/*
 * Supports checkouts held under an exclusive persistent lock and stores document metadata in a
 * local XML file. ExclusivePlockedArtifact extends SharedArtifact so that undoing a checkout also
 * removes the saved checkout record and any local metadata file before the shared undo runs. It
 * reports a local copy only when the recorded path points at an existing file. MetadataHolder
 * writes a CommonMetadataValue as XML made of template, field, value and tag elements, and reads
 * that same layout back, so Read can load what Write produced.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Obnevio.OfficePlugin.Base;
using Obnevio.WebAccess.ClientLib;
using System.Xml;
using System;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Common.CustomProperty;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;

namespace Obnevio.OfficePlugin.Common.DocModel
{
    internal class ExclusivePlockedArtifact : SharedArtifact
    {
        /// <summary>
        /// Checkout record for this document; its LocalPath is also passed to the base constructor.
        /// </summary>
        private CheckedOutInformation checkOutInfo;

        public ExclusivePlockedArtifact(CheckedOutInformation checkOutInfo)
            : base(checkOutInfo.LocalPath)
        {
            this.checkOutInfo = checkOutInfo;
        }

        /// <summary>
        /// Deletes the checkout record and the local metadata file first, then lets SharedArtifact
        /// undo the checkout, release the locks and, unless the document is closing, download the
        /// server copy again.
        /// </summary>
        protected override OPArtifact UndoCheckout(UndoCheckoutArgs args)
        {
            this.checkOutInfo.Delete();

            if (LocalMetadata.Exist)
            {
                LocalMetadata.Delete();
            }

            return base.UndoCheckout(args);
        }

        protected override UndoCheckoutArgs InitUndoCheckoutArgs()
        {
            UndoCheckoutArgs args = base.InitUndoCheckoutArgs();
            // A local copy is reported only when the recorded path is non-empty, rooted and names
            // an existing file; a relative path, or a file removed since checkout, leaves
            // HasLocalCopy false and LocalCopy at its base value.
            bool haslocalcopy = ((checkOutInfo != null && !string.IsNullOrEmpty(checkOutInfo.LocalPath)) && Path.IsPathRooted(checkOutInfo.LocalPath) && LongFile.Exists(checkOutInfo.LocalPath));
            args.HasLocalCopy = haslocalcopy;

            if (haslocalcopy)
                args.LocalCopy = checkOutInfo.LocalPath;

            return args;
        }

    }

    #region Temp Document Metadata
    public class MetadataHolder
    {
        /// <summary>
        /// Full path of the metadata XML file; an empty path makes Exist false.
        /// </summary>
        private string metadataXMLPath = string.Empty;

        public MetadataHolder(string fileName)
        {
            this.metadataXMLPath = fileName;
        }

        public bool Exist
        {
            get { return !string.IsNullOrEmpty(this.metadataXMLPath) && LongFile.Exists(this.metadataXMLPath); }
        }

        /// <summary>
        /// Builds a value with field values, entry tags and table row numbers all flagged, then
        /// scans every element after the ObnevioMetadata start element regardless of nesting, so
        /// fields written inside the template element are still found. If no ObnevioMetadata
        /// element exists, the result carries those options and three empty dictionaries.
        /// </summary>
        public CommonMetadataValue Read()
        {
            CommonMetadataValue commonMetadataValue = new CommonMetadataValue();
            commonMetadataValue.Options = commonMetadataValue.Options | CommonMetadataOptions.kFieldValues;
            commonMetadataValue.Options = commonMetadataValue.Options | CommonMetadataOptions.kEntryTags;
            commonMetadataValue.Options = commonMetadataValue.Options | CommonMetadataOptions.kFieldTableRowNums;
            Dictionary<string, object[]> dictionaryFieldValues = new Dictionary<string, object[]>();
            Dictionary<string, int[]> dictionaryRowNums = new Dictionary<string, int[]>();
            Dictionary<string, string> dictionaryTagValues = new Dictionary<string, string>();
            using (Stream fileStream = LongFile.OpenRead(metadataXMLPath))
            {
                // Detecting the encoding from the byte order mark lets this read the UTF-16 file
                // that Write produces.
                using (StreamReader streamReader = new StreamReader(fileStream, true))
                {
                    using (XmlReader xmlReader = XmlReader.Create(streamReader))
                    {
                        if (xmlReader.ReadToFollowing("ObnevioMetadata"))
                        {
                            while (xmlReader.Read())
                            {
                                if (xmlReader.NodeType != XmlNodeType.Element)
                                {
                                    continue;
                                }

                                // Element names are matched case-insensitively, and elements other
                                // than template, field and tag are skipped.
                                switch (xmlReader.LocalName.ToLowerInvariant())
                                {
                                    case "template":
                                        {
                                            string templateName = xmlReader.GetAttribute("templateName");
                                            // An empty or missing templateName marks the value as
                                            // having no template, which is exactly what Write
                                            // emits when EmptyTemplate is set.
                                            if (string.IsNullOrEmpty(templateName))
                                            {
                                                commonMetadataValue.EmptyTemplate = true;
                                                continue;
                                            }
                                            else
                                            {
                                                commonMetadataValue.TemplateName = templateName;
                                                commonMetadataValue.EmptyTemplate = false;
                                                continue;
                                            }
                                        }
                                    case "field":
                                        {
                                            List<object> valueList = new List<object>();
                                            List<int> rowNumList = new List<int>();
                                            string name = xmlReader.GetAttribute("name");
                                            // A self-closing field has no values and is dropped
                                            // below; otherwise values are collected until the
                                            // matching field end element.
                                            if (!xmlReader.IsEmptyElement)
                                            {
                                                while (xmlReader.Read())
                                                {
                                                    if (string.Compare(xmlReader.LocalName, "field", true) == 0 && xmlReader.NodeType == XmlNodeType.EndElement)
                                                    {
                                                        break;
                                                    }
                                                    if (string.Compare(xmlReader.LocalName, "value", true) == 0)
                                                    {
                                                        valueList.Add(xmlReader.GetAttribute("s"));
                                                        string rowNum = xmlReader.GetAttribute("tablerownum");
                                                        // Row numbers are added only when the attribute is
                                                        // present, so a field's row-number array can be
                                                        // shorter than its value array; int.Parse throws on
                                                        // a non-numeric attribute.
                                                        if (!string.IsNullOrEmpty(rowNum))
                                                        {
                                                            rowNumList.Add(int.Parse(rowNum));
                                                        }
                                                    }
                                                }
                                            }

                                            // Fields with no values are left out of both
                                            // dictionaries. Field names must be unique, because
                                            // Dictionary.Add throws on a repeated key, and the
                                            // same holds for tag names.
                                            if (valueList.Count > 0)
                                            {
                                                dictionaryFieldValues.Add(name, valueList.ToArray());
                                                dictionaryRowNums.Add(name, rowNumList.ToArray());
                                            }
                                            continue;
                                        }
                                    case "tag":
                                        dictionaryTagValues.Add(xmlReader.GetAttribute("name"), xmlReader.GetAttribute("notes"));
                                        break;
                                }
                            }
                        }
                    }
                }
            }

            commonMetadataValue.FieldValues = dictionaryFieldValues;
            commonMetadataValue.RowNumbers = dictionaryRowNums;
            commonMetadataValue.TagValues = dictionaryTagValues;

            return commonMetadataValue;
        }

        /// <summary>
        /// Does nothing for a null value or one flagged kNoMetadata, leaving any existing file
        /// untouched; otherwise FileMode.Create replaces the file with UTF-16 XML.
        /// </summary>
        public void Write(CommonMetadataValue v)
        {
            if (v == null || v.Options == CommonMetadataOptions.kNoMetadata)
            {
                return;
            }

            using (FileStream fileStream = LongFile.Open(metadataXMLPath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                using (StreamWriter streamWriter = new StreamWriter(fileStream, System.Text.Encoding.Unicode))
                {
                    using (XmlWriter xmlWriter = XmlWriter.Create(streamWriter))
                    {
                        xmlWriter.WriteStartDocument(false);
                        xmlWriter.WriteStartElement("ObnevioMetadata");
                        xmlWriter.WriteStartElement("template");
                        // EmptyTemplate takes precedence over TemplateName and writes an empty
                        // attribute, which Read turns back into EmptyTemplate.
                        if (v.EmptyTemplate)
                        {
                            xmlWriter.WriteAttributeString("templateName", "");
                        }
                        else
                        {
                            xmlWriter.WriteAttributeString("templateName", v.TemplateName);
                        }

                        if (v.FieldValues != null)
                        {
                            foreach (var field in v.FieldValues)
                            {
                                // TryGetValue sets rowNums to null when the field has no entry,
                                // hence the null check when each value is written.
                                int[] rowNums = new int[0];
                                if (v.RowNumbers != null)
                                {
                                    v.RowNumbers.TryGetValue(field.Key, out rowNums);
                                }

                                xmlWriter.WriteStartElement("field");
                                xmlWriter.WriteAttributeString("name", field.Key);
                                for (int j = 0; j < field.Value.Length; j++)
                                {
                                    xmlWriter.WriteStartElement("value");
                                    xmlWriter.WriteAttributeString("s", Convert.ToString(field.Value[j]));
                                    // Missing row numbers are written as 0: values [a, b] with row
                                    // numbers [3] give tablerownum 3 and then 0.
                                    xmlWriter.WriteAttributeString("tablerownum", Convert.ToString(rowNums != null && rowNums.Length > j ? rowNums[j] : 0));
                                    xmlWriter.WriteEndElement();
                                }
                                xmlWriter.WriteEndElement();
                            }
                        }
                        // Closes the template element, so field elements sit inside it while tag
                        // elements follow it directly under ObnevioMetadata.
                        xmlWriter.WriteEndElement();

                        if (v.TagValues != null)
                        {
                            foreach (var tag in v.TagValues)
                            {
                                xmlWriter.WriteStartElement("tag");
                                xmlWriter.WriteAttributeString("name", tag.Key);
                                xmlWriter.WriteAttributeString("notes", tag.Value);
                                xmlWriter.WriteEndElement();
                            }
                        }
                        xmlWriter.WriteEndElement();
                        xmlWriter.WriteEndDocument();
                    }
                }
            }
        }

        /// <summary>
        /// Removes the metadata file through IOUtil.DeleteFile.
        /// </summary>
        public void Delete()
        {
            IOUtil.DeleteFile(this.metadataXMLPath);
        }
    }
    #endregion
}
