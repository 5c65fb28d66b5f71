using System.Collections.Generic;
using System.Xml;

namespace Obnevio.BatchProcessor.ComponentModel.SELDEVEX
{
    /// <summary>
    /// One action that the capture engine's post-processing runs on a repository entry after it
    /// was retrieved. Each action is stored as one element of its group.
    /// </summary>
    public abstract class SELDEVEXPostProcessBase
    {
        internal abstract void WriteXml(XmlWriter writer);

        /// <summary>
        /// Reads the action element at the reader's position; an element of no known action is
        /// skipped and gives null.
        /// </summary>
        internal static SELDEVEXPostProcessBase ReadXml(XmlReader reader)
        {
            SELDEVEXPostProcessBase action;
            switch (reader.Name)
            {
                case "Delete":
                    action = new DeleteAction();
                    break;
                case "Move":
                    action = new MoveAction { Path = reader.GetAttribute("Path") };
                    break;
                case "AssignTemplate":
                    action = new AssignTemplateAction
                    {
                        Template = reader.GetAttribute("Template"),
                        ClearFieldsFromPreviousTemplate = XmlConvert.ToBoolean(reader.GetAttribute("ClearFields") ?? "false")
                    };
                    break;
                case "AssignTags":
                    AssignTagsAction tagsAction = new AssignTagsAction();
                    foreach (XmlReader child in Children(reader))
                    {
                        tagsAction.AddTag(PostProcessTag.ReadXml(child));
                    }
                    return tagsAction;
                case "AssignFields":
                    AssignFieldsAction fieldsAction = new AssignFieldsAction();
                    foreach (XmlReader child in Children(reader))
                    {
                        fieldsAction.Fields.Add(PostProcessField.ReadXml(child));
                    }
                    return fieldsAction;
                default:
                    action = null;
                    break;
            }
            reader.Skip();
            return action;
        }

        /// <summary>
        /// Steps through the child elements of the element at the reader's position, leaving the
        /// reader after its end.
        /// </summary>
        private static IEnumerable<XmlReader> Children(XmlReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Read();
                yield break;
            }
            reader.ReadStartElement();
            reader.MoveToContent();
            while (reader.NodeType == XmlNodeType.Element)
            {
                yield return reader;
                reader.MoveToContent();
            }
            reader.ReadEndElement();
        }
    }

    /// <summary>Deletes the entry.</summary>
    public class DeleteAction : SELDEVEXPostProcessBase
    {
        internal override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("Delete");
            writer.WriteEndElement();
        }
    }

    /// <summary>Moves the entry into a folder; the path may hold tokens.</summary>
    public class MoveAction : SELDEVEXPostProcessBase
    {
        public string Path { get; set; }

        internal override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("Move");
            writer.WriteAttributeString("Path", Path ?? string.Empty);
            writer.WriteEndElement();
        }
    }

    /// <summary>Adds and removes tags of the entry.</summary>
    public class AssignTagsAction : SELDEVEXPostProcessBase
    {
        private List<PostProcessTag> tags = new List<PostProcessTag>();

        public IEnumerable<PostProcessTag> Tags
        {
            get { return tags; }
            set { tags = new List<PostProcessTag>(value ?? new PostProcessTag[0]); }
        }

        public void AddTag(PostProcessTag tag)
        {
            tags.Add(tag);
        }

        internal override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("AssignTags");
            foreach (PostProcessTag tag in tags)
            {
                tag.WriteXml(writer);
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>Sets field values of the entry.</summary>
    public class AssignFieldsAction : SELDEVEXPostProcessBase
    {
        private List<PostProcessField> fields = new List<PostProcessField>();

        public List<PostProcessField> Fields
        {
            get { return fields; }
            set { fields = value ?? new List<PostProcessField>(); }
        }

        internal override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("AssignFields");
            foreach (PostProcessField field in fields)
            {
                field.WriteXml(writer);
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Assigns a template to the entry, optionally clearing the fields of the template it had.
    /// </summary>
    public class AssignTemplateAction : SELDEVEXPostProcessBase
    {
        public string Template { get; set; }

        public bool ClearFieldsFromPreviousTemplate { get; set; }

        internal override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("AssignTemplate");
            writer.WriteAttributeString("Template", Template ?? string.Empty);
            writer.WriteAttributeString("ClearFields", XmlConvert.ToString(ClearFieldsFromPreviousTemplate));
            writer.WriteEndElement();
        }
    }
}
