using System;
using Obnevio.OfficePlugin.Base;

namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
    /// <summary>
    /// toolkits model for verification result
    /// </summary>
    public class CommonSigVerificationResult 
    {
        #region field

        /// <summary>
        /// None and DateTime.MinValue are the defaults before a verification result is filled in.
        /// </summary>
        private CommonVerificationStatus status = CommonVerificationStatus.None;
        private DateTime validateTime = DateTime.MinValue;
        private string msg = string.Empty;
        /// <summary>
        /// 0 is the default error code, with an empty message.
        /// </summary>
        private int errorCode = 0;

        #endregion

        #region property

        /// <summary>
        /// the result status
        /// </summary>
        public CommonVerificationStatus Status
        {
            get { return status; }
            set { status = value; }
        }

        /// <summary>
        /// the result error info
        /// </summary>
        public string ErrorMessage
        {
            get { return msg; }
            set { msg = value; }
        }

        /// <summary>
        /// the  result error code
        /// </summary>
        public int ErrorCode
        {
            get { return errorCode; }
            set { errorCode = value; }
        }

        #endregion
    }
}
