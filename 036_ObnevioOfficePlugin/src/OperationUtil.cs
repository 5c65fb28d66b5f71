/*
 * Chooses the culture name that the plugin switches its thread to, which StartAddIn in
 * SellaDexBase applies only when the ref flag reports a registry value.
 */
using System.Resources;
 using Obnevio.OfficePlugin.Base.Utility;

using RegistryUtil = Obnevio.OfficePlugin.Connector.RegistryUtil;
namespace Obnevio.OfficePlugin
{
    public static class OperationUtil
    {
        // For localization, one can set the registry 'LanguageISO' via LF.RegistryManager.exe
        public static string GetPluginCulture(ref bool exists)
        {
            // The flag is reset first, so it is true only when LanguageISO holds a non-empty
            // value; otherwise en-US is used.
            exists = false;
            // default culture
            string culture = "en-US";
            string regCulture = RegistryUtil.GetProfileOptionsValue("LanguageISO");
            if (!string.IsNullOrEmpty(regCulture)) {
                culture = regCulture;
                exists = true;
            }

            // Neutral or script names are compared case-insensitively and mapped to one specific
            // culture, so ZH-HANS gives zh-CN and es gives es-CO; any unlisted value, such as
            // de-DE, is returned as stored.
            if (0 == string.Compare(culture, "zh-hans", true)) {
                return "zh-CN";
            } else if (0 == string.Compare(culture, "zh-hant", true)) {
                return "zh-HK";
            } else if (0 == string.Compare(culture, "es", true)) {
                return "es-CO";
            } else if (0 == string.Compare(culture, "ar", true)) {
                return "ar-SA";
            } else if (0 == string.Compare(culture, "fr", true)) {
                return "fr-FR";
            } else if (0 == string.Compare(culture, "it", true)) {
                return "it-IT";
            } else if (0 == string.Compare(culture, "ko", true)) {
                return "ko-KR";
            } else if (0 == string.Compare(culture, "tr", true)) {
                return "tr-TR";
            } else if (0 == string.Compare(culture, "vi", true)) {
                return "vi-VN";
            } else if (0 == string.Compare(culture, "en", true)) {
                return "en-US";
            } else if (0 == string.Compare(culture, "pt-br", true)) {
                return "pt-BR";
            }
            return culture;
        }
    }
}
