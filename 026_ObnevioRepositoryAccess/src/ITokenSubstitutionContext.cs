namespace Obnevio.RepositoryAccess;

/// <summary>
/// This class represents the token substitution context.
/// </summary>
public interface ITokenSubstitutionContext
{
    /// <summary>
    /// Supplies the value of a system property for substitution.
    /// </summary>
    object GetSystemProperty(SystemProperty systemProperty);

    /// <summary>
    /// Supplies a field value for an object type.
    /// </summary>
    FieldValue GetFieldValue(string objectType, string fieldName);
}
