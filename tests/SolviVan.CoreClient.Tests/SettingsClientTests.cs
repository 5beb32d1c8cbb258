using SolviVan.CoreClient.Settings;

namespace SolviVan.CoreClient.Tests;

/// <summary>SettingsClient shares one local cache file per process, so these tests run one at a time.</summary>
[Collection("LocalSettingsCache")]
public class SettingsClientTests
{
    private static readonly string LocalCache = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SolviVan", "settings.json");

    [Fact]
    public async Task PatchThenReset()
    {
        using var core = new TestCore();
        using var ipc = core.Client();
        var settings = new SettingsClient(ipc);
        Assert.True(settings.SetValue("Theme", "Dark"));
        Assert.True(settings.SetValues(new Dictionary<string, object?> { ["Volume"] = 7, ["Language"] = "de" }));
        File.Delete(LocalCache);
        var fresh = new SettingsClient(ipc);
        Assert.Equal("Dark", fresh.GetValue<string>("Theme"));
        Assert.Equal(7, fresh.GetValue<int>("Volume"));
        Assert.Equal("de", fresh.GetValue<string>("Language"));
        // A patch that never reaches the Core is not reported as saved.
        Assert.False(await settings.SetValuesAsync(new Dictionary<string, object?> { ["Theme"] = "Light" }, new CancellationToken(canceled: true)));

        await settings.ResetAsync();

        Assert.Equal("none", new SettingsClient(ipc).GetValue("Language", "none"));
    }
}
