using System.IO;

namespace Obnevio.BatchProcessor.Runtime
{
    /// <summary>
    /// The per-user and machine-wide files of an application that the capture program (Quick Fields) reads
    /// and writes: settings, window layout, options and help. An application overrides the ones it keeps
    /// elsewhere; by default each lies in the settings folder.
    /// </summary>
    public abstract partial class BPApplicationInformation
    {
        /// <summary>
        /// The settings file of the current user.
        /// </summary>
        public virtual string UserSettingsFilePath
        {
            get { return SettingsFilePath; }
        }

        /// <summary>
        /// The window layout to load: the user's own; null when it does not exist.
        /// </summary>
        public virtual string LayoutFilePath
        {
            get { return File.Exists(UserLayoutFilePath) ? UserLayoutFilePath : null; }
        }

        /// <summary>
        /// The window layout file of the current user.
        /// </summary>
        public virtual string UserLayoutFilePath
        {
            get { return LayoutPath; }
        }

        /// <summary>
        /// The options file to load: the user's own; null when it does not exist.
        /// </summary>
        public virtual string OptionsFilePath
        {
            get { return File.Exists(UserOptionsFilePath) ? UserOptionsFilePath : null; }
        }

        /// <summary>
        /// The options shared by every user of the machine.
        /// </summary>
        public virtual string CommonOptionsFilePath
        {
            get { return Path.Combine(SettingsPath, "CommonOptions.xml"); }
        }

        /// <summary>
        /// The options file of the current user.
        /// </summary>
        public virtual string UserOptionsFilePath
        {
            get { return Path.Combine(SettingsPath, "Options.xml"); }
        }

        /// <summary>
        /// The folder of the application's help files.
        /// </summary>
        public virtual string HelpDirectory
        {
            get { return Path.Combine(SettingsPath, "Help"); }
        }
    }
}
