/*
 * Fixed sequential Unicode layout for marshaling connection fields. Each ByValTStr holds SizeConst
 * UTF-16 characters including the terminating null. For example, UserName's 128 takes 256 bytes
 * and keeps at most 127 characters.
 */
using System;
using System.Runtime.InteropServices;

namespace Obnevio.RepositoryAccess
{
	[Serializable,
	StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
	internal struct LFSerializedConnectionStruct1
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 5)] public String Header;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2, ArraySubType = UnmanagedType.U1)] public byte[] Salt;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)] public String UserName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)] public String Repository;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] public String Host;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] public String HRef;
		/// <summary>
		/// I1 marshals each Boolean as a single byte rather than the default four-byte BOOL.
		/// </summary>
		[MarshalAs(UnmanagedType.I1)] public Boolean TokenEncrypted;
		public int TokenLength;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)] public String Token;
		[MarshalAs(UnmanagedType.I1)] public Boolean PasswordEncrypted;
		public int PasswordLength;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)] public String Password;
		/// <summary>
		/// The Guid is embedded inline as its 16 bytes.
		/// </summary>
		[MarshalAs(UnmanagedType.Struct)] public Guid RepositoryGuid;
		public int Port;
		public int NotificationPort;
		public int IdleTimeout;
		[MarshalAs(UnmanagedType.I1)] public Boolean ReadOnly;
		[MarshalAs(UnmanagedType.I1)] public Boolean Shared;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 5)] public String Trailer;
	}
}
