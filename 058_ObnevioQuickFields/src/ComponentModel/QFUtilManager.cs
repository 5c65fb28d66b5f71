using Obnevio.BatchProcessor;
using System;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.QuickFields;
using Obnevio.QuickFields.Connection.Models.Rest;
using Obnevio.QuickFields.LegacyConverter;
using Session = Obnevio.QuickFields.Connection.Models.Rest.Session;

namespace Obnevio.QuickFields.ComponentModel
{
    /// <summary>
    /// Utilities and helpers for processing sessions.
    /// </summary>
    public class QFUtilManager
    {
        /// <summary>
        /// Downloads a session from the QuickFields session server.
        /// </summary>
        /// <param name="sessionId">The id to of the session.</param>
        /// <param name="address">The address of the QuickFields session server.</param>
        /// <returns></returns>
        public static string RunSessionMaker(int sessionId, string address = null)
        {
            // Any failure, including a missing server, is caught and returned as an empty string,
            // so callers must treat empty as a failed download.
            try
            {
                // A caller-supplied address takes precedence; the configured server is used only
                // when no address is given and the server check passes.
                if (address == null && QFManager.Instance.SessionProcessor.CheckServerIsConfigured())
                {
                    address = QFSettings.Current.QFSOServer;
                }

                Downloader downloader = new Downloader(address);
                return downloader.DownloadSession(sessionId);
            }
            catch (Exception ex)
            {
                HandleException(ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Downloads a session from the QuickFields session server.
        /// </summary>
        /// <param name="sessionUri">The URL to a QuickFields session server.</param>
        /// <returns></returns>
        public static string RunSessionMaker(string sessionUri)
        {
            try
            {
                Downloader downloader = new Downloader(sessionUri);
                return downloader.DownloadSession(sessionUri);
            }
            catch (Exception ex)
            {
                HandleException(ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Downloads a session from the QuickFields session server.
        /// </summary>
        /// <param name="uri">The URL to a QuickFields session server.</param>
        /// <returns></returns>
        public static string RunSessionMaker(Uri uri)
        {
            // At least two path segments are needed because the server address is built from the
            // first two.
            if (uri.Segments.Length <= 1)
            {
                BPManager.ShowErrorBox(Resources.Error_InvalidUrl);
                return null;
            }

            string address = "http://" + uri.Authority + uri.Segments[0] + uri.Segments[1];
            int sessionId;
            // The last segment must be a whole number; a trailing slash leaves a segment such as
            // "12/", which fails to parse.
            if (!int.TryParse(uri.Segments[uri.Segments.Length - 1], out sessionId))
            {
                BPManager.ShowErrorBox(Resources.Error_InvalidUrl);
                return null;
            }

            return RunSessionMaker(sessionId, address);
        }

        /// <summary>
        /// Gets the server session modified time from rest.
        /// </summary>
        /// <param name="sessionId">The session id.</param>
        /// <returns></returns>
        public static DateTime GetServerSessionModifiedTime(int sessionId)
        {
            try
            {
                string QFSO_Server = QFSettings.Current.QFSOServer;


                Session session = new Downloader(QFSO_Server).GetSession(sessionId);
                if (session != null)
                {
                    return session.ModificationDate;
                }
                // DateTime.MinValue stands for both an unknown session and a failed request.
                return DateTime.MinValue;
            }
            catch (Exception ex)
            {
                HandleException(ex);
                return DateTime.MinValue;
            }
        }


        /// <summary>
        /// Check if the QSO server is connected.
        /// </summary>
        /// <returns></returns>
        public static bool IsServerConnected()
        {
            try
            {
                string QFSO_Server = QFSettings.Current.QFSOServer;
                Downloader avroSession = new Downloader(QFSO_Server); ;
                Session session = avroSession.GetRootItem();

                return session != null;
            }
            catch (Exception ex)
            {
                HandleException(ex);
                return false;
            }
        }

        internal static string CreateTempSessionPath(string sessionId)
        {
            return CacheManager.CreateTempSessionPath(sessionId);
        }

        /// <summary>
        /// This only walks to the innermost exception and then discards it, so callers get no error
        /// detail.
        /// </summary>
        private static void HandleException(Exception ex)
        {
            while (ex.InnerException != null)
                ex = ex.InnerException;
        }
    }
}
