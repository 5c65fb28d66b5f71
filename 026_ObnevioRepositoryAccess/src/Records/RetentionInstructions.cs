/*
 * Values run 1 to 4, so zero, the default, names no instruction.
 */
using System;

namespace Obnevio.RepositoryAccess.Records
{
	//
	// Retention Instructions
	//
	[Serializable]
	public enum RetentionInstructions
	{
		RetainMetadataOnly = 1,
		Delete = 2,
		RetainAll = 3,
		NotConfigured = 4
	}
}
