using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

using Obnevio.QuickFields;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.BatchProcessor;
using Obnevio.UI.EditPanel;
using static Obnevio.UI.RecordList;
using Obnevio.Project.Data;
using Obnevio.Collections;
using Obnevio.Project;


namespace Obnevio.QuickFields.Processes.UI
{
	/// <summary>
	/// Record list editor for a List of TokenVerificationInformation; each record holds table,
	/// column and value in that order, and every index below depends on that order.
	/// </summary>
	public class TokenVerificationRecordControl : EditRecordControl
	{
		private IContainer components;

		// Items each record was loaded from, so data a record does not hold survives a save.
		private Dictionary<Record, TokenVerificationInformation> loadedItems = new Dictionary<Record, TokenVerificationInformation>();

        public TokenVerificationRecordControl()
        {
            InitializeComponent();

			RecordList.AddButtonText = Resources.TokenVerification_AddItem;
			RecordList.DefaultTitle = Resources.TokenVerification_RecordTitle;
			// Defaults wrap null so records always hold Display objects; edit and save read .Value
			// without a null check on the wrapper.
			RecordList.DefaultValues = new object[] { new Display<Table>(null), new Display<Column>(null), String.Empty };
			RecordList.Subjects = new string[] { Resources.TokenVerification_Table, Resources.TokenVerification_Column, Resources.TokenVerification_Value };
		}

		/// <summary>
		/// Gets the expected type of the SelectedValue.
		/// </summary>
		/// <internalonly/>
		protected override Type ExpectedValueTypeInternal
		{
			get
			{
				return typeof(List<TokenVerificationInformation>);
			}
		}

        /// <summary>
        /// Called when [refresh value].
        /// </summary>
		/// <internalonly/>
		protected override void OnRefreshValue()
		{
			UpdateAddButton();
		}

        /// <summary>
        /// Loads the records from the current value, clearing any existing records.
        /// </summary>
		/// <internalonly/>
		protected override void LoadInternal()
		{
			// PreventLoad guards against re-entry while records are rebuilt, since adding records
			// can trigger another load.
			if (!PreventLoad)
			{
				PreventLoad = true;
                List<TokenVerificationInformation> list = Value as List<TokenVerificationInformation>;
				RecordList.ClearRecords(false);
				loadedItems.Clear();
				if (list != null)
				{
					List<Pair<string, object[]>> records = new List<Pair<string, object[]>>();
					foreach (TokenVerificationInformation info in list)
					{
						string infoName = info.Name;
						// Unnamed items get a generated unique title so every record has a visible
						// name.
						if (string.IsNullOrEmpty(infoName))
							infoName = GetUniqueTitle(Resources.TokenVerification_RecordTitle);
						// Missing tables or columns are shown with the Errors.Null text instead of
						// a blank cell.
						Display<Table> table = new Display<Table>(info.Table, info.Table != null ? info.Table.Name : Errors.Null);
						Display<Column> column = new Display<Column>(info.Column, info.Column != null ? info.Column.Name : Errors.Null);
						records.Add(new Pair<string, object[]>(infoName, new object[] { table, column, info.Value }));
					}
					RecordList.AddRecordRange(records.ToArray());
					int index = 0;
					foreach (Record record in RecordList.Records)
					{
						if (index < list.Count)
							loadedItems[record] = list[index];
						index++;
					}
				}
				PreventLoad = false;
				UpdateAddButton();
			}
		}

        /// <summary>
		/// Saves the records into the current value.
		/// </summary>
		/// <internalonly/>
		protected override void SaveInternal()
		{
			List<TokenVerificationInformation> values = new List<TokenVerificationInformation>();
			foreach (Record record in RecordList.Records)
			{
				object[] recordValues = record.Values;
				Display<Table> table = recordValues[0] as Display<Table>;
				Display<Column> column = recordValues[1] as Display<Column>;
				string value = recordValues[2] as string;
				TokenVerificationInformation info = new TokenVerificationInformation();
				// The delimiter is not stored in a record; it is carried over from the item the
				// record was loaded from.
				TokenVerificationInformation source;
				if (loadedItems.TryGetValue(record, out source))
					info.Delimiter = source.Delimiter;
				info.Table = table.Value;
				info.Column = column.Value;
				info.Name = record.Title;
				info.Value = value;
				values.Add(info);
			}
			this.Value = values;
		}

        /// <summary>
        /// Called when [edit record].
        /// </summary>
        /// <param name="e">The <see cref="Obnevio.UI.RecordList.EditRecordEventArgs"/> instance containing the event data.</param>
		/// <internalonly/>
		protected override void OnEditRecord(EditRecordEventArgs e)
		{
			try
			{
				using (TokenVerificationInformationEditor editor = new TokenVerificationInformationEditor(Context, Provider))
				{
					// Editing is refused until a data source is configured, because the dialog has
					// no tables to offer without one.
					if (!editor.IsSourceConfigured)
					{
						BPManager.ShowErrorBox(Resources.PleaseConfigureASource);
						e.Cancel = true;
						return;
					}

					// get the values
					object[] values = e.Values;
					Display<Table> table = values[0] as Display<Table>;
					Display<Column> column = values[1] as Display<Column>;
					string value = values[2] as string;

					editor.ReadOnly = ReadOnly;
					editor.Table = table.Value;
					editor.Column = column.Value;
					editor.ItemName = e.Title;
					editor.InputValue = value;
					// Mirrored layout is enabled so the dialog follows this control's RightToLeft
					// setting.
					editor.RightToLeftLayout = true;
					editor.RightToLeft = this.RightToLeft;
					DialogResult result = editor.ShowDialog(this);
					// Any result other than OK, including closing the window, cancels the edit and
					// keeps the old values.
					e.Cancel = result != DialogResult.OK;
					if (result == DialogResult.OK)
					{
						// set the values
						table = new Display<Table>(editor.Table, editor.Table != null ? editor.Table.Name : Errors.Null);
						column = new Display<Column>(editor.Column, editor.Column != null ? editor.Column.Name : Errors.Null);
						e.NewValues = new object[] { table, column, editor.InputValue };
						e.NewTitle = editor.ItemName;
					}
				}
			}
			catch (Exception ex)
			{
				// Errors cancel the edit and are both logged and shown to the user.
				e.Cancel = true;
				BaseProject.ShowErrorMessage(ex, true);
                BPManager.ShowErrorBox(ex.Message);
			}
		}

        /// <summary>
        /// Determines whether the two values are equal.
        /// </summary>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <returns>
        /// 	<c>true</c> if both values hold the same verification items; otherwise, <c>false</c>.
        /// </returns>
		/// <internalonly/>
		protected override bool AreValuesEqual(object oldValue, object newValue)
		{
			if (oldValue is List<TokenVerificationInformation>
				&& newValue is List<TokenVerificationInformation>)
			{
				List<TokenVerificationInformation> oldList = (List<TokenVerificationInformation>)oldValue;
				List<TokenVerificationInformation> newList = (List<TokenVerificationInformation>)newValue;

				// Lists are equal only if items match in the same order; tables and columns are
				// compared by reference unless their types overload the operator.
				if (oldList.Count == newList.Count)
				{
					for (int i = 0; i < oldList.Count; i++)
					{
						TokenVerificationInformation oldInfo = oldList[i];
						TokenVerificationInformation newInfo = newList[i];
						if (oldInfo.Name != newInfo.Name
							|| oldInfo.Table != newInfo.Table
							|| oldInfo.Column != newInfo.Column
							|| oldInfo.Value != newInfo.Value
							|| oldInfo.Delimiter != newInfo.Delimiter)
						{
							return false;
						}
					}
					// went through all the items, and they are the same
					return true;
				}
			}
			// Lists of different length, or values of any other type, including null, count as
			// unequal.
			return false;
		}

		/// <summary>
		/// Updates the add button.
		/// </summary>
		private void UpdateAddButton()
		{
			// The add button is left as it was when there is no provider or designer; otherwise it
			// is enabled only while a source is configured.
			if (Provider != null)
			{
                TokenVerificationInformationEditor.IDesigner designer = (TokenVerificationInformationEditor.IDesigner)Provider.GetService(typeof(TokenVerificationInformationEditor.IDesigner));
				if (designer != null)
				{
					RecordList.AddButtonEnabled = designer.IsAdapterSet;
				}
			}
		}

		#region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // <summary> 
        // Required method for Designer support - do not modify 
        // the contents of this method with the code editor.
        // </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TokenVerificationRecordControl));
            this.SuspendLayout();
            // 
            // TokenVerificationRecordControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "TokenVerificationRecordControl";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
