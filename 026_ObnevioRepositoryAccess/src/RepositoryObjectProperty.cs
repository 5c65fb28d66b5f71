/*
 * Builds WebDAV PROPFIND and PROPPATCH requests for a session and parses the XML replies. Each
 * method creates a request through SessionHelper and writes the XML body straight into the request
 * stream. It closes the writer before sending, checks the status code, then walks the reply once
 * with a forward-only XmlReader. PropValue, PropStat and PropResponse are plain serializable
 * holders that the infinite-depth PROPFIND parser fills. The PROPFIND methods accept 200 or 207
 * and throw the decoded error for any other code; PROPPATCH also inspects a 207 body for failed
 * properties.
 */
using Obnevio.HttpClient;
using System.Collections.Generic;
using System.Xml;

namespace Obnevio.RepositoryAccess
{
  /// <summary>
  /// One property from a reply: Namespace is the element's namespace URI, Name is the local name
  /// passed back through FromWebDavName, and Value is the inner XML, or an empty string for an
  /// empty element. As request input, only Name and Namespace are read.
  /// </summary>
  [System.Serializable]
  public sealed class PropValue
  {
    public string Namespace { get; set; }
    public string Name { get; set; }
    public string Value { get; set; }
  }

  /// <summary>
  /// Status holds the raw status text of one propstat block. Props is a List when properties were
  /// read, or a zero-length array when none were, so an empty Props cannot be added to.
  /// </summary>
  [System.Serializable]
  public sealed class PropStat
  {
    public IList<PropValue> Props { get; set; }
    public string Status { get; set; }
  }

  /// <summary>
  /// Href is the text of the response's href element. PropStat stays null when no propstat block in
  /// the response carried a status.
  /// </summary>
  [System.Serializable]
  public sealed class PropResponse
  {
    public string Href { get; set; }
    public IList<PropStat> PropStat { get; set; }
  }

  internal static class RepositoryObjectProperty
  {
    /// <summary>
    /// Sends a PROPFIND with a "Depth: 0" header and flattens every response into one name-to-value
    /// map. Properties whose propstat status does not end in "200 OK" map to null. A name that
    /// appears twice anywhere in the reply makes Dictionary.Add throw ArgumentException.
    /// </summary>
    public static Dictionary<string, string> SendD0PropfindRequest(HttpUrl uri, IList<string> propertyNames, ISession session)
    {
      MethodTracer mt = MethodTracer.GetMethodTracer();
      mt.TraceMethod();
      using (HttpRequest req = SessionHelper.CreateRequest(session, uri))
      {
        req.Method = "PROPFIND";
        req.ContentType = "application/xml; charset=\"utf-8\"";
        ((IDictionary<string, object>)req.Headers).Add("Depth", "0");
        // The writer buffers its output, so the Close call further down must run before
        // SendRequest, or the body may reach the server incomplete.
        XmlWriter writer = XmlWriter.Create(req.GetRequestStream());
        writer.WriteStartElement("D", "propfind", "DAV:");
        // Declaring this prefix on the root lets the lfprops element below reuse it instead of
        // writing its own namespace declaration.
        writer.WriteAttributeString("xmlns", "LF", null, "http://obnevio.com/namespaces/cr/");
        // A null list asks for the lfprops element instead of named properties; an empty, non-null
        // list sends an empty prop element.
        if (propertyNames == null)
        {
          writer.WriteStartElement("lfprops", "http://obnevio.com/namespaces/cr/");
          writer.WriteEndElement();
        }
        else
        {
          writer.WriteStartElement("prop", "DAV:");
          writer.WriteAttributeString("xmlns", "F", null, "http://obnevio.com/namespaces/cr/fields/");
          for (int ix = 0; ix < propertyNames.Count; ix++)
          {
            // Names go through ToWebDavName so they form valid element names; the parser reverses
            // this with FromWebDavName.
            writer.WriteStartElement(XmlUtil.ToWebDavName(propertyNames[ix]), "http://obnevio.com/namespaces/cr/fields/");
            writer.WriteEndElement();
          }
          writer.WriteEndElement();
        }
        writer.Close();

        using (HttpResponse res = SessionHelper.SendRequest(session, req))
        {
          // 207 Multi-Status is the normal PROPFIND answer; any code other than 200 or 207 becomes
          // the exception built from the response.
          if (res.StatusCode != System.Net.HttpStatusCode.OK && res.StatusCode != (System.Net.HttpStatusCode)207)
            throw ProtocolUtil.DecodeError(res);
          using (XmlReader xr = XmlUtil.GetStdReader(res.GetResponseStream()))
          {
            Dictionary<string, string> props = new Dictionary<string, string>();

            // Each pass handles one response element, but properties from all responses go into
            // the same map.
            while (xr.ReadToFollowing("response", "DAV:"))
            {
              // Buffers name/value pairs until the status that follows them decides whether the
              // values are kept.
              List<System.Tuple<string, string>> prop = new List<System.Tuple<string, string>>(3);
              string status = null;

              while (!xr.EOF)
              {
                // Stopping at the end tag of this response lets the next ReadToFollowing start
                // after it.
                if (xr.NodeType == XmlNodeType.EndElement && xr.LocalName == "response" && xr.NamespaceURI == "DAV:")
                  break;
                if (xr.NodeType != XmlNodeType.Element) { xr.Read(); continue; }

                if (xr.LocalName == "status" && xr.NamespaceURI == "DAV:")
                {
                  // ReadElementContentAsString moves the reader past the element, so the loop
                  // continues without calling Read. Each status decides for the properties read
                  // since the previous status, that is, those of its own propstat block.
                  status = xr.ReadElementContentAsString();
                  foreach (System.Tuple<string, string> p in prop)
                    props.Add(p.Item1, status.EndsWith("200 OK") ? p.Item2 : null);
                  prop.Clear();
                  status = null;
                  continue;
                }
                // Only elements in the fields namespace are properties; href, propstat, prop and
                // other elements are stepped into by the Read at the bottom of the loop.
                if (xr.NamespaceURI == "http://obnevio.com/namespaces/cr/fields/")
                {
                  string name = XmlUtil.FromWebDavName(xr.LocalName);
                  // ReadElementContentAsString returns "" for an empty element and throws
                  // XmlException if the property has child elements.
                  string value = xr.ReadElementContentAsString();
                  prop.Add(new System.Tuple<string, string>(name, value));
                  continue;
                }

                xr.Read();
              }

              // status is reset after every use, so any properties still buffered here, with no
              // status after them, are added with null values. Example: propstat {a, b} with
              // "HTTP/1.1 200 OK" then propstat {c} with a 404 status gives a→value, b→value,
              // c→null.
              if (status != null && status.EndsWith("200 OK"))
              {
                foreach (System.Tuple<string, string> p in prop)
                  props.Add(p.Item1, p.Item2);
              }
              else
              {
                foreach (System.Tuple<string, string> p in prop)
                  props.Add(p.Item1, null);
              }
            }

            return props;
          }
        }
      }
    }

    /// <summary>
    /// Sends a PROPFIND with a "Depth: infinity" header and returns one PropResponse per DAV
    /// response element that carried an href. Unlike SendD0PropfindRequest, property names keep
    /// their own namespace and values keep their inner XML markup.
    /// </summary>
    public static List<PropResponse> SendPropfindRequest(HttpUrl uri, IList<PropValue> propertyNames, ISession session)
    {
      MethodTracer mt = MethodTracer.GetMethodTracer();
      mt.TraceMethod();
      using (HttpRequest req = SessionHelper.CreateRequest(session, uri))
      {
        req.Method = "PROPFIND";
        req.ContentType = "application/xml; charset=\"utf-8\"";
        ((IDictionary<string, object>)req.Headers).Add("Depth", "infinity");
        XmlWriter writer = XmlWriter.Create(req.GetRequestStream());
        writer.WriteStartElement("D", "propfind", "DAV:");
        writer.WriteAttributeString("xmlns", "LF", null, "http://obnevio.com/namespaces/cr/");
        if (propertyNames == null)
        {
          writer.WriteStartElement("lfprops", "http://obnevio.com/namespaces/cr/");
          writer.WriteEndElement();
        }
        else
        {
          writer.WriteStartElement("prop", "DAV:");
          writer.WriteAttributeString("xmlns", "F", null, "http://obnevio.com/namespaces/cr/fields/");
          for (int ix = 0; ix < propertyNames.Count; ix++)
          {
            // Each name keeps the caller's namespace; a name in the fields namespace reuses the F
            // prefix declared on prop.
            writer.WriteStartElement(XmlUtil.ToWebDavName(propertyNames[ix].Name), propertyNames[ix].Namespace);
            writer.WriteEndElement();
          }
          writer.WriteEndElement();
        }
        writer.Close();

        using (HttpResponse res = SessionHelper.SendRequest(session, req))
        {
          if (res.StatusCode != System.Net.HttpStatusCode.OK && res.StatusCode != (System.Net.HttpStatusCode)207)
            throw ProtocolUtil.DecodeError(res);
          using (XmlReader xr = XmlUtil.GetStdReader(res.GetResponseStream()))
          {
            List<PropResponse> r = new List<PropResponse>(3);

            while (xr.ReadToFollowing("response", "DAV:"))
            {
              PropResponse resp = new PropResponse();
              // Steps off the response start tag so the loop starts on its first child.
              xr.Read();
              while (!xr.EOF)
              {
                if (xr.NodeType == XmlNodeType.EndElement && xr.LocalName == "response" && xr.NamespaceURI == "DAV:")
                {
                  // Responses without an href are dropped together with their propstat blocks.
                  if (resp.Href != null)
                    r.Add(resp);
                  break;
                }
                if (xr.NodeType != XmlNodeType.Element) { xr.Read(); continue; }

                if (xr.LocalName == "href" && xr.NamespaceURI == "DAV:")
                {
                  resp.Href = xr.ReadElementContentAsString();
                  continue;
                }
                else if (xr.LocalName == "propstat" && xr.NamespaceURI == "DAV:")
                {
                  PropStat propStat = new PropStat();
                  // Enters the propstat; its inner loop consumes everything up to and past the
                  // matching end tag.
                  xr.Read();
                  while (!xr.EOF)
                  {
                    if (xr.NodeType == XmlNodeType.EndElement && xr.LocalName == "propstat" && xr.NamespaceURI == "DAV:")
                    {
                      // A propstat that had no status is discarded along with any properties it
                      // held.
                      if (propStat.Status != null)
                      {
                        if (resp.PropStat == null)
                          resp.PropStat = new List<PropStat>(1);
                        if (propStat.Props == null)
                          propStat.Props = new PropValue[0];
                        resp.PropStat.Add(propStat);
                      }
                      // Moving past the propstat end tag and then continuing skips the outer Read,
                      // so the next sibling is not skipped.
                      xr.Read();
                      break;
                    }
                    // Empty elements are skipped, so an empty prop adds nothing and an empty
                    // status leaves Status null.
                    if (xr.NodeType != XmlNodeType.Element || xr.IsEmptyElement) { xr.Read(); continue; }

                    if (xr.LocalName == "status" && xr.NamespaceURI == "DAV:")
                    {
                      propStat.Status = xr.ReadElementContentAsString();
                    }
                    else if (xr.LocalName == "prop" && xr.NamespaceURI == "DAV:")
                    {
                      xr.Read();
                      while (!xr.EOF)
                      {
                        if (xr.NodeType == XmlNodeType.EndElement && xr.LocalName == "prop" && xr.NamespaceURI == "DAV:")
                        {
                          xr.Read();
                          break;
                        }
                        if (xr.NodeType != XmlNodeType.Element) { xr.Read(); continue; }
                        PropValue prop = new PropValue();
                        prop.Name = XmlUtil.FromWebDavName(xr.LocalName);
                        prop.Namespace = xr.NamespaceURI;
                        // ReadInnerXml returns the children's markup and moves past the end tag.
                        // An empty element has no end tag, so it is stepped over by hand and given
                        // "".
                        if (!xr.IsEmptyElement)
                          prop.Value = xr.ReadInnerXml();
                        else
                        {
                          xr.Read();
                          prop.Value = "";
                        }
                        // The list is created on the first property, which is why the
                        // end-of-propstat code substitutes an empty array when none arrived.
                        if (propStat.Props == null)
                          propStat.Props = new List<PropValue>();
                        propStat.Props.Add(prop);
                      }
                    }
                    else
                    {
                      xr.Read();
                      continue;
                    }
                  }
                  continue;
                }
                xr.Read();
              }
            }

            return r;
          }
        }
      }
    }

    /// <summary>
    /// Sends one PROPPATCH holding a set block for toSet and a remove block for toRemove. Each
    /// block is left out when its input is null or empty, so with both empty only the bare
    /// propertyupdate root is sent.
    /// </summary>
    public static void SendProppatchRequest(HttpUrl uri, IDictionary<string, string> toSet, IList<string> toRemove, ISession session)
    {
      MethodTracer mt = MethodTracer.GetMethodTracer();
      mt.TraceMethod();
      using (HttpRequest req = SessionHelper.CreateRequest(session, uri))
      {
        req.Method = "PROPPATCH";
        req.ContentType = "application/xml; charset=\"utf-8\"";
        XmlWriter writer = XmlWriter.Create(req.GetRequestStream());
        writer.WriteStartElement("D", "propertyupdate", "DAV:");
        writer.WriteAttributeString("xmlns", "LF", null, "http://obnevio.com/namespaces/cr/");
        if (toSet != null && toSet.Count > 0)
        {
          writer.WriteStartElement("set", "DAV:");
          writer.WriteStartElement("prop", "DAV:");

          foreach (KeyValuePair<string, string> p in toSet)
          {
            // A null value is written as an empty element, which sets the property to empty text
            // instead of removing it.
            writer.WriteElementString(XmlUtil.ToWebDavName(p.Key), "http://obnevio.com/namespaces/cr/fields/", p.Value ?? "");
          }

          writer.WriteEndElement();
          writer.WriteEndElement();
        }
        if (toRemove != null && toRemove.Count > 0)
        {
          writer.WriteStartElement("remove", "DAV:");
          writer.WriteStartElement("prop", "DAV:");
          for (int ix = 0; ix < toRemove.Count; ix++)
          {
            writer.WriteStartElement(XmlUtil.ToWebDavName(toRemove[ix]), "http://obnevio.com/namespaces/cr/fields/");
            writer.WriteEndElement();
          }
          writer.WriteEndElement();
          writer.WriteEndElement();
        }
        // Closes the propertyupdate root, which both optional blocks sit inside.
        writer.WriteEndElement();
        writer.Close();

        using (HttpResponse res = SessionHelper.SendRequest(session, req))
        {
          // A 207 reply reports a result for each property. DecodeMultiStatusError returns an
          // exception to throw, and a null result lets the call return normally.
          if (res.StatusCode == (System.Net.HttpStatusCode)207)
          {
            MultiStatusException mse = ProtocolUtil.DecodeMultiStatusError(res);
            if (mse != null)
              throw mse;
          }
          else if (res.StatusCode != System.Net.HttpStatusCode.OK)
          {
            // Any status other than 200 or 207 becomes the exception decoded from the response.
            throw ProtocolUtil.DecodeError(res);
          }
        }
      }
    }
  }
}
