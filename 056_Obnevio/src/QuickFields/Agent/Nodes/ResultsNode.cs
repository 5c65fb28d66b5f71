/*
 * Shows one agent server's run results as MMC rows. The columns after schedule id and instance id
 * are built by reflection from ResultsWrapper properties marked with
 * ResultsWrapperColumnAttribute. Each ResultsColumn keeps getters for a display property and a
 * sort property, so SetResultNode, ExportFile and the shared comparer all read values through
 * ResultsWrapper objects. Results are fetched with a history filter saved under the name
 * "History", or with a last-24-hours default, and the Filter action lets the user change that
 * filter. Double-click or the Analysis action opens an analysis dialog for the selected result and
 * then replaces that row with freshly fetched results.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using Microsoft.ManagementConsole;
using Obnevio.QuickFields.Agent.UI;
using Obnevio.QuickFields.Agent.Console;

namespace Obnevio.QuickFields.Agent.Nodes
{
	public class ResultsNode : ServiceBaseNodeWithListView<Server.Results>
	{
		static Guid guid = new Guid("{497CB913-F6B2-4c68-8894-A68DE6C1BBF0}");
		private const string AnalysisId = "Analysis";
		private const string FilterId = "Filter";

		private class Comparer : IResultNodeComparer
		{
			/// <summary>
			/// 0 sorts by schedule id, 1 by instance id, and any higher index by that
			/// ResultsColumn's sort value.
			/// </summary>
			private int column = -1;
			static private ResultsNode.Comparer instance;
			/// <summary>
			/// Set in OnInitializeListView; Compare needs it to find the ResultsColumn for column 2
			/// and up.
			/// </summary>
			private MmcListView listView;

			/// <summary>
			/// One instance is shared by every ResultsNode, so ListView refers to the list view
			/// that was initialized most recently.
			/// </summary>
			static public ResultsNode.Comparer Default
			{
				get
				{
					if (instance == null)
						instance = new ResultsNode.Comparer();
					return instance;
				}
			}

			public int Column
			{
				get { return column; }
				set { column = value; }
			}
			#region IResultNodeComparer Members

			public void SetColumnIndex(int index)
			{
				column = index;
			}
			#endregion

			#region IComparer Members

			public MmcListView ListView
			{
				get { return listView; }
				set { listView = value; }
			}

			public int Compare(object x, object y)
			{
				ResultNode xNode = (ResultNode)x;
				ResultNode yNode = (ResultNode)y;
				Server.Results xRef = (Server.Results)xNode.Tag;
				Server.Results yRef = (Server.Results)yNode.Tag;

				if (this.column == 0)
				{
					return xRef.scheduleId.CompareTo(yRef.scheduleId);
				}
				else if (this.column == 1)
				{
					return xRef.instanceId.CompareTo(yRef.instanceId);
				}
				else
				{
					ResultsColumn rColumn = (ResultsColumn)listView.Columns[this.column];
					ResultsWrapper xWrapper = new ResultsWrapper(xRef);
					ResultsWrapper yWrapper = new ResultsWrapper(yRef);
					// When the x sort value is null or is not IComparable, the pair counts as
					// equal and 0 is returned.
					IComparable xSortValue = rColumn.GetSortValue(xWrapper) as IComparable;
					object ySortValue = rColumn.GetSortValue(yWrapper);
					if (xSortValue != null)
					{
						return xSortValue.CompareTo(ySortValue);
					}
				}
				return 0;
			}
			#endregion
		}

		public ResultsNode(string serverName)
			: base(serverName, Resources.ResultsNodeDisplayName, guid, true, Comparer.Default)
		{
			this.ImageIndex         = 5;
			this.SelectedImageIndex = 5;
			this.DisplayName		= Resources.ResultsNodeDisplayName;
			this.SupportsDelete		= true;
			this.SupportsDeleteAll	= true;
			this.SupportsExport		= true;
			this.SupportsRefresh    = true;

			// Filter is offered even with nothing selected, because it changes which results are
			// loaded rather than acting on a row.
			AddNonSelectedCommand(CreateAction(Resources.Action_Filter, Resources.Action_FilterDesc, FilterId));
		}

		protected override Server.ItemTransferCategory ItemCategory
		{
			get { return Server.ItemTransferCategory.ResultLog; }
		}

		protected override void OnInitializeListView(MmcListView listView, AsyncStatus status)
		{
			base.OnInitializeListView(listView, status);
			Comparer.Default.ListView = listView;
		}

		protected internal override void OnListViewDoubleClick(Microsoft.ManagementConsole.MmcListView listview)
		{
			// Opens analysis for the first selected row; with no selection, or with a Tag that is
			// not Results, the base handling runs instead.
			if (listview.SelectedNodes.Count > 0)
			{
				Server.Results results = listview.SelectedNodes[0].Tag as Server.Results;
				if (results != null)
				{
					ViewAnalysis(listview, results, null);
					return;
				}
			}
			base.OnListViewDoubleClick(listview);
		}

		protected override void OnAddOtherSelectionCommands(MmcListView listView, Status status)
		{
			listView.SelectionData.ActionsPaneItems.Add(CreateAction(Resources.Action_Analysis, Resources.Action_AnalysisDesc, AnalysisId));
			base.OnAddOtherSelectionCommands(listView, status);
		}

		protected override void OnCommandExecuted(string actionId, MmcListView listView, ActionsPaneItem action, Status status)
		{
			// Analysis needs a selected row and Filter does not; any other id goes to the base
			// class.
			if (listView != null && listView.SelectedNodes.Count > 0)
			{
				if (actionId == AnalysisId)
				{
					ViewAnalysis(listView, listView.SelectedNodes[0].Tag as Server.Results, status);
					return;
				}
			}
			if (actionId == FilterId)
			{
				ShowFilter(status);
				return;
			}
			base.OnCommandExecuted(actionId, listView, action, status);
		}

		protected override void SetListViewColumns(MmcListView listView)
		{
			listView.Columns[0].Title = Resources.ColumnName_ScheduleName;
			MmcListViewColumn inactive = new MmcListViewColumn(Resources.ColumnName_InstanceId);
			inactive.Visible = false;
			listView.Columns.Add(inactive);

			// A column's list view index is 2 plus the order in which marked properties are found,
			// because columns 0 and 1 hold schedule id and instance id.
			Type resultWrapperType = typeof(ResultsWrapper);
			PropertyInfo[] properties = resultWrapperType.GetProperties();

			List<ResultsWrapperColumnAttribute> columnAttributes = new List<ResultsWrapperColumnAttribute>();
			List<string> DisplayNames = new List<string>();
			List<PropertyInfo> properiesList = new List<PropertyInfo>();
			foreach (PropertyInfo element in properties)
			{
				ResultsWrapperColumnAttribute columnAttribute =  (ResultsWrapperColumnAttribute)AttributeHelper.GetAttribute<ResultsWrapperColumnAttribute>(element);
				if (columnAttribute != null)
				{
					// The header text comes from DisplayNameAttribute when one is present and from
					// the property name otherwise.
					DisplayNameAttribute dnAttribute = (DisplayNameAttribute)AttributeHelper.GetAttribute<DisplayNameAttribute>(element);

					columnAttributes.Add(columnAttribute);
					// The sort index records the attribute's position in these lists so the loop
					// below can pick the matching display name and property.
					columnAttribute.SetSortIndex(columnAttributes.Count - 1);
					if (dnAttribute != null)
						DisplayNames.Add(dnAttribute.DisplayName);
					else
						DisplayNames.Add(element.Name);
					properiesList.Add(element);
				}
			}

			for (int i = 0; i < columnAttributes.Count; i++)
			{
				ResultsWrapperColumnAttribute columnAttribute = columnAttributes[i];
				int index = columnAttribute.GetSortIndex(); 
				// Each column pairs the getter of the marked property, used for text, with the
				// getter of the property named by ComparePropertyName, used for sorting.
				ResultsColumn column = new ResultsColumn(DisplayNames[index], properiesList[index], resultWrapperType.GetProperty(columnAttribute.ComparePropertyName));
				column.Visible       = columnAttribute.Visible;
				listView.Columns.Add(column);
			}
		}

		protected override void SetResultNode(Server.Results item, ResultNode node)
		{
			if (item != null)
			{
				node.DisplayName = item.scheduleId;
				node.SubItemDisplayNames.Add(item.instanceId);

				ResultsWrapper rWrapper = new ResultsWrapper(item, true);
				// Starts at 2 because the display name and instance id already fill columns 0 and
				// 1; it reads View's columns, so SetListViewColumns must run first.
				for (int i = 2; i < View.Columns.Count; i++)
				{
					string displayValue = ((ResultsColumn)View.Columns[i]).GetDisplayValue(rWrapper);
					node.SubItemDisplayNames.Add(displayValue);
				}
			}
		}

		private class ResultsColumn : MmcListViewColumn
		{
			private MethodInfo dispayGetMethod;
			private MethodInfo sortDisplayMethod;

			public ResultsColumn(string displayName, PropertyInfo displayPropery, PropertyInfo sortProperty)
				: base(displayName)
			{
				this.dispayGetMethod = displayPropery.GetGetMethod();
				this.sortDisplayMethod = sortProperty.GetGetMethod();
			}

			public string GetDisplayValue(ResultsWrapper wrapper)
			{
				// Calls the cached getter on the wrapper and converts the result with ToString.
				return dispayGetMethod.Invoke(wrapper, null).ToString();
			}

			public object GetSortValue(ResultsWrapper wrapper)
			{
				// Returns the untouched value so the comparer compares typed values rather than
				// their display text.
				return sortDisplayMethod.Invoke(wrapper, null);
			}
		}

		protected override void OnExportCommandExecuted(MmcListView listView, ActionsPaneItem action, Status status)
		{
			this.ExportFile(listView);
		}

		public override void RefreshItemsFromServer(Microsoft.ManagementConsole.Status status)
		{
			// Uses the filter saved as "History", falling back to the last 24 hours when none has
			// been stored.
			HistoryFilter filter = ((AgentSnapIn)this.SnapIn).HistoryFilters.GetFilter("History");
			if (filter == null)
			{
				filter = new HistoryFilter();
				filter.LastUnit  = HistoryUnit.Hours;
				filter.LastValue = 24;
				filter.Type      = HistoryType.Last;
			}

			this.RefreshItemsFromServer(status, string.Empty, filter.CreateFilter());
		}

		private void ShowFilter(Status status)
		{
			// All schedules are fetched so the filter dialog can offer them for selection.
			IEnumerable<Server.Schedule> schedules = ServiceHelper.GetAllSchedules(this.API, status);

			HistoryFilter historyFilter = ((AgentSnapIn)this.SnapIn).HistoryFilters.GetFilter("History");
			if (historyFilter == null)
			{
				historyFilter = new HistoryFilter();
				historyFilter.LastUnit  = HistoryUnit.Hours;
				historyFilter.LastValue = 24;
				historyFilter.Type      = HistoryType.Last;
			}


			using (HistoryFilterDialog historyFilterDialog = new HistoryFilterDialog())
			{
				historyFilterDialog.SetFilter(historyFilter, schedules);
				if (this.ShowDialog(historyFilterDialog) == DialogResult.OK)
				{
					// The dialog's filter is saved under "History", the name
					// RefreshItemsFromServer looks up, before every item is refreshed.
					historyFilter      = historyFilterDialog.CreateFilter();
					historyFilter.Name = "History";
					((AgentSnapIn)this.SnapIn).HistoryFilters.SetFilter(historyFilter);

					this.RefreshAll(status);
				}
			}
		}

		private void ViewAnalysis(MmcListView listView, Server.Results result, Status status)
		{
			if (result != null)
			{
				try
				{
					Server.SessionReference sessionReference = null;
					// The session reference is looked up only when the schedule exists and names
					// one; otherwise null is passed to the dialog.
					Server.Schedule schedule = this.API.GetSchedule(result.scheduleId);
					if (schedule != null && !string.IsNullOrEmpty(schedule.sessionReferenceName))
					{
						sessionReference = this.API.GetSessionReference(schedule.sessionReferenceName);
					}

					Server.InstanceDetails instanceDetails = this.API.GetInstanceDetails(result.scheduleId, result.instanceId);
					Server.Results newResult = null;
					if (instanceDetails != null)
					{
						// Fresh results are fetched before the dialog opens, so the row is later
						// updated with values as they stood at that point.
						newResult = this.API.GetInstanceResults(instanceDetails);
					}

					using (Obnevio.QuickFields.Agent.UI.SessionAnalysis analysisDialog = SessionAnalysis.CreateInstanceAnalysisDialog(sessionReference, this, schedule, instanceDetails))
					{
						this.ShowDialog(analysisDialog);
					}
					if (listView != null)
					{
						if (newResult != null)
						{
							if (listView.SelectedNodes.Count > 0)
							{
								// Both the node's Tag and its entry in CachedItems are replaced,
								// so later sorting, export and analysis use the fresh results.
								ResultNode node = (ResultNode)listView.SelectedNodes[0];
								node.Tag = newResult;
								int index = this.CachedItems.IndexOf(result);
								this.CachedItems[index] = newResult;

								// SetResultNode appends sub-items, so the existing ones are cleared
								// first.
								node.SubItemDisplayNames.Clear();
								this.SetResultNode(newResult, node);
							}
						}
					}
				}
				catch (Exception e)
				{
					ShowErrorDialog(e);
				}
			}
		}
		
		private ActionsPaneItem CreateAction(string actionName, string description, string actionId)
		{
			// The action id is passed as the tag, which OnCommandExecuted compares against
			// AnalysisId and FilterId.
			return new Microsoft.ManagementConsole.Action(actionName, description, -1, actionId);
		}

		private void ExportFile(MmcListView listView)
		{
			// Writes a tab-separated text file: a header holding every column title, hidden ones
			// included, then one line per selected row, each field followed by a tab.
			using (SaveFileDialog dialog = new SaveFileDialog())
			{
				dialog.AddExtension = true;
				dialog.DefaultExt = "txt";
				dialog.Filter = Resources.ExportFilter;
				if (this.SnapIn.Console.ShowDialog(dialog) == DialogResult.OK)
				{
					// Only the first chosen file name is used.
					using (TextWriter writer = new StreamWriter(dialog.FileNames[0]))
					{
						foreach (MmcListViewColumn column in listView.Columns)
						{
							writer.Write(column.Title + "\t");
						}
						writer.WriteLine();
						foreach (ResultNode node in listView.SelectedNodes)
						{
							Server.Results results     = this.GetItemFromNode(node);
							ResultsWrapper resultsWrap = new ResultsWrapper(results);
							writer.Write(results.scheduleId + "\t");
							writer.Write(results.instanceId + "\t");

							// Columns from index 2 on are the ResultsColumn instances built in
							// SetListViewColumns, so their display getters produce each field's
							// text.
							for (int i = 2; i < listView.Columns.Count; i++)
							{
								ResultsColumn column = (ResultsColumn)listView.Columns[i];
								writer.Write(column.GetDisplayValue(resultsWrap) + "\t");
							}
							writer.WriteLine();
						}
					}
				}
			}
		}
	}
}
