using System.Threading;
using System.Threading.Tasks;
using SolviVan.Contracts.Models;

namespace SolviVan.CoreClient;

/// <summary>
/// Cancelling the token is meant to cancel the running benchmark request, not just the wait for it.
/// </summary>
public interface INativeCoreClient
{
    /// <summary>
    /// Triggers an Anycast benchmark through the native core and returns its report.
    /// </summary>
    Task<BenchmarkReportDto> GetAnycastBenchmarkAsync(CancellationToken ct = default);
}
