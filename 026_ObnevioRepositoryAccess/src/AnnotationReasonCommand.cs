using System;

namespace Obnevio.RepositoryAccess;

/// <summary>
/// Defines a single annotation reason command to be processed by <see cref="AnnotationManager.UpdateAnnotationReasons" />.
/// </summary>
[Serializable]
public sealed class AnnotationReasonCommand
{
  /// <summary>
  /// Defines whether the the command is to be processed as inser, upate or delete action.
  /// </summary>
  public AnnotationReasonCommandType CommandType { get; set; }

  /// <summary>
  /// Gets or sets the annotation reason id.
  /// </summary>
  public int Id { get; set; }

  /// <summary>
  /// Gets or sets the annotation reason text.
  /// </summary>
  public string Text { get; set; }

  /// <summary>
  /// Force command execution bypassing some validations (see API documentation for details).
  /// </summary>
  public bool Force { get; set; }
}
