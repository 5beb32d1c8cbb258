using System.Reflection;
using System.Runtime.CompilerServices;
using SolviVan.CoreService;

namespace SolviVan.CoreClient.Tests;

/// <summary>A Core stand-in on its own pipe and data folder for one test.</summary>
public sealed class TestCore : IDisposable
{
    public string PipeName { get; }
    public string DataDir { get; } = Directory.CreateTempSubdirectory("svcore-").FullName;
    private readonly CoreStandIn _core;

    public TestCore(string? pipeName = null)
    {
        PipeName = pipeName ?? "svtest-" + Guid.NewGuid().ToString("N")[..12];
        _core = new CoreStandIn(PipeName, DataDir);
        _core.Start();
    }

    public MelvotroIpcClient Client() => new(PipeName, "nx2rust");

    public void Dispose()
    {
        _core.Dispose();
        try { Directory.Delete(DataDir, true); } catch { }
    }

    /// <summary>
    /// SettingsClient keeps its cache under LocalApplicationData ($XDG_DATA_HOME on Linux): point
    /// it at a temporary folder before any test runs, so no test touches the user's own cache.
    /// </summary>
    [ModuleInitializer]
    internal static void IsolateLocalData() =>
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("svdata-").FullName);
}

/// <summary>An interface implementation whose members are never called by the test that uses it.</summary>
public class Unused : DispatchProxy
{
    public static T Of<T>() where T : class => Create<T, Unused>();
    protected override object? Invoke(MethodInfo? targetMethod, object?[]? args) => throw new NotSupportedException();
}
