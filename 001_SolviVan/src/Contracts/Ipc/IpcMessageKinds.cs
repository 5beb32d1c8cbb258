namespace SolviVan.Contracts.Ipc;

/// <summary>
/// Actions the Core sends on the UI event pipe ({action, payload}); Navigate is also the
/// command-line switch that hands a page key to the app.
/// </summary>
public static class IpcMessageKinds
{
    public const string AppState = "AppState";
    public const string Lifecycle = "Lifecycle";
    public const string Navigate = "Navigate";
}

public static class LifecyclePayloads
{
    public const string Show = "Show";
}

public static class IpcCommandNames
{
    public const string GetAnycastBenchmark = "anycast.get-benchmark";
}

public static class InternalIpcCommandNames
{
    public const string GetAnycastBenchmarkSnapshot = "anycast.get-benchmark-snapshot";
}
