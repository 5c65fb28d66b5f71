/*
 * Edits a document class's reviewer list, and whether all or any of those reviewers are required.
 * Initialize loads the class's reviewers into a snapshot list and into the list box. The buttons
 * and radio handlers then change only the list box and set IsModified. ApplyChanges compares the
 * list box with the snapshot, adds the new reviewers and removes the dropped ones, then marks the
 * class modified in the current session. Initialize must run first, because the comparison depends
 * on that snapshot.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.BatchProcessor.UI;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Obnevio.QuickFields.Connection;

namespace Obnevio.QuickFields.UI.DocumentClassOptions
{
	public class ReviewerOptionControl : RtlUserControl, IDocumentClassOptionControl, IDisposable
	{
		private bool readOnly;

		private IContainer components;

		private RadioButton uxRadioAll;

		private RadioButton uxRadioAny;

		private ListBox uxReviewers;

		private Button uxAddReviewer;

		private Button uxRemove;

		private Label uxWhoLabel;

		private Label uxReviewersLabel;

		private RadioButton uxRadioNone;

		/// <summary>
		/// Holds the list box contents while None is checked, so that choosing All or Any again
		/// restores them.
		/// </summary>
		private List<User> tempReviewers = new List<User>();

		/// <summary>
		/// Snapshot taken in Initialize; ApplyChanges uses it to tell added reviewers from removed
		/// ones.
		/// </summary>
		private List<User> initialReviewers = new List<User>();

		private bool isValid = true;

		public event EventHandler IsValidChanged;

		public event EventHandler<EventArgs<Exception>> ErrorOccurred;

		public bool IsValid
		{
			get
			{
				return isValid;
			}
			protected set
			{
				if (isValid != value)
				{
					isValid = value;
					OnIsValidChanged();
				}
			}
		}

		public bool IsModified
		{
			get;
			protected set;
		}

		public bool ReadOnly
		{
			get
			{
				return readOnly;
			}
			set
			{
				if (readOnly != value)
				{
					readOnly = value;
					RefreshEnabledStates();
				}
			}
		}

		public string HelpTopicID => "Document Reviewers";

		public ReviewerOptionControl()
		{
			InitializeComponent();
		}

		public void Initialize(QF8DocumentClass docClass, IServiceProvider serviceProvider)
		{
			initialReviewers.AddRange(docClass.ReviewerOptions.GetReviewers());
			// With no reviewers, None is checked whatever RequireAll says; with two reviewers and
			// RequireAll false, Any is checked.
			uxRadioAll.Checked = initialReviewers.Count > 0 && docClass.ReviewerOptions.RequireAll;
			uxRadioAny.Checked = initialReviewers.Count > 0 && !docClass.ReviewerOptions.RequireAll;
			uxRadioNone.Checked = (initialReviewers.Count == 0);
			foreach (User initialReviewer in initialReviewers)
			{
				uxReviewers.Items.Add(initialReviewer);
			}
			RefreshEnabledStates();
			// The Checked assignments above raise CheckedChanged, whose handlers set IsModified,
			// so it is cleared last.
			IsModified = false;
		}

		public void ApplyChanges(QF8DocumentClass docClass)
		{
			// Both None and Any store false here.
			docClass.ReviewerOptions.RequireAll = uxRadioAll.Checked;
			List<User> list = new List<User>();
			foreach (User item in uxReviewers.Items)
			{
				list.Add(item);
			}
			foreach (User item2 in list)
			{
				// A reviewer counts as new when it is in the list box but not in the snapshot, and
				// it is also given Read access through the class's access-right options.
				if (!initialReviewers.Contains(item2))
				{
					docClass.ReviewerOptions.AddReviewer(item2.Name, item2.Id, item2.IsGroup);
					docClass.DocumentAccessRightsOptions.AddAccessRight(item2, ObjectAccessRights.Read);
				}
			}
			foreach (User initialReviewer in initialReviewers)
			{
				// When None is checked the list box is empty, so every initial reviewer is
				// removed.
				if (!list.Contains(initialReviewer))
				{
					docClass.ReviewerOptions.RemoveReviewer(initialReviewer.Id);
				}
			}
			BPManager.Instance.CurrentSession.MarkModified(docClass);
			IsModified = false;
		}

		protected virtual void OnIsValidChanged()
		{
			if (this.IsValidChanged != null)
			{
				this.IsValidChanged(this, EventArgs.Empty);
			}
		}

		protected virtual void OnErrorOccurred(Exception ex)
		{
			if (this.ErrorOccurred != null)
			{
				this.ErrorOccurred(this, new EventArgs<Exception>(ex));
			}
		}

		/// <summary>
		/// This control has no invalid state, so validation always passes.
		/// </summary>
		protected void ValidateConfiguration()
		{
			IsValid = true;
		}

		private void uxRemove_Click(object sender, EventArgs e)
		{
			// The selection is copied first because removing items changes SelectedItems.
			User[] array = new User[uxReviewers.SelectedItems.Count];
			uxReviewers.SelectedItems.CopyTo(array, 0);
			foreach (User user in array)
			{
				uxReviewers.Items.Remove(user);
			}
			IsModified = true;
		}

		private void uxAddReviewer_Click(object sender, EventArgs e)
		{
			// The dialog receives the initial snapshot, not the current list box contents.
			ChooseUserDialog chooseUserDialog = new ChooseUserDialog(initialReviewers);
			if (chooseUserDialog.ShowDialogRtl() == DialogResult.OK)
			{
				User[] selectedUsers = chooseUserDialog.SelectedUsers;
				foreach (User item in selectedUsers)
				{
					uxReviewers.Items.Add(item);
				}
				IsModified = true;
			}
		}

		private void uxRadioNone_CheckedChanged(object sender, EventArgs e)
		{
			// Checking None stashes and clears the list; unchecking it, which happens when All or
			// Any is chosen, puts the stashed users back.
			if (uxRadioNone.Checked)
			{
				tempReviewers = new List<User>();
				foreach (User item in uxReviewers.Items)
				{
					tempReviewers.Add(item);
				}
				uxReviewers.Items.Clear();
			}
			else
			{
				foreach (User tempReviewer in tempReviewers)
				{
					uxReviewers.Items.Add(tempReviewer);
				}
			}
			RefreshEnabledStates();
			IsModified = true;
		}

		private void uxRadioAll_CheckedChanged(object sender, EventArgs e)
		{
			IsModified = true;
		}

		private void uxRadioAny_CheckedChanged(object sender, EventArgs e)
		{
			IsModified = true;
		}

		private void uxReviewers_SelectedIndexChanged(object sender, EventArgs e)
		{
			RefreshEnabledStates();
		}

		/// <summary>
		/// Add needs an editable control with None unchecked, and Remove also needs at least one
		/// selected reviewer.
		/// </summary>
		private void RefreshEnabledStates()
		{
			uxRadioNone.Enabled = (!ReadOnly);
			uxRadioAll.Enabled = (!ReadOnly);
			uxRadioAny.Enabled = (!ReadOnly);
			uxAddReviewer.Enabled = (!ReadOnly && !uxRadioNone.Checked);
			uxRemove.Enabled = (!ReadOnly && !uxRadioNone.Checked && uxReviewers.SelectedItems.Count > 0);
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
		/// The list box shows each User's Name and allows extended multi-selection.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(ReviewerOptionControl));
			uxRadioAll = new RadioButton();
			uxRadioAny = new RadioButton();
			uxReviewers = new ListBox();
			uxAddReviewer = new Button();
			uxRemove = new Button();
			uxWhoLabel = new Label();
			uxReviewersLabel = new Label();
			uxRadioNone = new RadioButton();
			base.SuspendLayout();
			resources.ApplyResources(uxRadioAll, "uxRadioAll");
			uxRadioAll.AutoEllipsis = true;
			uxRadioAll.Name = "uxRadioAll";
			uxRadioAll.TabStop = true;
			uxRadioAll.UseVisualStyleBackColor = true;
			uxRadioAll.CheckedChanged += uxRadioAll_CheckedChanged;
			resources.ApplyResources(uxRadioAny, "uxRadioAny");
			uxRadioAny.AutoEllipsis = true;
			uxRadioAny.Name = "uxRadioAny";
			uxRadioAny.TabStop = true;
			uxRadioAny.UseVisualStyleBackColor = true;
			uxRadioAny.CheckedChanged += uxRadioAny_CheckedChanged;
			resources.ApplyResources(uxReviewers, "uxReviewers");
			uxReviewers.DisplayMember = "Name";
			uxReviewers.FormattingEnabled = true;
			uxReviewers.Name = "uxReviewers";
			uxReviewers.SelectionMode = SelectionMode.MultiExtended;
			uxReviewers.SelectedIndexChanged += uxReviewers_SelectedIndexChanged;
			resources.ApplyResources(uxAddReviewer, "uxAddReviewer");
			uxAddReviewer.Name = "uxAddReviewer";
			uxAddReviewer.UseVisualStyleBackColor = true;
			uxAddReviewer.Click += uxAddReviewer_Click;
			resources.ApplyResources(uxRemove, "uxRemove");
			uxRemove.Name = "uxRemove";
			uxRemove.UseVisualStyleBackColor = true;
			uxRemove.Click += uxRemove_Click;
			resources.ApplyResources(uxWhoLabel, "uxWhoLabel");
			uxWhoLabel.Name = "uxWhoLabel";
			resources.ApplyResources(uxReviewersLabel, "uxReviewersLabel");
			uxReviewersLabel.Name = "uxReviewersLabel";
			resources.ApplyResources(uxRadioNone, "uxRadioNone");
			uxRadioNone.AutoEllipsis = true;
			uxRadioNone.Name = "uxRadioNone";
			uxRadioNone.TabStop = true;
			uxRadioNone.UseVisualStyleBackColor = true;
			uxRadioNone.CheckedChanged += uxRadioNone_CheckedChanged;
			resources.ApplyResources(this, "$this");
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(uxRadioNone);
			base.Controls.Add(uxReviewersLabel);
			base.Controls.Add(uxWhoLabel);
			base.Controls.Add(uxRemove);
			base.Controls.Add(uxAddReviewer);
			base.Controls.Add(uxReviewers);
			base.Controls.Add(uxRadioAny);
			base.Controls.Add(uxRadioAll);
			base.Name = "ReviewerOptionControl";
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
