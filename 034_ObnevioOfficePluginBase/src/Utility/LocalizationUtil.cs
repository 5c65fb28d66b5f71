/*
 * Resolves any culture name to its neutral parent culture and uses that single key to answer three
 * questions: whether a translated resource set is installed, what native display name to show, and
 * which language-pack installer path to use. GetNeutralCulture is the shared first step for the
 * other methods except SetMainThreadCulture. Portuguese and Chinese variants are folded onto fixed
 * names ("pt-BR", "zh-Hans", "zh-Hant") in the lookups.
 */
using System;
using System.Globalization;
using System.Management;
using System.Threading;
using System.Windows.Forms;
using Obnevio.OfficePlugin.Resource.Properties;

namespace Obnevio.OfficePlugin.Base.Utility
{
    public static class LocalizationUtil
    {
        public static bool HasLanguagePack(string culture)
        {
            try
            {
                string neutralCulture = GetNeutralCulture(culture);
                // English needs no language pack, so it reports true without a resource lookup.
                if (neutralCulture == "en")
                {
                    return true;
                }

                // The Portuguese resources are looked up under "pt-BR" rather than the neutral
                // "pt".
                if (neutralCulture == "pt")
                {
                    neutralCulture = "pt-BR";
                }

                // Only the exact resource string "1" counts as installed; a missing or different
                // value yields false.
                return NoTranslateStrings.ResourceManager.GetString("_INSTALL_FLAG", new CultureInfo(neutralCulture)) == "1";
            }
            catch
            {
                // Any exception, including an unknown culture name rejected by GetCultureInfo, is
                // reported as no language pack.
                return false;
            }
        }

        public static void SetMainThreadCulture(string culture)
        {
            // Both the formatting culture and the resource lookup culture of the calling thread
            // are switched to the same value.
            Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
        }

        /// <summary>
        /// Obtains the display name for the specified language code. The same as CultureInfo.NativeName except for Chinese variants. 
        /// </summary>
        public static string GetLocalizedString(string culture)
        {
            switch (GetNeutralCulture(culture))
            {
                case "ar":
                    return "العربية";
                case "es":
                    return "Español";
                case "fr":
                    return "Français";
                case "it":
                    return "Italiano";
                case "ko":
                    return "한국어";
                case "pt":
                case "pt-BR":
                    return "Português";
                case "tr":
                    return "Türkçe";
                case "vi":
                    return "Tiếng Việt";
                case "zh-Hans":
                case "zh-CHS":
                    return "简体中文";
                case "zh-Hant":
                case "zh-CHT":
                    return "繁體中文";
                default:
                    // Unlisted cultures return the input unchanged, so "de-DE" comes back as
                    // "de-DE", not "de".
                    return culture;
            }
        }

        public static string GetOfficeLPInstallation(string culture)
        {
            // Treated as 64-bit when the process itself is 64-bit or is a 32-bit process running
            // under WOW64.
            bool is64BitOs = IntPtr.Size == 8 || SystemMethod.CheckIsWow64Process();
            string neutralCulture = GetNeutralCulture(culture);
            // Stays empty for unmapped cultures, so the returned path ends at the bare prefix,
            // e.g. "OfficePlugin\\lfoffice_lp_".
            string msiCulture = string.Empty;
            switch (neutralCulture)
            {
                case "ar":
                    msiCulture = "ar.msi";
                    break;
                case "es":
                    msiCulture = "es.msi";
                    break;
                case "fr":
                    msiCulture = "fr.msi";
                    break;
                case "it":
                    msiCulture = "it.msi";
                    break;
                case "ko":
                    msiCulture = "ko.msi";
                    break;
                case "pt":
                case "pt-BR":
                    msiCulture = "pt-BR.msi";
                    break;
                case "tr":
                    msiCulture = "tr.msi";
                    break;
                case "vi":
                    msiCulture = "vi.msi";
                    break;
                case "zh-Hans":
                case "zh-CHS":
                    msiCulture = "zh-Hans.msi";
                    break;
                case "zh-Hant":
                case "zh-CHT":
                    msiCulture = "zh-Hant.msi";
                    break;
            }

            if (!is64BitOs)
            {
                // Example: "fr-FR" on a 32-bit OS gives "OfficePlugin\\lfoffice_lp_fr.msi".
                return "OfficePlugin\\lfoffice_lp_" + msiCulture;
            }
            else
            {
                return "OfficePlugin\\lfoffice_lp-x64_" + msiCulture;
            }

        }

        public static string GetNeutralCulture(string culture)
        {
            CultureInfo ci = CultureInfo.GetCultureInfo(culture);
            // Walks up the parent chain until a neutral culture is reached, e.g. "pt-BR" becomes
            // "pt".
            while (!ci.IsNeutralCulture)
            {
                ci = ci.Parent;
            }

            return ci.Name;
        }
    }
}
