/*
 * Finds running client processes through the client automation API and works with their main
 * windows. GetClientProfile picks the first instance whose main window has an open folder and a
 * current repository. It copies those values and the process id into a ClientProfile. That process
 * id is the key the other two methods take: RefreshClientWindow refreshes every main window of the
 * matching instance, and GetSessionFromProcess builds a repository session from the matching
 * window's connection string. Each method opens its own ClientManager and disposes it when done,
 * so no automation state is kept between calls.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Obnevio.OfficePlugin.Connector
{
    /// <summary>
    /// Values read from one running client's main window; the setters are internal, so only this
    /// assembly fills them in, as GetClientProfile does.
    /// </summary>
    public sealed class ClientProfile
    {
        public string RepositoryName
        {
            get;
            internal set;
        }

        public string FolderTitle
        {
            get;
            internal set;
        }

        public int FolderId
        {
            get;
            internal set;
        }

        /// <summary>
        /// Process id of the client the profile came from; pass it to RefreshClientWindow or
        /// GetSessionFromProcess to reach the same client again.
        /// </summary>
        public int ProcessId
        {
            get;
            internal set;
        }

    }

    internal static class LFClientHelper
    {
        [DllImport("ole32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int GetRunningObjectTable(uint reserved, out IRunningObjectTable pprot);

        [DllImport("ole32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int CreateClassMoniker([In] ref Guid g, out IMoniker ppmk);

        [DllImport("ole32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int CreateItemMoniker([MarshalAs(UnmanagedType.LPWStr)] string lpszDelim, [MarshalAs(UnmanagedType.LPWStr)] string lpszItem, out IMoniker ppmk);


        /// <summary>
        /// Get profile of running Obnevio client to common use the same repository
        /// </summary>
        public static ClientProfile GetClientProfile()
        {
            using (var clientManager = new Obnevio.ClientAutomation.ClientManager())
            {
                foreach (Obnevio.ClientAutomation.ClientInstance clientInstance in clientManager.GetAllClientInstances())
                {
                    // Disposes every instance after its windows are checked, including the one a
                    // profile is returned from, since the profile keeps only the strings and ints
                    // already read from it.
                    using (clientInstance)
                    {
                        // Any failure while reading one instance is swallowed, so the next
                        // instance is still tried.
                        try
                        {
                            foreach (Obnevio.ClientAutomation.ClientWindow clientWindow in clientInstance.GetAllClientWindows())
                            {
                                Obnevio.ClientAutomation.MainWindow mainWindow = clientWindow as Obnevio.ClientAutomation.MainWindow;
                                if (mainWindow != null)
                                {
                                    int folderId = mainWindow.GetCurrentFolderId();
                                    Obnevio.ClientAutomation.RepositoryConnection repository = mainWindow.GetCurrentRepository();
                                    // A window counts only when its folder id is above zero and it
                                    // has a repository; the first such window, in enumeration
                                    // order, wins.
                                    if (folderId > 0 && repository != null)
                                    {
                                        string folderTitle = mainWindow.GetCurrentFolderName();

                                        return new ClientProfile()
                                        {
                                            FolderId = folderId,
                                            FolderTitle = folderTitle,
                                            RepositoryName = repository.RepositoryName,
                                            ProcessId = clientInstance.ProcessID
                                        };
                                    }
                                }
                            }
                        }
                        catch { }
                    }
                }
            }
            // Reached when no instance has a qualifying window or every one of them failed.
            return null;
        }

        public static void RefreshClientWindow(int processID)
        {
            using (var clientManager = new Obnevio.ClientAutomation.ClientManager())
            {
                foreach (Obnevio.ClientAutomation.ClientInstance clientInstance in clientManager.GetAllClientInstances())
                {
                    // Every instance with this id is refreshed; the loop does not stop at the
                    // first match.
                    if (clientInstance.ProcessID == processID)
                    {
                        try
                        {
                            foreach (Obnevio.ClientAutomation.ClientWindow clientWindow in clientInstance.GetAllClientWindows())
                            {
                                Obnevio.ClientAutomation.MainWindow mainWindow = clientWindow as Obnevio.ClientAutomation.MainWindow;
                                if (mainWindow != null)
                                {
                                    mainWindow.Refresh();
                                }
                            }
                        }
                        catch { }
                    }

                    // Each instance is disposed here whether it matched or not; the try around the
                    // refresh keeps a failing window from skipping this.
                    clientInstance.Dispose();
                }
            }
        }

        /// <summary>
        /// Get ISession of the client with the specified process ID
        /// </summary>
        /// <param name="openedFolderId">folder id that is currently opened in that Obnevio client</param>
        public static Obnevio.RepositoryAccess.ISession GetSessionFromProcess(int processID, out int openedFolderId)
        {
            using (var clientManager = new Obnevio.ClientAutomation.ClientManager())
            {
                foreach (Obnevio.ClientAutomation.ClientInstance clientInstance in clientManager.GetAllClientInstances())
                {
                    if (clientInstance.ProcessID == processID)
                    {
                        // There is no try here, so an exception from a client reaches the caller.
                        foreach (Obnevio.ClientAutomation.ClientWindow clientWindow in clientInstance.GetAllClientWindows())
                        {
                            if ((clientWindow is Obnevio.ClientAutomation.MainWindow) && clientWindow.IsLoggedIn())
                            {
                                Obnevio.ClientAutomation.MainWindow mainWindow = (Obnevio.ClientAutomation.MainWindow)clientWindow;
                                Obnevio.ClientAutomation.RepositoryConnection repository = mainWindow.GetCurrentRepository();
                                if (repository != null)
                                {
                                    string serializedLFConnectionStr = repository.GetConnectionString();

                                    // A null or empty connection string moves on to the next
                                    // window instead of returning.
                                    if (!string.IsNullOrEmpty(serializedLFConnectionStr))
                                    {
                                        openedFolderId = mainWindow.GetCurrentFolderId();
                                        return Obnevio.RepositoryAccess.Session.CreateFromSerializedLFConnectionString(serializedLFConnectionStr);
                                    }
                                }
                            }
                        }
                    }

                    clientInstance.Dispose();
                }
            }
            // The out value must be set on every path; 0 with a null session means no logged-in
            // main window of that process had a connection string.
            openedFolderId = 0;
            return null;
        }
    
    }
}
