using System.Collections.Concurrent;
using System.IO.Pipes;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading.Channels;
using SolviVan.Contracts.Ipc;
using SolviVan.IpcClient;

namespace SolviVan.CoreClient;

/// <summary>
/// Client of the UI request pipe. One connection is opened on first use and again after it
/// breaks; replies are matched to their request by id, so concurrent requests and streams can
/// share it. Every await uses ConfigureAwait(false) because SettingsClient blocks on these tasks.
/// </summary>
public sealed class MelvotroIpcClient : IDisposable
{
    private static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(30);
    private static readonly JsonSerializerOptions ReadOptions = new() { PropertyNameCaseInsensitive = true };

    private readonly string _pipeName;
    private readonly SemaphoreSlim _connectLock = new(1, 1);
    private readonly SemaphoreSlim _writeLock = new(1, 1);
    private readonly CancellationTokenSource _cts = new();
    private readonly ConcurrentDictionary<string, Pending> _pending = new();
    private NamedPipeClientStream? _pipe;

    private sealed record Pending(Channel<IpcResponseEnvelope> Replies, NamedPipeClientStream Pipe);

    /// <summary>clientTag is an opaque tag of the caller's; nothing here reads it.</summary>
    public MelvotroIpcClient(string pipeName, string clientTag)
    {
        _pipeName = pipeName;
    }

    /// <summary>
    /// Sends one request and returns its reply payload; a failed reply throws
    /// InvalidOperationException with the server's error text, a null or absent payload gives default.
    /// </summary>
    public async Task<TRes> RequestAsync<TReq, TRes>(string command, TReq payload, TimeSpan? timeout = null, CancellationToken ct = default)
    {
        await foreach (var reply in RequestStreamAsync(command, payload, timeout, ct).ConfigureAwait(false))
        {
            if (!reply.Success) throw new InvalidOperationException(reply.Error ?? $"{command} failed");
            if (reply.Payload.ValueKind is JsonValueKind.Undefined or JsonValueKind.Null) return default!;
            return reply.Payload.Deserialize<TRes>(ReadOptions)!;
        }
        throw new IOException($"no reply to {command}");
    }

    /// <summary>
    /// Yields every reply to one request, failed ones included, up to the one marked done. The
    /// timeout covers the whole stream; transport errors throw from MoveNextAsync.
    /// </summary>
    public async IAsyncEnumerable<IpcResponseEnvelope> RequestStreamAsync<TReq>(string command, TReq payload, TimeSpan? timeout,
        [EnumeratorCancellation] CancellationToken cancellationToken)
    {
        using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, _cts.Token);
        cts.CancelAfter(timeout ?? DefaultTimeout);
        var request = new IpcRequestEnvelope { Id = Guid.NewGuid().ToString("N"), Command = command, Payload = JsonSerializer.SerializeToElement(payload) };
        var replies = Channel.CreateUnbounded<IpcResponseEnvelope>();
        try
        {
            try { await SendAsync(request, replies, cts.Token).ConfigureAwait(false); }
            catch (OperationCanceledException) when (!cancellationToken.IsCancellationRequested && !_cts.IsCancellationRequested)
            {
                throw new TimeoutException($"{command} timed out");
            }

            while (true)
            {
                IpcResponseEnvelope reply;
                try { reply = await replies.Reader.ReadAsync(cts.Token).ConfigureAwait(false); }
                catch (OperationCanceledException) when (!cancellationToken.IsCancellationRequested && !_cts.IsCancellationRequested)
                {
                    throw new TimeoutException($"{command} timed out");
                }
                catch (ChannelClosedException ex)
                {
                    throw new IOException(ex.InnerException?.Message ?? "pipe closed", ex.InnerException);
                }
                yield return reply;
                if (reply.Done) yield break;
            }
        }
        finally
        {
            _pending.TryRemove(request.Id, out _);
        }
    }

    private async Task SendAsync(IpcRequestEnvelope request, Channel<IpcResponseEnvelope> replies, CancellationToken ct)
    {
        var pipe = await ConnectAsync(ct).ConfigureAwait(false);
        _pending[request.Id] = new Pending(replies, pipe);
        var body = JsonSerializer.SerializeToUtf8Bytes(request);
        await _writeLock.WaitAsync(ct).ConfigureAwait(false);
        try
        {
            // Not cancelled midway: a half-written frame would desynchronise the pipe.
            await IpcFrame.WriteAsync(pipe, body, CancellationToken.None).ConfigureAwait(false);
        }
        catch
        {
            Drop(pipe);
            throw;
        }
        finally
        {
            _writeLock.Release();
        }
    }

    private async Task<NamedPipeClientStream> ConnectAsync(CancellationToken ct)
    {
        await _connectLock.WaitAsync(ct).ConfigureAwait(false);
        try
        {
            if (_pipe is { IsConnected: true }) return _pipe;
            _pipe?.Dispose();
            var pipe = new NamedPipeClientStream(".", _pipeName, PipeDirection.InOut, PipeOptions.Asynchronous);
            try { await pipe.ConnectAsync(ct).ConfigureAwait(false); }
            catch { pipe.Dispose(); throw; }
            _pipe = pipe;
            _ = Task.Run(() => ReadLoopAsync(pipe));
            return pipe;
        }
        finally
        {
            _connectLock.Release();
        }
    }

    /// <summary>
    /// Hands each reply to the request with its id; when the connection ends, the requests still
    /// waiting on it fail and the next request connects again.
    /// </summary>
    private async Task ReadLoopAsync(NamedPipeClientStream pipe)
    {
        Exception error = new IOException("pipe closed");
        try
        {
            while (await IpcFrame.ReadAsync(pipe, _cts.Token).ConfigureAwait(false) is { } body)
            {
                var reply = JsonSerializer.Deserialize<IpcResponseEnvelope>(body);
                if (reply?.Id != null && _pending.TryGetValue(reply.Id, out var pending))
                    pending.Replies.Writer.TryWrite(reply);
            }
        }
        catch (Exception ex)
        {
            error = ex;
        }
        Drop(pipe);
        foreach (var (id, pending) in _pending)
        {
            if (pending.Pipe == pipe && _pending.TryRemove(id, out _))
                pending.Replies.Writer.TryComplete(error);
        }
    }

    private void Drop(NamedPipeClientStream pipe)
    {
        Interlocked.CompareExchange(ref _pipe, null, pipe);
        pipe.Dispose();
    }

    public void Dispose()
    {
        _cts.Cancel();
        _pipe?.Dispose();
    }
}
