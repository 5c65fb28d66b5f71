using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.Collections;
using Obnevio.Project;
using Obnevio.QuickFields.UI;
using Obnevio.UI;
using static Obnevio.UI.ComboBoxEx;
using Obnevio.QuickFields.ComponentModel;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// Helper class for Change Template
    /// </summary>
    public class ChangeTemplateHelper : IDisposable
    {
        /// <summary>
        /// Created lazily by the Dialog property and reused until Dispose.
        /// </summary>
        private ManageMetadataDialog dialog;
        private QFFields fields;
        private ISupportConnections documentClass;
        private IRepositoryInfoProvider provider;
        private bool readOnlyDesign;
        private object contextItem;
        private BPItemDesigner itemDesigner;

        /// <summary>
        /// Describes how the assigned fields will be treated when the
        /// user selects a new template form the  the Metadata Customization dialog.
        /// </summary>
        public enum AssignTemplateEnum
        {
            /// <summary>
            /// Remove the current assingment of fields to the template and
            /// replace it with the fields that the template will be assigned.
            /// </summary>
            /// <remarks>Corresponds to <c>"AssignTemplateEnum_KeepNone"</c> in the string resources.</remarks>
            [SRDisplayName("AssignTemplateEnum_KeepNone")]
            KeepNone,
            /// <summary>
            /// Add the fields the template has been assigned to the fields that are currently
            /// assigned to the template.
            /// </summary>
            /// <remarks>Corresponds to <c>"AssignTemplateEnum_KeepAll"</c> in the string resources.</remarks>
            [SRDisplayName("AssignTemplateEnum_KeepAll")]
            KeepAll,
            /// <summary>
            /// Retain the fields that  are assoicated with the previous template and add those
            /// to the fields that  the template will be assigned to.
            /// </summary>
            /// <remarks>Corresponds to <c>"AssignTemplateEnum_KeepTemplate"</c> in the string resources.</remarks>
            [SRDisplayName("AssignTemplateEnum_KeepTemplate")]
            KeepTemplate,
            /// <summary>
            /// Retain any field that are not linked to the previous template and add those to the
            /// fields that the new template will be assigned to.
            /// </summary>
            /// <remarks>Corresponds to <c>"AssignTemplateEnum_KeepIndependent"</c> in the string resources.</remarks>
            [SRDisplayName("AssignTemplateEnum_KeepIndependent")]
            KeepIndependent
        }

        /// <summary>
        /// Construct a ChangeTemplateHelper.
        /// </summary>
        /// <param name="fields">The QF field collection that the dialog is associated with.</param>
        /// <param name="documentClass">The QF document class that the dialog is being developed for.</param>
        public ChangeTemplateHelper(QFFields fields, ISupportConnections documentClass, object contextItem, BPItemDesigner itemDesigner)
            : this(fields, documentClass, contextItem, false, itemDesigner)
        {
        }

        /// <summary>
        /// Construct a ChangeTemplateHelper.
        /// </summary>
        /// <param name="fields">The QF field collection that the dialog is associated with.</param>
        /// <param name="documentClass">The QF document class that the dialog is being developed for.</param>
        public ChangeTemplateHelper(QFFields fields, ISupportConnections documentClass, object contextItem, bool readOnlyDesign, BPItemDesigner itemDesigner)
        {
            this.fields = fields;
            this.documentClass = documentClass;
            this.readOnlyDesign = readOnlyDesign;
            this.contextItem = contextItem;
            this.itemDesigner = itemDesigner;
        }

        /// <summary>
        /// Gets the underlying repository info provider associated with the helper.
        /// </summary>
        protected IRepositoryInfoProvider Provider
        {
            get
            {
                // The provider is created on first use. ProcessException drops it after a login
                // failure, so the next access opens a new connection.
                if (this.provider == null)
                {
                    this.provider = this.CreateProvider();
                }
                return this.provider;
            }
        }

        /// <summary>
        /// Gets the dialog object this helper is assoicated with.
        /// </summary>
        protected ManageMetadataDialog Dialog
        {
            get
            {
                // The dialog is created, bound to the context item and initialized once. After
                // Dispose, the next access builds a fresh one.
                if (this.dialog == null)
                {
                    this.dialog = CreateDialog();
                    this.dialog.ContextInstance = this.contextItem;
                    this.InitializeDialog(this.dialog);
                }
                return this.dialog;
            }
        }

        protected BPItemDesigner ItemDesigner
        {
            get { return this.itemDesigner; }
        }

        protected virtual ISupportConnections DocumentClass
        {
            get { return this.documentClass; }
        }

        protected virtual QFFields Fields
        {
            get { return this.fields; }
        }

        /// <summary>
        /// View the metadata customization dialog.
        /// </summary>
        /// <remarks>
        /// The BP Manager will be the parent for the dialog.  Use the other overloaded version of this method
        /// to pass in an alternative parent window.
        /// </remarks>
        public DialogResult ShowDialog()
        {
            return this.ShowDialog(BPManager.Instance.MainForm);
        }

        /// <summary>
        /// View the metadata customization dialog.
        /// </summary>
        public DialogResult ShowDialog(IWin32Window parentWindow)
        {
            return this.Dialog.ShowDialog(parentWindow);
        }

        /// <summary>
        /// Applies the changes made in the dialog to the associated template.
        /// </summary>
        /// <exception cref="InvalidOperationException">If the <see cref="Dialog"/> has been disposed.</exception>
        public virtual void ApplyDialogChanges()
        {
            // Reads the field rather than the Dialog property, so the dialog must already exist,
            // for example from ShowDialog, before this is called.
            TemplateProperties t = dialog.AssignedTemplate;
            IEnumerable<Pair<FieldProperties, BPFieldDesign>> f = dialog.GetDesignedFields();
            QF8DocumentClass qFDocument = this.contextItem as QF8DocumentClass;
            if (qFDocument != null)
            {
                // Only QF8 document classes store the field-token setting; other context items
                // skip it.
                qFDocument.DocumentProperties.AssignFieldTokens = dialog.SetFieldTokens;
            }
            fields.ChangeTemplate(documentClass.Repository, t, f, true);
        }

        /// <summary>
        /// Release any resources associated with the helper including the underlying dialog, if any.
        /// </summary>
        public void Dispose()
        {
            if (this.dialog != null)
            {
                this.dialog.Dispose();
                this.dialog = null;
            }

            if (this.provider != null)
            {
                this.provider.Dispose();
            }

            this.Dispose(true);
        }

        /// <summary>
        /// Client classes can override this to dispose of their own resources held by the helper.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        protected virtual ManageMetadataDialog CreateDialog()
        {
            return new ManageMetadataDialog();
        }

        /// <summary>
        /// Supplies default initialization for the dialog
        /// </summary>
        protected virtual void InitializeDialog(ManageMetadataDialog dialog)
        {
            // The icon is disposed right after conversion; the dialog keeps only the bitmap made
            // from it.
            using (var icon = new System.Drawing.Icon(Resources.ChangeTemplateDialog, 32, 32))
            {
                dialog.DialogImage = icon.ToBitmap();
            }


            // Documents hide the field-token options. QF document classes show them and load the
            // current setting. Any other context item leaves the dialog defaults.
            if (contextItem is IDocument)
            {
                dialog.InstructionLabel = Resources.ManageDocumentFields;
                dialog.WarningText = Resources.ManageDocumentFields_Warning;
                dialog.Text = Resources.ManageDocumentMetadata_Title;

                dialog.FieldTokensEnabled = false;
                dialog.FieldTokensVisible = false;
            }
            else if (contextItem is QFDocumentClass)
            {
                QFDocumentClass qFContextItem = contextItem as QFDocumentClass;
                dialog.InstructionLabel = Resources.ManageDocumentClassFields;
                dialog.WarningText = Resources.ManageDocumentClassFields_Warning;
                dialog.Text = string.Format(Resources.MetadataCustomization, ((DocumentClass)contextItem).Name);

                dialog.FieldTokensEnabled = true;
                dialog.FieldTokensVisible = true;
                dialog.SetFieldTokens = qFContextItem.DocumentProperties.AssignFieldTokens;                
            }

            // RightToLeftLayout only takes effect when RightToLeft is Yes, which is mirrored from
            // the main form.
            dialog.RightToLeftLayout = true;
            dialog.RightToLeft = BPManager.Instance.MainForm.RightToLeft;

            dialog.DefaultTemplate = this.fields.Template;

            // Templates and repository fields are loaded on demand through these handlers, so the
            // provider connects only when the dialog asks.
            dialog.TemplatesRequested += this.HandleTemplatesRequested;
            dialog.FieldsRequested += this.HandleFieldsRequested;
            dialog.TemplateAssigned += this.HandleTemplateAssigned;
            dialog.FieldsFromTemplateRequested += this.HandleGetFieldsFromTemplate;
            dialog.ResetRequested += this.HandleReset;
            dialog.FieldAssigned += this.HandleFieldAssigned;
            dialog.ReadOnlyDesign = this.readOnlyDesign;

            // The dialog starts from the current template plus both independent and template
            // fields.
            dialog.AssignedTemplate = this.fields.Template;
            dialog.ClearAssignedFields();
            dialog.AddAssignedFields(this.fields.GetFields(GetFieldOptions.IndependentAndTemplate, SortFieldMethods.AllFields));
        }

        /// <summary>
        /// Create the underlying inforamtion provider used by the dialog.
        /// </summary>
        protected virtual IRepositoryInfoProvider CreateProvider()
        {
            return this.documentClass.ConnectionFactory.CreateRepositoryInformationProvider(this.documentClass.ConnectionInfo);
        }

        private void HandleFieldsRequested(object sender, DelayLoadEventArgs e)
        {
            try
            {
                // Any failure cancels the delayed load and reports the error, so the dialog
                // receives no partial list.
                List<FieldProperties> list = new List<FieldProperties>(this.Provider.Fields);
                e.AddRange(list.ToArray());
            }
            catch (Exception exception)
            {
                e.Cancel = true;
                BPManager.ShowErrorBox(exception.Message);
                this.ProcessException(exception);
            }
        }

        private void HandleTemplatesRequested(object sender, DelayLoadEventArgs e)
        {
            try
            {
                List<TemplateProperties> list = new List<TemplateProperties>(this.Provider.Templates);
                // An empty TemplateProperties at index 0 lets the user choose no template.
                list.Insert(0, new TemplateProperties());
                e.AddRange(list.ToArray());
            }
            catch (Exception exception)
            {
                e.Cancel = true;
                BPManager.ShowErrorBox(exception.Message);
                this.ProcessException(exception);
            }
        }

        private void HandleTemplateAssigned(object sender, ManageMetadataDialog.TemplateEventArgs e)
        {
            try
            {
                // An assigned template has been selected
                if (this.dialog.AssignedTemplate.CompareTo(e.Value) != 0)
                {
                    PromptResult result = null;
                    // The user is prompted only when fields are already assigned. With none
                    // assigned, result stays null, and KeepNone applies, which just adds the
                    // template's fields.
                    if (this.Dialog.AssignedFieldCount > 0)
                    {
                        using (var prompt = new ChoicePrompt("ChangeTemplateDialog_TemplateAssigned", Resources.AssignTemplateChoice_Prompt, AssignTemplateEnum.KeepAll, true))
                        {
                            result = prompt.Show(this.dialog, Resources.AssignTemplateChoiceInstruction, BPManager.Instance.ApplicationName);
                        }
                        
                    }
                    // Cancel in the prompt leaves both the template and the assigned fields
                    // unchanged.
                    if (result == null ||
                        result.Result != DialogResult.Cancel)
                    {
                        Cursor.Current = Cursors.WaitCursor;
                        TemplateProperties template = this.Provider.RetrieveFullTemplate(e.Value, true, true);
                        AssignTemplateEnum keep = AssignTemplateEnum.KeepNone;
                        if (result != null)
                        {
                            keep = result.GetValue<AssignTemplateEnum>();
                        }
                        switch (keep)
                        {
                            // A KeepNone choice is a full replacment of the assigned fields with the
                            // fields from the new template
                            case AssignTemplateEnum.KeepNone:
                                this.Dialog.ClearAssignedFields();
                                this.Dialog.AddAssignedFields(template.Fields, false);
                                break;
                            // A KeepAll choice is an addition of the fields to the assigned fields
                            // with and matching fields (by name) will be ignored.
                            case AssignTemplateEnum.KeepAll:
                                this.Dialog.AddAssignedFields(template.Fields, false);
                                break;
                            // A KeepTemplate choice retains the template fields and adds the
                            // new template fields to the assigned fields;  matching fields (by name) are ignored.
                            case AssignTemplateEnum.KeepTemplate:
                                // Captured before clearing, because ClearAssignedFields drops them
                                // from the dialog.
                                IEnumerable<FieldProperties> originalTemplateFields = this.dialog.GetTemplateFields();
                                this.dialog.ClearAssignedFields();
                                this.Dialog.AddAssignedFields(originalTemplateFields);
                                this.Dialog.AddAssignedFields(template.Fields, false);
                                break;
                            // A KeepIndepdenent choice discards the template fields from the assigned
                            // field list and adds the new template fields the assigned fields.  Matching
                            // fields (by name) are ignored.
                            case AssignTemplateEnum.KeepIndependent:
                                IEnumerable<FieldProperties> originalIndependantFields = this.dialog.GetIndependentAssignedFields();
                                this.dialog.ClearAssignedFields();
                                this.dialog.AddAssignedFields(originalIndependantFields);
                                this.dialog.AddAssignedFields(template.Fields, false);
                                break;
                        }
                        // The required flag is recomputed for every designed field, including
                        // retained ones, by matching InvariantName against the new template.
                        foreach (Pair<FieldProperties, BPFieldDesign> field in this.Dialog.GetDesignedFields())
                        {
                            field.Second.IsTemplateRequiredField = template.TemplateRequiredFields.Contains(field.First.InvariantName);
                            this.Dialog.UpdateAssignedField(field.First, field.Second);
                        }

                        // The new template is assigned last, so GetTemplateFields above still
                        // returned the previous template's fields.
                        this.dialog.AssignedTemplate = template;
                    }
                }
            }
            catch (Exception exception)
            {
                BPManager.ShowErrorBox(exception.Message);
                this.ProcessException(exception);
            }
            finally
            {
                // The wait cursor is reset on success, failure, or when nothing changed.
                Cursor.Current = Cursors.Default;
            }
        }

        public IList<FieldProperties> HandleGetFieldsFromTemplate(TemplateProperties template)
        {
            return this.Provider.RetrieveFullTemplate(template, true, true).Fields; //Allow System Templates to be assigned
        }

        private void HandleFieldAssigned(object sender, ManageMetadataDialog.TemplateFieldEventArgs e)
        {
            try
            {
                // A provider error is rethrown so it goes through the same error box and login
                // handling as other failures.
                UpdateResult<FieldProperties> result = this.Provider.UpdateField(e.Value);
                if (result.Error != null)
                {
                    throw result.Error;
                }
                this.Dialog.AddAssignedField(result.Item, false);
            }
            catch (Exception exception)
            {
                BPManager.ShowErrorBox(exception.Message);
                this.ProcessException(exception);
            }
        }

        private void HandleReset(object sender, EventArgs e)
        {
            this.Dialog.ClearAssignedFields();
            this.Dialog.AssignedTemplate = new TemplateProperties();
        }

        private void ProcessException(Exception ex)
        {
            BaseProject.ShowErrorMessage(ex, true);
            // On a login failure for a profile that requires login, the login details are marked
            // unavailable and the provider is dropped, forcing reconnection on next use.
            LFSOException cex = ex as LFSOException;
            if (cex != null &&
                cex.IsLoginException &&
                this.documentClass.ConnectionProfile.RequireLogin)
            {
                this.documentClass.ConnectionProfile.LoginInformationAvailable = false;
                if (this.provider != null)
                {
                    this.provider.Dispose();
                    this.provider = null;
                }
            }
        }


    }
}
