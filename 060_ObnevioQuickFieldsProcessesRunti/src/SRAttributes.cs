/*
 * Supplies designer display-name, description and category attributes whose constructor argument
 * is a resource key rather than final text. On first read, each attribute swaps the key for the
 * string found through SR.GetString.
 */
using System;
using System.ComponentModel;

namespace Obnevio.QuickFields.Processes.Runtime
{
  [AttributeUsage(AttributeTargets.All)]
  internal sealed class SRDisplayNameAttribute : DisplayNameAttribute
  {
    private bool replaced;

    public SRDisplayNameAttribute(string stringId) : base(stringId)
    {
    }

    public override string DisplayName
    {
      get
      {
        // The replaced flag limits the resource lookup to the first read, and later reads return
        // the stored value.
        if (!replaced)
        {
          DisplayNameValue = SR.GetString(base.DisplayName);
          replaced = true;
        }
        return base.DisplayName;
      }
    }
  }

  [AttributeUsage(AttributeTargets.All)]
  internal sealed class SRDescriptionAttribute : DescriptionAttribute
  {
    private bool replaced;

    public SRDescriptionAttribute(string stringId) : base(stringId)
    {
    }

    public override string Description
    {
      get
      {
        if (!replaced)
        {
          DescriptionValue = SR.GetString(base.Description);
          replaced = true;
        }
        return base.Description;
      }
    }
  }

  [AttributeUsage(AttributeTargets.All)]
  internal sealed class SRCategoryAttribute : CategoryAttribute
  {
    public SRCategoryAttribute(string stringId) : base(stringId)
    {
    }

    /// <summary>
    /// CategoryAttribute calls this on the first read of Category, passing the key given to the
    /// constructor.
    /// </summary>
    protected override string GetLocalizedString(string value)
    {
      return SR.GetString(value);
    }
  }
}
