/*
 * Runs AiServiceClient against a TestCore that serves the per-user request pipe the client always
 * dials. The class belongs to the MainToCorePipe collection, so only one such server holds the
 * pipe at a time.
 */
using SolviVan.Contracts.Ipc;
using SolviVan.CoreClient.Services;
using SolviVan.UI.Services;

namespace SolviVan.CoreClient.Tests;

/// <summary>AiServiceClient always dials IpcTopology.MainToCorePipeName, so the stand-in serves that name here.</summary>
[Collection("MainToCorePipe")]
public class AiServiceClientTests
{
    /// <summary>
    /// Both dependencies are proxies that throw NotSupportedException on any call, so the tested
    /// paths must never use them.
    /// </summary>
    private static AiServiceClient NewClient() => new(Unused.Of<ICoreService>(), Unused.Of<ILocalizationService>());

    [Fact]
    public async Task StartStatusStop()
    {
        using var core = new TestCore(IpcTopology.MainToCorePipeName);
        using var ai = NewClient();

        // Start, status and stop each make a round trip to the server, and the status follows the
        // start and stop calls.
        Assert.True(await ai.StartAiAsync());
        Assert.True(await ai.IsAiRunningAsync());
        Assert.True(await ai.StopAiAsync());
        Assert.False(await ai.IsAiRunningAsync());
        // A request that never reaches the Core is no selection.
        Assert.False(await ai.SelectModelAsync("a", new CancellationToken(canceled: true)));
    }

    [Fact]
    public async Task ChatCollectsStreamedTokens()
    {
        using var core = new TestCore(IpcTopology.MainToCorePipeName);
        using var ai = NewClient();

        // The server echoes the prompt as streamed tokens, which the client joins back into the
        // full text; this reply carries no action or reasoning.
        var (response, action, reasoning) = await ai.SendChatAsync("free up some disk space", "en");

        Assert.Equal("free up some disk space", response);
        Assert.Null(action);
        Assert.Null(reasoning);
    }
}
