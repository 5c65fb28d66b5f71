/*
 * Defines what callers can read from a parsed email message and its attachments: sender,
 * recipients by name and by address (as arrays and as single strings), times, priority, subject
 * and attachment items. An attachment can hand back another message parser for an embedded
 * message, so messages can nest. Both interfaces extend IDisposable, so whoever obtains a parser
 * must dispose it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Obnevio.OfficePlugin.Base;

namespace Obnevio.OfficePlugin.Common.ComponentModel
{
    public interface IAttachmentParser : IDisposable
    {
        string Name { get; }

        string Extension { get; }

        string StorePath { get; }

        bool EmbeddedMSG { get; }

        bool CanBeDeleted { get; }

        bool CanBeSeparated { get; }

        /// <summary>
        /// Returns the message interface again, so an embedded message is read through the same
        /// members as the message that carries it.
        /// </summary>
        IMessageParser EmbeddedMSGParser { get; }
    }

    public interface IMessageParser : IDisposable
    {
        string TempFolder { get; }

        string MailTextFilePath { get; }
        string MailDistributionListFilePath { get; }

        string SenderName { get; }
        string SenderEmailAddress { get; }

        string[] RecipientsTo { get; }
        string RecipientsTo_String { get; }
        string[] RecipientsCC { get; }
        string RecipientsCC_String { get; }
        string[] RecipientsCCAddress { get; }
        string RecipientsCCAddress_String { get; }
        string[] RecipientsBCC { get; }
        string RecipientsBCC_String { get; }
        string[] RecipientsBCCAddress { get; }
        string RecipientsBCCAddress_String { get; }
        string[] RecipientsToAddress { get; }
        string RecipientsToAddress_String { get; }

        DateTime TimeSent { get; }
        DateTime TimeReceived { get; }
        int Priority { get; }
        string Priority_String { get; }

        string MailSubject { get; }

        bool HasAttachment { get; }
        ICollection<AttachmentItem> Attachments { get; }

        bool DoParser();

        IEnumerable<IAttachmentParser> GetSeparatedAttachments(ICollection<string> separatedAttachments);

        string SaveMessageFileWithoutDeleteAttachments(ICollection<string> deleteAttachments);
    }
}
