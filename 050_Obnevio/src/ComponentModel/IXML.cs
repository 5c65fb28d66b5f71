using System;
using Obnevio.ComponentModel.Serialization;
using System.Runtime.InteropServices;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Indicates that an object has XML to/from conversion methods.
    /// </summary>
    /// <remarks>
    /// <note>Use the IXmlSerializable interface for objects that will be serialized in .NET to maintain
    /// future compatibility as we move towards a more serialization-oriented programming model.
    /// This interface is not guaranteed to be maintained across major versions.</note>
    /// </remarks>
    internal interface IXML
    {
        /// <summary>
        /// Reads an XML string from an object.
        /// </summary>
        /// <param name="xml"></param>
        /// <exception cref="LfXmlException">An error occurred getting data</exception>
        void FromXML(string xml);
        /// <summary>
        /// Returns an XML string representing the object.
        /// </summary>
        /// <returns></returns>
        string ToXML();
    }
}


namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Describes a token that contains just a date.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    [Obsolete("Use Obnevio.DateStruct", false)] // note: there's a doc area in which this is referenced.  Remove the reference if this is removed.
    public struct LfDate
    {
        /// <summary>
        /// 1-31.
        /// </summary>
        public byte byDay;
        /// <summary>
        /// 1-12, January is 1.
        /// </summary>
        public byte byMonth;
        /// <summary>
        /// Full year.
        /// </summary>
        public ushort wYear;
    }
	/// <summary>
	/// Describes a token containing a date and time.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack=8)]
    [Obsolete("Use Obnevio.DateTimeStruct", false)] // note: there's a doc area in which this is referenced.  Remove the reference if this is removed.
    public struct LfDateTime
	{
		/// <summary>
		/// 1-31.
		/// </summary>
		public byte byDay;
		/// <summary>
		/// 1-12, January is 1.
		/// </summary>
		public byte byMonth;
		/// <summary>
		/// Full year.
		/// </summary>
		public ushort wYear;

		/// <summary>
		/// 0-23.
		/// </summary>
		public byte byHour;
		/// <summary>
		/// 0-59.
		/// </summary>
		public byte byMinute;
		/// <summary>
		/// 0-59.
		/// </summary>
		public byte bySecond;
	}
}
