/*
 * WCF contract for a multi-step import keyed by a transaction id: BeginImportReferenceTransaction
 * returns the id string, and every other operation takes it back as transactionId. The
 * status-returning steps report SessionReferenceTransactionStatus, a flags enum, so one reply can
 * combine several states. Failures are declared as ServiceFault faults.
 */
using Obnevio.QuickFields.Agent.ComponentModel;
using System.ServiceModel;

namespace Obnevio.QuickFields.Agent.Services
{
    [ServiceContract]
    public interface ISessionReferenceImportService
    {
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string BeginImportReferenceTransaction();

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        SessionReferenceTransactionStatus CompleteImportReferenceTransaction(string transactionId);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        SessionReferenceTransactionStatus GetImportReferenceTransactionStatus(string transactionId);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string RequestImportTransactionRSAKey(string transactionId);

        /// <summary>
        /// Returns a bool rather than a status, so the caller learns only whether setting the
        /// password succeeded.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool SetImportTransactionPassword(string transactionId, string passwordCipher);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        SessionReferenceTransactionStatus ChangeImportTransactionReferenceName(string transactionId, string newReferenceName);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        SessionReferenceTransactionStatus ChangeUNCPath(string transactionId, string uncPath);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        SessionReference RequestImportTransactionItem(string transactionId);
    }
}
