using System;

namespace Obnevio.WebtoolsAgent.Extensions
{
    /// <summary>
    /// Marker attribute with no members or AttributeUsage, so it may be applied to any target and
    /// repeated only once by default.
    /// </summary>
    public class PluginAttribute : Attribute
    {
        public PluginAttribute() { }
    }

    /// <summary>
    /// Contract every add-on module implements; Initialize is declared first but nothing here
    /// enforces call order.
    /// </summary>
    public interface IExtension
    {
        void Initialize();

        // expose the current version of the plugin
        string CurrentVersion { get; }

        // expose which languages this extension supports
        string[] Languages { get; }

        // return the plugin version of a given language
        string GetLanguageVersion(string langCode);

        // expose the exported functions of this extension
        string[] ExportedFunctions { get; }
    }
}
