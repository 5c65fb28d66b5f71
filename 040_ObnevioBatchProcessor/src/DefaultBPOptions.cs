/*
 * Supplies fixed fallback option values. Every property returns a constant, and the generic
 * lookups ignore the option name. SetOption discards what it is given, so reading an option back
 * after setting it still gives the fallback.
 */
namespace Obnevio.BatchProcessor
{
    internal class DefaultBPOptions : IBPOptions, IBPOptionsEx
    {

        #region IBPOptions Members
        bool IBPOptions.ConfirmDelete
        {
            get { return true; }
        }

        bool IBPOptions.AutoTestProcess
        {
            get { return true; }
        }

        bool IBPOptions.AutoTestProcessZone
        {
            get { return true; }
        }

        bool IBPOptions.ShowProcessWizardInitial
        {
            get { return true; }
        }

        bool IBPOptions.ShowProcessWizardAlways
        {
            get { return false; }
        }

        bool IBPOptions.ShowOutputPaneOnError
        {
            get { return false; }
        }

        bool IBPOptions.ShowRevisionPaneOnNew
        {
            get { return true; }
        }

        public bool SelectPropertiesOnSelect
        {
            get{ return true; }
        }
        
        bool IBPOptionsEx.InitializeEngineToolbar
        {
            get { return true; }
        }
        /// <summary>
        /// Returns default(T) for any name: null for reference types and zero or false for value
        /// types.
        /// </summary>
        T IBPOptionsEx.GetOption<T>(string name)
        {
            return default(T);
        }
        /// <summary>
        /// Hands back the caller's own fallback unchanged, whatever the name.
        /// </summary>
        T IBPOptions.GetOption<T>(string name, T defaultValue)
        {
            return defaultValue;
        }

        void IBPOptions.SetOption(string name, object value)
        {
            // The fallback options are fixed; a value set is not kept.
        }
        #endregion


        /// <summary>
        /// A public member with a constant true value, matching the pattern of the other options.
        /// </summary>
        public bool ShowOutputPaneOnWarning

        {
            get { return true; }
        }
    }
}
