/*
 * Holds one repository connection profile (server name, web access URL, cloud account,
 * authentication flags and saved sign-in data) and keeps it in the current user's registry.
 * Register writes the profile under the plugin's IPDatabase key and, when asked, the sign-in data
 * under ServerList; Unregister marks the profile invalid and deletes that sign-in data.
 * GetRepositoryAdaptersFromLocalRegistry merges the plugin's own entries with a desktop client's
 * entries, keeping the plugin entry when both hold the same name. It then keeps only valid
 * profiles and drops the web-access copy of a cloud repository that is also known without one.
 * Equality, and so every Contains, IndexOf and Remove on these lists, compares Name only, ignoring
 * case.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Obnevio.OfficePlugin.Base.Utility;

using Microsoft.Win32;

namespace Obnevio.OfficePlugin.Connector.LFSOWrapper
{
	public sealed class RepositoryAdapter : IEquatable<RepositoryAdapter>
	{
		#region Private Members & Methods

		/// <summary>
		/// IsAuthMode matches these member names, ignoring case, against the client's AuthMode
		/// registry string, so their spelling matters and their numeric values do not.
		/// </summary>
		private enum AuthMode
		{
			Cloud,
			LFDS,
			Password,
			WinAuth
		}

		private string serverName = string.Empty;
		private string displayName = string.Empty;
		private string defaultUserName = string.Empty;
		private string waUrl = string.Empty;
		private string cloudAccountId = string.Empty;
		/// <summary>
		/// The UseWindows and UseLFDS setters keep these two flags from both being true: setting
		/// either one to true clears the other.
		/// </summary>
		private bool _UseWindows = false;
		private bool _UseLFDS = false;

		private const string Reg_IPDatabase = @"Software\Obnevio\LFOfficePlugin\Profile\IPDatabase";
		private const string Reg_Client8_Profile = @"Software\Obnevio\Client8\Profile";
		private const string Reg_Client8_Profile_Settings = @"Software\Obnevio\Client8\Profile\Settings";
		private const string Reg_Client_IPDatabase = @"Software\Obnevio\Client8\Profile\IPDatabase";
		private const string Reg_OP_IPLogInfo = @"Software\Obnevio\LFOfficePlugin\ServerList";

		/// <summary>
		/// Sets IsCloud directly from the argument rather than deriving it from a cloud account id.
		/// </summary>
		private static RepositoryAdapter Create(string waUrl, string name, bool isCloud)
		{
			return new RepositoryAdapter()
			{
				WAURL = waUrl,
				Name = name,
				IsCloud = isCloud
			};
		}

		#endregion Private Members & Methods

		#region Constructors

		public RepositoryAdapter()
		{
		}

		/// <summary>
		/// A non-empty account id also sets IsCloud through the CloudAccountId setter. The display
		/// name goes straight into the field, so an empty name still makes DisplayName fall back to
		/// Name.
		/// </summary>
		public static RepositoryAdapter FromCloudAccountId(string accountId, string repoDisplayName)
		{
			return new RepositoryAdapter()
			{
				CloudAccountId = accountId,
				displayName = repoDisplayName
			};
		}

		public static RepositoryAdapter Create(ServerAdapter server, string name, bool ssl)
		{
			if (string.IsNullOrEmpty(server.WAURL))
			{
				return new RepositoryAdapter()
				{
					DefaultUserName = "",
					IsSecure = ssl,
					Name = name,
					Port = server.Port,
					ServerName = server.ServerName
				};
			}
			else
			{
				RepositoryAdapter repo = new RepositoryAdapter();
				repo.WAURL = server.GetWAServiceUrl(name);
				repo.Name = name;
				return repo;
			}
		}

		#endregion Constructors

		#region Public Properties

		public string CloudAccountId
		{
			get { return cloudAccountId; }
			// Clearing the account id leaves IsCloud as it was; only a non-empty id switches it
			// on.
			set
			{
				cloudAccountId = value;
				if (!string.IsNullOrEmpty(cloudAccountId))
				{
					IsCloud = true;
				}
			}
		}

		public string Name { get; set; } = string.Empty;

		public string ServerName
		{
			get { return serverName ?? string.Empty; }
			set { serverName = value; }
		}

		public string DisplayName
		{
			get { return string.IsNullOrEmpty(displayName) ? Name : displayName; }
			set { displayName = value; }
		}

		public string DisplayNameFull
		{
			get
			{
				string repoNameFull = DisplayName;

				// A whitespace-only DisplayName falls back to Name. A cloud profile gets the
				// result of IOUtil.TryGetRepoId on ServerName appended in parentheses, as in
				// "Sales (<id>)".
				if (string.IsNullOrWhiteSpace(repoNameFull))
				{
					repoNameFull = Name;
				}
				else if (IsCloud)
				{
					repoNameFull += " (" + IOUtil.TryGetRepoId(ServerName, out string cloudRegion) + ")";
				}

				return repoNameFull;
			}
		}

		public bool IsSecure { get; set; }

		public int Port { get; set; }

		public bool UseDefaultRepository { get; set; }

		public string DefaultUserName
		{
			get { return defaultUserName ?? string.Empty; }
			set { defaultUserName = value; }
		}

		public bool UseWindows
		{
			get { return _UseWindows; }
			set
			{
				_UseWindows = value;
				if (_UseWindows)
					_UseLFDS = false;
			}
		}

		public bool UseLFDS
		{
			get { return _UseLFDS; }
			set
			{
				_UseLFDS = value;
				if (_UseLFDS)
					_UseWindows = false;
			}
		}

		public string EncryptedPassword { get; set; } = string.Empty;

		public string WAURL
		{
			get { return waUrl ?? string.Empty; }
			set { waUrl = value; }
		}

		public bool IsCloud { get; set; }

		public string CloudSignoutUrl { get; set; }

		public string SharingKey { get; set; }

		public bool AutoLogin { get; set; }

		public int ProcessId { get; set; }

		/// <summary>
		/// Requires both a web access URL and a repository name; GetWebServer returns "" when
		/// either is missing.
		/// </summary>
		public bool IsWeb
		{
			get
			{
				bool nameIsValid = !string.IsNullOrEmpty(WAURL) && !string.IsNullOrEmpty(Name);
				return nameIsValid;
			}
		}

		public bool ViewMode { get; set; }

		#endregion Public Properties

		#region Public Methods

		/// <summary>
		/// The checks run in order and the first match wins: a cloud account id, a ProcessId above
		/// zero, WAURL with Name, ServerName with Name, or ServerName with UseDefaultRepository. If
		/// none matches, the profile is dropped by RemoveDuplicates and skipped by LoadLogInfo and
		/// SaveLogInfo.
		/// </summary>
		public bool IsValidRepository()
		{
			if (!string.IsNullOrEmpty(cloudAccountId))
			{
				return true;
			}
			if (ProcessId > 0)
			{
				return true;
			}
			if (!string.IsNullOrEmpty(WAURL) && !string.IsNullOrEmpty(Name)) // Web Server available
			{
				return true;
			}
			if (!string.IsNullOrEmpty(ServerName) && !string.IsNullOrEmpty(Name)) // Local Server specified
			{
				return true;
			}
			if (!string.IsNullOrEmpty(ServerName) && UseDefaultRepository) // Local Server, default Repository with Windows Credentials.
			{
				return true;
			}
			return false;
		}

		public string GetWebServer()
		{
			if (!IsWeb)
				return "";
			string OfficePluginService = "App_Services/OfficeIntegrationService.asmx";
			string WAUrl = WAURL;
			if (WAUrl.Contains('?'))
				WAUrl = WAUrl.Split('?')[0];
			return WAURL.Substring(0, WAUrl.Length - OfficePluginService.Length);
		}

		/// <summary>
		/// Compares only Name, using the invariant culture and ignoring case, so two profiles for
		/// different servers that share a name count as equal.
		/// </summary>
		public bool Equals(RepositoryAdapter other)
		{
			if (other == null)
				return false;
			return Name.Equals(other.Name, StringComparison.InvariantCultureIgnoreCase);
		}

		public override string ToString()
		{
			return Name;
		}

		#endregion Public Methods

		#region Registry Methods

		private const string Reg_OP_Valid = "IsValid";
		private const string Reg_OP_Port = "Port";
		private const string Reg_OP_UseSSL = "UseSSL";
		private const string Reg_OP_UserName = "UserName";
		private const string Reg_OP_CloudAccountId = "AccountId";
		private const string Reg_OP_CloudSignout = "CloudSignout";
		private const string Reg_OP_UseLFDS = "UseLfdsAuth";
		private const string Reg_OP_UseWindows = "UseWindowsAuth";
		private const string Reg_OP_DisplayName = "DisplayName";
		private const string Reg_OP_Cloud = "Cloud";
		private const string Reg_OP_WAUrl = "WAURL";
		private const string Reg_OP_AuthMode = "AuthMode";

		/// <summary>
		/// Opens the key, or creates it if missing, at IPDatabase\&lt;Name&gt;. The server name is
		/// stored in a value named after the repository itself, which GetOPRepositories reads back
		/// the same way. IsValid is set to 1. No password is written here; saveLogInfo adds the
		/// ServerList entry through SaveLogInfo. The key is closed even if a write throws.
		/// </summary>
		public void Register(bool saveLogInfo)
		{
			RegistryKey rConnKey = null;
			string ipDBKey = $@"{Reg_IPDatabase}\{Name}";
			try
			{
				rConnKey = Registry.CurrentUser.CreateSubKey(ipDBKey, RegistryKeyPermissionCheck.ReadWriteSubTree);
				rConnKey.SetValue(Name, ServerName, RegistryValueKind.String);
				rConnKey.SetValue(Reg_OP_DisplayName, DisplayName, RegistryValueKind.String);
				rConnKey.SetValue(Reg_OP_CloudAccountId, CloudAccountId ?? "", RegistryValueKind.String);
				rConnKey.SetValue(Reg_OP_Port, Port, RegistryValueKind.DWord);
				rConnKey.SetValue(Reg_OP_UseSSL, IsSecure ? "Yes" : "No", RegistryValueKind.String);
				rConnKey.SetValue(Reg_OP_UseLFDS, UseLFDS ? "Yes" : "No", RegistryValueKind.String);
				rConnKey.SetValue(Reg_OP_UseWindows, UseWindows ? "Yes" : "No", RegistryValueKind.String);
				rConnKey.SetValue(Reg_OP_Cloud, IsCloud ? "Yes" : "No", RegistryValueKind.String);
				rConnKey.SetValue(Reg_OP_UserName, DefaultUserName, RegistryValueKind.String);
				rConnKey.SetValue(Reg_OP_WAUrl, WAURL, RegistryValueKind.String);
				rConnKey.SetValue(Reg_OP_Valid, 1, RegistryValueKind.DWord);
				rConnKey.SetValue(Reg_OP_CloudSignout, string.IsNullOrEmpty(CloudSignoutUrl) ? "" : CloudSignoutUrl, RegistryValueKind.String);
				if (saveLogInfo)
					SaveLogInfo();
			}
			finally
			{
				if (rConnKey != null)
				{
					rConnKey.Close();
				}
			}
		}

		/// <summary>
		/// Keeps the IPDatabase entry but sets IsValid to 0, so GetOPRepositories skips it later.
		/// Display name, account id, port, cloud flag and sign-out URL are left as they are.
		/// DeleteLogInfo runs in the finally block, so the saved sign-in data is removed and the
		/// in-memory password cleared even if a write fails.
		/// </summary>
		public void Unregister()
		{
			RegistryKey rConnKey = null;
			string ipDBKey = $@"{Reg_IPDatabase}\{Name}";
			try
			{
				rConnKey = Registry.CurrentUser.CreateSubKey(ipDBKey, RegistryKeyPermissionCheck.ReadWriteSubTree);
				rConnKey.SetValue(Name, ServerName, RegistryValueKind.String);
				rConnKey.SetValue(Reg_OP_UseSSL, IsSecure ? "Yes" : "No", RegistryValueKind.String);
				rConnKey.SetValue(Reg_OP_UseLFDS, UseLFDS ? "Yes" : "No", RegistryValueKind.String);
				rConnKey.SetValue(Reg_OP_UseWindows, UseWindows ? "Yes" : "No", RegistryValueKind.String);
				rConnKey.SetValue(Reg_OP_UserName, DefaultUserName, RegistryValueKind.String);
				rConnKey.SetValue(Reg_OP_WAUrl, WAURL, RegistryValueKind.String);
				rConnKey.SetValue(Reg_OP_Valid, 0, RegistryValueKind.DWord);
			}
			finally
			{
				if (rConnKey != null)
				{
					rConnKey.Close();
				}
				DeleteLogInfo();
			}
		}

		private const string Reg_OP_LogInfo_User = "UserName";
		private const string Reg_OP_LogInfo_Pwd = "Password";
		private const string Reg_OP_LogInfo_UseLFDS = "UseLfdsAuth";
		private const string Reg_OP_LogInfo_UseWin = "UseAuthentication";
		private const string Reg_OP_LogInfo_AutoLogin = "AutoLogin";

		/// <summary>
		/// Each value name under the client's IPDatabase key is a repository name, and its data is
		/// the server name. The per-repository settings key is the repository name with "Settings"
		/// appended and no separator, as in "MainSettings". Entries without that key are skipped. A
		/// name already in the list, ignoring case, keeps its first entry.
		/// </summary>
		public static List<RepositoryAdapter> GetClientRepositories()
		{
			List<RepositoryAdapter> repositories = new List<RepositoryAdapter>();

			using (RegistryKey clientInfoKey = Registry.CurrentUser.OpenSubKey(Reg_Client_IPDatabase))
			{
				if (clientInfoKey == null)
				{
					return repositories;
				}
				foreach (string repoName in clientInfoKey.GetValueNames())
				{
					if (string.IsNullOrWhiteSpace(repoName))
					{
						continue;
					}
					RepositoryAdapter repository = new RepositoryAdapter();
					repository.ServerName = Convert.ToString(clientInfoKey.GetValue(repoName, ""));
					repository.Name = repoName;
					string regPath = Reg_Client8_Profile + "\\" + repoName + "Settings";
					using (RegistryKey repositoryKey = Registry.CurrentUser.OpenSubKey(regPath))
					{
						if (repositoryKey == null)
						{
							continue;
						}

						string authMode = Convert.ToString(repositoryKey.GetValue(Reg_OP_AuthMode));
						repository.DefaultUserName = Convert.ToString(repositoryKey.GetValue(Reg_OP_UserName, ""));
						repository.IsCloud = IsAuthMode(authMode, AuthMode.Cloud);
						// Cloud profiles are always treated as secure; other profiles go through
						// the four-key SSL lookup.
						repository.IsSecure = repository.IsCloud || CheckSSLOfRepository(repository.ServerName, repository.Name);
						// Windows authentication is decided first and never applies to cloud
						// profiles. LFDS is then allowed only when neither cloud nor Windows
						// applies, so at most one of the two ends up true.
						repository.UseWindows =
							!repository.IsCloud && (ConvertToBool(Convert.ToString(repositoryKey.GetValue(Reg_OP_UseWindows, "No"))) || IsAuthMode(authMode, AuthMode.WinAuth));
						repository.UseLFDS =
							!repository.IsCloud && !repository.UseWindows && (ConvertToBool(Convert.ToString(repositoryKey.GetValue(Reg_OP_UseLFDS, "No"))) || IsAuthMode(authMode, AuthMode.LFDS));
						using (RegistryKey clientSettingsKey = Registry.CurrentUser.OpenSubKey(Reg_Client8_Profile_Settings))
						{
							if (clientSettingsKey != null)
							{
								// The account id is looked up by the name part before the first
								// dot, so "r123.eu" reads "CloudCustomer-r123". A non-empty id
								// here also sets IsCloud, even when AuthMode was not Cloud.
								string repoPrefix = repoName.Split('.')[0];
								repository.DisplayName = Convert.ToString(clientSettingsKey.GetValue(Reg_OP_DisplayName + repoName, ""));
								repository.CloudAccountId = Convert.ToString(clientSettingsKey.GetValue("CloudCustomer-" + repoPrefix, ""));
							}
							else
							{
								repository.DisplayName = "";
								repository.CloudAccountId = "";
							}
						}
						if (!repositories.Contains(repository))
						{
							repositories.Add(repository);
						}
					}
				}
			}
			return repositories;
		}

		/// <summary>
		/// Returns false for a null registry string.
		/// </summary>
		private static bool IsAuthMode(string str, AuthMode authMode)
		{
			string authModeName = Enum.GetName(typeof(AuthMode), authMode);
			return str != null && authModeName != null && string.Compare(str, authModeName, true) == 0;
		}

		/// <summary>
		/// Plugin entries are added first, so for a name found in both sources the plugin entry is
		/// kept and the client entry is dropped.
		/// </summary>
		public static List<RepositoryAdapter> GetRepositoryAdaptersFromLocalRegistry()
		{
			List<RepositoryAdapter> result = new List<RepositoryAdapter>();
			List<RepositoryAdapter> opRepos = GetOPRepositories();
			List<RepositoryAdapter> clientRepos = GetClientRepositories();
			result.AddRange(opRepos);
			foreach (RepositoryAdapter repo in clientRepos)
			{
				if (!result.Contains(repo))
					result.Add(repo);
			}

			result = RemoveDuplicates(result);

			return result;
		}

		/// <summary>
		/// Filters out invalid profiles, then compares each pair of cloud profiles by the name part
		/// before the first dot, case-sensitively. When two match, the first one is removed if it
		/// has a WAURL; otherwise the second is removed if it has one. If neither has a WAURL, both
		/// stay. For example, "acme.eu" with a WAURL and "acme" without: "acme.eu" goes. Removals
		/// wait until after the loops so the indices stay stable.
		/// </summary>
		private static List<RepositoryAdapter> RemoveDuplicates(List<RepositoryAdapter> allLocalRepos)
		{
			allLocalRepos = allLocalRepos.Distinct().Where(r => r.IsValidRepository()).ToList();
			var reposToRemove = new List<RepositoryAdapter>();
			for (int i = 0; i < allLocalRepos.Count; ++i)
			{
				var repo1 = allLocalRepos[i];
				if (!repo1.IsCloud)
					continue;
				for (int j = i + 1; j < allLocalRepos.Count; ++j)
				{
					var repo2 = allLocalRepos[j];
					if (!repo2.IsCloud)
						continue;

					if (string.Compare(repo1.Name?.Split('.')[0], repo2.Name?.Split('.')[0]) == 0)
					{
						if (!string.IsNullOrWhiteSpace(repo1.WAURL))
							reposToRemove.Add(repo1);
						else if (!string.IsNullOrWhiteSpace(repo2.WAURL))
							reposToRemove.Add(repo2);
					}
				}
			}

			foreach (var invalidRepo in reposToRemove)
				allLocalRepos.Remove(invalidRepo);

			return allLocalRepos;
		}

		/// <summary>
		/// Reads ServerList\&lt;Name&gt;. A missing key leaves the current values unchanged.
		/// </summary>
		public void LoadLogInfo()
		{
			if (!IsValidRepository())
				return;

			string regPath = Reg_OP_IPLogInfo + @"\{0}";
			regPath = string.Format(regPath, Name);
			LoadLogInfoByKey(regPath);
		}

		/// <summary>
		/// Passing false means a missing key does not throw. EncryptedPassword and AutoLogin are
		/// cleared in finally, so they are reset even when the delete fails.
		/// </summary>
		public void DeleteLogInfo()
		{
			string regPath = Reg_OP_IPLogInfo + @"\{0}";
			regPath = string.Format(regPath, Name);
			RegistryKey rServerListKey = null;
			try
			{
				Registry.CurrentUser.DeleteSubKey(regPath, false);
			}
			finally
			{
				if (rServerListKey != null)
					rServerListKey.Close();
				this.EncryptedPassword = string.Empty;
				this.AutoLogin = false;
			}
		}

		/// <summary>
		/// Returns null when the repository key is missing, and an empty string when the key exists
		/// without a sign-out value, because Convert.ToString maps a null object to "".
		/// </summary>
		public static string GetCloudSignoutUrl(string repositoryName)
		{
			using (RegistryKey rConnKey =
				Registry.CurrentUser.OpenSubKey($@"{Reg_IPDatabase}\{repositoryName}"))
			{
				if (rConnKey == null)
					return null;
				return Convert.ToString(rConnKey.GetValue(Reg_OP_CloudSignout, null));
			}
		}

		private void SaveLogInfo()
		{
			if (!IsValidRepository())
				return;

			string regPath = null;

			regPath = Reg_OP_IPLogInfo + @"\{0}";
			regPath = string.Format(regPath, Name);
			SaveLogInfoByKey(regPath);
		}

		/// <summary>
		/// The password is stored only when AutoLogin is on; otherwise "" overwrites any earlier
		/// one. The Windows flag is stored here under "UseAuthentication", not the "UseWindowsAuth"
		/// name used in IPDatabase.
		/// </summary>
		private void SaveLogInfoByKey(string key)
		{
			if (key == null)
				return;
			using (RegistryKey rConnKey = Registry.CurrentUser.CreateSubKey(key, RegistryKeyPermissionCheck.ReadWriteSubTree))
			{
				if (rConnKey == null)
				{
					return;
				}

				rConnKey.SetValue(Reg_OP_LogInfo_User, DefaultUserName, RegistryValueKind.String);
				rConnKey.SetValue(Reg_OP_LogInfo_Pwd, AutoLogin ? EncryptedPassword : "", RegistryValueKind.String);
				rConnKey.SetValue(Reg_OP_LogInfo_UseLFDS, UseLFDS ? "Yes" : "No", RegistryValueKind.String);
				rConnKey.SetValue(Reg_OP_LogInfo_UseWin, UseWindows ? "Yes" : "No", RegistryValueKind.String);
				rConnKey.SetValue(Reg_OP_LogInfo_AutoLogin, AutoLogin ? "Yes" : "No", RegistryValueKind.String);
			}
		}

		/// <summary>
		/// UseLFDS is set before UseWindows, so if both values say "Yes", the UseWindows setter
		/// clears LFDS and Windows authentication wins.
		/// </summary>
		private void LoadLogInfoByKey(string key)
		{
			if (key == null)
				return;
			using (RegistryKey rConnKey = Registry.CurrentUser.OpenSubKey(key))
			{
				if (rConnKey == null)
					return;

				DefaultUserName = Convert.ToString(rConnKey.GetValue(Reg_OP_LogInfo_User, ""));
				EncryptedPassword = Convert.ToString(rConnKey.GetValue(Reg_OP_LogInfo_Pwd, ""));
				UseLFDS = ConvertToBool(Convert.ToString(rConnKey.GetValue(Reg_OP_LogInfo_UseLFDS, "No")));
				UseWindows = ConvertToBool(Convert.ToString(rConnKey.GetValue(Reg_OP_LogInfo_UseWin, "No")));
				AutoLogin = ConvertToBool(Convert.ToString(rConnKey.GetValue(Reg_OP_LogInfo_AutoLogin, "No")));
			}
		}

		/// <summary>
		/// Enumerates the subkeys under the plugin's IPDatabase key; each subkey name is a
		/// repository name. A subkey with no IsValid value counts as valid. Entries marked 0 by
		/// Unregister are skipped.
		/// </summary>
		private static List<RepositoryAdapter> GetOPRepositories()
		{
			List<RepositoryAdapter> repositories = new List<RepositoryAdapter>();
			using (RegistryKey ipDBKey = Registry.CurrentUser.OpenSubKey(Reg_IPDatabase))
			{
				if (ipDBKey == null)
				{
					return repositories;
				}
				foreach (string repoName in ipDBKey.GetSubKeyNames())
				{
					RepositoryAdapter repository = new RepositoryAdapter();
					repository.Name = repoName;
					using (RegistryKey repositoryKey = ipDBKey.OpenSubKey(repoName))
					{
						if (repositoryKey == null)
						{
							continue;
						}
						// IsValid is written as a DWORD, which GetValue returns as an int, so the
						// cast succeeds for values written by Register.
						int valid = (int)repositoryKey.GetValue(Reg_OP_Valid, 1);

						if (valid <= 0)
							continue;

						repository.ServerName = Convert.ToString(repositoryKey.GetValue(repoName, ""));
						repository.CloudAccountId = Convert.ToString(repositoryKey.GetValue(Reg_OP_CloudAccountId, ""));
						repository.DisplayName = Convert.ToString(repositoryKey.GetValue(Reg_OP_DisplayName, ""));
						repository.Port = Convert.ToInt32(repositoryKey.GetValue(Reg_OP_Port, "0"));
						repository.DefaultUserName = Convert.ToString(repositoryKey.GetValue(Reg_OP_UserName, ""));
						repository.UseLFDS = ConvertToBool(Convert.ToString(repositoryKey.GetValue(Reg_OP_UseLFDS, "No")));
						repository.UseWindows = ConvertToBool(Convert.ToString(repositoryKey.GetValue(Reg_OP_UseWindows, "No")));
						// Runs after CloudAccountId, so a stored "No" turns IsCloud back off even
						// when an account id was just set.
						repository.IsCloud = ConvertToBool(Convert.ToString(repositoryKey.GetValue(Reg_OP_Cloud, "No")));
						repository.CloudSignoutUrl = Convert.ToString(repositoryKey.GetValue(Reg_OP_CloudSignout, ""));
						repository.WAURL = Convert.ToString(repositoryKey.GetValue(Reg_OP_WAUrl, ""));
						// Adds the repository query when missing, turning
						// ".../OfficeIntegrationService.asmx" into
						// ".../OfficeIntegrationService.asmx?repo=Main" for a repository named
						// "Main".
						if (!string.IsNullOrEmpty(repository.WAURL) && !repository.WAURL.Contains('?'))
							repository.WAURL = $"{repository.WAURL}?repo={repository.Name}";

						repository.IsSecure = CheckSSLOfRepository(repository.ServerName, repository.Name);
						// Runs last, so any ServerList entry overrides the user name and
						// authentication flags just read from IPDatabase.
						repository.LoadLogInfo();
					}
					if (repositories.IndexOf(repository) == -1)
						repositories.Add(repository);
				}
			}
			return repositories;
		}

		/// <summary>
		/// Returns true when the first character is y, Y, t, T or 1, or when the whole string is
		/// "-1". For example, "Yes" gives true, "No" and "0" give false, and null or "" give false.
		/// </summary>
		private static bool ConvertToBool(string v)
		{
			char? i = v?.FirstOrDefault();
			return (i.HasValue && (i.Value == 'y' || i.Value == 'Y' || i.Value == 't' || i.Value == 'T' || i.Value == '1' || v == "-1"));
		}

		/// <summary>
		/// Tries four keys in order and returns true at the first UseSSL that reads as true:
		/// machine-wide client settings, the user's client settings, the plugin's IPDatabase entry,
		/// and the client's per-repository settings. A "Yes" in either of the first two makes every
		/// repository secure.
		/// </summary>
		internal static bool CheckSSLOfRepository(string server, string repository)
		{
			if (CheckSSLOfRepository(@"Software\Obnevio\Client8\Profile\Settings", false, server, repository))
			{
				return true;
			}

			if (CheckSSLOfRepository(@"Software\Obnevio\Client8\Profile\Settings", true, server, repository))
			{
				return true;
			}

			if (CheckSSLOfRepository(@"Software\Obnevio\LFOfficePlugin\Profile\IPDatabase\" + repository, true, server, repository))
			{
				return true;
			}

			if (CheckSSLOfRepository(@"Software\Obnevio\Client8\Profile\" + repository + @"Settings", true, server, repository))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Opens the key read-only. A missing key, or a missing value that defaults to "No", gives
		/// false.
		/// </summary>
		private static bool CheckSSLOfRepository(string key, bool currentUser, string server, string repository)
		{
			using (RegistryKey rConnKey = currentUser ? Registry.CurrentUser.OpenSubKey(key, false) : Registry.LocalMachine.OpenSubKey(key, false))
			{
				if (rConnKey == null)
				{
					return false;
				}
				return ConvertToBool(Convert.ToString(rConnKey.GetValue(Reg_OP_UseSSL, "No")));
			}
		}

		#endregion Registry Methods
	}
}
