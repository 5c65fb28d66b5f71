using System;
using System.Configuration;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;
using Obnevio.UI;
using Obnevio.Configuration;

namespace Obnevio.Project
{
    /// <summary>
    /// Represents a help file.
    /// </summary>
    public class HelpFile
    {
        private string helpFile;
        
        /// <summary>
        /// Creates a HelpFile instance.
        /// </summary>
        public HelpFile(string filePath)
        {
            this.helpFile = filePath;
        }
        
        /// <summary>
        /// Gets the filepath for the help file.
        /// </summary>
        public string FilePath
        { 
            get 
            { 
                return this.helpFile; 
            }
        }
    }

    /// <summary>
    /// Manages help files.
    /// </summary>
    public static class HelpManager
    {
        private static bool hasReadConfiguration;
        private static Dictionary<string, HelpFile> helpFiles;
        private static string helpDirectory;
        /// <summary>
        /// Passed as the HtmlHelp command argument together with the topic id.
        /// </summary>
        private const int HelpContext = 0x0F;
        private const int DisplayTocConstant = 0x01;

        /// <summary>
        /// Gets the specified <see cref="HelpFile"/>.
        /// </summary>
        /// <param name="topic">The help key for the help file.</param>
        /// <returns>A HelpFile or null if the <see cref="HelpFile"/> was not found.</returns>
        public static HelpFile GetHelpFile(string topic)
        {
            // If the section is missing, the flag stays false and the configuration is read again
            // on every call, each time returning an empty map.
            if (!hasReadConfiguration)
                ReadConfiguration();

            // A null topic makes ContainsKey throw ArgumentNullException.
            if (helpFiles.ContainsKey(topic))
                return helpFiles[topic];

            return null;
        }
        
        /// <summary>
        /// Shows the specified <see cref="HelpFile"/>.
        /// </summary>
        /// <param name="topic">The help key for the help file.</param>
        /// <param name="topicId">The help context ID.</param>
        public static void ShowHelpItem(string topic, int topicId)
        {
            ShowHelpItem(Form.ActiveForm, topic, topicId);
        }
        
        /// <summary>
        /// Shows the specified <see cref="HelpFile"/>.
        /// </summary>
        /// <param name="parent">The parent for the HelpFile.</param>
        /// <param name="topic">The help key for the <see cref="HelpFile"/>.</param>
        /// <param name="topicId">The help context ID.</param>
        public static void ShowHelpItem(IWin32Window parent, string topic, int topicId)
        {
            IntPtr hwndParent = IntPtr.Zero;

            // With no active form, help opens without an owner window.
            if (parent != null)
                hwndParent = parent.Handle;

            // Get file from configuration.
            HelpFile helpFile = GetHelpFile(topic);

            if (helpFile == null)
                return;

            NativeMethods.HtmlHelp(hwndParent,
                helpFile.FilePath,
                HelpContext,
                topicId);
        }
        
        /// <summary>
        /// Shows the Help Window for Examples
        /// </summary>
        /// <param name="link">The link to the Example</param>
        public static void ShowHelpExample(String link)
        {
            // The lock serializes access to the single shared dialog. It must be the UI thread
            // anyway, because Form calls are made here.
            lock (helpWindowLock)
            {
                // A dialog the user closed is disposed, so it is recreated instead of reused.
                if (helpWindow == null || helpWindow.IsDisposed)
                {
                    helpWindow = new FlashHelpDialog();
                }

                helpWindow.Navigate(link);

                // A window that is already visible is only navigated and not brought forward.
                if (!helpWindow.IsHandleCreated || !helpWindow.Visible)
                {
                    helpWindow.StartPosition = FormStartPosition.CenterParent;
                    helpWindow.Show(Form.ActiveForm);
                    
                    // Bring the window to the front.
                    helpWindow.BringToFront();
                    
                    // Toggling TopMost forces the window above other applications without leaving
                    // it permanently on top.
                    helpWindow.TopMost = true;
                    helpWindow.TopMost = false;
                }
            }
        }

        private static FlashHelpDialog helpWindow = null;
        private static object helpWindowLock = new object();
#region ReadConfiguration
        private static void ReadConfiguration()
        {
            helpFiles = new Dictionary<string, HelpFile>();
            HelpSection helpSection = (HelpSection)ConfigurationManager.GetSection("HelpMapping");

            if (helpSection == null)
                return;

            helpDirectory = TranslateDirectory(helpSection.HelpDirectory);

            foreach (HelpElement element in helpSection.HelpElements)
            {
                string filePath = TranslateFilePath(element.HelpFile);
                // Add throws on a duplicate HelpTopic key. The flag is then never set, and the
                // next call rebuilds the map and throws again.
                helpFiles.Add(element.HelpTopic, new HelpFile(filePath));
            }

            // The flag is set only after every entry is added, so a failure leaves it false.
            hasReadConfiguration = true;
        }

#endregion
#region TranslateDirectory(string directory)
        // Translates path information found in the HelpMapping configuration section
        // information.
        private static string TranslateDirectory(string directory)
        {
            // The marker is replaced by the common program files folder with its trailing
            // backslash removed, so "*COMMON_FILES*\Help\" keeps a single separator.
            if (directory.StartsWith("*COMMON_FILES*"))
            {
                string commonFiles = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);

                if (commonFiles.EndsWith("\\"))
                    commonFiles = commonFiles.Remove(commonFiles.Length - 1);

                string rest = directory.Remove(0, "*COMMON_FILES*".Length);
                directory = string.Format(CultureInfo.InvariantCulture, "{0}{1}", commonFiles, rest);
            }

            if (!directory.EndsWith("\\"))
                directory = directory + "\\";

            return directory;
        }
#endregion
#region TranslateFilePath(string filePath)
        // Translates path information found in the HelpMapping configuration section
        // information.
        private static string TranslateFilePath(string filePath)
        {
            if (filePath.Contains("\\"))
            {
                // Splits at the last backslash: "X\Y\a.chm" gives the directory "X\Y\" and the
                // file "a.chm".
                int indexOfFilePath = filePath.LastIndexOf("\\");
                string path = filePath.Substring(0, indexOfFilePath + 1);
                string file = filePath.Substring(indexOfFilePath + 1);
                filePath = TranslateDirectory(path) + file;
            }
            else
            {
                // Assume it's all file.
                filePath = helpDirectory + filePath;
            }

            return filePath;
        }
#endregion
    }
}
