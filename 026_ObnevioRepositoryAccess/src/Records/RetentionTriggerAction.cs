/*
 * Each value is a letter's character code, so Transfer converts to 88.
 */
using System;

namespace Obnevio.RepositoryAccess.Records
{
	//
	//	Retention Trigger Action
	//
	[Serializable]
	public enum RetentionTriggerAction
	{
		Transfer		= (int)'X',
		TransferAny		= (int)'A',
		Disposition		= (int)'F'
	}
}
