// Stand-in for OutlookStorage, the .msg file reader the Outlook add-in and its parsers compiled in (a third-party
// source file that no registry serves). Only the members the add-ins call, written from their callers; the reading,
// and the saving of a copy without some attachments, is handed on to the served MsgReader package.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Storage = MsgReader.Outlook.Storage;

namespace Obnevio.OfficePlugin.Operation.ComponentModel.Outlook
{
    public class OutlookStorage
    {
        public enum RecipientType
        {
            To,
            CC,
            BCC,
            Unknown
        }

        public enum MsgImportance
        {
            ImportanceLow,
            ImportanceNormal,
            ImportanceHigh
        }

        /// <summary>A file attachment or an attached e-mail.</summary>
        public interface IGenericAttachment
        {
            string FileName { get; }

            /// <summary>False for parts of the body (inline pictures), which the message needs.</summary>
            bool CanBeDeleted { get; }

            /// <summary>True for a named file or e-mail the user attached, which can be taken out on its own.</summary>
            bool CanBeSeparated { get; }

            void Save(string path);
        }

        public class Recipient
        {
            internal Recipient(Storage.Recipient recipient)
            {
                DisplayName = recipient.DisplayName;
                Email = recipient.Email;
                switch (recipient.Type)
                {
                    case MsgReader.Outlook.RecipientType.To: Type = RecipientType.To; break;
                    case MsgReader.Outlook.RecipientType.Cc: Type = RecipientType.CC; break;
                    case MsgReader.Outlook.RecipientType.Bcc: Type = RecipientType.BCC; break;
                    default: Type = RecipientType.Unknown; break;
                }
            }

            public RecipientType Type { get; }
            public string DisplayName { get; }
            public string Email { get; }
        }

        public class Attachment : IGenericAttachment
        {
            private readonly Storage.Attachment attachment;

            internal Attachment(Storage.Attachment attachment)
            {
                this.attachment = attachment;
            }

            public string FileName { get { return attachment.FileName; } }
            public bool CanBeDeleted { get { return !attachment.IsInline && !attachment.IsContactPhoto; } }
            public bool CanBeSeparated { get { return CanBeDeleted && !attachment.Hidden && !attachment.OleAttachment && !string.IsNullOrEmpty(FileName); } }

            public void Save(string path)
            {
                File.WriteAllBytes(path, attachment.Data);
            }
        }

        /// <summary>A saved e-mail (.msg file), or an e-mail attached to one.</summary>
        public class Message : IGenericAttachment, IDisposable
        {
            private readonly Storage.Message message;
            private readonly string path;

            public Message(string path)
            {
                this.path = path;
                message = new Storage.Message(path, FileAccess.Read);
            }

            private Message(Storage.Message message)
            {
                this.message = message;
            }

            public string FileName { get { return message.FileName; } }
            public bool CanBeDeleted { get { return true; } }
            public bool CanBeSeparated { get { return true; } }
            public string Subject { get { return message.Subject; } }
            public string BodyText { get { return message.BodyText; } }
            public string From { get { return message.Sender?.DisplayName; } }
            public string FromEmail { get { return message.Sender?.Email; } }
            public string ReceivedByEmail { get { return message.ReceivedBy?.Email; } }

            /// <summary>Throws when the message holds no sent date.</summary>
            public DateTime TimeSent { get { return message.SentOn.Value.LocalDateTime; } }

            /// <summary>Throws when the message holds no received date.</summary>
            public DateTime TimeReceived { get { return message.ReceivedOn.Value.LocalDateTime; } }

            public MsgImportance Importance
            {
                get
                {
                    switch (message.Importance)
                    {
                        case MsgReader.Outlook.MessageImportance.High: return MsgImportance.ImportanceHigh;
                        case MsgReader.Outlook.MessageImportance.Low: return MsgImportance.ImportanceLow;
                        default: return MsgImportance.ImportanceNormal;
                    }
                }
            }

            public List<Recipient> Recipients
            {
                get { return message.Recipients.Select(r => new Recipient(r)).ToList(); }
            }

            /// <summary>The file attachments and attached e-mails, in the message's order.</summary>
            public List<IGenericAttachment> AllAttachments
            {
                get
                {
                    return message.Attachments.Select(a => a is Storage.Message m ? (IGenericAttachment)new Message(m) : new Attachment((Storage.Attachment)a)).ToList();
                }
            }

            public void Save(string path)
            {
                message.Save(path);
            }

            /// <summary>
            /// Writes a copy of the message that keeps the attachments whose flag in attachmentActions (in
            /// AllAttachments order) is true; the stream is closed afterwards unless leaveOpen.
            /// </summary>
            public void Save(Stream outStream, bool leaveOpen, bool[] attachmentActions)
            {
                using (MemoryStream copy = new MemoryStream())
                {
                    using (FileStream source = File.OpenRead(path))
                        source.CopyTo(copy);
                    copy.Position = 0;
                    using (Storage.Message editable = new Storage.Message(copy, FileAccess.ReadWrite, true))
                    {
                        List<object> attachments = editable.Attachments.ToList();
                        for (int i = 0; i < attachments.Count && i < attachmentActions.Length; i++)
                        {
                            if (!attachmentActions[i])
                                editable.DeleteAttachment(attachments[i]);
                        }
                        // the storage is written to a stream it can read back, then handed on to the caller's stream
                        MemoryStream saved = new MemoryStream();
                        editable.Save(saved);
                        saved.Position = 0;
                        saved.CopyTo(outStream);
                    }
                }
                if (!leaveOpen)
                    outStream.Close();
            }

            public void Dispose()
            {
                message.Dispose();
            }
        }
    }
}
