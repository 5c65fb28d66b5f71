/*
 * Declares a find/replace engine that works on arrays of FindReplaceSource, and a generic form
 * that also works on a scope of type T.
 */
using System;
using Obnevio;

namespace Obnevio.UI.FindReplace
{
    public interface IFindReplaceEngine
    {
        FindResultsCollection PerformFind(String findExpression, FindReplaceSource[] sources, FindOptions options, String summary);
        ReplaceResultsCollection PerformReplace(String findExpression, FindReplaceSource[] sources, FindOptions options, String replaceExpression);

        InsertionSymbol[] SupportedRegexSymbols { get; }
        InsertionSymbol[] SupportedWildcardSymbols { get; }
    }
    /// <summary>
    /// Adds scope-based overloads, a list of available scopes with a change event, and a way to map
    /// one scope to its sources.
    /// </summary>
    public interface IFindReplaceEngine<T> : IFindReplaceEngine
    {
        FindResultsCollection PerformFind(String findExpression, T scope, FindOptions options, String summary);
        ReplaceResultsCollection PerformReplace(String findExpression, T scope, FindOptions options, String replaceExpression);

        event EventHandler<EventArgs<T[]>> AvailableScopesChanged;

        T[] AvailableScopes { get; }
        FindReplaceSource[] GetSourcesForScope(T scope);
    }
}
