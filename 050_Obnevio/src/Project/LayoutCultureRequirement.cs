namespace Obnevio.Project
{
    /// <summary>
    /// Indicates for which cultures a layout applies.
    /// </summary>
    public enum LayoutCultureRequirement
    {
        /// <summary>
        /// Not culture sensitive.
        /// </summary>
        None = 0,

        /// <summary>
        /// Only right to left cultures.
        /// </summary>
        RightToLeftOnly = 1,

        /// <summary>
        /// Only show in the given layout, no matter what culture is in effect.
        /// </summary>
        Exactly = 2,

        /// <summary>
        /// The layout of another culture is used when there is none of this one; as a layout is
        /// kept once a name, the same as <see cref="None"/>.
        /// </summary>
        FallbackAllowed = None
    }
}
