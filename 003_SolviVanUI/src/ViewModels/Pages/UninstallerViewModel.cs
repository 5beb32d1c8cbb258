/*
 * Lists installed applications, runs a chosen app's uninstall command, then finds and removes what
 * it left behind, reporting progress through StatusMessage. LoadAppsAsync fills Apps from the core
 * service, and FilteredApps narrows that list by SearchText each time it is read.
 * UninstallAppAsync asks for confirmation, splits the stored uninstall command with ParseCommand,
 * waits for the process to exit and then calls ScanLeftoversAsync. That scan records SelectedApp
 * and fills Leftovers, which CleanLeftoversAsync later uses to delete the checked items and rescan
 * the same app. IsLoading and IsScanningLeftovers stop a second load or scan from starting while
 * one is running.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Collections;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SolviVan.UI.Native.Models;
using SolviVan.UI.Services;
using SolviVan.UI.Utils;

namespace SolviVan.UI.ViewModels.Pages;

public partial class UninstallerViewModel : ObservableObject, INavigationAware, IDisposable
{
    /// <summary>
    /// Runs without being awaited, and the continuation runs off the UI thread, so the reset goes
    /// through the dispatcher. Any status set during the delay is wiped too: with the default 4000
    /// ms, a message written 3 s later is cleared 1 s after it appears.
    /// </summary>
    private void DelayedClearStatus(int delayMs = 4000)
    {
        _ = Task.Delay(delayMs).ContinueWith(_ => _dispatcher.ExecuteOnUIThread(() => StatusMessage = string.Empty));
    }

    /// <summary>The page key the loading policy is asked about.</summary>
    private const string InstalledAppsListPageId = "uninstaller";

    private readonly ICoreService _core;
    private readonly ILocalizationService _localization;
    private readonly IDialogService _dialogs;
    private readonly IDispatcherService _dispatcher;
    /// <summary>
    /// Consulted only in OnNavigatedTo, to decide whether entering the page starts a load.
    /// </summary>
    private readonly IPageLoadingPolicyService _loadingPolicy;

    public ObservableCollection<InstalledApp> Apps { get; } = new();
    public ObservableCollection<LeftoverItem> Leftovers { get; } = new();

    /// <summary>
    /// Set by ScanLeftoversAsync and read by CleanLeftoversAsync, so the rescan after cleaning
    /// targets the app that was last scanned.
    /// </summary>
    [ObservableProperty] private InstalledApp? _selectedApp;
    [ObservableProperty] private bool _isLoading;
    [ObservableProperty] private bool _isScanningLeftovers;
    [ObservableProperty] private string _searchText = string.Empty;
    [ObservableProperty] private string _statusMessage = string.Empty;
    /// <summary>
    /// FilteredApps has no backing field, so its change must be raised by hand whenever SearchText
    /// changes or Apps is refilled.
    /// </summary>
    partial void OnSearchTextChanged(string value) => OnPropertyChanged(nameof(FilteredApps));

    public UninstallerViewModel(
        ICoreService core,
        ILocalizationService localization,
        IDialogService dialogs,
        IDispatcherService dispatcher,
        IPageLoadingPolicyService loadingPolicy)
    {
        _core = core;
        _localization = localization;
        _dialogs = dialogs;
        _dispatcher = dispatcher;
        _loadingPolicy = loadingPolicy;
        StatusMessage = _localization.GetString("Uninstaller.Status.Ready");
    }

    // ── INavigationAware ──────────────────────────────────────────────────────
    public void OnNavigatedTo(object? parameter)
    {
        // Loads only when the policy allows it, the list is still empty and no load is running, so
        // returning to the page keeps the existing list. The task is not awaited; LoadAppsAsync
        // catches its own errors.
        if (_loadingPolicy.ShouldAutoLoadOnPageEnter(InstalledAppsListPageId) &&
            Apps.Count == 0 && !IsLoading)
            LoadAppsAsync();
    }

    public void OnNavigatedFrom() { }

    // ── Filtered view ─────────────────────────────────────────────────────────
    public IEnumerable<InstalledApp> FilteredApps
    {
        get
        {
            // Blank or whitespace-only search returns the full collection itself rather than a
            // filtered copy.
            if (string.IsNullOrWhiteSpace(SearchText))
                return Apps;

            // The filter is a deferred query that is evaluated on each enumeration; e.g. "  micro
            // " trims to "micro" and matches a DisplayName or Publisher containing "Micro" in any
            // case.
            var q = SearchText.Trim();
            return Apps.Where(a =>
                a.DisplayName.Contains(q, StringComparison.OrdinalIgnoreCase) ||
                a.Publisher.Contains(q, StringComparison.OrdinalIgnoreCase));
        }
    }

    // ── Commands ──────────────────────────────────────────────────────────────
    [RelayCommand]
    public async Task LoadAppsAsync()
    {
        // Re-entry guard; a second call while loading returns at once instead of running two
        // scans.
        if (IsLoading) return;
        IsLoading = true;
        StatusMessage = _localization.GetString("Uninstaller.Status.Scanning");
        try
        {
            var apps = await _core.GetInstalledAppsAsync();
            Apps.ReplaceItems(apps);
            // Raised explicitly because the computed filter does not notify when Apps is refilled.
            OnPropertyChanged(nameof(FilteredApps));
            // Reports the full list count, not the filtered count.
            StatusMessage = _localization.Format("Uninstaller.Status.Found", Apps.Count);
        }
        catch (Exception ex)
        {
            StatusMessage = _localization.Format("Uninstaller.Status.Error", ex.Message);
        }
        finally
        {
            // Reset in finally so a failed load still allows the next attempt.
            IsLoading = false;
        }
    }

    [RelayCommand]
    public async Task UninstallAppAsync(InstalledApp? app)
    {
        if (app is null) return;

        // Publisher falls back to a localized "unknown" text, and the version footnote is passed
        // as null when the app has no version.
        var confirmed = await _dialogs.ConfirmAsync(
            title: _localization.GetString("Uninstaller.Dialog.UninstallApp.Title"),
            message: _localization.GetString("Uninstaller.Dialog.UninstallApp.Message"),
            description: _localization.GetString("Uninstaller.Dialog.UninstallApp.Description"),
            primaryButtonText: _localization.GetString("Common.Confirm"),
            appDisplayName: app.DisplayName,
            publisher: !string.IsNullOrWhiteSpace(app.Publisher) ? app.Publisher : _localization.GetString("Uninstaller.Dialog.Publisher.Unknown"),
            severity: Contracts.Models.ConfirmSeverity.Warning,
            footnote: !string.IsNullOrWhiteSpace(app.DisplayVersion)
                ? _localization.Format("Uninstaller.Dialog.Version", app.DisplayVersion)
                : null,
            cancelButtonText: null);
        if (!confirmed) return;

        // The quiet command is preferred; the regular uninstall string is used only when the quiet
        // one is blank.
        var cmd = string.IsNullOrWhiteSpace(app.QuietUninstallString)
            ? app.UninstallString
            : app.QuietUninstallString;

        if (string.IsNullOrWhiteSpace(cmd))
        {
            StatusMessage = _localization.GetString("Uninstaller.Status.NoUninstallString");
            return;
        }

        try
        {
            StatusMessage = _localization.Format("Uninstaller.Status.Running", app.DisplayName);
            var (fileName, args) = ParseCommand(cmd);
            // Process.Start can return null when no new process is started, which is why the wait
            // is conditional.
            using var proc = Process.Start(new ProcessStartInfo(fileName, args) { UseShellExecute = true });
            if (proc is not null)
                await proc.WaitForExitAsync();

            // The exit code is not inspected; any run that does not throw is reported as completed
            // and followed by a leftover scan.
            StatusMessage = _localization.GetString("Uninstaller.Status.UninstallCompleted");

            // Auto-scan leftovers
            await ScanLeftoversAsync(app);
        }
        catch (Exception ex)
        {
            StatusMessage = _localization.Format("Uninstaller.Status.UninstallFailed", ex.Message);
        }
    }

    [RelayCommand]
    public async Task ScanLeftoversAsync(InstalledApp? app)
    {
        // A scan already in progress makes this call a no-op rather than queueing it.
        if (app is null || IsScanningLeftovers) return;
        IsScanningLeftovers = true;
        SelectedApp = app;
        // Cleared first so results from a previous app are not shown while this scan runs.
        Leftovers.Clear();
        StatusMessage = _localization.Format("Uninstaller.Status.ScanningLeftovers", app.DisplayName);
        try
        {
            var results = await _core.ScanAppLeftoversAsync(app.DisplayName, app.Publisher);
            Leftovers.ReplaceItems(results);
            StatusMessage = results.Count > 0
                ? _localization.Format("Uninstaller.Status.LeftoversFound", results.Count, app.DisplayName)
                : _localization.Format("Uninstaller.Status.NoLeftoversFound", app.DisplayName);
        }
        catch (Exception ex)
        {
            StatusMessage = _localization.Format("Uninstaller.Status.LeftoverScanError", ex.Message);
        }
        finally
        {
            IsScanningLeftovers = false;
        }
    }

    [RelayCommand]
    public async Task CleanLeftoversAsync()
    {
        // ToList takes a snapshot, so the rescan that refills Leftovers later does not change the
        // set being cleaned.
        var selected = Leftovers.Where(l => l.IsSelected).ToList();
        if (selected.Count == 0)
        {
            StatusMessage = _localization.GetString("Uninstaller.Status.NoneSelected");
            return;
        }

        var confirmed = await _dialogs.ConfirmAsync(
            title: _localization.GetString("Uninstaller.Dialog.RemoveLeftovers.Title"),
            message: _localization.GetString("Uninstaller.Dialog.RemoveLeftovers.Message"),
            description: _localization.GetString("Uninstaller.Dialog.RemoveLeftovers.Description"),
            primaryButtonText: _localization.GetString("Common.Confirm"),
            appDisplayName: _localization.Format("Uninstaller.Dialog.RemoveLeftovers.AppName", selected.Count),
            publisher: _localization.GetString("Uninstaller.Dialog.RemoveLeftovers.Publisher"),
            severity: Contracts.Models.ConfirmSeverity.Warning,
            footnote: _localization.GetString("Uninstaller.Dialog.RemoveLeftovers.Footnote"),
            cancelButtonText: null);

        if (!confirmed) return;

        StatusMessage = _localization.Format("Uninstaller.Status.RemovingLeftovers", selected.Count);
        try
        {
            var report = await _core.CleanLeftoversAsync(selected);
            StatusMessage = _localization.Format("Uninstaller.Status.LeftoversRemoved", report.DeletedFiles, report.DeletedDirs, report.DeletedRegKeys);
            // Re-scan same app
            if (SelectedApp is not null) await ScanLeftoversAsync(SelectedApp);
            // Runs after the rescan, so the message shown about 4 s later is the rescan result,
            // and that is what gets cleared.
            DelayedClearStatus();
        }
        catch (Exception ex) when (
            ex.Message.Contains("Licen", StringComparison.OrdinalIgnoreCase) ||
            ex.Message.Contains("licen", StringComparison.OrdinalIgnoreCase))
        {
            // Reached when the exception message contains "licen" in any letter case; instead of a
            // status line, a license dialog is shown.
            StatusMessage = string.Empty;
            var title = _localization.GetString("Dialog.LicenseRequired");
            await _dialogs.ShowLicenseRequiredAsync(title);
        }
        catch (Exception ex)
        {
            // Any other failure clears the status and is shown in an alert dialog with the
            // exception message.
            StatusMessage = string.Empty;
            var errorTitle = _localization.GetString("Uninstaller.Dialog.Error.Title");
            await _dialogs.ShowAlertAsync(title: errorTitle, message: ex.Message);
        }
    }

    // ── Helpers ───────────────────────────────────────────────────────────────
    private static (string fileName, string? args) ParseCommand(string cmd)
    {
        // Cmd format: "C:\Path\To\Unins.exe /arg1 /arg2" or "msiexec /x {GUID} /qn"
        cmd = cmd.Trim();
        // MSI commands are normalized to "msiexec.exe" with everything after the first space as
        // arguments, e.g. "MsiExec.exe /x {id} /qn" gives ("msiexec.exe", "/x {id} /qn").
        if (cmd.StartsWith("msiexec", StringComparison.OrdinalIgnoreCase))
        {
            var spaceIdx = cmd.IndexOf(' ');
            return spaceIdx > 0 ? ("msiexec.exe", cmd[(spaceIdx + 1)..].Trim()) : ("msiexec.exe", string.Empty);
        }

        // Handle quoted paths
        if (cmd.StartsWith('"'))
        {
            var closeQuote = cmd.IndexOf('"', 1);
            if (closeQuote > 1)
            {
                var exe = cmd[1..closeQuote].Trim();
                var rest = cmd[(closeQuote + 1)..].Trim();
                return (exe, rest);
            }
        }

        // No quotes: split after ".exe", rest are args
        var exeIdx = cmd.IndexOf(".exe", StringComparison.OrdinalIgnoreCase);
        if (exeIdx > 0)
        {
            var exe = cmd[..(exeIdx + 4)].Trim();
            var rest = cmd[(exeIdx + 4)..].Trim();
            return (exe, rest);
        }

        // Last resort is a split at the first space; a command with no space becomes the file name
        // with empty arguments.
        var sp = cmd.IndexOf(' ');
        return sp > 0 ? (cmd[..sp].Trim(), cmd[(sp + 1)..].Trim()) : (cmd, string.Empty);
    }

    /// <summary>
    /// Clears both bound collections so the view model drops its references to the listed items.
    /// </summary>
    public void Dispose()
    {
        Apps.Clear();
        Leftovers.Clear();
    }
}
