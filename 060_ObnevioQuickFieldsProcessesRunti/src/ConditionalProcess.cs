/*
 * Runs the inherited TokenIdentifier test and publishes its result as a boolean token whose name
 * is built from this process's Name. The token goes to the page's token manager when there is a
 * page, and otherwise to the document's. Results are always displayed, using messages specific to
 * this process.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.ComponentModel;

using Obnevio.BatchProcessor.ComponentModel;
using Interop.BPINTERFACES10Lib;
using Obnevio.BatchProcessor;

namespace Obnevio.QuickFields.Processes.Runtime
{
  [ComVisible(true)]
  [ProgId("Conditional10.BPProcessEx.1")]
  [Guid("2281D1AF-0593-464C-AD95-E7BE217E13B9")]
  [ClassInterface(ClassInterfaceType.None)]
  [LicenseProvider(typeof(QFLicenseProvider))]
  public class ConditionalProcess : TokenIdentifier
  {
    public ConditionalProcess()
      : base()
    {
      System.ComponentModel.LicenseManager.Validate(typeof(ConditionalProcess), this);
    }

    protected override bool AlwaysDisplayResults
    {
      get
      {
        return true;
      }
    }

    protected override string TestSucceededMessage
    {
      get
      {
        return Resources.ConditionalSuccessMessage;
      }
    }

    protected override string TestFailedMessage
    {
      get
      {
        return Resources.ConditionalFailedMessage;
      }
    }

    #region BPObject Overrides

    protected override bool OnProcess(IBPContext context)
    {
      // The base test runs outside the try block, so its exceptions still propagate, and the token
      // records its outcome.
      bool processFinished = base.OnProcess(context);
      IBPPageEx pPage = null;

      try
      {
        pPage = context.Page;
        IBPTokenManager pManager = null;

        if (pPage != null)
        {
          pManager = pPage.GetTokenManager();
        }
        else if (context.Document != null)
        {
          pManager = context.Document.GetTokenManager();
        }

        if (pManager != null)
        {
          string tokenName = string.Format(Resources.ConditionalIsSatisfiedToken, this.Name);
          IBPToken pToken = CreateToken(tokenName, processFinished, BPTokenDataType.bpTokenDataTypeBoolean);
          pManager.AddToken(pToken);
        }
      }
      catch (Exception)
      {
        //we do not want to allow any exceptions from our little conditional piece of code
        //to fail this process
      }

      return processFinished;
    }

    #endregion
  }
}
