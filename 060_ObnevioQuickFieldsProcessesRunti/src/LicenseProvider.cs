using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.IO;
using System.Diagnostics;

namespace Obnevio.QuickFields.Processes.Runtime
{
  /// <summary>
  /// A minimal license used for the component's runtime usage.
  /// </summary>
  internal sealed class QFLicense : License
  {
    private string licenseKey;

    public QFLicense(string key)
    {
      licenseKey = key;
    }

    public override void Dispose()
    {
      return;
    }

    public override string LicenseKey
    {
      get { return licenseKey; }
    }
  }
    
  /// <summary>
  /// Licenses the QuickFields Runtime component when the host process is published by Obnevio
  /// or a developer license file is present beside the host executable.
  /// </summary>
  public sealed class QFLicenseProvider : LicenseProvider
  {
    /// <summary>
    /// Static, so once one check passes, every provider reports licensed for the rest of the
    /// process. A failed check is repeated on the next call.
    /// </summary>
    private static bool isLicensed = false;

    public override License GetLicense(LicenseContext context, Type type,
      object instance, bool allowExceptions)
    {
      QFLicense license = null;
      if ( IsLicensed() )
      {
        // The key is a fresh GUID on each call and nothing reads it back.
        license = new QFLicense(Guid.NewGuid().ToString());
        context.SetSavedLicenseKey(type, license.LicenseKey);
      }
      // Null means not licensed; allowExceptions is not consulted.
      return license;
    }

    private bool IsLicensed()
    {
      if ( isLicensed == false )
      {
        // Case-sensitive match on the host executable's company name. The file check runs only
        // when that does not match.
        if ( string.Compare(FileVersionInfo.GetVersionInfo(Process.GetCurrentProcess().MainModule.FileName).CompanyName, "Obnevio") == 0 ||
            CheckForDevLic(Process.GetCurrentProcess().MainModule.FileName) )
          isLicensed = true;
      }

      return isLicensed;
    }

    private bool CheckForDevLic(string filePath)
    {
      string directoryPath = Path.GetDirectoryName(filePath);
      // Only the file's presence counts; its contents are never read.
      string devLicPath = Path.Combine(directoryPath, "BPDev.lic");
      if ( File.Exists(devLicPath) )
        return true;

      return false;
    }

  }
}
