/*
 * Describes the application to the runtime: its name, icon, version and where settings, window
 * layout and documents are kept. Subclasses supply the paths and the icon. The base class derives
 * the version from the entry assembly. Install, called by BPApplication.Run before the command
 * line is processed, creates the settings and document store folders.
 */
using System;
using System.Reflection;
using System.IO;
using Obnevio.Base;
using Obnevio.Project;
using System.Drawing;

namespace Obnevio.BatchProcessor.Runtime
{
    /// <summary>
    /// Contains general information about the Batch Processor Application.
    /// </summary>
    public abstract partial class BPApplicationInformation
    {
        #region Instance members
        public abstract string ApplicationName { get; }

        public abstract string SettingsPath { get; }

        public abstract string SettingsFilePath { get; }

        public abstract string LayoutPath { get; }

        public abstract string DocumentStorePath { get; }

        public virtual Version Version
        {
            get
            {
                try
                {
                    object[] att = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyFileVersionAttribute), true);
                    if (att.Length > 0)
                    {
                        AssemblyFileVersionAttribute v = (AssemblyFileVersionAttribute)att[0];
                        return new Version(v.Version);
                    }
                }
                catch (Exception ex)
                {
                    BaseProject.ShowErrorMessage(ex);
                }
                return new Version(8, 2, 0, 0);
            }
        }

        public virtual void Install()
        {
            InstallDirectory(SettingsPath);
            InstallDirectory(DocumentStorePath);
        }

        /// <summary>
        /// Returns true when the directory already exists or was created. Only IOException is
        /// caught and reported, so other failures reach the caller.
        /// </summary>
        protected bool InstallDirectory(string directory)
        {
            try
            {
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
                return true;
            }
            catch (IOException ex)
            {
                ER.NewInvalidOperationException(214, ex, directory);
                BaseProject.ShowErrorMessage(ex);
            }
            return false;
        }
        
        public abstract Icon ApplicationIcon { get; }
        #endregion
    }
}
