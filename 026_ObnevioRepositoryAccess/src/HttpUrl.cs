using System;
using System.Security.Principal;
using System.Text;

using System.Collections.Generic;
using System.Globalization;

using MileVia.Security.Principal;

namespace Obnevio.RepositoryAccess;

/// <summary>
/// The HTTP URI.
/// </summary>
[Serializable]
internal sealed class HttpUrl
{
    /// <summary>
    /// Indicate if current is in the processing of variable query.
    /// </summary>
    private bool variableinquery;

    /// <summary>
    /// URL Builder.
    /// </summary>
    private StringBuilder urlBuilder = new(16);

    /// <summary>
    /// Record position of variable query start.
    /// </summary>
    private int posOfVariableQuery = -1;

    /// <summary>
    /// Initializes a new instance of the HttpUrl class.
    /// </summary>
    /// <param name="path">A valid EntryPath without escape characters.</param>
    public HttpUrl(string path)
    {
        // Appended exactly as given: no escaping, no leading slash added.
        urlBuilder.Append(path);
        InQuery = false;
    }

    /// <summary>
    /// Initializes a new instance of the HttpUrl class.
    /// </summary>
    /// <param name="path">A valid EntryPath without escape characters.</param>
    public HttpUrl(EntryPath path)
    {
        AddPathComponent(path);
        InQuery = false;
    }

    /// <summary>
    /// Gets a value indicating whether current is in the processing of query part.
    /// </summary>
    public bool InQuery { get; private set; }

    /// <summary>
    /// Gets a value indicating whether current is in the processing of variable query.
    /// </summary>
    public bool InVarialbeQuery { get; private set; }

    /// <summary>
    /// Add a component in the path of url without escape.
    /// </summary>
    /// <param name="component">A valid EntryPath in a url, without need to do escape.</param>
    public void AddPathComponent(EntryPath component)
    {
        // Splits on backslashes and drops empty segments. A path with no segments becomes "/". For
        // example, "\Docs\My.txt" gives "/Docs/My%2etxt".
        string escapedPath = EntryPath.Normalize(component.ToString());
        string[] splitted = escapedPath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
        if (splitted.Length == 0)
        {
            urlBuilder.Append("/");
        }

        foreach (string pathstr in splitted)
        {
            // A forward slash inside a segment becomes a backslash, so it is escaped as %5C
            // instead of acting as a path separator. For example, "a/b" gives "/a%5Cb".
            AddPathComponent(pathstr.Replace('/', '\\'));
        }
    }

    /// <summary>
    /// Add a component in the path of url with escape.
    /// </summary>
    /// <param name="component">A string need to do escape before append to url.</param>
    public void AddPathComponent(string component)
    {
        // The 260-character limit applies to the unescaped text.
        if (component.Length > 260)
        {
            throw new ObnevioRepositoryException(Properties.Resources.EIC_INVALID_NAME);
        }

        urlBuilder.Append("/");
        // EscapeDataString leaves dots as they are. Encoding them as %2e keeps a "." or ".."
        // component from being read as a relative path segment.
        urlBuilder.Append(Uri.EscapeDataString(component).Replace(".", "%2e"));
    }

    /// <summary>
    /// Add a component in the path of url without escape.
    /// </summary>
    /// <param name="component">A int value used in the path.</param>
    public void AddPathComponent(int component)
    {
        AddPathComponent(component.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Add a component in the path of url without escape.
    /// </summary>
    /// <param name="component">A long value used in the path.</param>
    public void AddPathComponent(long component)
    {
        AddPathComponent(component.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Add a component in the path of url without escape.
    /// </summary>
    /// <param name="component">A Guid used in the path.</param>
    public void AddPathComponent(Guid component)
    {
        AddPathComponent(component.ToString());
    }

    /// <summary>
    /// Add simple query and its value, it will be used a boolean query.
    /// </summary>
    /// <param name="queryString">It will be used a boolean query if no value appended.</param>
    public void InsertQuery(string queryString)
    {
        // The first parameter gets "?" and every later one gets "&".
        if (InQuery)
        {
            urlBuilder.Append("&");
        }
        else
        {
            urlBuilder.Append("?");
            this.InQuery = true;
        }

        // Appended unescaped, so the caller must pass text that is already escaped.
        urlBuilder.Append(queryString);
    }

    /// <summary>
    /// Add a name-value pair query parameter.
    /// </summary>
    /// <param name="query">The name of query part.</param>
    /// <param name="condition">The value of query part.</param>
    public void InsertQuery(string query, string condition)
    {
        if (InQuery)
        {
            urlBuilder.Append("&");
        }
        else
        {
            urlBuilder.Append("?");
            this.InQuery = true;
        }

        urlBuilder.Append(Uri.EscapeDataString(query).Replace(".", "%2e"));
        // A null or empty value writes the name alone. For example, ("flag", "") gives "?flag",
        // while ("n", "a b.c") gives "?n=a%20b%2ec".
        if (!string.IsNullOrEmpty(condition))
        {
            urlBuilder.Append("=");
            urlBuilder.Append(Uri.EscapeDataString(condition).Replace(".", "%2e"));
        }
    }

    /// <summary>
    /// Add a name-value pair query parameter.
    /// </summary>
    /// <param name="query">The name of query part.</param>
    /// <param name="condition">The value of query part.</param>
    public void InsertQuery(string query, int condition)
    {
        InsertQuery(query, condition.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Add a name-value pair query parameter.
    /// </summary>
    /// <param name="query">The name of query part.</param>
    /// <param name="condition">The value of query part.</param>
    public void InsertQuery(string query, Guid condition)
    {
        InsertQuery(query, condition.ToString());
    }

    /// <summary>
    /// Add a name-value pair query parameter.
    /// </summary>
    /// <param name="query">The name of query part.</param>
    /// <param name="condition">The value of query part.</param>
    public void InsertQuery(string query, long condition)
    {
        InsertQuery(query, condition.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Add a name-value pair query parameter.
    /// </summary>
    /// <param name="query">The name of query part.</param>
    /// <param name="sid">An LFSecurityIdentifier instance.</param>
    public void InsertQuery(string query, LFSecurityIdentifier sid)
    {
        InsertQuery(query, sid.Value);
    }

    /// <summary>
    /// Add a name-value pair query parameter.
    /// </summary>
    /// <param name="query">The name of query part.</param>
    /// <param name="sid">An SecurityIdentifier instance.</param>
    public void InsertQuery(string query, SecurityIdentifier sid)
    {
        InsertQuery(query, sid.Value);
    }

    /// <summary>
    /// Add simple variable query, it will be used a boolean query.
    /// </summary>
    /// <param name="queryString">It will be used a boolean value query if no value appended.</param>
    public void InsertVariableQuery(string queryString)
    {
        // Only the first variable parameter records where the variable part starts and whether a
        // query had already begun. Later ones extend the same part.
        if (!this.InVarialbeQuery)
        {
            this.variableinquery = this.InQuery;
            this.posOfVariableQuery = urlBuilder.Length;
        }

        this.InVarialbeQuery = true;
        if (InQuery)
        {
            urlBuilder.Append("&");
        }
        else
        {
            urlBuilder.Append("?");
            InQuery = true;
        }

        urlBuilder.Append(queryString);
    }

    /// <summary>
    /// Add a name-value pair variable query parameter.
    /// </summary>
    /// <param name="query">The name of query part.</param>
    /// <param name="condition">The value of query part.</param>
    public void InsertVariableQuery(string query, string condition)
    {
        if (!InVarialbeQuery)
        {
            this.variableinquery = this.InQuery;
            this.posOfVariableQuery = urlBuilder.Length;
        }

        InVarialbeQuery = true;
        if (InQuery)
        {
            urlBuilder.Append("&");
        }
        else
        {
            urlBuilder.Append("?");
            this.InQuery = true;
        }

        urlBuilder.Append(Uri.EscapeDataString(query).Replace(".", "%2e"));
        if (!string.IsNullOrEmpty(condition))
        {
            urlBuilder.Append("=");
            urlBuilder.Append(Uri.EscapeDataString(condition).Replace(".", "%2e"));
        }
    }

    /// <summary>
    /// Add a name-value pair variable query parameter.
    /// </summary>
    /// <param name="query">The name of query part.</param>
    /// <param name="condition">The value of query part.</param>
    public void InsertVariableQuery(string query, int condition)
    {
        InsertVariableQuery(query, condition.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Add a name-value pair variable query parameter.
    /// </summary>
    /// <param name="query">The name of query part.</param>
    /// <param name="condition">The value of query part.</param>
    public void InsertVariableQuery(string query, Guid condition)
    {
        InsertVariableQuery(query, condition.ToString());
    }

    /// <summary>
    /// Add a name-value pair variable query parameter.
    /// </summary>
    /// <param name="query">The name of query part.</param>
    /// <param name="condition">The value of query part.</param>
    public void InsertVariableQuery(string query, long condition)
    {
        InsertVariableQuery(query, condition.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Clear the variable query part in the url.
    /// </summary>
    public void ClearVariableQuery()
    {
        // Nothing to remove if no variable parameter was added since the last clear.
        if (posOfVariableQuery < 0 || !InVarialbeQuery)
        {
            return;
        }

        // Cuts everything from the recorded position, including ordinary parameters added after
        // the variable ones. For example, "/x?a=1&b=2" with the variable part starting at "&b=2"
        // becomes "/x?a=1".
        urlBuilder.Remove(posOfVariableQuery, urlBuilder.Length - posOfVariableQuery);
        // Restores the earlier query state, so the next parameter gets "?" again if the variable
        // part had opened the query.
        this.InQuery = this.variableinquery;
        this.variableinquery = false;
        this.posOfVariableQuery = -1;

        this.InVarialbeQuery = false;
    }

    /// <summary>
    /// Convert the url to a relative URI prefixed with "/lf".
    /// </summary>
    /// <returns>Gets the url.</returns>
    public Uri ToUrl()
    {
        // The only conversion that adds the "/lf" prefix. ToUrlString and ToString return the bare
        // path.
        return new Uri("/lf" + urlBuilder.ToString(), UriKind.Relative);
    }

    /// <summary>
    /// Convert current instance to a string.
    /// </summary>
    /// <returns>Gets the url string without base url.</returns>
    public override string ToString()
    {
        return urlBuilder.ToString();
    }

    /// <summary>
    /// Convert the url to a relative URI, without scheme and host/port part.
    /// </summary>
    /// <returns>Gets the url without base url.</returns>
    public Uri ToUrlString()
    {
        return new Uri(urlBuilder.ToString(), UriKind.Relative);
    }

    /// <summary>
    /// Get the url without escape characters.
    /// </summary>
    /// <param name="url">An url which contains escape characters.</param>
    /// <returns>The url without escape characters.</returns>
    public static string EscapeUrl(string url)
    {
        // Unescapes each "/"-separated segment. The empty first segment keeps the leading slash.
        // For example, "/a%20b/c%2ed" gives "/a b/c.d".
        var splitted = url.Split('/');
        var unescaped = new string[splitted.Length];
        for (int i = 0; i < splitted.Length; i++)
        {
            unescaped[i] = Uri.UnescapeDataString(splitted[i]);
        }

        return string.Join("/", unescaped);
    }
}
