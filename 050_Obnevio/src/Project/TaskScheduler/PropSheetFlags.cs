using System;

namespace Obnevio.Project.TaskScheduler
{
    /// <summary>
    /// Mirrors the Win32 PSH_* property sheet flags, and the uint base matches
    /// PropSheetHeader.dwFlags. Bits combine by OR; for example, PSH_PROPSHEETPAGE | PSH_NOAPPLYNOW
    /// is 0x88.
    /// </summary>
    [Flags()]
    internal enum PropSheetFlags : uint
    {
        PSH_DEFAULT = 0x00000000,
        PSH_PROPTITLE = 0x00000001,
        PSH_USEHICON = 0x00000002,
        PSH_USEICONID = 0x00000004,
        PSH_PROPSHEETPAGE = 0x00000008,
        PSH_WIZARDHASFINISH = 0x00000010,
        PSH_WIZARD = 0x00000020,
        PSH_USEPSTARTPAGE = 0x00000040,
        PSH_NOAPPLYNOW = 0x00000080,
        PSH_USECALLBACK = 0x00000100,
        PSH_HASHELP = 0x00000200,
        PSH_MODELESS = 0x00000400,
        PSH_RTLREADING = 0x00000800,
        PSH_WIZARDCONTEXTHELP = 0x00001000,
        /// <summary>
        /// Out of sequence on purpose; these values must not be renumbered.
        /// </summary>
        PSH_WIZARD97 = 0x01000000,
        PSH_WATERMARK = 0x00008000,
        PSH_USEHBMWATERMARK = 0x00010000,    // user pass in a hbmWatermark OR pszbmWatermark
        PSH_USEHPLWATERMARK = 0x00020000,
        PSH_STRETCHWATERMARK = 0x00040000,   // stretchwatermark also applies for the header
        PSH_HEADER = 0x00080000,
        PSH_USEHBMHEADER = 0x00100000,
        PSH_USEPAGELANG = 0x00200000        // use frame dialog template matched to page
    }
}
