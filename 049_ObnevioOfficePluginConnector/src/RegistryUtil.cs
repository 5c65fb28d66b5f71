/*
 * Reads, writes and deletes values under fixed registry paths, mostly in the current user's hive,
 * with one lookup that can also read from the classes root or local machine hive. The public
 * profile and plug-in helpers build a key path and pass it to private routines that open the key,
 * act on it, and release it before returning. A read returns an empty string when the key is
 * missing, and null when the value is absent or not a string. A write creates the key if it does
 * not exist. The language helpers read the profile's ISO language value, fall back to en-US, and
 * expand short codes to region-qualified ones.
 */
using System;
using System.Linq;
using Microsoft.Win32;

namespace Obnevio.OfficePlugin.Connector
{
    /// <summary>
    ///Static class of registry utililties
    /// </summary>
    public static class RegistryUtil
    {
        #region Constants
        private static readonly string CLIENT_PROFILE_REG_PATH = "Software\\Obnevio\\Client8\\Profile";
        private static readonly string PLUGIN_PROFILE_REG_OPTIONS = @"Software\Obnevio\BrariTra\Profile\OPTIONS";
        private static readonly string PLUGIN_SETTINGS_REG_PATH = @"Software\Obnevio\LFOfficePlugin\Settings";
        #endregion

        #region Public

        /// <summary>
        /// Opens the id's key under Profile\Files Monitored for writing and stores 1 as
        /// IntegrationFlag; because the int overload of SetValue is used, it is stored as a DWORD.
        /// If the key is absent nothing is written and the key is not created.
        /// </summary>
        internal static void UnsetMonitoredIntegrationFlag(string id)
        {
            var monitoredKey = CLIENT_PROFILE_REG_PATH + "\\Files Monitored\\" + id;
            using (var registryKey = Registry.CurrentUser.OpenSubKey(monitoredKey, true))
            {
                if (registryKey != null)
                {
                    registryKey.SetValue("IntegrationFlag", 1);
                }
            }
        }

        /// <summary>
        /// Opens the parent writable and deletes the child; passing false means a missing child is
        /// ignored, and a missing parent is skipped by the null check. DeleteSubKey still throws if
        /// the child has subkeys of its own.
        /// </summary>
        private static void DeleteRegistryKey(string keyPath, string deleteKeyName)
        {
            using (var clientKey = Registry.CurrentUser.OpenSubKey(keyPath, true))
            {
                clientKey?.DeleteSubKey(deleteKeyName, false);
            }
        }

        /// <summary>
        /// The switch maps Root to HKEY_CLASSES_ROOT and Public to HKEY_LOCAL_MACHINE. Private and
        /// any other level fall to HKEY_CURRENT_USER. Keys are opened read-only.
        /// </summary>
        internal static string GetRegistryKeyValue(string keyPath, string valueName, RegistryValueLevel level)
        {
            RegistryKey regKey = null;

            try
            {
                switch (level)
                {
                    case RegistryValueLevel.Root:
                        regKey = Registry.ClassesRoot.OpenSubKey(keyPath);
                        break;
                    case RegistryValueLevel.Public:
                        regKey = Registry.LocalMachine.OpenSubKey(keyPath);
                        break;
                    default:
                        regKey = Registry.CurrentUser.OpenSubKey(keyPath);
                        break;
                }

                if (regKey != null)
                {
                    // Gives null when the value is missing or stored as a non-string type such as
                    // a DWORD, so callers should test with IsNullOrEmpty rather than only against
                    // "".
                    return regKey.GetValue(valueName) as string;
                }
            }
            finally
            {
                // Runs on both exit paths, including the early return above, so the handle is
                // released whether or not a value was found.
                regKey?.Dispose();
            }

            return "";
        }

        private static void SetRegistryKeyValue(string keyPath, string valueName, string value)
        {
            RegistryKey openKey = null;
            try
            {
                // CreateSubKey also creates any missing intermediate keys. The value is always
                // written as REG_SZ, replacing any existing value of another type.
                openKey = Registry.CurrentUser.OpenSubKey(keyPath, true) ?? Registry.CurrentUser.CreateSubKey(keyPath);
                openKey?.SetValue(valueName, value, RegistryValueKind.String);
            }
            finally
            {
                openKey?.Close();
            }
        }

        private static void SetRegistryKeyValue(string keyPath, string valueName, int value)
        {
            // Same open-or-create step as the string overload, but stores the value as a 32-bit
            // DWORD.
            using (var regKey = Registry.CurrentUser.OpenSubKey(keyPath, true) ?? Registry.CurrentUser.CreateSubKey(keyPath))
            {
                regKey?.SetValue(valueName, value, RegistryValueKind.DWord);
            }
        }
        #endregion

        #region Registry Profile Utilities
        /// <summary>
        /// Deletes the profile key.
        /// </summary>
        /// <param name="keyName">The key name.</param>
        /// <param name="deleteKeyName">Name of the delete key.</param>
        public static void DeleteProfileKey(string keyName, string deleteKeyName)
        {
            // The key removed is Profile\keyName\deleteKeyName, so keyName itself stays.
            DeleteRegistryKey(CLIENT_PROFILE_REG_PATH + "\\" + keyName, deleteKeyName);
        }

        public static string GetProfileKeyValue(string keyName, string valueName)
        {
            return GetRegistryKeyValue(CLIENT_PROFILE_REG_PATH + "\\" + keyName, valueName, RegistryValueLevel.Private);
        }

        public static string GetProfileSigningValue(string valueName)
        {
            return GetProfileKeyValue("Signing", valueName);
        }

        public static string GetProfileOptionsValue(string valueName)
        {
            return GetProfileKeyValue("Options", valueName);
        }

        public static bool GetProfileOptionsYesOrNo(string valueName, bool defaultVal)
        {
            var boolVal = GetProfileOptionsValue(valueName);
            if (String.IsNullOrEmpty(boolVal))
            {
                return defaultVal;
            }
            else
            {
                // Only the first letter counts, case-insensitively: "True", "yes" and "Y" give
                // true, while "false", "No" and "1" give false. A missing or empty value returns
                // defaultVal.
                return (boolVal.StartsWith("t", StringComparison.InvariantCultureIgnoreCase) || boolVal.StartsWith("y", StringComparison.InvariantCultureIgnoreCase));
            }
        }

        public static void SetProfileKeyValue(string keyName, string valueName, int value)
        {
            SetRegistryKeyValue(CLIENT_PROFILE_REG_PATH + "\\" + keyName, valueName, value);
        }

        public static void SetProfileKeyValue(string keyName, string valueName, string value)
        {
            SetRegistryKeyValue(CLIENT_PROFILE_REG_PATH + "\\" + keyName, valueName, value);
        }

        /// <summary>
        /// For example, repoName "Main" writes to Profile\MainSettings.
        /// </summary>
        public static void SetRepositorySettingsRegistryValue(string repoName, string valueName, string value)
        {
            // Add a "Settings" suffix to RepoName as such scenario is SysAdmin's convention
            SetProfileKeyValue(repoName + "Settings", valueName, value);
        }

        public static string GetOfficePluginProfileOptionsValue(string valueName)
        {
            // This options key sits under a different product path from the client profile, so
            // these values are separate from GetProfileOptionsValue.
            return GetRegistryKeyValue(PLUGIN_PROFILE_REG_OPTIONS, valueName, RegistryValueLevel.Private);
        }

        public static void SetOfficePluginProfileOptionsValue(string valueName, string value)
        {
            SetRegistryKeyValue(PLUGIN_PROFILE_REG_OPTIONS, valueName, value);
        }

        /// <summary>A value of the plug-in's settings (HKCU Software\Obnevio\LFOfficePlugin\Settings).</summary>
        public static string GetOfficePluginProfileSettingsValue(string valueName)
        {
            return GetRegistryKeyValue(PLUGIN_SETTINGS_REG_PATH, valueName, RegistryValueLevel.Private);
        }

        public static void SetOfficePluginProfileSettingsValue(string valueName, string value)
        {
            SetRegistryKeyValue(PLUGIN_SETTINGS_REG_PATH, valueName, value);
        }

        /// <summary>
        /// Get language from registry if exists, en-US by default
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentLanguage()
        {
            var profileLanguageCode = GetProfileLanguage();
            if(String.IsNullOrEmpty(profileLanguageCode))
            {
                // Applied when LanguageISO is missing or empty; the "en-US" default then passes
                // through UnifyLanguageCode unchanged.
                profileLanguageCode = "en-US";
            }
            return UnifyLanguageCode(profileLanguageCode);
        }

        /// <summary>
        /// Matches only whole codes, ignoring case: "ZH-Hans" becomes "zh-CN" and "en" becomes
        /// "en-US". Unlisted codes such as "de" or "en-GB" are returned as given, and null returns
        /// null.
        /// </summary>
        public static string UnifyLanguageCode(string languageCode)
        {
            if(String.Equals(languageCode, "en", StringComparison.OrdinalIgnoreCase)) return "en-US"; //default
            if(String.Equals(languageCode, "zh-hans", StringComparison.OrdinalIgnoreCase)) return "zh-CN";
            if(String.Equals(languageCode, "zh-hant", StringComparison.OrdinalIgnoreCase)) return "zh-HK";
            if(String.Equals(languageCode, "ar", StringComparison.OrdinalIgnoreCase)) return "ar-SA";
            if(String.Equals(languageCode, "fr", StringComparison.OrdinalIgnoreCase)) return "fr-FR";
            if(String.Equals(languageCode, "it", StringComparison.OrdinalIgnoreCase)) return "it-IT";
            if(String.Equals(languageCode, "ko", StringComparison.OrdinalIgnoreCase)) return "ko-KR";
            if(String.Equals(languageCode, "tr", StringComparison.OrdinalIgnoreCase)) return "tr-TR";
            if(String.Equals(languageCode, "vi", StringComparison.OrdinalIgnoreCase)) return "vi-VN";
            if(String.Equals(languageCode, "pt-br", StringComparison.OrdinalIgnoreCase)) return "pt-BR";
            return languageCode;//else
        }

        #endregion

        #region Private
        private static string GetProfileLanguage()
        {
            // Reads LanguageISO from the client profile's Options key in the current user hive.
            return GetProfileOptionsValue("LanguageISO");
        }
        #endregion
    }
}
