/*
 * Backs a three-tab system tools page (repairs, hardware, network and privacy). It passes nearly
 * every system query and change to ICoreService and shows the results in observable collections,
 * busy flags and one shared StatusMessage. The constructor starts a full refresh and a secure-DNS
 * check without awaiting them. RefreshAllAsync runs four loaders in parallel, and each loader is
 * guarded by its own busy flag. Destructive actions (changing DNS, removing an extension,
 * shredding) first ask for confirmation through IDialogService. Language changes relabel the tabs,
 * the status and the feature items, and Dispose detaches that handler.
 */
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SolviVan.UI.Models;
using SolviVan.UI.Native.Models;
using SolviVan.UI.Services;
using SolviVan.UI.Utils;
using ConfirmSeverity = SolviVan.Contracts.Models.ConfirmSeverity;

namespace SolviVan.UI.ViewModels.Pages;

public partial class SystemToolsViewModel : ObservableObject, IDisposable
{
    /// <summary>
    /// Almost every action awaits this service. The exceptions are LaunchLegacyPanelLocally, the
    /// file-system checks in ShredFileAsync and RunSsdTrimAsync, and the report file write, which
    /// touch the system directly.
    /// </summary>
    private readonly ICoreService _core;
    private readonly ILocalizationService _localization;
    private readonly IDialogService _dialogs;
    /// <summary>
    /// Used where state is changed after a wait that may not resume on the UI thread: the delayed
    /// status clear, the secure-DNS check and the DNS benchmark.
    /// </summary>
    private readonly IDispatcherService _dispatcher;
    private readonly INavigationService _navigation;
    private readonly IFilePickerService _filePicker;

    // Legacy panel launch table
    private const string ShellKeywordPrimary = "shell-keyword-1";
    private const string ShellKeywordSecondary = "shell-keyword-2";
    /// <summary>
    /// Started with ShellHostArguments whenever the command contains either shell keyword anywhere
    /// in its text.
    /// </summary>
    private const string ShellHostFileName = "shell-host";
    private const string ShellHostArguments = "shell-host-arguments";
    /// <summary>
    /// These suffixes are compared against a lower-cased command, so they must stay lower-case to
    /// ever match.
    /// </summary>
    private const string PanelFileSuffix = ".panel-file";
    private const string ConsoleFileSuffix = ".console-file";
    private const string ConsoleHostFileName = "console-host";

    /// <summary>
    /// Both an alias and its target name resolve to the target in the switch in
    /// LaunchLegacyPanelLocally, so a new tool needs a constant pair and a new switch arm.
    /// </summary>
    private const string ToolAlias1 = "legacy-tool-1";
    private const string ToolTarget1 = "legacy-tool-1-host";
    private const string ToolAlias2 = "legacy-tool-2";
    private const string ToolTarget2 = "legacy-tool-2-host";
    private const string ToolAlias3 = "legacy-tool-3";
    private const string ToolTarget3 = "legacy-tool-3-host";
    private const string ToolAlias4 = "legacy-tool-4";
    private const string ToolTarget4 = "legacy-tool-4-host";
    private const string ToolAlias5 = "legacy-tool-5";
    private const string ToolTarget5 = "legacy-tool-5-host";
    private const string ToolAlias6 = "legacy-tool-6";
    private const string ToolTarget6 = "legacy-tool-6-host";
    private const string ToolAlias7 = "legacy-tool-7";
    private const string ToolTarget7 = "legacy-tool-7-host";

    /// <summary>
    /// The collections are readonly and refilled through ReplaceItems, so the instances bound by
    /// the view are never swapped out.
    /// </summary>
    private readonly ObservableCollection<WindowsFeatureItem> _windowsFeatures = [];
    private readonly ObservableCollection<WindowsFeatureItem> _windowsFixes = [];
    private readonly ObservableCollection<WindowsFeatureItem> _legacyPanels = [];
    private readonly ObservableCollection<DiskDriveInfo> _drives = [];
    private readonly ObservableCollection<DriverInfo> _driversList = [];
    private readonly ObservableCollection<DnsServerInfo> _dnsServers = [];
    private readonly ObservableCollection<BrowserExtensionInfo> _extensions = [];

    /// <summary>
    /// StatusMessage is set before the two unawaited calls start, so they can overwrite it with
    /// their own text; the collections fill in after the constructor has returned.
    /// </summary>
    public SystemToolsViewModel(ICoreService core, ILocalizationService localization, IDialogService dialogs, IDispatcherService dispatcher, IFilePickerService filePicker, INavigationService navigation)
    {
        _core = core;
        _localization = localization;
        _dialogs = dialogs;
        _dispatcher = dispatcher;
        _filePicker = filePicker;
        _navigation = navigation;

        StatusMessage = _localization.GetString("SystemPage.StatusReady");

        _localization.LanguageChanged += OnLanguageChanged;
        UpdateTabLabels();

        // RefreshAllAsync and CheckSecureDnsStatusAsync both catch their own exceptions, so
        // discarding these tasks drops no error that the tasks themselves would raise.
        _ = RefreshAllAsync();
        _ = CheckSecureDnsStatusAsync();
    }

    /// <summary>
    /// Items with an empty key keep their current text. The three built-in items set only LabelKey,
    /// so their tooltips are left as they are.
    /// </summary>
    private void UpdateTabLabels()
    {
        // Update segmented tab labels and tooltips
        foreach (var item in TabOptions)
        {
            if (!string.IsNullOrEmpty(item.LabelKey))
                item.Label = _localization.GetString(item.LabelKey);
            if (!string.IsNullOrEmpty(item.ToolTipKey))
                item.ToolTip = _localization.GetString(item.ToolTipKey);
        }
    }

    /// <summary>
    /// Any result message on screen is replaced by the ready or scanning text.
    /// </summary>
    private void OnLanguageChanged(object? sender, EventArgs e)
    {
        UpdateTabLabels();

        // Update status bar
        if (IsScanning)
            StatusMessage = _localization.GetString("SystemPage.StatusScanning");
        else
            StatusMessage = _localization.GetString("SystemPage.StatusReady");

        // Refresh WindowsFeatureItem display properties
        foreach (var feature in WindowsFeatures)
            feature.Localize(_localization);
        // The legacy panel and WindowsFixes items are localized as well, because
        // LoadWindowsFeaturesAsync moves them out of WindowsFeatures.
        foreach (var panel in LegacyPanels)
            panel.Localize(_localization);
        foreach (var fix in WindowsFixes)
            fix.Localize(_localization);

        // Refresh DNS status labels
        if (!string.IsNullOrEmpty(FastestDns) && SelectedTabIndex == 2)
            StatusMessage = _localization.Format("SystemPage.StatusFastestDns", FastestDns);
    }

    /// <summary>
    /// Index 0 is repairs, 1 hardware and 2 network, matching the Value of each item in TabOptions.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsRepairsTabSelected))]
    [NotifyPropertyChangedFor(nameof(IsHardwareTabSelected))]
    [NotifyPropertyChangedFor(nameof(IsNetworkTabSelected))]
    private int _selectedTabIndex;

    public bool IsRepairsTabSelected => SelectedTabIndex == 0;
    public bool IsHardwareTabSelected => SelectedTabIndex == 1;
    public bool IsNetworkTabSelected => SelectedTabIndex == 2;

    // Segmented control tab options (used by SegmentedControl in XAML)
    private readonly ObservableCollection<SegmentedItem> _tabOptions =
    [
        new() { Value = 0, IconGlyph = "\uEB3C", IconSize = 14, LabelKey = "SystemPage.Tabs.SystemRepairs", IconAnimationType = Models.IconAnimationType.Pulse },   // Wrench
        new() { Value = 1, IconGlyph = "\uED7E", IconSize = 14, LabelKey = "SystemPage.Tabs.HardwareDiag", IconAnimationType = Models.IconAnimationType.Tilt },    // Devices3
        new() { Value = 2, IconGlyph = "\uE774", IconSize = 14, LabelKey = "SystemPage.Tabs.NetworkPrivacy", IconAnimationType = Models.IconAnimationType.Pulse }   // Globe
    ];

    public ObservableCollection<SegmentedItem> TabOptions => _tabOptions;

    // --- DNS security (DoH / DoT) flags ---
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ApplyDnsCommand))]
    private bool _isSecureDnsActive = false;

    /// <summary>
    /// The server argument is ignored; the command is disabled whenever secure DNS is active. The
    /// attribute on IsSecureDnsActive makes ApplyDnsCommand re-query this method each time the flag
    /// changes.
    /// </summary>
    public bool CanApplyDns(DnsServerInfo? server) => !IsSecureDnsActive;

    // --- General ---
    [ObservableProperty]
    private string _statusMessage = string.Empty;

    [ObservableProperty]
    private bool _isScanning;

    /// <summary>
    /// Fire-and-forget. After the delay the status is blanked on the UI thread, unless a newer
    /// message has replaced it in the meantime.
    /// </summary>
    private void ClearStatusAfterDelay(int ms = 4000)
    {
        // The message shown now is captured for a later comparison. For example, if the status
        // reads applied and nothing replaces it within 4000 ms, it is blanked; if another action
        // has set a different text, that text stays. A later action that sets the very same text
        // is still blanked on the original schedule.
        var shown = StatusMessage;
        // Nothing cancels the delay. The continuation runs off the UI thread, which is why the
        // comparison and the blanking go through the dispatcher.
        System.Threading.Tasks.Task.Delay(ms).ContinueWith(_ => _dispatcher.ExecuteOnUIThread(() => { if (StatusMessage == shown) StatusMessage = string.Empty; }));
    }

    // --- Repairs Tab ---
    public ObservableCollection<WindowsFeatureItem> WindowsFeatures => _windowsFeatures;
    public ObservableCollection<WindowsFeatureItem> WindowsFixes => _windowsFixes;
    public ObservableCollection<WindowsFeatureItem> LegacyPanels => _legacyPanels;

    [ObservableProperty]
    private bool _isLoadingFeatures;

    [ObservableProperty]
    private bool _isRunningRepair;

    /// <summary>
    /// Each repair first replaces the log with its running text and then appends its result, so the
    /// log shows only the latest repair.
    /// </summary>
    [ObservableProperty]
    private string _repairLog = string.Empty;

    // --- Hardware Tab ---
    public ObservableCollection<DiskDriveInfo> Drives => _drives;
    public ObservableCollection<DriverInfo> DriversList => _driversList;

    [ObservableProperty]
    private DiskBenchmarkResult? _benchmarkResult;

    [ObservableProperty]
    private bool _isLoadingDrives;

    [ObservableProperty]
    private bool _isLoadingDrivers;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsNotRunningBenchmark))]
    private bool _isRunningBenchmark;

    /// <summary>
    /// The negated flag is exposed so the view can bind to it directly, and the attribute on
    /// IsRunningBenchmark raises its change notice.
    /// </summary>
    public bool IsNotRunningBenchmark => !IsRunningBenchmark;

    // --- Network & Privacy Tab ---
    public ObservableCollection<DnsServerInfo> DnsServers => _dnsServers;

    [ObservableProperty]
    private string _fastestDns = string.Empty;

    [ObservableProperty]
    private bool _isBenchmarkingDns;

    public ObservableCollection<BrowserExtensionInfo> Extensions => _extensions;

    [ObservableProperty]
    private string _fileToShredPath = string.Empty;

    [ObservableProperty]
    private bool _isLoadingExtensions;

    /// <summary>
    /// Every visit to the network tab re-checks secure DNS. The DNS benchmark runs only while the
    /// server list is empty and no benchmark is running, so a benchmark that returned no servers is
    /// tried again on the next visit.
    /// </summary>
    partial void OnSelectedTabIndexChanged(int value)
    {
        if (value == 2) // Network
        {
            _ = CheckSecureDnsStatusAsync();
            if (DnsServers.Count == 0 && !IsBenchmarkingDns)
            {
                _ = BenchmarkDnsAsync();
            }
        }
    }

    [RelayCommand]
    public async Task RefreshAllAsync()
    {
        // RunSsdTrimAsync also sets IsScanning, so a refresh requested during a trim returns at
        // once.
        if (IsScanning) return;
        try
        {
            IsScanning = true;
            StatusMessage = _localization.GetString("SystemPage.StatusScanning");

            // All four tasks are started before any is awaited, so they run at the same time. A
            // loader whose own flag is already set returns immediately, and its collection keeps
            // its existing contents.
            var featuresTask = LoadWindowsFeaturesAsync();
            var drivesTask = LoadDrivesAsync();
            var driversTask = LoadDriversListAsync();
            var extensionsTask = LoadExtensionsAsync();

            // Each loader catches its own exceptions and writes them to StatusMessage. The
            // completion text on the next line is therefore still reached after a partial failure,
            // and it replaces that failure text.
            await Task.WhenAll(featuresTask, drivesTask, driversTask, extensionsTask);
            // Only drives, drivers and WindowsFeatures are counted; panels, WindowsFixes and
            // extensions are not in the message.
            StatusMessage = _localization.Format("SystemPage.StatusRefreshComplete", Drives.Count, DriversList.Count, WindowsFeatures.Count);
        }
        catch (Exception ex)
        {
            StatusMessage = _localization.Format("SystemPage.StatusRefreshFailed", ex.Message);
        }
        finally
        {
            IsScanning = false;
        }
    }

    // --- Actions ---
    [RelayCommand]
    public async Task LoadWindowsFeaturesAsync()
    {
        if (IsLoadingFeatures) return;
        try
        {
            IsLoadingFeatures = true;
            // Every item from core lands in exactly one of the three lists below.
            var allFeatures = await _core.GetWindowsFeaturesAsync();

            // Segregate: Legacy panels and action shortcuts (button rows) go to dedicated lists
            var legacyList = new List<WindowsFeatureItem>();
            var fixesList = new List<WindowsFeatureItem>();
            var featuresList = new List<WindowsFeatureItem>();

            foreach (var f in allFeatures)
            {
                f.Localize(_localization);
                // The panel test comes first, so an item whose category contains "Panel"
                // (case-sensitive) is a legacy panel even if it is a button. For example, a
                // category "Control Panel" goes to legacy, a button with any other category goes
                // to WindowsFixes, and everything else goes to WindowsFeatures.
                if (f.Category == "Legacy Panel" || f.Category.Contains("Panel"))
                {
                    legacyList.Add(f);
                }
                else if (f.IsButton || f.Category == "Action Shortcut")
                {
                    fixesList.Add(f);
                }
                else
                {
                    featuresList.Add(f);
                }
            }

            // The lists are fully built before any bound collection changes, so an exception
            // during the loop leaves all three collections as they were.
            _legacyPanels.ReplaceItems(legacyList);
            _windowsFixes.ReplaceItems(fixesList);
            _windowsFeatures.ReplaceItems(featuresList);
        }
        catch (Exception ex)
        {
            StatusMessage = _localization.Format("SystemPage.StatusFeaturesLoadFailed", ex.Message);
        }
        finally
        {
            IsLoadingFeatures = false;
        }
    }

    [RelayCommand]
    public async Task ToggleFeatureAsync(WindowsFeatureItem? item)
    {
        if (item == null) return;
        // The requested state is the inverse of the current one, for example enabled becomes
        // false. The item changes only when core reports success; on failure its state is kept and
        // core's message is shown.
        var targetEnabled = !item.IsEnabled;
        var stateText = targetEnabled ? _localization.GetString("SystemPage.StateEnabled") : _localization.GetString("SystemPage.StateDisabled");
        StatusMessage = _localization.Format("SystemPage.StatusInvokingFeature", item.Title ?? string.Empty, stateText);

        try
        {
            var result = await _core.ToggleWindowsFeatureAsync(item.Key, targetEnabled);
            StatusMessage = result.Message;

            if (result.Success)
            {
                item.IsEnabled = targetEnabled;
                item.RefreshStatusAndAction(_localization);
            }
        }
        catch (Exception ex)
        {
            StatusMessage = _localization.Format("SystemPage.StatusFeatureFailed", ex.Message);
        }
    }

    [RelayCommand]
    public async Task LaunchLegacyPanelAsync(WindowsFeatureItem? item)
    {
        if (item == null) return;
        // The command is the first InvokeScript entry, otherwise the title, otherwise an empty
        // string. An empty command makes the local launch return false, and core then receives the
        // empty string.
        var targetCommand = item.InvokeScript.FirstOrDefault() ?? item.Title ?? string.Empty;
        var title = item.Title ?? string.Empty;
        StatusMessage = _localization.Format("SystemPage.StatusLaunching", title);

        var success = false;
        try
        {
            // Try launching from this process first
            success = LaunchLegacyPanelLocally(targetCommand);
        }
        catch (Exception) { }

        // The local launcher returns false only for a blank command; otherwise it either starts a
        // process or throws. Core is therefore reached only for a blank command or a local start
        // that threw.
        if (!success)
        {
            try
            {
                success = await _core.LaunchLegacyPanelAsync(targetCommand);
            }
            catch (Exception) { }
        }

        StatusMessage = success
            ? _localization.Format("SystemPage.StatusOpening", title)
            : _localization.Format("SystemPage.StatusOpenFailed", title);
    }

    /// <summary>
    /// Matching order is shell keywords, panel suffix, console suffix, alias table, and finally the
    /// command itself. The lower-cased copy is used only for matching; FileName and Arguments
    /// receive the trimmed text in its original case.
    /// </summary>
    private static bool LaunchLegacyPanelLocally(string command)
    {
        if (string.IsNullOrWhiteSpace(command))
            return false;

        var normalized = command.Trim().ToLowerInvariant();

        if (normalized.Contains(ShellKeywordPrimary) || normalized.Contains(ShellKeywordSecondary))
        {
            // UseShellExecute lets the operating system shell resolve the file name rather than
            // requiring a direct executable path.
            Process.Start(new ProcessStartInfo { FileName = ShellHostFileName, Arguments = ShellHostArguments, UseShellExecute = true });
            return true;
        }

        // For example, " a.PANEL-FILE " normalizes to a name ending in the panel suffix and is
        // opened by ToolTarget1 with "a.PANEL-FILE" as its argument.
        if (normalized.EndsWith(PanelFileSuffix))
        {
            Process.Start(new ProcessStartInfo { FileName = ToolTarget1, Arguments = command.Trim(), UseShellExecute = true });
            return true;
        }

        if (normalized.EndsWith(ConsoleFileSuffix))
        {
            Process.Start(new ProcessStartInfo { FileName = ConsoleHostFileName, Arguments = command.Trim(), UseShellExecute = true });
            return true;
        }

        // Known short names map to their executables
        string? executable = normalized switch
        {
            ToolAlias1 or ToolTarget1 => ToolTarget1,
            ToolAlias2 or ToolTarget2 => ToolTarget2,
            ToolAlias3 or ToolTarget3 => ToolTarget3,
            ToolAlias4 or ToolTarget4 => ToolTarget4,
            ToolAlias5 or ToolTarget5 => ToolTarget5,
            ToolAlias6 or ToolTarget6 => ToolTarget6,
            ToolAlias7 or ToolTarget7 => ToolTarget7,
            _ => null
        };

        // A true result means only that Process.Start did not throw; its return value is not
        // checked.
        Process.Start(new ProcessStartInfo { FileName = executable ?? command.Trim(), UseShellExecute = true });
        return true;
    }

    [RelayCommand]
    public async Task FixNtpTimeAsync()
    {
        // This action has no try/catch: if core throws, the syncing text stays on screen and the
        // exception goes to the command.
        StatusMessage = _localization.GetString("SystemPage.StatusSyncingNtp");
        var result = await _core.FixNtpTimeAsync();
        StatusMessage = result.Message;
    }

    [RelayCommand]
    public async Task RunSfcAsync()
    {
        // SFC, DISM and the Windows Update reset share IsRunningRepair, so only one of them runs
        // at a time, and a second request is dropped rather than queued.
        if (IsRunningRepair) return;
        try
        {
            IsRunningRepair = true;
            RepairLog = _localization.GetString("SystemPage.StatusRepairRunning");
            StatusMessage = _localization.GetString("SystemPage.StatusSfcRunning");

            var result = await _core.RunSfcAsync();
            // Core's success flag and output are appended below the running text.
            RepairLog += $"[Success: {result.Success}\n\n{result.OutputMessage}\n\n";
            StatusMessage = _localization.GetString("SystemPage.StatusSfcComplete");
        }
        catch (Exception ex)
        {
            // On an exception only the log records the error, and StatusMessage keeps the running
            // text.
            RepairLog += $"[Error]: {ex.Message}\n\n";
        }
        finally
        {
            IsRunningRepair = false;
        }
    }

    [RelayCommand]
    public async Task RunDismAsync()
    {
        if (IsRunningRepair) return;
        try
        {
            IsRunningRepair = true;
            RepairLog = _localization.GetString("SystemPage.StatusDismRunning");
            StatusMessage = _localization.GetString("SystemPage.StatusDismRunningShort");

            var result = await _core.RunDismAsync();
            // The entry has the same layout as the SFC entry, with DISM's result and output.
            RepairLog += $"[Success: {result.Success}\n\n{result.OutputMessage}\n\n";
            StatusMessage = _localization.GetString("SystemPage.StatusDismComplete");
        }
        catch (Exception ex)
        {
            RepairLog += $"[Error]: {ex.Message}\n\n";
        }
        finally
        {
            IsRunningRepair = false;
        }
    }

    [RelayCommand]
    public async Task ResetWindowsUpdateAsync()
    {
        if (IsRunningRepair) return;
        try
        {
            IsRunningRepair = true;
            RepairLog = _localization.GetString("SystemPage.StatusResetUpdateRunning");
            StatusMessage = _localization.GetString("SystemPage.StatusResetUpdateRunningShort");

            var result = await _core.ResetWindowsUpdateAsync();
            // The entry records only the output; the done text below is shown whatever
            // result.Success holds.
            RepairLog += $"[Windows Update Reset]\n{result.OutputMessage}\n\n";
            StatusMessage = _localization.GetString("SystemPage.StatusResetUpdateDone");
        }
        catch (Exception ex)
        {
            RepairLog += $"[Error]: {ex.Message}\n\n";
        }
        finally
        {
            IsRunningRepair = false;
        }
    }

    [RelayCommand]
    public async Task ExportDiagnosticReportAsync()
    {
        StatusMessage = _localization.GetString("SystemPage.StatusGeneratingDiag");

        // Save the report file to Desktop
        var desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
        // The file name uses local time to the second, so two exports within the same second
        // target the same file, which WriteAllTextAsync overwrites.
        var filePath = Path.Combine(desktopPath, $"SolviVan_Diagnostic_{DateTime.Now:yyyyMMdd_HHmmss}.md");

        try
        {
            // Call the Core Diagnostic Report Native method! A failure shows as a failed save.
            var report = await _core.GenerateDiagnosticReportAsync();
            // The markdown is written as returned, and the success dialog appears only after the
            // write completes.
            await File.WriteAllTextAsync(filePath, report.ReportMarkdown);
            StatusMessage = _localization.Format("SystemPage.StatusDiagSaved", Path.GetFileName(filePath));

            // Show success alert
            await _dialogs.ShowAlertAsync(
                _localization.GetString("SystemPage.DiagSuccessTitle"),
                _localization.Format("SystemPage.DiagSuccessMessage", filePath),
                _localization.GetString("SystemPage.DiagSuccessButton"),
                null,
                ConfirmSeverity.Info,
                "\uE1A0" // Document
            );
        }
        catch (Exception ex)
        {
            // This catches failures in generating the report, writing the file or showing the
            // dialog alike.
            StatusMessage = _localization.Format("SystemPage.StatusDiagSaveFailed", ex.Message);
        }
    }

    [RelayCommand]
    public async Task SetSecurityUpdatesOnlyAsync()
    {
        // There is no try/catch here, so an exception from core leaves the previous status in
        // place.
        var success = await _core.SetSecurityUpdatesOnlyAsync();
        StatusMessage = success
            ? _localization.GetString("SystemPage.StatusSecurityOnlyEnabled")
            : _localization.GetString("SystemPage.StatusSecurityOnlyFailed");
    }

    // --- Hardware Tab Actions ---
    [RelayCommand]
    public async Task LoadDrivesAsync()
    {
        if (IsLoadingDrives) return;
        try
        {
            IsLoadingDrives = true;
            var results = await _core.GetDiskHealthAsync();
            // A failed load leaves the previous drive list in place and reports only the status
            // message.
            _drives.ReplaceItems(results);
        }
        catch (Exception ex)
        {
            StatusMessage = _localization.Format("SystemPage.StatusDrivesListFailed", ex.Message);
        }
        finally
        {
            IsLoadingDrives = false;
        }
    }

    [RelayCommand]
    public async Task LoadDriversListAsync()
    {
        if (IsLoadingDrivers) return;
        try
        {
            IsLoadingDrivers = true;
            var results = await _core.ListOemDriversAsync();
            _driversList.ReplaceItems(results);
        }
        catch (Exception ex)
        {
            StatusMessage = _localization.Format("SystemPage.StatusDriversListFailed", ex.Message);
        }
        finally
        {
            IsLoadingDrivers = false;
        }
    }

    [RelayCommand]
    public async Task ExportDriversAsync()
    {
        var desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
        // The backup folder is named with a local timestamp to the second, under the desktop.
        // ExportDriversAsync does not catch exceptions from core.
        var backupPath = Path.Combine(desktopPath, $"Drivers_Backup_{DateTime.Now:yyyyMMdd_HHmmss}");
        StatusMessage = _localization.Format("SystemPage.StatusExportingDrivers", backupPath);

        var res = await _core.ExportAllDriversAsync(backupPath);
        StatusMessage = res.Message;
    }

    [RelayCommand]
    public async Task RunSsdTrimAsync(DiskDriveInfo? drive)
    {
        // Use the drive letter from DeviceId when it starts with one
        var driveLetter = 'C';
        // When no drive is given, or neither lookup finds a letter, the trim targets 'C'.
        if (drive is not null)
        {
            // For example, a DeviceId of "d:" gives 'D'. A DeviceId whose first character is not a
            // letter, such as "0", falls back to the size lookup.
            if (!string.IsNullOrWhiteSpace(drive.DeviceId) && char.IsLetter(drive.DeviceId[0]))
                driveLetter = char.ToUpperInvariant(drive.DeviceId[0]);
            else
            {
                // Fall back to matching by size in Windows volumes
                try
                {
                    // TotalSize in bytes is divided by 1024^3 using integer division, and a volume
                    // matches when the whole-GiB difference from SizeGb is at most 2. For example,
                    // a 476 GiB volume matches a SizeGb of 477. The first ready volume in
                    // DriveInfo order wins, so two volumes of similar size resolve to the one
                    // listed first.
                    var vol = DriveInfo.GetDrives()
                        .FirstOrDefault(d => d.IsReady && Math.Abs(d.TotalSize / (1024L * 1024 * 1024) - (long)drive.SizeGb) <= 2);
                    if (vol is not null && !string.IsNullOrEmpty(vol.Name) && char.IsLetter(vol.Name[0]))
                        driveLetter = char.ToUpperInvariant(vol.Name[0]);
                }
                catch { }
            }
        }

        StatusMessage = _localization.Format("SystemPage.StatusTrimStarted", driveLetter);
        // IsScanning is set without checking whether it is already true, and while it stays true
        // RefreshAllAsync is blocked.
        IsScanning = true;

        try
        {
            var res = await _core.RunSsdTrimAsync(driveLetter);

            // Auto-clear after 4 s
            StatusMessage = _localization.GetString("SystemPage.StatusReady");
            // Clears the ready text after the default 4000 ms unless another message replaces it
            // first.
            ClearStatusAfterDelay();

            var title = res.Success
                ? _localization.Format("SystemPage.TrimSuccessTitle", driveLetter)
                : _localization.Format("SystemPage.TrimFailTitle", driveLetter);

            // Success and failure differ in title, button text, severity and glyph; core's message
            // is the body in both cases.
            await _dialogs.ShowAlertAsync(
                title,
                res.Message,
                null,
                res.Success ? _localization.GetString("SystemPage.TrimSuccessButton") : _localization.GetString("SystemPage.ErrorTitle"),
                res.Success ? ConfirmSeverity.Info : ConfirmSeverity.Critical,
                res.Success ? "\uE961" : "\uE106" // Params / Error
            );
        }
        catch (Exception ex)
        {
            // The ready text is restored here without a delayed clear.
            StatusMessage = _localization.GetString("SystemPage.StatusReady");

            await _dialogs.ShowAlertAsync(
                _localization.Format("SystemPage.TrimFailTitle", driveLetter),
                ex.Message,
                null,
                _localization.GetString("SystemPage.ErrorTitle"),
                ConfirmSeverity.Critical,
                "\uE106" // Error
            );
        }
        finally
        {
            IsScanning = false;
        }
    }

    [RelayCommand]
    public async Task RunDiskBenchmarkAsync()
    {
        if (IsRunningBenchmark) return;
        try
        {
            IsRunningBenchmark = true;
            StatusMessage = _localization.GetString("SystemPage.StatusBenchmarkStarted");

            // The benchmark always receives 'C' and 128, whatever drive is selected in the list.
            var res = await _core.RunDiskBenchmarkAsync('C', 128);
            BenchmarkResult = res;
            // If the benchmark throws, BenchmarkResult keeps the previous run's value.
            StatusMessage = BenchmarkResult.Message;
        }
        catch (Exception ex)
        {
            StatusMessage = _localization.Format("SystemPage.StatusBenchmarkFailed", ex.Message);
        }
        finally
        {
            IsRunningBenchmark = false;
        }
    }

    // --- Network & Privacy Tab Actions ---
    [RelayCommand]
    public void NavigateToDns()
    {
        _navigation.Navigate(NavigationDestination.Dns);
    }

    /// <summary>
    /// This method is not a command; it runs from the constructor and on every visit to the network
    /// tab. All exceptions are dropped, so IsSecureDnsActive keeps its last value (false at start),
    /// which leaves ApplyDnsCommand enabled.
    /// </summary>
    public async Task CheckSecureDnsStatusAsync()
    {
        try
        {
            var status = await _core.GetSecureDnsStatusAsync();
            _dispatcher.ExecuteOnUIThread(() =>
            {
                // Assigning on the UI thread also raises ApplyDnsCommand's CanExecuteChanged
                // there.
                IsSecureDnsActive = status.IsEnabled;
            });
        }
        catch { }
    }

    [RelayCommand]
    public async Task BenchmarkDnsAsync()
    {
        if (IsBenchmarkingDns) return;
        // The flag is set on the calling thread but cleared through the dispatcher in the finally
        // block. It stays set until that queued action runs, so a second benchmark cannot start
        // before then.
        IsBenchmarkingDns = true;
        StatusMessage = _localization.GetString("SystemPage.StatusDnsBench");
        try
        {
            var results = await _core.BenchmarkDnsAsync();
            _dispatcher.ExecuteOnUIThread(() =>
            {
                _dnsServers.ReplaceItems(results.Servers);
                // An empty FastestDns tells OnLanguageChanged not to restore the fastest-server
                // text.
                FastestDns = results.FastestServer ?? string.Empty;
                if (!string.IsNullOrEmpty(results.FastestServer))
                {
                    StatusMessage = _localization.Format("SystemPage.StatusFastestDns", results.FastestServer);
                }
                else
                {
                    StatusMessage = _localization.GetString("SystemPage.StatusReady");
                }
            });
        }
        catch (Exception ex)
        {
            _dispatcher.ExecuteOnUIThread(() =>
            {
                StatusMessage = _localization.Format("SystemPage.StatusDnsFailed", ex.Message);
            });
        }
        finally
        {
            _dispatcher.ExecuteOnUIThread(() =>
            {
                IsBenchmarkingDns = false;
            });
        }
    }

    [RelayCommand(CanExecute = nameof(CanApplyDns))]
    public async Task ApplyDnsAsync(DnsServerInfo? server)
    {
        if (server is null) return;

        // This repeats the CanExecute rule, so a direct call while secure DNS is on returns
        // without a dialog or any change.
        if (IsSecureDnsActive)
        {
            return;
        }

        var confirmed = await _dialogs.ConfirmAsync(
            _localization.GetString("SystemPage.SetDnsTitle"),
            _localization.Format("SystemPage.SetDnsMessage", server.Name, server.PrimaryIp),
            _localization.GetString("SystemPage.ApplyButton"),
            _localization.GetString("SystemPage.CancelButton"),
            server.Name,
            _localization.GetString("SystemPage.SetDnsAlert"),
            ConfirmSeverity.Warning,
            null,
            "\uE774"); // Globe

        // On cancel nothing changes, not even the status.
        if (!confirmed) return;

        StatusMessage = _localization.Format("SystemPage.StatusApplyingDns", server.Name);
        try
        {
            // Both addresses go to core, although the confirmation text names only the primary
            // one.
            var success = await _core.ApplyDnsAsync(server.PrimaryIp, server.SecondaryIp);
            if (success)
            {
                StatusMessage = _localization.Format("SystemPage.StatusDnsApplied", server.Name);
                // The applied text is cleared after 4000 ms unless something else replaces it.
                ClearStatusAfterDelay();
            }
            else
            {
                StatusMessage = string.Empty; // Clear it! Otherwise, it sticks forever.
                await _dialogs.ShowAlertAsync(
                    _localization.GetString("SystemPage.ErrorTitle"),
                    _localization.GetString("SystemPage.DnsFailedMessage"),
                    null,
                    null);
            }
        }
        catch (Exception ex)
        {
            StatusMessage = string.Empty; // Clear it! Otherwise, it sticks forever.
            await _dialogs.ShowAlertAsync(_localization.GetString("SystemPage.ErrorTitle"), ex.Message, null, null);
        }
    }

    [RelayCommand]
    public async Task OptimizeTcpAsync()
    {
        StatusMessage = _localization.GetString("SystemPage.StatusOptimizingTcp");

        try
        {
            // A false result and an exception both clear the status and end in a dialog instead of
            // a lingering message.
            var success = await _core.OptimizeTcpAsync();
            if (success)
            {
                StatusMessage = _localization.GetString("SystemPage.StatusTcpOptimized");
                ClearStatusAfterDelay();
            }
            else
            {
                StatusMessage = string.Empty;
                var errorTitle = _localization.GetString("SystemPage.ErrorTitle");
                await _dialogs.ShowAlertAsync(errorTitle, _localization.GetString("SystemPage.TcpOptFailedMessage"), null, null);
            }
        }
        catch (Exception ex)
        {
            // Native engine or license error — show actionable message
            StatusMessage = string.Empty;

            // The check is a case-insensitive substring match, so any message containing those
            // letters, for instance one with the word "process", takes the license path. All other
            // exceptions show the generic failure text rather than ex.Message.
            if (ex.Message.Contains("PRO", StringComparison.OrdinalIgnoreCase) ||
                ex.Message.Contains("license", StringComparison.OrdinalIgnoreCase))
            {
                var title = _localization.GetString("SystemPage.TcpOptProTitle");
                await _dialogs.ShowLicenseRequiredAsync(title, null);
            }
            else
            {
                var title = _localization.GetString("SystemPage.ErrorTitle");
                await _dialogs.ShowAlertAsync(title, _localization.GetString("SystemPage.TcpOptFailedMessage"), null, null);
            }
        }
    }

    [RelayCommand]
    public async Task LoadExtensionsAsync()
    {
        if (IsLoadingExtensions) return;
        try
        {
            IsLoadingExtensions = true;
            var exts = await _core.ScanBrowserExtensionsAsync();
            // The list is replaced as a whole; extensions removed later are taken out one by one
            // in RemoveExtensionAsync.
            _extensions.ReplaceItems(exts);
        }
        catch (Exception ex)
        {
            StatusMessage = _localization.Format("SystemPage.StatusExtListFailed", ex.Message);
        }
        finally
        {
            IsLoadingExtensions = false;
        }
    }

    [RelayCommand]
    public async Task RemoveExtensionAsync(BrowserExtensionInfo? ext)
    {
        if (ext == null) return;

        // The dialog uses Critical severity, and nothing is removed unless the user confirms.
        var confirmed = await _dialogs.ConfirmAsync(
            _localization.GetString("SystemPage.RemoveExtTitle"),
            _localization.Format("SystemPage.RemoveExtMessage", ext.Name, ext.Browser),
            _localization.GetString("SystemPage.RemoveExtButton"),
            _localization.GetString("SystemPage.CancelButton"),
            ext.Name,
            _localization.GetString("SystemPage.RemoveExtAlert"),
            ConfirmSeverity.Critical,
            null,
            UI.Models.AppGlyph.Delete);

        if (!confirmed) return;

        // Core identifies the extension by its Path. The item leaves the list only on a true
        // result, and an exception from core is not caught here.
        if (await _core.RemoveBrowserExtensionAsync(ext.Path))
        {
            Extensions.Remove(ext);
            StatusMessage = _localization.Format("SystemPage.StatusExtRemoved", ext.Name);
        }
        else
        {
            StatusMessage = _localization.Format("SystemPage.StatusExtRemoveFailed", ext.Name);
        }
    }

    [RelayCommand]
    public async Task PickFileAsync()
    {
        // PickFileAsync and PickFolderAsync share FileToShredPath, and a blank result such as a
        // cancelled picker keeps the previous selection.
        var path = await _filePicker.PickFileAsync();
        if (!string.IsNullOrWhiteSpace(path))
        {
            FileToShredPath = path;
        }
    }

    [RelayCommand]
    public async Task PickFolderAsync()
    {
        var path = await _filePicker.PickFolderAsync();
        if (!string.IsNullOrWhiteSpace(path))
        {
            FileToShredPath = path;
        }
    }

    [RelayCommand]
    public async Task ShredFileAsync()
    {
        // The path is trimmed before use, and a blank path and a path that does not exist produce
        // the same prompt.
        var target = FileToShredPath?.Trim();
        if (string.IsNullOrWhiteSpace(target))
        {
            StatusMessage = _localization.GetString("SystemPage.PickFileFirst");
            return;
        }

        // Existence is checked before the dialog so the message can say file or folder; the folder
        // check is tested first.
        var isFolder = Directory.Exists(target);
        var isFile = File.Exists(target);

        if (!isFolder && !isFile)
        {
            StatusMessage = _localization.GetString("SystemPage.PickFileFirst");
            return;
        }

        var message = isFolder
            ? _localization.Format("SystemPage.ShredFolderMessage", target)
            : _localization.Format("SystemPage.ShredFileMessage", target);

        var confirmed = await _dialogs.ConfirmAsync(
            _localization.GetString("SystemPage.ShredTitle"),
            message,
            _localization.GetString("SystemPage.ShredButton"),
            _localization.GetString("SystemPage.CancelButton"),
            target,
            _localization.GetString("SystemPage.ShredAlert"),
            ConfirmSeverity.Critical,
            _localization.GetString("SystemPage.ShredExtra"),
            UI.Models.AppGlyph.Delete);

        // If the user cancels, the selection and the status stay as they were.
        if (!confirmed) return;

        StatusMessage = _localization.GetString("SystemPage.StatusShreddingStarted");
        // The 3 is passed to core as a fixed argument for every shred. The path is cleared only
        // after success, so a failed target stays selected for a retry.
        // A shred that throws, e.g. on a locked target, is a failed shred.
        bool success;
        try { success = await _core.ShredFileAsync(target, 3); }
        catch (Exception) { success = false; }
        if (success)
        {
            StatusMessage = _localization.GetString("SystemPage.StatusShredCompleted");
            // Clearing the path here means the next shred needs a new pick.
            FileToShredPath = string.Empty;
        }
        else
        {
            StatusMessage = _localization.GetString("SystemPage.StatusShredFailed");
        }
    }

    // Dispose resources
    public void Dispose()
    {
        // Only the language subscription is released; running tasks and pending delayed clears
        // carry on.
        _localization.LanguageChanged -= OnLanguageChanged;
    }
}
