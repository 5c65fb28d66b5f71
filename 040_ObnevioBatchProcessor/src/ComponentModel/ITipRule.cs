namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// A rule deciding whether a tip is shown for an item.
    /// </summary>
    public interface ITipRule
    {
        /// <summary>
        /// Identifies which tip this rule is for.
        /// </summary>
        string TipId { get; }

        /// <summary>
        /// When true, the rule is also checked when an item moves.
        /// </summary>
        bool CheckOnMove { get; }

        /// <summary>
        /// Checks the item at the given index under the given parent.
        /// </summary>
        bool CheckTip(ISessionItem parent, ISessionItem item, int index);

        string GetTipMessage();
    }
}
