namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>
    /// Provides access to a semantic sample image
    /// </summary>
    public interface IDefaultSampleImage
    {
        /// <summary>
        /// Gets the external sample image 
        /// </summary>
        SampleImage DefaultSampleImage { get; }
    }
}
