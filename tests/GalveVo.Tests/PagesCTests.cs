/*
 * Covers the system tools, system info and DNS pages through TestHost stubs and recorded calls.
 * Besides throwing, some stubs return Task.FromException, so a view model also has to handle a
 * faulted task. Saved options are seeded through host.Settings.Values before a view model is
 * resolved. Periodic work is driven by firing the timer the page created on host.Dispatcher. The
 * DNS tests follow how the Core's reported status, a key the user has just entered, and the chosen
 * profile combine into the page's flags and into the config sent to ApplySecureDnsAsync.
 */
using System.Collections.ObjectModel;
using SolviVan.UI.Native.Models;
using SolviVan.UI.Services;
using SolviVan.UI.ViewModels.Pages;

namespace GalveVo.Tests;

public class PagesCTests
{
    /// <summary>
    /// Carries the LICENSE_CHECK_FAILED prefix, which pages treat as a licence refusal.
    /// </summary>
    private static readonly InvalidOperationException LicenceRefused = new("LICENSE_CHECK_FAILED: no licence");

    // --- P8 System tools ---

    [Fact]
    public async Task P8_feature_toggle_flips_the_item_only_when_the_Core_succeeds()
    {
        var host = new TestHost();
        var vm = host.Get<SystemToolsViewModel>();
        // The item is built by hand, not loaded from the Core. Localizing it against the host
        // fills ActionText and StatusText with keys.
        var item = new WindowsFeatureItem { Key = "feat", IsEnabled = false };
        item.Localize(host.Localization);

        // With Success false, the item's state and button text stay as they were.
        host.Core.On["ToggleWindowsFeatureAsync"] = _ => new CoreActionResult { Success = false, Message = "refused" };
        await vm.ToggleFeatureCommand.ExecuteAsync(item);
        Assert.False(item.IsEnabled);
        Assert.Equal("SystemPage.ActionEnable", item.ActionText);

        host.Core.On["ToggleWindowsFeatureAsync"] = _ => new CoreActionResult { Success = true, Message = "done" };
        await vm.ToggleFeatureCommand.ExecuteAsync(item);
        // The feature key is sent together with the target state, which is the opposite of
        // IsEnabled.
        Assert.Equal(["feat", true], host.Core.CallsTo("ToggleWindowsFeatureAsync").Last());
        Assert.True(item.IsEnabled);
        Assert.Equal("SystemPage.StateEnabled", item.StatusText);
        Assert.Equal("SystemPage.ActionDisable", item.ActionText);
    }

    [Fact]
    public async Task P8_repair_SFC_writes_the_Core_result_to_the_repair_log()
    {
        var host = new TestHost();
        host.Core.On["RunSfcAsync"] = _ => new RepairResult { Success = true, OutputMessage = "no integrity violations" };
        var vm = host.Get<SystemToolsViewModel>();

        await vm.RunSfcCommand.ExecuteAsync(null);

        // The log begins with the running key and then receives the Core's output.
        Assert.StartsWith("SystemPage.StatusRepairRunning", vm.RepairLog);
        Assert.Contains("no integrity violations", vm.RepairLog);
        Assert.False(vm.IsRunningRepair);
    }

    [Fact]
    public async Task P8_DNS_apply_is_refused_while_secure_DNS_is_on()
    {
        var host = new TestHost();
        // The Core reports secure DNS as on, and the page reads this status when it is built, so
        // ApplyDns is disabled from the start.
        host.Core.On["GetSecureDnsStatusAsync"] = _ => new SecureDnsStatus { IsEnabled = true };
        host.Core.On["ApplyDnsAsync"] = _ => true;
        host.Dialogs.On["ConfirmAsync"] = _ => true;
        var vm = host.Get<SystemToolsViewModel>();
        var server = new DnsServerInfo { Name = "Quad", PrimaryIp = "9.9.9.9", SecondaryIp = "149.112.112.112" };

        Assert.False(vm.ApplyDnsCommand.CanExecute(server));
        // Calling the method directly bypasses CanExecute, yet nothing reaches the Core, so the
        // method checks the flag itself as well.
        await vm.ApplyDnsAsync(server);
        Assert.Empty(host.Core.CallsTo("ApplyDnsAsync"));

        vm.IsSecureDnsActive = false;
        await vm.ApplyDnsCommand.ExecuteAsync(server);
        // The primary address is sent first and the secondary second.
        Assert.Equal(["9.9.9.9", "149.112.112.112"], Assert.Single(host.Core.CallsTo("ApplyDnsAsync")));
    }

    [Fact]
    public async Task P8_TCP_optimize_refused_by_licence_shows_the_licence_prompt()
    {
        var host = new TestHost();
        // A faulted task rather than a thrown exception, and the licence prompt must still follow.
        host.Core.On["OptimizeTcpAsync"] = _ => Task.FromException<bool>(LicenceRefused);
        var vm = host.Get<SystemToolsViewModel>();

        await vm.OptimizeTcpCommand.ExecuteAsync(null);

        // The prompt's first argument is the TCP title key.
        Assert.Equal("SystemPage.TcpOptProTitle", Assert.Single(host.Dialogs.CallsTo("ShowLicenseRequiredAsync"))[0]);
        Assert.Empty(host.Dialogs.CallsTo("ShowAlertAsync"));
    }

    [Fact]
    public async Task P8_shred_sends_the_picked_file_after_confirm()
    {
        var host = new TestHost();
        // A real temporary file exists for the whole test and is deleted in finally, even if an
        // assert fails.
        var path = Path.GetTempFileName();
        try
        {
            host.FilePicker.On["PickFileAsync"] = _ => path;
            host.Dialogs.On["ConfirmAsync"] = _ => true;
            // After a failed shred, the path is kept so the user can try again.
            host.Core.On["ShredFileAsync"] = _ => throw new IOException("file in use");
            var vm = host.Get<SystemToolsViewModel>();

            await vm.PickFileCommand.ExecuteAsync(null);
            await vm.ShredFileCommand.ExecuteAsync(null);
            Assert.Equal("SystemPage.StatusShredFailed", vm.StatusMessage);
            Assert.Equal(path, vm.FileToShredPath);

            host.Core.On["ShredFileAsync"] = _ => true;
            await vm.ShredFileCommand.ExecuteAsync(null);
            Assert.Equal(path, host.Core.CallsTo("ShredFileAsync").Last()[0]);
            // A successful shred clears the chosen path.
            Assert.Empty(vm.FileToShredPath);
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public async Task P8_diagnostic_report_the_Core_fails_to_make_shows_as_a_failed_save()
    {
        var host = new TestHost();
        host.Core.On["GenerateDiagnosticReportAsync"] = _ => throw new InvalidOperationException("engine error");
        var vm = host.Get<SystemToolsViewModel>();

        await vm.ExportDiagnosticReportCommand.ExecuteAsync(null);

        // The exception message is appended to the failed-save key.
        Assert.Equal("SystemPage.StatusDiagSaveFailed|engine error", vm.StatusMessage);
    }

    // --- P9 System info ---

    private static SystemMetrics Metrics(float cpu, float ram, ulong diskUsed) => new()
    {
        CpuCount = 8,
        CpuUsagePercent = cpu,
        RamUsagePercent = ram,
        Disks = new ObservableCollection<DiskMetric> { new() { MountPoint = @"C:\", TotalBytes = 1000, UsedBytes = diskUsed } },
    };

    /// <summary>
    /// Every disk is 1000 bytes in size, so the used bytes read directly as tenths of a percent;
    /// for example, 500 is 50%.
    /// </summary>
    [Fact]
    public async Task P9_metrics_refresh_fills_CPU_RAM_and_updates_disks_in_place()
    {
        var host = new TestHost();
        host.Core.On["GetSystemMetricsAsync"] = _ => Metrics(42, 63, 250);
        var vm = host.Get<SystemInfoViewModel>();

        // Monitoring fetches the metrics once and starts a timer. Firing that timer runs the next
        // refresh.
        vm.StartMonitoring();
        await TestEnvironment.Until(() => vm.Disks.Count == 1);
        Assert.Equal(42f, vm.CpuUsagePercent);
        Assert.Equal(63f, vm.RamUsagePercent);
        var disk = vm.Disks[0];
        var changed = new List<string?>();
        disk.PropertyChanged += (_, e) => changed.Add(e.PropertyName);

        host.Core.On["GetSystemMetricsAsync"] = _ => Metrics(10, 20, 500);
        host.Dispatcher.Timers.Single().Fire();
        await TestEnvironment.Until(() => vm.CpuUsagePercent == 10f);
        // The refresh keeps the same DiskMetric object and updates it, raising change
        // notifications instead of replacing the row.
        Assert.Same(disk, Assert.Single(vm.Disks));
        Assert.Equal(50, disk.UsedPercent);
        Assert.Contains(nameof(DiskMetric.FormattedPercent), changed);
    }

    [Fact]
    public async Task P9_purge_RAM_reports_freed_megabytes_and_a_refusal_shows_the_licence_prompt()
    {
        var host = new TestHost();
        // 300 × 1,048,576 = 314,572,800 bytes, which the status shows as 300.
        host.Core.On["PurgeRamAsync"] = _ => 300UL * 1048576;
        var vm = host.Get<SystemInfoViewModel>();

        await vm.PurgeRamCommand.ExecuteAsync(null);
        Assert.Equal("SystemInfo.Status.PurgeComplete|300", vm.StatusMessage);

        // This message has no LICENSE_CHECK_FAILED prefix, but it still leads to the licence
        // prompt.
        host.Core.On["PurgeRamAsync"] = _ => Task.FromException<ulong>(new InvalidOperationException("Access denied: licence required"));
        await vm.PurgeRamCommand.ExecuteAsync(null);
        Assert.Single(host.Dialogs.CallsTo("ShowLicenseRequiredAsync"));
        Assert.Empty(host.Dialogs.CallsTo("ShowAlertAsync"));
        // The purge flag is restored after the faulted call.
        Assert.True(vm.IsNotPurgingRam);
    }

    // --- P10 DNS ---

    private static List<DnsProfileSummary> Profiles() =>
        [new() { Id = "p1", Name = "Home" }, new() { Id = "p2", Name = "Fast", IsUltralow = true }];

    /// <summary>
    /// p2 is the profile marked as ultralow.
    /// </summary>
    [Fact]
    public async Task P10_status_maps_to_the_page_flags()
    {
        var host = new TestHost();
        host.Core.On["GetSecureDnsStatusAsync"] = _ => new SecureDnsStatus
        {
            IsEnabled = true, IsUltralow = true, IsPort53Blocked = true, HasApiKey = true, MaskedApiKey = "abcd••••wxyz",
            ProfileId = "p2", Protocol = SecureDnsProtocol.DoT, AvailableProfiles = Profiles(),
        };
        var vm = host.Get<DnsViewModel>();

        // A reported key makes the masked display visible. The protocol is locked under this
        // status.
        await vm.RefreshStatusCommand.ExecuteAsync(null);

        Assert.True(vm.IsSecureDnsActive && vm.IsUltralowActive && vm.IsPort53Blocked && vm.IsMaskedDisplayVisible);
        Assert.Equal("p2", vm.SelectedProfile?.Id);
        Assert.Equal(SecureDnsProtocol.DoT, vm.SelectedProtocol);
        Assert.False(vm.CanChangeProtocol);
    }

    [Fact]
    public async Task P10_saving_a_key_loads_its_profiles()
    {
        var host = new TestHost();
        host.Core.On["GetDnsProfilesAsync"] = _ => Profiles();
        var vm = host.Get<DnsViewModel>();
        Assert.True(vm.IsApiKeyInputVisible);

        // The surrounding spaces are trimmed before the key is sent to fetch profiles.
        vm.ApiKeyInput = " key-1234567890 ";
        await vm.SaveApiKeyCommand.ExecuteAsync(null);

        Assert.Equal("key-1234567890", Assert.Single(host.Core.CallsTo("GetDnsProfilesAsync"))[0]);
        Assert.Equal(2, vm.AvailableProfiles.Count);
        // The mask keeps the first four and last four characters: "key-1234567890" becomes
        // "key-••••7890".
        Assert.Equal("key-••••7890", vm.MaskedApiKey);
        Assert.True(vm.IsMaskedDisplayVisible);
    }

    [Fact]
    public async Task P10_a_new_key_stays_pending_over_the_Cores_old_one_until_applied()
    {
        var host = new TestHost();
        host.Core.On["GetSecureDnsStatusAsync"] = _ => new SecureDnsStatus
        {
            HasApiKey = true, MaskedApiKey = "old-••••1111", ProfileId = "old", AvailableProfiles = [new() { Id = "old", Name = "Old" }],
        };
        host.Core.On["GetDnsProfilesAsync"] = _ => Profiles();
        host.Core.On["ApplySecureDnsAsync"] = _ => new SecureDnsActionResult { Success = true };
        var vm = host.Get<DnsViewModel>();
        await vm.RefreshStatusCommand.ExecuteAsync(null);

        // Changing the key, saving it and choosing p2 leaves a pending key. The refresh that
        // follows must not overwrite it with the Core's old one.
        vm.ChangeApiKeyCommand.Execute(null);
        vm.ApiKeyInput = "new-key-2222";
        await vm.SaveApiKeyCommand.ExecuteAsync(null);
        vm.SelectedProfile = vm.AvailableProfiles[1];
        await vm.RefreshStatusCommand.ExecuteAsync(null);

        // Choosing a profile under a pending key switches nothing on the Core.
        Assert.Empty(host.Core.CallsTo("SwitchDnsProfileAsync"));
        Assert.Equal("new-••••2222", vm.MaskedApiKey);
        Assert.Equal(["p1", "p2"], vm.AvailableProfiles.Select(p => p.Id));
        Assert.Equal("new-key-2222", host.Core.CallsTo("GetDnsProfilesAsync").Last()[0]);

        await vm.ToggleDnsCommand.ExecuteAsync(null);
        var config = (SecureDnsConfig)Assert.Single(host.Core.CallsTo("ApplySecureDnsAsync"))[0]!;
        // Applying sends the pending key and the chosen profile together.
        Assert.Equal(("new-key-2222", "p2"), (config.ApiKey, config.ProfileId));
        await vm.RefreshStatusCommand.ExecuteAsync(null);
        // Once applied, a refresh shows the key the Core reports again; the stub still returns the
        // old mask.
        Assert.Equal("old-••••1111", vm.MaskedApiKey);
    }

    [Fact]
    public async Task P10_toggle_enables_with_a_config_from_the_options_and_server_then_disables()
    {
        var host = new TestHost();
        // These options become the protocol, anti-override and server location fields of the
        // config that is sent.
        host.Settings.Values[SettingKeys.DnsProtocol] = SecureDnsProtocol.DoT;
        host.Settings.Values[SettingKeys.DnsAntiOverride] = false;
        host.Settings.Values[SettingKeys.UltralowServerLocation] = "japan";
        var status = new SecureDnsStatus { HasApiKey = true, ProfileId = "p2", AvailableProfiles = Profiles() };
        host.Core.On["GetSecureDnsStatusAsync"] = _ => status;
        host.Core.On["ApplySecureDnsAsync"] = _ => new SecureDnsActionResult { Success = true };
        host.Core.On["DisableSecureDnsAsync"] = _ => new SecureDnsActionResult { Success = true };
        var vm = host.Get<DnsViewModel>();
        await vm.RefreshStatusCommand.ExecuteAsync(null);

        await vm.ToggleDnsCommand.ExecuteAsync(null);
        var config = (SecureDnsConfig)Assert.Single(host.Core.CallsTo("ApplySecureDnsAsync"))[0]!;
        Assert.Equal(SecureDnsProtocol.DoT, config.Protocol);
        Assert.Equal("p2", config.ProfileId);
        Assert.Equal("japan", config.ServerLocation);
        Assert.False(config.PreventRouterOverride);

        // The shared status object is changed, so the next refresh sees DNS as on and the toggle
        // disables it.
        status.IsEnabled = true;
        await vm.RefreshStatusCommand.ExecuteAsync(null);
        await vm.ToggleDnsCommand.ExecuteAsync(null);
        Assert.Single(host.Core.CallsTo("DisableSecureDnsAsync"));
        // Still one apply call, so the second toggle only disabled.
        Assert.Single(host.Core.CallsTo("ApplySecureDnsAsync"));
    }

    [Fact]
    public async Task P10_clear_reaches_the_Core_only_after_confirm()
    {
        var host = new TestHost();
        host.Core.On["GetSecureDnsStatusAsync"] = _ => new SecureDnsStatus();
        host.Core.On["ClearSecureDnsAsync"] = _ => new SecureDnsActionResult { Success = true };
        var vm = host.Get<DnsViewModel>();

        // No ConfirmAsync answer is set, and the clear stops before reaching the Core.
        await vm.ClearConfigCommand.ExecuteAsync(null);
        Assert.Empty(host.Core.CallsTo("ClearSecureDnsAsync"));

        host.Dialogs.On["ConfirmAsync"] = _ => true;
        await vm.ClearConfigCommand.ExecuteAsync(null);
        Assert.Single(host.Core.CallsTo("ClearSecureDnsAsync"));
        Assert.Equal("Dns.Status.Cleared", vm.StatusMessage);
    }
}
