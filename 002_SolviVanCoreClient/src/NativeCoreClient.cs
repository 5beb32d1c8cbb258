/*
 * Wraps a MelvotroIpcClient to request AnyCast benchmark reports from Core: it tries the realtime
 * command first and falls back to a snapshot command when the realtime report is null or has no
 * metrics. The IPC client is either supplied by the caller or built internally, and only an
 * internally built one is disposed.
 */
using System.Runtime.CompilerServices;
using SolviVan.Contracts.Ipc;
using SolviVan.Contracts.Models;

namespace SolviVan.CoreClient;

/// <summary>
/// AnyCast / IPC 与 Core 通信客户端。
/// </summary>
public class NativeCoreClient : INativeCoreClient, IDisposable
{
    /// <summary>
    /// Set true only when the constructor creates the client, so Dispose leaves caller-supplied
    /// clients alive.
    /// </summary>
    private readonly bool _ownsIpcClient;
    private readonly MelvotroIpcClient _ipcClient;
    /// <summary>
    /// One shared empty object, sent as the request payload for both benchmark commands.
    /// </summary>
    private static readonly object _emptyBenchPayload = new();

    /// <summary>
    /// 初始化 AnyCast 客户端。
    /// </summary>
    /// <param name="ipc">可选外部 IPC 客户端；为空时内部创建。</param>
    public NativeCoreClient(MelvotroIpcClient? ipc = null)
    {
        if (ipc is null)
        {
            // The default connection uses IpcTopology's main-to-core pipe name plus a value from
            // the resource string table.
            _ipcClient = new MelvotroIpcClient(IpcTopology.MainToCorePipeName, Resources.StringTable.GetString21());
            _ownsIpcClient = true;
        }
        else
        {
            _ipcClient = ipc;
        }
    }

    #region Benchmark & AnyCast Methods

    /// <summary>
    /// 异步获取 AnyCast 基准测试结果。
    /// 优先调用 Core 实时基准；若为空则回退到基准快照。
    /// </summary>
    public async Task<BenchmarkReportDto> GetAnycastBenchmarkAsync(CancellationToken ct = default)
    {
        var realtime = await _ipcClient.RequestAsync<object, BenchmarkReportDto>(
            IpcCommandNames.GetAnycastBenchmark, _emptyBenchPayload,
            ct: ct).ConfigureAwait(false);

        // For example, a report whose Metrics count is zero counts as empty and triggers the
        // snapshot request.
        if (realtime is not null && realtime.Metrics is { Count: > 0 })
            return realtime;

        var snapshot = await _ipcClient.RequestAsync<object, BenchmarkReportDto>(
            InternalIpcCommandNames.GetAnycastBenchmarkSnapshot, _emptyBenchPayload,
            ct: ct).ConfigureAwait(false);

        // The snapshot result is returned unchecked, with nullability suppressed.
        return snapshot!;
    }

    #endregion

    #region IDisposable Implementation

    public void Dispose()
    {
        if (_ownsIpcClient) _ipcClient.Dispose();
    }

    #endregion
}
