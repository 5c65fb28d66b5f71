/*
 * Lists the email archive profiles kept by the container from App.Instance.GetEmailProfiles() and
 * lets the user add, edit or delete them. Add and Edit open EditArchiveEmailProfileDialog and pass
 * on this dialog's PickupOutlookFolder handlers. On OK, the profile is rebuilt from the dialog's
 * values, any profile with the same name (ignoring case) is removed, the new one is appended, and
 * the container is saved. Delete removes by the selected name and saves. After every saved change
 * the changed flag is set and the list box is refilled from the container.
 */
using System;
using System.Windows.Forms;

using Obnevio.OfficePlugin.Base;
using Obnevio.OfficePlugin.Base.Utility;
using Obnevio.OfficePlugin.Connector;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.OfficePlugin.Resource;

namespace Obnevio.OfficePlugin.UI
{
	/// <summary>
	/// Event data for PickupOutlookFolder, which this dialog only forwards to the edit dialog and
	/// never raises itself.
	/// </summary>
	public class PickupOutlookFolderArgs : EventArgs
	{
		public string OutlookPath { get; set; }
		public bool HasChanged { get; set; }
	}
	
	/// <summary>
	/// The sender fills in ProfileName; Dialog_ReplaceExistingProfile sets Duplicated when a stored
	/// profile already has that name, ignoring case.
	/// </summary>
	public class ReplaceExistingProfileArgs : EventArgs
	{
		public string ProfileName { get; set; }
		public bool Duplicated { get; set; }
	}

	public partial class ArchiveEmailProfileDialog : FormWithLocalizer
	{
		#region Private Members
		/// <summary>
		/// Fetched in the constructor and fetched again in Load if still null; every handler reads
		/// and saves profiles through it.
		/// </summary>
		private ArchiveEmailProfileContainer _container;
		/// <summary>
		/// Becomes true after any saved add, edit or delete, and decides the result the OK button
		/// returns.
		/// </summary>
		private bool changed;
		#endregion

		public ArchiveEmailProfileDialog()
		{
			InitializeComponent();
			SetRightToLeftLayout();
			this._container = App.Instance.GetEmailProfiles();
			
		}

		#region Properties
		public int SelectedIndex { get; set; }
		#endregion

		#region Public Methods
		public event EventHandler<PickupOutlookFolderArgs> PickupOutlookFolder;
		#endregion

		#region Protected Methods
		protected override void LoadLocalizedStrings()
		{
			this.Text = Properties.Resources.STR_ARCHIVE_EMAIL_PROFILE_TITLE;
			this.bnOK.Text = Properties.Resources.RES12008;
			this.bnAdd.Text = Properties.Resources.STR_ARCHIVE_EMAIL_PROFILE_ADD;
			this.bnDelete.Text = Properties.Resources.STR_ARCHIVE_EMAIL_PROFILE_DELETE;
			this.bnEdit.Text = Properties.Resources.STR_ARCHIVE_EMAIL_PROFILE_EDIT;
			this.lbProfiles.Text = Properties.Resources.STR_ARCHIVE_EMAIL_PROFILE_HEADER;
			base.LoadLocalizedStrings();
		}
		#endregion Protected Methods

		#region Private Methods
		private void lbProfile_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Edit and Delete both act on lbProfile.Text, so they are enabled only while an item
			// is selected (index -1 means none).
			bnEdit.Enabled = bnDelete.Enabled = lbProfile.SelectedIndex >= 0;
		}

		private void ArchiveEmailProfileDialog_Load(object sender, EventArgs e)
		{
            if (this._container == null)
               this._container = App.Instance.GetEmailProfiles();
            // ReloadProfiles selects the first entry when there is one, which fires
            // SelectedIndexChanged and enables Edit and Delete.
            ReloadProfiles();
		}

		private void bnOK_Click(object sender, EventArgs e)
		{
			// Changes are saved as they happen, so this result only tells the caller whether the
			// container was modified; a session with no change ends with Cancel.
			this.DialogResult = changed ? DialogResult.OK : DialogResult.Cancel;
		}
		private void bnAdd_Click(object sender, EventArgs e)
		{
			// Matched by position against the edit call: the localized default name, recursive on,
			// repository path "\", encrypted-password flag true, limit 20, attachment-only off,
			// empty strings elsewhere, and a last flag of true where edit passes false.
			using (EditArchiveEmailProfileDialog dlg = new EditArchiveEmailProfileDialog(Properties.Resources.STR_ARCHIVE_EMAIL_PROFILE_NEW_NAME, string.Empty, true, "\\", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, true, 20, false, true))
			{
				if (PickupOutlookFolder != null)
					dlg.PickupOutlookFolder += PickupOutlookFolder;
				// Only adding subscribes to the duplicate-name check; editing does not.
				dlg.ReplaceExistingProfile += Dialog_ReplaceExistingProfile;
				if (dlg.ShowDialog() == DialogResult.OK)
				{
                    var profile = new ArchiveEmailProfile(dlg.ProfileName, dlg.MonitorPath, dlg.Recursive, dlg.RepositoryPath,dlg.Repository ,dlg.ProcessedFolder, dlg.ErrorFolder,
						dlg.UserName, dlg.Password, dlg.EncryptedPassword, dlg.Limit, dlg.ImportOnlyAttachment);
					var profiles = _container.GetProfiles();
					// Removing by name before adding turns a save under an existing name into a
					// replacement: adding "Inbox" while "INBOX" exists leaves a single "Inbox".
					profiles.RemoveAll(r => string.Compare(r.Name, profile.Name, true) == 0);
					profiles.Add(profile);
					_container.Save();
					changed = true;
					ReloadProfiles();
				}
			}
		}

		private void Dialog_ReplaceExistingProfile(object sender, ReplaceExistingProfileArgs e)
		{
			e.Duplicated = _container.GetProfiles().FindIndex(r => string.Compare(r.Name, e.ProfileName, true) == 0) != -1;
		}

		private void bnEdit_Click(object sender, EventArgs e)
		{
			var profiles = _container.GetProfiles();
			// The selected list entry is the profile name, matched without regard to case.
			var r = profiles.Find(p => string.Compare(p.Name, lbProfile.Text, true) == 0);
			using (EditArchiveEmailProfileDialog dlg = new EditArchiveEmailProfileDialog(r.Name, r.MonitorPath, r.Recursive, r.RepositoryPath, r.Repository, r.ProcessedFolder, r.ErrorFolder, r.UserName, r.Password, r.EncryptedPassword, r.Limit, r.ImportOnlyAttachment, false))
			{
				if (PickupOutlookFolder != null)
					dlg.PickupOutlookFolder += PickupOutlookFolder;
				if (dlg.ShowDialog() == DialogResult.OK)
				{
                    var profile = new ArchiveEmailProfile(dlg.ProfileName, dlg.MonitorPath, dlg.Recursive, dlg.RepositoryPath,dlg.Repository ,dlg.ProcessedFolder, dlg.ErrorFolder,
						dlg.UserName, dlg.Password, dlg.EncryptedPassword, dlg.Limit, dlg.ImportOnlyAttachment);
					// Matching uses the name returned by the dialog. A profile saved under a new
					// name is added next to the one it was opened from, and a name that matches
					// another profile replaces that profile.
					profiles.RemoveAll(rm => string.Compare(rm.Name, profile.Name, true) == 0);
					profiles.Add(profile);
					_container.Save();
					changed = true;
					ReloadProfiles();
				}
			}
		}

		private void bnDelete_Click(object sender, EventArgs e)
		{
			if (MessageBoxUtil.Show(Properties.Resources.STR_ARCHIVE_EMAIL_PROFILE_CONFIRM_DELETE, Properties.Resources.RES13502, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
			{
				return;
			}
			var profiles = _container.GetProfiles();
			// Removes every profile whose name matches the selected text, ignoring case.
			profiles.RemoveAll(r => string.Compare(r.Name, lbProfile.Text, true) == 0);
			_container.Save();
			changed = true;
			ReloadProfiles();
		}

		private void ReloadProfiles()
		{
			// Rebuilt from the container in its list order, so added or replaced profiles appear
			// at the end.
			lbProfile.Items.Clear();
			foreach (var profile in _container.GetProfiles())
			{
				lbProfile.Items.Add(profile.Name);
			}

			if (lbProfile.Items.Count > 0)
				lbProfile.SelectedIndex = 0;
		} 
		#endregion Private Methods
	}
}
