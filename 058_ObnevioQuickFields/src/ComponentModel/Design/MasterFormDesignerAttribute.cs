/*
 * Class-level attribute holding the design-time rules for master forms. It sets the default master
 * form type, how many master forms may exist and whether one is required, the default user id and
 * whether users may edit it, and the defaults for the image import dialog. The type is stored as
 * an assembly-qualified name string. TypeGetter resolves it only when DefaultMasterFormType is
 * read. The public constructors that take arguments chain to the parameterless one to get the
 * import filter, then override the fields they receive. The internal copy constructor copies all
 * eight fields directly.
 */
using System;
using System.Diagnostics;


namespace Obnevio.QuickFields.ComponentModel.Design;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
public class MasterFormDesignerAttribute : Attribute
{
	private bool userCanEditMasterFormUserId;

	/// <summary>
	/// Assembly-qualified type name. DefaultMasterFormType resolves it again on each read, and
	/// ToString returns it unchanged.
	/// </summary>
	private string defaultMasterFormType = typeof(MasterForm).AssemblyQualifiedName;

	/// <summary>
	/// By default at most one master form is allowed and one is required.
	/// </summary>
	private int maxMasterFormCount = 1;

	private bool mustHaveMasterForm = true;

	private string defaultMasterFormUserId = Resources.DefaultUserId;

	private string defaultExtension = ".tif";

	private string importFilter = string.Empty;

	private string importTitle = Resources.DefaultTitle;

	/// <summary>
	/// Resolved through TypeGetter on every read, not cached.
	/// </summary>
	public Type DefaultMasterFormType => TypeGetter.GetType(defaultMasterFormType);

	public int MaxMasterForms
	{
		[DebuggerStepThrough]
		get
		{
			return maxMasterFormCount;
		}
		[DebuggerStepThrough]
		set
		{
			maxMasterFormCount = value;
		}
	}

	public bool MasterFormRequired
	{
		[DebuggerStepThrough]
		get
		{
			return mustHaveMasterForm;
		}
		[DebuggerStepThrough]
		set
		{
			mustHaveMasterForm = value;
		}
	}

	public string DefaultUserId
	{
		[DebuggerStepThrough]
		get
		{
			return defaultMasterFormUserId;
		}
		[DebuggerStepThrough]
		set
		{
			defaultMasterFormUserId = value;
		}
	}

	public bool UserCanEditUserId
	{
		[DebuggerStepThrough]
		get
		{
			return userCanEditMasterFormUserId;
		}
		[DebuggerStepThrough]
		set
		{
			userCanEditMasterFormUserId = value;
		}
	}

	public string DefaultImportExtension
	{
		[DebuggerStepThrough]
		get
		{
			return defaultExtension;
		}
		[DebuggerStepThrough]
		set
		{
			defaultExtension = value;
		}
	}

	public string ImportFilter
	{
		[DebuggerStepThrough]
		get
		{
			return importFilter;
		}
		[DebuggerStepThrough]
		set
		{
			importFilter = value;
		}
	}

	public string ImportTitle
	{
		[DebuggerStepThrough]
		get
		{
			return importTitle;
		}
		[DebuggerStepThrough]
		set
		{
			importTitle = value;
		}
	}

	public MasterFormDesignerAttribute()
	{
		defaultMasterFormType = typeof(MasterForm).AssemblyQualifiedName;
		// Windows Forms filter syntax of description|pattern pairs. The first pair covers tif,
		// jpg, png and bmp images; the second covers all files.
		importFilter = $"{Resources.FileFilter_Images}|*.tif;*.jpg;*.png;*.bmp|{Resources.FileFilter_All}|*.*";
	}

	public MasterFormDesignerAttribute(string defaultMasterFormType)
		: this()
	{
		this.defaultMasterFormType = defaultMasterFormType;
	}

	/// <summary>
	/// The argument must not be null, because its AssemblyQualifiedName is read right away.
	/// </summary>
	public MasterFormDesignerAttribute(Type defaultMasterFormType)
		: this()
	{
		this.defaultMasterFormType = defaultMasterFormType.AssemblyQualifiedName;
	}

	public MasterFormDesignerAttribute(string defaultMasterFormType, int maxMasterFormCount, bool isRequired, string defaultUserId, bool userCanEditId)
		: this()
	{
		this.defaultMasterFormType = defaultMasterFormType;
		this.maxMasterFormCount = maxMasterFormCount;
		mustHaveMasterForm = isRequired;
		defaultMasterFormUserId = defaultUserId;
		userCanEditMasterFormUserId = userCanEditId;
	}

	public MasterFormDesignerAttribute(Type defaultMasterFormType, int maxMasterFormCount, bool isRequired, string defaultUserId, bool userCanEditId)
		: this()
	{
		this.defaultMasterFormType = defaultMasterFormType.AssemblyQualifiedName;
		this.maxMasterFormCount = maxMasterFormCount;
		mustHaveMasterForm = isRequired;
		defaultMasterFormUserId = defaultUserId;
		userCanEditMasterFormUserId = userCanEditId;
	}

	/// <summary>
	/// Does not chain to this(), so every field, including the import filter and title, comes from
	/// the source attribute instead of the defaults.
	/// </summary>
	internal MasterFormDesignerAttribute(MasterFormDesignerAttribute attributeToCopy)
	{
		defaultMasterFormType = attributeToCopy.defaultMasterFormType;
		maxMasterFormCount = attributeToCopy.maxMasterFormCount;
		mustHaveMasterForm = attributeToCopy.mustHaveMasterForm;
		defaultMasterFormUserId = attributeToCopy.defaultMasterFormUserId;
		userCanEditMasterFormUserId = attributeToCopy.userCanEditMasterFormUserId;
		defaultExtension = attributeToCopy.defaultExtension;
		importFilter = attributeToCopy.importFilter;
		importTitle = attributeToCopy.importTitle;
	}

	/// <summary>
	/// Returns the stored type name, not the resolved Type.
	/// </summary>
	public override string ToString()
	{
		return defaultMasterFormType;
	}
}
