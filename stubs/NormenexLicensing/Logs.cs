// Stand-in for the NormenexLicensing library: the public log the program reads back (GL/CL) and the
// internal trace source.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace NormenexLicensing
{
    public static class InternalLog
    {
        public static readonly TraceSource Log = new TraceSource("NormenexLicensing", SourceLevels.Warning);
    }

    /// <summary>
    /// Appends one line per logged error to a text file, guarded by the store lock shared with the host.
    /// </summary>
    public class PublicLog
    {
        private readonly string m_path;
        private readonly Mutex m_lock;

        public PublicLog(string path, Mutex storeLock)
        {
            m_path = path;
            m_lock = storeLock;
        }

        /// <summary>
        /// A restricted (non-administrator) service keeps its log per user, otherwise it is shared.
        /// </summary>
        public static string GetFullPath(bool restricted)
        {
            Environment.SpecialFolder folder = restricted ? Environment.SpecialFolder.LocalApplicationData : Environment.SpecialFolder.CommonApplicationData;
            return Path.Combine(Environment.GetFolderPath(folder), "Normenex", "License Manager", "PublicLog.txt");
        }

        public void Log(ErrorCode code, string message)
        {
            m_lock.WaitOne();
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(m_path));
                File.AppendAllText(m_path, string.Format("{0:u} E{1}: {2}{3}", DateTime.Now, (int)code, message, Environment.NewLine));
            }
            catch (Exception e)
            {
                InternalLog.Log.TraceEvent(TraceEventType.Error, 0, "PublicLog: {0}", e.Message);
            }
            finally
            {
                m_lock.ReleaseMutex();
            }
        }

        public string ReadLog()
        {
            m_lock.WaitOne();
            try
            {
                return File.Exists(m_path) ? File.ReadAllText(m_path) : "";
            }
            finally
            {
                m_lock.ReleaseMutex();
            }
        }

        public void Clear()
        {
            m_lock.WaitOne();
            try
            {
                if (File.Exists(m_path))
                    File.Delete(m_path);
            }
            finally
            {
                m_lock.ReleaseMutex();
            }
        }
    }
}
