/*
 * Lists the output logs of one agent server as MMC result rows and lets the user open or export
 * the log text of a selected entry. The generic base supplies the items and calls
 * SetListViewColumns and SetResultNode to shape each row, while the nested comparer sorts rows by
 * the clicked column using the raw property strings kept in each node's Tag. Viewing and exporting
 * share one path: the log stream is retrieved for the first selected row and copied either to a
 * temporary .txt file that the shell then opens, or to a file the user picks.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Microsoft.ManagementConsole;

namespace Obnevio.QuickFields.Agent.Nodes
{
	using Stream = System.IO.Stream; // the core library's Obnevio.Stream namespace would hide System.IO.Stream here
	public class LogsNode : ServiceBaseNodeWithListView<Server.OutputLogReference>
	{
		private static Guid guid = new Guid("{77959D6A-8743-413d-91C3-CCA2BE7D6BF7}");
		public const string ViewLogId = "View";
		/// <summary>
		/// Chunk size in bytes used when copying a retrieved log to its destination stream.
		/// </summary>
		const int BufferSize = 32768;

		/// <summary>
		/// Provides the logic for comparing two sessions together by the category the client clicks in the MMC UI.
		/// </summary>
		private class Comparer : IResultNodeComparer
		{
			/// <summary>
			/// Set through SetColumnIndex before sorting; columns are 0 schedule id, 1 start time,
			/// 2 end time, 3 duration, 4 file size and 5 instance id, the order SetListViewColumns
			/// builds.
			/// </summary>
			int columnIndex                      = -1;
			static private LogsNode.Comparer instance;

			/// <summary>
			/// Lazily created single instance passed to the base constructor, so every LogsNode
			/// shares it and the column index it last received.
			/// </summary>
			static public LogsNode.Comparer Default
			{
				get
				{
					if (instance == null)
						instance = new LogsNode.Comparer();
					return instance;
				}
			}

			#region IResultNodeComparer Members

			public void SetColumnIndex(int index)
			{
				columnIndex = index;
			}
			#endregion

			#region IComparer Members

			public int Compare(object x, object y)
			{
				ResultNode xNode = (ResultNode)x;
				ResultNode yNode = (ResultNode)y;
				Obnevio.QuickFields.Agent.Server.OutputLogReference xRef = (Obnevio.QuickFields.Agent.Server.OutputLogReference)xNode.Tag;
				Obnevio.QuickFields.Agent.Server.OutputLogReference yRef = (Obnevio.QuickFields.Agent.Server.OutputLogReference)yNode.Tag;

				switch (columnIndex)
				{
					case 0:
						return string.Compare(xRef.scheduleId, yRef.scheduleId);
					case 5:
						return string.Compare(xRef.instanceId, yRef.instanceId); ;
					default:
						// Columns 1 to 4 read propertyValues at one less than the column number,
						// because column 0 shows the schedule id rather than a property; for
						// example, column 2 reads propertyValues[1].
						string xCompareString    = xRef.propertyValues[columnIndex - 1];
						string yCompareString    = yRef.propertyValues[columnIndex - 1];

						// Compare start and end times as DateTime objects.
						if (columnIndex == 1 || columnIndex == 2)
						{
							DateTime xDateTime;
							// A value that does not parse sorts after the other: if x fails, the
							// result is 1 whatever y holds, and y is checked only after x has
							// parsed.
							if (!DateTime.TryParse(xCompareString, out xDateTime))
								return 1;
							DateTime yDateTime;
							if (!DateTime.TryParse(yCompareString, out yDateTime))
								return -1;
							return xDateTime.CompareTo(yDateTime);
						}
						// Compare duration over TimeSpans
						if (columnIndex == 3)
						{
							long xTicks;
							if (!long.TryParse(xCompareString, out xTicks))
								return 1;
							long yTicks;
							if (!long.TryParse(yCompareString, out yTicks))
								return -1;
							// Durations are stored as tick counts, so "600000000" compares as one
							// minute.
							return TimeSpan.FromTicks(xTicks).CompareTo(TimeSpan.FromTicks(yTicks));
						}

						// Compare file size as ints.
						if (columnIndex == 4)
						{
							int xInt;
							if (!int.TryParse(xCompareString, out xInt))
								return 1;
							int yInt;
							if (!int.TryParse(yCompareString, out yInt))
								return -1;
							return xInt.CompareTo(yInt);
						}
						return 0;
				}
			}
			#endregion
		}

		public LogsNode(string serverName)
			: base(serverName, Resources.LogsNodeDisplayName, guid, true, Comparer.Default)
		{
			this.ImageIndex			= 6;
			this.SelectedImageIndex = 6;
			this.DisplayName		= Resources.LogsNodeDisplayName;
			this.SupportsRefresh    = true;
			this.SupportsExport		= true;
			this.SupportsDeleteAll	= true;
			this.SupportsDelete		= true;
		}

		protected override Server.ItemTransferCategory ItemCategory
		{
			get { return Server.ItemTransferCategory.OutputLog; }
		}

		protected internal override void OnListViewDoubleClick(Microsoft.ManagementConsole.MmcListView listview)
		{
			base.OnListViewDoubleClick(listview);
		}

		protected override void OnListViewSelectionChanged(MmcListView listView, SyncStatus status)
		{
			base.OnListViewSelectionChanged(listView, status);
			if (listView.SelectedNodes.Count > 0)
			{
				// Refreshes the selection data, marking it as a multiple selection when more than
				// one row is selected.
				listView.SelectionData.Update(string.Empty, listView.SelectedNodes.Count > 1, null, null);
			}
		}

		protected override void OnAddOtherSelectionCommands(MmcListView listView, Status status)
		{
			// Adds a View action whose id OnOtherCommandExecuted matches to open the log.
			listView.SelectionData.ActionsPaneItems.Add(new Microsoft.ManagementConsole.Action(Resources.Action_View, Resources.Action_ViewDescription, -1, ViewLogId));
			base.OnAddOtherSelectionCommands(listView, status);
		}

		protected override void SetListViewColumns(MmcListView listView)
		{
			listView.Columns[0].Title = Resources.ColumnName_SessionName;
			listView.Columns.Add(new MmcListViewColumn(Resources.ColumnName_StartTime));
			// Only the start time column is shown by default; end, duration, file size and
			// instance id are added hidden, in the order the comparer and SetResultNode rely on.
			MmcListViewColumn inActive = new MmcListViewColumn(Resources.ColumnName_End);
			inActive.Visible = false;
			listView.Columns.Add(inActive);
			inActive = new MmcListViewColumn(Resources.ColumnName_Duration);
			inActive.Visible = false;
			listView.Columns.Add(inActive);
			inActive = new MmcListViewColumn(Resources.ColumnName_FileSize);
			inActive.Visible = false;
			listView.Columns.Add(inActive);
			inActive = new MmcListViewColumn(Resources.ColumnName_InstanceId);
			inActive.Visible = false;
			listView.Columns.Add(inActive);
		}

		protected override void SetResultNode(Server.OutputLogReference item, ResultNode node)
		{
			node.DisplayName = item.scheduleId;
			// Sub-items are appended in the order of propertyIds, so that order has to match the
			// columns after column 0; the instance id is appended last to fill hidden column 5.
			for (int i = 0; i < item.propertyIds.Length; i++)
			{
				string propertyId = item.propertyIds[i];
				if (propertyId == "CreationTime" ||
					propertyId == "LastModified") 
				{
					// Times arrive as invariant-culture strings taken to be UTC, and are shown as
					// local time formatted with the current culture.
					node.SubItemDisplayNames.Add(DateTime.Parse(item.propertyValues[i], CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal).ToString());
				}
				else if (propertyId == "Duration")
				{
					// Duration is a tick count; for example, "600000000" is shown as 00:01:00.
					node.SubItemDisplayNames.Add(TimeSpan.FromTicks(Convert.ToInt64(item.propertyValues[i])).ToString());
				}
				else
				{
					node.SubItemDisplayNames.Add(item.propertyValues[i]);
				}
			}
			node.SubItemDisplayNames.Add(item.instanceId);
		}

		protected override void OnOtherCommandExecuted(string actionId, MmcListView listView, ActionsPaneItem action, Status status)
		{
			base.OnOtherCommandExecuted(actionId, listView, action, status);

			if (actionId == LogsNode.ViewLogId)
			{
				ViewLogFile(listView, false);
			}
		}

		/// <summary>
		/// Export reuses the viewing path with saving enabled instead of opening a temporary file.
		/// </summary>
		protected override void OnExportCommandExecuted(MmcListView listView, ActionsPaneItem action, Status status)
		{
			ViewLogFile(listView, true);
		}

		private void WriteStream(Stream logStream, Stream outputStream)
		{
			byte[] buffer = new byte[BufferSize];
			int length = 0;
			// Copies until Read returns 0, writing only the bytes actually read on each pass.
			while ((length = logStream.Read(buffer, 0, buffer.Length)) > 0)
			{
				outputStream.Write(buffer, 0, length);
			}
		}

		private void ViewLogFile(MmcListView listView, bool saveFileForExport)
		{
			// Nothing happens without a selection; when several rows are selected, only the first
			// is used.
			if (listView.SelectedNodes.Count < 1)
			{
				return;
			}

			try
			{
				Server.OutputLogReference outputLogReference = GetItemFromNode(listView.SelectedNodes[0]);
				// If RetrieveLog returns null, the command ends without output or message.
				using (Stream logStream = API.RetrieveLog(outputLogReference, Server.OutputLogPart.Log))
				{
					if (logStream != null)
					{
						if (saveFileForExport)
						{
							using (SaveFileDialog saveFileDialog = new SaveFileDialog())
							{
								saveFileDialog.DefaultExt = "log";
								saveFileDialog.Filter = Resources.ExportLogFilter;
								if (saveFileDialog.ShowDialog() == DialogResult.OK)
								{
									using (Stream outputStream = saveFileDialog.OpenFile())
									{
										WriteStream(logStream, outputStream);
									}
								}
							}
						}
						else
						{
							string tempFile = Path.GetTempFileName();
							// The log is written under the temp name with a .txt extension so that
							// Process.Start opens it with the program associated with text files.
							tempFile = Path.ChangeExtension(tempFile, "txt");

							using (Stream outputStream = new FileStream(tempFile, FileMode.Create))
							{
								WriteStream(logStream, outputStream);
							}
							System.Diagnostics.Process.Start(tempFile);
						}
					}
				}
			}
			catch (Exception e)
			{
				// Any failure while retrieving, saving or opening the log is reported in an error
				// dialog and not rethrown.
				this.ShowErrorDialog(e);
			}
		}
	}
}
