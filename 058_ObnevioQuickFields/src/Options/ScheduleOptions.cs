/*
 * Edits how a session's documents are sent: manually, immediately, or on a schedule with chosen
 * weekdays, a start time and an optional Windows account. The settings object is either one handed
 * in through Value or, when none is, the current global schedule settings. SetValuesToUI copies
 * settings into the controls and GetValuesFromUI copies them back. The valuesLoaded flag stops the
 * radio handlers from marking the page dirty while the controls are being filled. Applying in
 * scheduled mode creates a scheduled task, asking for credentials and retrying once if the first
 * attempt fails; the other modes delete the task instead.
 */
using Obnevio.BatchProcessor;
using Obnevio.ComponentModel;
using Obnevio.QuickFields.Runtime;
using Obnevio.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace Obnevio.QuickFields.Options
{
	[SROptionGroup("OptionGroup_Session", "QFSessionIcon")]
	[OptionGroupPriority((OptionPriorityAttribute.OptionPriority)1000)]
	[OptionRank(50)]
	[SRDisplayName("ScheduleOptions")]
	[SRDescription("ScheduleOptionsDesc")]
	[SRBitmap("Delivery")]
	[HelpTopic(Keyword = "Options - Current Session - Send Documents-Delivery Schedule")]
	public class ScheduleOptions : OptionsPageBase, IHostedOptionsPage
	{
		/// <summary>
		/// Becomes true once the controls show Settings. OnBeforeShow checks it so it loads only
		/// once, and the radio handlers check it so filling the controls from code does not call
		/// SetDirty.
		/// </summary>
		private bool valuesLoaded;

		/// <summary>
		/// Set through Value. When it is null, Settings falls back to QFSettings.Current.Schedule.
		/// </summary>
		private SessionScheduleSettings hostedSettings;

		/// <summary>
		/// Account chosen in the login dialog, kept here until GetValuesFromUI writes it to the
		/// schedule. A null userName means no account is used.
		/// </summary>
		private SecureString userName;

		private SecureString password;

		/// <summary>
		/// Filled in the constructor. Each checkbox's Tag holds its DayOfWeek, and both sync
		/// methods loop over this list.
		/// </summary>
		private List<CheckBox> daysOfWeek = new List<CheckBox>();

		private IContainer components;

		private GroupBox uxOptionsContainer;

		private Label label1;

		private RadioButton uxSendManually;

		private RadioButton uxSendImmediately;

		private RadioButton uxSendScheduled;

		private Panel uxScheduleContainer;

		private Label label2;

		private Label label4;

		private DateTimePicker uxStartTime;

		private Label label3;

		private CheckBox uxSunday;

		private CheckBox uxSaturday;

		private CheckBox uxFriday;

		private CheckBox uxThursday;

		private CheckBox uxWednesday;

		private CheckBox uxTuesday;

		private CheckBox uxMonday;

		private Button uxConfigureUserAccount;

		private Label uxUserAccountLabel;

		OptionsPageBase IHostedOptionsPage.OptionControl => this;

		/// <summary>
		/// The getter first writes the controls into Settings, so callers get the current edits.
		/// The setter clears valuesLoaded around SetValuesToUI. A value of another type becomes
		/// null through the as cast, so Settings falls back to the global settings.
		/// </summary>
		public virtual object Value
		{
			get
			{
				GetValuesFromUI();
				return Settings;
			}
			set
			{
				valuesLoaded = false;
				hostedSettings = (value as SessionScheduleSettings);
				SetValuesToUI();
				valuesLoaded = true;
			}
		}

		protected string GroupBoxText
		{
			get
			{
				return uxOptionsContainer.Text;
			}
			set
			{
				uxOptionsContainer.Text = value;
			}
		}

		protected virtual SessionScheduleSettings Settings
		{
			get
			{
				if (hostedSettings != null)
				{
					return hostedSettings;
				}
				return QFSettings.Current.Schedule;
			}
		}

		public ScheduleOptions()
		{
			InitializeComponent();
			// The icon is disposed once it has been copied into a bitmap.
			using (Icon icon = new Icon(Resources.Delivery, new Size(16, 16)))
			{
				base.Image = (Image)icon.ToBitmap();
			}
			// These tags must be set before any SetValuesToUI or GetValuesFromUI call, because
			// both cast Tag to DayOfWeek.
			uxMonday.Tag = DayOfWeek.Monday;
			daysOfWeek.Add(uxMonday);
			uxTuesday.Tag = DayOfWeek.Tuesday;
			daysOfWeek.Add(uxTuesday);
			uxWednesday.Tag = DayOfWeek.Wednesday;
			daysOfWeek.Add(uxWednesday);
			uxThursday.Tag = DayOfWeek.Thursday;
			daysOfWeek.Add(uxThursday);
			uxFriday.Tag = DayOfWeek.Friday;
			daysOfWeek.Add(uxFriday);
			uxSaturday.Tag = DayOfWeek.Saturday;
			daysOfWeek.Add(uxSaturday);
			uxSunday.Tag = DayOfWeek.Sunday;
			daysOfWeek.Add(uxSunday);
		}

		object IHostedOptionsPage.CreateDefaultOptionsObject()
		{
			return new SessionScheduleSettings();
		}

		/// <summary>
		/// Throws ArgumentException for any other type, including null.
		/// </summary>
		object IHostedOptionsPage.CloneOptionsObject(object value)
		{
			if (value is SessionScheduleSettings)
			{
				return ((SessionScheduleSettings)value).Clone();
			}
			throw new ArgumentException($"value must be of type '{typeof(SessionScheduleSettings).FullName}'.", "value");
		}

		/// <summary>
		/// Loads the controls on first show only when the Value setter has not already done so.
		/// </summary>
		protected override void OnBeforeShow()
		{
			if (!valuesLoaded)
			{
				SetValuesToUI();
				valuesLoaded = true;
			}
			base.OnBeforeShow();
		}

		protected override void OnApplyChanges()
		{
			GetValuesFromUI();
			if (Settings.SendDocuments == QFSettings.SendDocumentsSetting.Scheduled)
			{
				// A session with no Path is saved first, but only when the processor is a
				// QFSessionProcessor.
				if (QFManager.CurrentSession.Path == null && QFManager.BPManager.SessionProcessor is QFSessionProcessor qFSessionProcessor)
				{
					qFSessionProcessor.SaveSession();
				}
				// The first attempt is silent. If it fails, the user is asked for credentials, the
				// controls are read again so the new account reaches Settings, and the retry shows
				// its error. If the retry also fails, DialogResult None keeps the form open and
				// base apply is skipped.
				if (!CreateTask(showErrorMsg: false))
				{
					DisplayLoginDialog();
					GetValuesFromUI();
					if (!CreateTask(showErrorMsg: true))
					{
						Form form = FindForm();
						if (form != null)
						{
							form.DialogResult = DialogResult.None;
						}
						return;
					}
				}
			}
			else
			{
				Settings.DeleteScheduledTask();
			}
			BPManager.Instance.CurrentSession.MarkModified(BPManager.Instance.CurrentSession);
			base.OnApplyChanges();
		}

		/// <summary>
		/// Returns false on any exception and shows the message only when showErrorMsg is true.
		/// </summary>
		private bool CreateTask(bool showErrorMsg)
		{
			try
			{
				Settings.CreateScheduledTask();
				return true;
			}
			catch (Exception ex)
			{
				if (showErrorMsg)
				{
					BPManager.ShowErrorBox(ex.Message);
					return false;
				}
				return false;
			}
		}

		/// <summary>
		/// Cancelling reloads the controls from Settings, dropping unapplied edits.
		/// </summary>
		protected override void OnCancelChanges()
		{
			SetValuesToUI();
			base.OnCancelChanges();
		}

		protected void SetValuesToUI()
		{
			SessionScheduleSettings settings = Settings;
			if (settings != null)
			{
				// Any value other than Manual or Immediate selects the scheduled option.
				switch (settings.SendDocuments)
				{
				case QFSettings.SendDocumentsSetting.Manual:
					uxSendManually.Checked = true;
					break;
				case QFSettings.SendDocumentsSetting.Immediate:
					uxSendImmediately.Checked = true;
					break;
				default:
					uxSendScheduled.Checked = true;
					break;
				}
				// Days, time and account load only in scheduled mode. Otherwise those controls
				// keep their current state, which at first is the designer default of all seven
				// days checked.
				if (uxSendScheduled.Checked)
				{
					foreach (CheckBox dayOfWeek in daysOfWeek)
					{
						dayOfWeek.Checked = settings.SendDocumentsSchedule.IncludesDayOfWeek((DayOfWeek)dayOfWeek.Tag);
					}
					uxStartTime.Value = settings.SendDocumentsSchedule.StartTime;
					if (!settings.SendDocumentsSchedule.UseAccount)
					{
						uxUserAccountLabel.Text = Resources.None;
						userName = null;
						password = null;
					}
					else
					{
						uxUserAccountLabel.Text = settings.SendDocumentsSchedule.UserName.Decrypt();
						userName = settings.SendDocumentsSchedule.UserName;
						password = settings.SendDocumentsSchedule.Password;
					}
				}
				// In a non-zero display mode, the page is enabled only when the operator has the
				// scheduling-options right.
				if (QFManager.CurrentSession != null && QFManager.CurrentSession.DisplayMode != 0)
				{
					base.Enabled = QFManager.HasOperatorRight(QFSettings.OperatorRightsSetting.SchedulingOptions);
				}
			}
		}

		protected void GetValuesFromUI()
		{
			SessionScheduleSettings settings = Settings;
			if (base.IsDirty)
			{
				BPManager.Instance.CurrentSession.MarkModified(BPManager.Instance.CurrentSession);
			}
			if (settings != null)
			{
				// Manual and Immediate return early, so the stored schedule days, time and account
				// stay unchanged.
				if (uxSendManually.Checked)
				{
					settings.SendDocuments = QFSettings.SendDocumentsSetting.Manual;
					return;
				}
				if (uxSendImmediately.Checked)
				{
					settings.SendDocuments = QFSettings.SendDocumentsSetting.Immediate;
					return;
				}
				settings.SendDocuments = QFSettings.SendDocumentsSetting.Scheduled;
				foreach (CheckBox dayOfWeek in daysOfWeek)
				{
					if (dayOfWeek.Checked)
					{
						settings.SendDocumentsSchedule.IncludeDayOfWeek((DayOfWeek)dayOfWeek.Tag);
					}
					else
					{
						settings.SendDocumentsSchedule.RemoveDayOfWeek((DayOfWeek)dayOfWeek.Tag);
					}
				}
				settings.SendDocumentsSchedule.StartTime = uxStartTime.Value;
				// With no account, UseAccount becomes false and the stored name and password are
				// left as they were.
				settings.SendDocumentsSchedule.UseAccount = userName != null;
				if (userName != null)
				{
					settings.SendDocumentsSchedule.UserName = userName;
					settings.SendDocumentsSchedule.Password = password;
				}
			}
		}

		private void HandleSendManually_CheckedChanged(object sender, EventArgs e)
		{
			if (uxSendManually.Checked && valuesLoaded)
			{
				SetDirty();
			}
		}

		private void HandleSendImmediately_CheckedChanged(object sender, EventArgs e)
		{
			if (uxSendImmediately.Checked && valuesLoaded)
			{
				SetDirty();
			}
		}

		/// <summary>
		/// The schedule panel follows the scheduled radio. A notice appears only when the user
		/// picks scheduled after loading, not when SetValuesToUI selects it.
		/// </summary>
		private void HandleSendScheduled_CheckedChanged(object sender, EventArgs e)
		{
			uxScheduleContainer.Enabled = uxSendScheduled.Checked;
			if (uxSendScheduled.Checked && valuesLoaded)
			{
				using (MessageBoxPrompt messageBoxPrompt = new MessageBoxPrompt("ShowNotSupportedNotice_SendOnSchedule", "NotSupportedNotice_SendOnSchedule", DialogResult.OK, isShown: true, MessageBoxIcon.Asterisk, MessageBoxButtons.OK, MessageBoxDefaultButton.Button1))
				{
					MessageBoxPrompt messageBoxPrompt2 = messageBoxPrompt;
					messageBoxPrompt2.Show(this, Resources.NotSupportedNotice_SendOnSchedule, Resources.NotSupportedNotice_Title);
				}
				SetDirty();
			}
		}

		private void HandleDayOfWeekChecked(object sender, EventArgs e)
		{
			SetDirty();
		}

		private void HandleStartTime_ValueChanged(object sender, EventArgs e)
		{
			SetDirty();
		}

		private void HandleConfigureUserAccount_Click(object sender, EventArgs e)
		{
			DisplayLoginDialog();
		}

		private void DisplayLoginDialog()
		{
			string user = null;
			if (userName != null)
			{
				user = userName.Decrypt();
			}
			if (string.IsNullOrEmpty(user))
			{
				user = ((!string.IsNullOrEmpty(Environment.UserDomainName)) ? (Environment.UserDomainName + "\\" + Environment.UserName) : Environment.UserName);
			}
			using (WindowsPasswordDialog windowsPasswordDialog = new WindowsPasswordDialog())
			{
				windowsPasswordDialog.RightToLeftLayout = true;
				windowsPasswordDialog.RightToLeft = base.RightToLeft;
				windowsPasswordDialog.User = user;
				windowsPasswordDialog.HelpKeyword = "Options - Current Session - Send Documents-Delivery Schedule";
				if (windowsPasswordDialog.ShowDialog(this) == DialogResult.OK)
				{
					if (string.IsNullOrEmpty(windowsPasswordDialog.User))
					{
						userName = null;
						password = null;
						uxUserAccountLabel.Text = Resources.None;
					}
					else
					{
						userName = new SecureString(windowsPasswordDialog.User);
						password = windowsPasswordDialog.Password;
						uxUserAccountLabel.Text = windowsPasswordDialog.User;
					}
					SetDirty();
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout. The default state is manual sending with all seven days checked, and
		/// every checkbox and radio is wired to its handler here.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(ScheduleOptions));
			this.uxOptionsContainer = new System.Windows.Forms.GroupBox();
			this.uxScheduleContainer = new System.Windows.Forms.Panel();
			this.uxConfigureUserAccount = new System.Windows.Forms.Button();
			this.uxUserAccountLabel = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.uxStartTime = new System.Windows.Forms.DateTimePicker();
			this.label3 = new System.Windows.Forms.Label();
			this.uxSunday = new System.Windows.Forms.CheckBox();
			this.uxSaturday = new System.Windows.Forms.CheckBox();
			this.uxFriday = new System.Windows.Forms.CheckBox();
			this.uxThursday = new System.Windows.Forms.CheckBox();
			this.uxWednesday = new System.Windows.Forms.CheckBox();
			this.uxTuesday = new System.Windows.Forms.CheckBox();
			this.uxMonday = new System.Windows.Forms.CheckBox();
			this.label2 = new System.Windows.Forms.Label();
			this.uxSendScheduled = new System.Windows.Forms.RadioButton();
			this.uxSendImmediately = new System.Windows.Forms.RadioButton();
			this.uxSendManually = new System.Windows.Forms.RadioButton();
			this.label1 = new System.Windows.Forms.Label();
			this.uxOptionsContainer.SuspendLayout();
			this.uxScheduleContainer.SuspendLayout();
			base.SuspendLayout();
			componentResourceManager.ApplyResources(this.uxOptionsContainer, "uxOptionsContainer");
			this.uxOptionsContainer.Controls.Add(this.uxScheduleContainer);
			this.uxOptionsContainer.Controls.Add(this.uxSendScheduled);
			this.uxOptionsContainer.Controls.Add(this.uxSendImmediately);
			this.uxOptionsContainer.Controls.Add(this.uxSendManually);
			this.uxOptionsContainer.Controls.Add(this.label1);
			this.uxOptionsContainer.Name = "uxOptionsContainer";
			this.uxOptionsContainer.TabStop = false;
			componentResourceManager.ApplyResources(this.uxScheduleContainer, "uxScheduleContainer");
			this.uxScheduleContainer.Controls.Add(this.uxConfigureUserAccount);
			this.uxScheduleContainer.Controls.Add(this.uxUserAccountLabel);
			this.uxScheduleContainer.Controls.Add(this.label4);
			this.uxScheduleContainer.Controls.Add(this.uxStartTime);
			this.uxScheduleContainer.Controls.Add(this.label3);
			this.uxScheduleContainer.Controls.Add(this.uxSunday);
			this.uxScheduleContainer.Controls.Add(this.uxSaturday);
			this.uxScheduleContainer.Controls.Add(this.uxFriday);
			this.uxScheduleContainer.Controls.Add(this.uxThursday);
			this.uxScheduleContainer.Controls.Add(this.uxWednesday);
			this.uxScheduleContainer.Controls.Add(this.uxTuesday);
			this.uxScheduleContainer.Controls.Add(this.uxMonday);
			this.uxScheduleContainer.Controls.Add(this.label2);
			this.uxScheduleContainer.Name = "uxScheduleContainer";
			componentResourceManager.ApplyResources(this.uxConfigureUserAccount, "uxConfigureUserAccount");
			this.uxConfigureUserAccount.Name = "uxConfigureUserAccount";
			this.uxConfigureUserAccount.UseVisualStyleBackColor = true;
			this.uxConfigureUserAccount.Click += new System.EventHandler(HandleConfigureUserAccount_Click);
			componentResourceManager.ApplyResources(this.uxUserAccountLabel, "uxUserAccountLabel");
			this.uxUserAccountLabel.AutoEllipsis = true;
			this.uxUserAccountLabel.Name = "uxUserAccountLabel";
			componentResourceManager.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			this.uxStartTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
			componentResourceManager.ApplyResources(this.uxStartTime, "uxStartTime");
			this.uxStartTime.Name = "uxStartTime";
			this.uxStartTime.ShowUpDown = true;
			this.uxStartTime.ValueChanged += new System.EventHandler(HandleStartTime_ValueChanged);
			componentResourceManager.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			componentResourceManager.ApplyResources(this.uxSunday, "uxSunday");
			this.uxSunday.Checked = true;
			this.uxSunday.CheckState = System.Windows.Forms.CheckState.Checked;
			this.uxSunday.Name = "uxSunday";
			this.uxSunday.UseVisualStyleBackColor = true;
			this.uxSunday.CheckedChanged += new System.EventHandler(HandleDayOfWeekChecked);
			componentResourceManager.ApplyResources(this.uxSaturday, "uxSaturday");
			this.uxSaturday.Checked = true;
			this.uxSaturday.CheckState = System.Windows.Forms.CheckState.Checked;
			this.uxSaturday.Name = "uxSaturday";
			this.uxSaturday.UseVisualStyleBackColor = true;
			this.uxSaturday.CheckedChanged += new System.EventHandler(HandleDayOfWeekChecked);
			componentResourceManager.ApplyResources(this.uxFriday, "uxFriday");
			this.uxFriday.Checked = true;
			this.uxFriday.CheckState = System.Windows.Forms.CheckState.Checked;
			this.uxFriday.Name = "uxFriday";
			this.uxFriday.UseVisualStyleBackColor = true;
			this.uxFriday.CheckedChanged += new System.EventHandler(HandleDayOfWeekChecked);
			componentResourceManager.ApplyResources(this.uxThursday, "uxThursday");
			this.uxThursday.Checked = true;
			this.uxThursday.CheckState = System.Windows.Forms.CheckState.Checked;
			this.uxThursday.Name = "uxThursday";
			this.uxThursday.UseVisualStyleBackColor = true;
			this.uxThursday.CheckedChanged += new System.EventHandler(HandleDayOfWeekChecked);
			componentResourceManager.ApplyResources(this.uxWednesday, "uxWednesday");
			this.uxWednesday.Checked = true;
			this.uxWednesday.CheckState = System.Windows.Forms.CheckState.Checked;
			this.uxWednesday.Name = "uxWednesday";
			this.uxWednesday.UseVisualStyleBackColor = true;
			this.uxWednesday.CheckedChanged += new System.EventHandler(HandleDayOfWeekChecked);
			componentResourceManager.ApplyResources(this.uxTuesday, "uxTuesday");
			this.uxTuesday.Checked = true;
			this.uxTuesday.CheckState = System.Windows.Forms.CheckState.Checked;
			this.uxTuesday.Name = "uxTuesday";
			this.uxTuesday.UseVisualStyleBackColor = true;
			this.uxTuesday.CheckedChanged += new System.EventHandler(HandleDayOfWeekChecked);
			componentResourceManager.ApplyResources(this.uxMonday, "uxMonday");
			this.uxMonday.Checked = true;
			this.uxMonday.CheckState = System.Windows.Forms.CheckState.Checked;
			this.uxMonday.Name = "uxMonday";
			this.uxMonday.UseVisualStyleBackColor = true;
			this.uxMonday.CheckedChanged += new System.EventHandler(HandleDayOfWeekChecked);
			componentResourceManager.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			componentResourceManager.ApplyResources(this.uxSendScheduled, "uxSendScheduled");
			this.uxSendScheduled.Name = "uxSendScheduled";
			this.uxSendScheduled.UseVisualStyleBackColor = true;
			this.uxSendScheduled.CheckedChanged += new System.EventHandler(HandleSendScheduled_CheckedChanged);
			componentResourceManager.ApplyResources(this.uxSendImmediately, "uxSendImmediately");
			this.uxSendImmediately.Name = "uxSendImmediately";
			this.uxSendImmediately.UseVisualStyleBackColor = true;
			this.uxSendImmediately.CheckedChanged += new System.EventHandler(HandleSendImmediately_CheckedChanged);
			componentResourceManager.ApplyResources(this.uxSendManually, "uxSendManually");
			this.uxSendManually.Checked = true;
			this.uxSendManually.Name = "uxSendManually";
			this.uxSendManually.TabStop = true;
			this.uxSendManually.UseVisualStyleBackColor = true;
			this.uxSendManually.CheckedChanged += new System.EventHandler(HandleSendManually_CheckedChanged);
			componentResourceManager.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			componentResourceManager.ApplyResources(this, "$this");
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.Controls.Add(this.uxOptionsContainer);
			base.Name = "ScheduleOptions";
			this.uxOptionsContainer.ResumeLayout(false);
			this.uxOptionsContainer.PerformLayout();
			this.uxScheduleContainer.ResumeLayout(false);
			this.uxScheduleContainer.PerformLayout();
			base.ResumeLayout(false);
		}
	}
}
