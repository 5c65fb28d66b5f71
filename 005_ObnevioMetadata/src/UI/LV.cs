namespace Obnevio.Metadata.UI
{
    /// <summary>
    /// List view messages.
    /// </summary>
    public static class LV // public class
    {
        /// <summary>
        /// LVM_FIRST (placed explicitly so users can see it).
        /// </summary>
        public const int FIRST = 0x1000;

        /// <summary>
        /// LVM_GETHEADER.
        /// </summary>
        public const int GETHEADER = FIRST + 31;

        /// <summary>
        /// LVM_GETCOLUMNORDERARRAY.
        /// </summary>
        public const int GETCOLUMNORDERARRAY = FIRST + 59;
    } //LV
}
