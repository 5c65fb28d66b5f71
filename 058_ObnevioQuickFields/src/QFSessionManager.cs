using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Obnevio.BatchProcessor;
using Obnevio.Project;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.Runtime;

namespace Obnevio.QuickFields
{
    /// <summary>
    /// The recently used sessions, most recent first, kept in Sessions.xml in the application data folder:
    /// the File menu's recent list, the start page and the default and auto-saved sessions are looked up here.
    /// </summary>
    public sealed class QFSessionManager : IDisposable
    {
        /// <summary>
        /// Upper bound on the list; UpdateSessionInfo drops whatever falls past this many entries.
        /// </summary>
        const int MaximumRecentSessions = 10;
        static QFSessionManager instance;
        readonly List<RecentSessionInformation> sessions = new List<RecentSessionInformation>();
        readonly string filePath;

        QFSessionManager(string filePath)
        {
            this.filePath = filePath;
            Load();
        }

        public static QFSessionManager Instance
        {
            // Created on first use, and the constructor reads the file at once. After Dispose the
            // next access builds a new manager from the file just saved.
            get { return instance ?? (instance = new QFSessionManager(Path.Combine(BaseProject.ApplicationDataDirectory, SR.RecentSessionsFile))); }
        }

        /// <summary>
        /// A copy, so callers can enumerate it while sessions are added, moved or removed.
        /// </summary>
        public IEnumerable<RecentSessionInformation> RecentSessions { get { return sessions.ToList(); } }

        /// <summary>The session to open at start, when the options say so.</summary>
        public RecentSessionInformation DefaultSession
        {
            get { return QFSettings.Current.LoadDefaultSession ? QFSettings.Current.DefaultSession : null; }
        }

        public RecentSessionInformation FindSession(Guid sessionId)
        {
            return sessions.FirstOrDefault(s => s.SessionId == sessionId);
        }

        public void RemoveSession(RecentSessionInformation session)
        {
            if (session != null && sessions.RemoveAll(s => s.Equals(session)) > 0)
                Save();
        }

        /// <summary>Records the session as saved or loaded at the options' path, at the head of the list.</summary>
        public void UpdateSessionInfo(ISession session, QFSaveSessionOptions options)
        {
            bool published = options.IsServerType;
            // An existing entry is reused so that fields not set below carry over, such as Path
            // when the options give none.
            RecentSessionInformation info = sessions.FirstOrDefault(s => s.Equals(session, published)) ?? new RecentSessionInformation();
            // Taken out here so the insert at the head below cannot list it twice. For a new entry
            // this does nothing.
            sessions.Remove(info);
            info.Name = session.Name;
            info.Description = session.Description;
            info.SessionId = session.SessionId;
            info.Modified = DateTime.Now;
            info.IsPublished = published;
            info.Source = published ? SessionSource.Server : SessionSource.Computer;
            // An empty path keeps the entry's previous path.
            if (!string.IsNullOrEmpty(options.FilePath))
                info.Path = options.FilePath;
            QFSession qfSession = session as QFSession;
            if (qfSession != null)
            {
                info.RemoteId = qfSession.RemoteId;
                info.UseAdminPassword = qfSession.IsAdministrationSecured;
                info.UseSessionPassword = qfSession.IsSessionSecured;
            }
            sessions.Insert(0, info);
            // For example, 11 entries leave 10, and the one at index 10 is dropped.
            if (sessions.Count > MaximumRecentSessions)
                sessions.RemoveRange(MaximumRecentSessions, sessions.Count - MaximumRecentSessions);
            Save();
        }

        /// <summary>Moves an opened session that is in the list to its head.</summary>
        public void NotifySessionOpened(QFSession session)
        {
            // Each entry is matched using its own IsPublished flag, so a published and a local
            // copy of the same session stay apart.
            RecentSessionInformation info = sessions.FirstOrDefault(s => s.Equals(session, s.IsPublished));
            // An entry already at index 0 needs no move and no save.
            if (info != null && sessions.IndexOf(info) > 0)
            {
                sessions.Remove(info);
                sessions.Insert(0, info);
                Save();
            }
        }

        void Load()
        {
            if (!File.Exists(filePath))
                return;
            try
            {
                using (XmlReader reader = XmlReader.Create(filePath, new XmlReaderSettings { IgnoreWhitespace = true, DtdProcessing = DtdProcessing.Prohibit }))
                {
                    reader.MoveToContent();
                    // A file without a Version attribute is read as 1.0.
                    Version version = new Version(reader.GetAttribute("Version") ?? "1.0");
                    // Steps from the Sessions start element to its first child.
                    reader.Read();
                    // Each ReadXml call has to move past its own element for this loop to advance.
                    // Reading stops at the first element that is not SessionInfo.
                    while (reader.IsStartElement("SessionInfo"))
                    {
                        RecentSessionInformation info = new RecentSessionInformation();
                        info.ReadXml(reader, version, null);
                        sessions.Add(info);
                    }
                }
            }
            catch (XmlException ex)
            {
                // an unreadable list starts empty again
                BaseProject.TraceDebugError(ex);
                // Entries read before the error are dropped too, so the list never holds a partial
                // file.
                sessions.Clear();
            }
        }

        void Save()
        {
            // XmlWriter.Create fails when the folder does not exist, so the folder is created
            // first.
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            using (XmlWriter writer = XmlWriter.Create(filePath, new XmlWriterSettings { Indent = true }))
            {
                writer.WriteStartElement("Sessions");
                writer.WriteAttributeString("Version", "1.0");
                foreach (RecentSessionInformation info in sessions)
                    info.WriteXml(writer, null);
                writer.WriteEndElement();
            }
        }

        public void Dispose()
        {
            Save();
            instance = null;
        }
    }
}
