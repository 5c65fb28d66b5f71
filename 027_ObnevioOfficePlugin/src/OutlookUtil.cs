/*
 * Classifies an object by the Outlook interop item interface it supports, and builds a ".msg" file
 * name from an item's Subject. Each method tests the object with is against a fixed list of
 * interfaces, in order, and the first match decides. A null object fails every is test, so both
 * checks return false for it and GetObjectName returns "Untitled".
 */
using Microsoft.Office.Interop.Outlook;
using Obnevio.OfficePlugin.Base.Utility;

namespace Obnevio.OfficePlugin
{
    public class OutlookUtil
    {
        /// <summary>
        /// Returns true for 14 item interfaces, which are exactly the types GetObjectName can name.
        /// An object of any other type, or null, gives false.
        /// </summary>
        public static bool IsSupportedItem(object item)
        {
            if (item is MailItem)
            {
                return true;
            }
            else if (item is ReportItem)
            {
                return true;
            }
            else if (item is MeetingItem)
            {
                return true;
            }
            else if (item is AppointmentItem)
            {
                return true;
            }
            else if (item is TaskItem)
            {
                return true;
            }
            else if (item is ContactItem)
            {
                return true;
            }
            else if (item is DistListItem)
            {
                return true;
            }
            else if (item is TaskRequestAcceptItem)
            {
                return true;
            }
            else if (item is TaskRequestDeclineItem)
            {
                return true;
            }
            else if (item is TaskRequestItem)
            {
                return true;
            }
            else if (item is TaskRequestUpdateItem)
            {
                return true;
            }
            else if (item is JournalItem)
            {
                return true;
            }
            else if (item is NoteItem)
            {
                return true;
            }
            else if (item is PostItem)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the same list as IsSupportedItem except for NoteItem, so 13 types return true. A
        /// NoteItem therefore passes IsSupportedItem but fails this check.
        /// </summary>
        public static bool IsAttachmentSupportedItem(object item)
        {
            if (item is MailItem)
            {
                return true;
            }
            else if (item is ReportItem)
            {
                return true;
            }
            else if (item is MeetingItem)
            {
                return true;
            }
            else if (item is AppointmentItem)
            {
                return true;
            }
            else if (item is TaskItem)
            {
                return true;
            }
            else if (item is ContactItem)
            {
                return true;
            }
            else if (item is DistListItem)
            {
                return true;
            }
            else if (item is TaskRequestAcceptItem)
            {
                return true;
            }
            else if (item is TaskRequestDeclineItem)
            {
                return true;
            }
            else if (item is TaskRequestItem)
            {
                return true;
            }
            else if (item is TaskRequestUpdateItem)
            {
                return true;
            }
            else if (item is JournalItem)
            {
                return true;
            }
            else if (item is PostItem)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Appends ".msg" to the item's Subject, so a MailItem whose Subject is "Budget" gives
        /// "Budget.msg". A null Subject concatenates as an empty string, which leaves just ".msg".
        /// </summary>
        public static string GetObjectName(object item)
        {
            if (item is MailItem)
            {
                return ((MailItem)item).Subject + ".msg";
            }
            else if (item is ReportItem)
            {
                return ((ReportItem)item).Subject + ".msg";
            }
            else if (item is MeetingItem)
            {
                return ((MeetingItem)item).Subject + ".msg";
            }
            else if (item is AppointmentItem)
            {
                return ((AppointmentItem)item).Subject + ".msg";
            }
            else if (item is TaskItem)
            {
                return ((TaskItem)item).Subject + ".msg";
            }
            else if (item is ContactItem)
            {
                return ((ContactItem)item).Subject + ".msg";
            }
            else if (item is DistListItem)
            {
                return ((DistListItem)item).Subject + ".msg";
            }
            else if (item is TaskRequestAcceptItem)
            {
                return ((TaskRequestAcceptItem)item).Subject + ".msg";
            }
            else if (item is TaskRequestDeclineItem)
            {
                return ((TaskRequestDeclineItem)item).Subject + ".msg";
            }
            else if (item is TaskRequestItem)
            {
                return ((TaskRequestItem)item).Subject + ".msg";
            }
            else if (item is TaskRequestUpdateItem)
            {
                return ((TaskRequestUpdateItem)item).Subject + ".msg";
            }
            else if (item is JournalItem)
            {
                return ((JournalItem)item).Subject + ".msg";
            }
            else if (item is NoteItem)
            {
                return ((NoteItem)item).Subject + ".msg";
            }
            else if (item is PostItem)
            {
                return ((PostItem)item).Subject + ".msg";
            }

            // This is reached for null and for any type outside the 14 listed above.
            return "Untitled";
        }
    }
}
