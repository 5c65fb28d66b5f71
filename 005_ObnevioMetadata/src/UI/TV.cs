namespace Obnevio.Metadata.UI
{
    /// <summary>
    /// TV.
    /// </summary>
    public static class TV
    {
        /// <summary>
        /// TVM_SETITEM.
        /// </summary>
        public const int SETITEM = 0x113F;

        /// <summary>
        /// TVM_GETITEM (wide): reads an item's state into a TVITEM whose mask holds TVIF.State.
        /// </summary>
        public const int GETITEMSTATE = 4414;
    }

    /// <summary>
    /// TVIF.
    /// </summary>
    public static class TVIF
    {
        /// <summary>
        /// STATE.
        /// </summary>
        public const int State = 0x0008;
    }

    /// <summary>
    /// TVIS.
    /// </summary>
    public static class TVIS
    {
        /// <summary>
        /// CUT.
        /// </summary>
        public const int Cut = 0x0004;

        /// <summary>
        /// BOLD.
        /// </summary>
        public const int Bold = 0x0010;

        /// <summary>
        /// EXPANDED.
        /// </summary>
        public const int Expanded = 0x0020;
    }
}
