namespace Obnevio.RepositoryAccess
{
    using System;
    using System.IO;
    using System.Xml;
    using System.Net;
    using System.Threading;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;
    using System.Security;
    using Obnevio.HttpClient;
  /// <summary>
/// Represents a search operation and holds the search results.
/// </summary>
/// <remarks>
/// <para>When connected to a repository via <see cref="Session.IsConnected"/>,
/// use <see cref="Search"/> to search for specific repository entries.</para>
/// <para>After a search completes, the hit list can be accessed either by
/// calling <see cref="GetResultListing"/>.
/// If the search contains hits on fuzzy text in the search query, for example, a sounds-like
/// text search, you may call <see cref="GetHitHighlights"/>
/// to learn about the actual hits on each search match. In this case, you may also find the
/// search results using <see cref="FuzzyType"/>.
///
/// When a new search is executed, any <see cref="SearchResultListing"/> objects derived
/// from this search object are no longer valid and will throw an exception if used.
/// <code>
/// using System;
/// using Obnevio.RepositoryAccess;
///
/// public class SearchExample
/// {
///     public static void Main(string serverHost, string databaseName, string userName, string password)
///     {
///         try{
///             // Connect to a repository
///             Session session = new Session();
///             session.Connect(serverHost);
///             session.LogIn(userName, password, databaseName);
///
///             // Next, search for all repository entries that have the word,
///             // "resolution", in their file content
///             Search search = new Search(session, "FIND CONTENT \"resolution\"");
///
///             // Perform the search
///             search.Run();
/// 
///             // Retrieve the results as a listing
///             SearchResultListing results = search.GetResultListing(new SearchListingSettings("Name;Template;CurrentPath"));
///
///             while (results.MoveToNextRow())
///             {
///                 System.Console.WriteLine("<Entry>");
///                 System.Console.WriteLine("  name=" + results.Name);
///                 System.Console.WriteLine("  entry ID=" + results.EntryID);
///                 System.Console.WriteLine("  template=" + results.TemplateName);
///                 System.Console.WriteLine("  full path=" + results.FullPath);
///                 System.Console.WriteLine("</Entry>");
///             }
///             
///             // Disconnect from the repository
///             session.Disconnect();
///         }
///         catch ( ObnevioRepositoryException err )
///         {
///             System.Console.WriteLine("Search Example failed: " + err.Message);
///             return;            
///         }
///    }
/// }   
/// </code>
/// </remarks>
[System.Serializable]
public class Search :
    MarshalByRefObject,
    ISearch,
    System.IDisposable,
    System.Runtime.Serialization.ISerializable
{
    /// <summary>
    /// The default number of context hit rows loaded up front by GetContextHitListing.
    /// </summary>
    public static readonly int HITS_TO_PRELOAD = 50;

    private const string CodeSrcFilePath = "C:\\agent01\\_work\\235\\s\\src\\Obnevio.RepositoryAccess\\Search\\Search.cs";

    private Search()
    { }

    /// <summary>
    /// Constructs the search object
    /// </summary>
    /// <param name="session">
    /// A valid session, <see cref="Session"/>, for communication with the repository.
    /// </param>
    /// <exception cref="System.ArgumentNullException"><paramref name="session" /> is <c>null</c>.</exception>
    public Search(ISession session)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        if (session == null)
        {
            throw new System.ArgumentNullException("session");
        }

        this.session = session;
        this.FuzzyType = FuzzyType.None;
        // 80 is inside the range the ContextHitLength setter accepts (79 to 2048).
        contextHitLen = 80;
        // -1 means no separate full-text hit list is built.
        ftsResultLimit = -1;
        this.Status = SearchStatus.NoSearch;
        // The default search timeout is 600 seconds.
        timeout = 600;
    }

    /// <summary>
    /// Constructs the search object
    /// </summary>
    /// <param name="session">
    /// A valid session, <see cref="Session"/>, for communication with the repository.
    /// </param>
    /// <param name="command">
    /// A repository search command
    /// </param>
    /// <exception cref="System.ArgumentNullException"><paramref name="session" /> is <c>null</c>.</exception>
    /// <exception cref="System.ArgumentException"><paramref name="command" /> is <c>null</c> or empty.</exception>
    public Search(ISession session, string command)
        : this(session)
    {
        if ((command == null) || (command.Length == 0))
        {
            throw new System.ArgumentException(
                "Search command argument cannot be null or empty.",
                "command");
        }
        this.command = command;
    }

    private ISearch Interface
    {
        get
        {
            return this;
        }
    }

    /// <summary>
    /// Gets the session used by this search.
    /// </summary>
    public Session Session
    {
        get { return (Session)Interface.Session; }
    }

    ISession ISearch.Session
    {
        get { return this.session; }
    }

    public string Command
    {
        get { return this.command; }
        set
        {
            if ((value == null) || (value.Length == 0))
            {
                throw new System.ArgumentException(
                    "Search command argument cannot be null or empty.",
                    "value");
            }
            command = value;
        }
    }

    /// <summary>
    /// Sets the format of the date you are using
    /// </summary>
    /// <value>
    /// The format of the date you are using
    /// </value>
    /// <exception cref="System.ArgumentNullException">value is <c>null</c></exception>
    public string DateFormat
    {
        get
        {
            return this.dateFormat;
        }
        set
        {
            if (value == null)
            {
                throw new System.ArgumentNullException(
                    "value", "Date Format could not be null.");
            }
            this.dateFormat = value;
        }
    }

    /// <summary>
    /// Gets or sets the type of fuzzy search used.
    /// </summary>
    /// <value>
    /// The fuzzy search type to use.
    /// </value>
    public FuzzyType FuzzyType { get; set; }

    /// <summary>
    /// How much like the search term should the matches be to have fuzzy search work?
    /// If the <see cref="FuzzyType" /> is set to <see cref="FuzzyType.Percentage" />, this should be from 1 - 50. 
    /// If the <see cref="FuzzyType" /> is set to <see cref="FuzzyType.NumberOfLetters" />, this should be from 1 - 25.
    /// </summary>
    /// <value>
    /// How much like the search term should the matches be to have fuzzy work?
    /// </value>
    public int FuzzyFactor { get; set; }

    /// <summary>
    /// Gets whether this search is fuzzy.
    /// </summary>
    /// <value><c>true</c> if this search is fuzzy, <c>false</c> otherwise.</value>
    public bool IsFuzzy
    {
        get { return FuzzyType != FuzzyType.None; }
    }

    /// <summary>
    /// Gets or sets whether this search includes shortcuts.
    /// </summary>
    /// <value><c>true</c> to set the search to include shortcuts, <c>false</c> to set the setting to exclude shortcuts.</value>
    /// <remarks><para>By default (if this search did not include shortcuts), the operation will redirect
    /// from a target entry to its corresponding link or alias.</para>
    /// <para>However, this <c>false</c> value could cause the returned row count to be different
    /// from some expected count. For example, if there are two Repository entries - a document and a link
    /// that points to that document (both located in the same folder), and this folder is selected in
    /// the Query Browser, with a "FIND IN ALL FOLDERS ISDOCUMENT" command and the Include Shortcuts flag
    /// not selected, the search engine will return 1 entry - the document; the link isn't included since
    /// it has been redirected to its target.
    /// On the other hand, if this search is marked to include shortcuts, the search engine will return 2 entries.</para></remarks>
    public bool WillIncludeShortcuts { get; set; }

    /// <summary>
    /// Gets the search status.
    /// </summary>
    /// <value>The current status of this search</value>
    public SearchStatus Status { get; private set; }

    /// <summary>
    /// Gets or sets the length of the context hit.
    /// There are at least 64 actual characters in the context hit string. <br />
    /// The actual length of the context hit string returned by the search operation may be up to 64 characters longer than this amount
    /// depending on the language of the search text.
    /// </summary>
    /// <value>
    /// The number of characters in the context hit string
    /// </value>
    /// <exception cref="System.ArgumentOutOfRangeException">value is smaller than 79 or larger than 2048</exception>
    public int ContextHitLength
    {
        get
        {
            return contextHitLen;
        }

        set
        {
            // The upper bound of 2048 is inclusive, so 2048 is accepted.
            if (value < 79 || value > 2048)
            {
                throw new System.ArgumentOutOfRangeException(
                    "value",
                    "The value of ContextHitLength must be between 79 and 2048.");
            }
            contextHitLen = value;
        }
    }

    /// <summary>
    /// Gets or sets the limit on the number of documents that will be added to the full-text hit list. 
    /// If you have hit the specified limit but would like to add more hits, see 
    /// <see cref="HasMoreFullTextSearchResults"/> and <see cref="Search.FullTextSearchResultLimit"/>.
    /// To retrieve more hit lists when you receive more hits than the limit, submit the search again to receive another limit amount of hits.
    /// </summary>
    /// <value>
    /// The max number of full-text hit documents. 
    /// Set this value to a non-negative integer to have a full-text and a non-full-text hit list with the same query. 
    /// By default, the value is set to -1 which will not have a full-text hit list.
    /// </value>
    /// <exception cref="System.ArgumentOutOfRangeException">value is smaller than -1.</exception>
    public int FullTextSearchResultLimit
    {
        get
        {
            return ftsResultLimit;
        }
        set
        {
            if (value < -1)
            {
                throw new ArgumentOutOfRangeException("value");
            }
            ftsResultLimit = value;
        }
    }

    /// <summary>
    /// Gets or sets the number of seconds this search will run without returning results.
    /// </summary>
    /// <value>
    /// The amount of time this search can run without returning results.
    /// </value>
    /// <exception cref="System.ArgumentOutOfRangeException">value is smaller than 1.</exception>
    public int Timeout
    {
        get
        {
            return timeout;
        }

        set
        {
            // Zero is rejected as well as negative values.
            if (value <= 0)
            {
                throw new ArgumentOutOfRangeException("value");
            }
            timeout = value;
        }
    }

    /// <summary>
    /// Gets or sets the comparison collation, which determines sorting order of the search results.
    /// The default value is an empty string.
    /// </summary>
    public string ComparisonCollationRule { get; set; }

    /// <summary>
    /// Gets the current search UUID.
    /// </summary>
    /// <value>
    /// The search UUID or an empty string if no search has
    /// been executed yet
    /// </value>
    public string SearchUuid
    {
        get
        {
            // An operation that is no longer open reports an empty UUID, so URLs built from
            // SearchUuid after the operation closes end in an empty path part.
            if (this.operation == null || !this.operation.IsOpen)
                return "";
            return this.operation.Uuid;
        }
    }

    /// <summary>
    /// Gets whether this search is a refined search.
    /// </summary>
    /// <value><c>true</c> if this search is a refined search, <c>false</c> otherwise.</value>
    public bool IsRefined
    {
        get;
        private set;
    }

    public System.Guid Id
    {
        get
        {
            if (this.operation == null || !this.operation.IsOpen)
                return System.Guid.Empty;
            return this.operation.Id;
        }
    }

    public bool IsStemmingEnabled { get; set; }

    public bool IsSearchInRecycleBin { get; set; }

    public SearchExecutionMode ExecutionMode { get; set; }

    public bool UseModernSearchOnCloud { get; set; }

    /// <summary>
    /// Creates a new Search object and loads a status information for the search with the specified uuid.
    /// </summary>
    /// <param name="id">A search's uuid.</param>
    /// <param name="session">A valid session, <see cref="Session"/>, for communication with the repository.</param>
    /// <returns>A new Search object.</returns>
    /// <exception cref="System.ArgumentNullException"><paramref name="session"/> is null.</exception>
    /// <exception cref="System.ArgumentException"><paramref name="id"/> is invalid.</exception>
    /// <exception cref="NoConnectionException">The specified session has timed out or is disconnected.</exception>
    /// <exception cref="UnexpectedRepositoryAccessHttpResponseException">Unexpected http response.</exception>
    /// <exception cref="MalformedDataException">Some data returned by the repository server is not well-formed.</exception>
    public static Search Get(System.Guid id, ISession session)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        if (id == System.Guid.Empty)
            throw new System.ArgumentException("The nil UUID is not a valid long operation UUID.", "id");
        if (session == null)
            throw new System.ArgumentNullException("session");

        // The private constructor skips the defaults set by the public constructor, so a search
        // loaded by id has zero contextHitLen, ftsResultLimit and timeout, and a null command,
        // until they are set. It is meant only for reading the status and results of an existing
        // operation.
        Search search = new Search() { session = session, operation = new LongOperation(id, session) };
        // UpdateStatus runs straight away so Status shows the server's state, and a server error
        // code for the operation raises here.
        search.UpdateStatus();
        return search;
    }

    /// <summary>
    /// Runs this search.
    /// </summary>
    /// <remarks>Same as calling <see cref="BeginRun"/> with <code>waitUntilFinished</code> set to <code>true</code>.</remarks>
    /// <exception cref="ObnevioRepositoryException">search is already running.</exception>
    /// <exception cref="System.InvalidOperationException">search is not setup yet.</exception>
    /// <exception cref="UnexpectedRepositoryAccessHttpResponseException">Unexpected http response.</exception>
    public void Run()
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        BeginRun(true);
    }

    /// <summary>
    /// Cancels this search.
    /// </summary>
    public void Cancel()
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        if (operation != null && !operation.IsCanceled)
            operation.Cancel();
    }

    /// <summary>
    /// Closes this search.
    /// </summary>
    /// <exception cref="UnexpectedRepositoryAccessHttpResponseException">Unexpected http response.</exception>
    public void Close()
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        // The end request is only sent when an operation with a non-empty id exists, so calling
        // Close again after a successful close does nothing.
        if (operation != null && operation.Id != Guid.Empty)
        {
            HttpUrl endSearchUrl = new HttpUrl("/+LF/search/end");
            endSearchUrl.AddPathComponent(operation.Uuid);

            SendEndSearchToServer(endSearchUrl);
        }
    }


    /// <summary>
    /// Runs this search; blocks until the query has finished when <paramref name="waitUntilFinished"/> is <c>true</c>.
    /// </summary>
    /// <returns>An <see cref="LongOperation"/> object.</returns>
    /// <seealso cref="LongOperation"/>
    /// <exception cref="ObnevioRepositoryException">search is already running</exception>
    /// <exception cref="System.InvalidOperationException">Search command is not set yet.</exception>
    public LongOperation BeginRun(bool waitUntilFinished)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        // A search that already has an operation may not run again unless it is refined; a refined
        // search re-runs against its own operation.
        if (operation != null && !IsRefined)
        {
            throw new ObnevioRepositoryException(
                "Search is already running.");
        }
        // command may still be null when the private constructor or deserialization built the
        // object, so it is checked here as well as in the setter.
        if (string.IsNullOrEmpty(command))
        {
            throw new System.InvalidOperationException(
                "Search command is not set yet.");
        }
        return SendSearchRequestToServer(waitUntilFinished);
    }

    /// <summary>
    /// Refines this search.
    /// </summary>
    /// <returns>An <see cref="Search"/> object, which represents the refined search </returns>
    /// <exception cref="UnexpectedRepositoryAccessHttpResponseException">Unexpected http response.</exception>
    /// <exception cref="MalformedDataException">Some data returned by the repository server is not well-formed.</exception>
    public Search RefineSearch()
    {
        return (Search)this.Interface.RefineSearch();
    }

    #region ISearch Members

    /// <summary>
    /// Updates the status of this search.
    /// </summary>
    /// <returns>The status of this search</returns>
    /// <exception cref="UnexpectedRepositoryAccessHttpResponseException">Unexpected http response.</exception>
    /// <exception cref="MalformedDataException">Some data returned by the repository server is not well-formed.</exception>
    /// <exception cref="ObnevioRepositoryException">the repository server sent an error code for the search.</exception>
    public SearchStatus UpdateStatus()
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        // With no operation, or a cancelled one, the server is not asked; the status is reported
        // as Canceled.
        if (this.operation != null && !operation.IsCanceled)
        {
            return this.UpdateSearchStatusFromServer();
        }
        else
        {
            this.Status = SearchStatus.Canceled;
            return this.Status;
        }
    }

    /// <summary>
    /// Gets the summary statistics of this search.
    /// </summary>
    /// <returns>A <see cref="SearchStatistics"/> object.</returns>
    public SearchStatistics GetSummaryStats()
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        return this.GetSummaryStats(SearchStatistics.Flags.All);
    }

    /// <summary>
    /// Gets the summary statistics of this search.
    /// </summary>
    /// <param name="flags">Specifies which statistics to return.</param>
    /// <returns>A <see cref="SearchStatistics"/> object.</returns>
    /// <exception cref="System.InvalidOperationException">search has not been done yet.</exception>
    /// <exception cref="NoConnectionException">The session has been timed out or disconnected.</exception>
    /// <exception cref="UnexpectedRepositoryAccessHttpResponseException">Unexpected http response.</exception>
    /// <exception cref="MalformedDataException">Some data returned by the repository server is not well-formed.</exception>
    public SearchStatistics GetSummaryStats(SearchStatistics.Flags flags)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        if (this.Id == System.Guid.Empty)
            throw new System.InvalidOperationException(
                Obnevio.RepositoryAccess.Properties.Resources.EIC_OPERATION_NOT_RUNNING);
        if (this.session == null)
            throw new NoConnectionException();

        return new SearchStatistics(this, flags, this.session);
    }

    /// <summary>
    /// Gets a <see cref="SearchResultListing"/> object that provides access to a collection of results.
    /// </summary>
    /// <param name="settings">The listing settings that determine which fields to return</param>
    /// <returns>A <see cref="SearchResultListing"/> object</returns>
    /// <exception cref="System.ArgumentNullException"><paramref name="settings"/> is <c>null</c></exception>
    /// <exception cref="System.InvalidOperationException">search has not been done yet.</exception>
    /// <exception cref="NoConnectionException">The session has been timed out or disconnected.</exception>
    /// <exception cref="UnexpectedRepositoryAccessHttpResponseException">Unexpected http response.</exception>
    /// <exception cref="MalformedDataException">Some data returned by the repository server is not well-formed.</exception>
    public SearchResultListing GetResultListing(SearchListingSettings settings)
    {
        return (SearchResultListing)this.Interface.GetResultListing(settings);
    }

    /// <summary>
    /// Gets a <see cref="SearchResultListing"/> object with specified rows to preload.
    /// </summary>
    /// <param name="settings">The listing settings that determine which fields to return.</param>
    /// <param name="preload">The number of search result rows from this search to preload.</param>
    /// <returns>A <see cref="SearchResultListing"/> object.</returns>
    /// <exception cref="System.ArgumentNullException"><paramref name="settings"/> is <c>null</c></exception>
    /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="preload"/> is smaller than 1.</exception>
    /// <exception cref="System.InvalidOperationException">search has not been done yet.</exception>
    /// <exception cref="NoConnectionException">The session has been timed out or disconnected.</exception>
    /// <exception cref="UnexpectedRepositoryAccessHttpResponseException">Unexpected http response.</exception>
    /// <exception cref="MalformedDataException">Some data returned by the repository server is not well-formed.</exception>
    public SearchResultListing GetResultListing(SearchListingSettings settings, int preload)
    {
        return (SearchResultListing)this.Interface.GetResultListing(settings, preload);
    }
    #endregion

    #region entry-specific search information methods
    /// <summary>
    /// Gets the <see cref="ContextHitListing"/> object of a repository entry to be searched.
    /// </summary>
    /// <param name="entryId">The repository entry ID </param>
    /// <returns>A <see cref="ContextHitListing"/> object containing all context hits within the
    /// targeted repository entry.</returns>
    /// <exception cref="System.InvalidOperationException">search has not been done yet.</exception>
    /// <exception cref="NoConnectionException">The session has been timed out or disconnected.</exception>
    /// <exception cref="UnexpectedRepositoryAccessHttpResponseException">Unexpected http response.</exception>
    /// <exception cref="MalformedDataException">Some data returned by the repository server is not well-formed.</exception>
    /// <remarks>When a new context hit listing is obtained by calling this method, the 
    /// position will be set to immediate before the first row and <see cref="ContextHitListing.MoveToFirstRow()"/>
    /// must first be called to move to the first row of the listing.
    /// </remarks>
    public ContextHitListing GetContextHitListing(int entryId)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        return GetContextHitListing(entryId, HITS_TO_PRELOAD);
    }

    /// <summary>
    /// Gets the context hit listing of a repository entry that was searched, giving a caller the 
    /// power to decide the number of rows to be preloaded.
    /// </summary>
    /// <param name="entryId">The repository entry ID</param>
    /// <param name="rowsToPreload">The number of rows to preload</param>
    /// <returns>A <see cref="ContextHitListing"/> object</returns>
    /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="rowsToPreload"/> is smaller 
    /// than 1.</exception>
    /// <exception cref="System.InvalidOperationException">search has not been done yet.</exception>
    /// <exception cref="NoConnectionException">The session has been timed out or disconnected.</exception>
    /// <exception cref="UnexpectedRepositoryAccessHttpResponseException">Unexpected http response.</exception>
    /// <exception cref="MalformedDataException">Some data returned by the repository server is not well-formed.</exception>
    /// <remarks>When a new context hit listing is obtained by calling this method, the 
    /// position will be set to immediate before the first row and <see cref="ContextHitListing.MoveToFirstRow()"/>
    /// must first be called to move to the first row of the listing.
    /// </remarks>
    public ContextHitListing GetContextHitListing(int entryId, int rowsToPreload)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        if (rowsToPreload < 1)
        {
            throw new System.ArgumentOutOfRangeException("rowsToPreload");
        }

        if (this.Id == System.Guid.Empty)
        {
            throw new System.InvalidOperationException(
                Obnevio.RepositoryAccess.Properties.Resources.EIC_OPERATION_NOT_RUNNING);
        }

        // The false argument and the preload count are passed straight to ContextHitListing.
        return new ContextHitListing(this.Id, false,
            entryId, rowsToPreload, this.session);
    }

    /// <summary>
    /// Gets the previous context hit page of the specified page of the repository entry.
    /// </summary>
    /// <param name="entryId">The entry ID </param>
    /// <param name="pageNumber">The given page number (1-based)</param>
    /// <returns>The previous page number with context hit on the given page of the entry, 
    /// or 0 if the given page number is the first page of context hit.</returns>
    /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="entryId"/> is smaller than 1.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException">pageNumber is smaller than 0.</exception>
    /// <exception cref="System.InvalidOperationException">search has not been done yet.</exception>
    /// <exception cref="NoConnectionException">The session has been timed out or disconnected.</exception>
    /// <exception cref="UnexpectedRepositoryAccessHttpResponseException">Unexpected http response.</exception>
    /// <exception cref="MalformedDataException">Some data returned by the repository server is not well-formed.</exception>
    /// <remarks>When called, the server will return the page number which has context hit. If
    /// this page of result does not have any context hits, then the server will skip 
    /// this page of result and retries until it reaches a page number that has context hits.
    /// Note that when retrieving context hits back page by page, the 
    /// amount of requests sent to the repository server is equal to
    /// the amount of pages. 
    /// To get all context hits at the same time, it will be better to first get
    /// the context hit list and iterate through it.
    /// </remarks>
    public int GetPreviousContextHitPage(int entryId, int pageNumber)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        if (this.Id == System.Guid.Empty)
        {
            throw new System.InvalidOperationException(
                Obnevio.RepositoryAccess.Properties.Resources.EIC_OPERATION_NOT_RUNNING);
        }
        if (session == null)
        {
            throw new NoConnectionException();
        }

        if (entryId < 1)
        {
            throw new System.ArgumentOutOfRangeException("entryId");
        }

        if (pageNumber < 0)
        {
            throw new System.ArgumentOutOfRangeException("pageNumber");
        }

        return this.GetContextHitPage(entryId, pageNumber, false);
    }

    /// <summary>
    /// Gets the next context hit page of the specified page number of the repository entry.
    /// </summary>
    /// <param name="entryId">The entry ID </param>
    /// <param name="pageNumber">The current page number (1-based)</param>
    /// <returns>The next page number with context hit of the given page of the entry, 
    /// or 0 if the given page number is the last page of context hit</returns>
    /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="entryId"/> is smaller than 1.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException">pageNumber is smaller than 0.</exception>
    /// <exception cref="System.InvalidOperationException">search has not been done yet</exception>
    /// <exception cref="NoConnectionException">The session has been timed out or disconnected.</exception>
    /// <exception cref="UnexpectedRepositoryAccessHttpResponseException">Unexpected http response.</exception>
    /// <exception cref="MalformedDataException">Some data returned by the repository server is not well-formed.</exception>
    /// <remarks>When called this method, the 
    /// server returns a page number which has some context hits. If
    /// this page does not have any context hits, then the server will skip 
    /// this page and retries.</remarks>
    public int GetNextContextHitPage(int entryId, int pageNumber)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        if (this.Id == System.Guid.Empty)
        {
            throw new System.InvalidOperationException(
                Obnevio.RepositoryAccess.Properties.Resources.EIC_OPERATION_NOT_RUNNING);
        }
        if (session == null)
        {
            throw new NoConnectionException();
        }

        if (entryId < 1)
        {
            throw new System.ArgumentOutOfRangeException("entryId");
        }

        if (pageNumber < 0)
        {
            throw new System.ArgumentOutOfRangeException("pageNumber");
        }

        return this.GetContextHitPage(entryId, pageNumber, true);
    }

    /// <summary>
    /// Gets the <see cref="SearchHitHighlightReader"/> object of the <em>first</em> 
    /// page of the repository entry that has hit highlight.
    /// </summary>
    /// <param name="entryId">The repository entry ID</param>
    /// <returns>The hit highlight reader of the first page of the repository entry.</returns>
    /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="entryId"/> is smaller than 1.</exception>
    /// <exception cref="System.InvalidOperationException">search has not been done yet.</exception>
    /// <exception cref="NoConnectionException">The session has been timed out or disconnected.</exception>
    /// <exception cref="UnexpectedRepositoryAccessHttpResponseException">Unexpected http response.</exception>
    /// <exception cref="MalformedDataException">Some data returned by the repository server is not well-formed.</exception>
    /// <remarks> When a new hit highlights reader is obtained by calling this method, the position will be set to
    /// before the first highlight and <see cref="SearchHitHighlightReader.MoveToFirstHighlight()"/> must first be called
    /// to move to the first highlight.
    /// </remarks>
    public SearchHitHighlightReader GetHitHighlights(int entryId)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        if (entryId < 1)
        {
            throw new System.ArgumentOutOfRangeException("entryId");
        }
        // Starts at page 1. Unlike the overload with a page number, this does not check that a
        // search has run or that a session exists.
        return new SearchHitHighlightReader(this, entryId, 1, 0, -1, this.session);
    }

    /// <summary>
    /// Gets the <see cref="SearchHitHighlightReader"/> object with a given page of the entry that has hit highlight. 
    /// If that page has no hit highlight, the page number of the next page that has hit highlight.
    /// </summary>
    /// <param name="entryId">The repository entry ID </param>
    /// <param name="pageNumber">The given page number ( 1-based ) of the repository entry.
    /// </param>
    /// <returns>The hit highlights reader of the given page (1-based) of the repository entry.
    /// </returns>
    /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="entryId"/> is smaller than 1.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="pageNumber"/> is smaller than 1.</exception>
    /// <exception cref="System.InvalidOperationException">search has not been done yet.</exception>
    /// <exception cref="NoConnectionException">The session has been timed out or disconnected.</exception>
    /// <exception cref="UnexpectedRepositoryAccessHttpResponseException">Unexpected http response.</exception>
    /// <exception cref="MalformedDataException">Some data returned by the repository server is not well-formed.</exception>
    /// <remarks>
    /// When a new hit highlights reader is obtained by calling this method, the position will be set to
    /// before the first highlight and <see cref="SearchHitHighlightReader.MoveToFirstHighlight()"/> must first be called
    /// to move to the first highlight.
    /// </remarks>
    public SearchHitHighlightReader GetHitHighlights(int entryId, int pageNumber)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        if (this.Id == System.Guid.Empty)
        {
            throw new System.InvalidOperationException(
                Obnevio.RepositoryAccess.Properties.Resources.EIC_OPERATION_NOT_RUNNING);
        }
        if (session == null)
        {
            throw new NoConnectionException();
        }

        if (entryId < 1)
        {
            throw new System.ArgumentOutOfRangeException("entryId");
        }

        if (pageNumber < 1)
        {
            throw new System.ArgumentOutOfRangeException("pageNumber");
        }

        return new SearchHitHighlightReader(this, entryId, pageNumber, 0, -1, this.session);
    }

    /// <summary>
    /// Gets the total number of hits in a given search.
    /// </summary>
    /// <returns>Total number of hits in this search</returns>
    /// <exception cref="System.InvalidOperationException">search has not been done yet.</exception>
    /// <exception cref="NoConnectionException">The session has been timed out or disconnected.</exception>
    /// <exception cref="UnexpectedRepositoryAccessHttpResponseException">Unexpected http response.</exception>
    /// <exception cref="MalformedDataException">Some data returned by the repository server is not well-formed.</exception>
    public int GetHitCount()
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        if (this.Id == System.Guid.Empty)
        {
            throw new System.InvalidOperationException(
                Obnevio.RepositoryAccess.Properties.Resources.EIC_OPERATION_NOT_RUNNING);
        }
        if (session == null)
        {
            throw new NoConnectionException();
        }

        // docid=-1 asks for the count over the whole search rather than one entry.
        string reqStr = "/+LF/search/hitcount/" + this.operation.Uuid + "?docid=-1";

        using (HttpRequest request = SessionHelper.CreateRequest(this.session, new HttpUrl(reqStr)))
        {
            request.Method = "GET";

            using (HttpResponse response = SessionHelper.SendRequest(session, request, CodeSrcFilePath, "GetHitCount"))
            {
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw ProtocolUtil.DecodeError(response);
                }

                using (XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream()))
                {
                    if (reader.ReadToFollowing("hit-count", ProtocolUtil.NamespaceLF))
                    { 
                        return reader.ReadElementContentAsInt();
                    }
                }
            }
        }
        // Returns 0 when the response has no hit-count element, instead of raising
        // MalformedDataException as the other readers do.
        return 0;
    }
    /// <summary>
    /// Gets the number of full-text hits from a given search result.
    /// </summary>
    /// <returns>The number of full-text hits from a given search result.</returns>
    /// <exception cref="System.InvalidOperationException">search has not bee done yet.</exception>
    /// <exception cref="NoConnectionException">The session has been timed out or disconnected.</exception>
    /// <exception cref="UnexpectedRepositoryAccessHttpResponseException">Unexpected http response.</exception>
    /// <exception cref="MalformedDataException">Some data returned by the repository server is not well-formed.</exception>
    /// <remarks> The number of full-text hits only increase when user specified the limit of max full-text hit documents 
    /// with <see cref="FullTextSearchResultLimit"/>. The limit of full-text 
    /// documents are reached when the total amount of full-text hits is greater than the limit.
    /// </remarks>
    public int GetFullTextHitCount()
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        if (this.Id == System.Guid.Empty)
        {
            throw new System.InvalidOperationException(
                Obnevio.RepositoryAccess.Properties.Resources.EIC_OPERATION_NOT_RUNNING);
        }
        if (session == null)
        {
            throw new NoConnectionException();
        }

        // -1 marks a count not yet fetched, so the full-text count is only asked for once and then
        // cached. It is never reset in this class, so a later run on the same object returns the
        // old value.
        if (fullTextHitCount == -1)
        {
            // FTSOnly=1 limits the count to the full-text hit list.
            string reqStr = "/+LF/search/hitcount/" + this.operation.Uuid + "?docid=-1&FTSOnly=1";

            using (HttpRequest request = SessionHelper.CreateRequest(this.session, new HttpUrl(reqStr)))
            {
                request.Method = "GET";

                using (HttpResponse response = SessionHelper.SendRequest(session, request, CodeSrcFilePath, "GetFullTextHitCount"))
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        throw ProtocolUtil.DecodeError(response);
                    }

                    using (XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream()))
                    {
                        if (reader.ReadToFollowing("hit-count", ProtocolUtil.NamespaceLF))
                        {
                            fullTextHitCount = reader.ReadElementContentAsInt();
                        }
                    }
                }
            }
        }
        return fullTextHitCount;
    }

    /// <summary>
    /// Gets a list of PropertyID of all the hits of a repository entry in a given search result.
    /// </summary>
    /// <param name="entryId">An entry ID of a repository entry that is included in the hit list of this search</param>
    /// <returns>Get a list of PropertyID of of hits of a repository entry; an empty list if the targeted
    /// repository entry is not found.</returns>
    /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="entryId"/> is smaller than 1.</exception>
    /// <exception cref="System.InvalidOperationException">search has not been done yet.</exception>
    /// <exception cref="NoConnectionException">The session has been timed out or disconnected.</exception>
    /// <exception cref="UnexpectedRepositoryAccessHttpResponseException">Unexpected http response.</exception>
    /// <exception cref="MalformedDataException">Some data returned by the repository server is not well-formed.</exception>
    public IList<int> GetAllFieldHits(int entryId)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        if (entryId < 1)
        {
            throw new System.ArgumentOutOfRangeException("entryId");
        }

        if (this.Id == System.Guid.Empty)
        {
            throw new System.InvalidOperationException(
                Obnevio.RepositoryAccess.Properties.Resources.EIC_OPERATION_NOT_RUNNING);
        }
        if (session == null)
        {
            throw new NoConnectionException();
        }

        string reqStr = "/+LF/search/prophit/" + this.operation.Uuid +
        "?docid=" + entryId.ToString(System.Globalization.CultureInfo.InvariantCulture);

        using (HttpRequest request = SessionHelper.CreateRequest(this.Session, new HttpUrl(reqStr)))
        {
            using (HttpResponse response = SessionHelper.SendRequest(this.Session, request, CodeSrcFilePath, "GetAllFieldHits"))
            {
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw ProtocolUtil.DecodeError(response);
                }

                XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());

                List<int> propIdList = new List<int>();

                if (!reader.ReadToFollowing("prop-hits", ProtocolUtil.NamespaceLF))
                {
                    throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                }

                while (reader.ReadToFollowing("propid", ProtocolUtil.NamespaceLF))
                {
                    propIdList.Add(reader.ReadElementContentAsInt());
                }
                reader.Close();
                return propIdList;
            }
        }
    }

    /// <summary>
    /// Executes a search for more hits, when <see cref="Search.FullTextSearchResultLimit"/> is reached when executing the search.
    /// This will return true after executing a search with <see cref="Search.FullTextSearchResultLimit"/> was exceeded when executing the search.
    /// This will return false if no more hits can be added to the full-text hit list, following this search's query limit.
    /// </summary>
    /// <returns>
    /// A boolean value stating whether more hits can be added to the full-text hit list.
    /// </returns>
    /// <exception cref="System.InvalidOperationException">search has not bee done yet.</exception>
    /// <exception cref="NoConnectionException">The session has been timed out or disconnected.</exception>
    /// <exception cref="UnexpectedRepositoryAccessHttpResponseException">Unexpected http response.</exception>
    /// <exception cref="MalformedDataException">Some data returned by the repository server is not well-formed.</exception>
    /// <seealso cref="Search.FullTextSearchResultLimit"/>
    public bool HasMoreFullTextSearchResults()
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        if (this.Id == System.Guid.Empty)
        {
            throw new System.InvalidOperationException(
                Obnevio.RepositoryAccess.Properties.Resources.EIC_OPERATION_NOT_RUNNING);
        }
        if (session == null)
        {
            throw new NoConnectionException();
        }

        using (HttpRequest request = SessionHelper.CreateRequest(this.session, new HttpUrl("/+LF/search/hasmoreftsresult/" + this.SearchUuid)))
        {
            using (HttpResponse response = SessionHelper.SendRequest(this.session, request, CodeSrcFilePath, "HasMoreFullTextSearchResults"))
            {
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw ProtocolUtil.DecodeError(response);
                }

                XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());

                if (!reader.ReadToFollowing("has-more-fts-result", ProtocolUtil.NamespaceLF))
                {
                    throw new MalformedDataException(
                        Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                }

                // Only the exact text "1" means true; any other content is false.
                return (reader.ReadString() == "1");
            }
        }
    }

    /// <summary>
    /// Gets the list of ranked hits from the top-ranked results, or from a range of results after the top-ranked 
    /// results, if a top-ranked result offset is set.
    /// </summary>
    /// <param name="hits">The ranked hits provided a fixed size, starting with top-ranked results in resultsOffset</param>
    /// <param name="listOffset">Specify where the results should populate in hits array, for a range of results.</param>
    /// <param name="resultsOffset">Specify to populate hits starting from <paramref name="resultsOffset"/>th ranked results.</param>
    /// <param name="limit">Specify the number of ranked results to be populated starting at <paramref name="resultsOffset"/>.</param>
    /// <param name="options">Specify the post-processing settings to populate hits with context hits and summary related info.</param>
    /// <returns>The total number of ranked hits found in Search</returns>
    /// <exception cref="System.ArgumentNullException">hits array given is null</exception>
    /// <exception cref="System.ArgumentOutOfRangeException">The <paramref name="resultsOffset"/> is less than 0</exception>
    /// <exception cref="System.ArgumentOutOfRangeException">The <paramref name="limit"/> is less than 1 or is greater than the length of the hits array.</exception>
    /// <exception cref="System.ArgumentOutOfRangeException">The <paramref name="listOffset"/> is less than 0, or the <paramref name="listOffset"/> plus the <paramref name="limit"/> is greater than the length of the hits array.</exception>
    /// <exception cref="System.InvalidOperationException">search has not bee done yet.</exception>
    /// <exception cref="NoConnectionException">The session has been timed out or disconnected.</exception>
    /// <exception cref="UnexpectedRepositoryAccessHttpResponseException">Unexpected http response.</exception>
    /// <exception cref="MalformedDataException">Some data returned by the repository server is not well-formed.</exception>
    /// <remarks>The array returned by this interface is controlled by <paramref name="limit"/> and the length of <paramref name="hits"/> array given. Meaning if <paramref name="limit"/> is less than the length of <paramref name="hits"/> only the first <paramref name="limit"/> number of elements upon <paramref name="listOffset"/> will have ranked results populated.</remarks> 
    public int GetRankedSearchHits(IList<RankedSearchHit> hits, int listOffset, int resultsOffset, int limit, RankedSearchHitOptions options)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        if (hits == null)
            throw new ArgumentNullException("hits");
        if (resultsOffset < 0)
            throw new ArgumentOutOfRangeException("resultsOffset", "Must be non-negative.");
        // limit may not be more than hits.Count, and listOffset plus limit must fit in the list,
        // so the parser has room for up to limit entries.
        if (limit < 1 || limit > hits.Count)
            throw new ArgumentOutOfRangeException("limit", "Must be positive and less than or equal to the capacity of \"hits\".");
        if (listOffset < 0 || listOffset + limit > hits.Count)
            throw new ArgumentOutOfRangeException("listOffset");

        // The options flags are sent as their integer value; the invariant culture keeps the
        // numbers free of culture-specific digits or separators.
        HttpUrl url = new HttpUrl(String.Format(CultureInfo.InvariantCulture, "/+LF/search/rr/{0}?offset={1}&limit={2}&flags={3}",
            this.SearchUuid, resultsOffset, limit, (int)options));

        using (HttpRequest req = SessionHelper.CreateRequest(this.session, url))
        {
            using (HttpResponse res = SessionHelper.SendRequest(this.session, req, CodeSrcFilePath, "GetRankedSearchHits"))
            {
                if (res.StatusCode != HttpStatusCode.OK)
                    throw ProtocolUtil.DecodeError(res);
                using (Stream stream = res.GetResponseStream())
                {
                    return Search.ParseGetRankedHitsResponse(stream, hits, listOffset);
                }
            }
        }
    }

    /// <summary>
    /// Gets the execution plan of current search
    /// </summary>
    /// <returns>An execution plan of current search.</returns>
    /// <exception cref="System.InvalidOperationException">search has not bee done yet.</exception>
    /// <exception cref="NoConnectionException">The session has been timed out or disconnected.</exception>
    /// <exception cref="UnexpectedRepositoryAccessHttpResponseException">Unexpected http response.</exception>
    /// <exception cref="MalformedDataException">Some data returned by the repository server is not well-formed.</exception>
    public string GetExecutionPlan()
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        if (this.Id == System.Guid.Empty)
        {
            throw new System.InvalidOperationException(
                Obnevio.RepositoryAccess.Properties.Resources.EIC_OPERATION_NOT_RUNNING);
        }
        if (session == null)
        {
            throw new NoConnectionException();
        }

        using (HttpRequest request = SessionHelper.CreateRequest(this.session, new HttpUrl("/+LF/search/executionplan/" + this.SearchUuid)))
        {
            using (HttpResponse response = SessionHelper.SendRequest(this.session, request, CodeSrcFilePath, "GetExecutionPlan"))
            {
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw ProtocolUtil.DecodeError(response);
                }

                XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());

                if (!reader.ReadToFollowing("search-execution-plan", ProtocolUtil.NamespaceLF))
                {
                    throw new MalformedDataException(
                        Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                }

                return reader.ReadString();
            }
        }
    }

    /// <summary>
    /// Gets the estimated execution plan of current search
    /// </summary>
    /// <returns>An estimated execution plan of current search.</returns>
    /// <seealso cref="Command"/>
    /// <exception cref="ObnevioRepositoryException">search command is not set</exception>
    /// <exception cref="NoConnectionException">session is not connected or logged in</exception>
    /// <exception cref="UnexpectedRepositoryAccessHttpResponseException">Unexpected http response.</exception>
    /// <exception cref="MalformedDataException">Some data returned by the repository server is not well-formed.</exception>
    public string GetEstimatedExecutionPlan()
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        if (session == null)
        {
            throw new NoConnectionException();
        }
        if (string.IsNullOrEmpty(command))
        {
            throw new ObnevioRepositoryException(Obnevio.RepositoryAccess.Properties.Resources.EIC_SEARCH_COMMAND_NOT_SET);
        }

        HttpUrl url = new HttpUrl("/+LF/search/estimatedexecutionplan");

        using (HttpRequest request = SessionHelper.CreateRequest(session, url))
        {
            request.ContentType = "application/xml; charset=\"utf-8\"";

            // The estimated plan is built from the same request body as a real search, with
            // waitUntilFinished set to true. No search is started and no operation is kept.
            XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
            ComposeRequest(writer, true);
            writer.Close();

            using (HttpResponse response = SessionHelper.SendRequest(session, request, CodeSrcFilePath, "GetEstimatedExecutionPlan"))
            {
                if (response.StatusCode != HttpStatusCode.OK)
                    throw ProtocolUtil.DecodeError(response);

                XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());

                if (!reader.ReadToFollowing("search-execution-plan", ProtocolUtil.NamespaceLF))
                {
                    throw new MalformedDataException(Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                }

                return reader.ReadString();
            }
        }
    }

    #endregion

    /// <summary>
    /// Releases all resources used by this object.
    /// </summary>
    void IDisposable.Dispose()
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        // Dispose ends the search on the server the same way as Close, so it can throw on an
        // unexpected HTTP response.
        this.Close();
    }

    private void SendEndSearchToServer(HttpUrl uri)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
        {
            request.Method = "POST";

            using (HttpResponse response = SessionHelper.SendRequest(this.session, request, CodeSrcFilePath, "SendEndSearchToServer"))
            {
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    // On an error reply the local operation is still closed before the exception,
                    // so the search is not left holding an operation the server may have ended.
                    this.operation.Close();
                    throw ProtocolUtil.DecodeError(response);
                }

                // The Id is cleared before the reference is dropped, so any other holder of the
                // same LongOperation also sees it as ended.
                this.operation.Id = System.Guid.Empty;
                this.operation = null;
            }
        }
    }

    private SearchStatus UpdateSearchStatusFromServer()
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        // The error code is checked before progress, so a failed operation raises an error even if
        // it reports 100 percent.
        this.operation.Refresh();
        if (this.operation.ErrorCode != 0)
        {
            this.Status = SearchStatus.Error;
            throw new ObnevioRepositoryException(this.operation.ErrorCode);
        }

        // Only exactly 100 percent counts as Done; any other value is InProgress.
        if (this.operation.PercentComplete == 100)
        {
            this.Status = SearchStatus.Done;
        }
        else
        {
            this.Status = SearchStatus.InProgress;
        }
        return this.Status;
    }

    private LongOperation SendSearchRequestToServer(bool waitUntilFinished)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        // A refined search posts to the refine URL of its own current operation UUID; a new search
        // posts to execute.
        HttpUrl uri = new HttpUrl(
            this.IsRefined ? ("/+LF/search/refine/" + this.SearchUuid) : "/+LF/search/execute");

        using (HttpRequest request = SessionHelper.CreateRequest(this.session, uri))
        {
            request.Method = "SEARCH";
            request.ContentType = "application/xml; charset=\"utf-8\"";

            XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
            ComposeRequest(writer, waitUntilFinished);
            writer.Close();

            // The read/write timeout is fixed at 900 seconds, longer than the default 600 second
            // search Timeout, so a blocking run is not cut off by the transport before the server
            // timeout passes.
            request.ReadWriteTimeout = TimeSpan.FromSeconds(900);

            // Status is set to InProgress before sending so that a failure below can overwrite it
            // with Error.
            this.Status = SearchStatus.InProgress;

            using (HttpResponse response = SessionHelper.SendRequest(this.session, request, CodeSrcFilePath, "SendSearchRequestToServer"))
            {
                // The server accepts a search with 202 Accepted, not 200; any other code is an
                // error.
                if (response.StatusCode != HttpStatusCode.Accepted)
                {
                    this.Status = SearchStatus.Error;
                    throw ProtocolUtil.DecodeError(response);
                }

                // ParseResponse replaces this.operation with the new operation from the response.
                ParseResponse(response, this);
                // after response (search started), 
                // update the status if needed
                if (waitUntilFinished)
                {
                    // When blocking, the status is read back from the server right away so Status
                    // shows Done or InProgress without a separate call.
                    this.UpdateStatus();
                }
                return this.operation;
            }
        }
    }

    private int GetContextHitPage(int entryId, int pageNumber, bool next)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        // Callers use 1-based page numbers, but the server takes zero-based ones, so one is
        // subtracted here and added back to the reply. Example: page 3 is sent as pagenum=2.
        HttpUrl reqUrl = new HttpUrl("/+LF/search/contexthitpage/" + this.SearchUuid);
        reqUrl.InsertQuery("docid", entryId.ToString(System.Globalization.CultureInfo.InvariantCulture));
        reqUrl.InsertQuery("pagenum", (pageNumber - 1).ToString(System.Globalization.CultureInfo.InvariantCulture));
        reqUrl.InsertQuery("next", (next) ? "1" : "0");

        using (HttpRequest request = SessionHelper.CreateRequest(this.session, reqUrl))
        {
            using (HttpResponse response = SessionHelper.SendRequest(this.session, request, CodeSrcFilePath, "GetContextHitPage"))
            {
                // If the status code is not 200 OK, then throw an exception.
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw ProtocolUtil.DecodeError(response);
                }

                XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
                if (!reader.ReadToFollowing("pagenum", ProtocolUtil.NamespaceLF))
                {
                    throw new MalformedDataException(
                        Obnevio.RepositoryAccess.Properties.Resources.EIC_BAD_RESPONSE);
                }
                // The server's zero-based page is turned back into a 1-based page. Example: a
                // reply of 4 is returned as 5.
                return XmlConvert.ToInt32(reader.ReadString()) + 1; // server returns zero-based page number
            }
        }
    }

    /// <summary>
    /// Write a search request to the XML stream.
    /// </summary>
    /// <param name="writer">The XML stream to write to</param>
    /// <param name="waitUntilFinished">A boolean value that indiciates whether the server blocks until query finishes. When false, the transaction will return right away.</param>
    /// <exception cref="MalformedDataException">Some data returned by the repository server is not well-formed.</exception>
    /// <exception cref="System.NullReferenceException"><paramref name="writer"/> is <c>null</c></exception>
    private void ComposeRequest(XmlWriter writer, bool waitUntilFinished)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        writer.WriteStartElement("D", "searchrequest", ProtocolUtil.NamespaceD);
        writer.WriteAttributeString(
            "LF", // prefix
            "xmlns", // LocalName
            ProtocolUtil.NamespaceLF, // Namespace
            ""); // Value

        // Auto fuzzy search is only sent as Auto when modern search on cloud is on; otherwise it
        // is turned into a 25 percent search. This changes the object's own FuzzyType and
        // FuzzyFactor, so the switch is permanent and shows up in later reads and in
        // serialization.
        if (this.FuzzyType == FuzzyType.Auto && !this.UseModernSearchOnCloud)
        {
            this.FuzzyType = FuzzyType.Percentage;
            this.FuzzyFactor = 25;
        }

        // The server always gets all three fuzzy elements. A field that does not apply to the
        // chosen mode is sent as a fixed placeholder ("1" for percentage, "0" for letter number).
        if (this.FuzzyType == FuzzyType.Percentage)
        {
            writer.WriteElementString(
                "LF", // Prefix
                "fuzzy-search", // LocalName
                ProtocolUtil.NamespaceLF, // Namespace
                ((int)FuzzyType.Percentage).ToString(System.Globalization.CultureInfo.InvariantCulture)); // Value
            writer.WriteElementString(
                "LF", // Prefix
                "fuzzy-percentage", // LocalName
                ProtocolUtil.NamespaceLF, // Namespace
                this.FuzzyFactor.ToString(System.Globalization.CultureInfo.InvariantCulture)); // Value
            writer.WriteElementString(
                "LF", // Prefix
                "fuzzy-letter-number", // LocalName
                ProtocolUtil.NamespaceLF, // Namespace
                "0"); // Value
        }
        else if (this.FuzzyType == FuzzyType.NumberOfLetters)
        {
            writer.WriteElementString(
                "LF", // Prefix
                "fuzzy-search", // LocalName
                ProtocolUtil.NamespaceLF, // Namespace
                ((int)FuzzyType.NumberOfLetters).ToString(System.Globalization.CultureInfo.InvariantCulture)); // Value
            writer.WriteElementString(
                "LF", // Prefix
                "fuzzy-percentage", // LocalName
                ProtocolUtil.NamespaceLF, // Namespace
                "1"); // Value
            writer.WriteElementString(
                "LF", // Prefix
                "fuzzy-letter-number", // LocalName
                ProtocolUtil.NamespaceLF, // Namespace
                this.FuzzyFactor.ToString(System.Globalization.CultureInfo.InvariantCulture)); // Value
        }
        else if (this.FuzzyType == FuzzyType.Auto)
        {
            writer.WriteElementString(
                "LF", // Prefix
                "fuzzy-search", // LocalName
                ProtocolUtil.NamespaceLF, // Namespace
                ((int)FuzzyType.Auto).ToString(System.Globalization.CultureInfo.InvariantCulture)); // Value
            writer.WriteElementString(
                "LF", // Prefix
                "fuzzy-percentage", // LocalName
                ProtocolUtil.NamespaceLF, // Namespace
                "1"); // Value
            writer.WriteElementString(
                "LF", // Prefix
                "fuzzy-letter-number", // LocalName
                ProtocolUtil.NamespaceLF, // Namespace
                "0"); // Value
        }
        else
        {
            writer.WriteElementString(
                "LF", // Prefix
                "fuzzy-search", // LocalName
                ProtocolUtil.NamespaceLF, // Namespace
                ((int)FuzzyType.None).ToString(System.Globalization.CultureInfo.InvariantCulture)); // Value
            writer.WriteElementString(
                "LF", // Prefix
                "fuzzy-percentage", // LocalName
                ProtocolUtil.NamespaceLF, // Namespace
                "1"); // Value
            writer.WriteElementString(
                "LF", // Prefix
                "fuzzy-letter-number", // LocalName
                ProtocolUtil.NamespaceLF, // Namespace
                "0"); // Value
        }

        // dateFormat defaults to an empty string and its setter refuses null, so this element is
        // always written.
        writer.WriteElementString(
            "LF", // Prefix
            "date-format", // LocalName
            ProtocolUtil.NamespaceLF, // Namespace
            this.dateFormat); // Value
        // The query element is written with WriteValue so the command text is escaped as XML
        // content.
        writer.WriteStartElement(
            null, // Prefix
            "query", // LocalName
            ProtocolUtil.NamespaceLF); // Namespace
        writer.WriteValue(this.command);
        writer.WriteEndElement();
        writer.WriteElementString(
            "LF", // Prefix
            "context-hit-length", // LocalName
            ProtocolUtil.NamespaceLF, // Namespace
            this.contextHitLen.ToString(System.Globalization.CultureInfo.InvariantCulture)); // Value
        writer.WriteElementString(
            "LF", // Prefix
            "fts-result-limit", // LocalName
            ProtocolUtil.NamespaceLF, // Namespace
            ftsResultLimit.ToString(System.Globalization.CultureInfo.InvariantCulture)); // Value
        writer.WriteElementString(
            "LF", // Prefix
            "wait-until-finished", // LocalName
            ProtocolUtil.NamespaceLF, // Namespace
            (waitUntilFinished) ? "1" : "0"); // Value
        writer.WriteElementString(
            "LF", // Prefix
            "timeout", // LocalName
            ProtocolUtil.NamespaceLF, // Namespace
            this.timeout.ToString(System.Globalization.CultureInfo.InvariantCulture)); // Value
        writer.WriteElementString(
            "LF", // Prefix
            "include-shortcut", // LocalName
            ProtocolUtil.NamespaceLF, // Namespace
            this.WillIncludeShortcuts ? "1" : "0"); // Value
        writer.WriteElementString(
            "LF", // Prefix
            "enable-stemming", // LocalName
            ProtocolUtil.NamespaceLF, // Namespace
            this.IsStemmingEnabled ? "1" : "0"); // Value
        writer.WriteElementString(
            "LF", // Prefix
            "search-in-recycle-bin", // LocalName
            ProtocolUtil.NamespaceLF, // Namespace
            this.IsSearchInRecycleBin ? "1" : "0"); // Value
        // The collation element is only sent when a rule is set; a null or empty rule leaves it
        // out.
        if (!String.IsNullOrEmpty(this.ComparisonCollationRule))
        {
            writer.WriteElementString(
                "LF", // Prefix
                "comparison-collation", // LocalName
                ProtocolUtil.NamespaceLF, // Namespace
                this.ComparisonCollationRule); // Value
        }
        // Execution mode is only sent for Streaming; any other mode leaves the element out.
        if (this.ExecutionMode == SearchExecutionMode.Streaming)
        {
            writer.WriteElementString(
                "LF", // Prefix
                "execution-mode", // LocalName
                ProtocolUtil.NamespaceLF, // Namespace
                "streaming"); // Value
        }
        writer.WriteElementString(
            "LF", // Prefix
            "modern-search", // LocalName
            ProtocolUtil.NamespaceLF, // Namespace
            this.UseModernSearchOnCloud ? "1" : "0"); // Value
        writer.WriteEndElement();
    }

    /// <summary>
    /// Reads the operation id from a long-operation reply and stores a new LongOperation on the
    /// given search. The operation is stored before CheckStatus runs, so it is set even when
    /// CheckStatus throws.
    /// </summary>
    private static void ParseResponse(HttpResponse response, Search search)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        // <response status="202">
        //     <operation>639e17ba5e9c4bed89348d4bfb4cfc09</operation>
        // </response>

        LongOperationInfo info =
            new LongOperationInfo(XmlUtil.GetStdReader(response.GetResponseStream()));
        search.operation = new LongOperation(info.Id, search.session);
        info.CheckStatus();
    }

    private static int ParseGetRankedHitsResponse(Stream stream, IList<RankedSearchHit> hits, int listOffset)
    {
        XmlReader reader = XmlUtil.GetStdReader(stream);
        int totalHits = 0;
        // Each <entry> element fills the next slot starting at listOffset; the count doubles as
        // the return value. Example: listOffset 10 with three entries writes hits[10], hits[11]
        // and hits[12] and returns 3. The hits list is indexed directly, so a response with more
        // entries than the space left after listOffset throws from the indexer rather than growing
        // the list.
        while(reader.ReadToFollowing("entry", ProtocolUtil.NamespaceLF))
        {
            int hitIndex = listOffset + totalHits++;
            RankedSearchHit fileInfo = hits[hitIndex];
            // Existing RankedSearchHit objects are reused so callers can pass a prefilled array;
            // only empty slots get a new instance.
            if (fileInfo == null)
                fileInfo = hits[hitIndex] = new RankedSearchHit();
            fileInfo.Name = reader.GetAttribute("name");
            fileInfo.EntryId = XmlConvert.ToInt32(reader.GetAttribute("tocid"));
            fileInfo.TemplateId = XmlConvert.ToInt32(reader.GetAttribute("psetid"));
            // lastmod is a Windows file time, a count of 100-nanosecond ticks, so it is read as a
            // 64-bit integer and converted to UTC.
            fileInfo.LastModifiedTimeUtc = DateTime.FromFileTimeUtc(XmlConvert.ToInt64(reader.GetAttribute("lastmod")));
            fileInfo.ContextHitCount = XmlConvert.ToInt32(reader.GetAttribute("hitcount"));
            fileInfo.EntryType = (EntryType)XmlConvert.ToInt32(reader.GetAttribute("etype"));
            fileInfo.LinkTo = XmlConvert.ToInt32(reader.GetAttribute("linkto"));
            fileInfo.EntryFlags = XmlConvert.ToInt32(reader.GetAttribute("flags"));
            fileInfo.VolumeId = XmlConvert.ToInt32(reader.GetAttribute("volid"));
            fileInfo.Extension = reader.GetAttribute("extension");
            string templateColor = reader.GetAttribute("color");
            // A missing color attribute leaves TemplateColor null, which keeps an absent value
            // apart from the valid color 0.
            if (templateColor == null)
                fileInfo.TemplateColor = null;
            else
                fileInfo.TemplateColor = XmlConvert.ToInt32(templateColor);
            fileInfo.PageCount = XmlConvert.ToInt32(reader.GetAttribute("pagecount"));
            fileInfo.HasText = XmlConvert.ToBoolean(reader.GetAttribute("hastext"));
            // Score is reset before reading because the hit object may be reused from an earlier
            // call; without the reset an entry with no score attribute would keep a stale value.
            fileInfo.Score = 0;
            if (reader.GetAttribute("score") != null)
                fileInfo.Score = (float)XmlConvert.ToDouble(reader.GetAttribute("score"));
            // The context hit and summary fields are cleared for the same reason: a reused object
            // must not show data from an earlier entry that this entry's XML does not include.
            fileInfo.FirstContextHit = null;
            fileInfo.SummaryText = null;
            fileInfo.SummaryHighlights = null;
            // This loop reads the children of the current entry and stops at its closing tag, so
            // the outer ReadToFollowing resumes at the next sibling entry.
            while (reader.Read())
            {
                if ((reader.LocalName == "entry") && (reader.NodeType == XmlNodeType.EndElement))
                {
                    // read through </entry>
                    break;
                }
                else if ((reader.LocalName == "context-hits") && (reader.NodeType == XmlNodeType.Element))
                {
                    // Only the first context-hit is read. Any later siblings are skipped over by
                    // the enclosing loop, which matches only entry, context-hits and summary by
                    // local name.
                    if (reader.ReadToDescendant("context-hit", ProtocolUtil.NamespaceLF))
                    {
                        ContextHit firstContextHit = fileInfo.FirstContextHit;
                        // The existing ContextHit is reused when present, so its optional time
                        // fields keep earlier values when the attributes are absent.
                        if (firstContextHit == null)
                            firstContextHit = fileInfo.FirstContextHit = new ContextHit();
                        firstContextHit.Context = reader.GetAttribute("output-line");
                        firstContextHit.PageNumber = XmlConvert.ToInt32(reader.GetAttribute("pagenum"));
                        firstContextHit.Highlight1Length = XmlConvert.ToInt32(reader.GetAttribute("length1"));
                        firstContextHit.Highlight2Length = XmlConvert.ToInt32(reader.GetAttribute("length2"));
                        firstContextHit.PageOffset = XmlConvert.ToInt32(reader.GetAttribute("offset"));
                        firstContextHit.Highlight1Offset = XmlConvert.ToInt32(reader.GetAttribute("offset1"));
                        firstContextHit.Highlight2Offset = XmlConvert.ToInt32(reader.GetAttribute("offset2"));
                        firstContextHit.HitType = (HitType)XmlConvert.ToInt32(reader.GetAttribute("hit-type"));
                        firstContextHit.AnnotationId = XmlConvert.ToInt32(reader.GetAttribute("context-annotation-itemid"));
                        // hit-width, edoc-hit-count and prop-hit-count may be missing from the
                        // response; -1 then marks them as not reported rather than zero.
                        firstContextHit.HitWidth = XmlConvert.ToInt32(reader.GetAttribute("hit-width") ?? "-1");
                        firstContextHit.EdocHitCount = XmlConvert.ToInt32(reader.GetAttribute("edoc-hit-count") ?? "-1");
                        firstContextHit.FieldHitCount = XmlConvert.ToInt32(reader.GetAttribute("prop-hit-count") ?? "-1");
                        firstContextHit.FieldName = reader.GetAttribute("propname");
                        if (reader.GetAttribute("context-start-time") != null)
                        {
                            firstContextHit.ContextStartTimeInSeconds = XmlConvert.ToDouble(reader.GetAttribute("context-start-time"));
                        }
                        if (reader.GetAttribute("hit-start-time") != null)
                        {
                            firstContextHit.HitStartTimeInSeconds = XmlConvert.ToDouble(reader.GetAttribute("hit-start-time"));
                        }
                    }
                }
                else if ((reader.LocalName == "summary") && (reader.NodeType == XmlNodeType.Element))
                {
                    // The summary list and text are reset as soon as a summary element is seen, so
                    // an entry with a summary but no text gets an empty string, not null.
                    fileInfo.SummaryHighlights = new List<Tuple<int, int>>();
                    fileInfo.SummaryText = "";
                    while (reader.Read())
                    {
                        // This inner loop reads to the matching </summary>, which keeps its text
                        // and highlight children from being seen by the entry loop.
                        if ((reader.LocalName == "summary") && (reader.NodeType == XmlNodeType.EndElement))
                        {
                            break;
                        }
                        else if ((reader.LocalName == "text") && (reader.NodeType == XmlNodeType.Element))
                        {
                            fileInfo.SummaryText = reader.ReadString();
                        }
                        else if ((reader.LocalName == "highlight") && (reader.NodeType == XmlNodeType.Element))
                        {
                            // Each highlight is an (offset, length) pair within SummaryText.
                            int offset = XmlConvert.ToInt32(reader.GetAttribute("offset"));
                            int length = XmlConvert.ToInt32(reader.GetAttribute("length"));
                            fileInfo.SummaryHighlights.Add(new Tuple<int, int>(offset, length));
                        }
                    }
                }
            }
        }
        return totalHits;
    }

    /// <summary>
    /// Asks the server to refine the current search into a new search that carries IsRefined.
    /// Because of that flag, BeginRun will send it to the refine URL instead of refusing it as
    /// already running.
    /// </summary>
    ISearch ISearch.RefineSearch()
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        // The refined search takes only the session; settings such as the command, fuzzy options
        // and timeouts are not copied from this search.
        Search refinedSearch = new Search(this.session);
        refinedSearch.IsRefined = true;
        HttpUrl refineUrl = new HttpUrl("/+LF/search/refine/" + this.SearchUuid);

        using (HttpRequest request = SessionHelper.CreateRequest(session, refineUrl))
        {
            request.Method = "POST";

            using (HttpResponse response = SessionHelper.SendRequest(this.session, request, CodeSrcFilePath, "RefineSearch"))
            {
                if (response.StatusCode != HttpStatusCode.Accepted)
                {
                    throw ProtocolUtil.DecodeError(response);
                }
                ParseResponse(response, refinedSearch);
                return refinedSearch;
            }
        }
    }

    ISearchResultListing ISearch.GetResultListing(SearchListingSettings settings)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        if (settings == null)
        {
            throw new System.ArgumentNullException("settings");
        }
        return new SearchResultListing(this, settings);
    }

    ISearchResultListing ISearch.GetResultListing(SearchListingSettings settings, int preload)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        if (settings == null)
        {
            throw new System.ArgumentNullException("settings");
        }
        if (preload < 1)
        {
            throw new System.ArgumentOutOfRangeException("preload");
        }
        return new SearchResultListing(this, settings, preload);
    }

    #region ISerializable Members

    /// <summary>
    /// Constructs a <see cref="Search"/> from serialization data.
    /// </summary>
    [System.Security.SecurityCritical]
    public Search(SerializationInfo info, StreamingContext context)
        : this()
    {
        // The keys here must match the names written in GetObjectData. Id and SearchUuid are
        // written there but not read back, because both come from the restored operation.
        this.command = (string)info.GetValue("command", typeof(string));
        this.contextHitLen = (int)info.GetValue("contextHitLen", typeof(int));
        this.dateFormat = (string)info.GetValue("dateFormat", typeof(string));
        this.ftsResultLimit = (int)info.GetValue("ftsResultLimit", typeof(int));
        this.fullTextHitCount = (int)info.GetValue("fullTextHitCount", typeof(int));
        this.operation = (LongOperation)info.GetValue("operation", typeof(LongOperation));
        // The session is restored with a cast to the concrete Session type, so a search built with
        // another ISession implementation cannot be restored this way.
        this.session = (Session)info.GetValue("session", typeof(Session));
        this.timeout = (int)info.GetValue("timeout", typeof(int));
        this.ComparisonCollationRule = (string)info.GetValue("ComparisonCollationRule", typeof(string));
        this.ExecutionMode = (SearchExecutionMode)info.GetValue("ExecutionMode", typeof(SearchExecutionMode));
        this.FuzzyFactor = (int)info.GetValue("FuzzyFactor", typeof(int));
        this.FuzzyType = (FuzzyType)info.GetValue("FuzzyType", typeof(FuzzyType));
        this.IsRefined = (bool)info.GetValue("IsRefined", typeof(bool));
        this.IsSearchInRecycleBin = (bool)info.GetValue("IsSearchInRecycleBin", typeof(bool));
        this.IsStemmingEnabled = (bool)info.GetValue("IsStemmingEnabled", typeof(bool));
        this.Status = (SearchStatus)info.GetValue("Status", typeof(SearchStatus));
        this.WillIncludeShortcuts = (bool)info.GetValue("WillIncludeShortcuts", typeof(bool));
    }

    /// <summary>
    /// Populates a <see cref="System.Runtime.Serialization.SerializationInfo"/>
    /// with the information necessary to serialize this object.
    /// </summary>
    [System.Security.SecurityCritical]
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("command", this.command);
        info.AddValue("contextHitLen", this.contextHitLen);
        info.AddValue("dateFormat", this.dateFormat);
        info.AddValue("ftsResultLimit", this.ftsResultLimit);
        info.AddValue("fullTextHitCount", this.fullTextHitCount);
        info.AddValue("operation", this.operation);
        info.AddValue("session", this.session);
        info.AddValue("timeout", this.timeout);
        info.AddValue("ComparisonCollationRule", this.ComparisonCollationRule);
        info.AddValue("ExecutionMode", this.ExecutionMode);
        info.AddValue("FuzzyFactor", this.FuzzyFactor);
        info.AddValue("FuzzyType", this.FuzzyType);
        // Id and SearchUuid are stored for readers of the serialized data only; the constructor
        // above does not use them.
        info.AddValue("Id", this.Id);
        info.AddValue("IsRefined", this.IsRefined);
        info.AddValue("IsSearchInRecycleBin", this.IsSearchInRecycleBin);
        info.AddValue("IsStemmingEnabled", this.IsStemmingEnabled);
        info.AddValue("SearchUuid", this.SearchUuid);
        info.AddValue("Status", this.Status);
        info.AddValue("WillIncludeShortcuts", this.WillIncludeShortcuts);
    }
    #endregion

    private ISession session;
    private string dateFormat = String.Empty;
    private string command;
    private int fullTextHitCount = -1;
    private LongOperation operation;
    private int contextHitLen;
    private int ftsResultLimit;
    private int timeout;
}
}
