/*
 * Wraps a message that OutlookStorage has already opened, so it can be passed wherever an
 * IMessageParser is expected. Only the sender name and the sent and received times read through to
 * the wrapped message. Every other property and method throws NotSupportedException. No files are
 * created, so DoParser and Dispose have no work to do.
 */
using System;
using System.Collections.Generic;
using static Obnevio.OfficePlugin.Operation.ComponentModel.Outlook.OutlookStorage;
using Obnevio.OfficePlugin.Common.ComponentModel;

namespace Obnevio.OfficePlugin.Operation.ComponentModel.Outlook
{
    public class OutlookStorageParser : IMessageParser
    {
        /// <summary>
        /// Set once by the constructor and never replaced. A null message makes the three supported
        /// properties throw NullReferenceException.
        /// </summary>
        private OutlookStorage.Message _message;

        #region IMessageParser 成员

        public string TempFolder
        {
            // Like most members here, this property throws on every read. Callers may use only
            // SenderName, TimeSent, TimeReceived, DoParser and Dispose.
            get { throw new NotSupportedException(); }
        }

        public string MailTextFilePath
        {
            get { throw new NotSupportedException(); }
        }

        public string MailDistributionListFilePath
        {
            get { throw new NotSupportedException(); }
        }

        public string SenderName
        {
            // Reads the wrapped message each time it is called, so nothing is cached.
            get { return _message.From; }
        }

        public string SenderEmailAddress
        {
            get { throw new NotSupportedException(); }
        }

        public string[] RecipientsTo
        {
            get { throw new NotSupportedException(); }
        }

        public string RecipientsTo_String
        {
            get { throw new NotSupportedException(); }
        }
        public string[] RecipientsCC
        {
            get { throw new NotSupportedException(); }
        }

        public string RecipientsCC_String
        {
            get { throw new NotSupportedException(); }
        }

        public string[] RecipientsBCC
        {
            get { throw new NotSupportedException(); }
        }

        public string RecipientsBCC_String
        {
            get { throw new NotSupportedException(); }
        }

        public string[] RecipientsToAddress
        {
            get { throw new NotSupportedException(); }
        }

        public string RecipientsToAddress_String
        {
            get { throw new NotSupportedException(); }
        }

        public DateTime TimeSent
        {
            // The time comes straight from the message, without the default-date fallback that
            // MessageParser uses.
            get { return _message.TimeSent; }
        }

        public DateTime TimeReceived
        {
            get { return _message.TimeReceived; }
        }

        public int Priority
        {
            get { throw new NotSupportedException(); }
        }

        public string Priority_String
        {
            get { throw new NotSupportedException(); }
        }

        public string MailSubject
        {
            get { throw new NotSupportedException(); }
        }

        public bool HasAttachment
        {
            get { throw new NotSupportedException(); }
        }

        public System.Collections.Generic.ICollection<Obnevio.OfficePlugin.Common.ComponentModel.AttachmentItem> Attachments
        {
            get { throw new NotSupportedException(); }
        }

        public string[] RecipientsCCAddress
        {
            get { throw new NotSupportedException(); }
        }

        public string RecipientsCCAddress_String
        {
            get { throw new NotSupportedException(); }
        }

        public string[] RecipientsBCCAddress
        {
            get { throw new NotSupportedException(); }
        }

        public string RecipientsBCCAddress_String
        {
            get { throw new NotSupportedException(); }
        }

        public OutlookStorageParser(OutlookStorage.Message message)
        {
          this._message = message;  
        }

        /// <summary>
        /// Returns true without doing anything, because the supported values are read on demand.
        /// </summary>
        public bool DoParser()
        {
            return true;
        }

        public System.Collections.Generic.IEnumerable<Obnevio.OfficePlugin.Common.ComponentModel.IAttachmentParser> GetSeparatedAttachments(System.Collections.Generic.ICollection<string> separatedAttachments)
        {
            throw new NotSupportedException();
        }

        public string SaveMessageFileWithoutDeleteAttachments(System.Collections.Generic.ICollection<string> deleteAttachments)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IDisposable 成员

        /// <summary>
        /// Releases nothing. The wrapped message is not disposed here, so whoever created it must
        /// dispose it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
