using Obnevio.HttpClient;
using System;
using System.Collections.Generic;
using System.Net;
using System.Xml;

namespace Obnevio.RepositoryAccess
{
   /// <summary>
   /// Static class. Provides the ability to list last change number of each repository object type
   /// </summary>
   public static class ChangeNumber
   {
      /// <summary>
      /// This method returns the specified change numbers. The
      /// Dictionary.Value should be 0, for it is not used as input.
      /// </summary>
      /// <param name="changeNumbers">The target objects to retrieve the
      /// change numbers.</param>
      /// <param name="session">A current connected session to Repository Access for LF 10 or above.</param>
      public static void GetChangeNumbers(Dictionary<string, long> changeNumbers, ISession session)
      {
         MethodTracer.GetMethodTracer().TraceMethod();
         // Needs a server version of 1000 or higher.
         if ((int)SessionHelper.GetLFVersion(session) < 1000)
            throw new UnsupportedFeatureException(LFVersion.LF_100);

         using (HttpRequest request = SessionHelper.CreateRequest(session, GetUri(changeNumbers)))
         {
            request.Method = "GET";

            using (HttpResponse response = SessionHelper.SendRequest(session, request))
            {
               if (response.StatusCode != HttpStatusCode.OK)
                  throw ProtocolUtil.DecodeError(response);

               // If the root element is missing, the values are left untouched rather than raising
               // an error.
               XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
               if (reader.ReadToFollowing("repositorychangenumbers", "http://obnevio.com/namespaces/cr/"))
                  FromXml(reader, changeNumbers);
               reader.Close();
            }
         }
      }

      /// <summary>
      /// This method returns the specified change numbers.
      /// </summary>
      /// <param name="changeNumbers">The target objects to retrieve the
      /// change numbers.</param>
      /// <param name="session">A current connected session to Repository Access for LF 10 or above</param>
      public static void GetChangeNumbers(Dictionary<ObjectType, long> changeNumbers, ISession session)
      {
         MethodTracer.GetMethodTracer().TraceMethod();
         if ((int)SessionHelper.GetLFVersion(session) < 1000)
            throw new UnsupportedFeatureException(LFVersion.LF_100);

         using (HttpRequest request = SessionHelper.CreateRequest(session, GetUri(changeNumbers)))
         {
            request.Method = "GET";

            using (HttpResponse response = SessionHelper.SendRequest(session, request))
            {
               if (response.StatusCode != HttpStatusCode.OK)
                  throw ProtocolUtil.DecodeError(response);

               // The enum keys are converted to the server's element names. Each entry starts at
               // 0, so a type the server does not return reads as 0.
               Dictionary<string, long> dic = new Dictionary<string, long>();

               foreach (KeyValuePair<ObjectType, long> pair in changeNumbers)
               {
                  // EnumToString throws for Unknown, but GetUri has already thrown for that key
                  // when the request was built.
                  dic[EnumToString(pair.Key)] = 0;
               }

               XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
               if (reader.ReadToFollowing("repositorychangenumbers", "http://obnevio.com/namespaces/cr/"))
                  FromXml(reader, dic);
               reader.Close();

               foreach (KeyValuePair<string, long> pair in dic)
               {
                  ObjectType input = StringToEnum(pair.Key);
                  if (changeNumbers.ContainsKey(input))
                     changeNumbers[input] = pair.Value;
               }
            }
         }
      }

      /// <summary>
      /// This method returns the change number of single given object. It is equivalent to
      /// calling GetChangeNumbers method with a dictionary of single element.
      /// </summary>
      /// <param name="target">Target object to retrieve the change number</param>
      /// <param name="session">A current connected session to Repository Access for LF 10 or above</param>
      /// <returns>Change number of target object</returns>
      public static long GetSingleChangeNumber(string target, ISession session)
      {
         MethodTracer.GetMethodTracer().TraceMethod();
         if ((int)SessionHelper.GetLFVersion(session) < 1000)
            throw new UnsupportedFeatureException(LFVersion.LF_100);

         // Stays 0 when the response lacks the root element or the target element.
         long ret = 0;
         using (HttpRequest request = SessionHelper.CreateRequest(session, GetUri(target)))
         {
            request.Method = "GET";

            using (HttpResponse response = SessionHelper.SendRequest(session, request))
            {
               if (response.StatusCode != HttpStatusCode.OK)
                  throw ProtocolUtil.DecodeError(response);

               XmlReader reader = XmlUtil.GetStdReader(response.GetResponseStream());
               if (reader.ReadToFollowing("repositorychangenumbers", "http://obnevio.com/namespaces/cr/"))
                  ret = FromXml(reader, target);
               reader.Close();
            }
         }

         return ret;
      }

      /// <summary>
      /// This method returns the change number of single given object. It is equivalent to
      /// calling GetChangeNumbers method with a dictionary of single element.
      /// </summary>
      /// <param name="target">Target object to retrieve the change number</param>
      /// <param name="session">A current connected session to Repository Access for LF 10 or above</param>
      /// <returns>Change number of target object</returns>
      public static long GetSingleChangeNumber(ObjectType target, ISession session)
      {
         MethodTracer.GetMethodTracer().TraceMethod();
         return GetSingleChangeNumber(ChangeNumber.EnumToString(target), session);
      }

      /// <summary>
      /// Maps to the element and query names the server uses for each type. Unknown has no name and
      /// throws.
      /// </summary>
      internal static string EnumToString(ObjectType input)
      {
         switch (input)
         {
            case ObjectType.Field: return "prop";
            case ObjectType.Template: return "propset";
            case ObjectType.Volumes: return "vol";
            case ObjectType.BusinessProcessDefition: return "bpdef";
            case ObjectType.EntryTag: return "tag";
            case ObjectType.EntryLinkType: return "entrylink";
            default: throw new ArgumentException("ObjectType.Unknown cannot be used as input.");
         }
      }

      public enum ObjectType
      {
         Unknown = 0,
         Field,
         Template,
         Volumes,
         BusinessProcessDefition,
         EntryTag,
         EntryLinkType,
      };

      /// <summary>
      /// Any unrecognized name maps to Unknown instead of throwing.
      /// </summary>
      internal static ObjectType StringToEnum(string input)
      {
         switch (input)
         {
            case "prop": return ObjectType.Field;
            case "propset": return ObjectType.Template;
            case "vol": return ObjectType.Volumes;
            case "bpdef": return ObjectType.BusinessProcessDefition;
            case "tag": return ObjectType.EntryTag;
            case "entrylink": return ObjectType.EntryLinkType;
            default: return ObjectType.Unknown;
         }
      }

      internal static long FromXml(XmlReader reader, string target)
      {
         MethodTracer.GetMethodTracer().TraceMethod();
         long ret = 0;
         // Searches forward through the rest of the document, not only inside
         // repositorychangenumbers.
         if (reader.ReadToFollowing(target, "http://obnevio.com/namespaces/cr/"))
         {
            if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/")
               ret = XmlConvert.ToInt64(reader.ReadString());
         }

         return ret;
      }

      internal static void FromXml(XmlReader reader, Dictionary<string, long> changeNumbers)
      {
         MethodTracer.GetMethodTracer().TraceMethod();
         while (reader.Read())
         {
            if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == "http://obnevio.com/namespaces/cr/")
            {
               // Only keys the caller asked for are updated. Elements the server returns for other
               // names are ignored.
               if (changeNumbers.ContainsKey(reader.LocalName))
                  changeNumbers[reader.LocalName] = XmlConvert.ToInt64(reader.ReadString());
            }
            else if (reader.NodeType == XmlNodeType.EndElement &&
               reader.NamespaceURI == "http://obnevio.com/namespaces/cr/" && reader.LocalName == "repositorychangenumbers")
            {
               break;
            }
         }
      }

      internal static HttpUrl GetUri(string target)
      {
         HttpUrl url = new HttpUrl("/+LF/repchangenums");
         // Each requested name becomes a query key with the value "1".
         url.InsertQuery(target, "1");
         return url;
      }

      internal static HttpUrl GetUri(Dictionary<string, long> changeNumbers)
      {
         HttpUrl url = new HttpUrl("/+LF/repchangenums");
         foreach (KeyValuePair<string, long> pair in changeNumbers)
         {
            url.InsertQuery(pair.Key, "1");
         }

         return url;
      }

      internal static HttpUrl GetUri(Dictionary<ObjectType, long> changeNumbers)
      {
         HttpUrl url = new HttpUrl("/+LF/repchangenums");
         foreach (KeyValuePair<ObjectType, long> pair in changeNumbers)
         {
            url.InsertQuery(EnumToString(pair.Key), "1");
         }

         return url;
      }
   }
}
