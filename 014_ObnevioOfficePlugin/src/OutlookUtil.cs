/*
 * Classifies Outlook interop objects by their runtime interface type and builds a file name from
 * their Subject. IsSupportedItem and IsAttachmentSupportedItem test the same list of item types,
 * except that NoteItem is missing from the attachment list. GetObjectName tries the same fourteen
 * types as IsSupportedItem, in the same order, and takes the Subject of the first that matches.
 */
using Microsoft.Office.Interop.Outlook;

namespace Obnevio.OfficePlugin
{
    public class OutlookUtil
    {
        /// <summary>
        /// Whether the item is an Outlook item that can be saved.
        /// </summary>
        public static bool IsSupportedItem(object item)
        {
            // Each 'is' tests whether the object implements that interop interface. A null
            // argument fails every test, so null is unsupported.
            return item is MailItem
                || item is ReportItem
                || item is MeetingItem
                || item is AppointmentItem
                || item is TaskItem
                || item is ContactItem
                || item is DistListItem
                || item is TaskRequestAcceptItem
                || item is TaskRequestDeclineItem
                || item is TaskRequestItem
                || item is TaskRequestUpdateItem
                || item is JournalItem
                || item is NoteItem
                || item is PostItem;
        }

        /// <summary>
        /// Whether the item is an Outlook item whose attachments can be saved.
        /// </summary>
        public static bool IsAttachmentSupportedItem(object item)
        {
            // This is the list from IsSupportedItem minus NoteItem, so a note passes the save
            // check but fails this one.
            return item is MailItem
                || item is ReportItem
                || item is MeetingItem
                || item is AppointmentItem
                || item is TaskItem
                || item is ContactItem
                || item is DistListItem
                || item is TaskRequestAcceptItem
                || item is TaskRequestDeclineItem
                || item is TaskRequestItem
                || item is TaskRequestUpdateItem
                || item is JournalItem
                || item is PostItem;
        }

        /// <summary>
        /// Returns the file name of the item, built from its subject.
        /// </summary>
        public static string GetObjectName(object item)
        {
            // The casts are tried one after another, and the first that succeeds supplies the
            // Subject. The subject is used as it is. A null Subject concatenates to just '.msg',
            // and a subject of 'Weekly plan' gives 'Weekly plan.msg'.
            var mailItem = item as MailItem;
            if (mailItem != null)
            {
                return mailItem.Subject + ".msg";
            }

            var reportItem = item as ReportItem;
            if (reportItem != null)
            {
                return reportItem.Subject + ".msg";
            }

            var meetingItem = item as MeetingItem;
            if (meetingItem != null)
            {
                return meetingItem.Subject + ".msg";
            }

            var appointmentItem = item as AppointmentItem;
            if (appointmentItem != null)
            {
                return appointmentItem.Subject + ".msg";
            }

            var taskItem = item as TaskItem;
            if (taskItem != null)
            {
                return taskItem.Subject + ".msg";
            }

            var contactItem = item as ContactItem;
            if (contactItem != null)
            {
                return contactItem.Subject + ".msg";
            }

            var distListItem = item as DistListItem;
            if (distListItem != null)
            {
                return distListItem.Subject + ".msg";
            }

            var taskRequestAcceptItem = item as TaskRequestAcceptItem;
            if (taskRequestAcceptItem != null)
            {
                return taskRequestAcceptItem.Subject + ".msg";
            }

            var taskRequestDeclineItem = item as TaskRequestDeclineItem;
            if (taskRequestDeclineItem != null)
            {
                return taskRequestDeclineItem.Subject + ".msg";
            }

            var taskRequestItem = item as TaskRequestItem;
            if (taskRequestItem != null)
            {
                return taskRequestItem.Subject + ".msg";
            }

            var taskRequestUpdateItem = item as TaskRequestUpdateItem;
            if (taskRequestUpdateItem != null)
            {
                return taskRequestUpdateItem.Subject + ".msg";
            }

            var journalItem = item as JournalItem;
            if (journalItem != null)
            {
                return journalItem.Subject + ".msg";
            }

            var noteItem = item as NoteItem;
            if (noteItem != null)
            {
                return noteItem.Subject + ".msg";
            }

            var postItem = item as PostItem;
            if (postItem != null)
            {
                return postItem.Subject + ".msg";
            }

            // Any other object, including null, gets 'Untitled', with no '.msg' extension.
            return "Untitled";
        }
    }
}
