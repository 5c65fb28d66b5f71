/*
 * Static helpers that drive the server's AI service endpoints through a session's HTTP connection.
 * Each public operation checks that the session is non-null and that the server version is at
 * least LF_1202. It then builds a request, writes an XML body where one is needed and sends it. A
 * 405 response becomes UnsupportedFeatureException, and any other non-200 status goes through
 * ProtocolUtil.DecodeError. Validate and GetAIQueueStatus parse their responses into the small
 * nested result types, and ExtractFields hands its response to FieldValueCollection. ClearQueue,
 * Pause and Resume only send commands, with the queue chosen through TypeToString; no state is
 * kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Obnevio.HttpClient;

namespace Obnevio.RepositoryAccess;

public class AiService
{
    /// <summary>
    /// One entry per service element in Validate's response; a child element that is missing leaves
    /// Name null or Validated false.
    /// </summary>
    public class ServiceValidateResult
    {
        public string Name { get; set; }

        public bool Validated { get; set; }
    }

    /// <summary>
    /// Filled by GetAIQueueStatus; any status element the server omits leaves its default of false
    /// or zero.
    /// </summary>
    public class AIQueueStatus
    {
        public bool PendingJobPaused { get; set; }

        public bool ProcessingJobPaused { get; set; }

        public long PendingJobLen { get; set; }

        public long ProcessingJobLen { get; set; }
    }

    public enum AIMessageType
    {
        PendingJob,
        ProcessingJob
    }

    /// <summary>
    /// Converts the enum to the text written into the message-type element of queue requests; a
    /// value outside the two members yields null.
    /// </summary>
    public static string TypeToString(AIMessageType type)
    {
        switch (type)
        {
            case AIMessageType.PendingJob:
                return "A";
            case AIMessageType.ProcessingJob:
                return "B";
        }
        return null;
    }

    public static IEnumerable<ServiceValidateResult> Validate(ISession session)
    {
        // Passing nulls means no request body is written, so the server validates with whatever
        // settings it already holds.
        return Validate(session, null, null);
    }

    public static IEnumerable<ServiceValidateResult> Validate(ISession session, string urlPrefix, string apiKey)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        if (session == null)
        {
            throw new ArgumentNullException("session");
        }
        // The version check runs before any request is built, so an older server fails here rather
        // than at the endpoint.
        if (SessionHelper.GetLFVersion(session) < LFVersion.LF_1202)
        {
            throw new UnsupportedFeatureException(LFVersion.LF_1202);
        }
        HttpUrl httpUrl = new HttpUrl("/+LF/aiservice/validate");
        using HttpRequest httpRequest = SessionHelper.CreateRequest(session, httpUrl);
        httpRequest.Method = "POST";
        // The body is written only when both values are given; if just one is non-null, the
        // request is sent with no body at all.
        if (urlPrefix != null && apiKey != null)
        {
            httpRequest.ContentType = "application/xml; charset=\"utf-8\"";
            // The writer writes straight into the request stream, and Close flushes it; this must
            // happen before SendRequest or the body would be incomplete.
            XmlWriter xmlWriter = XmlWriter.Create(httpRequest.GetRequestStream());
            xmlWriter.WriteStartElement("LF", "ai-service", "http://obnevio.com/namespaces/cr/");
            xmlWriter.WriteElementString("url-prefix", urlPrefix);
            xmlWriter.WriteElementString("api-key", apiKey);
            xmlWriter.WriteEndElement();
            xmlWriter.Close();
        }
        using HttpResponse httpResponse = SessionHelper.SendRequest(session, httpRequest);
        if (httpResponse.StatusCode != 200)
        {
            // A 405 is read as the server lacking this endpoint and is reported the same way as
            // the version check.
            if (httpResponse.StatusCode == 405)
            {
                throw new UnsupportedFeatureException(LFVersion.LF_1202);
            }
            throw ProtocolUtil.DecodeError(httpResponse);
        }
        List<ServiceValidateResult> list = new List<ServiceValidateResult>();
        // An empty body returns the empty list without creating an XML reader.
        if (httpResponse.ContentLength == 0)
        {
            return list;
        }
        XmlReader stdReader = XmlUtil.GetStdReader(httpResponse.GetResponseStream());
        // Each pass finds the next service element anywhere after the current position and builds
        // one result from it.
        while (stdReader.ReadToFollowing("service", "http://obnevio.com/namespaces/cr/"))
        {
            ServiceValidateResult serviceValidateResult = new ServiceValidateResult();
            // Walks the nodes inside the service element, matching child elements by local name
            // only; if the stream ends before the service end tag, that partial result is dropped.
            while (stdReader.Read())
            {
                if (stdReader.NodeType == XmlNodeType.Element && stdReader.LocalName == "name")
                {
                    serviceValidateResult.Name = stdReader.ReadString();
                }
                else if (stdReader.NodeType == XmlNodeType.Element && stdReader.LocalName == "validated")
                {
                    serviceValidateResult.Validated = XmlUtil.ToBoolean(stdReader.ReadString());
                }
                // ReadString leaves the reader on a child's end tag, so only the service end tag
                // itself ends the inner loop and adds the result.
                if (stdReader.NodeType == XmlNodeType.EndElement && stdReader.LocalName == "service")
                {
                    list.Add(serviceValidateResult);
                    break;
                }
            }
        }
        return list;
    }

    public static FieldValueCollection ExtractFields(ISession session, int tocid, int? templateId, int[] fieldIds)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        if (session == null)
        {
            throw new ArgumentNullException("session");
        }
        if (SessionHelper.GetLFVersion(session) < LFVersion.LF_1202)
        {
            throw new UnsupportedFeatureException(LFVersion.LF_1202);
        }
        // The table-of-contents id goes into the URL path, and the template and field ids go into
        // the XML body.
        HttpUrl httpUrl = new HttpUrl($"/+LF/aiservice/smartfield/{tocid}");
        using HttpRequest httpRequest = SessionHelper.CreateRequest(session, httpUrl);
        httpRequest.Method = "POST";
        // expect request to take a long time
        httpRequest.ReadWriteTimeout = TimeSpan.FromHours(1);
        httpRequest.ContentType = "application/xml; charset=\"utf-8\"";
        XmlWriter xmlWriter = XmlWriter.Create(httpRequest.GetRequestStream());
        {
            xmlWriter.WriteStartElement("LF", "smartfield", "http://obnevio.com/namespaces/cr/");
            // The template element is left out when templateId is null; a null or empty fieldIds
            // sends no field elements, and each id, including any duplicate, becomes its own
            // element in the order given.
            if (templateId.HasValue)
            {
                xmlWriter.WriteElementString("template", templateId.Value.ToString());
            }
            if (fieldIds != null)
            {
                foreach (int value in fieldIds)
                {
                    xmlWriter.WriteElementString("field", value.ToString());
                }
            }
            xmlWriter.WriteEndElement();
        }
        xmlWriter.Close();
        using HttpResponse httpResponse = SessionHelper.SendRequest(session, httpRequest);
        if (httpResponse.StatusCode != 200)
        {
            if (httpResponse.StatusCode == 405)
            {
                throw new UnsupportedFeatureException(LFVersion.LF_1202);
            }
            throw ProtocolUtil.DecodeError(httpResponse);
        }
        XmlReader stdReader = XmlUtil.GetStdReader(httpResponse.GetResponseStream());
        // Parsing of the extracted values is left entirely to FieldValueCollection.CreateFromXml.
        return FieldValueCollection.CreateFromXml(stdReader);
    }

    public static void ClearQueue(ISession session, AIMessageType type)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        if (session == null)
        {
            throw new ArgumentNullException("session");
        }
        if (SessionHelper.GetLFVersion(session) < LFVersion.LF_1202)
        {
            throw new UnsupportedFeatureException(LFVersion.LF_1202);
        }
        using HttpRequest httpRequest = SessionHelper.CreateRequest(session, new HttpUrl("/+LF/aiservice/queue"));
        // The same queue URL serves GET for status, POST for pause or resume and DELETE for
        // clearing; the HTTP method alone selects the action.
        httpRequest.Method = "DELETE";
        httpRequest.ContentType = "application/xml; charset=\"utf-8\"";
        using (XmlWriter xmlWriter = XmlWriter.Create(httpRequest.GetRequestStream()))
        {
            xmlWriter.WriteStartElement("LF", "ai-service", "http://obnevio.com/namespaces/cr/");
            xmlWriter.WriteStartElement("message-type", "http://obnevio.com/namespaces/cr/");
            xmlWriter.WriteValue(TypeToString(type));
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }
        using HttpResponse httpResponse = SessionHelper.SendRequest(session, httpRequest);
        if (httpResponse.StatusCode != 200)
        {
            if (httpResponse.StatusCode == 405)
            {
                throw new UnsupportedFeatureException(LFVersion.LF_1202);
            }
            throw ProtocolUtil.DecodeError(httpResponse);
        }
    }

    public static AIQueueStatus GetAIQueueStatus(ISession session)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        if (session == null)
        {
            throw new ArgumentNullException("session");
        }
        if (SessionHelper.GetLFVersion(session) < LFVersion.LF_1202)
        {
            throw new UnsupportedFeatureException(LFVersion.LF_1202);
        }
        using HttpRequest httpRequest = SessionHelper.CreateRequest(session, new HttpUrl("/+LF/aiservice/queue"));
        httpRequest.Method = "GET";
        using HttpResponse httpResponse = SessionHelper.SendRequest(session, httpRequest);
        if (httpResponse.StatusCode != 200)
        {
            if (httpResponse.StatusCode == 405)
            {
                throw new UnsupportedFeatureException(LFVersion.LF_1202);
            }
            throw ProtocolUtil.DecodeError(httpResponse);
        }
        AIQueueStatus aIQueueStatus = new AIQueueStatus();
        XmlReader stdReader = XmlUtil.GetStdReader(httpResponse.GetResponseStream());
        // Reads every node and acts only on elements in the service namespace, chosen by local
        // name; unknown elements are skipped, and a repeated element overwrites the earlier value.
        while (stdReader.Read())
        {
            if (stdReader.NodeType == XmlNodeType.Element && stdReader.NamespaceURI == "http://obnevio.com/namespaces/cr/")
            {
                if (stdReader.LocalName == "pending-job-paused")
                {
                    // XmlConvert.ToBoolean accepts true, false, 1 or 0 and throws FormatException
                    // on anything else.
                    aIQueueStatus.PendingJobPaused = XmlConvert.ToBoolean(stdReader.ReadString());
                }
                else if (stdReader.LocalName == "processing-job-paused")
                {
                    aIQueueStatus.ProcessingJobPaused = XmlConvert.ToBoolean(stdReader.ReadString());
                }
                else if (stdReader.LocalName == "pending-job-queue-length")
                {
                    // XmlConvert.ToInt64 parses the text as a 64-bit count, for example "42" gives
                    // 42, and throws on non-numeric text.
                    aIQueueStatus.PendingJobLen = XmlConvert.ToInt64(stdReader.ReadString());
                }
                else if (stdReader.LocalName == "processing-job-queue-length")
                {
                    aIQueueStatus.ProcessingJobLen = XmlConvert.ToInt64(stdReader.ReadString());
                }
            }
        }
        return aIQueueStatus;
    }

    public static void Resume(ISession session, AIMessageType type)
    {
        // Pause and Resume share one request builder and differ only in the flag passed.
        SendPauseResumeRequest(session, type, isPause: false);
    }

    public static void Pause(ISession session, AIMessageType type)
    {
        SendPauseResumeRequest(session, type, isPause: true);
    }

    private static void SendPauseResumeRequest(ISession session, AIMessageType type, bool isPause)
    {
        MethodTracer.GetMethodTracer().TraceMethod();
        if (session == null)
        {
            throw new ArgumentNullException("session");
        }
        if (SessionHelper.GetLFVersion(session) < LFVersion.LF_1202)
        {
            throw new UnsupportedFeatureException(LFVersion.LF_1202);
        }
        using HttpRequest httpRequest = SessionHelper.CreateRequest(session, new HttpUrl("/+LF/aiservice/queue"));
        httpRequest.Method = "POST";
        httpRequest.ContentType = "application/xml; charset=\"utf-8\"";
        using (XmlWriter xmlWriter = XmlWriter.Create(httpRequest.GetRequestStream()))
        {
            xmlWriter.WriteStartElement("LF", "ai-service", "http://obnevio.com/namespaces/cr/");
            xmlWriter.WriteStartElement("message-type", "http://obnevio.com/namespaces/cr/");
            xmlWriter.WriteValue(TypeToString(type));
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement("ai-queue-status", "http://obnevio.com/namespaces/cr/");
            // The one-letter value written here is the only difference between a pause request (P)
            // and a resume request (N).
            xmlWriter.WriteValue(isPause ? "P" : "N");
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }
        using HttpResponse httpResponse = SessionHelper.SendRequest(session, httpRequest);
        if (httpResponse.StatusCode != 200)
        {
            if (httpResponse.StatusCode == 405)
            {
                throw new UnsupportedFeatureException(LFVersion.LF_1202);
            }
            throw ProtocolUtil.DecodeError(httpResponse);
        }
    }
}
