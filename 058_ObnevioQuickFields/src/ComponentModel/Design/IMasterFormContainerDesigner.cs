using System;
using Obnevio.QuickFields.ComponentModel;
using System.Windows.Forms;
using Obnevio.QuickFields.Connection;


namespace Obnevio.QuickFields.ComponentModel.Design
{
    /// <summary>
    /// Provides design-time access to <see cref="MasterFormContainer"></see>.
    /// </summary>
    public interface IMasterFormContainerDesigner
    {
        /// <summary>
        /// Gets or sets the selected <see cref="MasterForm"/>.
        /// </summary>
        /// <value>The selected master form.</value>
        MasterForm SelectedMasterForm { get; set; }

        ///<summary>
        /// Gets the default extension used by the import dialog.
        /// </summary>
        /// <value>The default extension used by the import dialog.</value>
        string DefaultImportExtension { get; }

        /// <summary>
        /// Gets the title used by the import dialog.
        /// </summary>
        /// <value>The import title.</value>
        string ImportTitle { get; }

        /// <summary>
        /// Gets the import filter used by the import dialog.
        /// </summary>
        /// <value>The import filter.</value>
        string ImportFilter { get; }

        /// <summary>
        /// Gets the id for the file
        /// </summary>
        /// <value>The id for the file</value>
        string DefaultId { get; }

        /// <summary>
        /// Gets the type of the default master form.
        /// </summary>
        /// <value>The type of the default master form.</value>
        Type DefaultMasterFormType { get; }

        /// <summary>
        /// Gets the maximum number of master forms.
        /// </summary>
        /// <value>The maximum number of master forms.</value>
        int MaxMasterForms { get; }

        /// <summary>
        /// Creates a default master form.
        /// </summary>
        /// <param name="setProperties">Whether to set the form's properties.</param>
        /// <returns>The new master form.</returns>
        MasterForm CreateDefaultForm(bool setProperties);

        /// <summary>
        /// Shows the master form.
        /// </summary>
        /// <param name="formId">The form id.</param>
        /// <returns>Points to the new form</returns>
        MasterForm ShowMasterForm(string formId);

        /// <summary>
        /// Shows the master form.
        /// </summary>
        /// <param name="form">The form.</param>
        void ShowMasterForm(MasterForm form);

        /// <summary>
        /// Gets a value indicating whether this <see cref="IMasterFormContainerDesigner"/> requires
        /// that a <see cref="MasterForm"/> is specified.
        /// </summary>
        /// <value>
        /// <c>true</c> if a master form is required; otherwise, <c>false</c>.
        /// </value>
        bool MasterFormRequired { get; }

        /// <summary>
        /// Gets a value indicating whether user can edit user id.
        /// </summary>
        /// <value><c>true</c> if user can edit user id; otherwise, <c>false</c>.</value>
        bool UserCanEditUserId { get; }

        /// <summary>
        /// Gets the text used to sample images.
        /// </summary>
        string SampleImageText { get; }
    }
}
