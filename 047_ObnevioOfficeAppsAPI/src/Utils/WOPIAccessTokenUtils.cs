/*
 * Builds and reads opaque WOPI access tokens in two layouts: seven semicolon-joined fields (a
 * repository access token plus the repository's connection details) and five space-joined fields
 * describing an orphan file. Both layouts go through the same pipeline: UTF-8 bytes, gzip,
 * MachineKey.Protect with TokenPurpose, then URL-token encoding. DecompressUrlEncodedToken undoes
 * these steps in reverse. Each Validate overload splits the text by field position and reports any
 * exception as false, so the field order written here must match the indices read there.
 */
using Obnevio.MelriZa;
using Obnevio.RepositoryAccess;
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Web;
using System.Web.Security;

namespace Obnevio.OfficeAppsAPI.Utils
{
    /// <summary>
    /// contains logic to encode, decode WOPIAccessToken with Lf Token
    /// </summary>
    public class WOPIAccessTokenUtils
    {
        /// <summary>
        /// The same purpose string goes to Protect and Unprotect, and data protected under any
        /// other purpose fails to unprotect, which makes Validate return false.
        /// </summary>
        private const string TokenPurpose = "WOPIAccessToken";
        public static string GetAccessToken(string lfAccessToken, Obnevio.MelriZa.RepositoryInfo repositoryInfo)
        {
            return GenerateAccessToken(lfAccessToken,
                repositoryInfo.ServerName, repositoryInfo.Port, repositoryInfo.UseSSL, repositoryInfo.Name, repositoryInfo.HostServer, repositoryInfo.DisplayName);
        }

        public static string GenerateAccessToken(int entryId, int version, long ttl, Session session, string hostServer, out int targetID)
        {
            var lfAccessToken = Entry.GetWopiAccessToken(entryId, version, ttl, session, out targetID);
            // The port follows the session's security, so for example IsSecure true picks
            // SecurePort and writes "True" in the SSL field; the repository Name fills both the
            // name and display-name fields.
            int port = session.IsSecure ? session.Repository.SecurePort : session.Repository.Port;
            return GenerateAccessToken(lfAccessToken, session.Repository.ServerName, port, session.IsSecure, session.Repository.Name, hostServer, session.Repository.Name);
        }

        public static string GenerateAccessToken(string fileName, long fileSize, string contentUrl, string userName, string extension)
        {
            // The names are Base64-encoded, and since the Base64 alphabet has no space, spaces
            // inside them cannot split fields in Validate.
            string encodedFileName = Convert.ToBase64String(Encoding.UTF8.GetBytes(fileName));
            string encodedUserName = Convert.ToBase64String(Encoding.UTF8.GetBytes(userName));

            string str = string.Format("{0} {1} {2} {3} {4}", encodedFileName, fileSize, contentUrl, encodedUserName, extension);

            using (MemoryStream stream = new MemoryStream())
            {
                // leaveOpen lets disposing the gzip stream flush its final block without closing
                // the MemoryStream, and this using must end before ToArray or the output is
                // truncated.
                using (GZipStream gZipStream = new GZipStream(stream, CompressionLevel.Fastest, leaveOpen: true))
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(str);
                    gZipStream.Write(bytes, 0, bytes.Length);
                }
                return HttpServerUtility.UrlTokenEncode(MachineKey.Protect(stream.ToArray(), TokenPurpose));
            }
        }

        public static bool Validate(string accessToken, out Obnevio.MelriZa.OrphanFileInfo orphanFile)
        {
            try
            {
                // Field indices are 0 file name, 1 size, 2 content URL, 3 user name, 4 extension.
                // Fewer than five fields, bad Base64, a non-numeric size or a failed unprotect all
                // land in the catch.
                string[] ary = DecompressUrlEncodedToken(accessToken).Split(' ');
                orphanFile = new MelriZa.OrphanFileInfo
                {
                    FileName = Encoding.UTF8.GetString(Convert.FromBase64String(ary[0])),
                    FileSize = long.Parse(ary[1], CultureInfo.InvariantCulture),
                    ContentUrl = ary[2],
                    UserName = Encoding.UTF8.GetString(Convert.FromBase64String(ary[3])),
                    Extension = ary[4]
                };
            }
            catch (Exception)
            {
                orphanFile = null;
                return false;
            }
            return true;
        }

        public static bool Validate(string accessToken, out string lfAccessToken, out Obnevio.MelriZa.RepositoryInfo repository)
        {
            try
            {
                // Field indices are 0 access token, 1 server, 2 port, 3 SSL flag, 4 name, 5 host,
                // 6 display name, matching the interpolation order in GenerateAccessToken.
                string[] ary = DecompressUrlEncodedToken(accessToken).Split(';');
                lfAccessToken = ary[0];
                repository = new MelriZa.RepositoryInfo
                {
                    HostServer = ary[5],
                    Name = ary[4],
                    DisplayName = ary[6],
                    UseSSL = Convert.ToBoolean(ary[3]),
                    Port = Convert.ToInt32(ary[2]),
                    ServerName = ary[1]
                };
            }
            catch (Exception)
            {
                lfAccessToken = null;
                repository = null;
                return false;
            }
            return true;
        }

        public static string GenerateAccessToken(string lfAccessToken, string serverName, int port, bool useSSL, string name, string host, string repositoryDisplayName)
        {
            // Interpolating a bool writes "True" or "False", which Convert.ToBoolean in Validate
            // reads back.
            string str = $"{lfAccessToken};{serverName};{port};{useSSL};{name};{host};{repositoryDisplayName}";

            using (MemoryStream stream = new MemoryStream())
            {
                using (GZipStream gZipStream = new GZipStream(stream, CompressionLevel.Fastest, leaveOpen: true))
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(str);
                    gZipStream.Write(bytes, 0, bytes.Length);
                }
                return HttpServerUtility.UrlTokenEncode(MachineKey.Protect(stream.ToArray(), TokenPurpose));
            }
        }

        private static string DecompressUrlEncodedToken(string accessToken)
        {
            using (var outputStream = new MemoryStream())
            {
                // Unprotect throws when the payload was altered or protected under another
                // purpose, and the exception reaches the caller's catch in Validate.
                using (var inputStream = new MemoryStream(MachineKey.Unprotect(HttpServerUtility.UrlTokenDecode(accessToken), TokenPurpose)))
                {
                    using (var gzipStream = new GZipStream(inputStream, CompressionMode.Decompress))
                    {

                        gzipStream.CopyTo(outputStream);
                    }
                }

                return Encoding.UTF8.GetString(outputStream.ToArray()).Trim();
            }
        }
    }
}
