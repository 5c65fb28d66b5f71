/*
 * Declares the COM interfaces through which managed code drives an unmanaged batch processing
 * engine. A process receives an IBPContext in Process and reaches the current page and document
 * through it. From those it gets their token managers, status message collections and the page and
 * document XML. ComImport with a Guid makes a cast to one of these types ask the COM object for
 * that interface. Calls go through the interface's vtable, so a member's position in each
 * declaration, not its DispId, selects the slot it calls: reordering or inserting members shifts
 * every later call.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.BPINTERFACES10Lib
{
	// Interface:IBPContext
	// GUID: 0FFAD3A5-8841-4D3E-A9C5-535EAC927C21
	[Guid("0FFAD3A5-8841-4D3E-A9C5-535EAC927C21")]
	[ComImport]
	public interface IBPContext
	{
		 /// <summary>
		 /// DispId 0 is the COM default-value id; the read-only BStr comes back as a managed
		 /// string.
		 /// </summary>
		 [DispId(0)]
		 string XML
		 {
			 [MethodImpl(MethodImplOptions.InternalCall)]
			 [DispId(0)]
			 [return: MarshalAs(UnmanagedType.BStr)]
			 get;
		 }

		/// <summary>
		/// Returns the token manager for the whole context, as a COM interface pointer wrapped for
		/// managed use.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(2)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IBPTokenManager GetTokenManager();

		/// <summary>
		/// Settable, so the caller can point the context at another page before handing it to a
		/// process.
		/// </summary>
		[DispId(4)]
		IBPPageEx Page
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(4)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(4)]
			[param: In]
			[param: MarshalAs(UnmanagedType.Interface)]
			set;
		}

		/// <summary>
		/// The document the current page belongs to; like Page it can be read and replaced.
		/// </summary>
		[DispId(5)]
		IBPDocumentEx Document
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(5)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(5)]
			[param: In]
			[param: MarshalAs(UnmanagedType.Interface)]
			set;
		}

	
		// Members of the fuller copy of this interop in Obnevio.QuickFields.Processes.Runtime, built here once.
		string DocumentID { get; set; }

		/// <summary>
		/// The session variables by name (COM's parameterized property SessionVariables); C# reads it as
		/// context["name"]. An interface can't have both an indexer and a DefaultMember attribute.
		/// </summary>
		[IndexerName("SessionVariables")]
		[DispId(8)]
		string this[[In][MarshalAs(UnmanagedType.BStr)] string Name]
		{
			// Looked up by name; both the name and the returned value cross as BStr, so
			// context["name"] reads one session variable.
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(8)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			// Assigning context["name"] = value stores a session variable under that name.
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(8)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}
	}

	// Interface:IBPDocumentEx
	// GUID: 5E883AA4-D8B1-45CF-AE19-02D791EEEED0
	[Guid("5E883AA4-D8B1-45CF-AE19-02D791EEEED0")]
	[ComImport]
	[DefaultMember("XML")]
	public interface IBPDocumentEx
	{
		 /// <summary>
		 /// Also reached as the interface's default member through the DefaultMember attribute
		 /// above.
		 /// </summary>
		 [DispId(0)]
		 string XML
		 {
			 [MethodImpl(MethodImplOptions.InternalCall)]
			 [DispId(0)]
			 [return: MarshalAs(UnmanagedType.BStr)]
			 get;
		 }

		/// <summary>
		/// The document's own token manager, separate from the page's and the context's.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(4)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IBPTokenManager GetTokenManager();
	
		/// <summary>
		/// Carries no DispId, so it is reached only by its vtable slot after GetTokenManager.
		/// </summary>
		IBPStatusMessages GetStatusMessages();
	}


	// Interface:IBPPageEx
	// GUID: 956703D1-0525-4C20-8685-C06784094358
	[Guid("956703D1-0525-4C20-8685-C06784094358")]
	[ComImport]
	[DefaultMember("XML")]
	public interface IBPPageEx
	{
		 [DispId(0)]
		 string XML
		 {
			 [MethodImpl(MethodImplOptions.InternalCall)]
			 [DispId(0)]
			 [return: MarshalAs(UnmanagedType.BStr)]
			 get;
		 }

		/// <summary>
		/// Token manager scoped to this page.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(3)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IBPTokenManager GetTokenManager();

		/// <summary>
		/// Collection to which processes can add messages about this page.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(9)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IBPStatusMessages GetStatusMessages();
	
		/// <summary>
		/// Fills the page from an IBPXMLMarkup reader, the same attribute reader and writer type
		/// the annotation classes use in LoadProperties and SaveProperties.
		/// </summary>
		void LoadProperties([In] [MarshalAs(UnmanagedType.Interface)] IBPXMLMarkup pXMLMarkup);

		/// <summary>
		/// These four property pairs give the page's image, text, location and annotation files;
		/// each can be replaced.
		/// </summary>
		IBPImageFile Image { get; set; }

		IBPTextFile Text { get; set; }

		IBPLocFile Locations { get; set; }

		IBPAnnotationFile Annotations { get; set; }
	}


	// Interface:IBPPageRange
	// GUID: DC390546-B434-4FD4-BB6A-63ED36B72C11
	[Guid("DC390546-B434-4FD4-BB6A-63ED36B72C11")]
	[ComImport]
	[DefaultMember("XML")]
	public interface IBPPageRange
	{
		 [DispId(0)]
		 string XML
		 {
			 [MethodImpl(MethodImplOptions.InternalCall)]
			 [DispId(0)]
			 [return: MarshalAs(UnmanagedType.BStr)]
			 get;
		 }

		/// <summary>
		/// The range as one string; InRange is the way to test a page against it.
		/// </summary>
		[DispId(1)]
		string Range
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

	
		/// <summary>
		/// Tells whether the given page number falls inside Range.
		/// </summary>
		bool InRange([In] int lPageNumber);
	}


	// Interface:IBPProcessEx
	// GUID: F02A9CB5-A258-48F5-B115-3C2378F33CE0
	[Guid("F02A9CB5-A258-48F5-B115-3C2378F33CE0")]
	[ComImport]
	public interface IBPProcessEx
	{
		/// <summary>
		/// Restores the process's settings from markup; SaveProperties below writes them to the
		/// same markup type.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(101)]
		void LoadProperties([In] [MarshalAs(UnmanagedType.Interface)] IBPXMLMarkup pXMLMarkup);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(102)]
		void SaveProperties([In] [MarshalAs(UnmanagedType.Interface)] IBPXMLMarkup pXMLMarkup);

		 [DispId(0)]
		 string XML
		 {
			 [MethodImpl(MethodImplOptions.InternalCall)]
			 [DispId(0)]
			 [return: MarshalAs(UnmanagedType.BStr)]
			 get;
		 }

		/// <summary>
		/// UnmanagedType.Struct marshals a COM VARIANT, so the result arrives as a plain object the
		/// caller must cast.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(202)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object GetPropertyNames();

		[DispId(1)]
		string Name
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		/// <summary>
		/// BPProcessMode's values are separate bits (1, 2, 4, 8), with 0 meaning none.
		/// </summary>
		[DispId(3)]
		BPProcessMode Mode
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(3)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(3)]
			[param: In]
			set;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(5)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IBPZoneManager GetZoneManager();

		/// <summary>
		/// Runs the process on the page and document the context holds; the bool is its result.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(6)]
		bool Process([In] [MarshalAs(UnmanagedType.Interface)] IBPContext pContext);

		/// <summary>
		/// Settable, so the engine can tag the process with one of the BPProcessTypeEnum values.
		/// </summary>
		[DispId(7)]
		BPProcessTypeEnum ProcessType
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(7)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(7)]
			[param: In]
			set;
		}

		/// <summary>
		/// The pages this process applies to, checked with IBPPageRange.InRange.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(8)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IBPPageRange GetPageRange();

		/// <summary>
		/// Culture name as a string, marshalled as BStr both ways.
		/// </summary>
		[DispId(9)]
		string Culture
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(9)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(9)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		}


	// Interface:IBPStatusMessage
	// GUID: 76F902C5-1CE1-427C-9A12-517066911AAA
	[Guid("76F902C5-1CE1-427C-9A12-517066911AAA")]
	[ComImport]
	[DefaultMember("XML")]
	public interface IBPStatusMessage
	{
		 [DispId(0)]
		 string XML
		 {
			 [MethodImpl(MethodImplOptions.InternalCall)]
			 [DispId(0)]
			 [return: MarshalAs(UnmanagedType.BStr)]
			 get;
		 }

		[DispId(1)]
		string ProcessName
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		/// <summary>
		/// One of three levels: error 1, warning 2, information 3.
		/// </summary>
		[DispId(2)]
		BPStatusMessageType MessageType
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(2)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(2)]
			[param: In]
			set;
		}

		[DispId(3)]
		string Message
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(3)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(3)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

	}


	// Interface:IBPStatusMessages
	// GUID: 63284B02-3D04-4662-9644-8A53C1044524
	[Guid("63284B02-3D04-4662-9644-8A53C1044524")]
	[ComImport]
	[DefaultMember("XML")]
	public interface IBPStatusMessages
	{
		 [DispId(0)]
		 string XML
		 {
			 [MethodImpl(MethodImplOptions.InternalCall)]
			 [DispId(0)]
			 [return: MarshalAs(UnmanagedType.BStr)]
			 get;
		 }

		/// <summary>
		/// Adds a message object already built and filled in by the caller.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1)]
		void AddStatusMessage([In] [MarshalAs(UnmanagedType.Interface)] IBPStatusMessage pStatusMessage);

		/// <summary>
		/// Builds and adds a message from its three parts in one call, without first making an
		/// IBPStatusMessage.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(6)]
		void AddMessage([In] [MarshalAs(UnmanagedType.BStr)] string Message, [In] BPStatusMessageType MessageType, [In] [MarshalAs(UnmanagedType.BStr)] string ProcessName);
	}


	// Interface:IBPToken
	// GUID: 3C77F9C4-EC4C-4863-AEE0-121C6E2ABAC4
	[Guid("3C77F9C4-EC4C-4863-AEE0-121C6E2ABAC4")]
	[ComImport]
	[DefaultMember("XML")]
	public interface IBPToken
	{
		 [DispId(0)]
		 string XML
		 {
			 [MethodImpl(MethodImplOptions.InternalCall)]
			 [DispId(0)]
			 [return: MarshalAs(UnmanagedType.BStr)]
			 get;
		 }

		[DispId(2)]
		string Name
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(2)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(2)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		/// <summary>
		/// Typed as int rather than BPTokenType; that enum's values are separate bits, so
		/// bpTokenTypePage | bpTokenTypeReadOnly gives 0x4 | 0x10 = 0x14.
		/// </summary>
		[DispId(3)]
		int TokenType
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(3)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(3)]
			[param: In]
			set;
		}

		/// <summary>
		/// Tells how TokenValueEx should be read, for example bpTokenDataTypeLong or
		/// bpTokenDataTypeArray.
		/// </summary>
		[DispId(4)]
		BPTokenDataType DataType
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(4)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(4)]
			[param: In]
			set;
		}

		/// <summary>
		/// The value as a VARIANT, arriving as an object whose managed type follows DataType.
		/// </summary>
		[DispId(7)]
		object TokenValueEx
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(7)]
			[return: MarshalAs(UnmanagedType.Struct)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(7)]
			[param: In]
			[param: MarshalAs(UnmanagedType.Struct)]
			set;
		}

	
		/// <summary>
		/// String form of the value, declared without attributes, so it uses default string
		/// marshalling.
		/// </summary>
		string TokenValue { get; set; }

		/// <summary>
		/// Verified is 0 and unverified is 1.
		/// </summary>
		BPTokenVerificationStatus VerificationStatus { get; set; }
	}
}
