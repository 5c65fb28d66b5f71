using System;

namespace Obnevio.BatchProcessor.Runtime
{
	/// <summary>
	/// Represents storage exceptions with Batch Processor
	/// </summary>
	public class BPStorageException : InvalidOperationException
	{
		/// <summary>
		/// Initializes a new instance
		/// </summary>
		public BPStorageException()
		{
		}
		/// <summary>
		/// Initializes a new instance
		/// </summary>
		public BPStorageException(string message)
			: base(message)
		{
		}
		/// <summary>
		/// Initializes a new instance
		/// </summary>
		public BPStorageException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// These helpers have empty bodies; calling them has no effect.
		/// </summary>
		public static void ThrowBlankNameException()
		{
		}

		public static void ThrowRequiredFieldException()
		{
		}

		public static void RethrowFieldException(Exception fieldException)
		{
		}
	}
}
