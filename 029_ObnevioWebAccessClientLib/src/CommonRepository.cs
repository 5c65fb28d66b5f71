using System;

namespace Obnevio.WebAccess.ClientLib
{
	/// <summary>
	/// Defines a Obnevio repository and agent server.
	/// </summary>
	public sealed class CommonRepository : IEquatable<CommonRepository>
	{
		/// <summary>
		/// Gets or sets the server name.
		/// </summary>
		/// <value>The server name.</value>
		public string ServerName { get; set; } = string.Empty;

		/// <summary>
		/// Gets or sets the default repository name.
		/// </summary>
		/// <value>The default repository name.</value>
		public string Name { get; set; } = string.Empty;

		/// <summary>
		///   <para>Gets or sets a value indicating whether to connect to the server with SSL.</para>
		/// </summary>
		/// <value><c>true</c> if connect with SSL; otherwise, <c>false</c>.</value>
		public bool IsSecure { get; set; }

		/// <summary>
		/// Gets or sets the server TCP port number.
		/// </summary>
		/// <value>The server TCP port number.</value>
		public int Port { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether to use the server's default repository.
		/// </summary>
		/// <value><c>true</c> if the default repository is used; otherwise, <c>false</c>.</value>
		public bool UseDefaultRepository { get; set; }

		/// <summary>
		/// Gets or sets the default user name.
		/// </summary>
		/// <value>The default user name.</value>
		public string DefaultUserName { get; set; } = string.Empty;

		/// <summary>
		///   <para>Gets or sets a value indicating whether to use windows authentication.</para>
		/// </summary>
		/// <value><c>true</c> if use windows authentication; otherwise, <c>false</c>.</value>
		public bool UseWindows { get; set; }

		/// <summary>
		/// Gets or sets the encrypted password that will be automatically entered for the user.
		/// </summary>
		/// <value>The encrypted password.</value>
		public string EncryptedPassword { get; set; } = string.Empty;

		/// <summary>
		/// Gets or sets the Web Access URL.
		/// </summary>
		/// <value>The Web Access URL.</value>
		public string WAURL
		{
			get
			{
				// Never returns null, so callers can take Length or Substring without a null
				// check.
				return waUrl ?? string.Empty;
			}
			set
			{
				waUrl = value;
			}
		}

		private string waUrl = string.Empty;

		/// <summary>
		/// Gets or sets the repository sharing key.
		/// </summary>
		/// <value>The repository sharing key.</value>
		public string SharingKey { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether to automatically login.
		/// </summary>
		/// <value><c>true</c> if auto login; otherwise, <c>false</c>.</value>
		/// <remarks>This property is only used in the Desktop Add-In.</remarks>
		public bool AutoLogin { get; set; }

		/// <summary>
		/// Gets or sets the process ID, if the repository in question was made during a record session. Records the ID of the process that has the session open. 
		/// </summary>
		/// <value>The process id.</value>
		public int ProcessId { get; set; }

		/// <summary>
		/// Gets a value indicating whether this <see cref="CommonRepository"/> is for Web Access.
		/// A repository is for Web Access if the WAUrl and Name properties are not empty strings.
		/// </summary>
		/// <value><c>true</c> if web; otherwise, <c>false</c>.</value>
		public bool IsWeb
		{
			get
			{
				// Same test as the WAURL and Name branch of IsValidRepository; GetWebServer relies
				// on it before cutting WAURL.
				if (!string.IsNullOrEmpty(WAURL) && !string.IsNullOrEmpty(Name))
				{
					return true;
				}

				return false;
			}
		}

		/// <summary>
		///   <para>Gets or sets a value indicating whether client should be used in View Mode.</para>
		/// </summary>
		/// <value><c>true</c> if View Mode is supported; otherwise, <c>false</c>.</value>
		public bool ViewMode { get; set; }

		/// <summary>
		/// Determines whether this instance of <see cref="CommonRepository"/> is valid.
		/// A repository is valid if it has a positive ProcessId, a non-empty WAURL and Name, or ServerName and Name, or ServerName and UseDefaultRepository properties.
		/// </summary>
		/// <returns><c>true</c> if is valid repository, <c>false</c> otherwise.</returns>
		public bool IsValidRepository()
		{
			// Checks run in order and the first match wins; a positive ProcessId alone makes the
			// repository valid, whatever the other settings hold.
			if (ProcessId > 0)
			{
				return true;
			}

			if (!string.IsNullOrEmpty(WAURL) && !string.IsNullOrEmpty(Name))
			{
				return true;
			}

			if (!string.IsNullOrEmpty(ServerName) && !string.IsNullOrEmpty(Name))
			{
				return true;
			}

			// A server with no Name is accepted only when UseDefaultRepository is set.
			if (!string.IsNullOrEmpty(ServerName) && UseDefaultRepository)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns the web server: the Web Access URL without the trailing service path, otherwise returns an empty string ("").
		/// </summary>
		/// <returns>The web server.</returns>
		/// <remarks>Example: if the Web Access URL is https://server.example/WebLink/App_Services/OfficeIntegrationService.asmx, then the web server is https://server.example/WebLink/.</remarks>
		public string GetWebServer()
		{
			if (!IsWeb)
			{
				return "";
			}

			// The service path is removed only when WAURL ends with it; a URL without it is
			// already the web server and is returned unchanged.
			string crossPlatformWebSeviceMethod = "App_Services/OfficeIntegrationService.asmx";
			if (!WAURL.EndsWith(crossPlatformWebSeviceMethod, StringComparison.OrdinalIgnoreCase))
			{
				return WAURL;
			}

			return WAURL.Substring(0, WAURL.Length - crossPlatformWebSeviceMethod.Length);
		}

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>CommonRepository.</returns>
		public CommonRepository Clone()
		{
			// Every setting is copied, so the clone answers IsValidRepository as this instance does.
			return new CommonRepository
			{
				ServerName = ServerName,
				Name = Name,
				IsSecure = IsSecure,
				Port = Port,
				DefaultUserName = DefaultUserName,
				UseWindows = UseWindows,
				waUrl = waUrl,
				AutoLogin = AutoLogin,
				EncryptedPassword = EncryptedPassword,
				UseDefaultRepository = UseDefaultRepository,
				SharingKey = SharingKey,
				ProcessId = ProcessId,
				ViewMode = ViewMode
			};
		}

		/// <summary>
		/// Determines if this instance of CommonRepository is equal to another object of CommonRepository object by comparing their Name.
		/// </summary>
		/// <param name="other">Another instance of the commonRepository object.</param>
		/// <returns>Is Equal.</returns>
		public bool Equals(CommonRepository other)
		{
			if (other == null)
			{
				return false;
			}

			// Equality is by Name alone, ignoring case and culture, so two repositories on
			// different servers with the same name compare equal. Throws if this instance's Name
			// was set to null.
			return Name.Equals(other.Name, StringComparison.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// Returns the repository name.
		/// </summary>
		/// <returns>Repository name.</returns>
		public override string ToString()
		{
			return Name;
		}
	}
}
