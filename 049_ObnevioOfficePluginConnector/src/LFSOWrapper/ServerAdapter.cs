/*
 * Holds either a server host and port, or a web access base URL, parsed from a host string or a
 * full URL. RepositoryAdapter.Create uses it to build a direct profile, or a web profile through
 * GetWAServiceUrl.
 */
using System;
using System.Linq;
using System.Text;

namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
	public sealed class ServerAdapter
	{
		#region Private Methods

		/// <summary>
		/// Marks a host string that names no port, or names the scheme's default port.
		/// </summary>
		private const int UseDefaultPort = -1;

		private static string ParseHostName(string hostString, out int port)
		{
			if (Uri.TryCreate($"http://{hostString}", UriKind.Absolute, out Uri uri))
			{
				port = uri.IsDefaultPort ? UseDefaultPort : uri.Port;
				return uri.DnsSafeHost;
			}
			else
			{
				port = UseDefaultPort;
				return null;
			}
		}

		#endregion Private Methods

		#region Static Methods

		/// <summary>
		/// Returns null for empty or unparseable input; WAURL stays unset.
		/// </summary>
		public static ServerAdapter CreateFromName(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			int port;
			string server = ParseHostName(name, out port);
			if (string.IsNullOrEmpty(server))
			{
				return null;
			}
			ServerAdapter info = new ServerAdapter();
			info.Port = port;
			info.ServerName = server;
			return info;
		}

		public static ServerAdapter CreateFromUrl(string strUrl)
		{
			if (string.IsNullOrEmpty(strUrl))
				return null;

			ServerAdapter info = new ServerAdapter();
			if (Uri.TryCreate(strUrl, UriKind.Absolute, out Uri uri))
			{
				StringBuilder sb = new StringBuilder();
				sb.Append(uri.GetComponents(UriComponents.SchemeAndServer, UriFormat.Unescaped));
				foreach (string seg in uri.Segments)
				{
					if (seg.Contains('.'))
						break;
					sb.Append(seg);
				}
				info.WAURL = sb.ToString();
			}
			else
			{
				info.WAURL = strUrl;
			}

			return info;
		}

		#endregion Static Methods

		#region Public Properties

		public string ServerName { get; set; }
		public int Port { get; set; }
		public bool SSLPreferred { get; set; }
		public string WAURL { get; set; }

		#endregion Public Properties

		#region Public Methods

		/// <summary>
		/// Adds a trailing slash before appending the service path, and the repo query only when a
		/// name is given. An empty WAURL gives "".
		/// </summary>
		public string GetWAServiceUrl(string repoName)
		{
			string waUrl = WAURL;
			if (string.IsNullOrEmpty(waUrl))
			{
				return string.Empty;
			}
			else if (!waUrl.EndsWith("/"))
			{
				waUrl += "/";
			}
			if (!string.IsNullOrEmpty(repoName))
				return string.Format("{0}App_Services/OfficeIntegrationService.asmx?repo={1}", waUrl, repoName);

			return string.Format("{0}App_Services/OfficeIntegrationService.asmx", waUrl);
		}

		public override string ToString()
		{
			return ServerName;
		}

		#endregion Public Methods
	}
}
