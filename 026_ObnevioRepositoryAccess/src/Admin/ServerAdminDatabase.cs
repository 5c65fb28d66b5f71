using System;
using System.Collections.Generic;
using System.Security.Principal;
using MileVia.Security.Principal;

namespace Obnevio.RepositoryAccess.Admin
{
	/// <summary>
	/// Represents an in-memory database of server administrators.
	/// </summary>
	[Serializable]
	public sealed class ServerAdminDatabase
	{
		//==============================================================
		// Fields
		//==============================================================

		// owned
		List<LFIdentityReference> admins = new List<LFIdentityReference>( 8 );


		// unowned
		Server serverInstance;
		/// <summary>
		/// Exactly one of serverInstance and serverManagement is set, chosen by the constructor;
		/// each server call picks its target by testing serverInstance for null.
		/// </summary>
		ServerManagement serverManagement;


		//==============================================================
		// Constructors
		//==============================================================

		/// <overloads>Constructors</overloads>
		/// <summary>
		/// Creates a new <b>ServerAdminDatabase</b> for the specified server.
		/// </summary>
		/// <param name="serverName">The Obnevio server name which contains the target server administrator database.</param>
		/// <exception cref="T:Obnevio.RepositoryAccess.BadArgumentException">This exception is thrown when one of the following conditions occurs: <var>serverName</var> is <b>null</b> or <var>serverName</var> contains an invalid character.</exception>
		/// <exception cref="T:System.Security.SecurityException">Thrown when caller does not have permission to connect to the server.</exception>
		[System.Security.SecurityCritical]
		public ServerAdminDatabase(string serverName)
			: this( new Server( serverName ) )
		{

		}

		/// <summary>
		/// Creates a new <b>ServerAdminDatabase</b> for the specified server.
		/// </summary>
		/// <param name="server">Not null.</param>
		/// <exception cref="T:System.ArgumentNullException">This exception is thrown when the <var>server</var> is <b>null</b>.</exception>
		/// <exception cref="T:System.Security.SecurityException">Thrown when caller does not have permission to connect to the server.</exception>
		[System.Security.SecurityCritical]
		public ServerAdminDatabase( Server server )
		{
            if (server == null)
                throw new ArgumentNullException("server");

			serverInstance = server;

			// The list is loaded from the server at construction, so a new database already
			// reflects the current administrators.
			Refresh();
		}

		/// <summary>
		/// Creates a new <b>ServerAdminDatabase</b> for the specified server.
		/// </summary>
		/// <param name="server">Not null.</param>
		/// <exception cref="T:System.ArgumentNullException">This exception is thrown when the <var>server</var> is <b>null</b>.</exception>
		/// <exception cref="T:System.Security.SecurityException">Thrown when caller does not have permission to connect to the server.</exception>
		[System.Security.SecurityCritical]
		public ServerAdminDatabase( ServerManagement server )
		{
			if (server == null)
				throw new ArgumentNullException("server");

			serverManagement = server;

			// Same load as the Server constructor, but through the management object.
			Refresh();
		}

		//==============================================================
		// Properties
		//==============================================================

		/// <summary>
		/// Gets the number of server administrators in the database.
		/// </summary>
		public int Count
		{
			get { return admins.Count; }
		}

		//==============================================================
		// Methods
		//==============================================================

		/// <overloads>AddAdministratorAccount</overloads>
		/// <summary>
		/// Adds an account to the in-memory database of administrators, and the server 
		/// administrators in database, if the account does not already exist.
		/// </summary>
		/// <param name="account">Not null.</param>
        /// <exception cref="T:Obnevio.RepositoryAccess.BadArgumentException">One of the following conditions occur: 
        /// <li> The requested privilege is unassigned. </li>
        /// <li> The specified user account name does not exist. </li>
        /// <li> The specified user account name is incorrectly formatted. </li>
		/// <li> The specified user group name does not exist. </li></exception>
        /// <exception cref="T:System.ArgumentNullException">Thrown when <var>account</var> is <var>null</var></exception>
		/// <exception cref="T:System.Security.SecurityException">Thrown when caller does not have permission to connect to the server.</exception>
		[System.Security.SecurityCritical]
		public void AddAdministratorAccount(LFIdentityReference account)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

            if (account == null)
                throw new ArgumentNullException("account");

			// Duplicates are found by security identifier, so the same account under a different
			// name form is not added twice and no server call is made.
			if (FindAdmin( account ) != -1)
				return;

            //
            // There is a race condition where an account could already exist in database when
            // AddAdministratorAccount is called if the in-memory database of Administrators
            // is not refreshed.
            //
            if (serverInstance != null)
            {
                // The server is changed before the local list; if the call throws, the list is
                // left unchanged.
                serverInstance.AddAdministrator(account);
            }
            else
            {
                // The management object takes a standard IdentityReference, so the account is
                // converted first.
                serverManagement.AddAdministrator(account.ConvertToIdentityReference());
            }

			admins.Add( account );
		}

		/// <summary>
		/// Removes an administrative account from the in-memory database of 
		/// administrators, and the server, if the account exists.
		/// </summary>
		/// <param name="account">Not null. There must be an account corresponding
		/// to this identity in the <b>ServerAdminDatabase</b>.</param>
        /// <exception cref="T:System.ArgumentNullException">Throw when account is null</exception>
		/// <exception cref="T:System.Security.SecurityException">Thrown when caller does not have permission to connect to the server</exception>
		[System.Security.SecurityCritical]
		public void RemoveAdministratorAccount( LFIdentityReference account)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

            if (account == null)
                throw new ArgumentNullException("account");

			// An account not in the local list is ignored, even if the server holds it, until
			// Refresh reloads the list.
			int accountIndex = FindAdmin( account );
			if ( accountIndex == -1)
				return;

            if (serverInstance != null)
            {
                serverInstance.RemoveAdministrator(account);
            }
            else
            {
                serverManagement.RemoveAdministrator(account.ConvertToIdentityReference());
            }

			// The index from FindAdmin is still valid because the list is not changed between the
			// lookup and this removal.
			admins.RemoveAt( accountIndex );
		}

		/// <summary>
		/// Returns a ServerAdminCollection which references the in-memory cache of
		/// administrative accounts.
		/// </summary>
		/// <returns>A readonly collection of administrative accounts.</returns>
		public ServerAdminCollection GetServerAdminCollection()
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			// Callers get a live read-only view of this list, not a snapshot.
			return new ServerAdminCollection (admins);
		}

		/// <overloads>Refresh</overloads>
		/// <summary>
		/// Refreshes the in-memory database by canceling outstanding edits and 
		/// reloading the data from the server.
		/// </summary>
		[System.Security.SecurityCritical]
		public void Refresh()
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			// Local contents are discarded first; the server then fills the list back through the
			// internal Add methods.
			admins.Clear();

            if (serverInstance != null)
            {
                serverInstance.GetAdministrators(this);
            }
            else
            {
                serverManagement.GetAdministrators(this);
            }
		}
		

		//==============================================================
		// Internal Members
		//==============================================================

		internal void Add(LFIdentityReference ident)
		{
			MethodTracer.GetMethodTracer().TraceMethod();

			admins.Add(ident);
		}

        /// <summary>
        /// Entries from the management path arrive as IdentityReference and are stored in converted
        /// form so every entry has the same type.
        /// </summary>
        internal void Add(IdentityReference ident)
        {
            MethodTracer.GetMethodTracer().TraceMethod();

            admins.Add(LFIdentityReference.ConvertToLFIdentityReference(ident));
        }

		internal int FindAdmin(LFIdentityReference ident)
		{
            // Matching is by security identifier rather than by reference, so each entry is
            // translated on every lookup, a linear cost per call.
            LFSecurityIdentifier lfSid = (LFSecurityIdentifier)ident.Translate(typeof(LFSecurityIdentifier));

			for ( int i = 0; i < admins.Count; ++i){
				LFSecurityIdentifier sid2 = (LFSecurityIdentifier)admins[i].Translate(typeof(LFSecurityIdentifier));
			    if (lfSid == sid2){
					return i;
				}
			}

			// -1 means no entry has the same security identifier.
			return -1;
		}

        internal int FindAdmin(IdentityReference ident)
        {
            // The identity is converted and translated once, then compared by security identifier
            // just as in the other overload.
            LFSecurityIdentifier lfSid = (LFSecurityIdentifier)LFIdentityReference.ConvertToLFIdentityReference(ident).Translate(typeof(LFSecurityIdentifier));

            for (int i = 0; i < admins.Count; ++i)
            {
                LFSecurityIdentifier sid2 = (LFSecurityIdentifier)admins[i].Translate(typeof(LFSecurityIdentifier));
                if (lfSid == sid2)
                {
                    return i;
                }
            }

            return -1;
        }
	}
}
