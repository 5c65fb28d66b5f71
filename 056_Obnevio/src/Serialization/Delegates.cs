/*
 * Delegate types for XML read and write callbacks, each passing caller-supplied data of type T.
 */
using System;
using System.Xml;

namespace Obnevio.Serialization
{
	/// <summary>
	/// Unlike the writer callback, the reader also receives a Version.
	/// </summary>
	public delegate void ReadXmlCallback<T>(XmlReader reader, Version version, IServiceProvider provider, T callbackData);
	public delegate void WriteXmlCallback<T>(XmlWriter writer, IServiceProvider provider, T callbackData);
}
