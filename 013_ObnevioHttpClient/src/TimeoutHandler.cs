using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Obnevio.HttpClient;

/// <summary>
/// HTTP message handler that implements per-request timeouts.
/// </summary>
internal class TimeoutHandler : DelegatingHandler
{
    /// <summary>
    /// Baseline timeout duration. Default value is 60 seconds.
    /// </summary>
    public TimeSpan DefaultTimeout { get; set; } = TimeSpan.FromSeconds(60);

    private CancellationTokenSource? GetCancellationTokenSource(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        // Negative values other than InfiniteTimeSpan make CancelAfter throw
        // ArgumentOutOfRangeException.
        TimeSpan timeout = request.GetTimeout() ?? DefaultTimeout;
        if (timeout == Timeout.InfiniteTimeSpan)
        {
            // No need to create a CTS if there's no timeout
            return null;
        }
        else
        {
            // The source is linked so that the caller's own cancellation still stops the request.
            var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            cts.CancelAfter(timeout);
            return cts;
        }
    }

    /// <inheritdoc/>
    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        using (CancellationTokenSource? cts = GetCancellationTokenSource(request, cancellationToken))
        {
            try
            {
                return await base.SendAsync(request, cts?.Token ?? cancellationToken).ConfigureAwait(false);
            }
            catch (OperationCanceledException) when (!cancellationToken.IsCancellationRequested)
            {
                throw new TimeoutException();
            }
        }
    }
}
