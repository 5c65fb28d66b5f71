/*
 * Shows a list of entry links in an entry browser viewer and reports how many there are through a
 * category title. Initialize chooses the column layout, with or without a comments column, and
 * assigns the list as Value. Each value change reloads the viewer, wrapping every link in a nested
 * column object that supplies the text for each column code. Opening a row is re-raised as
 * OpenItem carrying the linked entry. After each load the category switches between the plain
 * links title and a formatted title with the count, and CategoryChanged fires when that text
 * changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Obnevio.Metadata.ComponentModel;
using Obnevio.Metadata.UI.EditPanel;
using Obnevio.Metadata.UI.Properties;

namespace Obnevio.Metadata.UI
{
	public class EntryLinkListControl : MetadataEditPanelControlBase, ICustomCategoryControl
	{
		private string category = Resources.Category_Links;
		/// <summary>
		/// Columns are auto-sized to their content only on the first load that reaches the viewer;
		/// later loads keep the widths.
		/// </summary>
		private bool columnResized;
		/// <summary>
		/// This flag sets both the viewer layout and the codes each column object answers, so the
		/// two stay in step.
		/// </summary>
		private bool showLinkComment;
		private IContainer components;
		private EntryBrowserViewer entryLinkViewer;

		public event EventHandler CategoryChanged;

		public event EventHandler<EventArgs<ObnevioEntryItem>> OpenItem;

		[Browsable(false)]
		public override Type ExpectedValueType
		{
			get
			{
				return typeof(List<ObnevioEntryLinkInfo>);
			}
		}

		[Browsable(false)]
		public string Category
		{
			get
			{
				return this.category;
			}
			// CategoryChanged is raised only when the text actually changes, compared with ordinal
			// string equality.
			private set
			{
				if (!string.Equals(value, this.category))
				{
					this.category = value;
					if (this.CategoryChanged != null)
					{
						this.CategoryChanged(this, EventArgs.Empty);
					}
				}
			}
		}

		public EntryLinkListControl()
		{
			this.InitializeComponent();
			this.entryLinkViewer.LabelEdit = false;
			this.entryLinkViewer.OpenItem += this.OpenEntryLinks;
		}

		private void OpenEntryLinks(object sender, EventArgs<IHasColumnObject> e)
		{
			// A row is forwarded only when there is a subscriber and the row carries an entry
			// item.
			if (this.OpenItem != null && e.Value != null && e.Value.EntryItem != null)
			{
				this.OpenItem(sender, new EventArgs<ObnevioEntryItem>(e.Value.EntryItem));
			}
		}

		private void lstViewHist_Resize(object sender, EventArgs e)
		{
			this.ResizeColumns();
		}

		private void ResizeColumns()
		{
			this.entryLinkViewer.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
		}

		protected override void OnThemeChanged()
		{
			this.BackColor = Theme.TitleSelectedBackColor;
		}

		protected override void OnValueChanged(MetadataValueChangedEventArgs e)
		{
			base.OnValueChanged(e);
			this.LoadValue();
		}

		public void Initialize(IEnumerable<ObnevioEntryLinkInfo> entryLinkItems, bool showLinkComment)
		{
			this.showLinkComment = showLinkComment;
			if (this.showLinkComment)
			{
				// The codes are separated by semicolons, and the same strings are matched in
				// GetValueByColumn.
				this.entryLinkViewer.ColumnLayout = "N;RT;RR;P;CM";
			}
			else
			{
				this.entryLinkViewer.ColumnLayout = "N;RT;RR;P";
			}
			// LoadValue casts Value to List<ObnevioEntryLinkInfo>, so the sequence passed here
			// must be such a list.
			base.Value = entryLinkItems;
		}

		public override void EditValue()
		{
			this.EditProperty();
		}

		public override void EditProperty()
		{
			this.entryLinkViewer.Focus();
		}

		public override void LoadValue()
		{
			// A null Value leaves both the viewer and the category as they were.
			if (base.Value == null)
			{
				return;
			}
			List<ObnevioEntryLinkInfo> entryLinks = (List<ObnevioEntryLinkInfo>)base.Value;
			List<IHasColumnObject> columnObjects = new List<IHasColumnObject>();
			foreach (ObnevioEntryLinkInfo current in entryLinks)
			{
				columnObjects.Add(new EntryLinkListControl.ObnevioEntryLinkInfoColumnObject(current, this.showLinkComment));
			}
			this.entryLinkViewer.FillContent(columnObjects);
			if (!this.columnResized)
			{
				this.entryLinkViewer.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
				this.columnResized = true;
			}
			// With 3 links, the category becomes Category_Links_UpdateFormat filled with 3. With
			// none, it goes back to the plain links title.
			if (entryLinks.Count > 0)
			{
				this.Category = string.Format(Resources.Category_Links_UpdateFormat, entryLinks.Count);
				return;
			}
			this.Category = Resources.Category_Links;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(EntryLinkListControl));
			this.entryLinkViewer = new EntryBrowserViewer();
			base.SuspendLayout();
			resources.ApplyResources(this.entryLinkViewer, "entryLinkViewer");
			this.entryLinkViewer.ColumnLayout = null;
			this.entryLinkViewer.GroupedByEntryType = false;
			this.entryLinkViewer.LabelEdit = false;
			this.entryLinkViewer.Name = "entryLinkViewer";
			this.entryLinkViewer.ShowObnevioIcons = false;
			resources.ApplyResources(this, "$this");
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(this.entryLinkViewer);
			base.Name = "EntryLinkListControl";
			base.ResumeLayout(false);
		}

		private class ObnevioEntryLinkInfoColumnObject : IHasColumnObject
		{
			private ObnevioEntryLinkInfo linkInfo;

			private List<string> columns;

			public ObnevioEntryItem EntryItem
			{
				get;
				private set;
			}

			/// <summary>
			/// The column codes must match the layout chosen in Initialize; CM is included only
			/// when comments are shown.
			/// </summary>
			public ObnevioEntryLinkInfoColumnObject(ObnevioEntryLinkInfo linkInfo, bool showLinkComment)
			{
				this.linkInfo = linkInfo;
				this.EntryItem = linkInfo.EntryItem;
				if (showLinkComment)
				{
					this.columns = "N;RT;RR;P;CM".Split(new char[]
					{
						';'
					}).ToList<string>();
					return;
				}
				this.columns = "N;RT;RR;P".Split(new char[]
				{
					';'
				}).ToList<string>();
			}

			/// <summary>
			/// Returns the repository name followed by the parent folder of the path. For example,
			/// repo "R" with "\A\B" gives "R\A", and "\A" gives "R\". An empty path also gives
			/// "R\". A path with no backslash, such as "A", is returned as it is, without the
			/// repository name.
			/// </summary>
			private static string FormatLFPath(string repoName, string path)
			{
				string text = path.Trim();
				if (string.IsNullOrEmpty(path))
				{
					text = "\\";
				}
				int num = text.LastIndexOf("\\");
				if (num == -1)
				{
					return text;
				}
				if (num == 0)
				{
					text = "\\";
				}
				else
				{
					text = text.Substring(0, num);
				}
				return repoName + text;
			}

			/// <summary>
			/// Codes that are unknown or not in this object's layout return an empty string.
			/// </summary>
			public string GetValueByColumn(string name)
			{
				if (this.columns.Contains(name))
				{
					if (name == "N")
					{
						return this.EntryItem.Name;
					}
					if (name == "RT")
					{
						return this.linkInfo.RelationshipType;
					}
					if (name == "RR")
					{
						return this.linkInfo.ReverseRelationship;
					}
					if (name == "P")
					{
						return EntryLinkListControl.ObnevioEntryLinkInfoColumnObject.FormatLFPath(this.EntryItem.RepoName, this.EntryItem.Path);
					}
					if (name == "CM")
					{
						return this.linkInfo.Comments;
					}
				}
				return "";
			}
		}
	}
}
