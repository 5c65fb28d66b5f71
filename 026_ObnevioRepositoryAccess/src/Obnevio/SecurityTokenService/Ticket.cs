using System;
using System.Text;
using System.IO;
using System.IO.Compression;

namespace Obnevio.SecurityTokenService
{
  /// <summary>
  /// Represents the ticket issued by the Obnevio security token service.
  /// </summary>
  /// <remarks>
  /// <para>
  /// Use <see cref="CanSerializeAsString"/> to determine whether the ticket can be serialized
  /// in the given format.  Use <see cref="SerializeAsString"/> to create a <see cref="String"/>
  /// version of the ticket.
  /// </para>
  /// </remarks>
  [Serializable]
  public class Ticket : ITicket
  {
    private string m_Token;
    private TicketKind m_Kind;
    /// <summary>
    /// Creates a ticket using the specified ticket data issued by the security token service.
    /// </summary>
    /// <param name="tokenXml">The full XML token to serialize.</param>
    public Ticket(string tokenXml)
    {
      // Only supporting SAML tokens for now
      if (string.IsNullOrEmpty( tokenXml ))
        throw new ArgumentException( "The token XML does not appear to be valid.", "tokenXml" );
      // Only null or empty text is rejected here; whether the text holds an assertion is checked
      // only when it is serialized as "LFS".
      m_Token = tokenXml;
      // This constructor always marks the ticket as SAML 2.0.
      m_Kind = TicketKind.Saml2_0;
    }
    ///<param name="token">The token to serialize.</param>
    ///<param name="kind">The data type of the token.</param>
    public Ticket(string token, TicketKind kind)
    {
      //can't have empty token
      if (string.IsNullOrEmpty(token))
        throw new ArgumentException("The token is not valid.", "token");
      m_Token = token;
      m_Kind = kind;
    }
    /// <summary>
    /// Gets the kind of token data this ticket represents.
    /// </summary>
    public TicketKind Kind
    {
      get
      {
        return m_Kind;
      }
    }

    /// <summary>
    /// Determines whether or not the ticket can be serialized in the given format.
    /// </summary>
    /// <param name="format">The serialization format.</param>
    /// <remarks>
    /// <para>
    /// The acceptable formats are "LFS", "JWT", "SAML2.0", or "Raw".
    /// </para>
    /// <para>
    /// The format "LFS" is available for every ticket. For SAML tickets, the SAML assertion
    /// is prefixed, compressed and Base64-encoded; other tickets are returned unchanged.
    /// </para>
    /// <para>
    /// The format "JWT" denotes a JWT access token.
    /// </para>
    /// <para>
    /// The format "SAML2.0" denotes a SAML security token issued by the security token service.
    /// </para>
    /// <para>
    /// The format "Raw" denotes the token string exactly as stored in the ticket.
    /// </para>
    /// </remarks>
    /// <returns>True if the ticket can be serialized in the format; otherwise, False.</returns>
    public bool CanSerializeAsString(string format)
    {
      if (format == null)
        return false;
      // Matching is ordinal and case-sensitive, so "jwt" or "raw" return false. "LFS" and "Raw"
      // work for any kind; "JWT" and "SAML2.0" work only for the matching kind.
      switch (format)
      {
        case "JWT":
          return m_Kind == TicketKind.Jwt;
        case "SAML2.0":
          return m_Kind == TicketKind.Saml2_0;
        case "LFS":
        case "Raw":
          return true;
        default:
          return false;
      }
    }
    /// <summary>
    /// Serializes the ticket as a string using the given format.
    /// </summary>
    ///<param name="format">The serialization format.</param>
    /// <returns>
    /// A string representation of the ticket.
    /// </returns>
    /// <exception cref="System.ArgumentNullException">If <c>format</c> is <c>null</c>.</exception>
    public string SerializeAsString(string format)
    {
      if (format == null)
        throw new ArgumentNullException("format");

      // These branches accept exactly the formats for which CanSerializeAsString returns true. A
      // known format with the wrong kind throws InvalidOperationException, and an unknown format
      // throws ArgumentException.
      if (format == "LFS")
      {
        //encodes token if SAML token
        if (m_Kind == TicketKind.Saml2_0)
          return EncodeSamlForLfs(m_Token);
        return m_Token;
      }
      else if (format == "JWT")
      {
        if (m_Kind != TicketKind.Jwt)
          throw new InvalidOperationException("Not a JWT access token.");
        return m_Token;
      }
      else if (format == "SAML2.0")
      {
        if (m_Kind != TicketKind.Saml2_0)
          throw new InvalidOperationException("Not a SAML token.");
        return m_Token;
      }
      else if (format == "Raw")
      {
        return m_Token;
      }
      throw new ArgumentException("Unrecognized ticket serialization format.", "format");
    }

    /// <summary>
    /// Keeps the text from the first "&lt;Assertion" through the end of the last
    /// "&lt;/Assertion&gt;". It prefixes that text with "SAML2.0 ", then encodes it as UTF-8, gzips
    /// it and Base64-encodes the result. An element written with a namespace prefix, such as
    /// "&lt;saml:Assertion", is not matched.
    /// </summary>
    internal static string EncodeSamlForLfs(string token)
    {
      int assertionStart = token.IndexOf("<Assertion");
      int assertionEnd = token.LastIndexOf("</Assertion>");
      if (assertionStart == -1 || assertionEnd == -1 || assertionStart > assertionEnd)
        throw new InvalidOperationException("The token XML does not contain a valid SAML assertion.");
      // LastIndexOf points at the start of the closing tag, so its 12 characters are added to
      // include it. For example, a start of 5 and an end of 40 become an end of 52 and a length of
      // 47.
      assertionEnd += "</Assertion>".Length;
      using (var inputStream = new MemoryStream(Encoding.UTF8.GetBytes("SAML2.0 " + token.Substring(assertionStart, assertionEnd - assertionStart))))
      {
        using (var outputStream = new MemoryStream())
        {
          // The gzip stream must be disposed before ToArray so that its final block and footer are
          // in the buffer. ToArray still works after the MemoryStream is closed.
          using (var dsStream = new GZipStream(outputStream, CompressionMode.Compress))
            inputStream.WriteTo(dsStream);
          return Convert.ToBase64String(outputStream.ToArray());
        }
      }
    }
  }
}
