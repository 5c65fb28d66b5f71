using System;
using System.IO;
using System.Globalization;
using System.Drawing;

using Obnevio.BatchProcessor.Runtime;
using Obnevio.QuickFields;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// Quick Fields specific information
    /// </summary>
    public partial class QFApplicationInfo : BPApplicationInformation
    {
        /// <summary>
        /// Gets the application name.
        /// </summary>
        public override string ApplicationName
        {
            get { return "Quick Fields"; }
        }

        /// <summary>
        /// Gets the settings path.
        /// </summary>
        public override string SettingsPath
        {
            get {
                // Prefers the per-user folder and falls back to the machine-wide folder only when
                // the user folder neither exists nor can be created, so callers always get a path
                // ending in a separator.
                string userApplicationFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
                    + "/Obnevio/Quick Fields/";
                string commonApplicationFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
                    + "/Obnevio/Quick Fields/";

                // The existence check comes first so the directory is only created on first use; a
                // creation failure is swallowed by TryCreateDirectory rather than thrown.
                if (Directory.Exists(userApplicationFolder) || TryCreateDirectory(userApplicationFolder))
                    return userApplicationFolder;
                else
                    return commonApplicationFolder;
            }
        }

        /// <summary>
        /// Gets the path for the application settings for the machine.
        /// </summary>
        public override string SettingsFilePath
        {
            get
            {
                // The user file wins over the machine-wide file; null means neither exists, so
                // callers must handle a missing settings file.
                string userSettingsFile = UserSettingsFilePath;
                string commonSettingsFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
                    + "/Obnevio/Quick Fields/Settings.xml";

                if (File.Exists(userSettingsFile))
                    return userSettingsFile;
                else if (File.Exists(commonSettingsFile))
                    return commonSettingsFile;
                else
                    return null;
            }
        }

        /// <summary>
        /// Gets the path for the user application settings on this machine.
        /// </summary>
        public override string UserSettingsFilePath
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
                    + "/Obnevio/Quick Fields/Settings.xml";
            }
        }

        /// <summary>
        /// Gets the layout file path.
        /// </summary>
        public override string LayoutFilePath
        {
            get
            {
                string userLayoutFile = UserLayoutFilePath;
                // The file name carries the current UI culture name, so each UI language has its
                // own layout file and a culture change points to a different file.
                string commonLayoutFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
                    + "/Obnevio/Quick Fields/"
                    + string.Format(CultureInfo.CurrentUICulture, "Layout.{0}.xml", CultureInfo.CurrentUICulture.Name);

                // Same lookup order as the settings file: user, then machine-wide, else null.
                if (File.Exists(userLayoutFile))
                    return userLayoutFile;
                else if (File.Exists(commonLayoutFile))
                    return commonLayoutFile;
                else
                    return null;
            }
        }

        /// <summary>
        /// Gets the user layout file path.
        /// </summary>
        public override string UserLayoutFilePath
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
                    + "/Obnevio/Quick Fields/"
                    + string.Format(CultureInfo.CurrentUICulture, "Layout.{0}.xml", CultureInfo.CurrentUICulture.Name);
            }
        }

        /// <summary>
        /// Gets the application options file path for the machine.
        /// </summary>
        public override string OptionsFilePath
        {
            get
            {
                // User options override the machine-wide Options.xml; CommonOptionsFilePath is a
                // separate file and is not part of this fallback.
                string userOptionsFile = UserOptionsFilePath;
                string commonOptionsFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
                    + "/Obnevio/Quick Fields/Options.xml";

                if (File.Exists(userOptionsFile))
                    return userOptionsFile;
                else if (File.Exists(commonOptionsFile))
                    return commonOptionsFile;
                else
                    return null;
            }
        }

        /// <summary>
        /// Gets the common options file path.
        /// </summary>
        public override string CommonOptionsFilePath
        {
            get
            {
                // Always the machine-wide path, whether or not the file exists.
                return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
                    + "/Obnevio/Quick Fields/CommonOptions.xml";
            }
        }

        /// <summary>
        /// Gets the user application options file path.
        /// </summary>
        public override string UserOptionsFilePath
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
                    + "/Obnevio/Quick Fields/Options.xml";
            }
        }

        /// <summary>
        /// Gets the temporary document file path.
        /// </summary>
        public override string DocumentStorePath
        {
            get {
                // Unlike SettingsPath, this is always under the per-user folder and is not created
                // here.
                return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
                    + "/Obnevio/Quick Fields/Documents/";
            }
        }

        /// <summary>
        /// Gets the path for the application help directory.
        /// </summary>
        public override string HelpDirectory
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles)
                    + "/Obnevio/Documentation/";
            }
        }

        /// <summary>
        /// Gets the application icon.
        /// </summary>
        /// <returns>The application icon contained in the main assembly.</returns>
        public override Icon ApplicationIcon
        {
            get { return Resources.QuickFields; }
        }

        /// <summary>
        /// Returns false on any exception, so a failure to create the folder becomes a fallback
        /// rather than an error.
        /// </summary>
        bool TryCreateDirectory(string path)
        {
            try
            {
                Directory.CreateDirectory(path);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
