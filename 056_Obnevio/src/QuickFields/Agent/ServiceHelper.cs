using System.Collections.Generic;
using Microsoft.ManagementConsole;
using Obnevio.QuickFields.Agent.Server;

namespace Obnevio.QuickFields.Agent
{
    /// <summary>
    /// Reads the items of one category from the agent through a generic transfer: BeginTransferringItems gives the
    /// first items, ContinueTransferringItems the rest, five at a time, until the transfer is complete.
    /// </summary>
    internal static class ServiceHelper
    {
        public static List<T> GetItems<T>(IAgentService api, ItemTransferCategory category, Status status)
        {
            return GetItems<T>(api, category, null, null, status);
        }

        public static List<T> GetItems<T>(IAgentService api, ItemTransferCategory category, string filter1, object filter2, Status status)
        {
            List<T> items = new List<T>();
            GenericTransfer transfer = api.BeginTransferringItems(category, filter1, filter2);
            int index = Add(items, transfer);
            while (transfer != null && !transfer.transferCompleted)
            {
                transfer = api.ContinueTransferringItems(transfer.transferId, index);
                index = System.Math.Max(index, Add(items, transfer));
            }
            return items;
        }

        public static List<Schedule> GetAllSchedules(IAgentService api, Status status)
        {
            return GetItems<Schedule>(api, ItemTransferCategory.Schedule, status);
        }

        /// <summary>
        /// Adds the items of one page and returns the index that follows them.
        /// </summary>
        static int Add<T>(List<T> items, GenericTransfer transfer)
        {
            int next = 0;
            if (transfer == null)
            {
                return next;
            }
            foreach (GenericTransferItem item in new GenericTransferItem[] { transfer.item1, transfer.item2, transfer.item3, transfer.item4, transfer.item5 })
            {
                if (item != null && item.item is T)
                {
                    items.Add((T)item.item);
                    next = item.index + 1;
                }
            }
            return next;
        }
    }
}
