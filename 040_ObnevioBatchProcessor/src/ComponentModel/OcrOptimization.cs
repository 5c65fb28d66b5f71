namespace Obnevio.BatchProcessor.ComponentModel;

/// <summary>
/// Optimization setting when doing OCR processing on an image file.
/// </summary>
public enum OcrOptimization
{
    /// <summary>
    /// Numbered from 1, unlike Optimization, so a default zero value matches no member.
    /// </summary>
    [SRDisplayName( "OptimizationSpeedDisplayName" )]
    Speed = 1,
    [SRDisplayName( "OptimizationBalancedDisplayName" )]
    Balanced = 2,
    [SRDisplayName( "OptimizationAccuracyDisplayName" )]
    Accuracy = 3
}
