using System;
using System.Net.Http;

namespace Obnevio.HttpClient;

/// <summary>
/// HttpRequestMessage extensions class.
/// </summary>
public static class HttpRequestExtensions
{
    /// <summary>
    /// Sets the timeout property of an HTTP request.
    /// </summary>
    /// <param name="request">Http request.</param>
    /// <param name="timeout">Timeout duration.</param>
    public static void SetTimeout(this HttpRequestMessage request, TimeSpan? timeout)
    {
        if (request == null)
        {
            throw new ArgumentNullException(nameof(request));
        }

        // Storing null makes GetTimeout return null, so the handler uses its default.
        // Timeout.InfiniteTimeSpan means no timeout.
        request.Properties[TimeoutPropertyKey] = timeout;
    }

    /// <summary>
    /// Gets the timeout property of an HTTP request.
    /// </summary>
    /// <param name="request">Http request.</param>
    public static TimeSpan? GetTimeout(this HttpRequestMessage request)
    {
        if (request == null)
        {
            throw new ArgumentNullException(nameof(request));
        }

        // A missing key or a value that is not a TimeSpan reads as null.
        if (request.Properties.TryGetValue(TimeoutPropertyKey, out object value) && value is TimeSpan timeout)
        {
            return timeout;
        }

        return null;
    }

    private static string TimeoutPropertyKey = "RequestTimeout";
}
