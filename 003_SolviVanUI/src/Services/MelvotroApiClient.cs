/*
 * Talks to the update and licensing HTTP API. It checks for updates, resolves and downloads
 * installers, opens a server-sent event stream, and fetches license, support, plan and product
 * data. One HttpClient is configured once in the constructor with a base address, timeout and
 * default headers, and every call shares it, so relative paths resolve against that base. In the
 * usual flow, CheckForUpdateAsync returns a payload whose DownloadUrl has already gone through
 * ResolveDownloadUri, and that URI plus the payload's SHA-256 go to DownloadInstallerAsync. HTTP
 * failure statuses raise MelvotroApiException; the JSON calls first ask TryReadApiError for a
 * message and code from the body.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using SolviVan.UI.Models;
using SolviVan.UI.Utils;

namespace SolviVan.UI.Services;

public sealed class MelvotroApiClient : IMelvotroApiClient
{
    private readonly HttpClient _httpClient;
    /// <summary>
    /// Web defaults give camelCase property names and case-insensitive matching, and both request
    /// bodies and responses use them.
    /// </summary>
    private readonly JsonSerializerOptions _jsonOptions = new(JsonSerializerDefaults.Web);

    public MelvotroApiClient(HttpClient httpClient, Uri baseUri)
    {
        // An http base is accepted only for loopback hosts. An absolute http override coming from
        // GetConfiguredBaseUri is rejected here, not when it is read. A relative Uri throws
        // InvalidOperationException when Scheme is read.
        if (baseUri.Scheme != Uri.UriSchemeHttps && !baseUri.IsLoopback)
        {
            throw new ArgumentException("Melvotro API endpoints must use HTTPS outside localhost.", nameof(baseUri));
        }

        // The client is changed in place. HttpClient refuses changes to BaseAddress and Timeout
        // once it has sent a request, so the client passed in must be fresh, for example one from
        // CreateSecureHttpClient.
        _httpClient = httpClient;
        _httpClient.BaseAddress = baseUri;
        _httpClient.Timeout = TimeSpan.FromSeconds(30);
        _httpClient.DefaultRequestHeaders.UserAgent.ParseAdd("SolviVanWinUI/1.3.0");
        _httpClient.DefaultRequestHeaders.Accept.ParseAdd("application/json");
    }

    public static readonly Uri ProductionBaseUri = new("https://api.optimizer-updates.example");

    /// <summary>
    /// The environment variable wins only if it parses as an absolute URI. Unset, blank or relative
    /// values fall back to ProductionBaseUri.
    /// </summary>
    public static Uri GetConfiguredBaseUri()
    {
        var configuredBaseUri = Environment.GetEnvironmentVariable(MelvotroEnvironment.ApiBaseUri);
        return !string.IsNullOrWhiteSpace(configuredBaseUri) &&
               Uri.TryCreate(configuredBaseUri, UriKind.Absolute, out var overrideUri)
            ? overrideUri
            : ProductionBaseUri;
    }

    /// <summary>
    /// The handler recycles pooled connections every 15 minutes and gives up a TCP connect after 10
    /// seconds. The callback accepts a server certificate only when one is present and no
    /// SslPolicyErrors (name mismatch, chain problems) were reported.
    /// </summary>
    public static HttpClient CreateSecureHttpClient()
    {
        return new HttpClient(new SocketsHttpHandler
        {
            PooledConnectionLifetime = TimeSpan.FromMinutes(15),
            ConnectTimeout = TimeSpan.FromSeconds(10),
            SslOptions =
            {
                RemoteCertificateValidationCallback = delegate(object _, X509Certificate? certificate, X509Chain? _, SslPolicyErrors errors)
                {
                    if (certificate is null)
                    {
                        return false;
                    }

                    if (errors != SslPolicyErrors.None)
                    {
                        return false;
                    }

                    return true;
                }
            }
        });
    }

    /// <summary>
    /// A failure status becomes an exception carrying the server's message and code when the body
    /// has them. A success body is read in one of two shapes: an envelope whose "data" object holds
    /// "updateAvailable", or the response fields at the root.
    /// </summary>
    public async Task<UpdateCheckResponse?> CheckForUpdateAsync(UpdateCheckRequest request, CancellationToken cancellationToken = default)
    {
        using var responseMessage = await _httpClient.PostAsJsonAsync("/api/v1/updates/check", request, _jsonOptions, cancellationToken);
        var responseBody = await responseMessage.Content.ReadAsStringAsync(cancellationToken);

        if (!responseMessage.IsSuccessStatusCode)
        {
            var (message, code) = TryReadApiError(responseBody);
            throw new MelvotroApiException(
                message ?? $"The update server rejected the request with status {(int)responseMessage.StatusCode}.",
                responseMessage.StatusCode,
                code);
        }

        // A success body that is not JSON throws JsonException from here, and it is not wrapped.
        using var document = JsonDocument.Parse(responseBody);
        var root = document.RootElement;
        // The "updateAvailable" probe separates the envelope from a root-level payload that
        // happens to have a "data" property of another shape.
        if (root.TryGetProperty("data", out var dataElement)
            && dataElement.ValueKind == JsonValueKind.Object
            && dataElement.TryGetProperty("updateAvailable", out _))
        {
            var payload = JsonSerializer.Deserialize<UpdateCheckResponse>(dataElement.GetRawText(), _jsonOptions)
                ?? throw new MelvotroApiException("The update server returned an empty success envelope.");

            // The envelope branch copies the root status onto the payload and does not call
            // EnsureSuccess, so this branch is not held to the "ok" rule.
            if (root.TryGetProperty("status", out var statusElement) && statusElement.ValueKind == JsonValueKind.String)
            {
                payload.Status = statusElement.GetString() ?? "success";
            }

            // Callers read Sha256; when the server sends only the alternate hash field, that value
            // is copied over.
            payload.Sha256 ??= payload.Sha256Hash;

            if (payload.HasUpdate)
            {
                // The download URL is only rewritten when an update exists, and it is only
                // replaced when resolution yields a URI, so the server value stays on failure.
                var resolvedDownloadUri = ResolveDownloadUri(payload.DownloadUrl, request.Product, request.Platform, request.Channel);
                if (resolvedDownloadUri is not null)
                {
                    payload.DownloadUrl = resolvedDownloadUri.ToString();
                }
            }

            return payload;
        }

        // For the root-level shape the status must be "ok", or EnsureSuccess throws with the
        // server message.
        var directPayload = JsonSerializer.Deserialize<UpdateCheckResponse>(responseBody, _jsonOptions)
            ?? throw new MelvotroApiException("The update server returned an empty response.", responseMessage.StatusCode);

        EnsureSuccess(directPayload.Status, directPayload.Message);
        directPayload.Sha256 ??= directPayload.Sha256Hash;

        if (directPayload.HasUpdate)
        {
            var resolvedDownloadUri = ResolveDownloadUri(directPayload.DownloadUrl, request.Product, request.Platform, request.Channel);
            if (resolvedDownloadUri is not null)
            {
                directPayload.DownloadUrl = resolvedDownloadUri.ToString();
            }
        }

        return directPayload;
    }

    /// <summary>
    /// Tries three strategies in order. First an absolute https or loopback URL is used as is. Next
    /// a root-relative path is resolved against the API host. Last the product download endpoint is
    /// built from the product, platform and channel. Returns null only when no base address is set
    /// and the first strategy fails.
    /// </summary>
    public Uri? ResolveDownloadUri(
        string? downloadUrl,
        string productSlug = "optimizer",
        string? platform = null,
        string channel = "stable")
    {
        // The platform is worked out even when the URL is resolved directly; a blank argument asks
        // DeviceInfoHelper.
        var effectivePlatform = string.IsNullOrWhiteSpace(platform) ? DeviceInfoHelper.GetPlatform() : platform;

        if (!string.IsNullOrWhiteSpace(downloadUrl))
        {
            // An absolute http URL on a non-loopback host fails here and is not a root-relative
            // path, so it ends up at the fallback endpoint.
            if (Uri.TryCreate(downloadUrl, UriKind.Absolute, out var absoluteUri) &&
                (absoluteUri.Scheme == Uri.UriSchemeHttps || absoluteUri.IsLoopback))
            {
                return absoluteUri;
            }

            if (downloadUrl.StartsWith('/') && _httpClient.BaseAddress is not null)
            {
                var baseHost = _httpClient.BaseAddress.Host;
                if (!downloadUrl.StartsWith("/api/", StringComparison.OrdinalIgnoreCase)
                    && baseHost.StartsWith("api.", StringComparison.OrdinalIgnoreCase))
                {
                    var rootHost = baseHost["api.".Length..];
                    if (Uri.TryCreate(new Uri($"{_httpClient.BaseAddress.Scheme}://{rootHost}"), downloadUrl, out var webRootUri))
                    {
                        return webRootUri;
                    }
                }

                // API paths, and hosts without the "api." prefix, resolve against the base's
                // scheme and authority; any base path is dropped.
                if (Uri.TryCreate(new Uri(_httpClient.BaseAddress.GetLeftPart(UriPartial.Authority)), downloadUrl, out var rootRelativeUri))
                {
                    return rootRelativeUri;
                }
            }
        }

        if (_httpClient.BaseAddress is not null)
        {
            var encodedProduct = Uri.EscapeDataString(productSlug);
            var encodedPlatform = Uri.EscapeDataString(effectivePlatform);
            var encodedChannel = Uri.EscapeDataString(channel);
            // Each segment is escaped, so product "optimizer", platform "x 64", channel "stable"
            // yields /api/v1/products/optimizer/download?platform=x%2064&channel=stable. The
            // leading slash replaces any path in the base address.
            var fallbackPath = $"/api/v1/products/{encodedProduct}/download?platform={encodedPlatform}&channel={encodedChannel}";
            if (Uri.TryCreate(_httpClient.BaseAddress, fallbackPath, out var fallbackUri))
            {
                return fallbackUri;
            }
        }

        return null;
    }

    /// <summary>
    /// Streams the installer into a uniquely named temp .msix file while hashing it. Returns the
    /// path, and the caller then owns that file. On any failure, including cancellation, the
    /// partial file is removed before the exception propagates.
    /// </summary>
    public async Task<string> DownloadInstallerAsync(
        Uri downloadUri,
        string? expectedSha256 = null,
        IProgress<UpdateDownloadProgress>? progress = null,
        CancellationToken cancellationToken = default)
    {
        // This repeats the constructor's scheme rule, because download URIs can be absolute and
        // point at other hosts.
        if (downloadUri.Scheme != Uri.UriSchemeHttps && !downloadUri.IsLoopback)
        {
            throw new MelvotroApiException("Update downloads must use HTTPS outside localhost.");
        }

        var tempFile = Path.Combine(Path.GetTempPath(), $"SolviVan-update-{Guid.NewGuid():N}.msix");

        try
        {
            using var request = new HttpRequestMessage(HttpMethod.Get, downloadUri);
            // ResponseHeadersRead returns once headers arrive, so the body is copied chunk by
            // chunk and never buffered whole in memory.
            using var response = await _httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellationToken);

            if (!response.IsSuccessStatusCode)
            {
                throw new MelvotroApiException(
                    $"Update download failed with status {(int)response.StatusCode}.",
                    response.StatusCode);
            }

            // A missing Content-Length becomes -1, which switches progress to the indeterminate
            // branch below.
            var totalBytes = response.Content.Headers.ContentLength ?? -1L;
            progress?.Report(new UpdateDownloadProgress(0, 0, totalBytes, "Downloading installer..."));

            // Incremental hash so we can verify the installer against the
            // server-provided SHA-256.
            using var hashAlgorithm = IncrementalHash.CreateHash(HashAlgorithmName.SHA256);

            await using var source = await response.Content.ReadAsStreamAsync(cancellationToken);
            await using (var destination = new FileStream(tempFile, FileMode.Create, FileAccess.Write, FileShare.None, bufferSize: 65_536, useAsync: true))
            {
                var buffer = new byte[65_536];
                long totalRead = 0;
                int bytesRead;
                var lastReported = -1;

                while ((bytesRead = await source.ReadAsync(buffer.AsMemory(0, buffer.Length), cancellationToken)) > 0)
                {
                    await destination.WriteAsync(buffer.AsMemory(0, bytesRead), cancellationToken);
                    // The hash is fed the same bytes that were written, so the digest matches the
                    // file on disk.
                    hashAlgorithm.AppendData(buffer, 0, bytesRead);
                    totalRead += bytesRead;

                    if (totalBytes > 0)
                    {
                        // Percent is capped at 99 so that 100 is sent only after verification. For
                        // 5,000,000 bytes expected and 2,600,000 read, 260,000,000 / 5,000,000
                        // gives 52. It is reported only when it changes.
                        var percentage = (int)Math.Clamp(totalRead * 100L / totalBytes, 0, 99);
                        if (percentage != lastReported)
                        {
                            lastReported = percentage;
                            progress?.Report(new UpdateDownloadProgress(percentage, totalRead, totalBytes, "Downloading installer..."));
                        }
                    }
                    else
                    {
                        // With an unknown length every chunk reports a fixed 50 along with the
                        // running byte count.
                        progress?.Report(new UpdateDownloadProgress(50, totalRead, -1, "Downloading installer..."));
                    }
                }
            }

            progress?.Report(new UpdateDownloadProgress(99, totalBytes, totalBytes, "Download complete. Preparing installer..."));

            // Integrity check: when the server supplies a SHA-256 for the
            // installer, compare it case-insensitively; a mismatch means a
            // tampered or corrupted payload, so the file is deleted and the
            // update aborted.
            var expected = expectedSha256?.Trim();
            // The check runs only for a 64-character value other than that literal. A blank,
            // shorter or longer expected hash skips it, and the file is returned unchecked.
            if (!string.IsNullOrWhiteSpace(expected) && expected.Length == 64
                && !string.Equals(expected, "placeholder-sha256", StringComparison.OrdinalIgnoreCase))
            {
                // Convert.ToHexString gives uppercase hex, which is why the comparison ignores
                // case.
                var actual = Convert.ToHexString(hashAlgorithm.GetHashAndReset());
                if (!string.Equals(actual, expected, StringComparison.OrdinalIgnoreCase))
                {
                    // The file is deleted here, so when the outer catch runs File.Exists is false
                    // and nothing is done twice.
                    try { File.Delete(tempFile); } catch { /* best effort */ }
                    throw new MelvotroApiException(
                        $"Downloaded installer is not authentic: checksum mismatch (expected {expected[..12]}..., got {actual[..12]}...). The file was deleted.");
                }
            }

            progress?.Report(new UpdateDownloadProgress(100, totalBytes, totalBytes, "Installer ready."));
            return tempFile;
        }
        catch
        {
            // Cleanup errors are swallowed so that they never replace the exception that caused
            // the failure.
            try
            {
                if (File.Exists(tempFile))
                {
                    File.Delete(tempFile);
                }
            }
            catch
            {
                // Ignore cleanup failures and let the original exception propagate.
            }

            throw;
        }
    }

    /// <summary>
    /// Opens a long-lived text/event-stream GET with the query values escaped. The response is not
    /// disposed on success, so the returned stream stays readable; the caller owns that stream.
    /// </summary>
    public async Task<Stream> OpenUpdateEventStreamAsync(
        string product,
        string currentVersion,
        string? platform = null,
        string channel = "stable",
        CancellationToken cancellationToken = default)
    {
        var effectivePlatform = string.IsNullOrWhiteSpace(platform) ? DeviceInfoHelper.GetPlatform() : platform;
        var requestUri =
            $"/api/v1/updates/events?product={Uri.EscapeDataString(product)}&platform={Uri.EscapeDataString(effectivePlatform)}&current_version={Uri.EscapeDataString(currentVersion)}&channel={Uri.EscapeDataString(channel)}";

        var request = new HttpRequestMessage(HttpMethod.Get, requestUri);
        request.Headers.Accept.ParseAdd("text/event-stream");
        // no-cache asks intermediaries not to serve a stored copy of the event stream.
        request.Headers.CacheControl = new CacheControlHeaderValue { NoCache = true };

        // ResponseHeadersRead is required here, because otherwise HttpClient would wait for the
        // whole event stream to end.
        var response = await _httpClient.SendAsync(
            request,
            HttpCompletionOption.ResponseHeadersRead,
            cancellationToken);

        if (!response.IsSuccessStatusCode)
        {
            // The error body is read before the response is disposed. StatusCode is still read
            // afterward, for the exception.
            var responseBody = await response.Content.ReadAsStringAsync(cancellationToken);
            response.Dispose();
            var (message, code) = TryReadApiError(responseBody);
            throw new MelvotroApiException(
                message ?? $"The update server rejected the request with status {(int)response.StatusCode}.",
                response.StatusCode,
                code);
        }

        return await response.Content.ReadAsStreamAsync(cancellationToken);
    }

    /// <summary>
    /// The license calls post through PostEnvelopeAsync and require status "ok". A missing data
    /// object then becomes an exception with the server message or a default text.
    /// </summary>
    public async Task<LicenseVerificationData> VerifyLicenseAsync(LicenseVerificationRequest request, CancellationToken cancellationToken = default)
    {
        var envelope = await PostEnvelopeAsync<LicenseVerificationRequest, ApiEnvelope<LicenseVerificationData>>("/api/v1/licenses/verify", request, cancellationToken);
        EnsureSuccess(envelope.Status, envelope.Message);
        return envelope.Data ?? throw new MelvotroApiException(envelope.Message ?? "The license server returned no verification data.");
    }

    public async Task<LicenseActivationData> ActivateLicenseAsync(LicenseActivationRequest request, CancellationToken cancellationToken = default)
    {
        var envelope = await PostEnvelopeAsync<LicenseActivationRequest, ApiEnvelope<LicenseActivationData>>("/api/v1/licenses/activate", request, cancellationToken);
        EnsureSuccess(envelope.Status, envelope.Message);
        return envelope.Data ?? throw new MelvotroApiException(envelope.Message ?? "License activation is not yet available.");
    }

    /// <summary>
    /// The GET helpers below differ only in path. Each throws unless the envelope status is "ok",
    /// then returns Data as deserialized.
    /// </summary>
    public async Task<SupportConfigData> GetSupportConfigAsync(CancellationToken cancellationToken = default)
    {
        var envelope = await GetEnvelopeAsync<ApiEnvelope<SupportConfigData>>("/api/v1/support/config", cancellationToken);
        EnsureSuccess(envelope.Status, envelope.Message);
        return envelope.Data;
    }

    public async Task<List<PricingPlanData>> GetPlansAsync(string product = "nox", CancellationToken cancellationToken = default)
    {
        // A blank product leaves out the query and lists every plan; otherwise the value is
        // escaped into the query.
        var requestUri = string.IsNullOrWhiteSpace(product)
            ? "/api/v1/plans"
            : $"/api/v1/plans?product={Uri.EscapeDataString(product)}";
        var envelope = await GetEnvelopeAsync<ApiEnvelope<List<PricingPlanData>>>(requestUri, cancellationToken);
        EnsureSuccess(envelope.Status, envelope.Message);
        return envelope.Data;
    }

    public async Task<List<ProductData>> GetProductsAsync(CancellationToken cancellationToken = default)
    {
        var envelope = await GetEnvelopeAsync<ApiEnvelope<List<ProductData>>>("/api/v1/products", cancellationToken);
        EnsureSuccess(envelope.Status, envelope.Message);
        return envelope.Data;
    }

    public async Task<ProductData> GetProductBySlugAsync(string slug = "optimizer", CancellationToken cancellationToken = default)
    {
        var requestUri = $"/api/v1/products/{Uri.EscapeDataString(slug)}";
        var envelope = await GetEnvelopeAsync<ApiEnvelope<ProductData>>(requestUri, cancellationToken);
        EnsureSuccess(envelope.Status, envelope.Message);
        return envelope.Data;
    }

    /// <summary>
    /// Serializes the payload with the shared options and handles failure statuses the same way as
    /// GetEnvelopeAsync. A body of literal null becomes an exception, not a null result.
    /// </summary>
    private async Task<TResponse> PostEnvelopeAsync<TRequest, TResponse>(string path, TRequest payload, CancellationToken cancellationToken)
    {
        using var response = await _httpClient.PostAsJsonAsync(path, payload, _jsonOptions, cancellationToken);
        var responseBody = await response.Content.ReadAsStringAsync(cancellationToken);

        if (!response.IsSuccessStatusCode)
        {
            var (message, code) = TryReadApiError(responseBody);
            throw new MelvotroApiException(message ?? $"The update server rejected the request with status {(int)response.StatusCode}.", response.StatusCode, code);
        }

        return JsonSerializer.Deserialize<TResponse>(responseBody, _jsonOptions) ?? throw new MelvotroApiException("The update server returned an empty response.", response.StatusCode);
    }

    /// <summary>
    /// Same flow as PostEnvelopeAsync for GET: a failure status becomes an exception from the
    /// parsed error body, and a null deserialization throws.
    /// </summary>
    private async Task<T> GetEnvelopeAsync<T>(string path, CancellationToken cancellationToken)
    {
        using var response = await _httpClient.GetAsync(path, cancellationToken);
        var responseBody = await response.Content.ReadAsStringAsync(cancellationToken);

        if (!response.IsSuccessStatusCode)
        {
            var (message, code) = TryReadApiError(responseBody);
            throw new MelvotroApiException(message ?? $"The update server rejected the request with status {(int)response.StatusCode}.", response.StatusCode, code);
        }

        var payload = JsonSerializer.Deserialize<T>(responseBody, _jsonOptions);
        if (payload is null)
        {
            throw new MelvotroApiException("The update server returned an empty response.", response.StatusCode);
        }

        return payload;
    }

    /// <summary>
    /// Reads error details without ever throwing on malformed bodies. Root "message" and "status"
    /// win. Nested error.message and error.code fill whichever is still blank. The second tuple
    /// item is what callers pass to the exception as its code.
    /// </summary>
    private (string? Message, string? Status) TryReadApiError(string json)
    {
        try
        {
            using var document = JsonDocument.Parse(json);
            var root = document.RootElement;

            string? status = null;
            string? message = null;

            if (root.TryGetProperty("status", out var statusEl) && statusEl.ValueKind == JsonValueKind.String)
            {
                status = statusEl.GetString();
            }
            if (root.TryGetProperty("message", out var messageEl) && messageEl.ValueKind == JsonValueKind.String)
            {
                message = messageEl.GetString();
            }
            if (root.TryGetProperty("error", out var errorEl) && errorEl.ValueKind == JsonValueKind.Object)
            {
                if (string.IsNullOrWhiteSpace(message) && errorEl.TryGetProperty("message", out var errorMsg) && errorMsg.ValueKind == JsonValueKind.String)
                {
                    message = errorMsg.GetString();
                }
                if (string.IsNullOrWhiteSpace(status) && errorEl.TryGetProperty("code", out var errorCode) && errorCode.ValueKind == JsonValueKind.String)
                {
                    status = errorCode.GetString();
                }
            }
            // With no code found, validation arrays under "detail" are joined into it.
            // {"detail":{"email":["required"],"name":["too short"]}} gives "required too short".
            // Non-array values are skipped.
            if (string.IsNullOrWhiteSpace(status) && root.TryGetProperty("detail", out var detailEl) && detailEl.ValueKind == JsonValueKind.Object)
            {
                var parts = new List<string>();
                foreach (var property in detailEl.EnumerateObject())
                {
                    var value = property.Value;
                    if (value.ValueKind == JsonValueKind.Array)
                    {
                        foreach (var item in value.EnumerateArray())
                        {
                            var text = item.GetString();
                            if (!string.IsNullOrWhiteSpace(text))
                            {
                                parts.Add(text);
                            }
                        }
                    }
                }
                if (parts.Count > 0)
                {
                    status = string.Join(" ", parts);
                }
            }

            return (message, status);
        }
        catch (JsonException) { }
        // A body that is not an object, or a detail item that is not a string.
        catch (InvalidOperationException) { }
        // Unparseable bodies yield two nulls, so callers fall back to their status-code message.
        return (null, null);
    }

    /// <summary>
    /// Only "ok" passes, in any letter case. Null, missing or any other status throws, using the
    /// server message when it has one.
    /// </summary>
    private static void EnsureSuccess(string? status, string? message)
    {
        if (!string.Equals(status, "ok", StringComparison.OrdinalIgnoreCase))
        {
            throw new MelvotroApiException(message ?? "The update server returned a non-ok status.");
        }
    }
}
