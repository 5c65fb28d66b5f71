/*
 * Carries the stored and computed checksums, their algorithm and a source to a handler, which may
 * set StopProcessing.
 */
using System;

namespace Obnevio.DocumentServices
{
	[Serializable]
	public class ChecksumMismatchEventArgs : EventArgs
	{
		public string StoredChecksum { get; internal set; }

		public string ComputedChecksum { get; internal set; }

		public string Algorithm { get; internal set; }

		public object Source
		{
			get; internal set;
		}

		/// <summary>
		/// False unless both the algorithm and the stored checksum are non-empty.
		/// </summary>
		public bool ChecksumPresent
		{
			get
			{
				return !string.IsNullOrEmpty(Algorithm) && !string.IsNullOrEmpty(StoredChecksum);
			}
		}

		public bool StopProcessing { get; set; }
	}
}
