/*
 * Tests the IPC client against a TestCore: concurrent requests each get their own typed reply, a
 * failed reply surfaces the server's text, streamed replies arrive in order, and the event-pipe
 * listener raises framed messages. Each test makes its own pipe, so the tests need no collection.
 */
using System.IO.Pipes;
using System.Text;
using System.Text.Json;
using SolviVan.Contracts.Settings;
using SolviVan.IpcClient;

namespace SolviVan.CoreClient.Tests;

public class IpcTests
{
    [Fact]
    public async Task RequestsGetTheirOwnTypedReplies()
    {
        using var core = new TestCore();
        using var ipc = core.Client();
        // Stores a and b first so the two reads below have values.
        await ipc.RequestAsync<Dictionary<string, int>, JsonElement>(SettingsProtocol.Patch, new() { ["a"] = 1, ["b"] = 2 });

        // Two requests on one client run at once; the replies come back in request order with the
        // right values, so each reply reached its own caller.
        var replies = await Task.WhenAll(
            ipc.RequestAsync<string, int>(SettingsProtocol.Get, "a"),
            ipc.RequestAsync<string, int>(SettingsProtocol.Get, "b"));

        Assert.Equal(new[] { 1, 2 }, replies);
    }

    [Fact]
    public async Task FailedReplyThrowsTheServerText()
    {
        using var core = new TestCore();
        using var ipc = core.Client();
        // An unknown command becomes an InvalidOperationException carrying the server's text.
        var ex = await Assert.ThrowsAsync<InvalidOperationException>(() => ipc.RequestAsync<object, bool>("license.verify", new()));
        Assert.Equal("unknown command: license.verify", ex.Message);
    }

    [Fact]
    public async Task StreamYieldsRepliesInOrder()
    {
        using var core = new TestCore();
        using var ipc = core.Client();
        var tokens = new List<string>();
        // Token replies add their text; any other kind adds "|". The expected list ends with one
        // "|", the closing reply.
        await foreach (var reply in ipc.RequestStreamAsync("ai/chat", new { prompt = "one two three" }, null, default))
            tokens.Add(reply.Payload.GetProperty("kind").GetString() == "token" ? reply.Payload.GetProperty("token").GetString()! : "|");

        // Tokens keep their leading spaces, so joining them rebuilds the prompt.
        Assert.Equal(new[] { "one", " two", " three", "|" }, tokens);
    }

    [Fact]
    public async Task ListenerRaisesFramedMessages()
    {
        // Twelve hex characters of a GUID are enough to keep the pipe name unique per run.
        var pipeName = "svtest-" + Guid.NewGuid().ToString("N")[..12];
        var received = new TaskCompletionSource<(string, string?)>();
        using var listener = new MelvotroIpcListener(pipeName);
        // TrySetResult keeps only the first message and ignores any later ones.
        listener.MessageReceived += (action, payload) => received.TrySetResult((action, payload));
        listener.Start();

        using var pipe = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut, PipeOptions.Asynchronous);
        await pipe.ConnectAsync(5000);
        await IpcFrame.WriteAsync(pipe, Encoding.UTF8.GetBytes("""{"action":"Navigate","payload":"Settings"}"""), default);

        // The five-second wait makes a lost message fail the test instead of hanging it.
        Assert.Equal(("Navigate", "Settings"), await received.Task.WaitAsync(TimeSpan.FromSeconds(5)));
    }
}
