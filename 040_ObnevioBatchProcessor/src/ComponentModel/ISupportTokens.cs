using System.Collections.ObjectModel;

namespace Obnevio.BatchProcessor.ComponentModel;

/// <summary>
/// Collects tokens across a session instead of just
/// those process that are previous to a given tag.
/// </summary>
public interface ISupportTokens
{
    /// <summary>
    /// Event raised when a token name is changed.
    /// </summary>
    event TokenNameChangedEventHandler TokenNameChanged;

    /// <summary>
    /// Event raised when a token is deleted.
    /// </summary>
    event TokenDeletedEventHandler TokenRemoved;

    /// <summary>
    /// Queries the session for all tokens whether or not
    /// they are accessible to the current item.
    /// </summary>
    /// <returns></returns>
    ReadOnlyCollection<Token> GetTokens();

    /// <summary>
    /// Queries the session to get all accessible tokens
    /// for a given item.
    /// </summary>
    /// <param name="currentItemKey"></param>
    /// <returns></returns>
    ReadOnlyCollection<Token> GetAvailableTokens( string currentItemKey );
}
