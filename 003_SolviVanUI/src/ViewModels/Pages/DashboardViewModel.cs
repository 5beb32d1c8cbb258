/*
 * Drives the dashboard page: it polls system metrics once a second, runs a four-stage scan (junk
 * cleaner, tweaks, RAM snapshot, software updates) through ICoreService, and then applies whatever
 * the user left selected. Scan results land in three observable collections. Their child items
 * raise PropertyChanged back into this class, and the Recalculate helpers fold those selections
 * into tri-state group boxes and one select-all box. The _suppressChildEvents flag is shared by
 * the setters and handlers, so a change pushed down from a group box does not bounce back up once
 * per child. CurrentState moves from Idle through Scanning to Completed, then through Applying to
 * Finished, and IsBusy blocks a new scan or apply while one is running.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SolviVan.UI.Native.Models;
using SolviVan.UI.Models;
using SolviVan.UI.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SolviVan.UI.ViewModels.Pages;

public sealed partial class DashboardViewModel : ObservableObject, IDisposable
{
    private readonly IDispatcherService _dispatcher;
    private readonly ICoreService _core;
    private readonly ILocalizationService _localization;
    private readonly IPageLoadingPolicyService _loadingPolicy;
    private readonly IDialogService _dialogs;
    /// <summary>
    /// True while a metrics fetch is in flight. RefreshMetricsAsync uses it to drop a timer tick or
    /// command call that arrives before the previous fetch has returned.
    /// </summary>
    private bool _isRefreshingMetrics;
    /// <summary>
    /// Cancellation source of the current scan. It is disposed and replaced at the start of each
    /// scan and cancelled by CancelScan; the apply step does not use it.
    /// </summary>
    private CancellationTokenSource? _scanCts;
    /// <summary>
    /// Set only while ApplyAiSelectionToCleanCategories rewrites item selections.
    /// OnCleanItemPropertyChanged then skips its per-item recalculation, and the method
    /// recalculates once at the end.
    /// </summary>
    private bool _isApplyingAiSelection;
    /// <summary>
    /// Re-entrancy guard shared by the group setters, IsSelectAll and the child handlers. While it
    /// is true, group setters only store and announce their value, and child PropertyChanged
    /// handlers return at once. Nested Recalculate helpers save and restore the old value rather
    /// than clearing it, so an outer guard stays in force.
    /// </summary>
    private bool _suppressChildEvents;

    /// <summary>
    /// One metrics object kept for the view model's life; the field is readonly, so polls call
    /// UpdateFrom on it instead of replacing it, and bindings to Metrics and Disks keep the same
    /// instance.
    /// </summary>
    private readonly SystemMetrics _metrics = new();

    public SystemMetrics Metrics => _metrics;
    /// <summary>
    /// These pass-throughs read from Metrics but raise no change events of their own.
    /// RefreshMetricsAsync and the scan's RAM stage raise them by name after each update.
    /// </summary>
    public string FormattedCpuPercent => Metrics.FormattedCpuPercent;
    public float CpuUsagePercent => Metrics.CpuUsagePercent;
    public string CpuName => Metrics.CpuName;
    public string FormattedRamPercent => Metrics.FormattedRamPercent;
    public float RamUsagePercent => Metrics.RamUsagePercent;
    public string FormattedUsedRam => Metrics.FormattedUsedRam;
    public string FormattedTotalRam => Metrics.FormattedTotalRam;
    public string FormattedFreeRam => SolviVan.UI.Native.Models.CleanItem.FormatBytes(Metrics.FreeRamBytes);
    public string OsVersion => Metrics.OsVersion;
    public ObservableCollection<DiskMetric> Disks => Metrics.Disks;

    [ObservableProperty]
    private bool _isPurgingRam;

    [ObservableProperty]
    private string _statusMessage = string.Empty;

    [ObservableProperty]
    private ulong _totalFreedSessionBytes;

    /// <summary>
    /// Picks the largest binary unit the running total reaches, with one decimal in the current
    /// culture. 1,610,612,736 bytes gives 1.5 GB and 5,242,880 gives 5.0 MB; anything below 1 MiB,
    /// zero included, is shown in KB, so 500 bytes gives 0.5 KB. Nothing ties it to
    /// TotalFreedSessionBytes, so each place that adds to the total raises it explicitly.
    /// </summary>
    public string FormattedTotalFreed
    {
        get
        {
            if (TotalFreedSessionBytes >= 1024UL * 1024 * 1024)
                return $"{TotalFreedSessionBytes / (1024.0 * 1024 * 1024):F1} GB";
            if (TotalFreedSessionBytes >= 1024UL * 1024)
                return $"{TotalFreedSessionBytes / (1024.0 * 1024):F1} MB";
            return $"{TotalFreedSessionBytes / 1024.0:F1} KB";
        }
    }

    public string FormattedUptime
    {
        get
        {
            // Splits the uptime into days, hours and minutes for the localized pattern and drops
            // the seconds: 93,784 seconds becomes 1 day, 2 hours and 3 minutes.
            TimeSpan ts = TimeSpan.FromSeconds(Metrics.UptimeSeconds);
            return _localization.Format("Dashboard.Health.UptimeFormat", ts.Days, ts.Hours, ts.Minutes);
        }
    }

    [ObservableProperty]
    private DashboardScanState _currentState = DashboardScanState.Idle;

    partial void OnCurrentStateChanged(DashboardScanState value)
    {
        // Every state flag, plus IsBusy and IsNotBusy, is computed from CurrentState, so all of
        // them are re-announced whenever the state changes.
        OnPropertyChanged(nameof(IsIdle));
        OnPropertyChanged(nameof(IsScanning));
        OnPropertyChanged(nameof(IsScanComplete));
        OnPropertyChanged(nameof(IsApplying));
        OnPropertyChanged(nameof(IsFinished));
        OnPropertyChanged(nameof(IsBusy));
        OnPropertyChanged(nameof(IsNotBusy));
    }

    [ObservableProperty]
    private double _scanProgress;

    partial void OnScanProgressChanged(double value)
    {
        // The percentage text is computed from ScanProgress, so it has to be re-announced with it.
        OnPropertyChanged(nameof(ScanProgressText));
    }

    [ObservableProperty]
    private string _scanStatusText = string.Empty;

    /// <summary>
    /// Index 0 is AI mode and index 1 is manual mode, matching OnSelectedModeIndexChanged; Value
    /// mirrors IsManualMode for each option. Label and ToolTip are filled from the keys by
    /// RefreshModeOptionsLabels, and only the AI option has a tooltip key.
    /// </summary>
    public ObservableCollection<SegmentedItem> ModeOptions { get; } = new()
    {
        new SegmentedItem 
        { 
            Value = false, 
            IconGlyph = "\uE72C", 
            LabelKey = "Dashboard.Mode.Ai.Label", 
            ToolTipKey = "Dashboard.Mode.Ai.ToolTip",
            IconAnimationType = IconAnimationType.FlipSpin
        },
        new SegmentedItem 
        { 
            Value = true, 
            IconGlyph = "\uE713", 
            IconSize = 16,
            LabelKey = "Dashboard.Mode.Manual.Label",
            IconAnimationType = IconAnimationType.Tilt
        }
    };

    [ObservableProperty]
    private int _selectedModeIndex;

    partial void OnSelectedModeIndexChanged(int value)
    {
        // SelectedModeIndex and IsManualMode set each other. Each side writes only on a real
        // change, so the pair settles after one round: index 1 means manual, and any other index
        // means AI.
        IsManualMode = (value == 1);
    }

    [ObservableProperty]
    private bool _isManualMode;

    partial void OnIsManualModeChanged(bool value)
    {
        int newIndex = value ? 1 : 0;
        if (SelectedModeIndex != newIndex)
        {
            SelectedModeIndex = newIndex;
        }
        
        OnPropertyChanged(nameof(IsAiMode));

        // Switching into AI mode resets the selection. Optimizer and updates are cleared, RAM is
        // switched on, and cleaner items are reselected by IsItemEligibleForAiClean. Switching to
        // manual mode keeps the current selection.
        if (!value) // AI Mode Auto-selection logic
        {
            // Suppression keeps the group setters from pushing their values down to children and
            // keeps the child handlers quiet while several groups change at once. The master box
            // is recalculated once after the finally.
            _suppressChildEvents = true;
            try
            {
                // Clear all selections first (Optimizer, Updates)
                IsOptimizerEnabled = false;
                foreach (var tweak in ScannedTweaks)
                {
                    // Applied tweaks are left untouched here, as in every other place that changes
                    // tweak selections.
                    if (!tweak.IsApplied) tweak.IsSelected = false;
                }
                TotalTweaksCount = 0;
                // Raised explicitly so the binding refreshes even when the box was already false
                // and the setter returned without notifying.
                OnPropertyChanged(nameof(IsOptimizerEnabled));

                IsSoftwareUpdatesEnabled = false;
                foreach (var upd in ScannedUpdates) upd.IsSelected = false;
                TotalUpdatesCount = 0;
                OnPropertyChanged(nameof(IsSoftwareUpdatesEnabled));

                // RAM stays on in AI mode, cleaning selections follow the AI rule
                IsRamCleanEnabled = true;
                // Runs while _suppressChildEvents is still true. Its inner
                // RecalculateCleanerMasterSelection saves and restores that flag, so the cleaner
                // box is updated without reopening the child handlers.
                ApplyAiSelectionToCleanCategories();
            }
            finally
            {
                _suppressChildEvents = false;
            }
            RecalculateMasterSelection();
        }
    }

    public bool IsAiMode => !IsManualMode;

    [RelayCommand]
    public void SetAiMode() => IsManualMode = false;

    [RelayCommand]
    public void SetManualMode() => IsManualMode = true;

    // Feature toggles
    private bool? _isCleanerEnabled = true;
    /// <summary>
    /// Tri-state group box: true when every scanned cleaner item is selected, false when none are,
    /// null when some are. A user change pushes the new state down to every category, with null and
    /// false both deselecting, then recomputes junk totals and the master box once. Writes made
    /// while _suppressChildEvents is set, such as those from RecalculateCleanerMasterSelection,
    /// only store and announce the value.
    /// </summary>
    public bool? IsCleanerEnabled 
    { 
        get => _isCleanerEnabled; 
        set 
        {
            if (_isCleanerEnabled == value) return;
            _isCleanerEnabled = value;
            OnPropertyChanged();

            if (_suppressChildEvents) return;
            bool selectState = value == true;
            _suppressChildEvents = true;
            try
            {
                if (ScannedCleanCategories.Count > 0)
                {
                    foreach (var category in ScannedCleanCategories)
                    {
                        category.SetAllItemsSelection(selectState);
                    }
                }
                RecalculateJunkSize();
                RecalculateMasterSelection();
                OnPropertyChanged(nameof(HasIssuesFound));
                OnPropertyChanged(nameof(ScanSummaryText));
            }
            finally
            {
                _suppressChildEvents = false;
            }
        }
    }

    /// <summary>
    /// Starts false, so tweaks found by a scan start deselected unless the user turned the box on
    /// first. The setter follows the same push-down pattern as IsCleanerEnabled but skips tweaks
    /// already applied.
    /// </summary>
    private bool? _isOptimizerEnabled = false;
    public bool? IsOptimizerEnabled 
    { 
        get => _isOptimizerEnabled; 
        set 
        {
            if (_isOptimizerEnabled == value) return;
            _isOptimizerEnabled = value;
            OnPropertyChanged();

            if (_suppressChildEvents) return;
            bool selectState = value == true;
            _suppressChildEvents = true;
            try
            {
                if (ScannedTweaks.Count > 0)
                {
                    foreach (var tweak in ScannedTweaks)
                    {
                        if (!tweak.IsApplied) tweak.IsSelected = selectState;
                    }
                    // Counts only selected, unapplied tweaks, the same rule used by the scan, the
                    // tweak handler and the apply step.
                    TotalTweaksCount = ScannedTweaks.Count(t => t.IsSelected && !t.IsApplied);
                }
                RecalculateMasterSelection();
                OnPropertyChanged(nameof(HasIssuesFound));
                OnPropertyChanged(nameof(ScanSummaryText));
            }
            finally
            {
                _suppressChildEvents = false;
            }
        }
    }

    [ObservableProperty]
    private bool _isRamCleanEnabled = true;

    /// <summary>
    /// A plain bool, so RAM never makes its group partial; any toggle goes straight to the master
    /// box and the summary.
    /// </summary>
    partial void OnIsRamCleanEnabledChanged(bool value)
    {
        RecalculateMasterSelection();
        OnPropertyChanged(nameof(HasIssuesFound));
        OnPropertyChanged(nameof(ScanSummaryText));
    }

    /// <summary>
    /// Starts false like the optimizer box. The setter selects or clears every update item, with no
    /// applied-state filter.
    /// </summary>
    private bool? _isSoftwareUpdatesEnabled = false;
    public bool? IsSoftwareUpdatesEnabled 
    { 
        get => _isSoftwareUpdatesEnabled; 
        set 
        {
            if (_isSoftwareUpdatesEnabled == value) return;
            _isSoftwareUpdatesEnabled = value;
            OnPropertyChanged();

            if (_suppressChildEvents) return;
            bool selectState = value == true;
            _suppressChildEvents = true;
            try
            {
                if (ScannedUpdates.Count > 0)
                {
                    foreach (var update in ScannedUpdates) update.IsSelected = selectState;
                    TotalUpdatesCount = ScannedUpdates.Count(u => u.IsSelected);
                }
                RecalculateMasterSelection();
                OnPropertyChanged(nameof(HasIssuesFound));
                OnPropertyChanged(nameof(ScanSummaryText));
            }
            finally
            {
                _suppressChildEvents = false;
            }
        }
    }

    // Expansion States (Collapsed by default)
    [ObservableProperty]
    private bool _isCleanerExpanded;

    [ObservableProperty]
    private bool _isOptimizerExpanded;

    [ObservableProperty]
    private bool _isRamExpanded;

    [ObservableProperty]
    private bool _isUpdatesExpanded;

    // Stats
    [ObservableProperty]
    private ulong _totalJunkSizeBytes;

    [ObservableProperty]
    private int _totalJunkFilesCount;

    [ObservableProperty]
    private int _totalTweaksCount;

    [ObservableProperty]
    private int _totalUpdatesCount;

    // Dynamic Categorized Data
    public ObservableCollection<CleanCategory> ScannedCleanCategories { get; } = new();
    public ObservableCollection<TweakInfo> ScannedTweaks { get; } = new();
    public ObservableCollection<SoftwareUpdateItem> ScannedUpdates { get; } = new();

    /// <summary>
    /// These Has flags are computed, so the code raises them by name after every replace or clear
    /// of a collection.
    /// </summary>
    public bool HasScannedCleanCategories => ScannedCleanCategories.Count > 0;
    public bool HasScannedTweaks => ScannedTweaks.Count > 0;
    public bool HasScannedUpdates => ScannedUpdates.Count > 0;
    /// <summary>
    /// Math.Round uses banker's rounding by default, so 12.5 shows as 12% and 13.5 as 14%.
    /// </summary>
    public string ScanProgressText => $"{Math.Round(ScanProgress)}%";

    public bool IsIdle => CurrentState == DashboardScanState.Idle;
    public bool IsScanning => CurrentState == DashboardScanState.Scanning;
    public bool IsScanComplete => CurrentState == DashboardScanState.Completed;
    public bool IsApplying => CurrentState == DashboardScanState.Applying;
    public bool IsFinished => CurrentState == DashboardScanState.Finished;
    public bool IsBusy => IsScanning || IsApplying;
    public bool IsNotBusy => !IsBusy;

    public string FormattedJunkSize => SolviVan.UI.Native.Models.CleanItem.FormatBytes(TotalJunkSizeBytes);

    /// <summary>
    /// A group counts only if its box is not false and it has something selected, so a partial
    /// (null) cleaner box with 120 MB selected counts. The RAM toggle counts on its own, without
    /// any scan data. The summary therefore reads as optimal only when RAM is off and every other
    /// group is empty or off.
    /// </summary>
    public bool HasIssuesFound => (IsCleanerEnabled != false && TotalJunkSizeBytes > 0) || 
                                  IsRamCleanEnabled || 
                                  (IsOptimizerEnabled != false && TotalTweaksCount > 0) ||
                                  (IsSoftwareUpdatesEnabled != false && TotalUpdatesCount > 0);

    /// <summary>
    /// Lists the groups in a fixed order (cleaner size, RAM, tweak count, update count) joined by
    /// commas. With 1.2 GB of junk, RAM on and 3 tweaks, it joins three localized pieces. The
    /// conditions repeat those of HasIssuesFound, so the list is never empty once that check
    /// passes.
    /// </summary>
    public string ScanSummaryText
    {
        get
        {
            if (!HasIssuesFound) 
                return _localization.GetString("Dashboard.FoundIssues.OptimalState");

            var items = new System.Collections.Generic.List<string>();
            if (IsCleanerEnabled != false && TotalJunkSizeBytes > 0) items.Add(FormattedJunkSize);
            if (IsRamCleanEnabled) items.Add(_localization.GetString("Dashboard.FoundIssues.RamOptimize"));
            if (IsOptimizerEnabled != false && TotalTweaksCount > 0) items.Add(_localization.Format("Dashboard.FoundIssues.OptimizerCount", TotalTweaksCount));
            if (IsSoftwareUpdatesEnabled != false && TotalUpdatesCount > 0) items.Add(_localization.Format("Dashboard.FoundIssues.UpdatesCount", TotalUpdatesCount));

            return string.Join(", ", items);
        }
    }

    /// <summary>
    /// Backing field of the master box; null means the four groups disagree.
    /// </summary>
    private bool? _isSelectAll;
    /// <summary>
    /// Created in the constructor with a one-second interval and left stopped until
    /// StartMonitoring.
    /// </summary>
    private readonly IDispatcherTimer _metricsTimer;
    /// <summary>
    /// A user change sets every child in all three lists, with null and false both clearing. It
    /// recomputes the junk size and the tweak and update counts, and writes all four group boxes
    /// while suppressed, so their setters only store the value. With selectState true every group
    /// ends true, so the final recalculation keeps the master at true instead of bouncing to null.
    /// Group boxes are set even when their list is empty.
    /// </summary>
    public bool? IsSelectAll 
    { 
        get => _isSelectAll; 
        set 
        {
            if (_isSelectAll == value) return;
            _isSelectAll = value;
            OnPropertyChanged();

            if (_suppressChildEvents) return;
            bool selectState = value == true;
            _suppressChildEvents = true;
            try
            {
                if (ScannedCleanCategories.Count > 0)
                {
                    foreach (var cat in ScannedCleanCategories) cat.SetAllItemsSelection(selectState);
                    RecalculateJunkSize();
                }
                IsCleanerEnabled = selectState;

                if (ScannedTweaks.Count > 0)
                {
                    foreach (var tweak in ScannedTweaks) { if (!tweak.IsApplied) tweak.IsSelected = selectState; }
                    TotalTweaksCount = ScannedTweaks.Count(t => t.IsSelected && !t.IsApplied);
                }
                IsOptimizerEnabled = selectState;

                if (ScannedUpdates.Count > 0)
                {
                    foreach (var u in ScannedUpdates) u.IsSelected = selectState;
                    TotalUpdatesCount = ScannedUpdates.Count(u => u.IsSelected);
                }
                IsSoftwareUpdatesEnabled = selectState;

                // Last: its change handler recalculates the master box from all groups.
                IsRamCleanEnabled = selectState;

                OnPropertyChanged(nameof(HasIssuesFound));
                OnPropertyChanged(nameof(ScanSummaryText));
            }
            finally
            {
                _suppressChildEvents = false;
            }
        }
    }

    /// <summary>
    /// Only the dispatcher is checked for null. Mode labels and status texts are localized before
    /// any binding reads them. The master box starts from the default groups: cleaner on, RAM on,
    /// optimizer and updates off.
    /// </summary>
    public DashboardViewModel(
        ICoreService core,
        ILocalizationService localization,
        IPageLoadingPolicyService loadingPolicy,
        IDialogService dialogs,
        IDispatcherService dispatcher)
    {
        _core = core;
        _localization = localization;
        _loadingPolicy = loadingPolicy;
        _dialogs = dialogs;
        _dispatcher = dispatcher ?? throw new ArgumentNullException(nameof(dispatcher));
        // Unsubscribed in Dispose; while subscribed, the localization service holds a reference to
        // this view model through the handler.
        _localization.LanguageChanged += OnLanguageChanged;

        // Sync ModeOptions labels from LocalizationService
        RefreshModeOptionsLabels();

        // Apply initial localized texts
        StatusMessage = localization.GetString("Dashboard.Metrics.Status.Available");
        ScanStatusText = localization.GetString("Dashboard.Scan.WaitingText");

        RecalculateMasterSelection();

        // Configured here but not started; StartMonitoring and StopMonitoring control it.
        _metricsTimer = _dispatcher.CreateTimer();
        _metricsTimer.Interval = TimeSpan.FromSeconds(1);
        _metricsTimer.Tick += OnMetricsTimerTick;

        // Ultra preload starts a background scan right away
        if (_loadingPolicy.CurrentLevel == PagePreloadLevel.UltraPreload)
        {
            // Fire-and-forget on the thread pool. RunUltraPreloadScanAsync waits and then moves to
            // the UI thread before touching any state.
            _ = Task.Run(RunUltraPreloadScanAsync);
        }
    }

    /// <summary>
    /// A key that is null or empty leaves the current text in place. The manual option has no
    /// tooltip key, so its tooltip is never set here.
    /// </summary>
    private void RefreshModeOptionsLabels()
    {
        foreach (var option in ModeOptions)
        {
            if (!string.IsNullOrEmpty(option.LabelKey))
                option.Label = _localization.GetString(option.LabelKey);
            if (!string.IsNullOrEmpty(option.ToolTipKey))
                option.ToolTip = _localization.GetString(option.ToolTipKey);
        }
    }

    /// <summary>
    /// Re-reads every text that was stored as a finished string. Scan status is rewritten only for
    /// Idle, Completed and Finished; during Scanning or Applying, the current stage text stays
    /// until the next stage sets its own.
    /// </summary>
    private void OnLanguageChanged(object? sender, EventArgs e)
    {
        RefreshModeOptionsLabels();

        OnPropertyChanged(nameof(FormattedUptime));
        OnPropertyChanged(nameof(ScanSummaryText));
        StatusMessage = _localization.GetString(IsPurgingRam ? "Dashboard.Status.Purging" : "Dashboard.Metrics.Status.Available");
        if (CurrentState == DashboardScanState.Idle)
            ScanStatusText = _localization.GetString("Dashboard.Scan.WaitingText");
        else if (CurrentState == DashboardScanState.Completed)
            ScanStatusText = _localization.GetString("Dashboard.Scan.Completed");
        else if (CurrentState == DashboardScanState.Finished)
            ScanStatusText = _localization.GetString("Dashboard.Scan.Finished");

        // Scanned categories, their items and tweaks hold their own localized texts, so each is
        // asked to localize again.
        foreach (var cat in ScannedCleanCategories)
        {
            cat.Localize(_localization);
            foreach (var child in cat.Items)
            {
                child.Localize(_localization);
            }
        }
        foreach (var tweak in ScannedTweaks)
        {
            tweak.Localize(_localization);
        }
    }

    /// <summary>
    /// The event signature requires async void. The try/catch keeps any exception from escaping the
    /// handler, where it would be rethrown on the synchronization context.
    /// </summary>
    private async void OnMetricsTimerTick(object? sender, EventArgs e)
    {
        try
        {
            await RefreshMetricsAsync();
        }
        catch
        {
            // ignore poll errors
        }
    }

    [RelayCommand]
    public async Task RefreshMetricsAsync()
    {
        // Skips the call while another fetch is running, so with a one-second timer a slow fetch
        // does not stack up overlapping requests. The finally resets the flag on every path.
        if (_isRefreshingMetrics) return;

        _isRefreshingMetrics = true;
        try
        {
            var newMetrics = await _core.GetSystemMetricsAsync();
            // A null result, or a CPU count of zero or less, is treated as an unusable snapshot,
            // and the previous values stay on screen.
            if (newMetrics == null || newMetrics.CpuCount <= 0) return;

            _metrics.UpdateFrom(newMetrics);

            // Raised by name because these are computed pass-throughs over the updated Metrics
            // object.
            OnPropertyChanged(nameof(FormattedCpuPercent));
            OnPropertyChanged(nameof(CpuUsagePercent));
            OnPropertyChanged(nameof(CpuName));
            OnPropertyChanged(nameof(FormattedRamPercent));
            OnPropertyChanged(nameof(RamUsagePercent));
            OnPropertyChanged(nameof(FormattedUsedRam));
            OnPropertyChanged(nameof(FormattedTotalRam));
            OnPropertyChanged(nameof(FormattedFreeRam));
            OnPropertyChanged(nameof(OsVersion));
            OnPropertyChanged(nameof(Disks));
            OnPropertyChanged(nameof(FormattedUptime));
        }
        catch
        {
            // ignore poll errors
        }
        finally
        {
            _isRefreshingMetrics = false;
        }
    }

    [RelayCommand]
    public async Task PurgeRamAsync()
    {
        // A call made while a purge is running is ignored.
        if (IsPurgingRam) return;

        IsPurgingRam = true;
        StatusMessage = _localization.GetString("Dashboard.Status.Purging");

        try
        {
            var freed = await _core.PurgeRamAsync();
            TotalFreedSessionBytes += freed;
            OnPropertyChanged(nameof(FormattedTotalFreed));
            // Refreshes so the RAM figures show the freed memory. This refresh is skipped if a
            // timer poll happens to be running at that moment.
            await RefreshMetricsAsync();

            // Integer division by 1 MiB: 5,767,168 bytes gives 5 MB. Anything under 1 MiB, zero
            // included, gives 0 and selects the already-optimized message.
            ulong freedMb = freed / 1048576;
            StatusMessage = freedMb > 0
                ? _localization.Format("Dashboard.Status.PurgeComplete", freedMb)
                : _localization.GetString("Dashboard.Status.PurgeOptimized");
        }
        catch (Exception ex)
        {
            // An error whose message contains "Access denied" or "IPC", in any case, opens the
            // license dialog with a fixed localized text. Any other error opens an alert showing
            // the exception message.
            StatusMessage = string.Empty;
            // IPC bridge access denied / license check failures show styled dialogs
            if (ex.Message.Contains("Access denied", StringComparison.OrdinalIgnoreCase) ||
                ex.Message.Contains("IPC", StringComparison.OrdinalIgnoreCase))
            {
                var licMessage = _localization.GetString("License.ActivationMessage");
                await _dialogs.ShowLicenseRequiredAsync(licMessage);
            }
            else
            {
                var title = _localization.GetString("Dashboard.Status.PurgeFailed");
                await _dialogs.ShowAlertAsync(title, ex.Message);
            }
        }
        finally
        {
            IsPurgingRam = false;
        }
    }

    [RelayCommand]
    public async Task StartScanAsync()
    {
        // Scan and apply share IsBusy, so neither can start while the other runs.
        if (IsBusy) return;

        // The previous source is disposed and replaced, so CancelScan always targets the newest
        // scan.
        _scanCts?.Dispose();
        _scanCts = new CancellationTokenSource();
        var token = _scanCts.Token;

        CurrentState = DashboardScanState.Scanning;
        ScanProgress = 0;

        try
        {
            // Each of the four stages owns 25 points of progress. It runs a 10-point animated
            // lead-in while the stage starts, then the core call, then an animation from the
            // current progress up to the stage's 25-point mark.
            double currentBase = 0;

             // 1. System Cleaner Scan
            token.ThrowIfCancellationRequested();
            ScanStatusText = _localization.GetString("Dashboard.Scan.StatusTextCleaner");
            await AnimateScanAsync(currentBase, currentBase + 10, 250, token);
            
            ScanResult result;
            try
            {
                // The core call takes no token, so cancellation is seen only at the checks and
                // animation delays around it. Cancellation is rethrown, and any other failure
                // becomes an empty result so the remaining stages still run.
                result = await _core.ScanCleanerAsync();
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception)
            {
                result = new ScanResult();
            }

            token.ThrowIfCancellationRequested();

            // Populate categorized scan blocks
            var loadedCategories = new System.Collections.Generic.List<CleanCategory>();
            // Items are localized and, in AI mode, preselected before their handler is attached,
            // so seeding them fires no recalculation. Each category also derives its own state
            // from its items before its handler is attached.
            foreach (var category in result.Categories)
            {
                category.Localize(_localization);
                foreach (var child in category.Items)
                {
                    child.Localize(_localization);

                    if (IsAiMode)
                    {
                        child.IsSelected = IsItemEligibleForAiClean(child);
                    }

                    // Items and categories share one handler, which reacts to IsSelected on either
                    // of them.
                    child.PropertyChanged += OnCleanItemPropertyChanged;
                }

                category.UpdateSelectionFromChildren();
                category.PropertyChanged += OnCleanItemPropertyChanged;
                loadedCategories.Add(category);
            }

            SolviVan.UI.Utils.ObservableCollectionExtensions.ReplaceItems(ScannedCleanCategories, loadedCategories);
            OnPropertyChanged(nameof(HasScannedCleanCategories));

            // The cleaner box and junk totals are computed once, after all items are in the
            // collection.
            RecalculateCleanerMasterSelection();
            RecalculateJunkSize();

            // Continues from the current progress, so after the lead-in this runs from 10 to 25 in
            // steps of 1.5.
            await AnimateScanAsync(ScanProgress, currentBase + 25, 250, token);
            currentBase += 25;

            // 2. Optimizer Scan
            token.ThrowIfCancellationRequested();
            ScanStatusText = _localization.GetString("Dashboard.Scan.StatusTextOptimizer");
            await AnimateScanAsync(currentBase, currentBase + 10, 250, token);
            
            System.Collections.Generic.List<TweakInfo> rawTweaks;
            try
            {
                rawTweaks = await _core.GetTweaksListAsync();
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception)
            {
                rawTweaks = new System.Collections.Generic.List<TweakInfo>();
            }

            token.ThrowIfCancellationRequested();

            // Filter out already applied tweaks so they don't clutter the scanner results
            var unappliedTweaks = rawTweaks.Where(t => !t.IsApplied).ToList();
            
            // Tweaks start selected only if the optimizer box is exactly true. A partial (null)
            // box left from an earlier scan seeds them all as deselected.
            bool initialOptimizerState = IsOptimizerEnabled == true;
            foreach (var tweak in unappliedTweaks)
            {
                tweak.Localize(_localization);
                tweak.IsSelected = initialOptimizerState;
                tweak.PropertyChanged += OnTweakPropertyChanged;
            }
            
            SolviVan.UI.Utils.ObservableCollectionExtensions.ReplaceItems(ScannedTweaks, unappliedTweaks);
            OnPropertyChanged(nameof(HasScannedTweaks));

            // Derives the optimizer box from the new list. The count is then set separately,
            // because RecalculateTweaksSelection only updates boxes.
            RecalculateTweaksSelection();
            TotalTweaksCount = ScannedTweaks.Count(t => t.IsSelected && !t.IsApplied);

            await AnimateScanAsync(ScanProgress, currentBase + 25, 250, token);
            currentBase += 25;

            // 3. RAM Cleaner Snapshot Scan
            token.ThrowIfCancellationRequested();
            ScanStatusText = _localization.GetString("Dashboard.Scan.StatusTextRam");
            await AnimateScanAsync(currentBase, currentBase + 10, 200, token);
            
            try
            {
                // Refreshes only the figures this stage shows; the other pass-throughs wait for
                // the next timer poll. A failure here is ignored, but cancellation still ends the
                // scan.
                var freshMetrics = await _core.GetSystemMetricsAsync();

                if (freshMetrics != null && freshMetrics.CpuCount > 0)
                {
                    _metrics.UpdateFrom(freshMetrics);
                    OnPropertyChanged(nameof(FormattedCpuPercent));
                    OnPropertyChanged(nameof(FormattedRamPercent));
                    OnPropertyChanged(nameof(FormattedFreeRam));
                }
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception)
            {
                // metrics snapshot is optional during the scan
            }

            await AnimateScanAsync(ScanProgress, currentBase + 25, 200, token);
            currentBase += 25;

            // 4. Windows Software Updates Scan
            token.ThrowIfCancellationRequested();
            ScanStatusText = _localization.GetString("Dashboard.Scan.StatusTextUpdates");
            await AnimateScanAsync(currentBase, currentBase + 10, 250, token);

            List<SoftwareUpdateItem> rawUpdates;
            try
            {
                rawUpdates = await _core.CheckSoftwareUpdatesAsync();
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception)
            {
                rawUpdates = new List<SoftwareUpdateItem>();
            }

            token.ThrowIfCancellationRequested();

            // Update items are not localized here. Their selection is seeded from the updates box
            // in the same way as tweaks.
            bool initialUpdatesState = IsSoftwareUpdatesEnabled == true;
            foreach (var upd in rawUpdates)
            {
                upd.IsSelected = initialUpdatesState;
                upd.PropertyChanged += OnUpdatesPropertyChanged;
            }
            
            SolviVan.UI.Utils.ObservableCollectionExtensions.ReplaceItems(ScannedUpdates, rawUpdates);
            OnPropertyChanged(nameof(HasScannedUpdates));

            RecalculateUpdatesSelection();
            TotalUpdatesCount = ScannedUpdates.Count(u => u.IsSelected);

            // The last stage animates from its lead-in position straight to 100, and 100 is then
            // set explicitly so the bar lands exactly on the end.
            await AnimateScanAsync(ScanProgress, 100, 250, token);
            ScanProgress = 100;

            // Completed makes the apply step available. The master box and summary are refreshed
            // once for all four groups.
            CurrentState = DashboardScanState.Completed;
            ScanStatusText = _localization.GetString("Dashboard.Scan.Completed");
            RecalculateMasterSelection();
            OnPropertyChanged(nameof(HasIssuesFound));
            OnPropertyChanged(nameof(ScanSummaryText));
        }
        catch (OperationCanceledException)
        {
            // Cancellation from a token check or from Task.Delay lands here and returns the page
            // to Idle with zero progress. Collections filled by earlier stages remain as they are.
            CurrentState = DashboardScanState.Idle;
            ScanProgress = 0;
            ScanStatusText = _localization.GetString("Dashboard.Scan.WaitingText");
        }
        catch (Exception ex)
        {
            // Any other failure also returns to Idle, with the exception message placed in the
            // status text.
            CurrentState = DashboardScanState.Idle;
            ScanProgress = 0;
            ScanStatusText = _localization.Format("Dashboard.Scan.ErrorText", ex.Message);
        }
    }

    /// <summary>
    /// Moves progress in ten equal steps capped at 100, pausing totalMs/10 but at least 10 ms per
    /// step. From 0 to 10 over 250 ms, it sets 1, 2 and so on up to 10 with 25 ms pauses. When end
    /// is below start, the steps go down.
    /// </summary>
    private async Task AnimateScanAsync(double start, double end, int totalMs, CancellationToken ct)
    {
        // Spread the given total time over a fixed number of steps
        int stepCount = 10;
        // Below 100 ms total, the 10 ms floor makes the run longer than asked: 50 ms still waits
        // ten times 10 ms.
        int stepDelay = Math.Max(10, totalMs / stepCount);
        double increment = (end - start) / stepCount;

        for (int i = 1; i <= stepCount; i++)
        {
            ct.ThrowIfCancellationRequested();
            ScanProgress = Math.Min(100, start + (increment * i));
            await Task.Delay(stepDelay, ct);
        }
    }

    [RelayCommand]
    public void CancelScan()
    {
        // Only signals the token. The running scan notices at its next check or delay and resets
        // itself to Idle.
        _scanCts?.Cancel();
    }

    [RelayCommand]
    public async Task ApplyFixesAsync()
    {
        // Runs every group whose box is not false, so partially selected groups are applied too,
        // using whatever is selected in them.
        if (IsBusy) return;

        CurrentState = DashboardScanState.Applying;
        ScanProgress = 0;

        try
        {
             bool runCleaner = IsCleanerEnabled != false;
             bool runOptimizer = IsOptimizerEnabled != false;
             bool runRam = IsRamCleanEnabled;
             bool runUpdates = IsSoftwareUpdatesEnabled != false;

             // Progress is shared equally among the active groups; with three active, each adds
             // 33.33, and the end is pinned to 100. With none active, the page goes straight to
             // Finished.
             int activeCount = (runCleaner ? 1 : 0) + (runOptimizer ? 1 : 0) + (runRam ? 1 : 0) + (runUpdates ? 1 : 0);
             if (activeCount == 0)
             {
                 CurrentState = DashboardScanState.Finished;
                 ScanStatusText = _localization.GetString("Dashboard.Scan.Finished");
                 return;
             }

             double progressPerFeature = 100.0 / activeCount;
             double runningProgress = 0;

             // 1. Cleaner
             if (runCleaner)
             {
                 if (ScannedCleanCategories.Count > 0)
                 {
                     ScanStatusText = _localization.GetString("Dashboard.Apply.CleaningSystem");
                     // Categories whose box is false are skipped entirely. From the rest, only
                     // selected items are sent, with ids deduplicated regardless of case.
                     var checkedIds = ScannedCleanCategories
                         .Where(c => c.IsSelected != false)
                         .SelectMany(c => c.Items)
                         .Where(i => i.IsSelected)
                         .Select(i => i.Id)
                         .Distinct(StringComparer.OrdinalIgnoreCase)
                         .ToList();

                     if (checkedIds.Count > 0)
                     {
                         var cleanReport = await _core.CleanItemsAsync(checkedIds);
                         TotalFreedSessionBytes += cleanReport.FreedBytes;
                         OnPropertyChanged(nameof(FormattedTotalFreed));
                     }

                     // Cleaner results are cleared after the attempt even when nothing was
                     // selected, so a new scan is needed to show junk again.
                     TotalJunkSizeBytes = 0;
                     TotalJunkFilesCount = 0;
                     ScannedCleanCategories.Clear();
                     OnPropertyChanged(nameof(HasScannedCleanCategories));
                     OnPropertyChanged(nameof(FormattedJunkSize));
                 }

                 runningProgress += progressPerFeature;
                 ScanProgress = runningProgress;
             }

            // 2. Optimizer
            if (runOptimizer)
            {
                if (ScannedTweaks.Count > 0)
                {
                    ScanStatusText = _localization.GetString("Dashboard.Apply.OptimizingSystem");
                    // Tweaks are applied one at a time. A tweak is marked applied only when the
                    // core reports success, and an exception on one tweak moves on to the next.
                    var selectedToApply = ScannedTweaks.Where(t => t.IsSelected && !t.IsApplied).ToList();
                    foreach (var tweak in selectedToApply)
                    {
                        try { if (await _core.ApplyTweakAsync(tweak.Id)) tweak.IsApplied = true; } catch { }
                    }
                    ScannedTweaks.Clear();
                    TotalTweaksCount = 0;
                    OnPropertyChanged(nameof(HasScannedTweaks));
                }
                runningProgress += progressPerFeature;
                ScanProgress = runningProgress;
            }

            // 3. RAM Cleaner
            if (runRam)
            {
                ScanStatusText = _localization.GetString("Dashboard.Apply.CleaningRam");
                // RAM purge errors are ignored here, unlike in PurgeRamAsync, so they do not stop
                // the update step.
                try { var freed = await _core.PurgeRamAsync(); TotalFreedSessionBytes += freed; OnPropertyChanged(nameof(FormattedTotalFreed)); await RefreshMetricsAsync(); } catch { }
                runningProgress += progressPerFeature;
                ScanProgress = runningProgress;
            }

            // 4. Windows Updates
            if (runUpdates)
            {
                if (ScannedUpdates.Count > 0)
                {
                    ScanStatusText = _localization.GetString("Dashboard.Apply.UpdatingSystem");
                    var selectedApps = ScannedUpdates.Where(u => u.IsSelected).ToList();
                    foreach (var app in selectedApps)
                    {
                        // Each selected package is updated in turn. A failing package is skipped,
                        // and the list is cleared afterwards either way.
                        try { await _core.UpdateSoftwarePackageAsync(app.Id); } catch { }
                    }
                    ScannedUpdates.Clear();
                    TotalUpdatesCount = 0;
                    OnPropertyChanged(nameof(HasScannedUpdates));
                }
                runningProgress += progressPerFeature;
                ScanProgress = runningProgress;
            }

            ScanProgress = 100;
            CurrentState = DashboardScanState.Finished;
            ScanStatusText = _localization.GetString("Dashboard.Scan.Finished");
            OnPropertyChanged(nameof(HasIssuesFound));
            OnPropertyChanged(nameof(ScanSummaryText));
        }
        catch (Exception ex)
        {
            // Only the cleaner call in this method has no local try, so its failure lands here.
            // The page returns to Completed so the user can try again, and ScanProgress keeps its
            // last value.
            CurrentState = DashboardScanState.Completed;
            ScanStatusText = _localization.Format("Dashboard.Scan.ErrorText", ex.Message);
        }
    }

    [RelayCommand]
    public void ResetScan()
    {
        // Returns to Idle without clearing the scanned lists or totals; the next scan replaces
        // them.
        CurrentState = DashboardScanState.Idle;
        ScanProgress = 0;
        ScanStatusText = _localization.GetString("Dashboard.Scan.WaitingText");
    }

    [RelayCommand]
    public void ToggleCleanerExpand() => IsCleanerExpanded = !IsCleanerExpanded;

    [RelayCommand]
    public void ToggleOptimizerExpand() => IsOptimizerExpanded = !IsOptimizerExpanded;

    [RelayCommand]
    public void ToggleRamExpand() => IsRamExpanded = !IsRamExpanded;

    [RelayCommand]
    public void ToggleUpdatesExpand() => IsUpdatesExpanded = !IsUpdatesExpanded;

    /// <summary>
    /// An item qualifies only when its risk level is Low (ignoring case and surrounding spaces), it
    /// has no warning key, and it is at least 35 MiB, or 36,700,160 bytes. A 40 MiB item with risk
    /// " low " qualifies, a 30 MiB one does not, and a null risk level never does.
    /// </summary>
    public static bool IsItemEligibleForAiClean(CleanItem item)
    {
        bool isLowRisk = string.Equals(item.RiskLevel?.Trim(), "Low", StringComparison.OrdinalIgnoreCase) && 
                         string.IsNullOrWhiteSpace(item.WarningKey);
        bool isLargeEnough = item.SizeBytes >= 35.0 * 1024.0 * 1024.0;
        return isLowRisk && isLargeEnough;
    }

    public void ApplyAiSelectionToCleanCategories()
    {
        // Does nothing before a scan has filled the categories. Otherwise each category re-derives
        // its state from its items, and the cleaner box, master box and junk totals are
        // recalculated once at the end.
        if (ScannedCleanCategories.Count == 0) return;

        _isApplyingAiSelection = true;
        try
        {
            foreach (var category in ScannedCleanCategories)
            {
                foreach (var item in category.Items)
                {
                    item.IsSelected = IsItemEligibleForAiClean(item);
                }

                category.UpdateSelectionFromChildren();
            }
        }
        finally
        {
            _isApplyingAiSelection = false;
        }

        RecalculateCleanerMasterSelection(); RecalculateJunkSize();
    }

    private void OnCleanItemPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // Skips recalculation while a bulk change is running; the code making the bulk change
        // recalculates once on its own.
        if (_isApplyingAiSelection || _suppressChildEvents) return;
        if (e.PropertyName == nameof(CleanItem.IsSelected) || e.PropertyName == nameof(CleanCategory.IsSelected))
        {
            RecalculateCleanerMasterSelection();
            RecalculateJunkSize();
        }
    }

    /// <summary>
    /// Adds up selected items only inside categories whose box is not false. A partial category
    /// with a selected 100 MB item and an unselected 50 MB item adds 100 MB. It then refreshes the
    /// formatted size, the issues flag and the summary.
    /// </summary>
    private void RecalculateJunkSize()
    {
        ulong totalBytes = 0;
        int totalFiles = 0;
        foreach (var cat in ScannedCleanCategories)
        {
            if (cat.IsSelected != false)
            {
                foreach (var item in cat.Items)
                {
                    if (item.IsSelected)
                    {
                        totalBytes += item.SizeBytes;
                        totalFiles += item.FileCount;
                    }
                }
            }
        }
        TotalJunkSizeBytes = totalBytes;
        TotalJunkFilesCount = totalFiles;
        OnPropertyChanged(nameof(FormattedJunkSize));
        OnPropertyChanged(nameof(HasIssuesFound));
        OnPropertyChanged(nameof(ScanSummaryText));
    }

    private void OnTweakPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // Ignored while suppressed. Otherwise it re-derives the optimizer box, then the count,
        // from the current list.
        if (_suppressChildEvents) return;
        if (e.PropertyName == nameof(TweakInfo.IsSelected))
        {
            RecalculateTweaksSelection();
            TotalTweaksCount = ScannedTweaks.Count(t => t.IsSelected && !t.IsApplied);
            OnPropertyChanged(nameof(HasIssuesFound));
            OnPropertyChanged(nameof(ScanSummaryText));
        }
    }

    private void OnUpdatesPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // Ignored while suppressed. Otherwise it re-derives the updates box and count whenever an
        // update's selection changes.
        if (_suppressChildEvents) return;
        if (e.PropertyName == nameof(SoftwareUpdateItem.IsSelected))
        {
            RecalculateUpdatesSelection();
            TotalUpdatesCount = ScannedUpdates.Count(u => u.IsSelected);
            OnPropertyChanged(nameof(HasIssuesFound));
            OnPropertyChanged(nameof(ScanSummaryText));
        }
    }

    /// <summary>
    /// Counts items across every category regardless of the category box, unlike
    /// RecalculateJunkSize. Three of five items selected gives null, none gives false, and all five
    /// give true. An empty list leaves both the cleaner box and the master box untouched.
    /// </summary>
    private void RecalculateCleanerMasterSelection()
    {
        if (ScannedCleanCategories.Count == 0) return;
        int total = 0;
        int checkedCount = 0;
        foreach (var cat in ScannedCleanCategories)
        {
            foreach (var item in cat.Items)
            {
                total++;
                if (item.IsSelected) checkedCount++;
            }
        }

        bool? newState = total == 0 ? false : (checkedCount == 0 ? false : (checkedCount == total ? true : (bool?)null));
        if (IsCleanerEnabled != newState)
        {
            // Writes the box under suppression so the setter does not push the derived value back
            // down to the items. The previous flag value is then restored, so an outer guard
            // survives.
            bool wasSuppressing = _suppressChildEvents;
            _suppressChildEvents = true;
            try { IsCleanerEnabled = newState; }
            finally { _suppressChildEvents = wasSuppressing; }
        }
        RecalculateMasterSelection();
    }

    private void RecalculateTweaksSelection()
    {
        // Unlike the cleaner version, this returns without doing anything while suppression is on
        // or the list is empty.
        if (ScannedTweaks.Count == 0 || _suppressChildEvents) return;
        // Applied tweaks are left out of the ratio; if every tweak is applied, the box becomes
        // false.
        var list = ScannedTweaks.Where(t => !t.IsApplied).ToList();
        if (list.Count == 0)
        {
            if (IsOptimizerEnabled != false)
            {
                bool wasSuppressing = _suppressChildEvents;
                _suppressChildEvents = true;
                try { IsOptimizerEnabled = false; }
                finally { _suppressChildEvents = wasSuppressing; }
            }
            RecalculateMasterSelection();
            return;
        }

        int checkedCount = list.Count(t => t.IsSelected);
        bool? newState = checkedCount == 0 ? false : (checkedCount == list.Count ? true : (bool?)null);
        if (IsOptimizerEnabled != newState)
        {
            bool wasSuppressing = _suppressChildEvents;
            _suppressChildEvents = true;
            try { IsOptimizerEnabled = newState; }
            finally { _suppressChildEvents = wasSuppressing; }
        }
        RecalculateMasterSelection();
    }

    private void RecalculateUpdatesSelection()
    {
        if (ScannedUpdates.Count == 0 || _suppressChildEvents) return;
        int checkedCount = ScannedUpdates.Count(u => u.IsSelected);
        // Same derivation as for tweaks but without an applied filter: 2 of 4 updates selected
        // gives null.
        bool? newState = checkedCount == 0 ? false : (checkedCount == ScannedUpdates.Count ? true : (bool?)null);
        if (IsSoftwareUpdatesEnabled != newState)
        {
            bool wasSuppressing = _suppressChildEvents;
            _suppressChildEvents = true;
            try { IsSoftwareUpdatesEnabled = newState; }
            finally { _suppressChildEvents = wasSuppressing; }
        }
        RecalculateMasterSelection();
    }

    private void RecalculateMasterSelection()
    {
        bool? cleaner = IsCleanerEnabled;
        bool? optimizer = IsOptimizerEnabled;
        bool ram = IsRamCleanEnabled;
        bool? updates = IsSoftwareUpdatesEnabled;

        // The master box is true only when all four groups are fully on, and false only when all
        // four are off. Any mix, including a single partial group, gives null.
        bool? newState = (cleaner == true && optimizer == true && ram && updates == true) ? true : 
                         (cleaner == false && optimizer == false && ram == false && updates == false) ? false : 
                         (bool?)null;

        // Written under suppression so the IsSelectAll setter only stores the value and does not
        // push it back down into the groups.
        if (IsSelectAll != newState)
        {
            bool wasSuppressing = _suppressChildEvents;
            _suppressChildEvents = true;
            try { IsSelectAll = newState; }
            finally { _suppressChildEvents = wasSuppressing; }
        }
    }

    public void StartMonitoring()
    {
        // Starting a running timer or stopping a stopped one is skipped, so repeated calls are
        // harmless.
        if (!_metricsTimer.IsEnabled) 
            _metricsTimer.Start();
    }

    public void StopMonitoring()
    {
        if (_metricsTimer.IsEnabled) 
            _metricsTimer.Stop();
    }

    public void Dispose()
    {
        // Detaches from the language event, stops polling and disposes the scan's cancellation
        // source.
        _localization.LanguageChanged -= OnLanguageChanged;
        _metricsTimer.Stop();
        _scanCts?.Dispose();
    }

    /// <summary>
    /// Runs on the thread pool from the constructor. The 500 ms wait comes before any state access,
    /// and the state check and command launch happen on the UI thread. The scan starts only if the
    /// page is still Idle by then, so a scan the user already started is not run twice.
    /// </summary>
    private async Task RunUltraPreloadScanAsync()
    {
        await Task.Delay(500);

        // Dispatch on UI thread to start the standard scanning sequence progress
        _dispatcher.ExecuteOnUIThread(() =>
        {
            if (CurrentState == DashboardScanState.Idle)
            {
                // StartScanCommand is the command RelayCommand generates for StartScanAsync, so
                // the preload goes through the same IsBusy check and progress sequence as a
                // user-started scan.
                _ = StartScanCommand.ExecuteAsync(null);
            }
        });
    }
}
