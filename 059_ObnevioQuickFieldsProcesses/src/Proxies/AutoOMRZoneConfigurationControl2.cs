using System;
using System.Collections.Generic;
using Obnevio.BatchProcessor;
using Obnevio.Collections;
using Obnevio.QuickFields.Processes.Designers;
using Obnevio.UI.EditPanel;
using static Obnevio.UI.RecordList;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// Lists the OMR collections of an auto-find OMR process, one record each with its number of
    /// marks. Adding or editing a record starts the find-regions wizard of the process's designer
    /// for that collection; deleting a record removes the collection and its zones.
    /// </summary>
    internal class AutoOMRZoneConfigurationControl2 : EditRecordControl
    {
        public AutoOMRZoneConfigurationControl2()
        {
            this.RecordList.AddButtonText = Resources.OMRFindRegionsDisplayName;
            this.RecordList.DefaultTitle = Resources.OMRDefaultCollectionName;
            this.RecordList.DefaultValues = new object[] { string.Empty };
            this.RecordList.Subjects = new string[] { Resources.OMRSummary_Marks };
        }

        protected override Type ExpectedValueTypeInternal
        {
            get { return typeof(AutoOMRCollectionCollection); }
        }

        private AutoOMRCollectionCollection Collections
        {
            get { return this.Value as AutoOMRCollectionCollection; }
        }

        protected override void LoadInternal()
        {
            if (!this.PreventLoad)
            {
                this.PreventLoad = true;
                this.RecordList.ClearRecords(false);
                if (this.Collections != null)
                {
                    List<Pair<string, object[]>> records = new List<Pair<string, object[]>>();
                    List<object> tags = new List<object>();
                    foreach (AutoOMRCollection collection in this.Collections.Collections)
                    {
                        records.Add(new Pair<string, object[]>(collection.Name, new object[] { collection.Count.ToString() }));
                        tags.Add(collection);
                    }
                    this.RecordList.AddRecordRange(records.ToArray(), tags.ToArray());
                }
                this.PreventLoad = false;
            }
        }

        /// <summary>
        /// The collections are edited in place: those whose records were deleted are removed, last first.
        /// </summary>
        protected override void SaveInternal()
        {
            AutoOMRCollectionCollection collections = this.Collections;
            if (collections == null)
                return;
            List<object> kept = new List<object>();
            foreach (Record record in this.RecordList.Records)
                kept.Add(record.Tag);
            for (int i = collections.CollectionCount - 1; i >= 0; i--)
            {
                if (!kept.Contains(collections.Collections[i]))
                    collections.RemoveCollection(i);
            }
        }

        /// <summary>
        /// The record list does not edit collections itself: the find-regions wizard does, for a new
        /// collection appended at the end or for the one edited in its place.
        /// </summary>
        protected override void OnEditRecord(EditRecordEventArgs e)
        {
            e.Cancel = true;
            AutoOMRItemDesigner designer = BPManager.Instance.CurrentItemDesigner as AutoOMRItemDesigner;
            AutoOMRCollectionCollection collections = this.Collections;
            if (designer == null || collections == null || this.ReadOnly)
                return;
            AutoOMRCollection collection = e.RecordTag as AutoOMRCollection;
            if (collection == null)
            {
                collection = new AutoOMRCollection();
                collection.Name = e.Title;
                designer.StartFindZones(collection, -1);
            }
            else
            {
                designer.StartFindZones(collection, collections.Collections.IndexOf(collection));
            }
        }
    }
}
