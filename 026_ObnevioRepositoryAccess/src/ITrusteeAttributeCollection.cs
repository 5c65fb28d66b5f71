using MileVia.Security.Principal;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Obnevio.RepositoryAccess;

/// <summary>
/// Represents a collection of trustee attributes.
/// </summary>
public interface ITrusteeAttributeCollection : IObnevioObject, ICollection, IEnumerable, IDictionary<string, string>, ISerializable
{
    /// <summary>
    /// Gets or sets a string prefix to be used when filtering the attribute collection by trustee values.
    /// </summary>
    string Filter { get; set; }

    /// <summary>
    /// Gets the collection's trustee.
    /// </summary>
    LFSecurityIdentifier TrusteeIdentifier { get; }

    /// <summary>
    /// Returns the filter prefixes added so far.
    /// </summary>
    IReadOnlyList<string> GetPrefixes();

    /// <summary>
    /// Adds a string prefix to be used when filtering the attribute collection by trustee values.
    /// </summary>
    /// <param name="prefix"> The string prefix.</param>
    void AddPrefix(string prefix);

    /// <summary>
    /// Removes every filter prefix.
    /// </summary>
    void ClearPrefixes();

    /// <summary>
    /// Comparer used to match attribute keys.
    /// </summary>
    IEqualityComparer<string> Comparer { get; }
}
