using Obnevio.OfficePlugin.Base;

namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
    /// <summary>
    /// Represents the toolkits data model for column value
    /// </summary>
    public class CommonColumnValue
    {
        #region field

        /// <summary>
        /// All three start null; only the shared Default instance holds empty strings.
        /// </summary>
        private object rawValue = null;
        private string strValue = null;
        private string code = null;

        /// <summary>
        /// The empty field value
        /// </summary>
        public static CommonColumnValue Default = new CommonColumnValue()
        {
            Code = "",
            StringValue = "",
            rawValue = null
        };

        #endregion

        #region property
        /// <summary>
        /// Gets and sets the raw value.
        /// </summary>
        public object RawValue
        {
            get { return rawValue; }
            set { rawValue = value; }
        }

        /// <summary>
        /// Gets and sets the value in string.
        /// </summary>
        public string StringValue
        {
            get { return strValue; }
            set { strValue = value; }
        }

        /// <summary>
        /// Gets the target field code.
        /// </summary>
        public string Code
        {
            get { return code; }
            set { code = value; }
        }

        #endregion
    }


}
