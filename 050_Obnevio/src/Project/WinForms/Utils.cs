using System.Windows.Forms;

namespace Obnevio.Project.WinForms
{
    /// <summary>
    /// Internal utilities
    /// </summary>
    internal static class Utils
    {
        /// <summary>
        /// Hides separators that are at the beginning of the list, and at the end of the list or before another separator.
        /// </summary>
        /// <param name="collection"><see cref="ToolStripItemCollection"/> to strip separators from</param>
        /// <remarks>
        /// Separators are set to visible if they are are not on the start of the list, the end of the list,
        /// or not going to be immediately before another separator.
        /// </remarks>
        internal static void StripSeperators(ToolStripItemCollection collection)
        {
            // Leading separators stay hidden until a visible non-separator has been seen.
            bool firstVisibleItem = false;
            ToolStripItem pendingSeparator = null;

            foreach (ToolStripItem toolStripItem in collection)
            {
                if (toolStripItem.Available)
                {
                    if (toolStripItem is ToolStripSeparator)
                    {
                        // Every available separator starts hidden. Only the last one before a
                        // following item is shown again, so a run of separators collapses to one,
                        // and a trailing separator stays hidden.
                        toolStripItem.Visible = false;
                        if (firstVisibleItem)
                        {
                            pendingSeparator = toolStripItem;
                        }
                    }
                    else
                    {
                        // The overflow button does not count as a following item, so a separator
                        // just before it stays hidden.
                        if (pendingSeparator != null && toolStripItem.Name != "_Overflow")
                        {
                            pendingSeparator.Visible = true;
                            firstVisibleItem = true;
                            pendingSeparator = null;
                        }
                        else
                        {
                            firstVisibleItem = true;
                        }
                    }
                }
                else
                {
                    // An unavailable separator still becomes the pending one. It is later set
                    // Visible, but it remains unavailable.
                    if (toolStripItem is ToolStripSeparator && firstVisibleItem)
                    {
                        pendingSeparator = toolStripItem;
                    }
                }
            }
        }
    }
}
