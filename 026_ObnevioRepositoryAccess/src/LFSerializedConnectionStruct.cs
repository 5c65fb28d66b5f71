/*
 * Gathers one connection's host, repository, ports, login, tokens, flags and held locks into a
 * single struct marked Serializable, so runtime serializers write every field, including Password.
 */
using System;
using System.Net.Security;
using System.Runtime.InteropServices;
using System.Security.Principal;
using MileVia.Data.Serialization;
using System.Security.Authentication;
using Obnevio.HttpClient;
using MileVia.Security.Principal;

namespace Obnevio.RepositoryAccess
{
	[Serializable]
	internal struct LFSerializedConnectionStruct
	{
		public string Host;
		public string Repository;
		public string HRef;
		public int Port;
		public int NotificationPort;
		public int IdleTimeout;
		public string UserName;
		public Guid RepositoryGuid;
		public bool ReadOnly;
		public bool Shared;
		public bool FromCD;
		public bool Secure;
		public int ServerFeatures;
		public LFSecurityIdentifier Sid;
		public String Password;
		public string Token;
		public string AuthToken;
		public HttpAuthenticationScheme Scheme;
		/// <summary>
		/// Copying this struct copies only the array reference, so both copies share one LFLock
		/// array.
		/// </summary>
		public LFLock[] Locks;
		public string ApplicationName;
		public string ApplicationId;
	}
}
