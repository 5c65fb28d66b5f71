using System;
using Obnevio.QuickFields.ComponentModel;
using System.Windows.Forms;
using Obnevio.RepositoryAccess;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.QuickFields.Processes.Proxies;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel.Annotations;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.QuickFields.UI;
using Obnevio.Project;

namespace Obnevio.QuickFields.Processes.Designers
{
	/// <summary>
	/// Actions for the FormIdentification item in the batch explorer.
	/// </summary>
	public class FormIdPreProcessDesigner : BPMasterFormContainerItemDesigner
	{
		/// <summary>
		/// This is static, so the proxy being edited is shared by all designer instances;
		/// HandleButtonClicked sets it, and OnFinishWizard and OnCancelWizard rely on it.
		/// </summary>
		private static FormIdentificationPreProcessProxy currentProxy;
		private bool addMasterForm;

		/// <summary>
		/// Returns a value indicating whether a button should be displayed that allows you to automatically finish and close a
		/// wizard page while allowing the user to finish the remaining wizard pages later. This value is normally
		/// <b>true</b>, except for some designers that require certain properties to be set before the item can
		/// complete its work, such as the Routing designer that requires a path or destination to be specified before
		/// the item is useful. In this case this property should return <b>false</b>.
		/// </summary>
		/// <value><see langword="true"/> if [always show finish in wizard]; otherwise, <see langword="false"/>.</value>
		public override bool AlwaysShowFinishInWizard
		{
			get
			{
				//checkbox locating or wizard authoring is optional
				return true;
			}
		}

		/// <summary>
		/// Gets or sets the name of the currently selected property in the wizard.  The QuickForms designer raises property
		/// changed events whenever this happens and and Quickfields batch processor items depend on this behavior.
		/// </summary>
		/// <value>The name of the currently selected property in the wizard.</value>
		public override string SelectedProperty
		{
			get { return base.SelectedProperty; }
			set
			{
				base.SelectedProperty = value;

				if (IsInEditWizard() && BPManager.Instance.PropertyViewer != null)
				{
					EditMasterFormWizard wizard = (EditMasterFormWizard)BPManager.Instance.PropertyViewer.Item;
					// Zones are shown only on the Alignment page, and only when the wizard has
					// feature-point regions.
					wizard.ShowZones = (value == "Alignment") && wizard.HasFeaturePointRegions;
					ViewWizardZones(wizard);
				}
			}
		}

		/// <summary>
		/// Gets the text that appears on the cancel button in the schema equivalency wizard.
		/// </summary>
		/// <value>The cancel text.</value>
		public override string CancelText
		{
			get
			{
				if (IsInEditWizard())
					return Resources.CancelSubwizardText;
				else
					return base.CancelText;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the default item processing action should cause
		/// the wizard to be displayed by default. If so, the user will see the wizard by
		/// simply selecting the item in the process explorer. Normally this is <b>false</b>
		/// so the user must still click on the wizard button in the property grid to view
		/// the wizard.
		/// </summary>
		protected override bool DefaultToPropertyWizard
		{
			get
			{
				if (IsInEditWizard())
					return true;

				return base.DefaultToPropertyWizard;
			}
		}


		/// <summary>
		/// Gets the item as an IZoneItemProxy.  When this item's wizard is run, the property viewers item will be EditMasterFormWizard, 
		/// which implements IZoneItemProxy.
		/// </summary>
		/// <value>The zone item.</value>
		protected virtual IZoneItem ZoneItem
		{
			get
			{
				// While the wizard is open the property viewer holds the EditMasterFormWizard, so
				// zones come from it and not from the item.
				if (IsInEditWizard())
					return BPManager.Instance.PropertyViewer.Item as IZoneItem;
				else
					return Item as IZoneItem;
			}
		}

		/// <summary>
		/// Performs special processing when the FormIdentification wizard finishes and an existing master form was being edited
		/// </summary>
		public override void OnFinishWizard()
		{
			base.OnFinishWizard();

			if (IsInEditWizard())
			{
				EditMasterFormWizard formIdWizard = (EditMasterFormWizard)BPManager.Instance.PropertyViewer.Item;

				// An empty name is replaced with the default before collision checks, so a blank
				// name can never be saved.
				if (formIdWizard.NewFormContainer[0].Name == string.Empty)
					formIdWizard.NewFormContainer[0].Name = Resources.DefaultMasterFormName;
				formIdWizard.NewFormContainer[0].Name = ResolveNameCollisions(currentProxy.FormContainer, formIdWizard.NewFormContainer[0]);

				if (addMasterForm)
				{
					currentProxy.FormContainer.Add(formIdWizard.NewFormContainer[0]);
					// A new form is appended and selected; in edit mode it replaces the form at
					// the current selected index instead.
					currentProxy.FormContainer.SelectedIndex = currentProxy.FormContainer.Count - 1;
				}
				else
				{
					currentProxy.FormContainer[currentProxy.FormContainer.SelectedIndex] = formIdWizard.NewFormContainer[0];
				}
				BPManager.Instance.AnnotationManager.Clear();
				// Restores the proxy in the property viewer only after the form is stored; this
				// ends edit mode, so IsInEditWizard is false from here on.
				BPManager.Instance.PropertyViewer.Item = currentProxy;
				BPManager.Instance.CurrentSession.MarkModified(currentProxy);
			}
		}

		/// <summary>
		/// Called when the user cancels out of the wizard.  Resets the Property viewer to show the form identification
		/// proxy again.
		/// </summary>
		public override void OnCancelWizard()
		{
			base.OnCancelWizard();

			if (IsInEditWizard())
			{
				BPManager.Instance.PropertyViewer.Item = currentProxy;
				BPManager.Instance.AnnotationManager.Clear();
			}
		}

		/// <summary>
		/// Displays the master form zones in the document viewer.
		/// </summary>
		/// <param name="wizard">Current EditMasterFormWizard created by this item.</param>
		internal static void ViewWizardZones(EditMasterFormWizard wizard)
		{
			if (IsInEditWizard())
				BPManager.Instance.AnnotationManager.SetAnnotationCollection(wizard.Zones, false);
		}

		/// <summary>
		/// Displays the master form zones in the document viewer, optionally clearing existing zones
		/// </summary>
		/// <param name="wizard">Current EditMasterFormWizard created by this item.</param>
		/// <param name="clearExisting">True to clear existing zones.</param>
		internal static void ViewWizardZones(EditMasterFormWizard wizard, bool clearExisting)
		{
			if (IsInEditWizard())
				BPManager.Instance.AnnotationManager.SetAnnotationCollection(wizard.Zones, clearExisting);
		}

		/// <summary>
		/// Called by the CreateMasterForm and AddMasterForm buttons. The text of the button is used to determine if we
		/// are creating a new master form (CreateMasterForm) or creating a new masterform and adding it to the
		/// MasterFormContainer in the item (AddMasterForm).
		/// </summary>
		/// <param name="addMasterForm">Whether or not to add the masterform to the container</param>
		internal void HandleButtonClicked(bool addMasterForm)
		{
			if (!IsInEditWizard())
			{
				// The wizard opens only from normal mode, so a second click while editing does
				// nothing and keeps the first proxy.
				currentProxy = BPManager.Instance.CurrentItem as FormIdentificationPreProcessProxy;
				EditMasterFormWizard wizard = new EditMasterFormWizard(currentProxy, addMasterForm);
				this.addMasterForm = addMasterForm;
				BPManager.Instance.PropertyViewer.Item = wizard;
				ViewWizardZones(wizard);
			}
		}

		private static bool IsInEditWizard()
		{
			// Edit mode is detected only by the type of the property viewer's item; there is no
			// separate flag.
			return BPManager.Instance.PropertyViewer.Item is EditMasterFormWizard;
		}

		private string ResolveNameCollisions(Obnevio.QuickFields.ComponentModel.MasterFormContainer forms, Obnevio.QuickFields.ComponentModel.MasterForm newForm)
		{
			string formName = newForm.Name;

			//resolve any name collisions
			string candidateName = formName;
			int attempt = 1;

			for (int index = 0; index < forms.Count; index++)
			{
				// The comparison ignores case, and a form with the same Id is skipped, so a form
				// being edited does not clash with itself.
				if (forms[index].Name.Equals(candidateName, StringComparison.CurrentCultureIgnoreCase) && forms[index].Id != newForm.Id)
				{
					candidateName = formName + attempt.ToString();
					attempt++;
					// Restarts the scan after each rename, because the new name could match a form
					// that was already checked; "Form" with "Form" and "Form1" taken becomes
					// "Form2".
					index = -1;
				}
			}

			return candidateName;
		}

	}
}
