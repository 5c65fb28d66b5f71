using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security;
using System.Collections.ObjectModel;

namespace Obnevio.RepositoryAccess
{
  [Serializable]
  public class BriefcaseTemplateInfo : TemplateInfo, ISerializable
  {
    #region Private Members

    private BriefcaseTemplateMatchStrategy match;
    private List<TemplateInfo> matchTemplates = new List<TemplateInfo>();
    private List<BriefcaseFieldInfo> brFields = new List<BriefcaseFieldInfo>();
    #endregion

    #region Public Properties

    public int BriefcaseId { get; internal set; }
    public TemplateInfo MatchTemplate { get; set; }

    /// <summary>
    /// Represents the type of match we should try to do when 
    /// briefcasing this template and its associated entires. 
    /// </summary>
    public BriefcaseTemplateMatchStrategy MatchStrategy
    {
      get { return this.match; }
      set { this.match = value; }
    }

    /// <summary>
    /// A list of fields associated with this template. 
    /// </summary>
    public IList<BriefcaseFieldInfo> BriefcaseFields {
      get { return this.brFields; }
    }

    /// <summary>
    /// The name of the template.
    /// </summary>
    public override string Name
    {
      get
      {
        return base.Name;
      }
      set
      {
        if (String.IsNullOrEmpty(value))
        {
          throw new ArgumentException(Properties.Resources.EIC_INVALID_NAME, "value");
        }

        // Renaming to a different name resets the strategy to Create, because the previous match
        // choice was tied to the old name. Setting the same name keeps it.
        if (name != value)
        {
          name = value;
          this.match = BriefcaseTemplateMatchStrategy.Create;
        }
      }
    }

    #endregion // Public Properties

    #region Internal Methods

    /// <summary>
    /// Initializes a new instance of the <c>BriefcaseTemplateInfo</c> class.
    /// </summary>
    internal BriefcaseTemplateInfo(string pset, ISession session)
      : base(session)
    {
      // Assigned directly to the field, so the empty-name check in the Name setter does not apply
      // here.
      name = pset;
    }

    protected BriefcaseTemplateInfo(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
      // Keys must match those written in GetObjectData.
      match = (BriefcaseTemplateMatchStrategy)info.GetValue("match", typeof(BriefcaseTemplateMatchStrategy));
      matchTemplates = (List<TemplateInfo>)info.GetValue("matchTemplates", typeof(List<TemplateInfo>));
      brFields = (List<BriefcaseFieldInfo>)info.GetValue("brFields", typeof(List<BriefcaseFieldInfo>));
      BriefcaseId = (int)info.GetValue("BriefcaseId", typeof(int));
      MatchTemplate = (TemplateInfo)info.GetValue("MatchTemplate", typeof(TemplateInfo));
    }

    [SecurityCritical]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);
      info.AddValue("match", match);
      info.AddValue("matchTemplates", matchTemplates);
      info.AddValue("brFields", brFields);
      info.AddValue("BriefcaseId", BriefcaseId);
      info.AddValue("MatchTemplate", MatchTemplate);
    }

    /// <summary>
    /// Returns a list of the valid matches for this template and its associated fields.
    /// If SetMatchTemplates() has not been called, the list is empty.
    /// </summary>
    public ReadOnlyCollection<TemplateInfo> GetValidMatches()
    {
      return this.matchTemplates.AsReadOnly();
    }

    /// <summary>
    /// Internal method to update our local copy of the template fields.
    /// </summary>
    internal void SetMatchFields(List<BriefcaseFieldInfo> brFields)
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      // Copies the elements, so later changes to the caller's list do not affect this template.
      this.brFields.Clear();
      foreach (BriefcaseFieldInfo bfinfo in brFields)
      {
        this.brFields.Add(bfinfo);
      }
    }

    /// <summary>
    /// Internal method to populate the TemplateInfo for this template.
    /// </summary>
    internal void SetMatchTemplates(List<TemplateInfo> matchDbTemplates, bool filterMatches)
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      if (matchDbTemplates == null)
      {
        throw new ArgumentNullException("matchDbTemplates");
      }

      // The old matches are cleared even if no new template passes, which leaves the list empty.
      this.matchTemplates.Clear();
      foreach (TemplateInfo match in matchDbTemplates)
      {
        // With filterMatches false, every repository template is accepted without comparing
        // fields.
        if (!filterMatches || IsValidMatch(match))
        {
          this.matchTemplates.Add(match);

          // If several accepted templates share this name, the last one wins. If none does,
          // MatchTemplate keeps its previous value.
          if (match.Name == this.Name)
          {
            MatchTemplate = match;
          }
        }
      }
    }

    #endregion

    #region Private Methods

    private bool IsValidMatch(TemplateInfo tinfo)
    {
      // Equal counts are required first, so the two sorted lists can be compared index by index.
      if (this.brFields.Count != tinfo.FieldCount)
      {
        return false;
      }

      // Two templates that both have no fields always match.
      if (this.brFields.Count == 0)
      {
        return true;
      }

      List<string> fields = new List<string>();
      foreach (FieldInfo f in tinfo.Fields)
      {
        fields.Add(f.Name);
      }

      List<string> ours = new List<string>(this.brFields.Count);
      foreach (BriefcaseFieldInfo f in this.brFields)
      {
        ours.Add(f.Name);
      }
      // Sorting makes the comparison independent of field order. Duplicate names must appear the
      // same number of times on both sides. For example, {B, a} matches {A, b}.
      fields.Sort();
      ours.Sort();

      for (int i = 0; i < fields.Count; i++)
      {
        // Names are compared without regard to case.
        if (String.Compare(fields[i], ours[i], StringComparison.OrdinalIgnoreCase) != 0)
        {
          return false;
        }
      }

      return true;
    }

    #endregion
  }
}
