/*
 * Implements IHostedService so a generic host can start and stop it; both methods return completed
 * tasks at once, so startup and shutdown never wait on it.
 */
using Microsoft.Extensions.Hosting;

namespace SolviVan.UI.Services.HostServices;

public sealed class ApplicationHostService : IHostedService
{
    private readonly IServiceProvider serviceProvider;

    public ApplicationHostService(IServiceProvider serviceProvider)
    {
        this.serviceProvider = serviceProvider;
    }

    public Task StartAsync(CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }

    public Task StopAsync(CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }
}
