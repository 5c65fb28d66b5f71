/*
 * Two Flags enums. FieldVerificationFlags uses bits 1 and 2 with a hidden zero None.
 * LookupOptionFlags uses bits 1, 2, 4, 8 and 32768.
 */
using System;
using System.ComponentModel;

namespace Obnevio.QuickFields.Processes.Revision
{
    [Flags]
    public enum FieldVerificationFlags
    {
        [Browsable(false)]
        None = 0,
        [SRDisplayName("FieldVerfication_LogVerified")]
        LogVerifiedMessages = 1,
        [SRDisplayName("FieldVerfication_LogUnverified")]
        LogUnverifiedMessages = 2,
    }

    [Flags]
    public enum LookupOptionFlags
    {
        [SRDisplayName("RTL_FieldVerification")]
        FieldVerification = 1,
        [SRDisplayName("RTL_FieldIcons")]
        FieldIcons = 2,
        /// <summary>
        /// ReadOnly and hidden, so designers neither list nor toggle bit 4, although code can still
        /// set it.
        /// </summary>
        [SRDisplayName("RTL_ProtectOutputFields")]
        [ReadOnly(true)]
        [Browsable(false)]
        ProtectOutputFields = 4,
        [SRDisplayName("RTL_ClearFields")]
        ClearFields = 8,
        [SRDisplayName("RTL_LoggingLevel")]
        VerbosityLevel = 32768,
    }
}
