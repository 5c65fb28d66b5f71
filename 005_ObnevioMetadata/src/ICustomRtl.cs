namespace Obnevio.Metadata
{
    /// <summary>
    /// A control that lays out its children right to left itself.
    /// </summary>
    public interface ICustomRtl
    {
        /// <summary>
        /// Gets or sets whether the control is laid out right to left.
        /// </summary>
        bool RightToLeftLayout { get; set; }
    }
}
