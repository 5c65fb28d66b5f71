/*
 * Attribute subclasses whose constructor arguments are resource ids rather than display text. Each
 * one turns those ids into text, icons or bitmaps through SR.GetString or SR.GetObject. Types with
 * a replaced flag swap the stored id for the looked-up string on the first read and keep it. Types
 * that override a protected hook (GetObject, GetLocalizedString, GetLocalizedCategory, GetIcon,
 * GetString) leave it to the base class to decide when the lookup happens. The instruction
 * attributes look up their text again on every read and cache nothing.
 */
namespace Obnevio.QuickFields
{
  using System;
  using System.ComponentModel;
  using System.Resources;
  using Obnevio.ComponentModel;
  using Obnevio.QuickFields.ComponentModel.Design;
  using Obnevio.BatchProcessor.ComponentModel.Design;
  using Obnevio.UI;

  [AttributeUsage(AttributeTargets.All)]
  internal sealed class SRBitmapAttribute : BitmapAttribute
  {
    public SRBitmapAttribute(string id) : base(id)
    {
    }

    protected override object GetObject()
    {
      // Resolves the bitmap from the SR resources using the base's ResourceId; nothing is cached
      // here, so each call does a fresh lookup.
      return SR.GetObject(ResourceId);
    }
  }

  [AttributeUsage(AttributeTargets.All)]
  internal sealed class SRDisplayNameAttribute : DisplayNameAttribute
  {
    /// <summary>
    /// False until the first DisplayName read; after that DisplayNameValue holds the looked-up text
    /// instead of the id.
    /// </summary>
    private bool replaced;

    public SRDisplayNameAttribute(string stringId) : base(stringId)
    {
    }

    public override string DisplayName
    {
      get
      {
        // The flag limits the lookup to one pass: without it, a second read would hand the
        // already-resolved text back to SR.GetString as if it were an id.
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
    /// <summary>
    /// Same one-shot replacement as SRDisplayNameAttribute, applied to DescriptionValue.
    /// </summary>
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
    /// CategoryAttribute calls this hook when its Category text is first requested and stores the
    /// result, so no flag is needed here.
    /// </summary>
    protected override string GetLocalizedString(string value)
    {
      return SR.GetString(value);
    }
  }

  internal sealed class SRInstructionsAttribute : InstructionsAttribute
  {
    public SRInstructionsAttribute(string id) : base(id)
    {
    }

    public SRInstructionsAttribute(string id, string secondaryId) : base(id, secondaryId)
    {
    }

    /// <summary>
    /// Unlike the display-name and description types, this one keeps no flag: both properties call
    /// SR.GetString on every read, so the stored values must stay ids.
    /// </summary>
    public override string Instructions
    {
      get
      {
        // Reads the raw InstructionsValue instead of base.Instructions, so the lookup always
        // starts from the stored id.
        return SR.GetString(InstructionsValue);
      }
    }

    public override string SecondaryInstructions
    {
      get
      {
        return SR.GetString(base.SecondaryInstructions);
      }
    }
  }

  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
  internal sealed class SRInstructionAttribute : InstructionAttribute
  {
    public SRInstructionAttribute(string id) : base(id){}
    public SRInstructionAttribute(string id, string commandId) : base(id, commandId){}
    public SRInstructionAttribute(string id, string commandId, string resourceId) : base(id, commandId, resourceId){}

    /// <summary>
    /// AllowMultiple lets one class carry several of these; each one looks up its instruction text
    /// on every read and gets its image through GetObject.
    /// </summary>
    public override string Instruction
    {
      get
      {
        return SR.GetString(base.Instruction);
      }
    }

    protected override object GetObject()
    {
      return SR.GetObject(ResourceId);
    }
  }

  [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
  internal sealed class SREditPanelWizardHelpAttribute : SREditPanelHelpAttribute
  {
    /// <summary>
    /// Adds no behaviour of its own; it differs from SREditPanelHelpAttribute only in being marked
    /// Inherited = false.
    /// </summary>
    public SREditPanelWizardHelpAttribute(string titleStringId, string textStringId) : base(titleStringId, textStringId)
    {
    }
  }

  [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
  internal class SREditPanelHelpAttribute : EditPanelHelpAttribute
  {
    /// <summary>
    /// Title and text are replaced independently, so reading only one of them leaves the other
    /// still holding its id.
    /// </summary>
    private bool titleReplaced;
    private bool textReplaced;

    public SREditPanelHelpAttribute(string titleStringId, string textStringId) : base(titleStringId, textStringId)
    {
    }

    public override string Title
    {
      get
      {
        if (!titleReplaced)
        {
          TitleValue = SR.GetString(base.Title);
          titleReplaced = true;
        }
        return base.Title;
      }
    }

    public override string Text
    {
      get
      {
        if (!textReplaced)
        {
          TextValue = SR.GetString(base.Text);
          textReplaced = true;
        }
        return base.Text;
      }
    }
  }

  [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = false)]
  internal sealed class SREditPanelWizardHelpItemAttribute : SREditPanelHelpItemAttribute
  {
    /// <summary>
    /// rank goes to the base unchanged; only the title, text and example strings are looked up.
    /// </summary>
    public SREditPanelWizardHelpItemAttribute(string titleStringId, string textStringId, string exampleStringId, int rank) : base(titleStringId, textStringId, exampleStringId, rank)
    {
    }
  }

  [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
  internal class SREditPanelHelpItemAttribute : EditPanelHelpItemAttribute
  {
    private bool titleReplaced;
    private bool textReplaced;
    private bool exampleReplaced;

    public SREditPanelHelpItemAttribute(string titleStringId, string textStringId, string exampleStringId, int rank) : base(titleStringId, textStringId, exampleStringId, rank)
    {
    }

    public override string Title
    {
      get
      {
        if (!titleReplaced)
        {
          TitleValue = SR.GetString(base.Title);
          titleReplaced = true;
        }
        return base.Title;
      }
    }

    public override string Text
    {
      get
      {
        if (!textReplaced)
        {
          TextValue = SR.GetString(base.Text);
          textReplaced = true;
        }
        return base.Text;
      }
    }

    public override string Example
    {
      get
      {
        if (!exampleReplaced)
        {
          base.ExampleValue = SR.GetString(base.Example);
          exampleReplaced = true;
        }
        return base.Example;
      }
    }
  }

  internal sealed class SREditPanelHeaderAttribute : EditPanelHeaderAttribute
  {
    public SREditPanelHeaderAttribute(params string[] categories) : base(categories)
    {
    }

    /// <summary>
    /// Hook that maps a category id from the constructor's params list to display text through
    /// SR.GetString.
    /// </summary>
    protected override string GetLocalizedCategory(string id)
    {
      return SR.GetString(id);
    }
  }

  internal sealed class SRItemCommandAttribute : ItemCommandAttribute
  {
    public SRItemCommandAttribute(string commandId) : base(commandId) { }

    protected override System.Drawing.Icon GetIcon(string resourceId)
    {
      // The as cast yields null instead of throwing when the looked-up object is null or is not an
      // Icon.
      return SR.GetObject(resourceId) as System.Drawing.Icon;
    }

    protected override string GetString(string resourceId)
    {
      return SR.GetString(resourceId);
    }
  }

  internal sealed class SROptionGroup : OptionGroupAttribute
  {
    private bool replaced;

    public SROptionGroup(string group) : base(group)
    {
    }

    public SROptionGroup(string group, string bitmapid) : base(group, bitmapid)
    {
    }

    public override string Group
    {
      get
      {
        if (!replaced)
        {
          // Writes back through the base Group setter, so the base then holds the resolved text
          // and the flag stops a second lookup.
          base.Group = SR.GetString(base.Group);
          replaced = true;
        }
        return base.Group;
      }
    }

    protected override object GetObject()
    {
      return SR.GetObject(ResourceId);
    }
  }
}
