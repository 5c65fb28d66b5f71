/*
 * Holds the parameters of one briefcase request: its type, seek origin and offset, a data count, a
 * progress value, and template and field lists to match.
 */
using System;
using System.Collections.Generic;

namespace Obnevio.RepositoryAccess
{
  [Serializable]
  public sealed class BriefcaseRequest
  {
    public BriefcaseRequestType RequestType { get; internal set; }
    public int DataRequested { get; internal set; }
    public System.IO.SeekOrigin SeekOrigin { get; internal set; }
    public long SeekOffset { get; internal set; }
    public int Progress { get; internal set; }
    public IList<BriefcaseTemplateInfo> MatchTemplates { get; internal set; }
    public IList<BriefcaseFieldInfo> MatchFields { get; internal set; }

    /// <summary>
    /// Only the type is set here, so the lists stay null and the numbers stay zero until code in
    /// this assembly assigns them.
    /// </summary>
    internal BriefcaseRequest(BriefcaseRequestType type)
    {
      RequestType = type;
    }
  }
}
