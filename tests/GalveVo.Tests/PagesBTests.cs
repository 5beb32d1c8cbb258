/*
 * Covers the startup services page, the uninstaller page and the AppHub page, including the
 * AppHub's Uninstaller and Debloater tabs, using TestHost stubs and recorded calls. Confirming
 * returns a host whose ConfirmAsync always answers yes, so tests can reach the Core calls that sit
 * behind a confirmation; tests that do not confirm anything use a plain TestHost. Counters
 * captured inside stub lambdas, scans and checks, let one stub answer differently on its first
 * call and on later calls, which is how the tests prove that a re-scan or re-check took place.
 * Some AppHub work starts when the view model is built or navigated to, so those tests poll with
 * TestEnvironment.Until.
 */
using SolviVan.UI.Native.Models;
using SolviVan.UI.Services;
using SolviVan.UI.ViewModels.Pages;

namespace GalveVo.Tests;

public class PagesBTests
{
    /// <summary>
    /// Shared app records with no uninstall command set. Uninstalling one therefore ends at the
    /// NoUninstallString status.
    /// </summary>
    private static readonly InstalledApp Firefox = new() { DisplayName = "Firefox", Publisher = "Mozilla" };
    private static readonly InstalledApp SevenZip = new() { DisplayName = "7-Zip", Publisher = "Igor Pavlov" };

    /// <summary>
    /// Every confirmation on this host is accepted.
    /// </summary>
    private static TestHost Confirming()
    {
        var host = new TestHost();
        host.Dialogs.On["ConfirmAsync"] = _ => true;
        return host;
    }

    [Fact]
    public async Task P5_load_services_and_toggle_startup_type()
    {
        var host = Confirming();
        // The service starts as Auto and Running, so the first toggle disables it.
        host.Core.On["GetServicesListAsync"] = _ => new List<ServiceInfo> { new() { Name = "DiagTrack", Status = "Running", StartupType = ServiceStartupTypes.Auto } };
        host.Core.On["SetServiceStartupAsync"] = _ => true;
        var vm = host.Get<StartupServicesViewModel>();

        await vm.LoadServicesCommand.ExecuteAsync(null);
        var row = Assert.Single(vm.Services);
        // Disabling asks for confirmation; this is the single ConfirmAsync counted at the end of
        // the test.
        await row.ToggleCommand!.ExecuteAsync(null);

        Assert.Equal(["DiagTrack", ServiceStartupTypes.Disabled], host.Core.CallsTo("SetServiceStartupAsync").Single());
        Assert.Equal("ServiceStatus_Disabled", row.StatusLabel);

        // Enabling goes back to automatic without asking.
        await row.ToggleCommand.ExecuteAsync(null);
        Assert.Equal(["DiagTrack", ServiceStartupTypes.Auto], host.Core.CallsTo("SetServiceStartupAsync").Last());
        Assert.Equal("ServiceStatus_Enabled", row.StatusLabel);
        // Two toggles but only one confirmation, because re-enabling is not confirmed.
        Assert.Single(host.Dialogs.CallsTo("ConfirmAsync"));
    }

    [Fact]
    public async Task P6_list_search_and_uninstall_without_a_command_launches_nothing()
    {
        var host = Confirming();
        host.Core.On["GetInstalledAppsAsync"] = _ => new List<InstalledApp> { Firefox, SevenZip };
        var vm = host.Get<UninstallerViewModel>();

        await vm.LoadAppsCommand.ExecuteAsync(null);
        // The search is trimmed and matched without regard to case against the publisher. Only the
        // second app's publisher contains "igor".
        vm.SearchText = " igor ";
        Assert.Equal([SevenZip], vm.FilteredApps);

        // This app has no uninstall string, so the command stops with a status and no leftover
        // scan follows.
        await vm.UninstallAppCommand.ExecuteAsync(Firefox);
        Assert.Equal("Uninstaller.Status.NoUninstallString", vm.StatusMessage);
        Assert.Empty(host.Core.CallsTo("ScanAppLeftoversAsync"));
    }

    [Fact]
    public async Task P6_leftovers_scan_and_clean_the_selected_ones()
    {
        var host = Confirming();
        var kept = new LeftoverItem { Path = @"C:\Firefox" };
        var scans = 0;
        // The first scan returns two leftovers, the second of them unselected. Later scans return
        // none, so the re-scan after cleaning empties the list.
        host.Core.On["ScanAppLeftoversAsync"] = _ => scans++ == 0 ? new List<LeftoverItem> { kept, new() { Path = @"HKCU\Mozilla", IsSelected = false } } : new List<LeftoverItem>();
        host.Core.On["CleanLeftoversAsync"] = _ => new LeftoverCleanReport { DeletedDirs = 1 };
        var vm = host.Get<UninstallerViewModel>();

        await vm.ScanLeftoversCommand.ExecuteAsync(Firefox);
        // The scan receives the app's display name and publisher, in that order.
        Assert.Equal(["Firefox", "Mozilla"], host.Core.CallsTo("ScanAppLeftoversAsync").Single());
        Assert.Equal(2, vm.Leftovers.Count);

        await vm.CleanLeftoversCommand.ExecuteAsync(null);
        // Only the selected leftover is handed to CleanLeftoversAsync.
        Assert.Equal([kept], (List<LeftoverItem>)host.Core.CallsTo("CleanLeftoversAsync").Single()[0]!);
        Assert.Equal(2, scans); // re-scanned the same app
        Assert.Empty(vm.Leftovers);
    }

    [Fact]
    public async Task P6_licence_refusal_on_clean_shows_the_licence_prompt()
    {
        var host = Confirming();
        host.Core.On["ScanAppLeftoversAsync"] = _ => new List<LeftoverItem> { new() { Path = @"C:\Firefox" } };
        // The licence refusal is raised as an exception whose message carries the
        // LICENSE_CHECK_FAILED prefix.
        host.Core.On["CleanLeftoversAsync"] = _ => throw new InvalidOperationException("LICENSE_CHECK_FAILED: no lease");
        var vm = host.Get<UninstallerViewModel>();

        await vm.ScanLeftoversCommand.ExecuteAsync(Firefox);
        await vm.CleanLeftoversCommand.ExecuteAsync(null);

        Assert.Single(host.Dialogs.CallsTo("ShowLicenseRequiredAsync"));
        Assert.Empty(host.Dialogs.CallsTo("ShowAlertAsync"));
    }

    [Fact]
    public async Task P7_catalog_load_and_install_one()
    {
        var host = new TestHost();
        // The catalog is loaded while the view model is built, so no command is needed before the
        // asserts.
        host.Core.On["GetSoftwareCatalogAsync"] = _ => new List<CatalogApp>
        {
            new() { Name = "Firefox", WingetId = "Mozilla.Firefox", Category = "Browsers" },
            new() { Name = "VLC", WingetId = "VideoLAN.VLC", Category = "Media" },
        };
        host.Core.On["InstallSoftwarePackageAsync"] = _ => true;
        var vm = host.Get<AppHubViewModel>();

        Assert.Equal(2, vm.FilteredApps.Count());
        Assert.Equal(3, vm.Categories.Count); // All + two categories
        var vlc = vm.AllApps[1];
        // Installing sends only the package id and marks the row installed.
        await vm.InstallAppCommand.ExecuteAsync(vlc);

        Assert.Equal(["VideoLAN.VLC"], host.Core.CallsTo("InstallSoftwarePackageAsync").Single());
        Assert.True(vlc.IsInstalled);

        // A bulk install the Core fails on frees the row and the page again.
        host.Dialogs.On["ConfirmAsync"] = _ => true;
        // Each install now throws, so the selected bulk install fails for its one package.
        host.Core.On["InstallSoftwarePackageAsync"] = _ => throw new InvalidOperationException("winget failed");
        var firefox = vm.AllApps[0];
        firefox.IsSelected = true;
        await vm.InstallSelectedCommand.ExecuteAsync(null);
        Assert.False(firefox.IsInstalling);
        Assert.False(vm.IsOperating);
        // The completion status still appears, with counts 0 and 1 for the single package that
        // failed.
        Assert.Equal("StatusInstallCompleted|0|1", vm.StatusMessage);
    }

    [Fact]
    public async Task P7_updates_check_update_one_and_update_all()
    {
        var host = Confirming();
        var checks = 0;
        // The first check runs when the page is built and finds two updates. Any later check finds
        // none.
        host.Core.On["CheckSoftwareUpdatesAsync"] = _ => checks++ == 0
            ? new List<SoftwareUpdateItem> { new() { Id = "Git.Git", Name = "Git" }, new() { Id = "VideoLAN.VLC", Name = "VLC" } }
            : new List<SoftwareUpdateItem>();
        host.Core.On["UpdateSoftwarePackageAsync"] = _ => true;
        host.Core.On["UpdateAllSoftwareAsync"] = _ => true;
        var vm = host.Get<AppHubViewModel>();
        Assert.Equal(2, vm.SoftwareUpdates.Count);

        await vm.UpdateAppCommand.ExecuteAsync(vm.SoftwareUpdates[0]);
        Assert.Equal(["Git.Git"], host.Core.CallsTo("UpdateSoftwarePackageAsync").Single());
        // Only Git is removed from the list. Had the page checked again, the stub's second answer
        // would have emptied it.
        Assert.Single(vm.SoftwareUpdates);

        await vm.UpdateAllCommand.ExecuteAsync(null);
        Assert.Single(host.Core.CallsTo("UpdateAllSoftwareAsync"));
        Assert.False(vm.HasUpdates); // re-checked after the bulk update
    }

    [Fact]
    public async Task P7_Uninstaller_tab_from_navigation_loads_apps_and_a_refused_leftover_clean_prompts_licence()
    {
        var host = Confirming();
        host.Core.On["GetInstalledAppsAsync"] = _ => new List<InstalledApp> { Firefox };
        host.Core.On["ScanAppLeftoversAsync"] = _ => new List<LeftoverItem> { new() { Path = @"C:\Firefox" } };
        host.Core.On["CleanLeftoversAsync"] = _ => throw new InvalidOperationException("LICENSE_CHECK_FAILED: no lease");
        var vm = host.Get<AppHubViewModel>();

        // Navigating selects the tab and starts loading the apps without waiting for it, hence the
        // polling below.
        vm.OnNavigatedTo(NavigationDestination.Uninstaller);
        Assert.True(vm.IsUninstallerTabSelected);
        await TestEnvironment.Until(() => vm.InstalledApps.Count == 1);

        await vm.ScanLeftoversCommand.ExecuteAsync(vm.InstalledApps[0]);
        await vm.CleanLeftoversCommand.ExecuteAsync(null);
        // The clean reached the Core once before the licence refusal came back.
        Assert.Single(host.Core.CallsTo("CleanLeftoversAsync"));
        Assert.Single(host.Dialogs.CallsTo("ShowLicenseRequiredAsync"));
    }

    [Fact]
    public async Task P7_Privacy_navigation_opens_Debloater_tab_and_uninstalls_one_package()
    {
        var host = Confirming();
        host.Core.On["GetDebloatAppsAsync"] = _ => new List<BloatwareApp>
        {
            new() { PackageName = "Microsoft.BingWeather", DisplayName = "Weather", IsInstalled = true },
            new() { PackageName = "Microsoft.ZuneMusic", DisplayName = "Music", IsInstalled = true },
        };
        // The stub answers by its first argument: the first package is removed and any other
        // throws.
        host.Core.On["UninstallAppAsync"] = a => a[0] is "Microsoft.BingWeather" ? true : throw new InvalidOperationException("package in use");
        var vm = host.Get<AppHubViewModel>();

        vm.OnNavigatedTo(NavigationDestination.Debloater);
        Assert.True(vm.IsDebloaterTabSelected);
        await TestEnvironment.Until(() => vm.BloatwareApps.Count == 2);

        var app = vm.BloatwareApps[0];
        await app.UninstallCommand!.ExecuteAsync(null);
        Assert.Equal(["Microsoft.BingWeather"], host.Core.CallsTo("UninstallAppAsync").Single());
        Assert.False(app.IsInstalled);

        // A removal the Core fails on is reported on the tab.
        var music = vm.BloatwareApps[1];
        await music.UninstallCommand!.ExecuteAsync(null);
        Assert.True(music.IsInstalled);
        Assert.False(music.IsBusy);
        // The failure is reported in the tab's own BloatwareStatusMessage. The row's busy flag is
        // reset and the app stays installed.
        Assert.Equal("StatusPackageRemoveFailed|Music", vm.BloatwareStatusMessage);
    }
}
