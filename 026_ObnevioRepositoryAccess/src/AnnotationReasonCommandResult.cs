using System;

namespace Obnevio.RepositoryAccess;

/// <summary>
/// Provides information about result of a particular annotation reason command.
/// </summary>
[Serializable]
public sealed class AnnotationReasonCommandResult
{
  /// <summary>
  /// Gets or sets the Id of the annotation reason that is the target of the command.
  /// </summary>
  public int Id { get; set; }

  /// <summary>
  /// Gets or sets the error code for the processed command.
  /// </summary>
  /// <remarks>
  /// A value of zero means no error had occurred and the command was processed successfully.
  /// </remarks>
  public int ErrorCode { get; set; }
}
