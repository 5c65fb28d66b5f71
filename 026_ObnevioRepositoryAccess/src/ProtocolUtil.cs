/*
 * Gathers the protocol constants and static helpers used to talk to the repository server. They
 * build server and repository URLs, escape names, and swap path separators between user form and
 * protocol form. Others format lock and If tokens, and check host names and characters. A second
 * group turns server replies into exceptions: DecodeErrorCode turns error header text into a
 * number, DecodeError maps that number plus the HTTP status to an exception type, and the
 * multi-status readers walk WebDAV XML bodies and gather per-item failures into a
 * MultiStatusException. The rest connect to a WMI scope and convert watermark positions and
 * disposition states, each working only on its arguments and the constants here.
 */
namespace Obnevio.RepositoryAccess
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Management;
	using System.Security;
	using System.Text;
	using System.Xml;
	using Obnevio.HttpClient;
	using Obnevio.RepositoryAccess.Common;
	using Obnevio.RepositoryAccess.Properties;
	using Obnevio.RepositoryAccess.Records;
	using Obnevio.RepositoryAccess.Upload;

	/// <summary>Provides protocol constants and utility methods.</summary>
	internal static partial class ProtocolUtil
	{
		/// <summary>
		/// A repository port equal to DEFAULT_PORT or DEFAULT_SECURE_PORT is left out of the URL
		/// that GetRepositoryHref builds, so only other port numbers appear after the host.
		/// </summary>
		public const int DEFAULT_PORT = 80;
		public const int DEFAULT_SECURE_PORT = 443;
		public const int DEFAULT_NOTIFICATION_PORT = 5051;
		public const int DEFAULT_CATALOG_PORT = 5053;
		public const int DEFAULT_LFAPI_PORT = 1888;

		public const string FEATURE_MULTIPART_BRIEFCASES = "multipart-briefcases";
		public const string FEATURE_MULTIPART_EDOCS = "multipart-edocs";
		public const string FEATURE_LDAP_TRUSTEES = "ldap-trustees";

		public const string FEATURE_ROW_NUMBER_FOR_NAME = "x-rownum";
		public const string FEATURE_ENCRYPTED_BRIEFCASES = "encrypted-briefcases";
		public const string FEATURE_64BIT_RECYCLEBIN_INT = "recbinlst-64bitint";
		public const string FEATURE_MULTI_COLUMN_SORT = "multi-column-sort";
		public const string FEATURE_SEARCH_ROW_NUMBER_FOR_NAME = "x-search-rownum";
		public const string FEATURE_FIELD_TABLE = "field-table";

		/// <summary>
		/// The value lists protocol names with their accepted version numbers, highest first;
		/// commas separate the versions and semicolons separate the protocols.
		/// </summary>
		public const string PROTOCOL_VERSIONS = "report=3,2,1;lst=6,5,4,3,2,1";
		public const string LRNP_VERSION = "LRNP/1.1";

		/// <summary>
		/// Turned into a TimeSpan by ConnectToWmiScope and set as the connection timeout.
		/// </summary>
		public const int WMI_CONNECT_TIMEOUT = 15;      // seconds

		public const int HTTP_SEND_TIMEOUT = 45;        // seconds
		public const int HTTP_RECEIVE_TIMEOUT = 900;    // seconds

		public const int LOGIN_TIMEOUT = 20;            // seconds
		public const int PING_TIMEOUT = 2;              // seconds
		public const int LOCK_REFRESH_TIMEOUT = 2;      // seconds

		public const int ENTRY_LIST_MAGIC = 0x0201FA02;
		public const int REPORT_MAGIC = 0x02A9515B;
		public const byte REPORT_DELIMITER = 0xCE;

		public const int ROOT_FOLDER_ID = 1;

		// NOTE: This does not follow the RFC2396 definition, as . should be encoded according to the RFC2396 spec.
		// However, we have found that IIS 6.0 will not successfully decode . if it is encoded.
		public static string EscapeDataString(string name)
		{
			// Uri.EscapeDataString leaves dots as they are, so the Replace turns every dot into
			// %2e; for example "a.b c" becomes "a%2eb%20c".
			return Uri.EscapeDataString(name).Replace(".", "%2e");
		}

		public static string UnescapeDataString(string name)
		{
			// Reverses EscapeDataString: "%2e" decodes back to "." just as "%20" decodes back to a
			// space.
			return Uri.UnescapeDataString(name);
		}

		public static string GetServerHref(ISession session)
		{
			// Uses ServerName and no port, unlike GetRepositoryHref, which uses the IDN name and
			// adds any non-default port.
			return (session.IsSecure ? "https://" : "http://") + session.Repository.ServerName + "/lf";
		}

		public static string GetRepositoryHref(ISession session)
		{
			if (!session.IsSecure)
			{
				if (session.Repository.Port != ProtocolUtil.DEFAULT_PORT)
				{
					return "http://" + session.Repository.GetIdnName() + ":" + session.Repository.Port.ToString(CultureInfo.InvariantCulture) + "/lf";
				}
				else
				{
					return "http://" + session.Repository.GetIdnName() + "/lf";
				}
			}
			else
			{
				if (session.Repository.SecurePort != ProtocolUtil.DEFAULT_SECURE_PORT)
				{
					return "https://" + session.Repository.GetIdnName() + ":" + session.Repository.SecurePort.ToString(CultureInfo.InvariantCulture) + "/lf";
				}
				else
				{
					return "https://" + session.Repository.GetIdnName() + "/lf";
				}
			}
		}

		/// <summary>
		/// Translates a URI path into the protocol canonical format.
		/// </summary>
		/// <param name="path">The path to translate.</param>
		/// <returns>A copy of the path translated into an LRNP url path string.</returns>
		public static string ToProtocolPath(string path)
		{
			StringBuilder protocolRep = new StringBuilder(path.Length);
			// Swaps the two separators in one pass, so a literal slash inside a name survives as a
			// backslash; for example "\Folder\a/b" becomes "/Folder/a\b". ToUserPath undoes this
			// exactly.
			for (int i = 0; i < path.Length; i++)
			{
				char x = path[i];
				if (x == '\\')
				{
					protocolRep.Append('/');
				}
				else if (x == '/')
				{
					// Escape the escape character.
					protocolRep.Append('\\');
				}
				else
				{
					protocolRep.Append(x);
				}
			}
			return protocolRep.ToString();
		}

		/// <summary>
		/// Translates a URI path expressed in the protocol canonical format into a system
		/// native format.
		/// </summary>
		/// <param name="path">The path to translate.</param>
		/// <returns>A copy of the path translated into a Win32 style.</returns>
		public static string ToUserPath(string path)
		{
			StringBuilder userRep = new StringBuilder(path.Length);
			for (int i = 0; i < path.Length; i++)
			{
				char x = path[i];
				// Mirror of ToProtocolPath; for example "/Folder/a\b" becomes "\Folder\a/b", so a
				// round trip gives back the input.
				if (x == '/')
				{
					userRep.Append('\\');
				}
				else if (x == '\\')
				{
					// Remove the escape.
					userRep.Append('/');
				}
				else
				{
					userRep.Append(x);
				}
			}
			return userRep.ToString();
		}

		public static string GetLockTokenHeader(string rawToken)
		{
			// Wraps the token as "<urn:uuid:TOKEN>"; the token text is not checked.
			return "<" + "urn:uuid:" + rawToken + ">";
		}

		public static string GetLockTokenHeader(Guid lockGuid)
		{
			// The "D" format writes the GUID as 32 hex digits in hyphenated groups, the form
			// expected inside the urn:uuid wrapper.
			return GetLockTokenHeader(lockGuid.ToString("D"));
		}

		/// <summary>Makes then returns an untagged If token.</summary>
		/// <param name="rawToken">The raw token for which we need an untagged If token.</param>
		public static string GetUntaggedIfToken(string rawToken)
		{
			// An untagged If token is the lock token header in parentheses, for example
			// "(<urn:uuid:...>)".
			return "(" + GetLockTokenHeader(rawToken) + ")";
		}

		/// <summary>Makes then returns an untagged If token.</summary>
		/// <param name="lockGuid">The GUID for which we need an untagged If token.</param>
		public static string GetUntaggedIfToken(Guid lockGuid)
		{
			return GetUntaggedIfToken(lockGuid.ToString("D"));
		}

		public static string GetUntaggedIfToken(EntryLock entryLock)
		{
			return GetUntaggedIfToken(entryLock.LockGuid);
		}

		public static string BgrStringFromColor(LfColor color)
		{
			// A colour other than transparent is written as the BGR value in at least six
			// uppercase hex digits; for example a BGR value of 255 gives "0x0000FF". Transparent
			// gets the all-ones value in lowercase.
			if (color != LfColor.TRANSPARENT)
			{
				return string.Format(CultureInfo.InvariantCulture, "0x{0:X06}", color.ToBgr());
			}
			else
			{
				return "0xffffffff";
			}
		}

		public static bool IsWordElement(char c)
		{
			// Below 178, letters, digits and '@' count as word characters. Above that, letters and
			// digits count unless the character is one of the four listed code points, which are
			// always rejected.
			if (c < 178)
			{
				return char.IsLetterOrDigit(c) || '@' == c;
			}
			else if (c != 178 && c != 179 && c != 185 && c != 402)
			{
				return char.IsLetterOrDigit(c);
			}
			return false;
		}

		/// <summary>Determines if the specificed char is The CJK Symbols and Punctuation, Hiragana, Katakana or CJK Ideographic character.</summary>
		public static bool IsCJKCharacter(char c)
		{
			// Tests a single UTF-16 char against fixed Basic Multilingual Plane ranges. Characters
			// in the supplementary planes arrive as surrogate pairs and are tested by
			// IsCJKExtensionChar instead.
			if ('\u2E80' <= c && c <= '\u2FFF')
			{
				return true;
			}
			else if ('\u3004' <= c && c <= '\u3007')
			{
				return true;
			}
			else if ('\u3012' == c)
			{
				return true;
			}
			else if ('\u3040' <= c && c <= '\u31BF')
			{
				return true;
			}
			else if ('\u31F0' <= c && c <= '\uA4CF')
			{
				return true;
			}
			else if ('\uAC00' <= c && c <= '\uD7AF')
			{
				return true;
			}
			else if ('\uF900' <= c && c <= '\uFAFF')
			{
				return true;
			}
			else if ('\uFF66' <= c && c <= '\uFF9D')
			{
				return true;
			}
			else if ('\uFFA1' <= c && c <= '\uFFDC')
			{
				return true;
			}
			return false;
		}

		public static bool IsCJKExtensionChar(int c)
		{
			// Takes a full code point as an int, because values above 0xFFFF cannot fit in one
			// char; a surrogate pair has to be joined into one code point before the call.
			if (c >= 0x20000 && c <= 0x2A6DF)
			{
				return true;
			}
			else if (c >= 0x2A700 && c <= 0x2B81F)
			{
				return true;
			}
			else if (c >= 0x2F800 && c <= 0x2FA1F)
			{
				return true;
			}
			return false;
		}

		/// <summary>Determines if the specificed string follows the (limited) host name standard.</summary>
		public static bool IsValidHostName(string hostName)
		{
			// A null or empty name, or one longer than 255 characters, is rejected before any
			// label is checked.
			if (string.IsNullOrEmpty(hostName) || hostName.Length > 255)
			{
				return false;
			}
			// Splitting on dots means a trailing dot or ".." gives an empty label, which fails the
			// length test; for example "host." and "a..b" are both rejected.
			foreach (string label in hostName.Split('.'))
			{
				if (label.Length == 0 || label.Length > 63)
				{
					return false;
				}
				char c = label[0];
				// Each label must begin and end with an ASCII letter or digit, and may hold
				// hyphens only in the middle; so "my-host" passes and "-host" or "host-" fail.
				if (!(('A' <= c && c <= 'Z') || ('a' <= c && c <= 'z') || ('0' <= c && c <= '9')))
				{
					return false;
				}
				// A one-character label has the same first and last character, so the
				// first-character test alone decides it.
				if (label.Length > 1)
				{
					c = label[label.Length - 1];
					if (!(('A' <= c && c <= 'Z') || ('a' <= c && c <= 'z') || ('0' <= c && c <= '9')))
					{
						return false;
					}
					for (int i = 1; i < label.Length - 1; ++i)
					{
						c = label[i];
						if (!(('A' <= c && c <= 'Z') || ('a' <= c && c <= 'z') || ('0' <= c && c <= '9') || c == '-'))
						{
							return false;
						}
					}
				}
			}
			return true;
		}

		private static string ConvertIPv6LiteralToSafeForm(string address)
		{
			// The extra 18 characters of capacity cover the 17-character suffix plus a possible
			// leading '0'.
			StringBuilder safe = new StringBuilder(address.Length + 18);
			// A leading '0' before "::" keeps the result from starting with a hyphen once colons
			// become hyphens; for example "::1" becomes "0--1.ipv6-literal.net".
			if (address.StartsWith("::", StringComparison.Ordinal))
			{
				safe.Append('0');
			}
			for (int i = 0; i < address.Length; i++)
			{
				char ch = address[i];
				// Colons become hyphens and a '%' zone marker becomes 's', which turns the address
				// into a DNS-style name; for example "fe80::1%4" becomes
				// "fe80--1s4.ipv6-literal.net".
				if (ch == ':')
				{
					safe.Append('-');
				}
				else if (ch == '%')
				{
					safe.Append('s');
				}
				else
				{
					safe.Append(ch);
				}
			}
			safe.Append(".ipv6-literal.net");
			return safe.ToString();
		}

		/// <summary>Attempts to determine the actual IDN host, and port in the given host string.</summary>
		public static string ParseHostName(string hostString, out int port)
		{
			if (!string.IsNullOrEmpty(hostString))
			{
				// Strings shorter than two characters cannot be IPv6 literals, so they go straight
				// to the Uri parse.
				if (hostString.Length >= 2)
				{
					if (hostString[0] != '[')
					{
						// Magic handling for unbracketted IPv6 literal addresses.
						int firstColon = hostString.IndexOf(':');
						// Two or more colons without brackets are taken as a bare IPv6 address. A
						// single colon is left alone so that "host:8080" still parses as a host
						// and a port.
						if (firstColon != -1 && firstColon + 1 < hostString.Length && hostString.IndexOf(':', firstColon + 1) != -1)
						{
							hostString = ConvertIPv6LiteralToSafeForm(hostString);
						}
					}
					else
					{
						// Magic handling for bracketted IPv6 literal addresses.
						int lastBracket = hostString.IndexOf(']', 1);
						if (lastBracket != -1)
						{
							// Only the part between the brackets is converted, and whatever
							// follows the closing bracket is kept; for example "[::1]:8080"
							// becomes "0--1.ipv6-literal.net:8080", so Uri still finds the port.
							hostString = ConvertIPv6LiteralToSafeForm(hostString.Substring(1, lastBracket - 1)) + hostString.Substring(lastBracket + 1);
						}
					}
				}
				Uri hostUri;
				// Parsing as an http URL lets Uri split the host and port; a default port (80) is
				// reported as -1, so callers see -1 both for "no port given" and for failure, when
				// the host is also null.
				if (Uri.TryCreate("http://" + hostString, UriKind.Absolute, out hostUri))
				{
					port = hostUri.IsDefaultPort ? -1 : hostUri.Port;
					return hostUri.DnsSafeHost;
				}
			}
			port = -1;
			return null;
		}

		/// <summary>Determines if the given value will display when rendered.</summary>
		public static bool IsDisplayable(string value)
		{
			// A null value throws, while an empty string or one made only of whitespace and
			// control characters returns false.
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			int length = value.Length;
			for (int i = 0; i < length; ++i)
			{
				if (!char.IsWhiteSpace(value[i]) && !char.IsControl(value[i]))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>Parses the status code out of an HTTP status line.</summary>
		public static int ParseHttpStatusCode(string statusLine)
		{
			// Returns 200 when the line is null or has no space. When the second token is not a
			// number it returns 0, because TryParse sets its out value to 0 on failure; for
			// example "HTTP/1.1 404 Not Found" gives 404.
			int result = (int)HttpStatusCode.OK;
			if (statusLine == null)
			{
				return result;
			}
			string[] strArray = statusLine.Split(' ');
			if (strArray.Length < 2)
			{
				return result;
			}
			int.TryParse(strArray[1], out result);
			return result;
		}

		/// <summary>Decodes an LF error code.</summary>
		public static uint DecodeErrorCode(string lfError)
		{
			int lfErrorCode = 0;
			if (lfError != null)
			{
				lfError = lfError.Trim();
				// A "0x" prefix is parsed as hex into a signed int. For example "0x80070057"
				// becomes a negative int, and the final cast gives back 0x80070057 as a uint,
				// which matches the hex cases in DecodeError. Text that fails to parse gives 0.
				if (lfError.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
				{
					int.TryParse(lfError.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out lfErrorCode);
				}
				else
				{
					int.TryParse(lfError, out lfErrorCode);
				}
				// NOTE: Some internal server components still return Win32 error codes without the
				// appropriate transformations.
				if ((lfErrorCode & 0x0FFF0000) == 0x40000)
				{
					lfErrorCode &= 0xFFFF;
				}
			}
			return (uint)lfErrorCode;
		}

		/// <summary>Decodes the specified the error code plus HTTP status code pair.</summary>
		/// <param name="status">The HTTP status code.</param>
		/// <param name="errorCode">The Obnevio-specific error code.</param>
		/// <returns>The decoded exception, or null if no error is reported.</returns>
		public static ObnevioRepositoryException DecodeError(int status, uint errorCode)
		{
			// Only status OK together with code 0 means success. Status OK with a nonzero code
			// falls to the default branch and is mapped by code; for example 200 with 9002 gives a
			// DuplicateObjectException.
			HttpStatusCode httpCode = (HttpStatusCode)status;
			if (httpCode == HttpStatusCode.OK && errorCode == 0)
			{
				return null;
			}
			ObnevioRepositoryException exception;
			switch (httpCode)
			{
				case HttpStatusCode.Unauthorized:
					// With no code, 401 and 403 carry a fixed resource message. Code 9008 gets the
					// base exception type rather than AccessDeniedException, and any other code
					// gets AccessDeniedException.
					if (errorCode == 0)
					{
						exception = new AccessDeniedException(Resources.ERR9013);
					}
					else if (errorCode == 9008)
					{
						exception = new ObnevioRepositoryException((int)errorCode);
					}
					else
					{
						exception = new AccessDeniedException((int)errorCode);
					}
					break;
				case HttpStatusCode.Forbidden:
					if (errorCode == 0)
					{
						exception = new AccessDeniedException(Resources.EIC_FORBIDDEN);
					}
					else if (errorCode == 9008)
					{
						exception = new ObnevioRepositoryException((int)errorCode);
					}
					else
					{
						exception = new AccessDeniedException((int)errorCode);
					}
					break;
				case HttpStatusCode.NotFound:
					exception = new ObjectNotFoundException((int)errorCode);
					break;
				// 423 is matched by its number because the enum is cast from the raw status.
				case (HttpStatusCode)423:
					exception = new LockedObjectException((int)errorCode);
					break;
				case HttpStatusCode.BadRequest:
					if (errorCode == 0)
					{
						exception = new ObnevioRepositoryException(Resources.EIC_BAD_REQUEST);
					}
					else
					{
						exception = new ObnevioRepositoryException((int)errorCode);
					}
					break;
				default:
					// For statuses without a case of their own, the exception type depends only on
					// the error code. The two hex codes are replaced by fixed repository codes
					// rather than passed through.
					switch (errorCode)
					{
						case 9001:
						case 9006:
						case 9015:
						case 9016:
						case 9021:
							exception = new ObjectNotFoundException((int)errorCode);
							break;
						case 9002:
							exception = new DuplicateObjectException((int)errorCode);
							break;
						case 9013:
						case 9075:
							exception = new AccessDeniedException((int)errorCode);
							break;
						case 9014:
							exception = new LockedObjectException((int)errorCode);
							break;
						case 0x80070057:
							exception = new ObnevioRepositoryException(9020);
							break;
						case 0x80004005:
							exception = new ObnevioRepositoryException(9036);
							break;
						default:
							exception = new ObnevioRepositoryException((int)errorCode);
							break;
					}
					break;
			}
			return exception;
		}

		/// <summary>Decodes the given HTTP response headers into an appropriate HTTP exception.</summary>
		public static Exception DecodeError(HttpResponse response)
		{
			uint errorCode = DecodeErrorCode(response.GetResponseHeader("X-LF-ErrorCode"));
			// A zero code covers a missing header as well as an explicit 0. Such a reply yields a
			// generic HttpException that holds the headers and status in Data, whatever the status
			// is.
			if (errorCode == 0)
			{
				// NOTE: errorCode can be 0 if the response has an error HTTP status but
				// does not have an X-LF-ErrorCode header.
				return new HttpException("HTTP error response. Status code " + ((int)response.StatusCode).ToString()) { Data = { { "Headers", response.Headers }, { "StatusCode", response.StatusCode } } };
			}
			ObnevioRepositoryException exception = DecodeError((int)response.StatusCode, errorCode);
			if (exception == null)
			{
				return null;
			}
			string strings = response.GetResponseHeader("X-LF-ErrorStrings");
			if (!string.IsNullOrEmpty(strings))
			{
				// The error strings go through HttpUrl.EscapeUrl before being stored on the
				// exception.
				exception.ErrorStrings = HttpUrl.EscapeUrl(strings);
			}
			return exception;
		}

		/// <summary>Provides what should be an appropriate exception for the given status code.</summary>
		public static Exception DecodeError(HttpStatusCode statusCode)
		{
			Exception exception;
			// Only the status is known here, so each exception is built with no error code. 401
			// has no case and falls to the base type.
			switch (statusCode)
			{
				case HttpStatusCode.Forbidden:
					exception = new AccessDeniedException();
					break;
				case HttpStatusCode.NotFound:
					exception = new ObjectNotFoundException();
					break;
				case (HttpStatusCode)423:
					exception = new LockedObjectException();
					break;
				default:
					exception = new ObnevioRepositoryException();
					break;
			}
			return exception;
		}

		/// <summary>
		/// Decode error which returned by the Delete method of database connections that correspond to the POST /v1/ODBCConnections/DeleteConnections method
		/// </summary>
		public static MultiStatusException DecodeMultiStatusError(HttpResponse response)
		{
			int errorCode = (int)ProtocolUtil.DecodeErrorCode(response.GetResponseHeader("X-LF-ErrorCode"));
			// The outer exception carries the header code, or 9039 when the header is missing or
			// zero. It is returned only if at least one item error is found in the body.
			MultiStatusException ex = new MultiStatusException(errorCode == 0 ? 9039 : errorCode);

			using (XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream()))
			{
				// After the first WebDAV response element, the loop reads to the end of the
				// document, so propstat blocks in every later response are handled too.
				if (reader.ReadToFollowing("response", XmlNamespace.WEBDAV))
				{
					while (reader.Read())
					{
						// Names are compared by lowercased prefixed name, so the code relies on
						// the server using the "d:" and "lf:" prefixes; a different prefix for the
						// same namespace would not match.
						if (reader.Name.ToLower() == "d:propstat")
						{
							// ID, description and code are reset for each propstat, so one item's
							// values never carry over to the next.
							string ID = null, lfErrorStr = null, innerErrorDescription = null;
							uint code = (uint)ErrorCode.OK;
							while (reader.Read())
							{
								if (reader.Name.ToLower() == "d:propstat" && reader.NodeType == XmlNodeType.EndElement)
								{
									// A propstat whose code is still OK at its end tag adds
									// nothing.
									if (code == (uint)ErrorCode.OK)
									{
										break;
									}

									// Add an error item
									InnerExtraException extraError = new InnerExtraException((int)code, ID, innerErrorDescription);
									if (!string.IsNullOrEmpty(lfErrorStr))
									{
										extraError.ErrorStrings = lfErrorStr;
									}
									ex.AddExtraError(extraError);
									break;
								}
								if (reader.NodeType == XmlNodeType.Element)
								{
									if (reader.Name.ToLower() == "d:prop")
									{
										// An empty d:prop has no end tag, so scanning for one
										// would read past the propstat; it is skipped instead.
										if (reader.IsEmptyElement)
										{
											continue;
										}
										while (reader.Read())
										{
											if (reader.Name.ToLower() == "d:prop" && reader.NodeType == XmlNodeType.EndElement)
											{
												break;
											}
											if (reader.NodeType == XmlNodeType.Element)
											{
												// Only the first child of d:prop is used: its
												// decoded local name becomes the item ID and its
												// namespace URI the description.
												ID = XmlUtil.FromWebDavName(reader.LocalName);
												innerErrorDescription = reader.NamespaceURI;
												break;
											}
										}
									}
									else
									{
										if (reader.Name.ToLower() == "lf:lferrorcode")
										{
											lfErrorStr = reader.GetAttribute("LF:errorstring");
											code = (uint)ProtocolUtil.DecodeErrorCode(reader.ReadString());
										}
									}
								}
							}
						}
						else if (reader.Name.ToLower() == "lf:lferrorcode")
						{
							// assign top level error
							uint code = (uint)ProtocolUtil.DecodeErrorCode(reader.ReadString());
							if (code != (uint)ErrorCode.OK)
							{
								InnerExtraException extraError = new InnerExtraException((int)code, String.Empty, String.Empty);
								ex.AddExtraError(extraError);
							}
						}
					}
				}
			}
			if (ex.ExtraErrorCount == 0)
			{
				return null;
			}
			return ex;
		}

		/// <summary>
		/// Decode error response for manage volume migration jobs.
		/// </summary>
		public static Exception DecodeMultiStatusVolumeMigrateError(HttpResponse response)
		{
			int errorCode = (int)ProtocolUtil.DecodeErrorCode(response.GetResponseHeader("X-LF-ErrorCode"));
			MultiStatusException ex = new MultiStatusException(errorCode == 0 ? 9039 : errorCode);

			using (XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream()))
			{
				// Unlike DecodeMultiStatusError, this reader matches names case-sensitively with
				// fixed prefixes. It also returns the exception even when no item errors were
				// added.
				if (reader.ReadToFollowing("d:multistatus") && reader.ReadToFollowing("d:response"))
				{
					string lfErrorStr = null, innerErrorDescription = null;
					while (reader.Read())
					{
						if (reader.Name == "d:href")
						{
							// The most recent d:href is paired with the next LF:lferrorcode. Every
							// error code read here is added, including zero.
							innerErrorDescription = reader.ReadString();
						}
						else if (reader.Name == "LF:lferrorcode")
						{
							lfErrorStr = reader.GetAttribute("LF:errorstring");
							InnerExtraException extraError = new InnerExtraException((int)ProtocolUtil.DecodeErrorCode(reader.ReadString()), innerErrorDescription, reader.NamespaceURI);
							if (!string.IsNullOrEmpty(lfErrorStr))
							{
								extraError.ErrorStrings = lfErrorStr;
							}
							ex.AddExtraError(extraError);
							// Clearing the href means a later error code without its own href gets
							// a null description rather than the previous one.
							innerErrorDescription = null;
						}
					}
				}
			}
			return ex;
		}

		/// <summary>
		/// Decode POST /Repositories/Entries/Import
		/// </summary>
		/// <param name="response"></param>
		/// <param name="createdContent"></param>
		public static void DecodeMultiStatusCreateDocFromUploadFileResponse(HttpResponse response, out CreateDocumentContent createdContent)
		{
			// Item failures gather in this exception and are thrown only after the whole body is
			// read, so one bad item does not stop the rest from being parsed.
			MultiStatusException ex = new MultiStatusException(9039);
			createdContent = new CreateDocumentContent();

			string textId = response.GetResponseHeader("X-LF-ID");
			if (!string.IsNullOrEmpty(textId))
			{
				// int.Parse throws on a non-numeric X-LF-ID, unlike the TryParse calls used for
				// body attributes.
				createdContent.TocId = int.Parse(textId, NumberStyles.Integer, CultureInfo.InvariantCulture);
			}
			string textPath = response.GetResponseHeader("X-LF-Realname");
			if (!string.IsNullOrEmpty(textPath))
			{
				createdContent.Path = EntryPath.ConvertFromUrl(textPath);
			}
			string textUUID = response.GetResponseHeader("X-LF-UUID");
			if (!String.IsNullOrEmpty(textUUID))
			{
				createdContent.UUID = new Guid(textUUID);
			}

			using (XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream()))
			{
				while (reader.Read())
				{
					// Each section's items carry their error code as element text. A zero code
					// lets the item's data into createdContent, and a nonzero code adds an item
					// error instead.
					if (reader.Name.ToLower() == "pages")
					{
						List<PageData> pages = new List<PageData>();
						while (reader.Read())
						{
							if (reader.Name.ToLower() == "pages" && reader.NodeType == XmlNodeType.EndElement)
							{
								// Pages is set only when the closing pages tag is reached.
								createdContent.Pages = pages.ToArray();
								break;
							}
							if (reader.Name.ToLower() == "page")
							{
								PageData page = new PageData(String.Empty, String.Empty);
								string pageId = reader.GetAttribute("PageId");
								long id = 0;
								if (!string.IsNullOrEmpty(pageId) && long.TryParse(pageId, out id))
								{
									page.PageId = id;
								}
								string text = reader.GetAttribute("TextFileName");
								if (!string.IsNullOrEmpty(text))
								{
									page.TextFileName = text;
								}
								string image = reader.GetAttribute("ImageFileName");
								if (!string.IsNullOrEmpty(image))
								{
									page.ImageFileName = image;
								}
								// ReadString reads the page's text content, which is its error
								// code.
								uint code = ProtocolUtil.DecodeErrorCode(reader.ReadString());
								if (code > 0)
								{
									InnerExtraException extraError = new InnerExtraException((int)code, "Import page file", String.Empty);
									extraError.ErrorStrings = "An error occurred when importing page files.";
									ex.AddExtraError(extraError);
								}
								// A page is kept only when it has a positive PageId, so a page
								// whose PageId is missing or not a number is dropped. Its error
								// code is recorded either way.
								if (page.PageId > 0)
								{
									pages.Add(page);
								}
							}
						}
					}
					else if (reader.Name.ToLower() == "edocfile")
					{
						string fileName = reader.GetAttribute("Name");
						string extension = reader.GetAttribute("Extension");
						uint code = ProtocolUtil.DecodeErrorCode(reader.ReadString());
						if (code > 0)
						{
							InnerExtraException extraError = new InnerExtraException((int)code, "Import edoc file", String.Empty);
							ex.AddExtraError(extraError);
						}
						else
						{
							createdContent.EdocFileName = fileName;
							createdContent.Extension = extension;
						}
					}
					else if (reader.Name.ToLower() == "template")
					{
						string name = reader.GetAttribute("Name");
						uint code = ProtocolUtil.DecodeErrorCode(reader.ReadString());
						if (code > 0)
						{
							InnerExtraException extraError = new InnerExtraException((int)code, "Assign template", String.Empty);
							extraError.ErrorStrings = "An error occurred when assigning the specified template.";
							ex.AddExtraError(extraError);
						}
						else
						{
							createdContent.TemplateName = name;
						}
					}
					else if (reader.Name.ToLower() == "props")
					{
						// Load in the props.
						FieldValueCollection lfValues = new FieldValueCollection();
						while (reader.Read())
						{
							if (reader.Name.ToLower() == "props" && reader.NodeType == XmlNodeType.EndElement)
							{
								createdContent.FieldValueCollection = lfValues;
								break;
							}
							if (reader.Name.ToLower() == "prop" && reader.NodeType == XmlNodeType.Element)
							{
								string name = reader.GetAttribute("Name");
								string typeString = reader.GetAttribute("Type");
								FieldType ftype = FieldType.String;
								// A prop without a Type attribute is skipped: its code and values
								// are never read, and its name is not added to the collection.
								if (!string.IsNullOrEmpty(typeString))
								{
									ftype = Field.ParseType(typeString);
									// The prop's leading text, before its value elements, is its
									// error code.
									uint code = ProtocolUtil.DecodeErrorCode(reader.ReadString());
									if (code > 0)
									{
										InnerExtraException extraError = new InnerExtraException((int)code, "Bad field: " + name, String.Empty);
										extraError.ErrorStrings = "An error occurred when assigning the specified field value.";
										ex.AddExtraError(extraError);
									}
									else
									{
										List<object> values = new List<object>();
										// Value elements are read until the closing values tag.
										// Values that fail to parse for the field type are dropped
										// without error; dates use DateTime.TryParse.
										while (reader.Read())
										{
											if (reader.Name.ToLower() == "values" && reader.NodeType == XmlNodeType.EndElement)
											{
												break;
											}
											if (reader.Name.ToLower() == "value")
											{
												string valueString = reader.ReadString();
												if (ftype == FieldType.DateTime || ftype == FieldType.Date)
												{
													DateTime t;
													if (DateTime.TryParse(valueString, out t))
													{
														values.Add(t);
													}
												}
												else
												{
													object o;
													if (FieldInfo.TryParseValue(valueString, ftype, out o))
													{
														values.Add(o);
													}
												}
											}
										}
										// One parsed value is stored as itself. Zero or several
										// are stored as a List<object>, so a field whose values
										// all fail to parse gets an empty list.
										lfValues.Add(name, (values.Count == 1) ? (values[0]) : ((object)values));
									}
								}
							}
						}
					}
					else if (reader.Name.ToLower() == "entrytags")
					{
						// Load in the tags
						List<TagData> defs = new List<TagData>();
						while (reader.Read())
						{
							if (reader.Name.ToLower() == "entrytags" && reader.NodeType == XmlNodeType.EndElement)
							{
								createdContent.TagInfos = defs.ToArray();
								break;
							}
							if (reader.Name.ToLower() == "entrytag")
							{
								TagData def = new TagData();
								string tagName = reader.GetAttribute("TagName");
								if (!string.IsNullOrEmpty(tagName))
								{
									def.TagName = tagName;
								}
								string note = reader.GetAttribute("Note");
								if (!string.IsNullOrEmpty(note))
								{
									def.Note = note;
								}
								uint code = ProtocolUtil.DecodeErrorCode(reader.ReadString());
								if (code > 0)
								{
									InnerExtraException extraError = new InnerExtraException((int)code, "Assign tag", String.Empty);
									extraError.ErrorStrings = "An error occurred when assigning the specified entry tag.";
									ex.AddExtraError(extraError);
								}
								else
								{
									// Only tags with a zero code reach TagInfos; failed tags
									// appear only as item errors.
									defs.Add(def);
								}
							}
						}
					}
					else if (reader.Name.ToLower() == "entrylinks")
					{
						// Load in the entry links
						List<EntryLinkData> entryLinkDefs = new List<EntryLinkData>();
						while (reader.Read())
						{
							if (reader.Name.ToLower() == "entrylinks" && reader.NodeType == XmlNodeType.EndElement)
							{
								createdContent.EntryLinkInfos = entryLinkDefs.ToArray();
								break;
							}
							if (reader.Name.ToLower() == "entrylink")
							{
								EntryLinkData entryLinkDef = new EntryLinkData();
								string key = reader.GetAttribute("LinkId");
								int iKey = 0;
								// Each numeric or boolean attribute is set only when it is present
								// and parses, and keeps the EntryLinkData default otherwise.
								if (!string.IsNullOrEmpty(key) && int.TryParse(key, out iKey))
								{
									entryLinkDef.LinkId = iKey;
								}

								string linkId = reader.GetAttribute("EntryLinkId");
								int iLinkId = 0;
								if (!string.IsNullOrEmpty(linkId) && int.TryParse(linkId, out iLinkId))
								{
									entryLinkDef.EntryLinkId = iLinkId;
								}

								string otherEntryId = reader.GetAttribute("OtherEntryId");
								int iOtherEntryId = 0;
								if (!string.IsNullOrEmpty(otherEntryId) && int.TryParse(otherEntryId, out iOtherEntryId))
								{
									entryLinkDef.OtherEntryId = iOtherEntryId;
								}
								string isSource = reader.GetAttribute("IsSource");
								bool bIsSource_ = false;
								if (!string.IsNullOrEmpty(isSource) && bool.TryParse(isSource, out bIsSource_))
								{
									entryLinkDef.IsSource = bIsSource_;
								}

								uint code = ProtocolUtil.DecodeErrorCode(reader.ReadString());
								if (code > 0)
								{
									InnerExtraException extraError = new InnerExtraException((int)code, "Assign entry link", String.Empty);
									extraError.ErrorStrings = "An error occurred when assigning the specified entry link.";
									ex.AddExtraError(extraError);
								}
								else
								{
									entryLinkDefs.Add(entryLinkDef);
								}
							}
						}
					}
				}
			}
			// createdContent has already been filled with everything that succeeded before this
			// throw.
			if (ex.ExtraErrorCount > 0)
			{
				throw ex;
			}
		}

		/// <summary>Reads the WebDAV response for a multi-status error.</summary>
		/// <param name="response">The response object used to extract response headers and the response body.</param>
		public static void CheckMultiStatusError(HttpResponse response)
		{
			Exception ex = DecodeMultiStatusError(response);
			if (ex != null)
			{
				throw ex;
			}
		}

		public static HttpStatusCode DecodeStatus(string statusString)
		{
			if (statusString == null)
			{
				throw new ArgumentNullException("statusString");
			}
			int status;
			// Splitting into at most three parts keeps the reason phrase whole. The line must have
			// all three parts, so "HTTP/1.1 200 OK" gives 200 while "HTTP/1.1 200" throws
			// MalformedDataException. NumberStyles.None rejects signs and spaces in the code.
			string[] st = statusString.Split(new char[] { ' ' }, 3);
			if (st.Length != 3 || !int.TryParse(st[1], NumberStyles.None, CultureInfo.InvariantCulture, out status))
			{
				throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
			}
			return (HttpStatusCode)status;
		}

		[SecurityCritical]
		public static ManagementScope ConnectToWmiScope(string serverName)
		{
			try
			{
				ConnectionOptions opts = new ConnectionOptions();
				opts.Timeout = TimeSpan.FromSeconds(ProtocolUtil.WMI_CONNECT_TIMEOUT);

				ManagementScope scope = new ManagementScope("\\\\" + serverName + "\\root\\Obnevio", opts);
				try
				{
					// Any failure of the first connect leads to one retry with authentication
					// level None. A failure of the retry goes to the outer handlers.
					scope.Connect();
				}
				catch (Exception)
				{
					opts.Authentication = AuthenticationLevel.None;
					scope.Connect();
				}
				return scope;
			}
			catch (ManagementException ex)
			{
				// Only the low 16 bits of the management error code are kept as the repository
				// error code.
				throw new ObnevioRepositoryException((int)ex.ErrorCode & 0xFFFF, ex);
			}
			catch (UnauthorizedAccessException)
			{
				throw new ObnevioRepositoryException(9013);
			}
		}

		public static void ConvertFromWMPosition(WatermarkPosition wmPosition,
			out int xPos, out int yPos)
		{
			// Maps the nine positions onto a 3 by 3 grid, with x as the column counting left to
			// right and y as the row counting top to bottom; for example BottomCenter gives x 1, y
			// 2.
			switch (wmPosition)
			{
				case WatermarkPosition.TopLeft:
					xPos = 0;
					yPos = 0;
					break;
				case WatermarkPosition.TopCenter:
					xPos = 1;
					yPos = 0;
					break;
				case WatermarkPosition.TopRight:
					xPos = 2;
					yPos = 0;
					break;
				case WatermarkPosition.MiddleLeft:
					xPos = 0;
					yPos = 1;
					break;
				case WatermarkPosition.DeadCenter:
					xPos = 1;
					yPos = 1;
					break;
				case WatermarkPosition.MiddleRight:
					xPos = 2;
					yPos = 1;
					break;
				case WatermarkPosition.BottomLeft:
					xPos = 0;
					yPos = 2;
					break;
				case WatermarkPosition.BottomCenter:
					xPos = 1;
					yPos = 2;
					break;
				case WatermarkPosition.BottomRight:
					xPos = 2;
					yPos = 2;
					break;
				default:
					throw new ArgumentException("Invalid WatermarkPosition", "wmPosition");
			}
		}

		public static WatermarkPosition ConvertToWMPosition(int xPos, int yPos)
		{
			// Both coordinates accept -1, which is treated as 0, so (-1, -1) gives TopLeft;
			// anything outside -1 to 2 throws before the lookup.
			if (xPos < -1 || xPos > 2)
			{
				throw new ArgumentOutOfRangeException("xPos",
					"The watermark X position is out of range: [-1, 2].");
			}
			if (yPos < -1 || yPos > 2)
			{
				throw new ArgumentOutOfRangeException("yPos",
					"The watermark Y position is out of range: [-1, 2].");
			}
			switch (yPos)
			{
				case -1:
				case 0:
					switch (xPos)
					{
						case -1:
						case 0:
							return WatermarkPosition.TopLeft;
						case 1:
							return WatermarkPosition.TopCenter;
						case 2:
							return WatermarkPosition.TopRight;
					}
					break;
				case 1:
					switch (xPos)
					{
						case -1:
						case 0:
							return WatermarkPosition.MiddleLeft;
						case 1:
							return WatermarkPosition.DeadCenter;
						case 2:
							return WatermarkPosition.MiddleRight;
					}
					break;
				case 2:
					switch (xPos)
					{
						case -1:
						case 0:
							return WatermarkPosition.BottomLeft;
						case 1:
							return WatermarkPosition.BottomCenter;
						case 2:
							return WatermarkPosition.BottomRight;
					}
					break;
			}
			// After the range checks every pair of coordinates has returned, so this throw is
			// reached only if those checks and the cases stop matching.
			throw new ArgumentException("Unreachable code");
		}

		/// <summary>Converts a records management state string into a disposition state.</summary>
		public static DispositionState ConvertToDispositionState(string strRmState)
		{
			// Matching ignores case. Null or an unknown string falls back to Open.
			DispositionState state = DispositionState.Open;
			if (string.Equals(strRmState, "open", StringComparison.OrdinalIgnoreCase))
			{
				state = DispositionState.Open;
			}
			else if (string.Equals(strRmState, "closed", StringComparison.OrdinalIgnoreCase))
			{
				state = DispositionState.Closed;
			}
			else if (string.Equals(strRmState, "retention", StringComparison.OrdinalIgnoreCase))
			{
				state = DispositionState.InRetention;
			}
			else if (string.Equals(strRmState, "transferred", StringComparison.OrdinalIgnoreCase))
			{
				state = DispositionState.Transferred;
			}
			else if (string.Equals(strRmState, "eligdisp", StringComparison.OrdinalIgnoreCase))
			{
				state = DispositionState.Eligible;
			}
			else if (string.Equals(strRmState, "partialdisp", StringComparison.OrdinalIgnoreCase))
			{
				state = DispositionState.Partial;
			}
			else if (string.Equals(strRmState, "finaldisp", StringComparison.OrdinalIgnoreCase))
			{
				state = DispositionState.Final;
			}
			return state;
		}
	}
}
