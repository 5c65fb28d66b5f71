using System;
using System.Runtime.Serialization;

namespace Obnevio.QuickFields.Agent.Services
{
    /// <summary>
    /// Lists states of the import session transaction.
    /// </summary>
    [Flags]
    [DataContract]
    public enum SessionReferenceTransactionStatus
    {
        /// <summary>
        /// Despite the value of None being zero, it can never be actually returned from the service. Attempting to get data about the transaction will result in a
        /// fault exception being thrown if the transaction is not found. If the transaction is not found a ServiceFault exception is thrown. This status message is
        /// for our internal use.
        /// </summary>
        [EnumMember]
        None = 0x00,

        /// <summary>
        /// The background thread creating the session reference is still running.
        /// </summary>
        [EnumMember]
        Busy = 0x01,

        /// <summary>
        /// The newly created session reference has a password and a password has not been set for the session reference.
        /// </summary>
        [EnumMember]
        PasswordRequired = 0x02,

        /// <summary>
        /// The transaction is finished and the session reference is saved on the disk or the user commited the changes.
        /// </summary>
        [EnumMember]
        Completed = 0x04,

        /// <summary>
        /// An asynchronous operation is reading the session properties and the database.
        /// </summary>
        [EnumMember]
        ReadingSession = 0x08,

        /// <summary>
        /// The session specified in the UNC path could not be found in the location specified by the user.
        /// </summary>
        [EnumMember]
        SessionNotFound = 0x10,

        /// <summary>
        /// The data has finished reading so the data can now be given back to the front end application.
        /// </summary>
        [EnumMember]
        SessionDetailsAvailable = 0x20,

        /// <summary>
        /// The user tries to save the session with a name that is already in use.
        /// </summary>
        [EnumMember]
        ReferenceNameInUse = 0x40,

        /// <summary>
        /// Only one transaction can run at a time sometimes due to the database being busy or reading other files from the disk. This flag tells the user why reading the transaction is not working.
        /// </summary>
        [EnumMember]
        TransactionAlreadyInProgress = 0x80,

        /// <summary>
        /// Tells the user the transaction begun. 
        /// </summary>
        [EnumMember]
        Started = 0x100,

        /// <summary>
        /// The user tries to begin an import when another import has already been resolved but not committed yet.
        /// </summary>
        [EnumMember]
        TooManyImports = 0x200,

        /// <summary>
        /// The new session name is not in the proper format to be used to save the session.
        /// </summary>
        [EnumMember]
        ReferenceNameInvalid = 0x400
    }
}
