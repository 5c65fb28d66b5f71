/*
 * Runs a data lookup for a page or document and stores the returned values as tokens for later
 * steps of the workflow. LoadProperties reads the data source and criteria from the process XML
 * and then builds the LookupAdapter through OnCreateAdapter, which OnProcess relies on. OnProcess
 * derives a session id so the lookup runs only once for the same document, picks the token manager
 * closest to the current page or document, and executes the adapter. When the lookup yields no
 * data or throws, tokens for the criteria table's columns are still added with empty values so
 * later steps can refer to them.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Lf = Obnevio.BatchProcessor.ComponentModel;

using Obnevio.Base;
using Obnevio.Collections;
using Obnevio.Project.Data;
using Obnevio.Project.Data.Runtime;
using Obnevio.Serialization;
using BPINTERFACES81Lib;

namespace Obnevio.QuickFields.Processes.Runtime
{
  [Guid("BE04441D-9AA6-4cc5-8808-406FE530A893")]
  [ClassInterface(ClassInterfaceType.None)]
  [ProgId("Lookup.BPProcessEx.1")]
  [ComVisible(true)]
  [LicenseProvider(typeof(QFLicenseProvider))]
  public class LookupProcess : Lf.BPProcess, IBPProcessEx
  {
    /// <summary>
    /// Null until LoadProperties has run OnCreateAdapter.
    /// </summary>
    LookupAdapter adapter;
    SourceInformation source;
    Criteria criteria;
    /// <summary>
    /// Session id of the last lookup that ran; a matching id makes OnProcess return early.
    /// </summary>
    string lastDocumentId;

    /// <summary>
    /// Initializes a new instance of the <see cref="LookupProcess"/> class.
    /// </summary>
    public LookupProcess()
    {
      LicenseManager.Validate(typeof(LookupProcess), this);
      AutoFormatTokenNames = true;
    }

    protected override bool OnProcess(IBPContext context)
    {
      IBPTokenManager tokenManager = null;
      IBPPageEx pageContext = context.Page;
      IBPDocumentEx documentContext = context.Document;
      IBPStatusMessages statusMessages = null;
      string sessionId = string.Empty;
      // Outside document mode, with a document id, the id joins the TDCount session variable and
      // the document id, so "3" and "D1" give "3_D1" and every page of that document shares it;
      // otherwise a fresh GUID ensures the lookup is not skipped.
      if (!string.IsNullOrEmpty(context.DocumentID) && ((Mode & BPMode.BP_MODE_Document) != BPMode.BP_MODE_Document))
      {
        sessionId = context.get_SessionVariables("TDCount");
        sessionId = string.Format("{0}_{1}", sessionId, context.DocumentID);
      }
      else
      {
        Guid guid = Guid.NewGuid();
        sessionId = guid.ToString();
      }

      // Case-insensitive match: the lookup already ran for this document, so the step succeeds
      // without running again.
      if (!string.IsNullOrEmpty(lastDocumentId) && (string.Compare(lastDocumentId, sessionId, true) == 0))
      {
        return true;
      }

      try
      {
        // Tokens go to the page if there is one, else to the document, else to the context; status
        // messages exist only for a page or document.
        if (pageContext != null)
        {
          tokenManager = pageContext.GetTokenManager();
          statusMessages = pageContext.GetStatusMessages();
        }
        else if (documentContext != null)
        {
          tokenManager = documentContext.GetTokenManager();
          statusMessages = documentContext.GetStatusMessages();
        }
        else
        {
          tokenManager = context.GetTokenManager();
        }

        // When the adapter declines to execute, the try falls through and OnProcess returns false.
        if (adapter.ShouldExecute(tokenManager))
        {
          this.lastDocumentId = sessionId;
          var m = (List<Pair<string, string>>)null;
          bool dataTypeMismatchEx = false;
          try
          {
            m = adapter.Execute(tokenManager, CreateTokenResolver());
          }
          catch (DataTypeMismatchException ex)
          {
            // Remembered so the generic data source failure message below is not printed after
            // this warning.
            dataTypeMismatchEx = true;
            if (statusMessages != null)
              PrintMessage(ex.Message, statusMessages, BPStatusMessageType.BP_SMT_Warning);
          }

          // Make sure to get a non-cached version of the tokenManager here, since
          // if m != null then Execute may have created new tokens.
          if (pageContext != null)
            tokenManager = pageContext.GetTokenManager();
          else if (documentContext != null)
            tokenManager = documentContext.GetTokenManager();
          else
            tokenManager = context.GetTokenManager();

          // No results: columns are discovered if the table has none yet, then every column gets
          // an empty token.
          if (m == null)
          {
            if (!dataTypeMismatchEx && statusMessages != null)
              PrintMessage(ER.FormatErrorMessage(ErrorLevel.EL_Error, ER.DataSourceFailed), statusMessages, BPStatusMessageType.BP_SMT_Warning);
            
            if (criteria.Table != null)
            {
              if (criteria.Table.Columns == ColumnCollection.Empty)
                adapter.DiscoverTableColumns(criteria.Table);

              if (criteria.Table != null && criteria.Table.Columns != null)
                foreach (Column column in criteria.Table.Columns)
                  AddToken(tokenManager, column.Name, string.Empty);
            }
          }
          else
          {
            foreach (Pair<string, string> item in m)
            {
              // Each result pair is a token name and value, echoed to the status messages when
              // they exist.
              AddToken(tokenManager, item.First, item.Second);
              if (statusMessages != null)
                PrintMessage(string.Format("{0}: {1}", item.First, item.Second), statusMessages, BPStatusMessageType.BP_SMT_Information);
            }
          }
          return true;
        }
      }
      catch (Exception ex)
      {
        // in the event of failure, ensure that the tokens exist as empty
        // so that the workflow can reference these tokens without crashing
        if (tokenManager != null && criteria != null && criteria.Table != null && criteria.Table.Columns != null)
          foreach (Column column in criteria.Table.Columns)
            AddToken(tokenManager, column.Name, string.Empty);
        return ThrowHelper<bool>(ex);
      }
      return false;
    }

    public override void SaveProperties(IBPXMLMarkup xmlWriter)
    {
      try
      {
        // Written as LoadProperties reads it: the Process element with the base properties, then
        // the source (its secrets in their stored encrypted form) and the criteria.
        xmlWriter.WriteStartElement("Process", string.Empty);
        xmlWriter.WriteAttribute("Name", this.Name);
        xmlWriter.WriteStartElement("PageRange", string.Empty);
        xmlWriter.WriteAttribute("PageRange", this.PageRange.Range);
        xmlWriter.WriteEndElement();

        xmlWriter.WriteNode(this.source.SaveXml());
        xmlWriter.WriteNode(this.criteria.SaveXml());
        xmlWriter.WriteEndElement();
      }
      catch (Exception ex)
      {
        ThrowHelper(ex);
      }
    }

    public override void LoadProperties(IBPXMLMarkup xmlReader)
    {
      try
      {
        using (var xmlR = new Lf.BpXmlReader(xmlReader))
        {
          if (xmlR.Name == "Process")
          {
            this.ReadBaseProperties(xmlR);
            this.source = new SourceInformation();
            this.source.ReadXml(xmlR, null, null);
            criteria = new Criteria();
            criteria.ReadXml(xmlR, null, null);
            this.EndReadBaseProperties(xmlR);
          }
        }
        // The adapter is built after reading so it uses the source and criteria just loaded.
        OnCreateAdapter();
      }
      catch (Exception ex)
      {
        ThrowHelper(ex);
      }
    }

    /// <summary>
    /// Called on LoadProperties to create the adapter and initialize
    /// its token list.
    /// </summary>
    protected virtual void OnCreateAdapter()
    {
      try
      {
        adapter = new LookupAdapter(criteria, source);
        // Builds the adapter's token list right after construction, before any ShouldExecute or
        // Execute call.
        adapter.InitializeTokenList();
      }
      catch (Exception ex)
      {
        ThrowHelper(ex);
      }
    }

    private class MySR
    {
      public const string ConnectionString = "ConnectionString";
      public const string AdapaterType = "AdapaterType";
      public const string AdapaterAssembly = "AdapaterAssembly";
      public const string DataSourceTable = "DataSourceTable";
      public const string Criteria = "Criteria";
      public const string Criterion = "Criterion";
      public const string ColumnName = "ColumnName";
      public const string Value = "Value";
      public const string User = "User";
      public const string Password = "Password";
      public const string HostName = "HostName";
    }
  }
}
