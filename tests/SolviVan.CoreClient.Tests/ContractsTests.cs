/*
 * Checks shared contract helpers: pipe names are scoped to the current user, and the DNS helpers
 * build DoH and DoT endpoints that carry the device name.
 */
using SolviVan.Contracts.Helpers;
using SolviVan.Contracts.Ipc;

namespace SolviVan.CoreClient.Tests;

public class ContractsTests
{
    [Fact]
    public void PipeNamesAreScopedToTheUser()
    {
        var suffix = "-" + IpcUserScope.CurrentUserId;
        Assert.Equal("SolviVan.UI.Request" + suffix, IpcTopology.MainToCorePipeName);
        Assert.Equal("SolviVan.UI.Event" + suffix, IpcTopology.CoreToMainPipeName);
        // Scoping a name that is already scoped returns it unchanged.
        Assert.Equal(IpcTopology.MainToCorePipeName, IpcUserScope.ScopeName(IpcTopology.MainToCorePipeName));
    }

    [Fact]
    public void MelvotroDnsEndpointsCarryTheDeviceName()
    {
        // For DoH, the device name is URL-encoded and appended as a path segment.
        Assert.Equal("https://dns.melvotro.example/abc123/My%20PC", MelvotroDnsEndpointHelper.FormatDohEndpoint("https://dns.melvotro.example/abc123", "My PC"));
        // For DoT, the device name becomes a label before the host: here the space turns into "--"
        // and the underscore into "-".
        Assert.Equal("My--PC-1-abc123.dns.melvotro.example", MelvotroDnsEndpointHelper.FormatDotEndpoint("abc123.dns.melvotro.example", "My PC_1"));
        // A port on the host is kept after the prefixed name.
        Assert.Equal("PC-abc123.dns.melvotro.example:853", MelvotroDnsEndpointHelper.FormatDotEndpoint("abc123.dns.melvotro.example:853", "PC"));
        // A DoH address on some other host is returned unchanged.
        Assert.Equal("https://dns.google/dns-query", MelvotroDnsEndpointHelper.FormatDohEndpoint("https://dns.google/dns-query", "My PC"));
    }
}
