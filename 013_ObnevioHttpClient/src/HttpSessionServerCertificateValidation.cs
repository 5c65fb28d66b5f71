/*
 * Decides whether an HTTPS server certificate is accepted for a request, as a callback with the
 * same parameters as the usual server-certificate validation delegate. A certificate with no
 * policy errors passes; one whose only error is a name mismatch gets a second check of its own.
 * That check looks up the subject alternative name extension and, if there is none, compares the
 * host with the certificate's simple name. Otherwise it reads the names from the extension's text
 * form and tries each against the host, allowing one leading wildcard label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;

namespace Obnevio.HttpClient;

internal static class HttpSessionServerCertificateValidation
{
    private const string SUBJECT_ALTERNATIVE_NAME_OID = "2.5.29.17";

    internal static bool ServerCertificateCustomValidation(
        HttpRequestMessage requestMessage,
        X509Certificate2 certificate,
        X509Chain chain,
        SslPolicyErrors sslPolicyErrors)
    {
        if (SslPolicyErrors.None == sslPolicyErrors)
        {
            return true;
        }
        // Only a lone name-mismatch error gets this check; if a chain error is set as well, the
        // flags differ and the method returns false.
        if (SslPolicyErrors.RemoteCertificateNameMismatch == sslPolicyErrors)
        {
            string hostname = requestMessage.RequestUri!.Host;
            X509Extension? x509Extension = GetSubjectAlternativeNameExtension(certificate);
            if (x509Extension is null)
            {
                // Without the extension, the host must equal the simple name exactly, ignoring
                // case.
                string? commonName = certificate.GetNameInfo(X509NameType.SimpleName, false);
                if (hostname.Equals(commonName, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }

            }
            else
            {
                IList<string>? subjectAlternativeNames = GetSubjectAlternativeNamesFromExtension(x509Extension);
                // A null list makes the comparison false, so it is rejected rather than throwing.
                if (subjectAlternativeNames?.Any(subjectAlternativeName => MatchSubjectAlternativeName(hostname, subjectAlternativeName)) == true)
                {
                    return true;
                }
            }
        }
        
        return false;
    }

    internal static X509Extension? GetSubjectAlternativeNameExtension(X509Certificate2 certificate)
    {
        if (certificate?.Extensions is not null)
        {
            X509ExtensionEnumerator extEnumerator = certificate.Extensions.GetEnumerator();
            while (extEnumerator.MoveNext())
            {
                X509Extension? currentExtension = extEnumerator.Current;
                if (currentExtension?.Oid?.Value == SUBJECT_ALTERNATIVE_NAME_OID)
                {
                    return currentExtension;
                }
            }
        }

        return null;
    }

    internal static IList<string> GetSubjectAlternativeNamesFromExtension(X509Extension x509Extension)
    {
        List<string> subjectAlternativeNames = new List<string>();
        if (x509Extension?.Oid?.Value == SUBJECT_ALTERNATIVE_NAME_OID)
        {
            // Format(true) puts one entry per line; splitting on every line-ending style also
            // drops empty lines.
            string[]? subjectAlternativeNamesArray = new AsnEncodedData(x509Extension.Oid, x509Extension.RawData)
                ?.Format(true)
                ?.Split(new string[]{"\r\n", "\r", "\n"}, StringSplitOptions.RemoveEmptyEntries);
            if (subjectAlternativeNamesArray is not null)
            {
                foreach (string subjectAltName in subjectAlternativeNamesArray)
                {
                    // The first group is greedy, so the value is whatever follows the last '=' or
                    // ':', e.g. "DNS Name=api.example.com" gives "api.example.com".
                    System.Text.RegularExpressions.GroupCollection groups = System.Text.RegularExpressions.Regex.Match(subjectAltName.Trim(), "^(.*)[=:](.*)").Groups;
                    if (groups.Count >= 3 && !string.IsNullOrEmpty(groups[2].Value))
                    {
                        subjectAlternativeNames.Add(groups[2].Value);
                    }
                }
            }
        }

        return subjectAlternativeNames;
    }

    internal static bool MatchSubjectAlternativeName(string hostname, string subjectAlternativeName)
    {
        int asteriskIndex = subjectAlternativeName.IndexOf('*');
        if (asteriskIndex == -1)
        {
            return hostname.Equals(subjectAlternativeName, StringComparison.OrdinalIgnoreCase);
        }
        else if (asteriskIndex != 0)
        {
            // A wildcard anywhere but first, as in "a*.example.com", never matches.
            return false;
        }
        else
        {
            // Checking the length first keeps the next index inside the string.
            if (subjectAlternativeName.Length == 1)
            {
                return false;
            }
            else if (subjectAlternativeName[asteriskIndex + 1] != '.')
            {
                return false;
            }

            string wildCardName = subjectAlternativeName.Substring(asteriskIndex + 1);
            if (wildCardName.Contains('*'))
            {
                return false;
            }

            // For "*.example.com" and "api.example.com", wildCardName is ".example.com" (12
            // chars), so periodIndex is 15 - 12 = 3.
            int periodIndex = hostname.Length - wildCardName.Length;
            if (periodIndex <= 0)
            {
                return false;
            }

            string subdomain = hostname.Substring(0, periodIndex);
            string domain = hostname.Substring(periodIndex);
            if (!domain.Equals(wildCardName, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            // Continuing that example, subdomain "api" has no dot and matches; "a.b.example.com"
            // gives "a.b" and is rejected.
            return !subdomain.Contains('.');
        }
    }
}
