namespace Obnevio.I18n
{
    /// <summary>
    /// Wrapper of ICU's SimpleDateFormat class
    /// </summary>
    public class SimpleDateFormat : DateFormat
    {
        /// <summary>
        /// The pointer to the SimpleDateFormat instance
        /// </summary>
        private unsafe Ptr<ICU62PInvoke.SimpleDateFormat> m_pSDF;
    }
}
