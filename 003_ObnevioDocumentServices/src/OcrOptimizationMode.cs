namespace Obnevio.DocumentServices
{
    /// <summary>
    /// Optimization techniques that are used by the recognition engine.
    /// </summary>
    public enum OcrOptimizationMode
    {
        /// <summary>
        /// Balanced is zero, so it is also the default value of an uninitialized field.
        /// </summary>
        Balanced = 0,
        
        Speed = 1,
        
        Accuracy = 2,

        /// <summary>No particular optimization: same as Balanced.</summary>
        None = Balanced,

        /// <summary>Same as Accuracy.</summary>
        Quality = Accuracy
    }
}
