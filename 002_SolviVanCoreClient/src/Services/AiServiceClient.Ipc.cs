/*
 * Sends AiServiceClient's requests through the shared IPC client with the caller's timeout and
 * cancellation.
 */
namespace SolviVan.CoreClient.Services;

public sealed partial class AiServiceClient
{
    private async Task<TRes?> RequestAsync<TReq, TRes>(string command, TReq payload, TimeSpan timeout, CancellationToken ct)
        => await _ipc.RequestAsync<TReq, TRes>(command, payload, timeout, ct).ConfigureAwait(false);
}
