/*
 * Sets out the UI's contract for the AI features: starting and stopping the AI, reading hardware
 * and model lists, managing model downloads and the models folder, and chatting. Every method
 * takes an optional cancellation token. Several results are nullable.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SolviVan.UI.Native.Models;

namespace SolviVan.UI.Services;

public interface IAiService
{
    Task<bool> StartAiAsync(CancellationToken ct = default);
    Task<bool> StopAiAsync(CancellationToken ct = default);
    Task<AiHardwareReport?> GetHardwareReportAsync(CancellationToken ct = default);
    Task<List<AiModelInfo>?> GetModelsAsync(string tier, CancellationToken ct = default);
    Task<bool> SelectModelAsync(string modelId, CancellationToken ct = default);
    Task<ulong> DeleteModelAsync(string modelId, CancellationToken ct = default);
    /// <summary>
    /// Returns the whole reply at once, together with optional action and reasoning texts;
    /// SendChatStreamAsync instead yields the reply as chunks.
    /// </summary>
    Task<(string Response, string? Action, string? Reasoning)> SendChatAsync(string prompt, string lang, bool enableThinking = false, CancellationToken ct = default);
    IAsyncEnumerable<AiChatChunk> SendChatStreamAsync(string prompt, string lang, bool enableThinking = false, CancellationToken ct = default);
    Task<bool> ClearChatAsync(CancellationToken ct = default);
    Task<bool> IsAiRunningAsync(CancellationToken ct = default);
    Task<string?> GetModelsDirectoryAsync(CancellationToken ct = default);
    Task<bool> SetModelsDirectoryAsync(string path, CancellationToken ct = default);
    /// <summary>
    /// Starting a download is separate from following it, which goes through GetDownloadStatusAsync
    /// and CancelDownloadModelAsync.
    /// </summary>
    Task<bool> StartDownloadModelAsync(string modelId, string downloadUrl = "", string fileName = "", CancellationToken ct = default);
    Task<bool> CancelDownloadModelAsync(string modelId, CancellationToken ct = default);
    Task<AiDownloadStatus?> GetDownloadStatusAsync(string modelId, CancellationToken ct = default);
}
