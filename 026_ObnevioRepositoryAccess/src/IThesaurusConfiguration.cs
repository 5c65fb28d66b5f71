/*
 * Declares a thesaurus configuration tied to a session. ThesaurusMap and GetBuiltInThesaurus key
 * each Thesaurus by a pair of strings, and RemoveThesaurus takes two strings, key and synonym.
 * Adding many entries at once returns an int.
 */
using System;
using System.Collections.Generic;


namespace Obnevio.RepositoryAccess;

/// <summary>
/// Represents a thesaurus configuration.
/// </summary>
public interface IThesaurusConfiguration
{
    bool IsConnected { get; }

    ISession Session { get; }

    int ThesaurusCount { get; }

    Dictionary<Tuple<string, string>, Thesaurus> ThesaurusMap { get; }

    int AddThesaurus(IEnumerable<Thesaurus> inputThesauruses);

    void AddThesaurus(Thesaurus inputThesaurus);

    void ClearThesaurus();

    void DisableBuiltInThesaurus();

    Dictionary<Tuple<string, string>, Thesaurus> GetBuiltInThesaurus();

    void ImportBuiltInThesaurus();

    void Refresh();

    bool RemoveThesaurus(string key, string synonym);

    void Save();
}
