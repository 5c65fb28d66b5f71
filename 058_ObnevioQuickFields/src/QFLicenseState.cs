namespace Obnevio.QuickFields
{
    /// <summary>
    /// The state of the Quick Fields licence as read from the activation information and the licence file
    /// (QFLicenseManager.GetLicenseStateFromConfiguration); the agent's start maps it to its exit codes.
    /// </summary>
    public enum QFLicenseState
    {
        NeverInitialized,
        Initialized,
        Expired,
        MissingLicenseFile,
        GracePeriod,
        InvalidLicense,
        InvalidVersion,
        ValidLicense,
        InvalidLicenseAndNoSuccessfulInspectionOccurredWithinTheLastSyncGracePeriod,
        InvalidLicenseAndSuccessfulInspectionOccurredWithinTheLastSyncGracePeriod,
        InspectionIsOverdue,
        InspectionIsOverdueAndWithinTheDaysOfGrace,
        BuildExpiredAndWithinTheDaysOfGrace,
        DaysUsedNonconsecutive
    }
}
