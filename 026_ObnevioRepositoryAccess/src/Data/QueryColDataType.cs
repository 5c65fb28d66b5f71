using System;

namespace Obnevio.RepositoryAccess.Data
{
	/// <summary>
	/// Internal, since no access modifier is given. Each number must equal the QUERYCOLDATATYPE_
	/// constant named beside it, so members may be renamed but not renumbered.
	/// </summary>
	enum QueryColDataType
	{
		Unknown	= 0,
		Int = 1, // QUERYCOLDATATYPE_INT				= 1
		Int64 = 2, // QUERYCOLDATATYPE_INT64				= 2
		Decimal = 3, // QUERYCOLDATATYPE_DECIMAL			= 3
		Boolean = 4, // QUERYCOLDATATYPE_BOOLEAN			= 4
		String = 5, // QUERYCOLDATATYPE_STRING			= 5
		Date = 6, // QUERYCOLDATATYPE_DATE				= 6
		DateTime = 7, // QUERYCOLDATATYPE_DATETIME			= 7
		Time = 8, // QUERYCOLDATATYPE_TIME				= 8
		Trustee = 9, // QUERYCOLDATATYPE_TRUSTEE			= 9
		Path = 10, // QUERYCOLDATATYPE_PATH				= 10
		Clob = 11, // QUERYCOLDATATYPE_CLOB				= 11
		Blob = 12, // QUERYCOLDATATYPE_BLOB				= 12
		Edoc = 13, // QUERYCOLDATATYPE_EDOC				= 13
		Image = 14, // QUERYCOLDATATYPE_IMAGE				= 14
		Location = 15, // QUERYCOLDATATYPE_LOCATION			= 15
		Thumbnail = 16, // QUERYCOLDATATYPE_THUMBNAIL			= 16
		Null = 17, // QUERYCOLDATATYPE_NULL				= 17
		LiteralString = 18, // QUERYCOLDATATYPE_LITERAL_STRING	= 18
		LiteralInt = 19, // QUERYCOLDATATYPE_LITERAL_INT		= 19
		LiteralDecimal = 20, // QUERYCOLDATATYPE_LITERAL_DECIMAL	= 20
		Sid = 21, // QUERYCOLDATATYPE_SID				= 21
		PropBlob = 22, // QUERYCOLDATATYPE_PROP_BLOB		= 22
		LiteralDate = 23, // QUERYCOLDATATYPE_LITERAL_DATE		= 23
		/// <summary>
		/// The C# name differs from the constant here: LiteralDateTime pairs with
		/// LITERAL_TIMESTAMP, and LiteralLong below pairs with LITERAL_INT64.
		/// </summary>
		LiteralDateTime = 24, // QUERYCOLDATATYPE_LITERAL_TIMESTAMP	= 24
		LiteralTime = 25, // QUERYCOLDATATYPE_LITERAL_TIME		= 25
		ContextHit = 26, // QUERYCOLDATATYPE_CONTEXT_HIT		= 26
		LiteralLong = 27, // QUERYCOLDATATYPE_LITERAL_INT64		= 27
		BindVar = 28, // QUERYCOLDATATYPE_BIND_VAR			= 28
		Text = 29, // QUERYCOLDATATYPE_TEXT				= 29
		ContextHitEx = 30 // QUERYCOLDATATYPE_CONTEXT_HIT_EX	= 30
	}
}
