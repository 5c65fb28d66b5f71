/*
 * Flags for PostMessage properties, where All is 255 and sets the five named bits plus bits 5 to
 * 7, which no member names.
 */
using System;

namespace Obnevio.MelriZa
{
    [Flags]
    public enum WopiPostMessageProperties
    {
        None = 0,

        ClosePostMessage = 1,
        EditModePostMessage = 1 << 1,
        EditNotificationPostMessage = 1 << 2,
        FileSharingPostMessage = 1 << 3,
        FileVersionPostMessage = 1 << 4,

        All = 255,
    }
}
