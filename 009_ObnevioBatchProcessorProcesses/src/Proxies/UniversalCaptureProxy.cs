/*
 * Describes the Universal Capture engine to the batch processor. Its settings live in the base
 * EngineProxy's string-keyed store and are reached through typed internal properties, which the
 * UniversalCaptureToolbar returned by CreateEngineToolbar uses to drive its directory and page
 * filter controls. It also supplies a fixed list of four tokens, two strings and two dates,
 * through ISupportTokens. The constructor decides whether extended options are shown from the type
 * name of the current session.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Obnevio;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.Project;

namespace Obnevio.BatchProcessor.Processes.Proxies
{
  [DefaultType()]
  [SRDisplayName("UniversalCapture")]
  public class UniversalCaptureProxy : EngineProxy, ISupportTokens
  {
    /// <summary>
    /// Keys into the base class's property store; each typed property below reads or writes one of
    /// them.
    /// </summary>
    const string Prop_SearchDirectory = "SEARCHDIRECTORY";
    const string Prop_IncludeSubFolders = "INCLUDESUBFOLDERS";
    const string Prop_PageFilter = "PAGEFILTER";
    const string Prop_PageFilters = "PAGEFILTERS";
    const string Prop_SearchDirectories = "SEARCHDIRECTORIES";
    const string Prop_AddSearchDirectory = "ADDSEARCHDIRECTORY";
    const string Prop_ShowExtended = "SHOWEXTENDED";

    private List<Token> tokens = new List<Token>();

    public UniversalCaptureProxy()
      : base("FileScanClient91.BPEngineEx.1")
    {
      tokens.Add(new Token(Resources.UCNameToken, TokenType.String, Resources.UniversalCapture));
      tokens.Add(new Token(Resources.UCPathToken, TokenType.String, Resources.UniversalCapture));
      tokens.Add(new Token(Resources.UCDateCreated, TokenType.DateTime, Resources.UniversalCapture));
      tokens.Add(new Token(Resources.UCDateModified, TokenType.DateTime, Resources.UniversalCapture));

      // Extended options are hidden and subfolders switched off only when a session exists and its
      // type name lacks "QFSession"; with no session, or a QFSession type, they are shown.
      if (BPManager.Instance.CurrentSession != null && !BPManager.Instance.CurrentSession.GetType().ToString().Contains("QFSession"))
      {
        base[Prop_ShowExtended] = false;
        IncludeSubFolders = false;
      }
      else
      {
        base[Prop_ShowExtended] = true;
      }
    }

    protected override BPToolbar CreateEngineToolbar()
    {
      return new UniversalCaptureToolbar();
    }

    internal string SearchDirectory
    {
      get { return (string)base[Prop_SearchDirectory]; }
      set
      {
        // Null or empty values are ignored, so clearing the toolbar text keeps the previous
        // directory.
        if (!string.IsNullOrEmpty(value))
        {
          base[Prop_SearchDirectory] = value;
        }
      }
    }

    internal bool IncludeSubFolders
    {
      get { return (bool)base[Prop_IncludeSubFolders]; }
      set { base[Prop_IncludeSubFolders] = value; }
    }

    internal string PageFilter
    {
      get { return (string)base[Prop_PageFilter]; }
      set { base[Prop_PageFilter] = value; }
    }

    /// <summary>
    /// Read-only; the toolbar splits this on '|' and skips empty pieces to build its filter list.
    /// </summary>
    internal string PageFilters
    {
      get { return (string)base[Prop_PageFilters]; }
    }

    internal string SearchDirectories
    {
      get { return (string)base[Prop_SearchDirectories]; }
    }

    /// <summary>
    /// Writing to this key is how a directory is handed to the engine; the toolbar does so after a
    /// browse and after typing a directory that exists.
    /// </summary>
    internal void AddSearchDirectory(string searchDirectory)
    {
      base[Prop_AddSearchDirectory] = searchDirectory;
    }

    #region ISupportTokens Members

    public ReadOnlyCollection<Token> GetTokens()
    {
      // AsReadOnly wraps the live list without copying, so callers can read it but cannot add or
      // remove tokens.
      return tokens.AsReadOnly();
    }

    public ReadOnlyCollection<Token> GetAvailableTokens(string currentItemKey)
    {
      // The item key is not used; every caller gets the same four tokens.
      return GetTokens();
    }

    public event TokenNameChangedEventHandler TokenNameChanged;
    public event Obnevio.BatchProcessor.ComponentModel.TokenDeletedEventHandler TokenRemoved;

    protected virtual void OnTokenNameChanged(string oldName, string newName)
    {
      if (TokenNameChanged != null)
        TokenNameChanged(oldName, newName);
    }

    protected virtual void OnTokenRemoved(string tokenName)
    {
      if (TokenRemoved != null)
        TokenRemoved(tokenName);
    }

    #endregion
  }
}
