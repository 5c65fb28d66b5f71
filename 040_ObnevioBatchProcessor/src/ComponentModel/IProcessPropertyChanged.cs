namespace Obnevio.BatchProcessor.ComponentModel;

/// <summary>
/// Describes a process that notifies modified properties to listeners. 
/// </summary>
public interface IProcessPropertyChanged
{
    /// <summary>
    /// Property changed
    /// </summary>
    /// <remarks>
    /// This method should be raised to notify listeners.
    /// </remarks>
    /// <param name="e"></param>
    void OnProcessPropertyChanged( ProcessPropertyChangedEventArgs e );
}
