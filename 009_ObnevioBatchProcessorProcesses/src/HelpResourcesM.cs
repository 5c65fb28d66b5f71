/*
 * Resource lookup for help text goes through one lazily created HR instance. Its ResourceManager
 * reads the "HelpResources" resources from HR's namespace and assembly, and the static GetString
 * and GetObject look names up there. The attribute subclasses hand resource ids to their base
 * attributes and replace them with looked-up text when read.
 */
using System;
using System.ComponentModel;
using Obnevio.ComponentModel;

namespace Obnevio.BatchProcessor.Processes
{
	/// <summary>
	/// Summary description for HR.
	/// </summary>
	internal sealed class HR
	{
		private static HR instance;
		private System.Resources.ResourceManager resources;
		/// <summary>
		/// Resolves to "Obnevio.BatchProcessor.Processes.HelpResources", the base name the
		/// ResourceManager searches.
		/// </summary>
		private string resourceClass = typeof(HR).Namespace + ".HelpResources";

		private HR()
		{
			resources = new System.Resources.ResourceManager(resourceClass, this.GetType().Assembly);
		}

		private static HR Instance
		{
			get
			{
				// The instance is built on the first access to Resources, GetObject or GetString.
				if (instance == null)
					instance = new HR();
				return instance;
			}
		}

		public static System.Resources.ResourceManager Resources
		{
			get
			{
				return Instance.resources;
			}
		}

		public static object GetObject(string name)
		{
			if (Instance == null)
				return null;
			return Instance.resources.GetObject(name);
		}

		public static string GetString(string name)
		{
			if (Instance == null)
				return null;
			return Instance.resources.GetString(name);
		}
	}

	#region Attribute subclasses

	[AttributeUsageAttribute(AttributeTargets.All)]
	internal sealed class HRDisplayNameAttribute : DisplayNameAttribute
	{
		bool replaced = false;
		public HRDisplayNameAttribute(string stringId)
			: base(stringId)
		{
		}

		public override string DisplayName {
			get {
				// The base getter first returns the id from the constructor. After one lookup it
				// returns the stored text, which is null if the id has no resource.
				if (!replaced) {
					DisplayNameValue = HR.GetString(base.DisplayName);
					replaced = true;
				}
				return base.DisplayName;
			}
		}
	}

	[AttributeUsageAttribute(AttributeTargets.All)]
	internal sealed class HRDescriptionAttribute : DescriptionAttribute
	{
		bool replaced = false;
		public HRDescriptionAttribute(string stringId)
			: base(stringId)
		{
		}

		public override string Description {
			get {
				// Same one-time swap as the display name: the first read replaces the id with its
				// resource text.
				if (!replaced) {
					DescriptionValue = HR.GetString(base.Description);
					replaced = true;
				}
				return base.Description;
			}
		}
	}

	[AttributeUsageAttribute(AttributeTargets.All)]
	internal sealed class HRCategoryAttribute : CategoryAttribute
	{
		public HRCategoryAttribute(string stringId)
			: base(stringId)
		{
		}

		/// <summary>
		/// CategoryAttribute calls this to turn the stored id into the text it returns.
		/// </summary>
		protected override string GetLocalizedString(string value)
		{
			return HR.GetString(value);
		}
	}


	internal sealed class HREditPanelHelpAttribute : EditPanelHelpAttribute
	{
		public HREditPanelHelpAttribute(string titleId, string textId ) : base( titleId, textId )
		{
		}

		public override string Text {
			get {
				// No caching here, so each read repeats the lookup.
				return HR.GetString(base.Text);
			}
		}

		public override string Title {
			get {
				return HR.GetString( base.Title );
			}
		}
	}

	internal sealed class HREditPanelHelpItemAttribute : EditPanelHelpItemAttribute
	{
		public HREditPanelHelpItemAttribute(string titleId, string textId) : base(titleId, textId, string.Empty, int.MaxValue )
		{
		}

		public HREditPanelHelpItemAttribute(string titleId, string textId, string exampleId ) :  base( titleId, textId, exampleId, int.MaxValue )
		{
		}

		public override string Example {
			get {
				// An item built without an example id has an empty example, so no lookup is done
				// for it.
				if (string.IsNullOrEmpty(base.Example))
					return string.Empty;
				else
					return HR.GetString(base.Example);
			}
		}

		public override string Text {
			get {
				return HR.GetString(base.Text);
			}
		}

		public override string Title {
			get {
				return HR.GetString( base.Title );
			}
		}
	}
	#endregion
}
