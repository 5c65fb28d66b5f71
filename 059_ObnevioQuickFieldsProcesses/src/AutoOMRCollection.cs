/*
 * Keeps a flat list of OMR zones, inherited from ZoneCollection, divided into named collections.
 * Each collection is an AutoOMRCollection that records the run of zones it owns as StartIndex and
 * Count. With grouping on, its AutoOMRGroup sub-runs have a StartIndex counted from the
 * collection's first zone. Each add, remove or replace edits the base zone list and these
 * descriptors together, then moves the StartIndex of later collections or groups by the number of
 * zones gained or lost. Group and single-zone removals also store the collection and group now at
 * the removed position in NextIndex and NextSubIndex.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.ComponentModel;
using Obnevio.QuickFields.Processes.Proxies;
using Obnevio.QuickFields.Processes.PDF;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.Serialization;
using Obnevio.Collections;

namespace Obnevio.QuickFields.Processes
{
    /// <summary>
    /// Collections are kept in the same order as their runs in the zone list, and the removal
    /// methods find and shift runs by position, so they depend on that order.
    /// </summary>
    [System.ComponentModel.Designer(typeof(AutoOMRZoneDesigner), typeof(AnnotationCollectionDesigner))]
    public class AutoOMRCollectionCollection : ZoneCollection
    {

        private List<AutoOMRCollection> collections = new List<AutoOMRCollection>();
        private int selectedCollectionIndex = -1;
        /// <summary>
        /// Both start at -1. Apart from their public setters, only RemoveGroup and RemoveSingleZone
        /// write them.
        /// </summary>
        private int nextCollectionIndex = -1;
        private int nextGroupIndex = -1;

        public AutoOMRCollectionCollection(object owner, ZonePropertiesTemplate template)
            : base(owner, template)
        {
        }

        public int SelectedCollectionIndex
        {
            get
            {
                return selectedCollectionIndex;
            }
            set
            {
                if (selectedCollectionIndex != value)
                {
                    selectedCollectionIndex = value;
                    // Setting -1 clears only this index and leaves the base SelectedIndex as it
                    // was. Any other value must be a valid position in collections, or the List
                    // indexer throws, and it moves SelectedIndex to that collection's first zone.
                    if (value != -1)
                    {
                        SelectedIndex = collections[value].StartIndex;
                    }
                }
            }
        }

        public AutoOMRCollection SelectedCollection
        {
            get
            {
                // Returns null instead of throwing when nothing is selected or the stored index
                // has run past the end, as happens when RemoveCollection drops the last entry
                // while others remain.
                if (selectedCollectionIndex == -1 || collections.Count - 1 < selectedCollectionIndex)
                {
                    return null;
                }
                return collections[selectedCollectionIndex];
            }
        }

        /// <summary>
        /// This is the live list, so adding or removing entries through it skips the StartIndex
        /// bookkeeping done below.
        /// </summary>
        public List<AutoOMRCollection> Collections
        {
            get
            {
                return collections;
            }
        }

        public int CollectionCount
        {
            get
            {
                return collections.Count;
            }
        }

        public int NextIndex
        {
            get
            {
                return nextCollectionIndex;
            }
            set
            {
                nextCollectionIndex = value;
            }
        }

        public int NextSubIndex
        {
            get
            {
                return nextGroupIndex;
            }
            set
            {
                nextGroupIndex = value;
            }
        }

        /// <summary>
        /// Appends a new run after all existing zones. StartIndex is the zone count before the
        /// append, so with 10 zones and 4 items the collection covers zones 10 to 13. Each item is
        /// hidden first and must be an Annotation, or the cast throws.
        /// </summary>
        public void Add(ZoneCollection items, AutoOMRCollection collection)
        {
            collection.StartIndex = Count;
            foreach (Zone z in items)
            {
                ((Obnevio.BatchProcessor.ComponentModel.Annotations.Annotation)z).IsVisible = false;
            }
            AddRange(items);
            collection.Count = items.Count;
            collections.Add(collection);
        }

        /// <summary>
        /// Zones are removed from last to first so each RemoveAt index still points at the intended
        /// zone. Example: A(0,5), B(5,3), C(8,4); removing B deletes zones 7, 6 and 5 and moves C
        /// to start 5. The selection resets only when no collection is left.
        /// </summary>
        public void RemoveCollection(int index)
        {
            AutoOMRCollection collection = collections[index];
            int startIndex = collection.StartIndex;
            for (int i = collection.Count + startIndex - 1; i >= startIndex; i--)
            {
                RemoveAt(i);
            }
            int removedCount = collection.Count;
            collections.RemoveAt(index);
            for (int i = index; i < collections.Count; i++)
            {
                collections[i].StartIndex -= removedCount;
            }
            if (collections.Count < 1)
            {
                selectedCollectionIndex = -1;
            }
        }

        /// <summary>
        /// collectionIndex -1 means the selected collection, and an index at or past the count
        /// returns with no change. A collection with fewer than two groups is removed whole, and
        /// the selection then steps back one place unless it is 0 or -1.
        /// </summary>
        public void RemoveGroup(int collectionIndex, int groupIndex)
        {
            if (collectionIndex >= Collections.Count)
            {
                return;
            }
            if (collectionIndex == -1)
            {
                collectionIndex = selectedCollectionIndex;
            }

            AutoOMRCollection collection = collections[collectionIndex];
            if(collection.Groups.Count < 2)
            {
                RemoveCollection(collectionIndex);
                if(selectedCollectionIndex > 0)
                {
                    selectedCollectionIndex -= 1;
                }
                return;
            }

            // A groupIndex at or past the last group is clamped to the last group, and the group
            // before it becomes next. Otherwise the following group slides into groupIndex, so
            // that index is kept.
            if (groupIndex >= collection.Groups.Count - 1)
            {
                groupIndex = collection.Groups.Count - 1;
                nextGroupIndex = groupIndex - 1;
            }
            else
            {
                nextGroupIndex = groupIndex;
            }

            nextCollectionIndex = collectionIndex;

            // Example: a collection at 10 with groups (0,3), (3,4), (7,2); removing group 1 starts
            // at zone 13 and calls RemoveAt(13) four times, because each removal pulls the
            // following zones down.
            int startIndex = collection.StartIndex + collection.Groups[groupIndex].StartIndex;

            for (int i = 0; i < collection.Groups[groupIndex].Count; i++)
            {
                RemoveAt(startIndex);
            }

            // In the example, later collections move back by 4, group 2 moves from 7 to 3, and the
            // collection Count falls from 9 to 5.
            int removedCount = collection.Groups[groupIndex].Count;
            collection.Groups.RemoveAt(groupIndex);
            for (int i = collectionIndex + 1; i < collections.Count; i++)
            {
                collections[i].StartIndex -= removedCount;
            }
            for (int j = groupIndex; j < collection.Groups.Count; j++)
            {
                collection.Groups[j].StartIndex -= removedCount;
            }
            collection.Count -= removedCount;
        }

        /// <summary>
        /// The owner is the first collection whose run ends past index. index must fall inside some
        /// collection, otherwise collectionIndex reaches collections.Count and the indexer throws.
        /// </summary>
        public void RemoveSingleZone(int index)
        {
            int collectionIndex = 0;
            foreach(AutoOMRCollection collection in collections)
            {
                if(collection.StartIndex + collection.Count > index)
                {
                    break;
                }
                collectionIndex++;
            }

            nextCollectionIndex = collectionIndex;
            AutoOMRCollection selected = collections[collectionIndex];
            selected.Count -= 1;
            if (selected.UseGrouping)
            {
                int normalIndex = index - selected.StartIndex;
                // Last-group case. Example: groups (0,3),(3,1) and Count 4; removing relative zone
                // 3 leaves Count 3, and the last group now starts at Count and held the removed
                // zone, so it is dropped and NextSubIndex becomes 0.
                if (selected.Groups[selected.Groups.Count - 1].StartIndex <= normalIndex)
                {
                    nextGroupIndex = selected.Groups.Count - 1;
                    selected.Groups[selected.Groups.Count - 1].Count -= 1;
                    if (selected.Groups[selected.Groups.Count - 1].StartIndex == selected.Count && normalIndex == selected.Count)
                    {
                        selected.Groups.RemoveAt(selected.Groups.Count - 1);
                        nextGroupIndex -= 1;
                    }
                }
                else
                {
                    // Stops at the first group starting after normalIndex; the zone belongs to
                    // group i - 1.
                    int i = 0;
                    while (selected.Groups[i].StartIndex - 1 < normalIndex)
                    {
                        i++;
                    }
                    selected.Groups[i - 1].Count -= 1;
                    if (i == 0)
                    {
                        nextGroupIndex = 0;
                    }
                    else
                    {
                        nextGroupIndex = i - 1;
                    }
                    // When a shifted group starts where the one before it starts, the earlier
                    // group is empty and is removed, and i is not advanced. Example: groups
                    // (0,2),(2,1),(3,3), zone 2: i stops at 2, group 1 drops to 0, group 2 moves
                    // to 2, so group 1 is removed and NextSubIndex goes from 1 to 0.
                    while (i < selected.Groups.Count)
                    {
                        selected.Groups[i].StartIndex -= 1;
                        if (selected.Groups[i - 1].StartIndex == selected.Groups[i].StartIndex)
                        {
                            selected.Groups.RemoveAt(i - 1);
                            if(nextGroupIndex != 0)
                            {
                                nextGroupIndex -= 1;
                            }
                        }
                        else
                        {
                            i++;
                        }
                    }
                }

            }
            else
            {
                // Without grouping, NextSubIndex holds the zone's position inside its collection.
                nextGroupIndex = index - selected.StartIndex;
            }
            RemoveAt(index);
            for (int i = collectionIndex + 1; i < collections.Count;i++ )
            {
                collections[i].StartIndex -= 1;
            }
        }

        /// <summary>
        /// An index outside the list appends through Add, and this is the only path in this method
        /// that hides the items. Otherwise the old zones are removed and the new items are inserted
        /// at the same start. Later collections shift by the size difference, so replacing 5 zones
        /// with 7 moves them up by 2.
        /// </summary>
        public void Replace(int index, AutoOMRCollection newCollection, ZoneCollection items)
        {
            if (index < 0 || index >= collections.Count)
            {
                Add(items, newCollection);
                return;
            }

            AutoOMRCollection oldCollection = collections[index];
            int addedCount = items.Count - oldCollection.Count;

            int startIndex = oldCollection.StartIndex;
            int endIndex = startIndex + oldCollection.Count - 1;
            newCollection.StartIndex = startIndex;
            for (int i = endIndex; i >= startIndex; i--)
            {
                RemoveAt(i);
            }
            InsertRange(items, startIndex);
            if (addedCount != 0)
            {
                for (int i = index + 1; i < collections.Count; i++)
                {
                    collections[i].StartIndex += addedCount;
                }
            }
            newCollection.Count = items.Count;
            collections[index] = newCollection;
        }

        /// <summary>
        /// Unlike Add, it records only the descriptor: no zones are added and StartIndex and Count
        /// stay as already set.
        /// </summary>
        internal void AddCollection(AutoOMRCollection group)
        {
            collections.Add(group);
        }

        /// <summary>
        /// The collection name is the part before the first '.', so "Q1.3" gives "Q1". name must
        /// contain a '.', since String.Remove throws for the -1 that IndexOf returns otherwise. The
        /// first collection with that name decides the result.
        /// </summary>
        internal bool IsInCollectionWithGrouping(string name)
        {
            string groupName = name.Remove(name.IndexOf('.'));
            foreach (AutoOMRCollection collection in collections)
            {
                if (collection.Name == groupName)
                {
                    if (collection.UseGrouping)
                    {
                        return true;
                    }
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same name split; with no matching collection the result is "True".
        /// </summary>
        internal string TrueValueFromName(string name)
        {
            string groupName = name.Remove(name.IndexOf('.'));
            foreach (AutoOMRCollection collection in collections)
            {
                if (collection.Name == groupName)
                {
                    return collection.Tokens.TrueToken;
                }
            }
            return "True";
        }

        /// <summary>
        /// Zones are replaced with clones, and each descriptor is rebuilt with cloned Tokens and
        /// new AutoOMRGroup objects, so later group edits here do not reach source. Without
        /// grouping, the copy gets an empty Groups list. The selection and next indexes are not
        /// copied.
        /// </summary>
        internal void CopyFrom(AutoOMRCollectionCollection source)
        {
            Template = source.Template;
            Text = source.Text;
            Visible = source.Visible;
            Name = source.Name;

            Clear();
            foreach (Obnevio.BatchProcessor.ComponentModel.Annotations.Annotation a in source)
            {
                Add((Zone)a.Clone());
            }
            Collections.Clear();
            foreach (AutoOMRCollection collection in source.Collections)
            {
                AutoOMRCollection copy = new AutoOMRCollection();
                copy.MatchRegion = collection.MatchRegion;
                copy.SearchRegion = collection.SearchRegion;
                copy.StartIndex = collection.StartIndex;
                copy.Count = collection.Count;
                copy.Name = collection.Name;
                copy.TokenNameFormat = collection.TokenNameFormat;
                copy.Tokens = collection.Tokens.Clone();
                copy.UseGrouping = collection.UseGrouping;
                copy.Groups = new List<AutoOMRGroup>();
                if (collection.UseGrouping)
                {
                    foreach (AutoOMRGroup group in collection.Groups)
                    {
                        copy.Groups.Add(new AutoOMRGroup(group.StartIndex, group.Count, group.Name));
                    }
                }
                Collections.Add(copy);
            }
        }
    }

    /// <summary>
    /// StartIndex stays -1 until an owner places the collection. Groups is null until assigned, and
    /// RemoveZone and RemoveGroup with grouping on need it set.
    /// </summary>
    public class AutoOMRCollection
    {
        private int count = 0;
        private string tokenPrefix = String.Empty;
        private EnumWithData<RegionType, Rectangle> searchRegion = new EnumWithData<RegionType, Rectangle>(RegionType.PercentZone, new Rectangle(0, 0, 400, 400));
        private Rectangle matchRegion = new Rectangle(0, 0, 100, 100);
        private int startIndex = -1;
        private bool useGrouping = false;
        private AutoOMRTokenValuesInformation tokens = new AutoOMRTokenValuesInformation();
        private Pair<string, int> tokenNameFormat;
        private List<AutoOMRGroup> groups;

        public AutoOMRCollection()
        {
            string tokenNameFormatString = String.Format(Resources.AutoOMRZoneTokenFormat, Resources.CountTokenName);
            this.TokenNameFormat = new Pair<string, int>(tokenNameFormatString, 1);
        }

        /// <summary>
        /// Stored in tokenPrefix. It is the key matched against the part of a zone name before the
        /// '.'.
        /// </summary>
        public string Name
        {
            get
            {
                return tokenPrefix;
            }
            set
            {
                tokenPrefix = value;
            }
        }

        public Pair<string, int> TokenNameFormat
        {
            get
            {
                return tokenNameFormat;
            }
            set
            {
                tokenNameFormat = value;
            }
        }

        public int Count
        {
            get
            {
                return count;
            }
            set
            {
                count = value;
            }
        }

        public int StartIndex
        {
            get
            {
                return startIndex;
            }
            set
            {
                startIndex = value;
            }
        }

        public bool UseGrouping
        {
            get
            {
                return useGrouping;
            }
            set
            {
                useGrouping = value;
            }
        }

        public AutoOMRTokenValuesInformation Tokens
        {
            get
            {
                return tokens;
            }
            set
            {
                tokens = value;
            }
        }

        public EnumWithData<RegionType, Rectangle> SearchRegion
        {
            get
            {
                return searchRegion;
            }
            set
            {
                searchRegion = value;
            }
        }

        public Rectangle MatchRegion
        {
            get
            {
                return matchRegion;
            }
            set
            {
                matchRegion = value;
            }
        }

        public List<AutoOMRGroup> Groups
        {
            get
            {
                return groups;
            }
            set
            {
                groups = value;
            }
        }

        /// <returns>The number of elements in the largest subgroup after this removal, returns 0 if there are no subgroups</returns>
        public int RemoveZone(int index)
        {
            // Updates only this descriptor, not a zone list. index is relative to the collection.
            count--;
            if (!useGrouping)
            {
                return 0;
            }

            // Walks groups up to the owning one, keeping the largest count seen. An emptied owner
            // is removed, and continue re-tests the same slot, where found breaks out. If no group
            // holds index, nothing shifts.
            int maxCount = 0;
            int startIndex = 0;
            bool found = false;
            while (startIndex < groups.Count)
            {
                if (!found)
                {
                    int groupStart = groups[startIndex].StartIndex;
                    int groupEnd = groupStart + groups[startIndex].Count;
                    if (index >= groupStart && index < groupEnd)
                    {
                        groups[startIndex].Count--;
                        found = true;
                        if (groups[startIndex].Count == 0)
                        {
                            groups.RemoveAt(startIndex);
                            continue;
                        }
                    }
                    if (groups[startIndex].Count > maxCount)
                    {
                        maxCount = groups[startIndex].Count;
                    }
                    startIndex++;
                    continue;
                }
                break;
            }
            // Example: groups (0,3),(3,2),(5,4), RemoveZone(4): group 1 becomes 1, group 2 starts
            // at 4, and 4 is returned.
            while (startIndex < groups.Count)
            {
                if (groups[startIndex].Count > maxCount)
                {
                    maxCount = groups[startIndex].Count;
                }
                groups[startIndex].StartIndex--;
                startIndex++;
            }
            return maxCount;
        }

        /// <returns>The number of elements in the largest subgroup after this removal, returns 0 if there are no subgroups</returns>
        public int RemoveGroup(int index)
        {
            // Example: groups (0,3),(3,2),(5,4), RemoveGroup(1): Count falls by 2, the last group
            // starts at 3, and 4 is returned as the largest remaining group.
            if (!useGrouping)
            {
                return 0;
            }

            int maxCount = 0;
            for (int i = 0; i < index; i++)
            {
                if (groups[i].Count > maxCount)
                {
                    maxCount = groups[i].Count;
                }
            }

            int removedCount = groups[index].Count;
            this.count -= removedCount;
            groups.RemoveAt(index);
            for (int i = index; i < groups.Count; i++)
            {
                groups[i].StartIndex -= removedCount;
                if (groups[i].Count > maxCount)
                {
                    maxCount = groups[i].Count;
                }
            }
            return maxCount;
        }

        public override string ToString()
        {
            if (String.IsNullOrEmpty(Name))
            {
                return string.Format(" ({0})", count);
            }
            return string.Format("{0} ({1})", Name, count);
        }

        /// <summary>
        /// UseGrouping is written as "True" or "False". SubGroups holds alternating Name and Count
        /// elements, with no wrapper element per group. Without grouping, two Token elements are
        /// written, true then false, so only their order tells them apart.
        /// </summary>
        public void PublishXml(XmlWriter writer)
        {
            writer.WriteStartElement("Group");
            writer.WriteElementString("Name", Name);
            writer.WriteElementString("Count", Count.ToString());
            writer.WriteElementString("UseGrouping", UseGrouping.ToString());
            if (UseGrouping)
            {
                writer.WriteStartElement("TokenValues");
                foreach (string value in Tokens.Tokens)
                {
                    writer.WriteElementString("Token", value);
                }
                writer.WriteEndElement();
                XmlUtility.WriteElementStringPreservingWhitespace(writer, "NoneTokenValue",
                    tokens.NoneToken);

                writer.WriteStartElement("SubGroups");
                foreach (AutoOMRGroup subGroup in groups)
                {
                    writer.WriteElementString("Name", subGroup.Name);
                    writer.WriteElementString("Count", subGroup.Count.ToString());
                }
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteStartElement("TokenValues");
                XmlUtility.WriteElementStringPreservingWhitespace(writer, "Token",
                    tokens.TrueToken);
                XmlUtility.WriteElementStringPreservingWhitespace(writer, "Token",
                    tokens.FalseToken);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// StartIndex counts from the owning collection's first zone; RemoveGroup in the owning list
    /// adds the two to find the absolute zone.
    /// </summary>
    public class AutoOMRGroup
    {
        private int startIndex;
        private int count;
        private string name;

        public AutoOMRGroup(int startIndex, int count, string name)
        {
            this.startIndex = startIndex;
            this.count = count;
            this.name = name;
        }

        public int StartIndex
        {
            get
            {
                return startIndex;
            }
            set
            {
                startIndex = value;
            }
        }

        public int Count
        {
            get
            {
                return count;
            }
            set
            {
                count = value;
            }
        }


        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
    }
}
