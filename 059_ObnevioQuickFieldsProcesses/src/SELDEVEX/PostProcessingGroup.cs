using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;

namespace Obnevio.BatchProcessor.ComponentModel.SELDEVEX
{
    /// <summary>
    /// The post-processing actions run, in order, on each retrieved entry of the group's kinds.
    /// </summary>
    public class PostProcessingGroup
    {
        /// <summary>
        /// Actions run in the order they were added, and they are written to and read back from XML
        /// in that same order.
        /// </summary>
        private readonly List<SELDEVEXPostProcessBase> actions = new List<SELDEVEXPostProcessBase>();

        public EntryTypes EntryTypes { get; set; }

        public ReadOnlyCollection<SELDEVEXPostProcessBase> Actions
        {
            get { return actions.AsReadOnly(); }
        }

        /// <summary>
        /// True when the group has no action (an empty action slot adds none).
        /// </summary>
        public bool IsEmpty
        {
            get { return actions.Count == 0; }
        }

        public void AddProcess(SELDEVEXPostProcessBase action)
        {
            // A null action is dropped, so a null read from an action element adds nothing to the
            // group.
            if (action != null)
            {
                actions.Add(action);
            }
        }

        internal void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("Group");
            // EntryTypes is stored as its integer value in invariant culture, so the file reads
            // the same under any locale. ReadXml casts the number back.
            writer.WriteAttributeString("EntryTypes", ((int)EntryTypes).ToString(System.Globalization.CultureInfo.InvariantCulture));
            foreach (SELDEVEXPostProcessBase action in actions)
            {
                action.WriteXml(writer);
            }
            writer.WriteEndElement();
        }

        internal static PostProcessingGroup ReadXml(XmlReader reader)
        {
            PostProcessingGroup group = new PostProcessingGroup();
            // The attribute has to be read while the reader still sits on the Group start tag,
            // because ReadStartElement moves past it.
            group.EntryTypes = (EntryTypes)XmlConvert.ToInt32(reader.GetAttribute("EntryTypes"));
            // A self-closing Group element has no end tag for ReadEndElement to consume, so the
            // reader only steps past it.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return group;
            }
            reader.ReadStartElement("Group");
            reader.MoveToContent();
            // Every child element is read as an action. MoveToContent skips whitespace and
            // comments, so the loop stops at the group's end tag.
            while (reader.NodeType == XmlNodeType.Element)
            {
                group.AddProcess(SELDEVEXPostProcessBase.ReadXml(reader));
                reader.MoveToContent();
            }
            reader.ReadEndElement();
            return group;
        }
    }

    /// <summary>
    /// The post-processing groups of a capture engine, stored with its settings.
    /// </summary>
    public class PostProcessingGroupCollection
    {
        private const string ElementName = "PostProcessingGroupCollection";
        private readonly List<PostProcessingGroup> groups = new List<PostProcessingGroup>();

        public ReadOnlyCollection<PostProcessingGroup> Groups
        {
            get { return groups.AsReadOnly(); }
        }

        /// <summary>
        /// The destination folders of the move actions, each once.
        /// </summary>
        public IEnumerable<string> Paths
        {
            get
            {
                // Duplicates are found with the default case-sensitive string equality and the
                // first-seen order is kept. For example, moves to "\A", "\A" and "\a" give "\A"
                // and "\a". Other action types and moves with an empty path are skipped.
                List<string> paths = new List<string>();
                foreach (PostProcessingGroup group in groups)
                {
                    foreach (SELDEVEXPostProcessBase action in group.Actions)
                    {
                        MoveAction move = action as MoveAction;
                        if (move != null && !string.IsNullOrEmpty(move.Path) && !paths.Contains(move.Path))
                        {
                            paths.Add(move.Path);
                        }
                    }
                }
                return paths;
            }
        }

        public void AddGroup(PostProcessingGroup group)
        {
            groups.Add(group);
        }

        public void RemoveGroup(PostProcessingGroup group)
        {
            groups.Remove(group);
        }

        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            // Existing groups are dropped first, so reading replaces the collection rather than
            // appending to it, even for an empty element.
            groups.Clear();
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }
            reader.ReadStartElement(ElementName);
            reader.MoveToContent();
            // Only Group children are read. The loop ends at the first other node, and
            // ReadEndElement then expects the collection's end tag there.
            while (reader.IsStartElement("Group"))
            {
                groups.Add(PostProcessingGroup.ReadXml(reader));
                reader.MoveToContent();
            }
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement(ElementName);
            foreach (PostProcessingGroup group in groups)
            {
                group.WriteXml(writer);
            }
            writer.WriteEndElement();
        }
    }
}
