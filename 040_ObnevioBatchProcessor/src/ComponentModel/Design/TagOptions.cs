/*
 * Holds the tag assignment options and serializes them as an Options element containing one
 * AssignTags element, with a FromTokens flag and two tag lists. WriteXml and ReadXml hand the
 * inner content to virtual hooks, so a subclass that extends one hook must extend the other in the
 * same order.
 */
using Obnevio.Serialization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    public class TagOptions : ILfSerializable
    {
        /// <summary>
        /// Defaults to true, and reading keeps the current value when the FromTokens attribute is
        /// absent.
        /// </summary>
        private bool assignTagsFromTokens = true;
        private List<TagProperties> assignTagExclusionList;
        private List<TagProperties> assignTagHiddenList;

        public bool AssignTagsFromTokens
        {
            get { return this.assignTagsFromTokens; }
            set { this.assignTagsFromTokens = value; }
        }

        public IEnumerable<TagProperties> TagsToAssignAsHidden
        {
            get
            {
                // The list is created on first read, so callers get an empty sequence rather than
                // null.
                if (this.assignTagHiddenList == null)
                    this.assignTagHiddenList = new List<TagProperties>();

                return this.assignTagHiddenList;
            }
            set
            {
                // The given sequence is copied into a new list. Null clears the list, and the next
                // read yields a new empty one.
                if (value != null)
                    this.assignTagHiddenList = new List<TagProperties>(value);
                else
                    this.assignTagHiddenList = null;
            }
        }

        public IEnumerable<TagProperties> TagsToExcludeFromAssigning
        {
            get
            {
                if (this.assignTagExclusionList == null)
                    this.assignTagExclusionList = new List<TagProperties>();

                return this.assignTagExclusionList;
            }
            set
            {
                if (value != null)
                    this.assignTagExclusionList = new List<TagProperties>(value);
                else
                    this.assignTagExclusionList = null;
            }
        }

        #region ILfSerializable Members

        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            // The reader must be positioned on the Options element; on any other element the
            // reader is not moved.
            if (reader.Name == "Options")
            {
                // An empty Options element carries no properties, so one Read steps past it and
                // the fields keep their current values.
                if (reader.IsEmptyElement)
                {
                    // No assign tag exclusion list is set.
                    reader.Read();
                }
                else
                {
                    // Moves onto the first child, where the property hook expects to find
                    // AssignTags.
                    reader.Read();

                    OnReadXmlProperties(reader, version, provider);

                    reader.ReadEndElement();
                }
            }
        }


        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement("Options", this.GetType().Namespace);

            OnWriteXmlProperties(writer, provider);

            writer.WriteEndElement();
        }

        protected virtual void OnReadXmlProperties(XmlReader reader, Version version, IServiceProvider provider)
        {
            if (reader.Name == "AssignTags")
            {
                this.assignTagsFromTokens = reader.GetAttributeAsBoolean("FromTokens", this.assignTagsFromTokens);
                reader.Read();

                // The lists are read in the order the write hook writes them: exclusions first,
                // then hidden tags.
                assignTagExclusionList = TagProperties.ReadTagList(reader, version, provider, "ExcludeWhenAssigning");

                assignTagHiddenList = TagProperties.ReadTagList(reader, version, provider, "AssignAsHidden");

                reader.ReadEndElement();
            }
        }

        protected virtual void OnWriteXmlProperties(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement("AssignTags");
            writer.WriteAttributeString("FromTokens", this.assignTagsFromTokens);

            TagProperties.WriteTagList(writer, provider, "ExcludeWhenAssigning", this.assignTagExclusionList);

            TagProperties.WriteTagList(writer, provider, "AssignAsHidden", this.assignTagHiddenList);

            writer.WriteEndElement();
        }

        #endregion
    }
}
