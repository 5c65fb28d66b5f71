namespace Obnevio.BatchProcessor;

/// <summary>
/// Specifies methods required and guarantees for a name manager
/// </summary>
public interface INameService
{
    /// <summary>
    /// Verifies the name for the specified item
    /// <para>Guarantee:</para>
    /// If this method returns false, then validationError will be populated with the reason for the failure.
    /// </summary>
    /// <param name="itemType"></param>
    /// <param name="name"></param>
    /// <param name="validationError"></param>
    /// <returns></returns>
    bool ValidateName( SessionItemType itemType, string name, out string validationError );

    /// <summary>
    /// Suggests a zone name not yet used by the zones of the owner, based on the original name.
    /// </summary>
    string SuggestZoneName( ISessionItem owner, string originalName );

    /// <summary>
    /// Suggests an name for the specified item
    /// </summary>
    /// <param name="itemType"></param>
    /// <returns></returns>
    /// <remarks>
    /// Guarantee: the suggested name will be validated as valid via <see cref="ValidateName"/>
    /// </remarks>
    string SuggestName( SessionItemType itemType );

    bool ValidateTokenName( ISessionItem owner, string name, out string validationError );

    string SuggestTokenName( ISessionItem owner, string originalName );
}

/// <summary>
/// Specifies if the session item has a name
/// </summary>
public interface INamedItem
{
    /// <summary>
    /// Name of the item. INameService checks and suggests names per SessionItemType, so a new value
    /// can be checked with ValidateName before it is assigned.
    /// </summary>
    string Name { get; set; }
    /// <summary>
    /// Name has a setter either way; this flag tells callers whether renaming is allowed for the
    /// item.
    /// </summary>
    bool CanRename { get; }
}
