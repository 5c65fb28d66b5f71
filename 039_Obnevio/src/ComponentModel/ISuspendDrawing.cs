namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Provides an interface that allows the institution of local caching strategies to improve UI 
    /// responsiveness.
    /// </summary>
    public interface ISuspendDrawing
    {
        /// <summary>
        /// Begins the suspension of drawing during rapid updates.
        /// </summary>
        void SuspendDrawing();
        /// <summary>
        /// Resumes the drawing implementation.
        /// </summary>
        void ResumeDrawing();
    }
}
