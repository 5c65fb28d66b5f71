/*
 * A class attribute holding a GUID parsed from a string; new Guid throws on null or badly
 * formatted text.
 */
using System;
using System.Runtime.InteropServices;

namespace Obnevio.ComponentModel
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class GenericAddOn : Attribute
	{
		private Guid m_guid;
		public GenericAddOn(string guid)
		{
			m_guid = new Guid(guid);
		}

		public Guid GUID { get { return this.m_guid; } }
	}
}
