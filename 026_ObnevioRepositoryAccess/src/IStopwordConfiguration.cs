/*
 * Declares a per-language stopword list tied to a session, with members to add, remove, validate
 * and clear words, plus Refresh, ResetToDefault and Save.
 */
using System.Collections.Generic;

namespace Obnevio.RepositoryAccess;

/// <summary>
/// Represents stopwords configuration.
/// </summary>
public interface IStopwordConfiguration
{
    bool IsConnected { get; }

    string Language { get; }

    ISession Session { get; }

    int StopwordCount { get; }

    IEnumerable<string> Stopwords { get; }

    bool AddStopword(string stopword);

    int AddStopwords(IEnumerable<string> stopwords);

    void ClearStopwords();

    void Refresh();

    bool RemoveStopword(string stopword);

    void ResetToDefault();

    void Save();

    bool ValidateStopword(string word);
}
