using Obnevio.OfficePlugin.Base;

namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
    /// <summary>
    /// toolkits model for sig delelte result
    /// </summary>
    public class CommonSigDeleteResult
    {
        #region field

        private string msg = string.Empty;
        /// <summary>
        /// 0 is the default error code, with an empty message.
        /// </summary>
        private int errorCode = 0;

        #endregion

        #region property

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
