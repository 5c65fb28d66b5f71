using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Obnevio.DistributedProcessing.Common
{
    /// <summary>
    /// Error codes a node reports in its faults.
    /// </summary>
    [DataContract]
    public enum DpsErrorCode
    {
        /// <summary>
        /// EnumMember values are sent by name, not by number. Renaming a member breaks peers, and a
        /// value without EnumMember cannot be serialized.
        /// </summary>
        [EnumMember]
        UnknownError = 0,
        [EnumMember]
        NodeNotConfiguredToDoOperationError = 13,
        [EnumMember]
        SettingCommunicationSettingsWithAuthButNoEncryptionNotSupportedError = 14,
        [EnumMember]
        SettingCommunicationSettingsWithEncryptionButNoAuthNotSupportedError = 15,
        [EnumMember]
        SslConfigurationIncorrect = 16,
    }

    /// <summary>
    /// Detail of the faults every operation of the cluster's contracts declares.
    /// </summary>
    [DataContract]
    public class DpsFault
    {
        public DpsFault()
        {
        }

        public DpsFault(DpsErrorCode errorCode, string message)
        {
            this.ErrorCode = errorCode;
            this.Message = message;
        }

        [DataMember]
        public DpsErrorCode ErrorCode { get; set; }

        [DataMember]
        public string Message { get; set; }

        public override string ToString()
        {
            // For example, this gives "SslConfigurationIncorrect: " followed by the message.
            return string.Format("{0}: {1}", this.ErrorCode, this.Message);
        }
    }

    public static class DpsFaultExceptionFactory
    {
        public static FaultException<DpsFault> Create(DpsErrorCode errorCode, string message)
        {
            // The message serves as both the detail and the fault reason, so clients that only
            // read the reason still see it.
            return new FaultException<DpsFault>(new DpsFault(errorCode, message), new FaultReason(message));
        }
    }

    /// <summary>
    /// Failure of the cluster's own rules (licence, configuration, module checks).
    /// </summary>
    [Serializable]
    public class DpsException : Exception
    {
        public DpsException()
        {
        }

        public DpsException(string message)
            : base(message)
        {
        }

        public DpsException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// This constructor is needed so the [Serializable] exception can be rebuilt when
        /// deserialized.
        /// </summary>
        protected DpsException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
