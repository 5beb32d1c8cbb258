/*
 * Sends commands to the local AI service over a named pipe. Most methods send one named command,
 * such as ai/start or ai/models, with a small payload and a fixed timeout, then read one field
 * from the reply. Most failures become a neutral result (false, zero, an empty list, null or a
 * local default) rather than an exception. Chat is streamed: SendChatStreamAsync turns each reply
 * envelope into an AiChatChunk, and SendChatAsync drains that stream into one final answer. The
 * hardware report falls back to an estimate built from the core service when the AI service
 * returns nothing.
 */
using System.Text.Json;
using System.Runtime.CompilerServices;
using SolviVan.Contracts.Ipc;
using SolviVan.UI.Native.Models;
using SolviVan.UI.Services;

namespace SolviVan.CoreClient.Services;

/// <summary>
/// Named pipe IPC client for the local AI service.
/// </summary>
public sealed partial class AiServiceClient : IAiService, IDisposable
{
    private readonly ICoreService _core;
    private readonly ILocalizationService _loc;
    /// <summary>
    /// The one pipe connection used by every request in this class; it is created in the
    /// constructor and disposed in Dispose.
    /// </summary>
    private readonly MelvotroIpcClient _ipc;
    /// <summary>
    /// One shared instance is reused as the payload for every command that takes no parameters, so
    /// no new object is allocated per call.
    /// </summary>
    private static readonly object EmptyPayload = new object();

    public AiServiceClient(ICoreService core, ILocalizationService localization)
    {
        _core = core ?? throw new ArgumentNullException("nx2rust");
        _loc = localization ?? throw new ArgumentNullException("nx2rust");
        _ipc = new MelvotroIpcClient(IpcTopology.MainToCorePipeName, "nx2rust");
    }

    public async Task<bool> StartAiAsync(CancellationToken ct = default)
    {
        try
        {
            JsonElement resp = await _ipc.RequestAsync<object, JsonElement>(
                "ai/start", EmptyPayload, TimeSpan.FromSeconds(3),
                ct).ConfigureAwait(false);

            // The call counts as started only if the reply has a "success" property set to true; a
            // missing property or any exception gives false.
            return resp.TryGetProperty("success", out JsonElement s) && s.GetBoolean();
        }
        catch { return false; }
    }

    public async Task<bool> StopAiAsync(CancellationToken ct = default)
    {
        try
        {
            JsonElement resp = await _ipc.RequestAsync<object, JsonElement>(
                "ai/stop", EmptyPayload, TimeSpan.FromSeconds(3),
                ct).ConfigureAwait(false);

            return resp.TryGetProperty("success", out JsonElement s) && s.GetBoolean();
        }
        catch { return false; }
    }

    public async Task<bool> IsAiRunningAsync(CancellationToken ct = default)
    {
        try
        {
            // The status query uses a shorter 2-second timeout than start and stop, which use 3
            // seconds.
            JsonElement resp = await _ipc.RequestAsync<object, JsonElement>(
                "ai/status", EmptyPayload, TimeSpan.FromSeconds(2),
                ct).ConfigureAwait(false);

            // Only the exact state string "running" gives true; any other state, a missing
            // property or a failed request is reported as not running.
            return resp.TryGetProperty("state", out JsonElement s) && s.GetString() == "running";
        }
        catch { return false; }
    }

    public async Task<AiHardwareReport> GetHardwareReportAsync(CancellationToken ct = default)
    {
        try
        {
            AiHardwareReport? report = await RequestAsync<object, AiHardwareReport>("ai/hardware", EmptyPayload, TimeSpan.FromSeconds(5), ct).ConfigureAwait(false);
            // A null report from the service counts as no answer and falls through to the local
            // estimate below, as does any exception.
            if (report != null) return report;
        }
        catch { }

        // This fallback call sits outside the try block, so an exception from the core service
        // reaches the caller.
        var hw = await _core.DetectHardwareConditionsAsync().ConfigureAwait(false);
        // A RAM value of zero or below is replaced with 16 GB, so for example a reported 0 gives
        // ram = 16 and tier "Smart".
        double ram = hw.TotalRamGb > 0 ? hw.TotalRamGb : 16.0;
        string backend = "CPU";
        // Backend order: an NVIDIA GPU (case-insensitive) gives CUDA; otherwise Windows 11 24H2
        // gives DML; otherwise any other named vendor, such as "AMD", gives "AMD (Unsupported)";
        // no vendor gives CPU.
        if (string.Equals(hw.GpuVendor, "NVIDIA", StringComparison.OrdinalIgnoreCase))
            backend = "CUDA";
        else if (hw.IsWindows11_24H2)
            backend = "DML";
        else if (!string.IsNullOrEmpty(hw.GpuVendor))
            backend = $"{hw.GpuVendor} (Unsupported)";
        // Worked tiers: 8 GB gives Balanced; 32 GB with vendor "NVIDIA" gives Max; 16 GB gives
        // Smart. The NVIDIA test here is case-sensitive, so "nvidia" with 32 GB gets backend CUDA
        // but tier Smart.
        string tier = ram < 14 ? "Balanced" :
                      ram >= 24 && hw.GpuVendor == "NVIDIA" ? "Max" : "Smart";

        return new AiHardwareReport
        {
            TotalRamGb = ram,
            CpuCores = 8, CpuThreads = 16,
            CpuName = hw.CpuVendor,
            GpuName = hw.GpuVendor,
            GpuVramGb = 6,
            HasNpu = hw.IsWindows11_24H2,
            NpuName = hw.IsWindows11_24H2 ? "Hexagon NPU" : "",
            DetectedBackend = backend,
            RecommendedTier = tier
        };
    }

    public async Task<List<AiModelInfo>> GetModelsAsync(string tier, CancellationToken ct = default)
    {
        try
        {
            List<AiModelInfo>? list = await RequestAsync<string, List<AiModelInfo>>(
                "ai/models", tier,
                TimeSpan.FromSeconds(5),
                ct).ConfigureAwait(false);

            // A null list and an empty list both count as no result.
            if (list is { Count: > 0 })
            {
                return list;
            }
        }
        catch (Exception) {}

        // Callers always get a list and never null; an empty list covers a failed request, a null
        // reply and a reply with no models.
        return new List<AiModelInfo>();
    }

    public async Task<bool> SelectModelAsync(string modelId, CancellationToken ct = default)
    {
        try
        {
            // The boolean is taken straight from the reply as RequestAsync deserializes it; any
            // exception gives false.
            return await RequestAsync<Dictionary<string, object>, bool>(
                "ai/select_model", new Dictionary<string, object> { ["modelId"] = modelId },
                TimeSpan.FromSeconds(5), ct).ConfigureAwait(false);
        }
        catch { return false; }
    }

    public async Task<ulong> DeleteModelAsync(string modelId, CancellationToken ct = default)
    {
        try
        {
            JsonElement resp = await RequestAsync<Dictionary<string, object>, JsonElement>(
                "ai/delete_model", new Dictionary<string, object> { ["modelId"] = modelId },
                TimeSpan.FromSeconds(5), ct).ConfigureAwait(false);
            // GetUInt64 throws if freedMb is not an unsigned number; the catch below turns that
            // into 0, the same as a missing property.
            if (resp.TryGetProperty("freedMb", out JsonElement f))
                return f.GetUInt64();
        }
        catch (Exception) { }
        // A result of 0 covers both "nothing freed" and a failed request, so callers cannot tell
        // them apart from the value alone.
        return 0;
    }

    public async Task<(string Response, string? Action, string? Reasoning)> SendChatAsync(
        string prompt, string lang, bool enableThinking = false, CancellationToken ct = default)
    {
        System.Text.StringBuilder messageBuilder = new();
        System.Text.StringBuilder reasoningBuilder = new();
        string? actionTaken = null;

        // Streamed chunks are gathered here so that callers who do not need live tokens can await
        // one complete answer.
        await foreach (var chunk in SendChatStreamAsync(prompt, lang, enableThinking, ct).ConfigureAwait(false))
        {
            // Kind is checked before Done, so a chunk with kind "token" and done = true is only
            // appended and its Message is ignored.
            if (chunk.Kind == "reasoning")
            {
                reasoningBuilder.Append(chunk.Token);
            }
            else if (chunk.Kind == "token")
            {
                messageBuilder.Append(chunk.Token);
            }
            else if (chunk.Done)
            {
                // A final chunk with a full message replaces the streamed text. Error chunks from
                // the stream have kind "done" and a Message, so their text replaces any partial
                // answer.
                if (!string.IsNullOrEmpty(chunk.Message))
                    messageBuilder.Clear().Append(chunk.Message);
                if (!string.IsNullOrEmpty(chunk.Reasoning))
                    reasoningBuilder.Clear().Append(chunk.Reasoning);
                if (!string.IsNullOrEmpty(chunk.ActionTaken))
                    actionTaken = chunk.ActionTaken;
            }
        }

        // Reasoning is returned as null rather than an empty string when no reasoning text
        // arrived.
        return (messageBuilder.ToString(), actionTaken, reasoningBuilder.Length > 0 ? reasoningBuilder.ToString() : null);
    }

    public async IAsyncEnumerable<AiChatChunk> SendChatStreamAsync(
        string prompt, string lang, bool enableThinking = false,
        [EnumeratorCancellation] CancellationToken ct = default)
    {
        IAsyncEnumerable<IpcResponseEnvelope>? stream = null;
        string? startErr = null;
        try
        {
            // Starting the stream can throw before any element is read. The error is kept and
            // reported after the try block, because C# does not allow yield return inside a try
            // block that has a catch clause.
            stream = _ipc.RequestStreamAsync(
                "ai/chat",
                new Dictionary<string, object>
                {
                    ["prompt"] = prompt,
                    ["lang"] = lang,
                    ["enableThinking"] = enableThinking
                },
                timeout: TimeSpan.FromMinutes(3),
                cancellationToken: ct);
        }
        catch (Exception ex)
        {
            startErr = ex.Message;
        }

        if (startErr is not null || stream is null)
        {
            // A start failure still ends the sequence with one done chunk, so consumers always see
            // a terminating chunk.
            yield return new AiChatChunk { Kind = "done", Done = true, Message = "g5US" + (startErr ?? "no response") };
            yield break;
        }

        bool received = false;
        string? receiveError = null;
        // The enumerator is driven by hand so that only MoveNextAsync sits inside try/catch while
        // the yields stay outside it. Cancellation of ct also surfaces here as a caught exception.
        await using ConfiguredCancelableAsyncEnumerable<IpcResponseEnvelope>.Enumerator enumerator =
            stream.WithCancellation(ct).GetAsyncEnumerator();
        bool moved = false;
        do
        {
            try
            {
                moved = await enumerator.MoveNextAsync();
            }
            catch (Exception ex)
            {
                receiveError = ex.Message;
                break;
            }
            if (!moved) break;
            IpcResponseEnvelope env = enumerator.Current;
            // Only object payloads become chunks. A successful envelope with a non-object payload
            // is skipped without yielding anything.
            if (env.Payload.ValueKind == JsonValueKind.Object)
            {
                string kind = env.Payload.TryGetProperty("kind", out JsonElement kk) ? kk.GetString() ?? "" : "";
                string token = env.Payload.TryGetProperty("token", out JsonElement tok) ? tok.GetString() ?? "" : "";
                bool done = env.Payload.TryGetProperty("done", out JsonElement dn) && dn.GetBoolean();
                string? msg = env.Payload.TryGetProperty("message", out JsonElement msgEl) && msgEl.ValueKind == JsonValueKind.String
                    ? msgEl.GetString() : null;
                string? reasoning = env.Payload.TryGetProperty("reasoning", out JsonElement reasoningEl) && reasoningEl.ValueKind == JsonValueKind.String
                    ? reasoningEl.GetString() : null;
                string? actionTaken = env.Payload.TryGetProperty("actionTaken", out JsonElement actionEl) && actionEl.ValueKind == JsonValueKind.String
                    ? actionEl.GetString() : null;

                // This is set before yielding so that the empty-response check below only fires
                // when no object payload was ever seen.
                received = true;
                yield return new AiChatChunk
                {
                    Kind = kind,
                    Token = token,
                    Done = done,
                    Message = msg,
                    Reasoning = reasoning,
                    ActionTaken = actionTaken
                };
            }
            else if (!env.Success)
            {
                // A failed envelope with no object payload ends the stream at once, using the
                // envelope's error text when one is present.
                yield return new AiChatChunk { Kind = "done", Done = true, Message = env.Error ?? "9P1f8d110o" };
                yield break;
            }
        } while (true);

        // Receive errors are reported after the loop because the catch block above cannot yield.
        if (receiveError is not null)
        {
            yield return new AiChatChunk { Kind = "done", Done = true, Message = "g5USz4zc" + receiveError };
            yield break;
        }

        // Across all paths the sequence yields at least one chunk. Here that chunk says "empty
        // response" when the stream ended normally with no object payload.
        if (!received)
        {
            yield return new AiChatChunk { Kind = "done", Done = true, Message = "empty response" };
        }
    }

    public async Task<bool> ClearChatAsync(CancellationToken ct = default)
    {
        try
        {
            // The cleared flag is the boolean RequestAsync returns for the reply; any exception
            // gives false.
            return await RequestAsync<object, bool>(
                "ai/clear", EmptyPayload,
                TimeSpan.FromSeconds(3),
                ct).ConfigureAwait(false);
        }
        catch { return false; }
    }

    public async Task<string> GetModelsDirectoryAsync(CancellationToken ct = default)
    {
        try
        {
            JsonElement resp = await RequestAsync<object, JsonElement>(
                "ai/models_dir", EmptyPayload, TimeSpan.FromSeconds(3), ct).ConfigureAwait(false);
            // An empty or missing path counts the same as a failed request.
            if (resp.TryGetProperty("path", out JsonElement p) && !string.IsNullOrEmpty(p.GetString()))
                return p.GetString()!;
        }
        catch { }
        // The fallback is a models folder under the user's local application data directory, so
        // callers always receive a path.
        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SolviVan2Rust", "models");
    }

    public async Task<bool> SetModelsDirectoryAsync(string path, CancellationToken ct = default)
    {
        try
        {
            JsonElement resp = await RequestAsync<Dictionary<string, object>, JsonElement>(
                "ai/set_models_dir", new Dictionary<string, object> { ["path"] = path }, TimeSpan.FromSeconds(5), ct).ConfigureAwait(false);
            return resp.TryGetProperty("success", out JsonElement o) && o.GetBoolean();
        }
        catch { return false; }
    }

    public async Task<bool> StartDownloadModelAsync(string modelId, string downloadUrl = "", string fileName = "", CancellationToken ct = default)
    {
        try
        {
            JsonElement resp = await RequestAsync<Dictionary<string, object>, JsonElement>(
                "ai/download_start",
                new Dictionary<string, object>
                {
                    ["modelId"] = modelId,
                    ["downloadUrl"] = downloadUrl,
                    ["fileName"] = fileName
                },
                TimeSpan.FromSeconds(5), ct).ConfigureAwait(false);
            // Download commands read "ok", while start, stop and set_models_dir read "success".
            return resp.TryGetProperty("ok", out JsonElement o) && o.GetBoolean();
        }
        catch (Exception)
        {
            return false;
        }
    }

    public async Task<bool> CancelDownloadModelAsync(string modelId, CancellationToken ct = default)
    {
        try
        {
            JsonElement resp = await RequestAsync<Dictionary<string, object>, JsonElement>(
                "ai/download_cancel", new Dictionary<string, object> { ["modelId"] = modelId }, TimeSpan.FromSeconds(5), ct).ConfigureAwait(false);
            return resp.TryGetProperty("ok", out JsonElement o) && o.GetBoolean();
        }
        catch (Exception) { return false; }
    }

    public async Task<AiDownloadStatus?> GetDownloadStatusAsync(string modelId, CancellationToken ct = default)
    {
        try
        {
            // Any failure gives null, the same as a null reply.
            return await RequestAsync<Dictionary<string, object>, AiDownloadStatus>(
                "ai/download_status", new Dictionary<string, object> { ["modelId"] = modelId }, TimeSpan.FromSeconds(3), ct).ConfigureAwait(false);
        }
        catch { return null; }
    }

    /// <summary>
    /// Only the pipe client built in the constructor is disposed; the injected services are left
    /// alone.
    /// </summary>
    public void Dispose() => _ipc.Dispose();
}
