/*
 * Builds and sends the HTTP requests behind the public freeze operations. Each method opens a
 * request through SessionHelper for the given session, sets a method name that is standard or
 * specific to this server, and writes any XML body. It then sends the request, treats any status
 * other than the expected ones as an error decoded by ProtocolUtil, and parses replies with
 * XmlReader. Freeze bodies are written with FreezeInfo.ToXml and read with FreezeInfo.FromXml. The
 * three GetUri overloads build the freeze resource address from nothing, an id or a reason.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

using MileVia.Security.Principal;

using Obnevio.HttpClient;
using Obnevio.RepositoryAccess.Common;

using RA = Obnevio.RepositoryAccess;

namespace Obnevio.RepositoryAccess.Records
{
  public static partial class Freeze
  {
    /// <summary>
    /// Returns every freezedef element as a FreezeInfo and groups every freeze element into
    /// coveredEntries by its freezeid. For example, two freeze elements both carrying freezeid 7
    /// yield one key 7 holding two FrozenEntry values.
    /// </summary>
    internal static FreezeCollection GetFreezesRequest(HttpUrl url, ISession session, out Dictionary<int, List<FrozenEntry>> coveredEntries)
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      // Output
      List<IFreezeInfo> freezes = new List<IFreezeInfo>();
      // Starts empty and stays empty when the reply has no freeze elements.
      coveredEntries = new Dictionary<int, List<FrozenEntry>>();
      using (HttpRequest request = SessionHelper.CreateRequest(session, url)) {
        request.Method = "PROPFIND";
        request.ContentType = "application/xml; charset=\"utf-8\"";
        // Depth zero asks only for properties of the addressed entry itself, not its children.
        request.Headers.Add("Depth", Entry.EntryDepthToString(EntryDepth.Zero));

        // The writer must be closed before SendRequest so the whole body is flushed into the
        // request stream.
        XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
        writer.WriteStartElement("D", "propfind", "DAV:");
        // Declares the LF prefix on the root so the property element below is written with that
        // prefix.
        writer.WriteAttributeString("xmlns", "LF", null, "http://obnevio.com/namespaces/cr/");

        writer.WriteStartElement("prop", "DAV:");
        // The empty element only names the property being requested; the server fills in its
        // value.
        writer.WriteElementString("coveringfreezes", "http://obnevio.com/namespaces/cr/", "");
        writer.WriteEndElement();

        writer.WriteEndElement();
        writer.Close();

        using (HttpResponse response = SessionHelper.SendRequest(session, request)) {
          // Only 207 Multi-Status counts as success for PROPFIND here.
          if (response.StatusCode != HttpUtil.HttpStatus.MultiStatus)
            throw ProtocolUtil.DecodeError(response);
          using (XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream())) {
            // Skips to the requested property; a reply without it is treated as malformed.
            if (!reader.ReadToFollowing("coveringfreezes", "http://obnevio.com/namespaces/cr/"))
              throw new MalformedDataException(RA.Properties.Resources.EIC_BAD_RESPONSE);

            // Walks node by node until the closing coveringfreezes tag or end of stream; the Read
            // at the bottom advances one node per pass.
            while (!reader.EOF && !(reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "coveringfreezes"
                    && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/")) {
              if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "freeze" && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/") {
                Int32 rootId = XmlConvert.ToInt32(reader.GetAttribute("rootid"));
                // Dates are parsed with the invariant culture and converted to UTC.
                DateTime date = DateTime.Parse(reader.GetAttribute("date"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
                LFSecurityIdentifier sid = new LFSecurityIdentifier(reader.GetAttribute("sid"));
                Int32 freezeId = XmlConvert.ToInt32(reader.GetAttribute("freezeid"));
                // Adds to the existing list for a freeze id already seen, otherwise starts a new
                // one.
                if (coveredEntries.ContainsKey(freezeId))
                {
                    coveredEntries[freezeId].Add(new FrozenEntry(rootId, date, sid));
                }
                else
                {
                    List<FrozenEntry> entrylist = new List<FrozenEntry>();
                    entrylist.Add(new FrozenEntry(rootId, date, sid));
                    coveredEntries.Add(freezeId, entrylist);
                }
              }
              else if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "freezedef"
                  && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/") {
                FreezeInfo info = new FreezeInfo();
                // FromXml reads the freezedef's attributes and entries, and the loop carries on
                // from wherever it leaves the reader.
                info.FromXml(reader);
                freezes.Add(info);
              }
              reader.Read();
            }
          }
        }
      }
      return new FreezeCollection(freezes);
    }

    /// <summary>
    /// Same PROPFIND as GetFreezesRequest but for directfreezes, collecting only freezedef elements
    /// and no covered-entry map.
    /// </summary>
    internal static FreezeCollection GetDirectFreezesRequest(HttpUrl url, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      // Output
      List<IFreezeInfo> freezes = new List<IFreezeInfo>();
      using (HttpRequest request = SessionHelper.CreateRequest(session, url)) {
        request.Method = "PROPFIND";
        request.ContentType = "application/xml; charset=\"utf-8\"";
        request.Headers.Add("Depth", Entry.EntryDepthToString(EntryDepth.Zero));

        XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
        writer.WriteStartElement("D", "propfind", "DAV:");
        writer.WriteAttributeString("xmlns", "LF", null, "http://obnevio.com/namespaces/cr/");

        writer.WriteStartElement("prop", "DAV:");
        writer.WriteElementString("directfreezes", "http://obnevio.com/namespaces/cr/", "");
        writer.WriteEndElement();

        writer.WriteEndElement();
        writer.Close();

        using (HttpResponse response = SessionHelper.SendRequest(session, request)) {
          if (response.StatusCode != HttpUtil.HttpStatus.MultiStatus)
            throw ProtocolUtil.DecodeError(response);
          using (XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream())) {
            if (!reader.ReadToFollowing("directfreezes", "http://obnevio.com/namespaces/cr/"))
              throw new MalformedDataException(RA.Properties.Resources.EIC_BAD_RESPONSE);

            while (!reader.EOF && !(reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "directfreezes"
                    && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/"))
            {
              if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "freezedef"
                  && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/") {
                FreezeInfo info = new FreezeInfo();
                info.FromXml(reader);
                freezes.Add(info);
              }
              reader.Read();
            }
          }
        }
      }
      return new FreezeCollection(freezes);
    }

    /// <summary>
    /// Sends the whole FreezeInfo, with its entry list, as the body; unfreeze selects the
    /// MULTIUNFREEZE method instead of MULTIFREEZE. Either 201 or 200 is accepted.
    /// </summary>
    internal static void SendMultiFreezeRequest(HttpUrl url, FreezeInfo info, bool unfreeze, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      using (HttpRequest request = SessionHelper.CreateRequest(session, url)) {
        request.Method = unfreeze? "MULTIUNFREEZE" : "MULTIFREEZE"; 
        request.ContentType = "application/xml; charset=\"utf-8\"";

        XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
        info.ToXml(writer);
        writer.Close();

        using (HttpResponse response = SessionHelper.SendRequest(session, request)) {
          if (response.StatusCode != HttpUtil.HttpStatus.Created && response.StatusCode != HttpUtil.HttpStatus.OK)
            throw ProtocolUtil.DecodeError(response);
        }
      }
    }

    /// <summary>
    /// Posts only a reason to the entry's own address; Create then looks the new freeze up by that
    /// reason.
    /// </summary>
    internal static void SendFreezeRequest(HttpUrl url, String reason, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      using (HttpRequest request = SessionHelper.CreateRequest(session, url)) {
        request.Method = "XLFFREEZE";
        request.ContentType = "application/xml; charset=\"utf-8\"";

        XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
        writer.WriteStartElement("freeze", "http://obnevio.com/namespaces/cr/");
        writer.WriteElementString("reason", "http://obnevio.com/namespaces/cr/", reason);
        writer.WriteEndElement();
        writer.Close();

        using (HttpResponse response = SessionHelper.SendRequest(session, request)) {
          // Success is signalled by 204 No Content alone.
          if (response.StatusCode != HttpUtil.HttpStatus.NoContent)
            throw ProtocolUtil.DecodeError(response);
        }
      }
    }

    /// <summary>
    /// Sends no body; the target entry is identified by the URL alone.
    /// </summary>
    internal static void SendUnfreezeRequest(HttpUrl url, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      using (HttpRequest request = SessionHelper.CreateRequest(session, url)) {
        request.Method = "XLFUNFREEZE";

        using (HttpResponse response = SessionHelper.SendRequest(session, request)) {
          if (response.StatusCode != HttpUtil.HttpStatus.NoContent)
            throw ProtocolUtil.DecodeError(response);
        }
      }
    }

    /// <summary>
    /// Fills the caller's info in place from the first freeze element in the reply.
    /// </summary>
    internal static void GetFromServer(FreezeInfo info, HttpUrl uri, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      using (HttpRequest request = SessionHelper.CreateRequest(session, uri)) {
        request.Method = "GET";
        request.ContentType = "application/xml; charset=\"utf-8\"";

        using (HttpResponse response = SessionHelper.SendRequest(session, request)) {
          if (response.StatusCode != HttpUtil.HttpStatus.OK)
            throw ProtocolUtil.DecodeError(response);
          XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
          if (!reader.ReadToFollowing("freeze", "http://obnevio.com/namespaces/cr/"))
            throw new MalformedDataException(RA.Properties.Resources.EIC_BAD_RESPONSE);
          info.FromXml(reader);
          reader.Close();
        }
      }
    }

    internal static void DeleteFromServer(HttpUrl uri, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      using (HttpRequest request = SessionHelper.CreateRequest(session, uri)) {
        request.Method = "DELETE";

        using (HttpResponse response = SessionHelper.SendRequest(session, request)) {
          if (response.StatusCode != HttpUtil.HttpStatus.OK)
            throw ProtocolUtil.DecodeError(response);
        }
      }
    }

    /// <summary>
    /// A create uses POST and an update uses PUT. Only on create is the reply parsed back into
    /// info, so server-assigned values such as the id reach the caller; for example, saving a new
    /// FreezeInfo with FreezeId 0 posts to the freeze collection and FromXml then sets the new id.
    /// </summary>
    internal static void SaveToServer(FreezeInfo info, HttpUrl uri, bool isCreate, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      using (HttpRequest request = SessionHelper.CreateRequest(session, uri)) {
        request.Method = (isCreate) ? "POST" : "PUT";
        request.ContentType = "application/xml; charset=\"utf-8\"";

        XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
        info.ToXml(writer);
        writer.Close();

        using (HttpResponse response = SessionHelper.SendRequest(session, request)) {
          if (response.StatusCode != HttpUtil.HttpStatus.Created && response.StatusCode != HttpUtil.HttpStatus.OK)
            throw ProtocolUtil.DecodeError(response);
          if (isCreate) {
            XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
            if (!reader.ReadToFollowing("freeze", "http://obnevio.com/namespaces/cr/"))
              throw new MalformedDataException(RA.Properties.Resources.EIC_BAD_RESPONSE);
            info.FromXml(reader);
          }
        }
      }
    }

    /// <summary>
    /// Bare collection address, used to post new freezes and to enumerate them.
    /// </summary>
    internal static HttpUrl GetUri()
    {
      return new HttpUrl("/+LF/freeze");
    }

    internal static HttpUrl GetUri(Int32 freezeId)
    {
      HttpUrl ret = new HttpUrl("/+LF/freeze");
      // Id 0 maps to the literal "default"; any other id is written in invariant decimal, so 42
      // becomes id=42.
      ret.InsertQuery("id", 
        ((freezeId == 0)? "default" : freezeId.ToString(CultureInfo.InvariantCulture)));
      return ret;
    }

    internal static HttpUrl GetUri(String freezeReason)
    {
      HttpUrl ret = new HttpUrl("/+LF/freeze");
      // The reason becomes a path segment under the freeze collection, addressing the freeze by
      // its reason instead of its id.
      ret.AddPathComponent(freezeReason);
      return ret;
    }
  }; /* class Freeze */
}
