/*
 * Streams business process records from one repository listing response, returning one record per
 * Read call. The constructor builds the request and calls Reset, which sends it, requires HTTP 200
 * and positions an XML reader on the col element. Each Read then moves to the next
 * business-process element and fills a fresh BusinessProcessInfo through FromXml. Close releases
 * the reader, response and request and clears the session, which is what IsClosed tests.
 */
using Obnevio.HttpClient;
using System;
using System.Net;
using System.Xml;

namespace Obnevio.RepositoryAccess
{
   public sealed class BusinessProcessInfoReader : ObnevioObjectReader<BusinessProcessInfo>
   {
      ISession session;
      HttpRequest request;
      HttpResponse response;
      XmlReader reader;

      /// <summary>
      /// If creating the request or the first fetch throws, the finally block closes whatever was
      /// opened, since the caller never receives an instance it could Close.
      /// </summary>
      internal BusinessProcessInfoReader(HttpUrl uri, ISession session)
      {
         MethodTracer.GetMethodTracer().TraceMethod();
         this.session = session;
         bool returnFlag = false;
         try
         {
            this.request = SessionHelper.CreateRequest(session, uri);
            this.Reset();
            returnFlag = true;
         }
         finally
         {
            if (!returnFlag)
            {
               if (this.reader != null)
                  this.reader.Close();

               if (this.response != null)
                  this.response.Close();

               if (this.request != null)
                  this.request.Close();
            }
         }
      }

      public override bool IsClosed { get { return this.session == null; } }

      public override void Close()
      {
         MethodTracer.GetMethodTracer().TraceMethod();
         if (!this.IsClosed)
         {
            this.current = null;
            if (this.reader != null)
               this.reader.Close();
            this.reader = null;
            if (this.response != null)
               this.response.Close();
            this.response = null;
            this.request.Close();
            this.request = null;
            this.session = null;
         }
      }

      public override bool Read()
      {
         MethodTracer.GetMethodTracer().TraceMethod();
         if (this.IsClosed)
            throw new InvalidOperationException(Properties.Resources.EIC_OPERATION_NOT_RUNNING);

         // Returns false once no further business-process element remains, which ends the
         // enumeration; current keeps the last record.
         if (!this.reader.ReadToFollowing("business-process", "http://obnevio.com/namespaces/cr/"))
            return false;

         // Each record gets a new instance bound to this session, so records already returned are
         // not overwritten by later Reads.
         current = new BusinessProcessInfo(session);
         current.FromXml(reader);

         return true;
      }

      public override void Reset()
      {
         MethodTracer.GetMethodTracer().TraceMethod();
         if (this.IsClosed)
            throw new InvalidOperationException(Properties.Resources.EIC_OPERATION_NOT_RUNNING);

         if (reader != null)
         {
            reader.Close();
            reader = null;
         }

         if (response != null)
         {
            response.Close();
            response = null;
         }

         // Reset re-sends the same request, so restarting the enumeration fetches the listing from
         // the server again.
         response = SessionHelper.SendRequest(session, request);
         if (response.StatusCode != System.Net.HttpStatusCode.OK)
         {
            response.Close();
            throw ProtocolUtil.DecodeError(response);
         }

         reader = XmlUtil.GetStdReader(response.GetResponseStream());
         if (!reader.ReadToFollowing("col", "http://obnevio.com/namespaces/cr/"))
         {
            throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
         }

         current = null;
      }
   }
}
