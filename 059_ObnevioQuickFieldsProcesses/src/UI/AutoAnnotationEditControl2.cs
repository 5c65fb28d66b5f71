/*
 * Edits a list of AutoAnnotationInformation through the inherited record list, where each record's
 * title is the annotation name and its three values are, in order, the text to annotate, a
 * match-case flag held as the Resources.Yes or Resources.No string, and a description.
 * LoadInternal turns Value into records, SaveInternal rebuilds a fresh list from the records and
 * assigns it back to Value, and OnEditRecord fills one record through an AnnotationDialog. Load,
 * save, edit and the defaults all rely on that same value order and the same Yes/No strings, so
 * changing one means changing all of them.
 */
using Obnevio.Collections;
using Obnevio.Project;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.UI.EditPanel;
using static Obnevio.UI.RecordList;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Processes.UI
{
    internal class AutoAnnotationEditControl2 : EditRecordControl
    {
        public AutoAnnotationEditControl2()
        {
            this.RecordList.AddButtonText = Resources.AutoAnnotation_AddNewAnnotation;
            this.RecordList.DefaultTitle = Resources.AutoAnnotation_AnnotationTitle;
            // The defaults line up with the three Subjects below, so a new annotation starts with
            // empty text, match case on and no description.
            this.RecordList.DefaultValues = new object[] { string.Empty, Resources.Yes, string.Empty };
            this.RecordList.Subjects = new string[] 
            {
                Resources.AutoAnnotation_TextToAnnotate,
                Resources.AutoAnnotation_MatchCase,
                Resources.AutoAnnotation_Description
            };
        }

        /// <summary>
        /// Gets the type of the object expected by the control's 'Value'.
        /// </summary>
        protected override Type ExpectedValueTypeInternal
        {
            get { return typeof(List<AutoAnnotationInformation>); }
        }

        /// <summary>
        /// Loads this instance.
        /// </summary>
        protected override void LoadInternal()
        {
            if (!this.PreventLoad)
            {
                // The flag blocks a nested load while records are cleared and re-added, and it is
                // set back to false once the records are in place.
                this.PreventLoad = true;
                List<AutoAnnotationInformation> collection = this.Value as List<AutoAnnotationInformation>;
                this.RecordList.ClearRecords(false);
                if (collection != null)
                {
                    List<Pair<string, object[]>> records = new List<Pair<string, object[]>>();
                    foreach (AutoAnnotationInformation info in collection)
                    {
                        string name = info.Name;
                        if (string.IsNullOrEmpty(name))
                        {
                            // An annotation with a null or empty name gets a title from
                            // GetUniqueTitle, based on the default annotation title, so the record
                            // still has a title.
                            name = this.GetUniqueTitle(Resources.AutoAnnotation_AnnotationTitle);
                        }
                        string matchCase = info.MatchCase ? Resources.Yes : Resources.No;
                        object[] values = new object[] { info.RegExp, matchCase, info.Description };
                        records.Add(new Pair<string, object[]>(name, values));
                    }
                    // All records are built first and then added in one range call, not one at a
                    // time.
                    this.RecordList.AddRecordRange(records.ToArray());
                }
                this.PreventLoad = false;
            }
        }

        /// <summary>
        /// Saves all the values in this instance.
        /// </summary>
        protected override void SaveInternal()
        {
            List<AutoAnnotationInformation> collection = new List<AutoAnnotationInformation>();
            foreach (Record record in this.RecordList.Records)
            {
                string name = record.Title;
                string regExp = record.Values[0] as string;
                // Only a value equal to Resources.Yes gives true; Resources.No, null or any other
                // value reads as false.
                bool matchCase = record.Values[1] as string == Resources.Yes;
                string description = record.Values[2] as string;
                collection.Add(new AutoAnnotationInformation(name, description, regExp, matchCase));
            }
            // A new list is always assigned, so a record list with no records saves an empty list,
            // not null.
            this.Value = collection;
        }

        /// <summary>
        /// Called when an EditRecord operation is being performed.
        /// </summary>
        /// <param name="e">The object that specifies the values of the record that is being edited.</param>
        protected override void OnEditRecord(EditRecordEventArgs e)
        {
            try
            {
                using (AnnotationDialog dialog = new AnnotationDialog(this.Context, this.Provider))
                {
                    bool isEditing = false;
                    dialog.ExistingNames = new List<string>();
                    // Every title except the one being edited becomes an existing name for the
                    // dialog; for example, with records "A" and "B" and e.Title "B", ExistingNames
                    // is ["A"] and isEditing is true, so the edit caption is used instead of the
                    // new one.
                    foreach (Record record in this.RecordList.Records)
                    {
                        if (e.Title != record.Title)
                        {
                            dialog.ExistingNames.Add(record.Title);
                        }
                        else
                        {
                            isEditing = true;
                        }
                    }
                    dialog.Text = isEditing ? Resources.AutoAnnotation_EditAnnotation : Resources.AutoAnnotation_NewAnnotation;
                    dialog.AnnotationName = e.Title;
                    dialog.RegularExpression = e.Values[0] as string;
                    dialog.MatchCase = e.Values[1] as string == Resources.Yes;
                    dialog.Description = e.Values[2] as string;
                    dialog.RightToLeftLayout = true;
                    dialog.RightToLeft = this.RightToLeft;
                    dialog.ReadOnly = this.ReadOnly;
                    DialogResult result = dialog.ShowDialog(this.ParentForm);

                    // The new title and values are set whether or not the user confirmed, and
                    // Cancel tells the caller whether to apply them.
                    e.Cancel = (result != DialogResult.OK);
                    e.NewTitle = dialog.AnnotationName;
                    e.NewValues = new object[3];
                    e.NewValues[0] = dialog.RegularExpression;
                    e.NewValues[1] = dialog.MatchCase ? Resources.Yes : Resources.No;
                    e.NewValues[2] = dialog.Description;
                }
            }
            catch (Exception ex)
            {
                // Any failure while showing the dialog cancels the edit, then reports the error
                // through both the project and the batch processor error display.
                e.Cancel = true;
                BaseProject.ShowErrorMessage(ex, true);
                BatchProcessor.BPManager.ShowErrorBox(ex.Message);
            }
        }

        /// <summary>
        /// Performs a comparison between the values in the recordlist and the value stored in the control.
        /// </summary>
        /// <param name="oldValue">The previous value.</param>
        /// <param name="newValue">The new value.</param>
        /// <returns>Whether both values hold equal annotations.</returns>
        protected override bool AreValuesEqual(object oldValue, object newValue)
        {
            var list1 = oldValue as List<AutoAnnotationInformation>;
            var list2 = newValue as List<AutoAnnotationInformation>;
            if (list1 != null && list2 != null)
            {
                // Items are compared by position, so two lists that hold the same annotations in a
                // different order count as not equal.
                if (list1.Count != list2.Count)
                {
                    return false;
                }
                else
                {
                    for (int i = 0; i < list1.Count; i++)
                    {
                        AutoAnnotationInformation item1 = list1[i];
                        AutoAnnotationInformation item2 = list2[i];
                        if ((item1.Name != item2.Name) ||
                            (item1.Description != item2.Description) ||
                            (item1.RegExp != item2.RegExp) ||
                            (item1.MatchCase != item2.MatchCase))
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }
            else
            {
                // If either value is null or not a List<AutoAnnotationInformation>, the result is
                // false, even when both are null.
                return false;
            }
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AutoAnnotationEditControl2));
            this.SuspendLayout();
            // 
            // AutoAnnotationEditControl2
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "AutoAnnotationEditControl2";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
