using System;

namespace Obnevio.RepositoryAccess.Data
{
	//Data types supported by the ADO.NET API.
	[Flags]
	//ADO.NET Repository API.
	public enum LfDbType
	{
		/// <summary>
		/// Unknown type. May be returned by GetType, but not actually supported for use
		/// as an output parameter.
		/// </summary>
		Unknown	= 0,
		/// <summary>
		/// NULL value.
		/// </summary>
		Null	= 1,
		/// <summary>
		/// String type.
		/// </summary>
		String	= 2,
		/// <summary>
		/// Date and/or time.
		/// </summary>
		TimeStamp	= 4,
		/// <summary>
		/// Integer type.
		/// </summary>
		Int32	= 8,
		/// <summary>
		/// Integer with decimal type.
		/// </summary>
		Decimal	= 16,
		/// <summary>
		/// UInt Decimal type.
		/// </summary>
		UInt32  = 32,
		/// <summary>
		/// Large Integer type.
		/// </summary>
		Int64	= 64
	}
}
