/*
 * One file-type choice; ToString returns Description, so a list control without a display member
 * shows that text.
 */
namespace Obnevio.OfficePlugin.UI
{
  public sealed class FileTypeFilter
  {
    public string Description { get; set; }

    public string Extension { get; set; }

    public string MimeType { get; set; }

    public object Tag { get; set; }

    public override string ToString() => Description;
  }
}
