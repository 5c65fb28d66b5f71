/*
 * Declares two class attributes for marking add-on classes. AddOnInformation takes company, name,
 * version and description in its constructor and exposes them as read-only values. It also has
 * three internal settable slots, a constructor, an assembly and a flag, which code in the same
 * assembly fills in after reading the attribute. ObnevioAddonAttribute holds one key string that
 * only code inside the assembly can read.
 */
using System;

namespace Obnevio.ComponentModel
{
	/// <summary>
	/// Only one instance is allowed per class, and Inherited = false means a derived class does not
	/// report its base class's attribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class AddOnInformation : Attribute
	{
		private string m_Description;
		private string m_Company;

		private string m_name;
		private string m_version;
		private System.Reflection.ConstructorInfo m_info;
		private System.Reflection.Assembly m_Assembly;
		private bool m_Obnevio;
		public AddOnInformation(string company, string name, string version, string key, string description)
		{
			this.m_Company = company;
			this.m_name = name;
			this.m_version = version;
			this.m_Description = description;
		}
		public string Company
		{
			get
			{
				return this.m_Company;
			}
		}
		public string Name
		{
			get
			{
				return this.m_name;
			}
		}
		public string Version
		{
			get
			{
				return this.m_version;
			}
		}
		public string Description
		{
			get
			{
				return this.m_Description;
			}
		}
		/// <summary>
		/// The constructor does not set this, nor Assembly or IsObnevio, so they stay null or
		/// false until assigned internally.
		/// </summary>
		internal System.Reflection.ConstructorInfo ConstructorInformation
		{
			get
			{
				return this.m_info;
			}
			set
			{
				this.m_info = value;
			}
		}
		internal System.Reflection.Assembly Assembly
		{
			get
			{
				return this.m_Assembly;
			}
			set
			{
				this.m_Assembly = value;
			}
		}
		internal bool IsObnevio
		{
			get
			{
				return this.m_Obnevio;
			}
			set
			{
				this.m_Obnevio = value;
			}
		}
	}
	
	/// <summary>
	/// With no AttributeUsage of its own, the defaults apply: it may go on any target, only once
	/// per target, and derived classes inherit it.
	/// </summary>
	public sealed class ObnevioAddonAttribute : Attribute
	{
		private string m_key;
		public ObnevioAddonAttribute(string key)
		{
			this.m_key = key;
		}
		internal string Key
		{
			get { return this.m_key; }
		}
	}
}
