/*
 * Edits a DataProcessTrigger through check boxes, an accelerator key box and a checked list of
 * fields. Load copies the trigger into the controls while the loading flag is set. After that,
 * every check change writes the controls straight back through Save. LoadFields fills the field
 * list separately, from a designer service found through the provider.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Obnevio.Project.Data;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Processes.Revision.UI
{
	public partial class TriggerEditControl : Obnevio.UI.EditPanel.EditPanelControlBase
	{
		#region Fields

		private IDesigner currentDesigner;

		/// <summary>
		/// True only while Load runs. Save and the item-check handler do nothing during that time,
		/// so the change events that Load itself raises cannot write half-loaded state back to the
		/// trigger.
		/// </summary>
		private bool loading;

		#endregion

		#region Initialization

		public TriggerEditControl()
		{
			this.InitializeComponent();
		}

		#endregion

		#region Protected Properties

		/// <summary>
		/// Looked up from the provider on first use and cached; OnContextChanged clears the cache
		/// so the next read looks it up again.
		/// </summary>
		protected IDesigner CurrentDesigner
		{
			get
			{
				if (this.currentDesigner == null && this.Provider != null)
					this.currentDesigner = (IDesigner)this.Provider.GetService(typeof(IDesigner));

				return this.currentDesigner;
			}
		}

		protected DataProcessTrigger Trigger
		{
			get { return (DataProcessTrigger)this.Value; }
		}

		#endregion

		#region EditPanelControlBase Implementation

		public override void Load()
		{
			base.Load();
			loading = true;

			// Load Triggers
			this.uxViewDocument.Checked = this.Trigger.WhenViewed;
			this.uxDocumentSent.Checked = this.Trigger.WhenSent;
			this.uxWhenProcessed.Checked = this.Trigger.WhenProcessed;
			this.uxKeyValue.Key = this.Trigger.AcceleratorKey;
			// Keys.None stands for no accelerator, so the key box is checked only when a real key
			// is stored.
			this.uxKey.Checked = this.Trigger.AcceleratorKey != System.Windows.Forms.Keys.None;

			// Fields
			for (int i = 0; i < this.uxTriggerFields.Items.Count; i++)
			{
				Obnevio.BatchProcessor.ComponentModel.FieldProperties field =
					(Obnevio.BatchProcessor.ComponentModel.FieldProperties)this.uxTriggerFields.Items[i];
				// A field is checked only if the trigger's list contains an item equal to the one
				// the designer supplied to the list box.
				this.uxTriggerFields.SetItemChecked(i, this.Trigger.Fields.Contains(field));
			}

			// This box is derived from the data: it is checked exactly when the trigger already
			// holds fields.
			this.uxWhenFieldChange.Checked = this.Trigger.Fields.Count > 0;
			loading = false;
		}

		public override void Save()
		{
			base.Save();

			if (!loading)
			{
				// With the key box unchecked, Keys.None is stored even if the edit box still shows
				// a key.
				this.Trigger.AcceleratorKey = uxKey.Checked ? uxKeyValue.Key : Keys.None;
				this.Trigger.WhenSent = this.uxDocumentSent.Checked;
				this.Trigger.WhenProcessed = this.uxWhenProcessed.Checked;
				this.Trigger.WhenViewed = this.uxViewDocument.Checked;

				// Fields
				this.Trigger.Fields.Clear();
				if (this.uxWhenFieldChange.Checked)
				{
					foreach (Obnevio.BatchProcessor.ComponentModel.FieldProperties property in this.uxTriggerFields.CheckedItems)
						this.Trigger.Fields.Add(property);
				}
			}
		}

		public override void RefreshValue()
		{
			Load();
			base.RefreshValue();
		}

		protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
		{
			base.OnValueChanged(e);
			this.Load();
		}

		protected override void OnContextChanged()
		{
			// Clearing the cached designer first makes LoadFields fetch fields from the new
			// context's designer.
			this.currentDesigner = null;
			base.OnContextChanged();
			this.LoadFields();
		}

		protected override void OnProviderChanged()
		{
			base.OnProviderChanged();

			// A provider change refills the list only while no designer is cached yet.
			if (this.currentDesigner == null)
				this.LoadFields();
		}

		protected override void OnReadOnlyChanged()
		{
			base.OnReadOnlyChanged();

			this.uxWhenFieldChange.Enabled = !ReadOnly;
			this.uxKey.Enabled = !ReadOnly;
			this.uxWhenProcessed.Enabled = !ReadOnly;
			this.uxViewDocument.Enabled = !ReadOnly;
			this.uxDocumentSent.Enabled = !ReadOnly;
			this.UpdateUI();
		}
		#endregion

		#region Private Methods

		protected void LoadFields()
		{
			// Clearing the items also drops their check marks; only the next Load restores them.
			// Without a context or designer, the list stays empty.
			this.uxTriggerFields.Items.Clear();
			if (this.Context != null && this.CurrentDesigner != null)
			{
				List<object> fieldItems = new List<object>();
				if (this.CurrentDesigner != null)
					this.CurrentDesigner.GetFields(fieldItems);

				this.uxTriggerFields.Items.AddRange(fieldItems.ToArray());
			}
		}

		protected void UpdateUI()
		{
			// The list looks editable only while field triggers are on and the panel is writable;
			// otherwise the item-check handler reverts clicks.
			this.uxTriggerFields.BackColor = (uxWhenFieldChange.Checked && !this.ReadOnly) ?
				SystemColors.Window : SystemColors.Control;
			this.uxKeyValue.Enabled = uxKey.Checked && !ReadOnly;
		}
		#endregion

		#region Event Handlers

		private void HandleCheckChanged(object sender, EventArgs e)
		{
			this.UpdateUI();
			this.Save();
		}

		/// <summary>
		/// ItemCheck fires before CheckedItems changes, so the Save here is posted to run after
		/// the list reflects this click.
		/// </summary>
		private void uxTriggerFields_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			if (loading)
				return;

			if (this.ReadOnly || !this.uxWhenFieldChange.Checked)
			{
				// The click is rejected by putting back the current state, so the list does not
				// change while it is read-only or while field triggers are off.
				e.NewValue = e.CurrentValue;
				return;
			}

			this.BeginInvoke((MethodInvoker)this.Save);
		}
		#endregion

		#region Interfaces

		public interface IDesigner : Obnevio.ComponentModel.IEditPanelControlDesigner
		{
			void GetFields(IList<object> fields);
		}
		#endregion
	}
}
