using System;

namespace Obnevio.RepositoryAccess.Activity
{
  /// <summary>
  /// Represents an delete annotation activity that has occured. It is returned by QRY.GetActivity().
  /// </summary>
  [Serializable()]
  public sealed class DeleteAnnotationActivity : AnnotationActivity
  {
  }
}
