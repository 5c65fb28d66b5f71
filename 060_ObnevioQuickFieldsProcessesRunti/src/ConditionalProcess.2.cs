using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

using BPINTERFACES81Lib;

namespace Obnevio.QuickFields.Processes.Runtime
{
  /// <summary>
  /// This class is similar to the skip process class, but the token value
  /// is set to true for later use.  This is basically a named Token which is used
  /// to tell if the condition was triggered for any particular page
  /// </summary>
  [Guid("D8272107-3EA1-41A2-9412-A884E348E5A0")]
  [ClassInterface(ClassInterfaceType.None)]
  [ProgId("Conditional.BPProcessEx.1")]
  [ComVisible(true)]
  [LicenseProvider(typeof(QFLicenseProvider))]
  public class ConditionalProcess : TokenIdentifier
  {
    /// <summary>
    /// Constructor for a Condionsal Process. Verifies the license.
    /// </summary>
    public ConditionalProcess()
    {
      LicenseManager.Validate(typeof(ConditionalProcess), this);
    }
    /// <summary>
    /// When true, this property causes the process to show the test results even
    /// when the Cancel or OK button was clicked.
    /// </summary>
    protected override bool AlwaysDisplayResults
    {
      get { return true; }
    }

    /// <summary>
    /// The meesage to display to the user when the test suceeds.
    /// </summary>
    protected override String TestSucceededMessage
    {
      get { return Resources.ConditionalSuccessMessage; }
    }

    /// <summary>
    /// The meesage to display to the user when the test fails.
    /// </summary>
    protected override String TestFailedMessage
    {
      get { return Resources.ConditionalFailedMessage; }
    }

    /// <summary>
    /// Applies the regular expressions to the document.
    /// </summary>
    /// <param name="context">The context holding the page or document whose
    /// properties are accessed.</param>
    /// <returns>False on failure.</returns>
    protected override bool OnProcess(IBPContext context)
    {
      // The base test runs first and its result is returned unchanged whether or not the token can
      // be written.
      bool result = base.OnProcess(context);
      IBPPageEx contextPage = null;
      try
      {
        contextPage = context.Page;
        IBPTokenManager tokenManager = null;
        // A page token manager is preferred; the document one is used only when there is no page,
        // and with neither no token is added.
        if (contextPage != null)
        {
          tokenManager = contextPage.GetTokenManager();
        }
        else if (context.Document != null)
        {
          tokenManager = context.Document.GetTokenManager();
        }
        
        if (tokenManager != null)
        {
          // Mangle the process name to get the truth value
          var tokenName = String.Format(Resources.ConditionalIsSatisfiedToken, Name);

          // Add the token
          IBPToken token = CreateToken(tokenName, result, BPTokenDataType.bpTokenTypeBoolean);
          tokenManager.AddToken(token);
        }

      }
    // Suppress any errors that arise from tagging token and return.
		catch (Exception) {}
      return result;
    }
  }
}
