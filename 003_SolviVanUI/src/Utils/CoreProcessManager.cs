using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using SolviVan.Contracts.Ipc;

namespace SolviVan.UI.Utils;

/// <summary>
/// Makes sure the background Core service runs before the UI talks to it.
/// </summary>
public static class CoreProcessManager
{
    private static readonly TimeSpan PipeWait = TimeSpan.FromSeconds(5);

    /// <summary>
    /// Starts the Core executable that ships beside the app when no Core process runs, then waits
    /// (bounded) until its request pipe accepts a connection. Returns whether the pipe answered.
    /// </summary>
    public static async Task<bool> EnsureCoreRunningAsync()
    {
        var processName = Path.GetFileNameWithoutExtension(IpcTopology.CoreProcessName);
        if (Process.GetProcessesByName(processName).Length == 0)
        {
            var exePath = Path.Combine(AppContext.BaseDirectory, IpcTopology.CoreProcessName);
            if (File.Exists(exePath))
            {
                try
                {
                    Process.Start(new ProcessStartInfo(exePath) { UseShellExecute = true, WorkingDirectory = AppContext.BaseDirectory });
                }
                catch (Exception) { /* the pipe probe below reports whether a Core is reachable */ }
            }
        }

        try
        {
            using var probe = new NamedPipeClientStream(".", IpcTopology.MainToCorePipeName, PipeDirection.InOut, PipeOptions.Asynchronous);
            using var cts = new CancellationTokenSource(PipeWait);
            await probe.ConnectAsync(cts.Token).ConfigureAwait(false);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }
}
