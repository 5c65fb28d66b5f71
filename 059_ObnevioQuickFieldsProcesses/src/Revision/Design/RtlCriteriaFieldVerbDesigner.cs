/*
 * Criteria field verb designer for real-time lookup processes, with its own input field icon and
 * key.
 */
using Obnevio.QuickFields.ComponentModel;

namespace Obnevio.QuickFields.Processes.Revision.Design
{
  public class RtlCriteriaFieldVerbDesigner : CriteriaFieldVerbDesigner
  {

    public RtlCriteriaFieldVerbDesigner(RevisionProcess process)
      : base(process)
    {
    }

    public override bool ShowFieldIcons
    {
      get
      {
        // Casts Process to RealTimeLookupProcess, so this throws for any other process type.
        return ((RealTimeLookupProcess)this.Process).HasOptionFlag(LookupOptionFlags.FieldIcons);
      }
    }



    protected override System.Drawing.Icon InputFieldVerbIcon
    {
      get
      {
        return Resources.RTLInputFieldIcon;
      }
    }

    protected override string InputFieldVerbIconKey
    {
      get
      {
        return "RTLInputFieldIcon";
      }
    }
  }
}
