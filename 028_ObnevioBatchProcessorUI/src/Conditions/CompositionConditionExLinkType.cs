namespace Obnevio.BatchProcessor.UI.Conditions
{
  /// <summary>
  /// How a composite condition links to its condition, with NotSet as the default.
  /// </summary>
  public enum CompositionConditionExLinkType
  {
    /// <summary>
    /// LinkType not defined
    /// </summary>
    NotSet,
    /// <summary>
    /// The condition is negated
    /// </summary>
    Negation,
    /// <summary>
    /// The condition is joined with previous boolean statement with AND
    /// </summary>
    Conjunction
  }
}
