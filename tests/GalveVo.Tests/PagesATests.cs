/*
 * Exercises the dashboard, cleaner, optimizer and debloater page view models against a TestHost
 * whose Core and Dialogs objects answer each named call through the lambda stored in their On
 * table, and record every call's arguments for CallsTo. Each test sets those answers first,
 * resolves the view model with host.Get, runs its commands in order with ExecuteAsync, and then
 * checks both the view model's state and the exact arguments it sent. Item and Junk build cleaner
 * scan results whose totals agree with the items given. Status texts are compared in a
 * key|argument form.
 */
using SolviVan.UI.Native.Models;
using SolviVan.UI.Services;
using SolviVan.UI.ViewModels.Pages;

namespace GalveVo.Tests;

public class PagesATests
{
    /// <summary>
    /// One mebibyte, 1,048,576 bytes. Sizes are built as multiples of it so that formatted values
    /// come out round; for example, 40 * MiB is shown as "40.0 MB".
    /// </summary>
    private const ulong MiB = 1024 * 1024;

    /// <summary>
    /// FileCount is fixed at 2 so that Junk can report items.Length * 2 files. By default an item
    /// is low risk and selected, which lets it pass both the dashboard's pick and the cleaner's
    /// selection.
    /// </summary>
    private static CleanItem Item(string id, ulong size, string risk = "Low", bool selected = true) =>
        new() { Id = id, SizeBytes = size, FileCount = 2, RiskLevel = risk, IsSelected = selected };

    /// <summary>
    /// Puts every item into a single "temp" category and derives the scan totals from those items.
    /// </summary>
    private static ScanResult Junk(params CleanItem[] items)
    {
        var category = new CleanCategory { Id = "temp" };
        foreach (var item in items) category.Items.Add(item);
        // The sum is taken over long because Enumerable.Sum has no ulong overload. In the first
        // test it adds up to 40 + 1 + 50 = 91 MiB.
        return new ScanResult { TotalSizeBytes = (ulong)items.Sum(i => (long)i.SizeBytes), TotalFileCount = items.Length * 2, Categories = [category] };
    }

    [Fact]
    public async Task P1_scan_totals_then_fix_cleans_the_selected_items()
    {
        var host = new TestHost();
        // "small" falls below the size floor and "risky" is high risk, so only "big" is picked and
        // counted.
        host.Core.On["ScanCleanerAsync"] = _ => Junk(Item("big", 40 * MiB), Item("small", MiB), Item("risky", 50 * MiB, "High"));
        // t2 is already applied, so one of the two tweaks remains. Both updates are kept.
        host.Core.On["GetTweaksListAsync"] = _ => new List<TweakInfo> { new() { Id = "t1" }, new() { Id = "t2", IsApplied = true } };
        host.Core.On["CheckSoftwareUpdatesAsync"] = _ => new List<SoftwareUpdateItem> { new() { Id = "u1" }, new() { Id = "u2" } };
        host.Core.On["CleanItemsAsync"] = _ => new CleanReport { FreedBytes = 40 * MiB };
        var vm = host.Get<DashboardViewModel>();

        await vm.StartScanCommand.ExecuteAsync(null);

        Assert.True(vm.IsScanComplete);
        // AI mode picks only low-risk items of 35 MiB or more; applied tweaks are left out.
        Assert.Equal(40 * MiB, vm.TotalJunkSizeBytes);
        Assert.Equal((1, 2), (vm.ScannedTweaks.Count, vm.ScannedUpdates.Count));

        await vm.ApplyFixesCommand.ExecuteAsync(null);

        // Argument 0 of the recorded clean call is the list of ids. It holds only "big", so the
        // fixes clean exactly what the scan picked.
        Assert.Equal(new[] { "big" }, (IEnumerable<string>)host.Core.CallsTo("CleanItemsAsync").Single()[0]!);
        Assert.Equal("40.0 MB", vm.FormattedTotalFreed);
        Assert.True(vm.IsFinished);
    }

    [Fact]
    public async Task P1_purge_ram_reports_the_freed_megabytes()
    {
        var host = new TestHost();
        // The Core answers in bytes. 3 * MiB = 3,145,728 bytes appears as 3 in the status, so the
        // page reports whole megabytes.
        host.Core.On["PurgeRamAsync"] = _ => 3 * MiB;
        var vm = host.Get<DashboardViewModel>();

        await vm.PurgeRamCommand.ExecuteAsync(null);

        Assert.Equal("Dashboard.Status.PurgeComplete|3", vm.StatusMessage);
        // The same bytes are also added to the session's freed total.
        Assert.Equal(3 * MiB, vm.TotalFreedSessionBytes);
    }

    [Fact]
    public void P1_select_all_on_and_off_leaves_the_master_box_determinate()
    {
        // No Core answers are set. The test only checks that IsSelectAll reads back the value just
        // written, both on and off.
        var vm = new TestHost().Get<DashboardViewModel>();

        vm.IsSelectAll = true;
        Assert.True(vm.IsSelectAll);
        vm.IsSelectAll = false;
        Assert.False(vm.IsSelectAll);
    }

    [Fact]
    public async Task P2_scan_then_clean_sends_the_selected_ids()
    {
        var host = new TestHost();
        // "b" is not selected, so only "a" should reach CleanItemsAsync. ConfirmAsync answers yes
        // so the clean goes ahead.
        host.Core.On["ScanCleanerAsync"] = _ => Junk(Item("a", MiB), Item("b", MiB, selected: false));
        host.Core.On["CleanItemsAsync"] = _ => new CleanReport { FreedBytes = MiB, DeletedFiles = 2 };
        host.Dialogs.On["ConfirmAsync"] = _ => true;
        var vm = host.Get<CleanerViewModel>();

        await vm.ScanCommand.ExecuteAsync(null);
        Assert.True(vm.HasScanned && vm.CanClean);
        await vm.CleanCommand.ExecuteAsync(null);

        Assert.Equal(new[] { "a" }, (IEnumerable<string>)host.Core.CallsTo("CleanItemsAsync").Single()[0]!);
        // The status carries the formatted freed size (1 MiB shown as "1.0 MB") and the deleted
        // file count of 2.
        Assert.Equal(LocalizationKeys.Cleaner_StatusCleanOkPure + "|1.0 MB|2", vm.StatusText);
        // Two scans: the explicit one, plus the one the page runs again after cleaning.
        Assert.Equal(2, host.Core.CallsTo("ScanCleanerAsync").Count());
    }

    [Fact]
    public async Task P2_licence_refusal_on_clean_opens_the_licence_prompt()
    {
        var host = new TestHost();
        host.Core.On["ScanCleanerAsync"] = _ => Junk(Item("a", MiB));
        // The message starts with LICENSE_CHECK_FAILED, which the page must turn into the licence
        // prompt rather than a generic alert.
        host.Core.On["CleanItemsAsync"] = _ => throw new InvalidOperationException("LICENSE_CHECK_FAILED: no lease");
        host.Dialogs.On["ConfirmAsync"] = _ => true;
        var vm = host.Get<CleanerViewModel>();

        await vm.ScanCommand.ExecuteAsync(null);
        await vm.CleanCommand.ExecuteAsync(null);

        Assert.Single(host.Dialogs.CallsTo("ShowLicenseRequiredAsync"));
        Assert.Empty(host.Dialogs.CallsTo("ShowAlertAsync"));
    }

    [Fact]
    public async Task P2_scheduler_save_sends_the_chosen_schedule()
    {
        var host = new TestHost();
        host.Core.On["ConfigureSchedulerAsync"] = _ => new SchedulerStatus { IsEnabled = true, Message = "saved" };
        var vm = host.Get<CleanerViewModel>();
        vm.IsSchedulerEnabled = true;
        // Frequency index 2 is expected to be sent as "monthly".
        vm.SelectedFrequencyIndex = 2;
        vm.SelectedDayOfMonth = 15;
        // The 45 seconds are dropped; the time goes out as "03:30".
        vm.SelectedScheduleTime = new TimeSpan(3, 30, 45);

        await vm.SaveSchedulerConfigCommand.ExecuteAsync(null);

        // The arguments are, in order: enabled, frequency, time, day of week, day of month. The
        // day of week is never set here and goes out as "SUN"; the day of month goes out as the
        // uint 15.
        Assert.Equal(new object?[] { true, "monthly", "03:30", "SUN", 15u }, host.Core.CallsTo("ConfigureSchedulerAsync").Single());
        Assert.Equal("saved", vm.StatusText);
    }

    [Fact]
    public async Task P3_apply_and_revert_one_tweak_by_status_code()
    {
        var host = new TestHost();
        host.Core.On["GetTweaksListAsync"] = _ => new List<TweakInfo> { new() { Id = "t1", RiskLevel = AppSemanticKeys.RiskSafe } };
        host.Core.On["GetPresetsAsync"] = _ => new List<PresetInfo>();
        // A status code of 0 means success, so the toggle marks the tweak applied.
        host.Core.On["ApplyTweakCodeAsync"] = _ => 0;
        var vm = host.Get<OptimizerViewModel>();
        await vm.LoadTweaksCommand.ExecuteAsync(null);
        var tweak = vm.AllTweaks.Single();

        await tweak.ToggleCommand!.ExecuteAsync(null);
        Assert.True(tweak.IsApplied);

        // A code of -3 opens the licence prompt.
        host.Core.On["RevertTweakCodeAsync"] = _ => -3;
        await tweak.ToggleCommand.ExecuteAsync(null);
        Assert.Single(host.Dialogs.CallsTo("ShowLicenseRequiredAsync"));
        // A code of -2 shows an alert whose sixth argument is the Admin icon. Neither failed
        // revert clears IsApplied.
        host.Core.On["RevertTweakCodeAsync"] = _ => -2;
        await tweak.ToggleCommand.ExecuteAsync(null);
        Assert.Equal(SegoeFluentIcons.Admin, host.Dialogs.CallsTo("ShowAlertAsync").Single()[5]);
        Assert.True(tweak.IsApplied);

        // Only a 0 from the revert turns the tweak off.
        host.Core.On["RevertTweakCodeAsync"] = _ => 0;
        await tweak.ToggleCommand.ExecuteAsync(null);
        Assert.False(tweak.IsApplied);
    }

    [Fact]
    public async Task P3_preset_by_its_id_reloads_the_tweak_list()
    {
        var host = new TestHost();
        // The GetTweaksListAsync lambda captures applied, so the reload after the preset returns
        // the tweak as applied. Two list calls prove that the reload happened.
        var applied = false;
        host.Core.On["GetTweaksListAsync"] = _ => new List<TweakInfo> { new() { Id = "t1", IsApplied = applied } };
        host.Core.On["GetPresetsAsync"] = _ => new List<PresetInfo>();
        host.Core.On["ApplyPresetAsync"] = _ => { applied = true; return new PresetApplyReport { SuccessfulTweaks = 1 }; };
        host.Dialogs.On["ConfirmAsync"] = _ => true;
        var vm = host.Get<OptimizerViewModel>();
        await vm.LoadTweaksCommand.ExecuteAsync(null);

        await vm.ApplyPresetCommand.ExecuteAsync(PresetCatalog.Gaming);

        Assert.Equal(PresetCatalog.Gaming, host.Core.CallsTo("ApplyPresetAsync").Single()[0]);
        Assert.Equal(2, host.Core.CallsTo("GetTweaksListAsync").Count());
        Assert.True(vm.AllTweaks.Single().IsApplied);
    }

    [Fact]
    public async Task P3_service_toggle_disables_a_manual_service()
    {
        var host = new TestHost();
        // The service starts as Manual. After confirmation, the toggle must send Disabled for it.
        host.Core.On["GetServicesListAsync"] = _ => new List<ServiceInfo> { new() { Name = "DiagTrack", StartupType = AppServiceStartupKinds.Manual } };
        host.Core.On["SetServiceStartupAsync"] = _ => true;
        host.Dialogs.On["ConfirmAsync"] = _ => true;
        var vm = host.Get<OptimizerViewModel>();
        await vm.LoadServicesCommand.ExecuteAsync(null);
        var service = vm.Services.Single();

        await service.ToggleCommand!.ExecuteAsync(null);

        Assert.Equal(new object?[] { "DiagTrack", AppServiceStartupKinds.Disabled }, host.Core.CallsTo("SetServiceStartupAsync").Single());
        Assert.True(service.IsDisabled);
    }

    [Fact]
    public async Task P4_load_bloatware_and_uninstall_one_after_confirm()
    {
        var host = new TestHost();
        host.Core.On["GetDebloatAppsAsync"] = _ => new List<BloatwareApp> { new() { PackageName = "Microsoft.BingNews", DisplayName = "News", IsInstalled = true } };
        // The first uninstall throws. The app must stay installed, and the status names it by
        // display name.
        host.Core.On["UninstallAppAsync"] = _ => throw new InvalidOperationException("package in use");
        host.Dialogs.On["ConfirmAsync"] = _ => true;
        var vm = host.Get<DebloaterViewModel>();

        await vm.LoadAppsCommand.ExecuteAsync(null);
        var app = vm.Apps.Single();
        await app.UninstallCommand!.ExecuteAsync(null);
        Assert.True(app.IsInstalled);
        Assert.Equal(Strings.Debloater_StatusFailed + "|News", vm.StatusMessage);

        // The second attempt succeeds. The Core receives the package name, not the display name.
        host.Core.On["UninstallAppAsync"] = _ => true;
        await app.UninstallCommand!.ExecuteAsync(null);
        Assert.Equal("Microsoft.BingNews", host.Core.CallsTo("UninstallAppAsync").Last()[0]);
        Assert.False(app.IsInstalled);
        Assert.Equal(Strings.Debloater_StatusSuccess + "|News", vm.StatusMessage);
    }
}
