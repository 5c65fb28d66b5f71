/*
 * Edits one group of post-processing actions: a set of entry types shown in a bold summary label,
 * plus a vertical list of action controls in uxActionsBox. The Processes getter builds a
 * PostProcessingGroup from the listed controls, and its setter maps each action to a type-specific
 * control that AddAction appends. A NullControl placeholder is added whenever the list would
 * become empty, and the first real addition clears it. Validity changes of action controls are
 * re-raised as IsValidChanged, edits mark the owning setup dialog modified through a weakly held
 * reference, and focus changes in the subscribed controls are forwarded as ControlGotFocus.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.SELDEVEX;
using Obnevio.ComponentModel;
using Obnevio.UI;
using Obnevio.UI.ControlHost;
using EventArgs = System.EventArgs;

namespace Obnevio.QuickFields.Processes.Proxies
{
	public partial class ProcessingGroupControl : RtlUserControl, ICustomSelectionFocus
	{
		/// <summary>
		/// Raised when any listed action control reports a validity change, and after adding or
		/// removing a control leaves an invalid one involved.
		/// </summary>
		public event EventHandler IsValidChanged;

		/// <summary>
		/// Raised only by the group's own uxDelete link; removing the group itself is left to the
		/// subscriber.
		/// </summary>
		public event EventHandler DeleteClicked;

        /// <summary>
        /// The sender is this group, and the argument is the control that actually got focus, which
        /// may be a nested child of an action control.
        /// </summary>
        public event EventHandler<Obnevio.EventArgs<Control>> ControlGotFocus;

		/// <summary>
		/// suggestedFolderPaths goes to every MoveControl created here; confirmDeletion only seeds
		/// DeleteControl instances built by the Processes setter.
		/// </summary>
		public ProcessingGroupControl(string[] suggestedFolderPaths, bool confirmDeletion)
		{
			// Runs first because the lines below configure child controls that the designer code
			// creates.
			InitializeComponent();
			this.suggestedFolderPaths = suggestedFolderPaths;
			this.confirmDeletion = confirmDeletion;

			//Setup layout
			uxAddAction.Margin = new Padding(3, 12, 0, 6);
			// Keeps this control's height in step with the action list as actions are added,
			// removed or resized.
			uxActionsBox.HeightChanged += HandleActionsBox_HeightChanged;

			// Assigned through the property so the summary label text is filled at once.
			EntryTypes = EntryTypes.Document | EntryTypes.EntryFolders;
			// Starts with the placeholder so IsEmpty is true; doNotActivate is true, so the
			// placeholder is not activated here.
			AddAction(new NullControl(), true);

			//Add controls focus subscriptions
			SubscribeControl(uxAddAction);
			// Action controls are not subscribed here; AddAction subscribes each one after it is
			// listed.
			SubscribeControl(uxChangeEntryTypes);
			SubscribeControl(uxDelete);

			//Bold entry types
			uxEntryTypes.Font = new Font(Font, FontStyle.Bold);

			//Setup tool strip control hosts
			if (!DesignMode)
			{
                // The entry-type host exists only when DesignMode is false, so the selector
                // handlers below depend on this branch having run.
                uxEntryTypesHost = new PostProcessingEntryTypesHost();
				// Lets HandleActionSelector_Closed tell a cancel from a confirmed selection.
				uxEntryTypesHost.OnBeforeCloseByRequest += HandleEntryTypesHost_OnBeforeCloseByRequest;
                uxEntryTypesHost.SetContextMenu(uxTypeSelector);
			}
		}

        /// <summary>
        /// Rebuilt on every read from the children of uxActionsBox, in display order; the
        /// NullControl placeholder is itself a ProcessingBaseControl, so it is returned while the
        /// group is empty.
        /// </summary>
        public ReadOnlyCollection<ProcessingBaseControl> ActionControls
		{
			get
			{
				var actionControls = new List<ProcessingBaseControl>();
				foreach (Control control in uxActionsBox.Controls)
				{
					ProcessingBaseControl actionControl = control as ProcessingBaseControl;
					if (actionControl != null)
					{
						actionControls.Add(actionControl);
					}
				}
				return actionControls.AsReadOnly();
			}
		}

		/// <summary>
		/// Each read returns a new group, so changes made to it do not reach the listed controls.
		/// </summary>
		public PostProcessingGroup Processes
		{
			get
			{
				var group = new PostProcessingGroup();
				group.EntryTypes = EntryTypes;
				foreach (ProcessingBaseControl control in ActionControls)
				{
					group.AddProcess(control.Action);
				}
				return group;
			}
			set
			{
				// The setter only appends: controls already listed stay, and AddAction removes the
				// placeholder if it is the sole entry.
				EntryTypes = value.EntryTypes;
				foreach (SELDEVEXPostProcessBase action in value.Actions)
				{
                    // Stays null for any action type not matched below, and such actions are then
                    // skipped.
                    ProcessingBaseControl control = null;
					//Setup type-specific control for this action
                    if (action is MoveAction)
					{
                        // ParentDialog is null while this panel is not yet on a setup dialog.
                        control = new MoveControl(ParentDialog);
                        ((MoveControl)control).SetFolderPathSuggestions(suggestedFolderPaths);
					}
					else if (action is DeleteAction)
					{
						// Starts from the constructor's setting; the nearest SELDEVEXPostProcessingTab
						// ancestor overrides it, but only if the panel is already parented when
						// this setter runs.
						control = new DeleteControl();
                        ((DeleteControl)control).ConfirmDeletion = confirmDeletion;
						
						//Update parent tab for its need to ignore main dialog's setting
						for (var parent = this.Parent; parent != null; parent = parent.Parent)
						{
							// The nearest matching ancestor decides, and the search stops there.
							if (parent is SELDEVEXPostProcessingTab)
							{
                                ((DeleteControl)control).ConfirmDeletion = ((SELDEVEXPostProcessingTab)parent).ConfirmDeletion;
								break;
							}
						}
					}
                    else if (action is AssignFieldsAction)
					{
                        control = new SetFieldsControl(ParentDialog);
					}
                    else if (action is AssignTagsAction)
					{
                        control = new SetTagsControl(ParentDialog);
					}
                    else if (action is AssignTemplateAction)
					{
                        control = new SetTemplateControl(ParentDialog);
					}

                    //NOTE: Ignoring unknown actions

					//Initialize control and add it to group
					if (control != null)
					{
                        // The action is assigned before the control is listed, so validity checks
                        // in AddAction see the loaded values.
                        control.Action = action;
                        // Loaded actions skip activation, unlike those the user adds from the
                        // menu.
                        AddAction(control, true);
					}
				}
			}
		}

		/// <summary>
		/// Only the first child needs checking, because AddAction clears the box before adding a
		/// real action, so the placeholder never sits beside other controls.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				return uxActionsBox.Controls.Count == 0 || uxActionsBox.Controls[0] is NullControl;
			}
		}


		/// <summary>
		/// An empty box is valid, and children that are not ProcessingBaseControl are not checked.
		/// </summary>
		public bool IsValid
		{
			get
			{
				//WARN: This will prevent saving during a new action's initialization.
                foreach (Control control in uxActionsBox.Controls)
				{
					ProcessingBaseControl actionControl = control as ProcessingBaseControl;
					if (actionControl != null && !actionControl.IsValid)
					{
						return false;
					}
				}
				return true;
			}
		}

        /// <summary>
        /// MarkModified, the menu rights checks and every new Move, Fields, Tags and Template
        /// control reach the dialog only through this property.
        /// </summary>
        protected SELDEVEXSetupDialog ParentDialog
        {
            get
            {
                // The weak reference does not keep the dialog alive. It is looked up again through
                // FindForm once collected, and stays null while the panel is not on an
                // SELDEVEXSetupDialog.
                if (parentDialog == null || !parentDialog.IsAlive)
                {
                    var setupDialog = FindForm() as SELDEVEXSetupDialog;
                    if (setupDialog != null)
                    {
                        parentDialog = new WeakReference(setupDialog);
                    }
                }
                if (parentDialog != null && parentDialog.IsAlive)
                {
                    return (SELDEVEXSetupDialog)parentDialog.Target;
                }

                return null;
            }
        }

        /// <summary>
        /// The setter refreshes the label even when the value is unchanged.
        /// </summary>
        private EntryTypes EntryTypes
        {
            get { return entryTypes; }
            set
            {
                entryTypes = value;
                UpdateEntryTypesText();
            }
        }

		/// <summary>
		/// fromBack is not used; focus always goes to the add-action link.
		/// </summary>
		public void SetSelectionFocus(bool fromBack)
		{
            uxAddAction.Focus();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			UpdateHeight();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			UpdateHeight();
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
            // The replaced bold font is created by this control, so it is disposed here, and
            // system fonts are left alone.
            Font oldFont = uxEntryTypes.Font;
            uxEntryTypes.Font = new Font(Font, FontStyle.Bold);
            if (!oldFont.IsSystemFont)
            {
                oldFont.Dispose();
            }
		}

		/// <summary>
		/// Does nothing while the panel is not on a setup dialog.
		/// </summary>
		protected void MarkModified()
		{
            SELDEVEXSetupDialog dialog = ParentDialog;
            if (dialog != null)
            {
                dialog.MarkModified();
            }
		}

		protected virtual void OnDeleteClicked()
		{
			if (DeleteClicked != null)
			{
				DeleteClicked.Invoke(this, EventArgs.Empty);
			}
		}

		protected virtual void OnIsValidChanged()
		{
			if (IsValidChanged != null)
			{
				IsValidChanged.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Recursive, and it also hooks ControlAdded and ControlRemoved so children added later are
		/// subscribed and removed ones unsubscribed; each call attaches another set of handlers, so
		/// it is paired with UnsubscribeControl.
		/// </summary>
		private void SubscribeControl(Control control)
		{
            control.GotFocus += HandleControl_GotFocus;
            control.LostFocus += HandleControl_LostFocus;
            control.ControlAdded += HandleControl_ControlAdded;
            control.ControlRemoved += HandleControl_ControlRemoved;
            foreach (Control childControl in control.Controls)
            {
                SubscribeControl(childControl);
            }
		}

        /// <summary>
        /// Called before a control leaves the list so that disposal cannot reach these handlers.
        /// </summary>
        private void UnsubscribeControl(Control control)
        {
            control.GotFocus -= HandleControl_GotFocus;
            control.LostFocus -= HandleControl_LostFocus;
            control.ControlAdded -= HandleControl_ControlAdded;
            control.ControlRemoved -= HandleControl_ControlRemoved;
            foreach (Control childControl in control.Controls)
            {
                UnsubscribeControl(childControl);
            }
        }

        /// <summary>
        /// Controls with ActivateBeforeAdding are activated first and are dropped if Activate
        /// returns false; the others are listed first and then activated, with the result ignored.
        /// </summary>
        private void AddAction(ProcessingBaseControl actionControl, bool doNotActivate = false)
        {
            bool activationSuccessful = true;
			if (!doNotActivate
					&& actionControl.ActivateBeforeAdding)
			{
				activationSuccessful = actionControl.Activate();
			}

            if (activationSuccessful)
			{
				//Remove empty placeholder if it is currently present
				if (IsEmpty)
				{
					uxActionsBox.Controls.Clear();
				}
				
				//Setup layout
                actionControl.Margin = new Padding(0, uxActionsBox.Controls.Count == 0 ? 0: 12, 0, 0);
                actionControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                actionControl.IsValidChanged += HandleActionControl_IsValidChanged;
                actionControl.DeleteClicked += HandleActionControl_DeleteClicked;
                uxActionsBox.Controls.Add(actionControl);
				// A delete action must stand alone, so no further actions can be added while it is
				// listed.
				if (actionControl is DeleteControl)
				{
					uxAddAction.Enabled = false;
				}
				if (!doNotActivate && !actionControl.ActivateBeforeAdding)
				{
					actionControl.Activate();
				}

				// Raised when the group is invalid after the addition, for example when a newly
				// added control still needs input.
				if (!IsValid)
				{
                    //WARN: This is very dependent on event/code invocation order
                    //      (HandleActionControl_IsValidChanged -> OnIsValidChanged -> OnParentInvalidChanged), since
                    //      those handlers rely on knowing which control re-raised an event.
                    OnIsValidChanged();
				}

				//Finish up
                SubscribeControl(actionControl);
				MarkModified();
			}
		}

		/// <summary>
		/// Matches the exact runtime type only, so subclasses do not count; returns true after
		/// activating the first match, or false so the caller creates a new control.
		/// </summary>
		private bool ActivateActionControl(Type type)
		{
            foreach (Control control in uxActionsBox.Controls)
			{
                if (control.GetType() == type)
				{
                    if (control is ProcessingBaseControl)
					{
                        ((ProcessingBaseControl)control).Activate();
					}

					return true;
				}
			}
			return false;
		}

		private void DeleteProcessingAction(ProcessingBaseControl actionControl)
		{
			// IndexOf gives -1 when the control is not in this box, and then nothing is changed.
			int index = uxActionsBox.Controls.IndexOf(actionControl);
			if (index != -1)
			{
				//Remove the event handler in the control to prevent it from being
				//called during dispose. Dispose causes the end edit which marks as modified.
				uxActionsBox.SuspendLayout();
                UnsubscribeControl(actionControl);
				//This will also dispose the actionControl
                uxActionsBox.Controls.RemoveAt(index);

				//Add null control if there are no action controls
				if (uxActionsBox.Controls.Count == 0)
				{
					// doNotActivate is false here, so the placeholder goes through activation,
					// unlike at construction.
					AddAction(new NullControl(), false);
				}
				uxActionsBox.ResumeLayout();

				//This is necessary since the type of the selected action determines whether
				//the add button it enabled or not.
				if (actionControl is DeleteControl)
				{
                    uxAddAction.Enabled = true;
				}

				// Checks the removed control, because removing an invalid action can make the
				// group valid again.
				if (!actionControl.IsValid)
				{
                    //WARN: This is very dependent on event/code invocation order
                    //      (HandleActionControl_IsValidChanged -> OnIsValidChanged -> OnParentInvalidChanged), since
                    //      those handlers rely on knowing which control re-raised an event.
                    OnIsValidChanged();
				}

				MarkModified();
			}
		}

		/// <summary>
		/// Worked example with the constructor margins (3, 12, 0, 6): box bottom 100, box bottom
		/// margin 0, link height 15 and group padding 3 give Height 100 + 0 + 12 + 15 + 6 + 3 =
		/// 136, and the link Top 136 - 15 - 6 - 3 = 112, which is 12 below the box.
		/// </summary>
		private void UpdateHeight()
		{
            //Need to do checks against null since UpdateHeight could be called before those child controls are initialized
            //(such as the initial calls when exiting SuspendLayout).
            if ((uxActionsBox != null) && (uxDelete != null))
            {
                Height = uxActionsBox.Bottom + uxActionsBox.Margin.Bottom + uxAddAction.Margin.Top + uxAddAction.Height + uxAddAction.Margin.Bottom + uxGroupBox.Padding.Bottom;
                uxGroupBox.Height = Height;
                uxAddAction.Top = uxGroupBox.Height - uxAddAction.Height - uxAddAction.Margin.Bottom - uxGroupBox.Padding.Bottom;
            }
		}

        private void HandleControl_GotFocus(object sender, EventArgs e)
        {
            Control control = (Control)sender;
            if (ControlGotFocus != null)
            {
                ControlGotFocus.Invoke(this, new Obnevio.EventArgs<Control>(control));
            }
        }

        /// <summary>
        /// uxTypeSelector has AutoClose off, so it is closed here when focus leaves a subscribed
        /// control, unless focus moved into the selector itself.
        /// </summary>
        private void HandleControl_LostFocus(object sender, EventArgs e)
		{
			//Close any open command menus
            if (!uxTypeSelector.ContainsFocus)
			{
                uxTypeSelector.Close();
			}
		}

        /// <summary>
        /// Keeps subscriptions in step with children added to a subscribed control.
        /// </summary>
        private void HandleControl_ControlAdded(object sender, ControlEventArgs e)
        {
            SubscribeControl(e.Control);
        }

        private void HandleControl_ControlRemoved(object sender, ControlEventArgs e)
        {
            UnsubscribeControl(e.Control);
        }

        private void HandleEntryTypes_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
            // Opens 3 pixels below the link; the host is initialized after the drop-down is shown.
            uxTypeSelector.Show(uxChangeEntryTypes, new Point(0, uxChangeEntryTypes.Size.Height + 3));
            uxEntryTypesHost.Initialize();
		}

		private void HandleAddAction_Click(object sender, LinkLabelLinkClickedEventArgs e)
		{
            var addActionButton = (Control)sender;
            // Opens directly under the clicked link.
            uxActionMenu.Show(addActionButton, 0, addActionButton.Height);
		}

		private void HandleActionControl_IsValidChanged(object sender, EventArgs e)
		{
            //WARN: This is very dependent on event/code invocation order
            //      (HandleActionControl_IsValidChanged -> OnIsValidChanged -> OnParentInvalidChanged), since
            //      those handlers rely on knowing which control re-raised an event.
            OnIsValidChanged();
		}

		private void HandleActionControl_DeleteClicked(object sender, EventArgs e)
		{
            DeleteProcessingAction((ProcessingBaseControl)sender);
		}

		/// <summary>
		/// Every item is enabled first and then restricted, so no disabled state carries over from
		/// an earlier opening.
		/// </summary>
		private void HandleActionMenu_Opening(object sender, CancelEventArgs e)
		{
			//Start by making all menu actions enabled
            foreach (ToolStripMenuItem menuItem in uxActionMenu.Items)
			{
				menuItem.Enabled = true;
			}

			//Enforce that delete can be the only action when added
            foreach (Control control in uxActionsBox.Controls)
			{
				// Delete is offered only while the list holds just the placeholder, since a delete
				// action must be the only one.
				if (control is ProcessingBaseControl && !(control is NullControl))
				{
                    uxDeleteItem.Enabled = false;
					break;
				}
			}

			//Adjust per user rights
            SELDEVEXSetupDialog dialog = ParentDialog;
            // Move and Delete need rights from the dialog; without a dialog, or before its rights
            // are loaded, both stay disabled.
            if (dialog != null && dialog.AreRightsLoaded)
			{
                if (!dialog.HasDeleteRight)
				{
					//Cannot delete
                    uxDeleteItem.Enabled = false;
				}

                if (!dialog.HasMoveRight)
				{
					//Cannot move
                    uxMoveItem.Enabled = false;
				}
			}
			else
			{
				//No rights access available
                uxMoveItem.Enabled = false;
                uxDeleteItem.Enabled = false;
			}
		}

		/// <summary>
		/// A second request activates the existing Move control instead of adding another.
		/// </summary>
		private void HandleMoveItem_Click(object sender, EventArgs e)
		{
			//Only allow one Move action per group
			if (!ActivateActionControl(typeof (MoveControl)))
			{
                var control = new MoveControl(ParentDialog);
                control.SetFolderPathSuggestions(suggestedFolderPaths);
                AddAction(control, false);
			}
		}

		private void HandleTagsItem_Click(object sender, EventArgs e)
		{
			//Only allow one Assign Tags action per group
            if (!ActivateActionControl(typeof(SetTagsControl)))
			{
                AddAction(new SetTagsControl(ParentDialog), false);
			}
		}

		private void HandleFieldsItem_Click(object sender, EventArgs e)
		{
			//Only allow one Assign Fields action per group
            if (!ActivateActionControl(typeof(SetFieldsControl)))
			{
                AddAction(new SetFieldsControl(ParentDialog), false);
			}
		}

		private void HandleTemplateItem_Click(object sender, EventArgs e)
		{
			//Only allow one Apply Template action per group
            if (!ActivateActionControl(typeof(SetTemplateControl)))
			{
                AddAction(new SetTemplateControl(ParentDialog), false);
			}
		}

		/// <summary>
		/// No duplicate check here: the Opening handler disables this item once any real action is
		/// listed, and adding a DeleteControl disables the add link.
		/// </summary>
		private void HandleDeleteItem_Click(object sender, EventArgs e)
		{
			AddAction(new DeleteControl(), false);
		}

		private void HandleDelete_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			OnDeleteClicked();
		}

		private void HandleGroupBox_Resize(object sender, EventArgs e)
		{
			// The action box fills the group box width minus padding and margins, and the summary
			// label is held to one line left of the change link, with AutoEllipsis shortening
			// longer text.
			uxActionsBox.Width = uxGroupBox.Width - uxGroupBox.Padding.Horizontal - uxActionsBox.Margin.Horizontal;
			uxEntryTypes.MaximumSize = new Size(uxChangeEntryTypes.Left - uxChangeEntryTypes.Margin.Left - uxEntryTypes.Margin.Horizontal, uxEntryTypes.Font.Height);
		}

		private void HandleActionsBox_HeightChanged(object sender, ChangedEventArgs<int> e)
		{
			UpdateHeight();
		}

		private void HandleActionSelector_Opened(object sender, EventArgs e)
		{
            // The flag is reset on each opening, and the host starts from the current entry types.
            menuCloseWasDueToCancel = false;
            uxEntryTypesHost.Value = entryTypes;
        }

		/// <summary>
		/// The value is applied only if the host did not cancel, is valid and differs from the
		/// current value, so reopening without change does not mark the dialog modified.
		/// </summary>
		private void HandleActionSelector_Closed(object sender, ToolStripDropDownClosedEventArgs e)
		{
            //Handle message sent to host indicating this was closed (true/false based on user clicking Select/Cancel, respectively)
            if (!menuCloseWasDueToCancel &&
                    uxEntryTypesHost.IsValid &&
                    EntryTypes != uxEntryTypesHost.Value)
            {
                    EntryTypes = uxEntryTypesHost.Value;
				MarkModified();
			}
		}

        private void HandleEntryTypesHost_OnBeforeCloseByRequest(object sender, Obnevio.EventArgs<DialogResult> e)
        {
            // Runs before the drop-down closes, so the Closed handler sees this flag.
            menuCloseWasDueToCancel = (e.Value == DialogResult.Cancel);
        }

		/// <summary>
		/// Nested checks of Document, EntryFolders, Shortcut and ElectronicDocument pick one
		/// resource string per combination; the constructor default, Document with EntryFolders
		/// only, yields SELDEVEX_EntryTypes_AllDocs_NoShortcuts, and with none of the four flags
		/// set the label is empty.
		/// </summary>
		private void UpdateEntryTypesText()
		{
			string text = string.Empty;
			if (entryTypes.HasFlag(EntryTypes.Document))
			{
				//Documents
				if (entryTypes.HasFlag(EntryTypes.EntryFolders))
				{
					//Folders
					if (entryTypes.HasFlag(EntryTypes.Shortcut))
					{
						//Shortcuts
						if (entryTypes.HasFlag(EntryTypes.ElectronicDocument))
						{
							text = Resources.SELDEVEX_EntryTypes_All;
						}
						else
						{
							text = Resources.SELDEVEX_EntryTypes_AllDocs_DocShortcuts;
						}
					}
					else if (entryTypes.HasFlag(EntryTypes.ElectronicDocument))
					{
						text = Resources.SELDEVEX_EntryTypes_AllDocs_EDocShortcuts;
					}
					else
					{
						text = Resources.SELDEVEX_EntryTypes_AllDocs_NoShortcuts;
					}
				}
				else if (entryTypes.HasFlag(EntryTypes.Shortcut))
				{
					//Shortcuts
					if (entryTypes.HasFlag(EntryTypes.ElectronicDocument))
					{
						text = Resources.SELDEVEX_EntryTypes_Docs;
					}
					else
					{
						text = Resources.SELDEVEX_EntryTypes_Docs_DocShortcuts;
					}
				}
				else if (entryTypes.HasFlag(EntryTypes.ElectronicDocument))
				{
					text = Resources.SELDEVEX_EntryTypes_Docs_EDocShortcuts;
				}
				else
				{
					text = Resources.SELDEVEX_EntryTypes_Docs_NoShortcuts;
				}
			}
			else if (entryTypes.HasFlag(EntryTypes.EntryFolders))
			{
				//Folders
				if (entryTypes.HasFlag(EntryTypes.Shortcut))
				{
					//Shortcuts
					if (entryTypes.HasFlag(EntryTypes.ElectronicDocument))
					{
						text = Resources.SELDEVEX_EntryTypes_EDocs;
					}
					else
					{
						text = Resources.SELDEVEX_EntryTypes_EDocs_DocShortcuts;
					}
				}
				else if (entryTypes.HasFlag(EntryTypes.ElectronicDocument))
				{
					text = Resources.SELDEVEX_EntryTypes_EDocs_EDocShortcuts;
				}
				else
				{
					text = Resources.SELDEVEX_EntryTypes_EDocs_NoShortcuts;
				}
			}
			else if (entryTypes.HasFlag(EntryTypes.Shortcut))
			{
				//Shortcuts
				if (entryTypes.HasFlag(EntryTypes.ElectronicDocument))
				{
					text = Resources.SELDEVEX_EntryTypes_NoDocs;
				}
				else
				{
					text = Resources.SELDEVEX_EntryTypes_NoDocs_DocShortcuts;
				}
			}
			else if (entryTypes.HasFlag(EntryTypes.ElectronicDocument))
			{
				text = Resources.SELDEVEX_EntryTypes_NoDocs_EDocShortcuts;
			}

            uxEntryTypes.Text = text;
		}

        #region Vars
        private PostProcessingEntryTypesHost uxEntryTypesHost;
        /// <summary>
        /// Set by the host's close request and read when uxTypeSelector closes.
        /// </summary>
        private bool menuCloseWasDueToCancel;
		private EntryTypes entryTypes;
		/// <summary>
		/// Handed to every MoveControl created by this group.
		/// </summary>
		private readonly string[] suggestedFolderPaths;
		/// <summary>
		/// Filled lazily by ParentDialog and refreshed after the dialog is collected.
		/// </summary>
		private WeakReference parentDialog;
		/// <summary>
		/// Read only by the Processes setter when it builds DeleteControl instances.
		/// </summary>
		private bool confirmDeletion;
        #endregion
	}
}
