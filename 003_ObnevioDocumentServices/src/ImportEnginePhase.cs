namespace Obnevio.DocumentServices
{
    /// <summary>
    /// Represents the current phase of the import engine.
    /// </summary>
    public enum ImportEnginePhase
    {
        /// <summary>
        /// The values are explicit because phases may be stored or compared as integers; keep
        /// existing numbers unchanged.
        /// </summary>
        NotStarted = 0,
        Validating = 1,
        Preparing = 2,
        Parsing = 3,
        Compressing = 4,
        Importing = 5,
        CleaningUp = 6,
        /// <summary>
        /// Completed and Failed are the two terminal phases.
        /// </summary>
        Completed = 7,
        Failed = 8
    }
}
