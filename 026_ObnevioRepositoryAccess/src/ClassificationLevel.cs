using Obnevio.HttpClient;
using System;
using System.IO;
using System.Net;
using System.Xml;

namespace Obnevio.RepositoryAccess
{
   /// <summary>
   /// Static class. Providers the ability to retrieve, update, and delete
   /// Classification levels.
   /// </summary>
   public static class ClassificationLevel
   {
      #region public methods

      /// <summary>
      /// Gets the information of a specified classification level
      /// </summary>
      /// <param name="levelNumber">The level number of the classification level</param>
      /// <param name="session">A current connected session to Repository Access for LF 10 or above</param>
      /// <returns>A classification level info instance</returns>
      public static ClassificationLevelInfo GetInfo(int levelNumber, ISession session)
      {
         MethodTracer.GetMethodTracer().TraceMethod();
         if (session == null)
            throw new ArgumentNullException("session");

         ClassificationLevelInfo info= new ClassificationLevelInfo(levelNumber,session);
         // Refresh does the fetch, so a level that does not exist fails here and no empty info is
         // returned.
         info.Refresh(false);
         return info;
      }

      /// <summary>
      /// Deletes a classification level
      /// </summary>
      /// <param name="levelNumber">The level number of the classification level</param>
      /// <param name="session">A current connected session to Repository Access for LF 10 or above</param>
      public static void Delete(int levelNumber, ISession session)
      {
         MethodTracer.GetMethodTracer().TraceMethod();
         if (session == null)
            throw new ArgumentNullException("session");
         
         // GetUri throws for a level number of zero or less before any request is sent.
         DeleteFromServer(GetUri(levelNumber), session);
      }

      /// <summary>
      /// Retrieves a reader for the enumeration of classification levels.
      /// </summary>
      /// <param name="session">A current connected session to Repository 
      /// Access for LF 10 or above.</param>
      /// <returns>Reader instance that traverses the enumeration.</returns>
      public static ClassificationLevelInfoReader Enum(ISession session)
      {
         MethodTracer.GetMethodTracer().TraceMethod();
         if (session == null)
            throw new ArgumentNullException("session");

         return new ClassificationLevelInfoReader(new HttpUrl("/+LF/classlevel"), session);
      }

      #endregion

      #region internal methods
      /// <summary>
      /// Retrieves the specified classification level information from the server.
      /// </summary>
      /// <param name="info">Classification level info instance to update. Its Number value must be initialized.</param>
      /// <param name="uri">URI of the classification level.</param>
      /// <param name="session">Rest Session.</param>
      internal static void GetFromServer(ClassificationLevelInfo info, HttpUrl uri,
         ISession session)
      {
         MethodTracer.GetMethodTracer().TraceMethod();
         using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
         {
            using (HttpResponse response = SessionHelper.SendRequest(session, request))
            {
               if (response.StatusCode != HttpStatusCode.OK)
                  throw ProtocolUtil.DecodeError(response);

               XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
               if (!reader.ReadToFollowing("classlevel", "http://obnevio.com/namespaces/cr/"))
                  throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);

               info.FromXml(reader);
               reader.Close();
            }
         }
      }

      /// <summary>
      /// Deletes the classification level specified in the URI from the server.
      /// </summary>
      /// <param name="uri">URI of the classification level.</param>
      /// <param name="session">Rest Session.</param>
      internal static void DeleteFromServer(HttpUrl uri, ISession session)
      {
         MethodTracer.GetMethodTracer().TraceMethod();
         using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
         {
            request.Method = "DELETE";
            using (HttpResponse response = SessionHelper.SendRequest(session, request))
            {
               // The server may report success as either 200 or 204.
               if (response.StatusCode != HttpStatusCode.OK &&
                   response.StatusCode != HttpStatusCode.NoContent)
               {
                  throw ProtocolUtil.DecodeError(response);
               }
            }
         }
      }

      /// <summary>
      /// Saves the classification level to the server.
      /// </summary>
      /// <param name="info">Classification level info instance to update.</param>
      /// <param name="uri">URI of the classification level.</param>
      /// <param name="create">Whether the level should be created if doesn't exist.</param>
      /// <param name="session">Rest Session.</param>
      internal static void SaveToServer(ClassificationLevelInfo info, HttpUrl uri,
         bool create, ISession session)
      {
         MethodTracer.GetMethodTracer().TraceMethod();
         using (HttpRequest request = SessionHelper.CreateRequest(session, uri))
         {
            request.Method = "PUT";
            request.ContentType = "application/xml; charset=\"utf-8\"";
            // Overwrite is "F" when creating, so an existing level is not replaced. It is "T" when
            // updating.
            request.Headers.Add("Overwrite", create ? "F" : "T");

            // The body must be fully written and closed before SendRequest, otherwise the request
            // goes out incomplete.
            XmlWriter writer = XmlWriter.Create(request.GetRequestStream());
            info.ToXml(writer);
            writer.Close();

            using (HttpResponse response = SessionHelper.SendRequest(session, request))
            {
               if (response.StatusCode != HttpStatusCode.OK &&
                   response.StatusCode != HttpStatusCode.NoContent)
               {
                  throw ProtocolUtil.DecodeError(response);
               }
            }
         }
      }

      /// <summary>
      /// Constructs an URI for a classification level.
      /// </summary>
      /// <param name="levelNum">The number of the classification level.</param>
      /// <returns>The URI.</returns>
      internal static HttpUrl GetUri(int levelNum)
      {
         // Level numbers must be positive. Zero or less means the level has no identity yet.
         if (levelNum <= 0)
            throw new System.InvalidOperationException(Properties.Resources.EIC_NOT_IDENTIFIED);
         HttpUrl uri = new HttpUrl("/+LF/classlevel/");
         uri.AddPathComponent(levelNum);
         return uri;
      }
      #endregion
   }
}
