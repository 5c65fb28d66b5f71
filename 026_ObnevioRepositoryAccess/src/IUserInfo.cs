using System;
using System.Security.Principal;
using MileVia.Security.Principal;

namespace Obnevio.RepositoryAccess
{
	/// <summary>
	/// Contains a collection of information about the user or group, including all the settings available for the
	/// user in the Repository Configuration dialog.
	/// </summary>
	/// <remarks>
	///	<para>
	///	Instances of <see cref="IUserInfo"/> contain information about the <see cref="User"/>, including its
	/// name, Sid, access rights, privileges, feature rights, volume, and so on. A single
	/// instance is scoped to an individual session. Even if the server notifies
	/// this <see cref="User"/> that information about the <see cref="User"/> has changed, a new <see cref="IUserInfo"/>
	/// object will be created and this object will not change.
	/// </para>
	/// </remarks>
	public interface IUserInfo : IAccountInfo
	{

		/// <summary>
		/// Gets or sets whether the <see cref="User"/> can change her password.
		/// </summary>
		bool CanChangePassword { get; set; }

		/// <summary>
		/// Gets or sets whether the <see cref="User"/> can use her password.
		/// </summary>
		/// <remarks>
		/// If this is <see langword="false"/>, then the <see cref="User"/> cannot login using a password.
		/// </remarks>
		bool CanUsePassword { get;set; }

		/// <summary>
		/// Gets or sets whether the <see cref="User"/> is disabled; disabled users cannot log in.
		/// </summary>
		bool IsDisabled { get; set; }

		/// <summary>
		/// Gets the time the <see cref="User"/> last logged into the Repository.
		/// </summary>
		DateTime LastLogOn { get; }
		
		/// <summary>
		/// Gets the time the <see cref="User"/> last logged into the Repository.
		/// </summary>
		DateTime LastLogOnUtc { get; }

		/// <summary>
		/// Gets the time the <see cref="User"/> last logged out of the Repository.
		/// </summary>
		DateTime LastLogOut { get; }

		/// <summary>
		/// Gets the time the <see cref="User"/> last logged out of the Repository.
		/// </summary>
		DateTime LastLogOutUtc { get;  }

		/// <summary>
		/// Gets the time the <see cref="User"/> last changed her password.
		/// </summary>
		DateTime LastPasswordChange { get; }

		/// <summary>
		/// Gets the time the <see cref="User"/> last changed her password.
		/// </summary>
		DateTime LastPasswordChangeUtc { get; }
		
		/// <summary>
		/// Gets or sets whether the <see cref="User"/> must change her password the next time she logs in.
		/// </summary>
		bool MustChangePassword { get; set; }

		/// <summary>
		/// Gets the <see cref="User"/>'s named-user license status.
		/// </summary>
		NamedUserStatus NamedUserStatus { get; }

		/// <summary>
		/// Sets a new password for the <see cref="User"/>.
		/// </summary>
		string Password { set;  }

		/// <summary>
		/// Gets or sets whether the <see cref="User"/>'s password never expires.
		/// </summary>
		bool PasswordNeverExpires { get; set; }

		/// <summary>
		/// Gets or sets the maximum age of a temporary password.
		/// </summary>
		int TemporaryPasswordAgeLimit { get; set;  }
	}
}
