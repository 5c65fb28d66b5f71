using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.ServiceModel;
using System.Xml;
using System.Reflection;
using System.CodeDom.Compiler;
using System.CodeDom;
using System.ServiceModel.Description;
using System.Xml.Schema;
using System.ServiceModel.Channels;
using Obnevio.RepositoryAccess;

namespace Obnevio.SecurityTokenService
{
  /// <summary>
  /// Provides a set of APIs for requesting tickets from the security token service.
  /// </summary>
  /// <remarks>
  /// The security token service is a service that produces session tickets for use when logging in
  /// to Obnevio servers on the network.  Use this factory to request such tickets.
  /// </remarks>
  public class TicketFactory : MarshalByRefObject
  {
    #region Singleton pattern
    /// <summary>
    /// The nested class's static constructor makes the single instance get created on first use.
    /// That instance holds the endpoint cache and the generated client type.
    /// </summary>
    private static TicketFactory Instance { get { return Singleton.Instance; } }

    class Singleton
    {
      static Singleton() { }
      private Singleton() { }
      internal static readonly TicketFactory Instance = new TicketFactory();
    }
    #endregion

    /// <summary>
    /// Keyed by the lower-cased server name only. UseSsl is not part of the key, so the first
    /// import for a server fixes http or https for every later call.
    /// </summary>
    Dictionary<string, ServiceEndpoint> m_EndpointMap = new Dictionary<string, ServiceEndpoint>();

    const string kLFSTSXmlNs = "lfsts";
    const string kLFSTSXmlNsUri = "http://obnevio.com/namespaces/sts";
    const string kXmlNs = "trust";
    const string kXmlNsUri = "http://docs.oasis-open.org/ws-sx/ws-trust/200512";
    const string kAction = "http://schemas.xmlsoap.org/ws/2005/02/trust/RST/Issue";
    const string kRequestType = "http://docs.oasis-open.org/ws-sx/ws-trust/200512/Issue";
    const string kTokenType = "http://docs.oasis-open.org/wss/oasis-wss-saml-token-profile-1.1#SAMLV2.0";
    const BindingFlags kBindingFlags = BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance;
    Type m_ServiceClientType = null;
    ConstructorInfo m_ServiceClientConstructor = null;

    private TicketFactory()
    {
    }

    /// <summary>
    /// Generates the client from the first contract in the metadata and compiles it with CodeDOM.
    /// The result is shared by all servers. The compiled code must contain a type named
    /// LFSecurityTokenServiceClient with a (Binding, EndpointAddress) constructor.
    /// </summary>
    private void GetClientType(WsdlImporter importer)
    {
      // Callers test for null before taking the lock, so the test is repeated here to keep a
      // second thread from compiling again.
      lock (lockObject)
      {
        //Just resolve these once...it's the same for all endpoints
        if (m_ServiceClientType != null)
          return;
        if (importer == null)
          throw new ArgumentNullException("importer");
        ContractDescription context = importer.ImportAllContracts()[0];

        CodeCompileUnit codegenUnit = new CodeCompileUnit();
        ServiceContractGenerator generator = new ServiceContractGenerator(codegenUnit);
        generator.GenerateServiceContractType(context);

        Assembly tempAssembly;
        using (CodeDomProvider cscp = CodeDomProvider.CreateProvider("C#"))
        {
          string genCode;
          using (StringWriter sw = new StringWriter())
          {
            CodeGeneratorOptions genOperation = new CodeGeneratorOptions { BracingStyle = "C" };
            cscp.GenerateCodeFromCompileUnit(codegenUnit, sw, genOperation);
            genCode = sw.ToString();
          }
          CompilerParameters cpprms = new CompilerParameters();
          // The generated client needs System.ServiceModel and System; no other assemblies are
          // referenced.
          cpprms.ReferencedAssemblies.Add(typeof(ServiceContractAttribute).Assembly.Location);
          cpprms.ReferencedAssemblies.Add(typeof(Uri).Assembly.Location);
          cpprms.GenerateInMemory = true;

          CompilerResults results = cscp.CompileAssemblyFromSource(cpprms, genCode);
          tempAssembly = results.CompiledAssembly;
        }

        Type clientType = tempAssembly.GetType("LFSecurityTokenServiceClient");
        ConstructorInfo ci = clientType.GetConstructor(new Type[] { typeof(System.ServiceModel.Channels.Binding), typeof(System.ServiceModel.EndpointAddress) });
        m_ServiceClientType = clientType;
        m_ServiceClientConstructor = ci;
      }
    }

    object lockObject = new object();

    /// <summary>
    /// Gets the byte-encoded cryptographic token signing key
    /// </summary>
    /// <param name="settings">The ticket request settings.</param>
    /// <returns>The token signing key for the Security Token Service.</returns>
    public static byte[] GetEncodedTokenSigningKey(TicketRequestSettings settings)
    {
      if (settings == null)
        throw new ArgumentNullException(nameof(settings));

      string endpointKey = GetServiceEndpoint(settings.TicketServer, settings.UseSsl);
      if (string.IsNullOrEmpty(endpointKey))
        throw new ArgumentException("No service endpoint specified.");
      ServiceEndpoint endpoint;
      lock (Instance.lockObject)
      if (!Instance.m_EndpointMap.TryGetValue(endpointKey, out endpoint))
        throw new ArgumentException("The specified service endpoint was not found in the set of known endpoints.");

      // The client is created from the cached endpoint's binding and address. It is always closed
      // in the finally block, even when the call throws.
      object tempClient = Instance.m_ServiceClientConstructor.Invoke(new object[] { endpoint.Binding, endpoint.Address });
      try
      {
        object encodedTokenSigningKey = Instance.m_ServiceClientType.InvokeMember("GetEncodedTokenSigningKey", kBindingFlags, null, tempClient, new object[] { settings.Realm });
        return (byte[])encodedTokenSigningKey;
      }
      finally
      {
        Instance.m_ServiceClientType.InvokeMember("Close", kBindingFlags, null, tempClient, new object[0]);
      }
    }

    /// <summary>
    /// Builds the metadata address as "{scheme}://{server}/LicenseManager/sts/mex" and caches only
    /// the first endpoint found. It uses the same key as GetTicket, so both methods share the
    /// cache.
    /// </summary>
    private static string GetServiceEndpoint( string serverName, bool bUseSsl )
    {
        string key = serverName.ToLowerInvariant();
        lock (Instance.lockObject)
        if (!Instance.m_EndpointMap.ContainsKey(key))
        {
            string endpointUrl = string.Format("{0}://{1}/LicenseManager/sts/mex", bUseSsl ? "https" : "http", serverName);
            var wc = new System.ServiceModel.Description.MetadataExchangeClient(new EndpointAddress(endpointUrl));
            var importer = new WsdlImporter(wc.GetMetadata());

            if (Instance.m_ServiceClientType == null)
                Instance.GetClientType(importer);

            var endpoint = importer.ImportAllEndpoints()[0];
            //Allow large tickets from the security token service.
            if (endpoint.Binding is WSHttpBinding wsHttpEndpoint)
            {
                wsHttpEndpoint.MaxReceivedMessageSize = Int32.MaxValue;
                wsHttpEndpoint.ReaderQuotas = new XmlDictionaryReaderQuotas() { MaxStringContentLength = Int32.MaxValue, MaxArrayLength = Int32.MaxValue };
            }
            Instance.m_EndpointMap.Add(key, endpoint);
        }
        return key;
    }
    /// <summary>
    /// Gets a ticket from the Obnevio security token service for the given request settings.
    /// </summary>
    /// <param name="settings">The ticket request settings.</param>
    /// <returns>A ticket object that represents a security token returned by the security token service.</returns>
    /// <exception cref="InvalidOperationException">
    /// The response from the security token service did not contain a valid SAML assertion.
    /// </exception>
    /// <exception cref="System.ServiceModel.CommunicationException">
    /// There was some problem communicating with the security token service.
    /// </exception>
    /// <exception cref="System.ServiceModel.EndpointNotFoundException">
    /// The security token service was not found at the endpoint defined by <see cref="TicketRequestSettings.TicketServer"/>.
    /// </exception>
    /// <exception cref="System.TimeoutException">
    /// The process timed out waiting for a response.
    /// </exception>
    /// <exception cref="ArgumentNullException">
    /// <c>settings</c> is <c>null</c>.
    /// </exception>
    /// <exception cref="ArgumentException">
    /// Values for <see cref="TicketRequestSettings.TicketServer"/> or
    /// <see cref="TicketRequestSettings.Realm"/> weren't correctly set.
    /// </exception>
    /// <exception cref="FaultException{String}">
    /// The security token service responded with a fault.
    /// </exception>
    public static Ticket GetTicket(TicketRequestSettings settings)
    {
      if (settings == null)
        throw new ArgumentNullException(nameof(settings));
      if (string.IsNullOrEmpty(settings.TicketServer) || string.IsNullOrEmpty(settings.Realm))
        throw new ArgumentException("The TicketServer or Realm properties are not correctly set.", nameof(settings));

      ServiceEndpoint endpoint = null;
      // This key matches the one used by GetServiceEndpoint, so an endpoint imported by either
      // method is reused by the other.
      string endpointKey = settings.TicketServer.ToLowerInvariant();
      //see if we've imported this endpoint yet
      lock (Instance.lockObject)
      if (!Instance.m_EndpointMap.TryGetValue(endpointKey, out endpoint))
      {
        string endpointUrl = string.Format("{0}://{1}/LicenseManager/sts/mex", settings.UseSsl ? "https" : "http", settings.TicketServer);
        var wc = new System.ServiceModel.Description.MetadataExchangeClient(new EndpointAddress(endpointUrl));
        var importer = new WsdlImporter(wc.GetMetadata());
        //only need to resolve types for a particular server--not each endpoint    
        if (Instance.m_ServiceClientType == null)
          Instance.GetClientType(importer);
        endpoint = importer.ImportAllEndpoints()[0];

        //Allow large tickets from the security token service.
        if (endpoint.Binding is WSHttpBinding wsHttpEndpoint)
        {
          // The WCF defaults of 65536 bytes per message and 8192 characters per string can be too
          // small for a SAML ticket. Endpoints imported by GetServiceEndpoint get the same limits.
          wsHttpEndpoint.MaxReceivedMessageSize = Int32.MaxValue;
          wsHttpEndpoint.ReaderQuotas = new XmlDictionaryReaderQuotas() { MaxStringContentLength = Int32.MaxValue, MaxArrayLength = Int32.MaxValue };
        }

        //cache the endpoint for future requests from this TicketFactory instance
        Instance.m_EndpointMap.Add(endpointKey, endpoint);
      }

      if (endpoint == null)
        endpoint = Instance.m_EndpointMap[endpointKey];

      bool success = false;
      object tempClient = Instance.m_ServiceClientConstructor.Invoke(new object[] { endpoint.Binding, endpoint.Address });

      StringBuilder rst = new StringBuilder();
      XmlWriterSettings wsettings = new XmlWriterSettings();
      wsettings.Encoding = Encoding.Unicode;
      using (XmlWriter writer = XmlWriter.Create(rst, wsettings))
      {
        writer.WriteStartElement(kXmlNs, "RequestSecurityToken", kXmlNsUri);
        writer.WriteStartElement(kXmlNs, "RequestType", kXmlNsUri);
        writer.WriteString(kRequestType);
        writer.WriteEndElement();
        writer.WriteStartElement(kXmlNs, "TokenType", kXmlNsUri);
        writer.WriteString(kTokenType);
        writer.WriteEndElement();
        writer.WriteStartElement(kLFSTSXmlNs, "ObnevioContext", kLFSTSXmlNsUri);
        writer.WriteStartElement(kLFSTSXmlNs, "RealmName", kLFSTSXmlNsUri);
        writer.WriteString(settings.Realm);
        writer.WriteEndElement();
        // Only a null MacAddresses falls back to the Session host IDs. An empty array sends no
        // MACAddress element at all.
        string[] macAddresses = null;
        if (settings.MacAddresses != null)
          macAddresses = settings.MacAddresses;
        else
        {
          Session session = new Session();
          macAddresses = session.HostIDs.ToArray();
        }
        if (macAddresses != null && macAddresses.Length > 0)
        {
          // Each address becomes dashed, for example "00:11:22:33:44:55" becomes
          // "00-11-22-33-44-55", and the addresses are joined with commas. Three addresses give 53
          // characters against a capacity of 54.
          StringBuilder hostIdString = new StringBuilder(18 * macAddresses.Length); //17 characters per address plus one separator
          hostIdString.Append(macAddresses[0].Replace(':', '-'));
          for (int i = 1; i < macAddresses.Length; i++)
          {
            hostIdString.Append(',');
            hostIdString.Append(macAddresses[i].Replace(':', '-'));
          }
          writer.WriteStartElement(kLFSTSXmlNs, "MACAddress", kLFSTSXmlNsUri);
          writer.WriteString(hostIdString.ToString());
          writer.WriteEndElement(); // MACAddress
        }
        if (!string.IsNullOrEmpty(settings.OrganizationName))
        {
          writer.WriteStartElement(kLFSTSXmlNs, "Organization", kLFSTSXmlNsUri);
          writer.WriteString(settings.OrganizationName);
          writer.WriteEndElement(); // Organization
        }
        if (!string.IsNullOrEmpty(settings.Password))
        {
          writer.WriteStartElement(kLFSTSXmlNs, "Password", kLFSTSXmlNsUri);
          writer.WriteString(settings.Password);
          writer.WriteEndElement(); // Password
        }
        if (!string.IsNullOrEmpty(settings.UserName))
        {
          writer.WriteStartElement(kLFSTSXmlNs, "Username", kLFSTSXmlNsUri);
          writer.WriteString(settings.UserName);
          writer.WriteEndElement(); // Username
        }

        if (!string.IsNullOrEmpty(settings.IdentityProviderName))
        {
          writer.WriteStartElement(kLFSTSXmlNs, "IdentityProvider", kLFSTSXmlNsUri);
          writer.WriteString(settings.IdentityProviderName);
          writer.WriteEndElement(); // Identity Provider Name
        }

      // Closes ObnevioContext. RequestSecurityToken is still open here and is closed when the
      // writer is disposed.
      writer.WriteEndElement();
        writer.Flush();
      }
      success = false;

      // The overload that takes an object body serializes the request as a string element, not as
      // raw XML. The response is read back the same way with GetBody<string>.
      Message msg = Message.CreateMessage(MessageVersion.Default, kAction, rst.ToString());
      try
      {
        // Voodoo here is to avoid having to pass through the exact request from the client (MileVia)
        Message response = (Message)Instance.m_ServiceClientType.InvokeMember("IssueToken", kBindingFlags, null, tempClient, new object[] { msg });

        // Scans the whole fault body for LMFault/ErrorCode, Code and Reason/Text. A typed fault is
        // thrown only when both a code and a reason were found; otherwise the fault detail is
        // empty.
        if (response.IsFault)
        {
          string FaultCode = "";
          string FaultReason = "";
          string FaultErrorCode = "";
          XmlDictionaryReader reader = response.GetReaderAtBodyContents();
          while (reader.Read())
          {
            if ((reader.Name == "LMFault") && (!reader.IsEmptyElement))
            {
              reader.Read();
              if (reader.Name == "ErrorCode") FaultErrorCode = reader.ReadElementString("ErrorCode");
            }
            if ((reader.Name == "Code") && (!reader.IsEmptyElement))
            {
              reader.Read();
              if (reader.Name == "Value") FaultCode = reader.ReadElementString("Value");
            }
            if ((reader.Name == "Reason") && (!reader.IsEmptyElement))
            {
              reader.Read();
              if (reader.Name == "Text") FaultReason = reader.ReadElementString("Text");
            }
          }
          if (!string.IsNullOrEmpty(FaultReason) && !string.IsNullOrEmpty(FaultCode))
          {
            throw new FaultException<string>(FaultErrorCode, new FaultReason(FaultReason), new FaultCode(FaultCode));
          }
          else throw new FaultException<string>("");
        }
        else
        {
          // Set before the assertion is extracted, so a reply with no assertion still closes the
          // client instead of aborting it.
          success = true;
          //strip out everything but the assertion for our ticket
          string xml = response.GetBody<string>();
          int assertionStart = xml.IndexOf("<Assertion");
          int assertionEnd = xml.LastIndexOf("</Assertion>");
          if (assertionStart == -1 || assertionEnd == -1 || assertionStart > assertionEnd)
            throw new InvalidOperationException("A valid SAML assertion could not be obtained.");
          assertionEnd += "</Assertion>".Length;
          return new Ticket(xml.Substring(assertionStart, assertionEnd - assertionStart), TicketKind.Saml2_0);
        }
      }
      finally
      {
        // Close is used only after a normal reply; faults and exceptions lead to Abort, because
        // closing a faulted channel throws.
        Instance.m_ServiceClientType.InvokeMember(success ? "Close" : "Abort", kBindingFlags, null, tempClient, new object[0]);
      }
    }
  }
}
