/*
 * Runs a background named-pipe server that receives length-prefixed JSON messages and raises them
 * as action/payload events. Start launches ListenAsync on the thread pool; each pass of its outer
 * loop creates one pipe instance, waits for a single client and reads frames until that client
 * disconnects or sends a bad length, then disposes the pipe and creates a new one. Each frame is a
 * 4-byte length followed by that many bytes of JSON. Dispose cancels the shared token, which ends
 * a wait or read and stops the loop.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Security.Principal;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using SolviVan.IpcClient;

namespace SolviVan.CoreClient;

public sealed class MelvotroIpcListener : IDisposable
{
    private readonly CancellationTokenSource _cts = new();
    private readonly string _pipeName;
    private Task? _listenTask;

    /// <summary>
    /// Raised on the listener's thread-pool thread with the action and the payload, which may be
    /// null; it is never raised for a null or empty action.
    /// </summary>
    public event Action<string, string?>? MessageReceived;

    public MelvotroIpcListener(string pipeName)
    {
        _pipeName = pipeName;
    }

    /// <summary>
    /// Returns at once; the listen loop runs in the background until Dispose cancels it.
    /// </summary>
    public void Start()
    {
        _listenTask = Task.Run(ListenAsync);
    }

    private static void Log(string message) { }

    private async Task ListenAsync()
    {
        Log("[MELVOTRO-IPC] Starting listener on pipe: " + _pipeName);

        // A cancelled wait or read ends this loop through the OperationCanceledException handler
        // below, not only through this check.
        while (!_cts.IsCancellationRequested)
        {
            NamedPipeServerStream? pipeServer = null;
            try
            {
                // Allow SYSTEM + Administrators + the account this process runs as
                try
                {
                    var pipeSecurity = new PipeSecurity();
                    pipeSecurity.AddAccessRule(new PipeAccessRule(
                        new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null),
                        PipeAccessRights.FullControl,
                        System.Security.AccessControl.AccessControlType.Allow));
                    pipeSecurity.AddAccessRule(new PipeAccessRule(
                        new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null),
                        PipeAccessRights.FullControl,
                        System.Security.AccessControl.AccessControlType.Allow));
                    // Grant access to the account of the current process
                    var currentUser = WindowsIdentity.GetCurrent().User;
                    if (currentUser != null)
                    {
                        pipeSecurity.AddAccessRule(new PipeAccessRule(
                            currentUser,
                            PipeAccessRights.FullControl,
                            System.Security.AccessControl.AccessControlType.Allow));
                    }
                    else
                    {
                        // Fallback: allow interactive users to read and write
                        pipeSecurity.AddAccessRule(new PipeAccessRule(
                            new SecurityIdentifier(WellKnownSidType.InteractiveSid, null),
                            PipeAccessRights.ReadWrite,
                            System.Security.AccessControl.AccessControlType.Allow));
                    }

                    // Creation that fails with these rules falls through to the catch, which
                    // builds the pipe with the default security.
                    pipeServer = NamedPipeServerStreamAcl.Create(
                        _pipeName,
                        PipeDirection.InOut,
                        NamedPipeServerStream.MaxAllowedServerInstances,
                        PipeTransmissionMode.Byte,
                        PipeOptions.Asynchronous,
                        65536, 65536,
                        pipeSecurity,
                        System.IO.HandleInheritability.None,
                        0);
                    Log("[MELVOTRO-IPC] Pipe created with user-accessible ACLs: " + _pipeName);
                }
                catch (Exception aclEx)
                {
                    Log("[MELVOTRO-IPC] ACL pipe creation failed, using default: " + _pipeName + ": " + aclEx.Message);
                    pipeServer = new NamedPipeServerStream(
                        _pipeName,
                        PipeDirection.InOut,
                        NamedPipeServerStream.MaxAllowedServerInstances,
                        PipeTransmissionMode.Byte,
                        PipeOptions.Asynchronous);
                    Log("[MELVOTRO-IPC] Pipe created with default ACL: " + _pipeName);
                }

                Log("[MELVOTRO-IPC] Waiting for UI client connection...");
                // Only this one client is served until it disconnects; a new instance is created
                // only after the inner loop ends.
                await pipeServer.WaitForConnectionAsync(_cts.Token).ConfigureAwait(false);
                Log("[MELVOTRO-IPC] Client connected!");

                var lengthBuf = new byte[4];
                while (!_cts.IsCancellationRequested)
                {
                    // The length prefix is read first; EOF here is a normal client disconnect.
                    if (!await ReadExactAsync(pipeServer, lengthBuf, _cts.Token).ConfigureAwait(false))
                    {
                        Log("[MELVOTRO-IPC] Client disconnected (EOF on length)");
                        break;
                    }
                    // Uses the machine's byte order, so the client must write the length the same
                    // way (little-endian on Windows x86/x64).
                    int msgLen = BitConverter.ToInt32(lengthBuf, 0);
                    Log($"[MELVOTRO-IPC] Message length: {msgLen}");
                    // A zero, negative or oversized length drops the connection rather than
                    // skipping the frame, since the stream position can no longer be trusted.
                    if (msgLen <= 0 || msgLen > IpcFrame.MaxLength) break;

                    var body = new byte[msgLen];
                    if (!await ReadExactAsync(pipeServer, body, _cts.Token).ConfigureAwait(false))
                    {
                        Log("[MELVOTRO-IPC] Client disconnected (EOF on body)");
                        break;
                    }

                    try
                    {
                        // Any exception in this block, including a non-string action or one thrown
                        // by a subscriber, is logged and only that frame is dropped; the
                        // connection stays open.
                        using var doc = JsonDocument.Parse(body);
                        var root = doc.RootElement;
                        string? action = null;
                        // Lowercase keys are tried first, then capitalized ones.
                        if (root.TryGetProperty("action", out var actEl) ||
                            root.TryGetProperty("Action", out actEl))
                            action = actEl.GetString();

                        string? payload = null;
                        if (root.TryGetProperty("payload", out var payEl) ||
                            root.TryGetProperty("Payload", out payEl))
                        {
                            // A string payload is passed unquoted; any other kind is passed as raw
                            // JSON, so {"action":"x","payload":{"a":1}} yields the payload text
                            // {"a":1}.
                            payload = payEl.ValueKind == JsonValueKind.String
                                ? payEl.GetString()
                                : payEl.GetRawText();
                        }

                        Log("[MELVOTRO-IPC] Received action=" + action + " payload=" + payload);
                        if (!string.IsNullOrEmpty(action))
                            MessageReceived?.Invoke(action, payload);
                    }
                    catch (Exception jsonEx)
                    {
                        Log("[MELVOTRO-IPC] JSON parse error: " + jsonEx.Message);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                Log("[MELVOTRO-IPC] Listener cancelled");
                break;
            }
            catch (Exception ex)
            {
                // Any other failure, such as a broken pipe, is logged and the pipe is recreated
                // after a short pause.
                Log("[MELVOTRO-IPC] Listener error (retrying): " + ex.GetType().Name + ": " + ex.Message);
                // The delay honours cancellation, so Dispose does not wait out the pause.
                try { await Task.Delay(250, _cts.Token).ConfigureAwait(false); }
                catch (OperationCanceledException) { break; }
            }
            finally
            {
                // Runs on every exit path, so each loop pass releases its pipe before the next one
                // is created.
                pipeServer?.Dispose();
                Log("[MELVOTRO-IPC] Pipe closed, will recreate...");
            }
        }
    }

    /// <summary>
    /// Fills the whole buffer, because a single ReadAsync may return fewer bytes; for a 4-byte
    /// buffer, reads of 3 and then 1 bytes return true.
    /// </summary>
    private static async ValueTask<bool> ReadExactAsync(Stream stream, Memory<byte> buffer, CancellationToken ct)
    {
        int total = 0;
        while (total < buffer.Length)
        {
            int read = await stream.ReadAsync(buffer.Slice(total), ct).ConfigureAwait(false);
            // A zero-byte read means the client closed the pipe; false is returned even if the
            // buffer is partly filled.
            if (read == 0) return false;
            total += read;
        }
        return true;
    }

    public void Dispose()
    {
        // Cancelling ends the background loop; the listen task itself is not awaited here.
        _cts.Cancel();
        _cts.Dispose();
    }
}
