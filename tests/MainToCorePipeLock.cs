// Compiled into both test projects.
namespace SolviVan.Tests;

/// <summary>
/// AiServiceClient dials only the per-user UI request pipe, so the tests that serve a Core stand-in
/// on it take turns: within an assembly through this collection, across the two test assemblies
/// (which `dotnet test` runs in parallel processes) through an exclusive lock file.
/// </summary>
public sealed class MainToCorePipeLock : IDisposable
{
    private readonly FileStream _lock;

    public MainToCorePipeLock()
    {
        var path = Path.Combine(Path.GetTempPath(), "solvivan-main-to-core-pipe.lock");
        var deadline = DateTime.UtcNow.AddMinutes(5);
        while (true)
        {
            try
            {
                _lock = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                return;
            }
            catch (IOException) when (DateTime.UtcNow < deadline)
            {
                Thread.Sleep(100);
            }
        }
    }

    public void Dispose() => _lock.Dispose();
}

[CollectionDefinition("MainToCorePipe")]
public sealed class MainToCorePipeCollection : ICollectionFixture<MainToCorePipeLock>;
