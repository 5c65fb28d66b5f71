using System;

namespace Obnevio.RepositoryAccess;

/// <summary>
/// Describes a reason that can be assigned to an annotation.
/// </summary>
[Serializable]
public class AnnotationReason
{
  /// <summary>
  /// Gets or sets the annotation reason id.
  /// </summary>
  public int Id { get; set; }

  /// <summary>
  /// Gets or sets the annotation reason text.
  /// </summary>
  public string Text { get; set; }
}
