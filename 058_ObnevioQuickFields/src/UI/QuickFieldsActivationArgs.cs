/*
 * Mutable carrier passed to the activation dialog's LicenseNeeded and ValidateLicense handlers and
 * read back afterwards. The dialog fills in the key, the license file path, the file-or-key flag
 * and any key to deactivate, and handlers report back through LicenseFile and ActivationError.
 * ThrowOnError throws the stored exception, or does nothing when none is set.
 */
using System;
using Obnevio.BatchProcessor;

namespace Obnevio.QuickFields.UI;

public sealed class QuickFieldsActivationArgs : EventArgs
{
    private string licenseFile;

    private string activationKey;

    private Exception error;

    private bool activatingFromLicenseFile;

    /// <summary>
    /// Starts empty rather than null; the dialog checks it with IsNullOrEmpty before filling it in
    /// on reactivation.
    /// </summary>
    private string deactivationKey = string.Empty;

    public string ActivationKey
    {
        get
        {
            return activationKey;
        }
        set
        {
            activationKey = value;
        }
    }

    public string LicenseFile
    {
        get
        {
            return licenseFile;
        }
        set
        {
            licenseFile = value;
        }
    }

    public string DeactivationKey
    {
        get
        {
            return deactivationKey;
        }
        set
        {
            deactivationKey = value;
        }
    }

    public Exception ActivationError
    {
        get
        {
            return error;
        }
        set
        {
            error = value;
        }
    }

    public bool ActivatedByLicenseFile
    {
        get
        {
            return activatingFromLicenseFile;
        }
        set
        {
            activatingFromLicenseFile = value;
        }
    }

    public void ThrowOnError()
    {
        if (error != null)
        {
            throw error;
        }
    }
}
