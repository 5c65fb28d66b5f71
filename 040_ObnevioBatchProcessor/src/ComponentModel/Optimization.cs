namespace Obnevio.BatchProcessor.ComponentModel;

/// <summary>
/// Optimization setting choosing between speed and accuracy.
/// </summary>
public enum Optimization
{
    /// <summary>
    /// Starts at 0, so default(Optimization) is Speed; OcrOptimization uses different numbers.
    /// </summary>
    [SRDisplayName( "OptimizationSpeedDisplayName" )]
    Speed = 0,
    [SRDisplayName( "OptimizationAccuracyDisplayName" )]
    Accuracy = 1
}
