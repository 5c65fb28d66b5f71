/*
 * Captures a fixed snapshot of certificate details (names, validity dates, algorithms and
 * thumbprint) from one of three sources: the HTTP client's certificate info, an X509Certificate2,
 * or a plain X509Certificate. Values are copied once in the constructor and the setters are
 * private, so an instance never changes afterwards.
 */
using System;
using System.Globalization;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Obnevio.RepositoryAccess
{
   [Serializable]
   public class CertificateInfo
   {
      public string EncryptionAlgorithmName { get; private set; }
      public DateTime Expiry { get; private set; }
      public string Issuer { get; private set; }
      public int KeySize { get; private set; }
      public string ProtocolName { get; private set; }
      public string SignatureAlgorithmName { get; private set; }
      public string Subject { get; private set; }
      public string Thumbprint { get; private set; }
      public DateTime ValidFrom { get; private set; }

      internal CertificateInfo(HttpClient.HttpCertificateInfo cert)
      {
         MethodTracer.GetMethodTracer().TraceMethod();
         this.EncryptionAlgorithmName = cert.EncryptionAlgorithmName;
         this.Expiry = cert.Expiry;
         this.Issuer = cert.Issuer;
         this.KeySize = cert.KeySize;
         this.ProtocolName = cert.ProtocolName;
         this.SignatureAlgorithmName = cert.SignatureAlgorithmName;
         this.Subject = cert.Subject;
         this.Thumbprint = cert.Thumbprint;
         this.ValidFrom = cert.ValidFrom;
      }

      /// <summary>
      /// EncryptionAlgorithmName, KeySize and ProtocolName are not filled from this source and stay
      /// null or 0.
      /// </summary>
      public CertificateInfo(X509Certificate2 cert)
      {
         MethodTracer.GetMethodTracer().TraceMethod();
         if (cert == null)
            throw new ArgumentNullException("cert");

         this.Expiry = cert.NotAfter;
         this.Issuer = cert.IssuerName.Name;
         this.SignatureAlgorithmName = cert.SignatureAlgorithm.FriendlyName;
         this.Subject = cert.Subject;
         this.Thumbprint = cert.Thumbprint;
         this.ValidFrom = cert.NotBefore;
      }

      public CertificateInfo(X509Certificate cert)
      {
         MethodTracer.GetMethodTracer().TraceMethod();
         if (cert == null)
            throw new ArgumentNullException("cert");

         // GetExpirationDateString and GetEffectiveDateString return text formatted for the
         // current culture, so it is parsed back with that culture's short date pattern followed
         // by its long time pattern.
         CultureInfo currentCulture = CultureInfo.CurrentCulture;
         string str = currentCulture.DateTimeFormat.ShortDatePattern + " " + currentCulture.DateTimeFormat.LongTimePattern;
         Expiry = DateTime.ParseExact(cert.GetExpirationDateString(), str, currentCulture);
         ValidFrom = DateTime.ParseExact(cert.GetEffectiveDateString(), str, currentCulture);
         Issuer = cert.Issuer;
         // The base certificate type exposes no signature algorithm, so a temporary
         // X509Certificate2 is built from it to read one.
         SignatureAlgorithmName = new X509Certificate2(cert).SignatureAlgorithm.FriendlyName;
         Subject = cert.Subject;
         byte[] rawCertHash = cert.GetCertHash();
         StringBuilder builder = new StringBuilder(rawCertHash.Length * 2);
         // Builds a lowercase hex string with two characters per hash byte, high nibble first; for
         // example, byte 0x3C gives '3' then 'c'.
         for (int i = 0; i < rawCertHash.Length; i++)
         {
            int hashElem = rawCertHash[i] >> 4;
            builder.Append((char)(hashElem < 10 ? '0' + hashElem : 'a' + hashElem - 10));
            hashElem = rawCertHash[i] & 0x0f;
            builder.Append((char)(hashElem < 10 ? '0' + hashElem : 'a' + hashElem - 10));
         }
         Thumbprint = builder.ToString();
      }
   }
}
