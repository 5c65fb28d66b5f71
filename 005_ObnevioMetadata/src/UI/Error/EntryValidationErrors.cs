namespace Obnevio.Metadata.UI.Error
{
    /// <summary>
    /// The validation errors of entry names and field values, by the ER code of their message.
    /// </summary>
    internal enum EntryValidationErrors
    {
        /// <summary>
        /// Each member's value is its ER code, so a member casts directly to the code of its
        /// message and back.
        /// </summary>
        DocumentNameIsEmpty = ER.BlankNameValidationError,
        DocumentNameContainsInvalidSeparator = ER.DocumentNameContainsBackSlash,
        DocumentNameIsSingleDot = ER.DocumentNameIsDot,
        DocumentNameIsDoubleDots = ER.DocumentNameIsDoubleDots,
        DocumentNameIsTooLong = ER.DocumentNameTooLong,
        NoEmptyFields = ER.EmptyRequiredField,
        ListValueDoesntExist = ER.NotInList,
        ErrorOnMaskString = ER.ErrorValidatingMask,
        ErrorOnMaskString_2 = ER.ErrorValidatingMaskCustom,
        FieldTooLarge = ER.FieldTooLong,
        InvalidDate = ER.InvalidDate,
        /// <summary>
        /// Date range errors have one code per calendar: Gregorian, Hijri and Um Al Qura.
        /// </summary>
        DateOutOfRangeGregorian = ER.DateOutOfRange,
        DateOutOfRangeHijri = ER.DateOutOfRangeHijri,
        DateOutOfRangeUmAlQura = ER.DateOutOfRangeUmAlQura,
        InvalidIntegerValue = ER.FieldNotANumber,
        ValueOutOfShortIntegerRange = ER.ShortOutOfRange,
        ValueOutOfLongIntegerRange = ER.LongOutOfRange,
        InvalidNumericValueDecimalDigitLength = ER.FieldScaleTooLarge,
        InvalidNumericValueDigitLength = ER.FieldPercisionTooLarge
    }

    /// <summary>
    /// ER codes of the certificate checks.
    /// </summary>
    internal static class ErrorCode
    {
        /// <summary>
        /// Plain int constants, usable as ER codes without a cast.
        /// </summary>
        internal const int CertificateNoPrivateKey = ER.CertificateNoPrivateKey;
        internal const int CertificateExpired = ER.CertificateExpired;
        internal const int CertificateInvalid = ER.CertificateNotValid;
        /// <summary>
        /// A failed chain build is reported with ER.CertificateNotTrust.
        /// </summary>
        internal const int CertificateBuildChainFailed = ER.CertificateNotTrust;
    }
}

namespace Obnevio.Metadata.ComponentModel
{
    using Obnevio.Metadata.UI.Error;

    /// <summary>
    /// ER codes of the metadata UI's own operations.
    /// </summary>
    internal static class ObnevioMetadataUiErrorCode
    {
        /// <summary>
        /// Reported when the selected tab names a page that does not exist.
        /// </summary>
        internal const int UserControlInvalidSelectedTab = ER.SelectedPageNotExist;
    }
}
