/*
 * Options tab that edits a document class's data revision processes through a
 * DataRevisionProcessControl2. OnInitialized builds the control, registers each process type
 * configured under the DataRevisionProcess category and loads the document class's current
 * revision processes. OnApplyChanges takes the configured processes back, initializes them and
 * replaces the data revision entries in the collection. The document class is looked up from the
 * session item each time it is needed, and processes are loaded or applied only when that lookup
 * yields a QFDocumentClass.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Obnevio.BatchProcessor;
using System.Windows.Forms;
using System.Collections;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.UI;
using Obnevio.QuickFields.Processes.Revision.UI;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.Configuration;
using Obnevio.QuickFields;
using Obnevio.QuickFields.Configuration;
using Obnevio.QuickFields.UI;
using Obnevio.Project;

namespace Obnevio.QuickFields.Processes.Revision.Design
{
  [SRDisplayName("DataRevisionOptionsTab_DisplayName")]
  public class DataRevisionOptionsTab : Obnevio.QuickFields.UI.MetadataCustomizationNode
  {
    #region Fields

    private DataRevisionProcessControl2 processControl;
    private Obnevio.BatchProcessor.ISessionItem context;
    private Obnevio.BatchProcessor.BPItemDesigner designer;

    #endregion

    #region Properties

    public override bool ShouldAdd
    {
      get
      {
        return true;
      }
    }


    /// <summary>
    /// Picks the help topic from the control's CurrentProcessType, matching the two named types
    /// exactly and using the general real-time topic for any other value; a control of another type
    /// gets its generic help.
    /// </summary>
    public override void ShowHelp()
    {
      DataRevisionProcessControl2 control = this.OptionControl as DataRevisionProcessControl2;

        //  If not a DataRevisionProcessControl2 then it must be a Field Verification or Lookup Custom control
      if (control == null)
      {
        DordaRio.ShowHelp(this.OptionControl);
      }
      else
      {
        string currentProcess = control.CurrentProcessType;

        if (currentProcess == "Field Lookup")
        {
          // Field Lookup specific
          DordaRio.ShowHelp(this.OptionControl, HelpNavigator.Topic, "Field Lookup", false, HelpEventSource.Client, null);
        }
        else if (currentProcess == "Field Verification")
        {
          // Field Verification specific
          DordaRio.ShowHelp(this.OptionControl, HelpNavigator.Topic, "Field Verification", false, HelpEventSource.Client, null);
        }
        else
        {
          // Generic Real-Time Processes Help
          DordaRio.ShowHelp(this.OptionControl, HelpNavigator.Topic, "Real-Time Processes", false, HelpEventSource.Client, null);
        }

      }
    }


    public override Control OptionControl
    {
      get
      {
        return this.processControl;
      }
    }

    protected virtual ISessionItem Context
    {
      get
      {
        return this.context;
      }
    }

    /// <summary>
    /// Resolved on every access; null when the document class found is not a QFDocumentClass.
    /// </summary>
    protected virtual QFDocumentClass DocumentClass
    {
      get
      {
        return BPManager.Instance.FindDocumentClass(this.Context) as QFDocumentClass;
      }
    }

    protected virtual BPItemDesigner Designer
    {
      get
      {
        return this.designer;
      }
    }

    #endregion

    protected override void OnInitialized(Obnevio.BatchProcessor.ISessionItem context, BPItemDesigner designer)
    {
      this.processControl = new DataRevisionProcessControl2();
      this.context = context;
      this.designer = designer;
      // load the configuration 
      IDictionary<string, TypeConfigurationFile> processTypes = QFConfigurationFileManager.RetrieveTypes("DataRevisionProcess");

      foreach (string key in processTypes.Keys)
      {
        // Entries with an empty key are skipped; each other entry becomes a selectable process
        // type.
        if (String.IsNullOrEmpty(key))
        {
          continue;
        }
        this.processControl.AddProcess(key, processTypes[key]);
      }

      QFDocumentClass documentClass = this.DocumentClass;

      if (documentClass != null)
      {
        // The item designer serves as the control's service provider and is set before the
        // processes are loaded.
        this.processControl.ServiceProvider = designer;
        this.processControl.SetProcesses(documentClass.RevisionProcesses);
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (this.processControl != null)
      {
        this.processControl.Dispose();
        this.processControl = null;
      }

      base.Dispose(disposing);
    }

    protected override void OnBeforeShow()
    {
      this.processControl.NotifyBeforeShow();
      base.OnBeforeShow();
    }

    protected override void OnApplyChanges()
    {
      QFDocumentClass documentClass = this.DocumentClass;
      if (documentClass != null)
      {
        IList<DataRevisionProcess> procs = this.processControl.GetConfiguredProcesses();

        foreach (DataRevisionProcess process in procs)
        {
          // Each process is initialized against the batch manager before it is stored.
          process.Initialize(BPManager.Instance, null);
        }
        this.MergeLists(procs, documentClass.RevisionProcesses);
      }

      base.OnApplyChanges();
    }

    /// <summary>
    /// Removes every DataRevisionProcess from the collection, walking backward so indices stay
    /// valid, then adds the saved ones; revision processes of other types are kept.
    /// </summary>
    protected virtual void MergeLists(IList<DataRevisionProcess> savedProcesses, RevisionProcessCollection revisionProcessCollection)
    {
      for (int i = revisionProcessCollection.Count - 1; i >= 0; i--)
      {
        if (revisionProcessCollection[i] is DataRevisionProcess)
        {
          revisionProcessCollection.RemoveAt(i);
        }
      }

      foreach (DataRevisionProcess process in savedProcesses)
      {
        revisionProcessCollection.Add(process);
      }
    }
  }

}
