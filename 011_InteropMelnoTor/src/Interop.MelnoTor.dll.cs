/*
 * Declares seven delegate types that set the parameter lists of event handlers named after
 * _DLFTextEvents. Each one is marked ComVisible(false), so COM type library export and
 * registration leave it out.
 */
using System.Runtime.InteropServices;

namespace Interop.MelnoTor
{
	[ComVisible(false)]
	public delegate void _DLFTextEvents_DeleteAnnotationRequestEventHandler(int nID, bool bUIPrompt);

	[ComVisible(false)]
	public delegate void _DLFTextEvents_FontRequestEventHandler();

	[ComVisible(false)]
	public delegate void _DLFTextEvents_NewAnnotationEventHandler(int nID, uint dwStyle, int nStart, int nEnd, bool bLinkToImage);

	[ComVisible(false)]
	public delegate void _DLFTextEvents_TextEditingEventHandler(bool bModified);

	[ComVisible(false)]
	public delegate void _DLFTextEvents_TextFindResultEventHandler(uint dwEventType, bool bReverseFind, int nMin, int nMax);

	[ComVisible(false)]
	public delegate void _DLFTextEvents_TextModeChangeEventHandler(uint dwMode);

	/// <summary>
	/// This has the same single uint parameter as the mode-change handler above, so one method can
	/// be bound to both delegates.
	/// </summary>
	[ComVisible(false)]
	public delegate void _DLFTextEvents_TextModeRequestEventHandler(uint dwMode);
}
