/*
 * Holds one process-wide boolean flag, true until some caller sets it false through the static
 * property.
 */
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;

namespace Obnevio
{
	public static class SecureStringConfig
	{
		private static bool md5Available = true;
		/// <summary>
		/// Every caller shares the single static field, so a change made here is seen everywhere in
		/// the process.
		/// </summary>
		public static bool MD5Available { get { return md5Available; } set { md5Available = value; } }
	}
}
