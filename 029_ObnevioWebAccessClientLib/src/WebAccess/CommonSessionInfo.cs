namespace Obnevio.WebAccess.ClientLib.WebAccess
{
	/// <summary>
	/// Defines methods and properties for Obnevio client logons across all clients.
	/// </summary>
	internal class CommonSessionInfo
	{
		/// <summary>
		/// Gets or sets the repository user's privileges.
		/// </summary>
		/// <value>The repository user's privileges.</value>
		public int Privileges { get; set; }

		/// <summary>
		/// Gets or sets the low level rights for repository operations that can be
		/// applied to repository users.
		/// </summary>
		/// <value>The low level rights for repository operations ot can be applied to
		/// repository users.</value>
		public int FeatureRights { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the repository user is a read only user.
		/// </summary>
		/// <value><c>true</c> if read only; otherwise, <c>false</c>.</value>
		public bool ReadOnly { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the repository user can share data.
		/// </summary>
		/// <value><c>true</c> if the repository user share data; otherwise, <c>false</c>.</value>
		public bool Shared { get; set; }

		/// <summary>
		/// Gets or sets the repository user's security class types that are required
		/// for an audit trail.
		/// </summary>
		/// <value>The repository user's security class types that are required
		/// for an audit trail.</value>
		public int AuditClasses { get; set; }

		/// <summary>
		/// Gets or sets the repository user name.
		/// </summary>
		/// <value>The repository user name.</value>
		public string UserName { get; set; }

		/// <summary>
		/// Gets or sets the repository user ID.
		/// </summary>
		/// <value>The repository user ID.</value>
		public string UserSid { get; set; }

		/// <summary>
		/// Gets or sets the server name.
		/// </summary>
		/// <value>The server name.</value>
		public string ServerName { get; set; }

		/// <summary>
		/// Gets or sets the agent server port.
		/// </summary>
		/// <value>The agent server port.</value>
		public int Port { get; set; }

		/// <summary>
		/// Gets or sets the Web Access version.
		/// </summary>
		/// <value>The Web Access version.</value>
		public string WAVersion { get; set; }

		/// <summary>
		/// Gets or sets the server's features.
		/// </summary>
		/// <value>The server's features.</value>
		public string[] ServerFeatures { get; set; } = new string[0];

		/// <summary>
		/// Gets or sets a value indicating whether to create a new Web Access server session for each request.
		/// </summary>
		/// <value><c>true</c> if create a new Web Access server session for each request; otherwise, <c>false</c>.</value>
		public bool CreateNewSession { get; set; }

		/// <summary>
		/// Gets or sets the locale name.
		/// </summary>
		/// <value>The locale name.</value>
		public string LocaleName { get; set; }

		/// <summary>
		/// Gets or sets the time zone ID.
		/// </summary>
		/// <value>The time zone ID.</value>
		public string TimeZoneId { get; set; }

		/// <summary>
		/// Gets or sets the calendar type.
		/// </summary>
		/// <value>The calendar type.</value>
		public string CalendarType { get; set; }
	}
}
