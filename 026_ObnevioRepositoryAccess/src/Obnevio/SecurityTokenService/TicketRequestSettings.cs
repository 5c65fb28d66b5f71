using System;

namespace Obnevio.SecurityTokenService
{
    /// <summary>
    /// Represents the parameters needed to request a session ticket from the security token service.
    /// </summary>
    [Serializable]
  public class TicketRequestSettings
  {
    /// <summary>
    /// Gets or sets the hostname of the ticket server from which to request the ticket.
    /// </summary>
    public string TicketServer { get; set; }
    /// <summary>
    /// Gets or sets the name of the Obnevio server for which to request the ticket.
    /// </summary>
    public string Realm { get; set; }
    /// <summary>
    /// Gets or sets the name of the organization that produces a secure token for logging into
    /// Obnevio applications.
    /// </summary>
    public string OrganizationName { get; set; }
    /// <summary>
    /// Gets or sets the user to log in to Obnevio.
    /// </summary>
    /// 
    /// <value>
    /// The name of the user to log in to Obnevio. It is only sent when it is not empty.
    /// </value>
    public string UserName { get; set; }
    /// <summary>
    /// Gets or sets the password of the user to log in.
    /// </summary>
    public string Password { get; set; }
    /// <summary>
    /// Gets or sets the MAC addresses (denoted by HEX strings separated by dashes, like "00-11-22-33-44-55") to present
    /// to the security token service for a host-restricted license.
    /// </summary>
    public string[] MacAddresses { get; set; }
    /// <summary>
    /// Gets or sets whether SSL should be used to request the ticket.
    /// </summary>
    public bool UseSsl { get; set; }
    /// <summary>
    /// Gets or sets the name of an identity provider to log in to Obnevio.
    /// </summary>
    /// <remarks>
    /// <para>
    /// When set, the name is sent to the security token service along with any
    /// <see cref="UserName"/> and <see cref="Password"/> provided.
    /// </para>
    /// </remarks>
    public string IdentityProviderName { get; set; }
  }
}
