/*
 * Drives a status bar that shows a progress bar with a caption, plus icon items for save state,
 * the current item, connections, the document sending schedule and scripting state. ConstructItems
 * creates these items, registers their images, wires each item's update and click handlers, and
 * adds the items in display order. The Start, Step, Update, Stop and Clear status overrides each
 * build a ProgressItemUpdate and apply it at once to the shared progressItem and progressText,
 * swallowing any exception. The icon items refresh through their IdleUpdate handlers, which read
 * the current application state and pick one of the image keys registered in ConstructItems.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Obnevio.BatchProcessor;
using Obnevio.Project;
using Obnevio.Project.Design;
using Obnevio.UI;
using Obnevio.QuickFields;
using Obnevio.QuickFields.Scripting;
using Obnevio.QuickFields.Connection;

namespace Obnevio.QuickFields
{
	internal class QFStatusBar : BPStatusBar
	{
		private LfToolbarStatusItem sessionSaved;
		private LfToolbarStatusItem currentItem;
		private LfToolbarStatusItem connected;
		private LfToolbarStatusItem storingMethod;
		private LfToolbarStatusItem scriptingMethod;

		private LfToolbarStatusItem progressText;
		private LfToolbarProgressItem progressItem;

		private Queue<ProgressItemUpdate> progressQueue = new Queue<ProgressItemUpdate>();

		private bool async;

		public override void StartStatusEvent(string description, int min, int max, int step, bool async)
		{
			try
			{
				// Position 0 and Visible true reset the bar to its start and show both bar and
				// caption; passing -1 for min, max or step leaves that bar property unchanged,
				// since Update treats -1 as "not set".
				ProgressItemUpdate update = new ProgressItemUpdate(description, min, max, step, 0, true);

				// Can no longer use the queue to update the progress item, 
				// because when BP is performing a particular long-running operation, it calls
				// Update.. events in a loop without running messing with the Application's message loop.
				// Since the queue depends on the Application's message loop, it is not reliable and the
				// progress bar will not reflect the correct state of the ongoing operation.

				// Thus, instead of queuing the update, we simply execute it immediately instead.

				this.async = async;
				update.Update(this.progressItem, this.progressText);

				// Also, since we're no longer queuing updates, we need to refresh any added progress 
				// items on the statusbar; otherwise the progress bar will run only after the operation
				// is complete.

				// if this is not an async operation, call DoEvents to paint the statusbar with the new progress bar and text
				if (!async)
				{
					this.progressText.RaiseOnDirty();
					// DoEvents pumps pending window messages on the caller's thread, so other
					// queued input or timer handlers can also run here before the synchronous
					// operation resumes.
					System.Windows.Forms.Application.DoEvents();
				}
			}
			catch { }	// BP handles many (but seemingly random) of the status events.
			// Thus, some of the stray QF events don't really have to be handled 
			// because BP handles them already.
		}
		public override void StepStatusEvent()
		{
			try
			{
				// Step 1 is written to progressItem.Step before Increment is called, so it also
				// overwrites the step set by StartStatusEvent; e.g. a start with step 5 followed
				// by this call leaves the bar's Step at 1.
				new ProgressItemUpdate() { Increment = true, Step = 1 }.
					Update(this.progressItem, this.progressText);
			}
			catch { }
		}
		public override void StepStatusEvent(int step)
		{
			try
			{
				// A step of -1 skips the Step assignment, so Increment runs with whatever step the
				// bar already holds.
				new ProgressItemUpdate() { Increment = true, Step = step }.
					Update(this.progressItem, this.progressText);
			}
			catch { }
		}
		public override void StopStatusEvent()
		{
			try
			{
				// Visible false hides the bar and caption only because no other field is set;
				// Update would force Visible back to true if one were.
				new ProgressItemUpdate() { Visible = false }.
					Update(this.progressItem, this.progressText);
			}
			catch { }
		}
		public override void UpdateStatusEvent(string description)
		{
			try
			{
				new ProgressItemUpdate() { Text = description }.
					Update(this.progressItem, this.progressText);
			}
			catch { }
		}
		public override void UpdateStatusEvent(string description, int value)
		{
			try
			{
				// A value of -1 leaves the position unchanged and only the caption is updated.
				new ProgressItemUpdate() { Text = description, Position = value }.
					Update(this.progressItem, this.progressText);
			}
			catch { }
		}
		public override void ClearStatusEvents()
		{
			try
			{
				// Drops pending updates so that HandleProgressItemUpdate cannot show the bar again
				// after it is hidden below.
				this.progressQueue.Clear();

				new ProgressItemUpdate() { Visible = false }.
					Update(this.progressItem, this.progressText);
			}
			catch { }
		}

		/// <summary>
		/// Each image key registered here with EnsureImage must match a string literal that the
		/// Update handlers later assign to ImageKey.
		/// </summary>
		protected override void ConstructItems()
		{
			this.sessionSaved = new LfToolbarStatusItem();

			// Have to check whether the session is saved even if Session Saved isn't present in the status bar.
			BaseProject.ApplicationRequiresSave += new EventHandler(this.UpdateSessionSaved);
			sessionSaved.Clicked += new EventHandler(this.HandleSessionSavedClicked);
			sessionSaved.MinWidth = 30;
			sessionSaved.ShowLeftBorder = true;

			// UpdateSessionSaved shows it when the application needs saving.
			sessionSaved.Visible = false;

			BaseProject.EnsureImage("StatusBar_Save", Resources.Save, false);
			sessionSaved.ImageKey = "StatusBar_Save";

			this.currentItem = new LfToolbarStatusItem(true);
			this.currentItem.IdleUpdate += new EventHandler(this.UpdateCurrentItem);
			this.currentItem.ShowRightBorder = true;
			this.currentItem.ShowLeftBorder = true;
			this.currentItem.MinWidth = 30;

			this.connected = new LfToolbarStatusItem(true);
			this.connected.IdleUpdate += new EventHandler(this.UpdateConnectedStatus);
			this.connected.ShowLeftBorder = true;
			this.connected.ShowRightBorder = true;
			this.connected.MinWidth = 30;
			this.connected.Clicked += new EventHandler(this.HandleConnectedItemClicked);
			BaseProject.EnsureImage("StatusBar_Connected", Resources.Connected, false);
			BaseProject.EnsureImage("StatusBar_Disconnected", Resources.Disconnected, false);

			this.storingMethod = new LfToolbarStatusItem(true);
			this.storingMethod.IdleUpdate += new EventHandler(this.UpdateStoringMethod);
			this.storingMethod.ShowLeftBorder = true;
			this.storingMethod.ShowRightBorder = true;
			this.storingMethod.MinWidth = 30;
			this.storingMethod.Clicked += new EventHandler(this.HandleStoringMethodItemClicked);

			BaseProject.EnsureImage("StoreSchedule", Resources.Delivery, false);
			BaseProject.EnsureImage("StoreImmediate", Resources.StoreImmediate, false);
			BaseProject.EnsureImage("StoreManual", Resources.StoreManual, false);

			this.scriptingMethod = new LfToolbarStatusItem(true);
			this.scriptingMethod.IdleUpdate += new EventHandler(this.UpdateScriptingMethod);
			this.scriptingMethod.ShowLeftBorder = true;
			this.scriptingMethod.ShowRightBorder = true;
			this.scriptingMethod.MinWidth = 30;
			this.scriptingMethod.Clicked += new EventHandler(this.HandleScriptingItemClicked);

			BaseProject.EnsureImage("Status_NoScripts", Resources.HasNoScripts, false);
			BaseProject.EnsureImage("Status_HasScripts", Resources.HasScripts, false);

			BaseProject.EnsureImage("Status_ScriptsCompiling", Resources.HasScriptsCompiling, false);
			BaseProject.EnsureImage("Status_ScriptsExecuting", Resources.HasScriptsExecuting, false);

			BaseProject.EnsureImage("Status_ScriptsError", Resources.HasScriptErrors, false);
			BaseProject.EnsureImage("Status_ScriptsDisabled", Resources.HasScriptsDisabled, false);

			this.progressItem = new LfToolbarProgressItem();
			this.progressItem.Block = true;

			// Stays hidden until a status event applies an update that sets Visible to true.
			this.progressItem.Visible = false;
			this.progressItem.IdleUpdate += new EventHandler(this.HandleProgressItemUpdate);

			this.progressText = new LfToolbarStatusItem();
			this.progressText.Visible = false;

			// Items appear in the order they are added: the spring item, then the progress caption
			// and bar, then the current, details, scripting, storing, connection, current-item and
			// save icons.
			AddSpringItem();

			this.Items.Add(this.progressText);
			this.Items.Add(this.progressItem);

			AddCurrentItem();
            AddDetailsItem();
			this.Items.Add(this.scriptingMethod);
			this.Items.Add(this.storingMethod);

			this.Items.Add(this.connected);
			this.Items.Add(this.currentItem);
			this.Items.Add(this.sessionSaved);
		}

		protected virtual void HandleProgressItemUpdate(object sender, System.EventArgs e)
		{
			try
			{
                // Thought it would be better to have a maximum bailout so that the statusbar
                // doesn't melt down from trying to keep up with the application.
                // For now, just designating a maximum number of progress item changes to be handled in the loop below.

                int count = 0;
                // Caps one pass at half the queue plus one. With 10 pending updates countMax is 5
                // and count runs from 0 to 5, so 6 are applied and 4 wait for the next pass. With
                // 1 pending, countMax is 0 and that update is still applied.
                int countMax = this.progressQueue.Count / 2;
                while (this.progressQueue.Count > 0 && count <= countMax)
				{
                    count++;
					ProgressItemUpdate update = this.progressQueue.Dequeue();
					update.Update(this.progressItem, this.progressText);

					// A hiding update ends the pass early, so updates queued after it are not
					// applied in this same pass.
					if (update.Visible.HasValue)
					{
						if (update.Visible == false)
							break;
					}
				}
			}
			catch { }
		}
		protected virtual void HandleSessionSavedClicked(object sender, EventArgs e)
		{
			// Saves by running the registered File.Save command, reported as a menu click.
			BaseProject.CommandManager["File.Save"].Click(null, null, CommandSource.Menu);
		}

		protected virtual void UpdateSessionSaved(object sender, EventArgs e)
		{
			// Re-read each time ApplicationRequiresSave fires, so the icon shows only while
			// ApplicationDirty is true.
			this.sessionSaved.Visible = BaseProject.ApplicationDirty;
		}

		protected virtual void UpdateScriptingMethod(object sender, EventArgs e)
		{
			// Visibility depends only on the licence feature; the image and tooltip below are
			// still updated while the item is hidden.
			this.scriptingMethod.Visible = QFLicenseManager.HasFeature("Toolkit");
            if (!QFManager.Instance.HasScripts)
            {
                this.scriptingMethod.ImageKey = "Status_NoScripts";
                this.scriptingMethod.SetTooltip(Resources.ScriptingStatus_NoScripts);
            }
            else if (QFManager.Instance.ScriptManagerExists)
            {
                switch (QFManager.Instance.ScriptManager.State)
                {
                    case QFScriptManager.ProjectState.NoScripts:
                        this.scriptingMethod.ImageKey = "Status_NoScripts";
                        this.scriptingMethod.SetTooltip(Resources.ScriptingStatus_NoScripts);
                        break;
                    case QFScriptManager.ProjectState.NoExecutionContext:
                    // These three states share the plain "has scripts" icon, so warnings and a
                    // missing execution context are not shown separately.
                    case QFScriptManager.ProjectState.Ready:
                    case QFScriptManager.ProjectState.ScriptsWithWarnings:
                        this.scriptingMethod.ImageKey = "Status_HasScripts";
                        this.scriptingMethod.SetTooltip(Resources.ScriptingStatus_Scripts);
                        break;
                    case QFScriptManager.ProjectState.Compiling:
                        this.scriptingMethod.ImageKey = "Status_ScriptsCompiling";
                        this.scriptingMethod.SetTooltip(Resources.ScriptingStatus_Compiling);
                        break;
                    case QFScriptManager.ProjectState.Executing:
                        this.scriptingMethod.ImageKey = "Status_ScriptsExecuting";
                        this.scriptingMethod.SetTooltip(Resources.ScriptingStatus_Executing);
                        break;
                    case QFScriptManager.ProjectState.ScriptsWithErrors:
                        this.scriptingMethod.ImageKey = "Status_ScriptsError";
                        this.scriptingMethod.SetTooltip(Resources.ScriptingStatus_Errors);
                        break;
                    case QFScriptManager.ProjectState.Disabled:
                        this.scriptingMethod.ImageKey = "Status_ScriptsDisabled";
                        this.scriptingMethod.SetTooltip(Resources.ScriptingStatus_Disabled);
                        break;
                }
            }
		}

		protected virtual void HandleScriptingItemClicked(object sender, EventArgs e)
		{
			if (BPManager.Instance.CurrentSession != null)
				BaseProject.CommandManager["Tools.ViewScripts"].Click(null);
		}
		protected virtual void UpdateStoringMethod(object sender, EventArgs e)
		{
			this.storingMethod.Visible = QFManager.CurrentSession != null;

			if (QFManager.CurrentSession != null)
			{
				// The tooltip is the enum's display name. It is computed before the switch, so it
				// is set even for a value that has no image case.
				string tooltip = AttributeHelper.GetEnumDisplayName(QFManager.CurrentSession.ScheduleSettings.SendDocuments);
				// Stays empty for any setting other than the three handled below, which clears the
				// icon.
				string image = string.Empty;
				switch (QFManager.CurrentSession.ScheduleSettings.SendDocuments)
				{
					case QFSettings.SendDocumentsSetting.Manual:
						image = "StoreManual";
						break;
					case QFSettings.SendDocumentsSetting.Immediate:
						image = "StoreImmediate";
						break;
					case QFSettings.SendDocumentsSetting.Scheduled:
						image = "StoreSchedule";
						break;
				}

				this.storingMethod.ImageKey = image;
				this.storingMethod.SetTooltip(tooltip);
			}
		}

		protected virtual void HandleStoringMethodItemClicked(object sender, EventArgs e)
		{
			if (BPManager.Instance.CurrentSession != null)
			{
				// Both the options control and the dialog are disposed when their using blocks
				// exit, after the result has been read.
				using (Options.ScheduleOptions scheduleOptions = new Options.ScheduleOptions())
				{
					scheduleOptions.Value = QFManager.CurrentSession.ScheduleSettings;

					using (HostedOptionsDialog dialog = new HostedOptionsDialog(scheduleOptions, new System.Windows.Forms.Padding(0, 0, 0, 5)))
					{
						dialog.RightToLeftLayout = true;
						dialog.RightToLeft = BPManager.Instance.MainForm.RightToLeft;
						dialog.Text = Resources.SendDocuments;
						dialog.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
						// The minimum size is the initial size and the maximum height equals the
						// current height, so the dialog can only grow wider, up to twice the
						// options control's width; e.g. a 300-pixel-wide control allows up to 600
						// pixels.
						dialog.MinimumSize = dialog.Size;
						dialog.MaximumSize = new System.Drawing.Size(scheduleOptions.Size.Width * 2, dialog.Height);

						if (dialog.ShowDialog(BPManager.Instance.MainForm) == System.Windows.Forms.DialogResult.OK)
						{
							// The settings are replaced only on OK; any other result leaves the
							// session's schedule as it was.
							QFManager.CurrentSession.ScheduleSettings = (SessionScheduleSettings)dialog.Value;
						}
					}
				}
			}
		}

		protected virtual void UpdateConnectedStatus(object sender, System.EventArgs e)
		{
			try
			{
				List<ConnectionStatusData> statuses = BatchProcessor.ConnectionManager.RetrieveConnectionStatus();
				// An empty list shows the disconnected icon. Any exception below is swallowed and
				// leaves the previous icon and tooltip.
				if (statuses.Count == 0)
				{
					this.connected.SetTooltip(Resources.Status_Disconnected);
					this.connected.ImageKey = "StatusBar_Disconnected";
				}
				else
				{
					StringBuilder text = new StringBuilder();
					// Builds one tooltip line per connection as Repository(User), showing a blank
					// user as the Windows authentication text; e.g. two connections give
					// "RepoA(user1)" and "RepoB(user2)" on separate lines.
					foreach (ConnectionStatusData status in statuses)
					{
						if (text.Length != 0)
							text.AppendLine();
						text.AppendFormat("{0}({1})", status.Repository,
							string.IsNullOrEmpty(status.User) ? Resources.WindowsAuthentication : status.User);
					}

					this.connected.ImageKey = "StatusBar_Connected";
					this.connected.SetTooltip(text.ToString());
				}
			}
			catch { }
		}

		protected virtual void HandleConnectedItemClicked(object sender, System.EventArgs e)
		{
			// The prompt appears only with an open session and at least one connection. Answering
			// Yes restarts the connection manager; any other answer does nothing.
			if ((BPManager.Instance.CurrentSession != null) && (BatchProcessor.ConnectionManager.RetrieveConnectionStatus().Count > 0))
				using (MessageBoxPrompt prompt = new MessageBoxPrompt("Prompt_DisconnectAll", Resources.Connections_DisconnectTitle, System.Windows.Forms.DialogResult.Yes,
					true, System.Windows.Forms.MessageBoxButtons.YesNo))
				{
					if (prompt.Show(BPManager.Instance.MainForm, Resources.Connections_DisconnectMessage,
						Resources.Connections_DisconnectTitle).Result == System.Windows.Forms.DialogResult.Yes)
						BatchProcessor.ConnectionManager.Restart();
				}
		}
		protected virtual void UpdateCurrentItem(object sender, System.EventArgs e)
		{
			ISessionItem cItem = BPManager.Instance.CurrentItem;
			// With no current item, both the tooltip and the icon are cleared.
			if (object.ReferenceEquals(null, cItem))
			{
				this.currentItem.SetTooltip(String.Empty);
				this.currentItem.ImageKey = string.Empty;
			}
			else
			{
                // The key is the item's runtime type name, so one icon is registered per item type
                // and reused for every item of that type.
                string imageKey = cItem.GetType().FullName;
                BaseProject.EnsureImage(imageKey, BPItemDesigner.GetItemIcon(cItem), false);
				this.currentItem.ImageKey = imageKey;
				// Text is cleared so the item shows only its icon, with the item's ToString in the
				// tooltip.
				this.currentItem.Text = string.Empty;
				this.currentItem.SetTooltip(cItem.ToString());
			}
		}

		/// <summary>
		/// Carries one change to the progress bar and caption. A value of -1 in Min, Max, Step or
		/// Position, and null in Text, Visible or Increment, mean "leave as is", so -1 can never be
		/// applied as a real value.
		/// </summary>
		private class ProgressItemUpdate
		{
			public ProgressItemUpdate()
			{
				this.Max = -1;
				this.Min = -1;
				this.Step = -1;
				this.Position = -1;
				this.Text = null;
				this.Visible = null;
			}

			public ProgressItemUpdate(string description, int min, int max, int step, int position, bool visible)
			{
				this.Text = description;
				this.Min = min;
				this.Max = max;
				this.Step = step;
				this.Position = position;
				this.Visible = visible;
			}

			public int Min { get; set; }
			public int Max { get; set; }
			public int Step { get; set; }
			public int Position { get; set; }
			public string Text { get; set; }
			public bool? Visible { get; set; }
			public bool? Increment { get; set; }

			public void Update(LfToolbarProgressItem progressItem, LfToolbarStatusItem progressText)
			{
				// Setting any field marks the update visible, so every value change shows the bar
				// and caption; only an update with nothing else set can hide them.
				if (this.Step != -1)
				{
					progressItem.Step = this.Step;
					this.Visible = true;
				}

				if (this.Min != -1)
				{
					progressItem.Min = this.Min;
					this.Visible = true;
				}

				if (this.Max != -1)
				{
					progressItem.Max = this.Max;
					this.Visible = true;
				}

				if (this.Text != null)
				{
					progressText.Text = this.Text;
					this.Visible = true;
				}

				if (this.Position != -1)
				{
					progressItem.Position = this.Position;
					this.Visible = true;
				}

				// Only null is checked, so Increment = false still increments the bar once.
				if (this.Increment != null)
				{
					progressItem.Increment();
					this.Visible = true;
				}


				// The bar and its caption are always shown or hidden together.
				if (this.Visible != null)
				{
					progressText.Visible = (bool)this.Visible;
					progressItem.Visible = (bool)this.Visible;
				}
			}
		}
	}
}
