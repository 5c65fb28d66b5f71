using System;

namespace Obnevio.RepositoryAccess.Activity
{
  /// <summary>
  /// Represents a create annotation activity that has occured. It is returned by QRY.GetActivity().
  /// </summary>
  [Serializable()]
  public sealed class CreateAnnotationActivity : AnnotationActivity
  {
  }
}
