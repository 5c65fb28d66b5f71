/*
 * Serves agent items to a caller in pages of up to five. BeginTransfer picks a live provider by
 * category and reads the first page. If more items remain, it saves the reader's items to
 * '<transferId>.tmp' in the service's pending-transfer directory. ContinueTransfer reopens that
 * file with a category-specific reader, fills the next page from the caller's index and deletes
 * the file once the last item is handed out. DeleteItems and DeleteAllItems map a category to its
 * delete call and raise an ActionNotSupported fault for some categories.
 */
using System.IO;

using Obnevio.QuickFields.Agent.Runtime;
using System;
using System.ServiceModel;

namespace Obnevio.QuickFields.Agent.Services
{
	public static class GenericServiceHelper
	{
		internal static GenericTransfer BeginTransfer (AgentService agentService, ItemTransferCategory itemCategory)
		{
			GenericTransfer transfer = new GenericTransfer ();
			IItemReaderProvider reader = CreateFileReaderProvider (itemCategory);
			// SessionSchedules and any category without a case give a null provider, so the
			// transfer comes back already completed with no items.
			if (reader == null) {
				transfer.TransferCompleted = true;
			} else {
				IItemReader itemReader = reader.CreateReader ();
				transfer.EstimatedItemCount = itemReader.Count;
				// The first page starts at index 0. With five items or fewer the transfer is
				// already complete, so no temp file is written.
				SetItemsToTransfer (transfer, itemReader, 0);
                
				if (!transfer.TransferCompleted) {
					string transferFile = GetTransferFile (agentService, transfer.TransferId);
					// Later ContinueTransfer calls page through this saved file, not through the
					// provider.
					itemReader.SaveItemsToFile (transferFile);
				}
			}
			
			return transfer;
		}

		/// <summary>
		/// Same flow as the overload above, but the provider factory uses param1 for
		/// InstanceDetails and param2, when it is a Filter, for ResultLog.
		/// </summary>
		internal static GenericTransfer BeginTransfer (AgentService agentService, ItemTransferCategory itemCategory, string param1, object param2)
		{
			GenericTransfer transfer = new GenericTransfer ();
			IItemReaderProvider reader = CreateFileReaderProvider (itemCategory, param1, param2);
			if (reader == null) {
				transfer.TransferCompleted = true;
			} else {
				IItemReader itemReader = reader.CreateReader ();
				transfer.EstimatedItemCount = itemReader.Count;
				SetItemsToTransfer (transfer, itemReader, 0);
                
				if (!transfer.TransferCompleted) {
					string transferFile = GetTransferFile (agentService, transfer.TransferId);
					itemReader.SaveItemsToFile (transferFile);
				}
			}
			
			return transfer;
		}

		/// <summary>
		/// Rebuilds the transfer for an existing id. Here index is the position of the next item to
		/// hand out, and the temp file is removed when this page reaches the end.
		/// </summary>
		internal static GenericTransfer ContinueTransfer (AgentService agentService, string transferId, ItemTransferCategory itemCategory, int index)
		{
			GenericTransfer transfer = new GenericTransfer (transferId);
			string transferFile = GetTransferFile (agentService, transferId);
			IItemReader itemReader = CreateItemReaderProvider (itemCategory, transferFile);
			
			if (itemReader != null) {
				transfer.EstimatedItemCount = itemReader.Count;
				SetItemsToTransfer (transfer, itemReader, index);
				
				if (transfer.TransferCompleted) {
					FinishTransfer (agentService, transferId);
				}
			} else {
				// Categories with no file reader, such as Settings, end the transfer here and
				// leave the temp file alone.
				transfer.TransferCompleted = true;
			}
			
			return transfer;
		}
		
		internal static void FinishTransfer (AgentService agentService, string transferId)
		{
			// File.Delete does not throw when the file is already gone, as long as its directory
			// exists.
			File.Delete (GetTransferFile (agentService, transferId));
		}
		
		internal static string GetTransferFile (AgentService service, string transferId)
		{
			return System.IO.Path.Combine (service.GetPendingTransferDirectory (), string.Format ("{0}.tmp", transferId));
		}
		
		/// <summary>
		/// Only Item1 of the transfer is deleted. For SessionReference, ResultLog and OutputLog, a
		/// null Item1 returns true.
		/// </summary>
		internal static bool DeleteItems (AgentService service, ItemTransferCategory itemCategory, GenericTransfer transfer)
		{
			switch (itemCategory) {
				case ItemTransferCategory.Schedule: {
					ComponentModel.Schedule schedule = transfer.Item1 == null ? null : (ComponentModel.Schedule)transfer.Item1.Item;
					return ScheduleSynch9000.UnlinkSchedule (schedule);
				}
				case ItemTransferCategory.SessionReference: {
					ComponentModel.SessionReference reference = transfer.Item1 == null ? null : (ComponentModel.SessionReference)transfer.Item1.Item;
					if (reference != null) {
						// The reference is looked up again by name so the delete acts on the
						// stored reference; a name that is no longer found counts as success.
						reference = SessionReferenceProvider.GetReference (reference.Name);
						if (reference != null) {
							return reference.Delete ();
						}
					}
					return true;
				}
				case ItemTransferCategory.ResultLog: {
					ComponentModel.Results item = transfer.Item1 == null ? null : (ComponentModel.Results)transfer.Item1.Item;
					return item == null || item.Delete ();
				}
				case ItemTransferCategory.OutputLog: {
					ComponentModel.OutputLogReference item = transfer.Item1 == null ? null : (ComponentModel.OutputLogReference)transfer.Item1.Item;
					return item == null || item.Delete ();
				}
				case ItemTransferCategory.ScheduleSnapshot: {
					ComponentModel.CurrentScheduleSnapshot snapshot = transfer.Item1 == null ? null : (ComponentModel.CurrentScheduleSnapshot)transfer.Item1.Item;
					
					// The snapshot is resolved to its schedule by id. If that schedule no longer
					// exists, the delete reports success.
					ComponentModel.Schedule schedule = ScheduleProvider.GetSchedule (snapshot.ScheduleId, false);
					return schedule == null || ScheduleSynch9000.UnlinkSchedule (schedule);
				}
				case ItemTransferCategory.Settings:
					ServiceFault.Throw (ServiceFaultCode.ActionNotSupported, itemCategory.ToString (), null);
					break;
			}
			
			// Categories with no case here, such as InstanceDetails, report false.
			return false;
		}
		
		/// <summary>
		/// Only ResultLog and OutputLog go to a bulk delete. Settings returns false without a
		/// fault, and Schedule, SessionReference and ScheduleSnapshot raise ActionNotSupported.
		/// </summary>
		internal static bool DeleteAllItems (AgentService service, ItemTransferCategory itemCategory)
		{
			switch (itemCategory) {
				case ItemTransferCategory.ResultLog:
					return ResultsExtensions.DeleteAllResults ();
				case ItemTransferCategory.OutputLog:
					return OutputLogReferenceExtensions.DeleteAllReferences (service);
				case ItemTransferCategory.Schedule:
				case ItemTransferCategory.SessionReference:
				case ItemTransferCategory.ScheduleSnapshot:
					ServiceFault.Throw (ServiceFaultCode.ActionNotSupported, itemCategory.ToString (), null);
					break;
				case ItemTransferCategory.Settings:
					break;
			}
			
			return false;
		}
		
		/// <summary>
		/// Maps a category to a reader over a saved transfer file. Settings and SessionSchedules
		/// have no case and get null.
		/// </summary>
		private static IItemReader CreateItemReaderProvider (ItemTransferCategory itemCategory, string transferFile)
		{
			IItemReader reader = null;
			switch (itemCategory) {
				case ItemTransferCategory.Schedule:
					return new ScheduleReader (transferFile);
				case ItemTransferCategory.SessionReference:
					return new SessionReferenceReader (transferFile);
				case ItemTransferCategory.ResultLog:
					return new ResultsReader (transferFile);
				case ItemTransferCategory.OutputLog:
					return new OutputLogReferenceReader (transferFile);
				case ItemTransferCategory.ScheduleSnapshot:
					return new SnapshotTransferReader (transferFile);
				case ItemTransferCategory.InstanceDetails:
					return new InstanceDetailsReader (transferFile);
			}
			
			return reader;
		}
		
		private static IItemReaderProvider CreateFileReaderProvider (ItemTransferCategory itemCategory)
		{
			return CreateFileReaderProvider (itemCategory, null, null);
		}
		
		private static IItemReaderProvider CreateFileReaderProvider (ItemTransferCategory itemCategory, string param1, object param2)
		{
			switch (itemCategory) {
				case ItemTransferCategory.Schedule:
					return new ScheduleProvider ();
				case ItemTransferCategory.SessionReference:
					return new SessionReferenceProvider ();
				case ItemTransferCategory.ResultLog:
					if (param2 is ComponentModel.Filter) {
						return new ResultsProvider ((ComponentModel.Filter)param2);
					} else {
						return new ResultsProvider ();
					}
				case ItemTransferCategory.OutputLog:
					return new OutputLogReferenceProvider ();
				case ItemTransferCategory.ScheduleSnapshot:
					return new SnapshotTransferProvider ();
				case ItemTransferCategory.Settings:
					// The settings provider gets a callback that saves the agent's current
					// settings when the event is raised.
					return new SettingsProvider (new EventHandler (NoSettingsCallback));
				case ItemTransferCategory.InstanceDetails:
					return new InstanceDetailsProvider (param1);
				case ItemTransferCategory.SessionSchedules:
					return null;
			}
			
			return null;
		}
		
		/// <summary>
		/// Copies items, starting at index, into slots 1 to 5 of the transfer, each tagged with its
		/// source index. The transfer is marked complete when the last item has been copied. With
		/// 12 items and index 10, slots 1 and 2 get items 10 and 11 and it completes. With index 5,
		/// slots 1 to 5 get items 5 to 9 and it does not.
		/// </summary>
		private static void SetItemsToTransfer (GenericTransfer transfer, IItemReader reader, int index)
		{
			const int REQUEST_SIZE = 5;
			int i = 1;
			while (i <= REQUEST_SIZE && index < reader.Count) {
				transfer.SetItem (i++, index, reader.GetObjectAtIndex (index++));
			}
			
			transfer.TransferCompleted = (index == reader.Count);
		}

		private static void NoSettingsCallback (object sender, EventArgs args)
		{
			SettingsExtensions.Save (AgentApplication.Instance.CurrentSettings);
		}
	}
}
