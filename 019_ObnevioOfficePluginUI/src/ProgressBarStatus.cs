/*
 * Pairs a progress bar's name with its percent; the constructor sets both, and either can still be
 * changed later.
 */
namespace Obnevio.OfficePlugin.UI
{
  public sealed class ProgressBarStatus
  {
    public string ProgressBarName { get; set; }

    public int Percent { get; set; }

    public ProgressBarStatus(string name, int percent)
    {
      ProgressBarName = name;
      Percent = percent;
    }
  }
}
