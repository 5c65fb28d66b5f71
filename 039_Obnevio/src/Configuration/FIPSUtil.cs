/*
 * Lets the process switch off the runtime's FIPS-only algorithm check by setting a private static
 * field of CryptoConfig through reflection. The switch is applied either for good, when a registry
 * setting asks for it, or around decryption work. CheckFipsOverride reads the HKLM settings and
 * caches them. OverrideForDecryptions takes the write side of a shared lock, applies the override
 * if configured, and returns a FIPSToken. Disposing the token turns FIPS back on if it had been
 * on, then releases the lock.
 */
namespace Obnevio.Configuration;

using System;
using System.Threading;
using System.Reflection;
using System.Security.Cryptography;
using Microsoft.Win32;
using Obnevio.Threading;

public static class FIPSUtil
{
    /// <summary>
    /// Held in write mode for the whole span between OverrideForDecryptions and disposal of its
    /// token, so override windows never overlap.
    /// </summary>
    private static ReaderWriterLockSlim fipsLock = new ReaderWriterLockSlim();

    

    public sealed class FIPSToken : IDisposable
    {
        /// <summary>
        /// FIPS state captured before the override, used on disposal to decide whether to restore
        /// it.
        /// </summary>
        private bool fipsWasEnabled;

        private WriteLock writeLock;

        
        internal FIPSToken(bool fipsWasEnabled, WriteLock writeLock)
        {
            this.fipsWasEnabled = fipsWasEnabled;
            this.writeLock = writeLock;
        }

        
        public void Dispose()
        {
            // If FIPS was already off beforehand, nothing is restored and the process stays
            // without the check.
            if (this.fipsWasEnabled)
            {
                EnableFips();
            }

            this.writeLock.Dispose();
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Stays null until a registry key is found, so a missing key or a failed read makes the next
    /// call read the registry again.
    /// </summary>
    private static bool? fipsOverride = null;

    public static bool FIPSWriteLockOccupied
    {
        get { return fipsLock.IsWriteLockHeld; }
    }

    public static bool IsFipsEnabled
    {
        get { return CryptoConfig.AllowOnlyFipsAlgorithms; }
    }

    public static bool? IsFipsOverriden
    {
        get { return fipsOverride; }
    }

    public static bool? OverrideForDecryption { get; set; }

    public static string FIPSKeyPath { get; set; }

    internal static void CheckFipsOverride()
    {
        if (!fipsOverride.HasValue)
        {
            try
            {
                string keyPath;
                if (string.IsNullOrEmpty(FIPSKeyPath))
                {
                    keyPath = @"Software\Obnevio\Fips";
                }
                else
                {
                    keyPath = FIPSKeyPath;
                }

                using (RegistryKey ftrackKey = Registry.LocalMachine.OpenSubKey(keyPath, false))
                {
                    if (ftrackKey != null)
                    {
                        // The cast throws if the value is not a DWORD; the catch below absorbs
                        // that. A missing value defaults to 0, meaning no permanent override.
                        int flag = (int)ftrackKey.GetValue("FIPSOverride", 0);
                        fipsOverride = flag != 0;
                        if (fipsOverride.Value == true)
                        {
                            ApplyFipsOverride();
                        }
                        // A missing value defaults to 1, so decryption overrides FIPS unless the
                        // value is explicitly 0.
                        flag = (int)ftrackKey.GetValue("OverrideForDecryption", 1);
                        OverrideForDecryption = flag != 0;
                    }
                    else
                    {
                        // Without a key, decryption still overrides FIPS.
                        OverrideForDecryption = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.DiagnosticException(ex);
            }
        }
    }

    public static FIPSToken OverrideForDecryptions()
    {
        var wlock = new WriteLock(fipsLock);
        try
        {
            CheckFipsOverride();
            // Read before ApplyFipsOverride so the token can restore the earlier state.
            var fipsWasEnabled = CryptoConfig.AllowOnlyFipsAlgorithms;
            if (OverrideForDecryption == true)
            {                
                ApplyFipsOverride();
            }
            return new FIPSToken(fipsWasEnabled, wlock);
        }
        catch
        {
            // No token will own the lock on this path, so it is released here before the exception
            // continues.
            wlock.Dispose();
            throw;
        }
    }

    private static void ApplyFipsOverride()
    {
        // Does nothing when FIPS mode is already off.
        if (CryptoConfig.AllowOnlyFipsAlgorithms)
        {
            FieldInfo field = typeof(CryptoConfig).GetField("s_fipsAlgorithmPolicy", BindingFlags.Static | BindingFlags.NonPublic);
            if (field != null)
            {
                field.SetValue(null, false);
            }
        }
    }

    private static void EnableFips()
    {
        // Does nothing when FIPS mode is already on.
        if (!CryptoConfig.AllowOnlyFipsAlgorithms)
        {
            FieldInfo field = typeof(CryptoConfig).GetField("s_fipsAlgorithmPolicy", BindingFlags.Static | BindingFlags.NonPublic);
            if (field != null)
            {
                field.SetValue(null, true);
            }
        }
    }
}
