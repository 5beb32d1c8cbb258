/*
 * Drives the cleaner page: it asks the core service to scan for cleanable categories, keeps one
 * long-lived set of category and item objects that later scans update in place, and sends the ids
 * of checked items to the core service for deletion after a confirmation dialog. Item and category
 * PropertyChanged events all go to one shared handler, which re-raises the derived selection and
 * size properties. The class also loads and saves custom clean rules and a cleaning schedule,
 * converting between the core's string codes and combo-box indexes in both directions. IsScanning
 * and IsCleaning together form the busy flag that stops a scan or clean from starting while either
 * one runs. CleanAsync rescans once its delete call has finished.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Runtime.InteropServices;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.UI.Xaml.Data;
using SolviVan.UI.Native.Models;
using SolviVan.UI.Services;
using SolviVan.UI.Utils;
using System.Collections.ObjectModel;
using SolviVan.Contracts.Models;
using System.ComponentModel;

namespace SolviVan.UI.ViewModels.Pages;

public partial class CleanerViewModel : ObservableObject, IRecipient<SchedulerUpdatedMessage>, INavigationAware, IDisposable
{
    private readonly ICoreService _core;
    private readonly ILocalizationService _loc;
    private readonly IDialogService _dialogs;
    private readonly IDispatcherService _dispatcher;
    private readonly IPageLoadingPolicyService _loadingPolicy;
    /// <summary>
    /// The one collection the view binds to. Its instances survive later scans, which update them
    /// in place, so a user's check and expand state is kept between scans. Each category and item
    /// put in here gets OnChildPropertyChanged attached.
    /// </summary>
    private readonly ObservableCollection<CleanCategory> _categories = new();

    public ObservableCollection<CleanCategory> Categories => _categories;

    [ObservableProperty]
    private bool _isScanning;

    [ObservableProperty]
    private bool _isCleaning;

    [ObservableProperty]
    private string _statusText;

    [ObservableProperty] private string _totalScannedSize = "0 B";

    [ObservableProperty]
    private string _searchText = string.Empty;

    [ObservableProperty] private int _totalScannedFiles;
    [ObservableProperty] private bool _hasScanned;
    [ObservableProperty] private CleanReport? _lastReport;
    /// <summary>
    /// Replaced wholesale by LoadCustomAndSchedulerAsync and trimmed one entry at a time by
    /// RemoveCustomRuleAsync.
    /// </summary>
    [ObservableProperty] private ObservableCollection<CustomCleanRule> _customRules = new();
    /// <summary>
    /// Last status returned by the core. The three scheduler display texts read from this, not from
    /// the Selected* fields the user is editing.
    /// </summary>
    [ObservableProperty] private SchedulerStatus? _scheduler;
    [ObservableProperty] private string _newCustomRulePath = string.Empty;
    [ObservableProperty] private string _newCustomRuleName = string.Empty;
    [ObservableProperty] private bool _showCustomRulesSection;
    [ObservableProperty]
    private bool _isSchedulerEnabled;

    /// <summary>
    /// Index into FrequencyOptions: 0 daily, 1 weekly, 2 monthly, matching the order
    /// RefreshLocalizedOptions adds them. Weekly is the default.
    /// </summary>
    [ObservableProperty]
    private int _selectedFrequencyIndex = 1;

    /// <summary>
    /// Index into DayOfWeekOptions, where 0 is Sunday and 6 is Saturday.
    /// </summary>
    [ObservableProperty]
    private int _selectedDayOfWeekIndex;

    /// <summary>
    /// Kept within 1 to 28, the same range as DayOfMonthOptions.
    /// </summary>
    [ObservableProperty]
    private int _selectedDayOfMonth = 1;

    /// <summary>
    /// Defaults to 02:00. Only hours and minutes are sent when saving.
    /// </summary>
    [ObservableProperty]
    private TimeSpan _selectedScheduleTime = new(2, 0, 0);

    public ObservableCollection<string> FrequencyOptions { get; } = new();
    public ObservableCollection<string> DayOfWeekOptions { get; } = new();
    /// <summary>
    /// Stops at 28 so the chosen day exists in every month. SaveSchedulerConfigAsync clamps to this
    /// range, and LoadCustomAndSchedulerAsync only accepts stored values inside it.
    /// </summary>
    public List<int> DayOfMonthOptions { get; } = Enumerable.Range(1, 28).ToList();

    public bool IsDailySelected => SelectedFrequencyIndex == 0;
    public bool IsWeeklySelected => SelectedFrequencyIndex == 1;
    public bool IsMonthlySelected => SelectedFrequencyIndex == 2;

    /// <summary>
    /// psapi.dll import that asks Windows to trim pages from the given process's working set. It is
    /// called after every scan.
    /// </summary>
    [DllImport("psapi.dll")]
    private static extern bool EmptyWorkingSet(IntPtr hProcess);

    /// <summary>
    /// Fire-and-forget: after delay milliseconds (4000 by default) it blanks StatusText on the UI
    /// thread. Nothing cancels the pending continuation, so a newer status set during that window
    /// is blanked too.
    /// </summary>
    private void ClearStatusAfterDelay(int delay = 4000)
    {
        Task.Delay(delay).ContinueWith(t => _dispatcher.ExecuteOnUIThread(() => StatusText = string.Empty));
    }

    #region UI State Sync

    private readonly ISettingsService? _settings;

    /// <summary>
    /// settings is optional. When it is null, scheduler values are not persisted and the
    /// day-of-month fallback becomes 1. The constructor starts the rule and scheduler load without
    /// awaiting it and registers for SchedulerUpdatedMessage. Dispose undoes that registration and
    /// the LanguageChanged subscription.
    /// </summary>
    public CleanerViewModel(
        ICoreService core,
        ILocalizationService localization,
        IDialogService dialogs,
        IDispatcherService dispatcher,
        IPageLoadingPolicyService loadingPolicy,
        ISettingsService? settings = null)
    {
        _core = core;
        _loc = localization;
        _dialogs = dialogs;
        _dispatcher = dispatcher;
        _loadingPolicy = loadingPolicy;
        _settings = settings;
        _loc.LanguageChanged += OnLanguageChanged;

        StatusText = localization.GetString(LocalizationKeys.Cleaner_StatusReady);
        RefreshLocalizedOptions();
        // The task is discarded. Its own catch puts any failure into StatusText.
        _ = LoadCustomAndSchedulerAsync();

        // Register for scheduler updates
        WeakReferenceMessenger.Default.RegisterAll(this);
    }

    public void OnNavigatedTo(object parameter)
    {
        // Auto-scans on entering the page only if the policy allows it and no scan has finished or
        // is running. Later visits keep the earlier results.
        if (_loadingPolicy.ShouldAutoLoadOnPageEnter(AppPageKeys.Cleaner) && !HasScanned && !IsScanning)
        {
            _ = ScanAsync();
        }
    }

    public void OnNavigatedFrom()
    {
    }

    /// <summary>
    /// These derived flags have no backing field. Their change notifications are raised by hand
    /// from OnIsScanningChanged and OnIsCleaningChanged.
    /// </summary>
    public bool IsBusy => IsScanning || IsCleaning;
    public bool IsNotBusy => !IsBusy;
    /// <summary>
    /// True only during the very first scan, before any category exists. A rescan keeps the list
    /// visible.
    /// </summary>
    public bool IsInitialLoading => IsScanning && Categories.Count == 0;

    /// <summary>
    /// Walks every item on each read, so cost grows with the total item count.
    /// </summary>
    public bool HasSelection => _categories.Any(c => c.Items.Any(i => i.IsSelected));

    /// <summary>
    /// Clean button is enabled only when idle and at least one item is checked.
    /// </summary>
    public bool CanClean => !IsBusy && HasSelection;

    /// <summary>
    /// Set by SetAll so OnChildPropertyChanged ignores the many per-item events of a bulk change.
    /// The derived properties are then raised once at the end.
    /// </summary>
    private bool _isUpdatingSelections;

    /// <summary>
    /// Computed properties cannot raise their own change events. Any new property derived from
    /// IsScanning must be added here.
    /// </summary>
    partial void OnIsScanningChanged(bool value)
    {
        OnPropertyChanged(nameof(IsBusy));
        OnPropertyChanged(nameof(IsNotBusy));
        OnPropertyChanged(nameof(CanClean));
        OnPropertyChanged(nameof(IsInitialLoading));
    }

    partial void OnIsCleaningChanged(bool value)
    {
        OnPropertyChanged(nameof(IsBusy));
        OnPropertyChanged(nameof(IsNotBusy));
        OnPropertyChanged(nameof(CanClean));
    }

    /// <summary>
    /// The size texts embed TotalScannedSize, so they must be refreshed whenever it changes.
    /// </summary>
    partial void OnTotalScannedSizeChanged(string value)
    {
        OnPropertyChanged(nameof(TotalSelectedSize));
        OnPropertyChanged(nameof(SelectedAndTotalSizeText));
        OnPropertyChanged(nameof(TotalScannedSizeSuffix));
    }

    /// <summary>
    /// The three scheduler texts depend on Scheduler alone. Each change of status re-raises them.
    /// </summary>
    partial void OnSchedulerChanged(SchedulerStatus? value)
    {
        OnPropertyChanged(nameof(ScheduleSummaryText));
        OnPropertyChanged(nameof(SchedulerNextRunText));
        OnPropertyChanged(nameof(SchedulerTaskStatusText));
    }

    /// <summary>
    /// ScheduleSummaryText is raised on every edit of a schedule field, but its getter reads only
    /// Scheduler, so the visible summary still shows the saved schedule until a save returns a new
    /// status.
    /// </summary>
    partial void OnIsSchedulerEnabledChanged(bool value)
    {
        OnPropertyChanged(nameof(ScheduleSummaryText));
    }

    partial void OnSelectedFrequencyIndexChanged(int value)
    {
        OnPropertyChanged(nameof(IsDailySelected));
        OnPropertyChanged(nameof(IsWeeklySelected));
        OnPropertyChanged(nameof(IsMonthlySelected));
        OnPropertyChanged(nameof(ScheduleSummaryText));
    }

    partial void OnSelectedDayOfWeekIndexChanged(int value)
    {
        OnPropertyChanged(nameof(ScheduleSummaryText));
    }

    partial void OnSelectedDayOfMonthChanged(int value)
    {
        OnPropertyChanged(nameof(ScheduleSummaryText));
    }

    partial void OnSelectedScheduleTimeChanged(TimeSpan value)
    {
        OnPropertyChanged(nameof(ScheduleSummaryText));
    }

    /// <summary>
    /// Sums SizeBytes of checked items across all categories, ignoring the search filter. For
    /// example, checked items of 1,024 and 2,048 bytes give 3,072, which is then formatted by
    /// CleanItem.FormatBytes.
    /// </summary>
    public string TotalSelectedSize
    {
        get
        {
            ulong total = 0;
            foreach (var category in Categories)
            {
                foreach (var item in category.Items)
                {
                    if (item.IsSelected) total += item.SizeBytes;
                }
            }
            return CleanItem.FormatBytes(total);
        }
    }

    /// <summary>
    /// The literal " / Pusto " sits between the selected and total sizes.
    /// </summary>
    public string SelectedAndTotalSizeText => TotalSelectedSize + " / Pusto " + TotalScannedSize;
    public string TotalScannedSizeSuffix => "/ Pusto " + TotalScannedSize;

    partial void OnSearchTextChanged(string value)
    {
        OnPropertyChanged(nameof(FilteredCategories));
    }

    /// <summary>
    /// A blank search returns the whole collection. Otherwise the trimmed text is matched, ignoring
    /// case under the current culture, against each category name or any of its item names. A
    /// matching category is returned with all its items, including non-matching ones. The result is
    /// lazy and re-evaluated each time it is enumerated.
    /// </summary>
    public IEnumerable<CleanCategory> FilteredCategories
    {
        get
        {
            if (string.IsNullOrWhiteSpace(SearchText)) return Categories;
            var search = SearchText.Trim();
            return _categories.Where(c => c.Name.Contains(search, StringComparison.CurrentCultureIgnoreCase) ||
                                          c.Items.Any(i => i.Name.Contains(search, StringComparison.CurrentCultureIgnoreCase)));
        }
    }

    [RelayCommand]
    private async Task ScanAsync()
    {
        // A command invoked while a scan or clean runs does nothing.
        if (IsBusy) return;

        IsScanning = true;
        StatusText = _loc.GetString(LocalizationKeys.Cleaner_StatusScanning);
        OnPropertyChanged(nameof(IsInitialLoading));

        try
        {
            var result = await _core.ScanCleanerAsync();

            // The first scan adopts the returned objects directly: it localizes them, collapses
            // them and hooks the change handler on every category and item.
            if (Categories.Count == 0)
            {
                var initialized = new List<CleanCategory>(result.Categories.Count);
                foreach (var category in result.Categories)
                {
                    category.Localize(_loc);
                    category.IsExpanded = false;
                    category.UpdateSelectionFromChildren();
                    category.PropertyChanged += OnChildPropertyChanged;
                    foreach (var it in category.Items)
                    {
                        it.PropertyChanged += OnChildPropertyChanged;
                    }

                    initialized.Add(category);
                }

                _categories.ReplaceItems(initialized);
            }
            else
            {
                // Later scans merge by id, ignoring case, into the existing instances, so bound
                // objects keep their identity, selection and expansion. TryAdd keeps the first
                // entry when the scan returns duplicate ids.
                var latestById = new Dictionary<string, CleanCategory>(StringComparer.OrdinalIgnoreCase);
                foreach (var category in result.Categories)
                {
                    latestById.TryAdd(category.Id, category);
                }

                foreach (var existingCategory in _categories)
                {
                    if (latestById.TryGetValue(existingCategory.Id, out var latestCategory))
                    {
                        existingCategory.TotalSizeBytes = latestCategory.TotalSizeBytes;
                        existingCategory.TotalFileCount = latestCategory.TotalFileCount;

                        var latestItemsById = new Dictionary<string, CleanItem>(StringComparer.OrdinalIgnoreCase);
                        foreach (var latestItem in latestCategory.Items)
                        {
                            latestItemsById.TryAdd(latestItem.Id, latestItem);
                        }

                        // Items missing from the new scan stay in the list with size and count set
                        // to zero rather than being removed.
                        foreach (var existingItem in existingCategory.Items)
                        {
                            if (latestItemsById.TryGetValue(existingItem.Id, out var latestItem))
                            {
                                existingItem.SizeBytes = latestItem.SizeBytes;
                                existingItem.FileCount = latestItem.FileCount;
                            }
                            else
                            {
                                existingItem.SizeBytes = 0;
                                existingItem.FileCount = 0;
                            }
                        }

                        // Ids are collected before new items are appended, so only items unknown
                        // to the category are added, localized and hooked.
                        var existingItemIds = existingCategory.Items.Select(item => item.Id)
                            .ToHashSet(StringComparer.OrdinalIgnoreCase);
                        foreach (var newItem in latestCategory.Items)
                        {
                            if (existingItemIds.Contains(newItem.Id)) continue;

                            newItem.Localize(_loc);
                            newItem.PropertyChanged += OnChildPropertyChanged;
                            existingCategory.Items.Add(newItem);
                        }
                    }
                    else
                    {
                        // A category absent from the new scan stays visible with all of its totals
                        // zeroed.
                        existingCategory.TotalSizeBytes = 0;
                        existingCategory.TotalFileCount = 0;
                        foreach (var existingItem in existingCategory.Items)
                        {
                            existingItem.SizeBytes = 0;
                            existingItem.FileCount = 0;
                        }
                    }
                }

                // Categories seen for the first time are appended to the end, so existing ones
                // keep their order.
                var existingCategoryIds = _categories.Select(category => category.Id)
                    .ToHashSet(StringComparer.OrdinalIgnoreCase);
                foreach (var newCategory in result.Categories)
                {
                    if (existingCategoryIds.Contains(newCategory.Id)) continue;

                    newCategory.Localize(_loc);
                    newCategory.IsExpanded = false;
                    newCategory.PropertyChanged += OnChildPropertyChanged;
                    foreach (var it in newCategory.Items)
                    {
                        it.PropertyChanged += OnChildPropertyChanged;
                    }

                    _categories.Add(newCategory);
                }
            }
            // Totals come from the scan result rather than from the merged collection, so zeroed
            // leftovers do not affect them.
            TotalScannedSize = result.FormattedTotalSize;
            TotalScannedFiles = result.TotalFileCount;
            HasScanned = true;
            StatusText = _loc.Format(LocalizationKeys.Cleaner_StatusResult, TotalScannedSize, TotalScannedFiles);
            // New items may arrive already checked, so the selection-derived properties are
            // refreshed.
            OnPropertyChanged(nameof(HasSelection));
            OnPropertyChanged(nameof(CanClean));
            OnPropertyChanged(nameof(TotalSelectedSize));
            OnPropertyChanged(nameof(SelectedAndTotalSizeText));
            OnPropertyChanged(nameof(FilteredCategories));
        }
        catch (Exception ex)
        {
            // On failure the previous categories, totals and HasScanned stay as they were. Only
            // the status shows the error.
            StatusText = _loc.Format(LocalizationKeys.Error_GenericWithMessage, ex.Message);
        }
        finally
        {
            IsScanning = false;
            OnPropertyChanged(nameof(IsInitialLoading));

            try
            {
                // Runs after every scan, whether it succeeded or failed. It forces a full blocking
                // collection, runs pending finalizers, then trims the process working set to lower
                // its resident memory. If any of these throws, a plain collection is done instead.
                GC.Collect(2, GCCollectionMode.Aggressive, blocking: true);
                GC.WaitForPendingFinalizers();
                using var process = System.Diagnostics.Process.GetCurrentProcess();
                EmptyWorkingSet(process.Handle);
            }
            catch
            {
                GC.Collect();
            }
        }
    }

    [RelayCommand]
    private async Task CleanAsync()
    {
        if (IsBusy) return;

        // Takes checked items from every category, including ones the search filter hides.
        var selected = _categories
            .SelectMany(c => c.Items)
            .Where(i => i.IsSelected)
            .ToList();

        if (selected.Count == 0)
        {
            StatusText = _loc.GetString(LocalizationKeys.Cleaner_StatusNothingSelected);
            return;
        }

        // Counts checked items with a risk level above Low or with a warning. A single such item
        // switches the dialog to warning severity and to the message that includes this count.
        var adminPathCount = selected.Count(i => i.RiskLevel != CleanItemRiskLevel.Low || !string.IsNullOrWhiteSpace(i.Warning));
        var confirmed = await _dialogs.ConfirmAsync(
            _loc.GetString(LocalizationKeys.CleanDataConfirmTitle),
            _loc.GetString(LocalizationKeys.CleanDataConfirmMessage),
            _loc.GetString(LocalizationKeys.ButtonCleanQuestion),
            _loc.GetString(LocalizationKeys.Cleaner_CommandCleanCancel),
            _loc.Format(LocalizationKeys.Cleaner_SelectionSummary, selected.Count),
            adminPathCount > 0 ? _loc.Format(LocalizationKeys.SecurityPathsRequireAdmin, adminPathCount) : _loc.GetString(LocalizationKeys.CleanDataConfirmNoVao),
            adminPathCount > 0 ? ConfirmSeverity.Warning : ConfirmSeverity.Information,
            _loc.GetString(LocalizationKeys.CleanReportDetailsTitle),
            SegoeFluentIcons.Broom);

        if (!confirmed) return;

        IsCleaning = true;
        StatusText = _loc.Format(LocalizationKeys.Cleaner_StatusCleaning, selected.Count);

        var resultMsg = string.Empty;
        try
        {
            // Only the item ids are sent. The core works out the deletion from them.
            var result = await _core.CleanItemsAsync(selected.Select(i => i.Id).ToArray());
            LastReport = result;

            // With no failed files the shorter message is used. Otherwise the failure count is
            // added.
            resultMsg = result.FailedFiles == 0
                ? _loc.Format(LocalizationKeys.Cleaner_StatusCleanOkPure, result.FormattedFreedSize, result.DeletedFiles)
                : _loc.Format(LocalizationKeys.Cleaner_StatusCleanOk, result.FormattedFreedSize, result.DeletedFiles, result.FailedFiles);
        }
        catch (Exception ex)
        {
            // Licensing failures are detected only by searching the exception text for either of
            // two key strings. A match shows the license dialog instead of the generic alert.
            if (ex.Message.Contains(LocalizationKeys.AdminCoreLicenseCheckError_1, StringComparison.OrdinalIgnoreCase) ||
                ex.Message.Contains(LocalizationKeys.Backup_License_Tag, StringComparison.OrdinalIgnoreCase))
            {
                var title = _loc.GetString(LocalizationKeys.PremiumActionTitle);
                await _dialogs.ShowLicenseRequiredAsync(title);
                resultMsg = string.Empty;
            }
            else
            {
                var errTitle = _loc.GetString(LocalizationKeys.ErrorTitle);
                await _dialogs.ShowAlertAsync(errTitle, ex.Message);
                resultMsg = string.Empty;
            }
        }
        finally
        {
            // Must be cleared before the rescan below, otherwise ScanAsync's busy guard would
            // return at once.
            IsCleaning = false;
        }

        // The rescan refreshes sizes after deletion. It also overwrites StatusText with the scan
        // summary, so the clean result is written after it to stay visible.
        await ScanAsync();

        // After an error resultMsg is empty, which blanks the status.
        StatusText = resultMsg;
        if (!string.IsNullOrEmpty(resultMsg))
        {
            ClearStatusAfterDelay();
        }
    }

    // ─── Custom Rules ──────────────────────────────────────────

    [RelayCommand]
    public void ToggleCustomRulesSection() => ShowCustomRulesSection = !ShowCustomRulesSection;

    /// <summary>
    /// The message may arrive on any thread, so the reload is started from the UI thread.
    /// </summary>
    public void Receive(SchedulerUpdatedMessage message)
    {
        // Refresh scheduler status when another page updates it
        _dispatcher.ExecuteOnUIThread(() => _ = LoadCustomAndSchedulerAsync());
    }

    /// <summary>
    /// Rules and scheduler are fetched one after the other. If either call throws, nothing is
    /// applied and only the error status is shown.
    /// </summary>
    [RelayCommand]
    public async Task LoadCustomAndSchedulerAsync()
    {
        try
        {
            var rules = await _core.GetCustomCleanRulesAsync();
            var sched = await _core.GetSchedulerStatusAsync();

            // Switch to UI thread before modifying ObservableCollection
            _dispatcher.ExecuteOnUIThread(() =>
            {
                CustomRules.Clear();
                foreach (var r in rules) CustomRules.Add(r);
                Scheduler = sched;

                // Sync scheduler toggle to current status
                if (sched != null)
                {
                    IsSchedulerEnabled = sched.IsEnabled;

                    // Unknown or null schedule types fall back to weekly. For example, "daily"
                    // maps to 0 and "hourly" maps to 1.
                    SelectedFrequencyIndex = sched.ScheduleType switch
                    {
                        "daily" => 0,
                        "monthly" => 2,
                        _ => 1
                    };

                    // Codes are compared case-insensitively. "SUN", null and any unknown code all
                    // map to 0, Sunday.
                    SelectedDayOfWeekIndex = sched.DayOfWeek?.ToUpperInvariant() switch
                    {
                        "MON" => 1,
                        "TUE" => 2,
                        "WED" => 3,
                        "THU" => 4,
                        "FRI" => 5,
                        "SAT" => 6,
                        _ => 0
                    };

                    // A stored day outside 1 to 28, or none, falls back to the saved setting, or
                    // to 1 when there are no settings.
                    if (sched.DayOfMonth is >= 1 and <= 28)
                    {
                        SelectedDayOfMonth = (int)sched.DayOfMonth.Value;
                    }
                    else
                    {
                        SelectedDayOfMonth = _settings?.GetValue(SettingKeys.AutoCleanDayOfMonth, 1) ?? 1;
                    }

                    // "14:30" parses as a TimeSpan. A full date-time string falls through to
                    // DateTime parsing and only its time of day is kept. If both fail, the
                    // previous selection stays.
                    if (TimeSpan.TryParse(sched.Time, out var parsedTime))
                    {
                        SelectedScheduleTime = parsedTime;
                    }
                    else if (DateTime.TryParse(sched.Time, out var parsedDate))
                    {
                        SelectedScheduleTime = parsedDate.TimeOfDay;
                    }
                }
            });
        }
        catch (Exception ex)
        {
            _dispatcher.ExecuteOnUIThread(() => StatusText = _loc.Format(LocalizationKeys.Error_GenericWithMessage, ex.Message));
        }
    }

    [RelayCommand]
    public async Task AddCustomRuleAsync()
    {
        // An empty or whitespace-only path stops the add before the core is called.
        if (string.IsNullOrWhiteSpace(NewCustomRulePath))
        {
            StatusText = LocalizationKeys.CleanCustomRulePathRequired;
            return;
        }

        // Without a name, the last path segment is used, so C:\Temp\Logs gives "Logs". A path
        // ending in a separator gives an empty name.
        var name = string.IsNullOrWhiteSpace(NewCustomRuleName)
            ? Path.GetFileName(NewCustomRulePath)
            : NewCustomRuleName;

        var result = await _core.AddCustomCleanRuleAsync(name, NewCustomRulePath);
        if (result.Success)
        {
            StatusText = $"{LocalizationKeys.Cleaner_CustomRuleAdded}{name}";
            NewCustomRuleName = string.Empty;
            NewCustomRulePath = string.Empty;
            // Reloads from the core so the list shows the stored rule as the core returns it.
            await LoadCustomAndSchedulerAsync();
            ClearStatusAfterDelay();
        }
        else
        {
            StatusText = string.Empty;

            // License required?
            if (result.Message.Contains(LocalizationKeys.AdminCoreLicenseCheckError_1, StringComparison.OrdinalIgnoreCase) ||
                result.Message.Contains(LocalizationKeys.Backup_License_Tag, StringComparison.OrdinalIgnoreCase))
            {
            var title = _loc.GetString(LocalizationKeys.PremiumActionTitle);
            await _dialogs.ShowLicenseRequiredAsync(title);
            }
            else
            {
            var errTitle = _loc.GetString(LocalizationKeys.ErrorTitle);
            await _dialogs.ShowAlertAsync(errTitle, result.Message);
            }
        }
    }

    [RelayCommand]
    public async Task RemoveCustomRuleAsync(CustomCleanRule? rule)
    {
        if (rule == null) return;

        // The local list changes only when the core reports the rule deleted. A false result
        // leaves both the list and the status untouched.
        var deleted = await _core.RemoveCustomCleanRuleAsync(rule.Id);
        if (deleted)
        {
            CustomRules.Remove(rule);
            StatusText = $"{LocalizationKeys.Cleaner_CustomRuleRemoved}{rule.Name}";
            ClearStatusAfterDelay();
        }
    }

    [RelayCommand]
    public async Task SaveSchedulerConfigAsync()
    {
        // Reverse of the mapping in LoadCustomAndSchedulerAsync. Index 2 becomes "monthly", and
        // any index other than 0 or 2 becomes "weekly".
        var mappedSchedType = SelectedFrequencyIndex switch
        {
            0 => "daily",
            2 => "monthly",
            _ => "weekly"
        };

        // Index 0 and any value outside 1 to 6 become "SUN", matching DayOfWeekOptions.
        var mappedDayOfWeek = SelectedDayOfWeekIndex switch
        {
            1 => "MON",
            2 => "TUE",
            3 => "WED",
            4 => "THU",
            5 => "FRI",
            6 => "SAT",
            _ => "SUN"
        };

        // Clamped so the core never receives an impossible day. For example, 31 becomes 28 and 0
        // becomes 1.
        uint mappedDayOfMonth = (uint)Math.Clamp(SelectedDayOfMonth, 1, 28);

        // Zero-padded 24-hour HH:mm. For example, 2 h 5 min becomes "02:05". Seconds are dropped.
        string mappedTime = $"{SelectedScheduleTime.Hours:D2}:{SelectedScheduleTime.Minutes:D2}";

        StatusText = IsSchedulerEnabled ? _loc.GetString(LocalizationKeys.Cleaner_Scheduler_CommandApply) : _loc.GetString(LocalizationKeys.Cleaner_Scheduler_CommandDisable);
        try
        {
            // Settings are persisted only after the core has accepted the configuration. A thrown
            // error leaves them unchanged.
            var newStatus = await _core.ConfigureSchedulerAsync(IsSchedulerEnabled, mappedSchedType, mappedTime, mappedDayOfWeek, mappedDayOfMonth);
            Scheduler = newStatus;

            // Persist UI settings
            _settings?.SetValue(SettingKeys.AutoCleanEnabled, IsSchedulerEnabled);
            _settings?.SetValue(SettingKeys.AutoCleanFrequency, mappedSchedType);
            _settings?.SetValue(SettingKeys.AutoCleanTime, mappedTime);
            _settings?.SetValue(SettingKeys.AutoCleanDayOfWeek, mappedDayOfWeek);
            _settings?.SetValue(SettingKeys.AutoCleanDayOfMonth, (int)mappedDayOfMonth);

            StatusText = Scheduler.Message;
            OnPropertyChanged(nameof(ScheduleSummaryText));
            OnPropertyChanged(nameof(SchedulerNextRunText));
            OnPropertyChanged(nameof(SchedulerTaskStatusText));
            ClearStatusAfterDelay();
        }
        catch (Exception ex)
        {
            StatusText = string.Empty;

            if (ex.Message.Contains(LocalizationKeys.AdminCoreLicenseCheckError_1, StringComparison.OrdinalIgnoreCase) ||
                ex.Message.Contains(LocalizationKeys.Backup_License_Tag, StringComparison.OrdinalIgnoreCase))
            {
            var title = _loc.GetString(LocalizationKeys.Cleaner_Scheduler_PremiumTitle);
            await _dialogs.ShowLicenseRequiredAsync(title);
            }
            else
            {
            var errTitle = _loc.GetString(LocalizationKeys.ErrorTitle);
            await _dialogs.ShowAlertAsync(errTitle, ex.Message);
            }
        }
    }

    [RelayCommand]
    public async Task RunSchedulerNowAsync()
    {
        // A false result and an exception both clear the status and show a dialog. Only exceptions
        // go through the license-text check.
        StatusText = _loc.GetString(LocalizationKeys.Cleaner_Scheduler_CommandRunning);
        try
        {
            var ok = await _core.RunScheduledCleanNowAsync();
            if (ok)
            {
                StatusText = _loc.GetString(LocalizationKeys.Cleaner_Scheduler_CommandRunOk);
                ClearStatusAfterDelay();
            }
            else
            {
                StatusText = string.Empty;
                var errTitle = _loc.GetString(LocalizationKeys.error_title_system_error);
                var errMsg = _loc.GetString(LocalizationKeys.Cleaner_Scheduler_CommandRunFail);
                await _dialogs.ShowAlertAsync(errTitle, errMsg);
            }
        }
        catch (Exception ex)
        {
            StatusText = string.Empty;

            if (ex.Message.Contains(LocalizationKeys.AdminCoreLicenseCheckError_1, StringComparison.OrdinalIgnoreCase) ||
                ex.Message.Contains(LocalizationKeys.Backup_License_Tag, StringComparison.OrdinalIgnoreCase))
            {
            var title = _loc.GetString(LocalizationKeys.Cleaner_Scheduler_PremiumTitle);
            await _dialogs.ShowLicenseRequiredAsync(title);
            }
            else
            {
            var errTitle = _loc.GetString(LocalizationKeys.ErrorTitle);
            await _dialogs.ShowAlertAsync(errTitle, ex.Message);
            }
        }
    }

    [RelayCommand]
    public async Task ToggleSchedulerAsync()
    {
        // The flag is flipped first so the save sends the new state.
        IsSchedulerEnabled = !IsSchedulerEnabled;
        await SaveSchedulerConfigAsync();
    }

    #endregion

    #region Cleanup and Events

    /// <summary>
    /// Re-localizes category names, rebuilds both option lists and rebuilds the status from scan
    /// state. A clean or scheduler message currently shown is replaced by that rebuilt status.
    /// </summary>
    private void OnLanguageChanged(object? sender, EventArgs e)
    {
        // Update localized display names in categories
        foreach (var cat in Categories)
        {
            cat.Localize(_loc);
        }

        RefreshLocalizedOptions();

        StatusText = IsScanning
            ? _loc.GetString(LocalizationKeys.Cleaner_StatusScanning)
            : (HasScanned
                ? _loc.Format(LocalizationKeys.Cleaner_StatusResult, TotalScannedSize, TotalScannedFiles)
                : _loc.GetString(LocalizationKeys.Cleaner_StatusReady));

        OnPropertyChanged(nameof(FilteredCategories));
        OnPropertyChanged(nameof(ScheduleSummaryText));
        OnPropertyChanged(nameof(SchedulerNextRunText));
        OnPropertyChanged(nameof(SchedulerTaskStatusText));
    }

    public string ScheduleSummaryText
    {
        get
        {
            // A missing or disabled status shows the disabled text whatever the user has selected.
            if (Scheduler == null || !Scheduler.IsEnabled)
                return _loc.GetString(LocalizationKeys.Cleaner_Scheduler_Disabled);

            string timeStr = Scheduler.Time;
            string summary;

            switch (Scheduler.ScheduleType)
            {
                case "daily":
                    summary = _loc.Format(LocalizationKeys.Cleaner_Scheduler_Summary_Daily, timeStr);
                    break;
                case "weekly":
                    summary = _loc.Format(LocalizationKeys.Cleaner_Scheduler_Summary_Weekly, GetLocalizedDayOfWeek(Scheduler.DayOfWeek), timeStr);
                    break;
                case "monthly":
                    // A missing day of month is shown as 1.
                    summary = _loc.Format(LocalizationKeys.Cleaner_Scheduler_Summary_Monthly, Scheduler.DayOfMonth ?? 1, timeStr);
                    break;
                default:
                    // Schedule types outside the three known codes show the core's own display
                    // text.
                    summary = Scheduler.ScheduleTypeDisplay;
                    break;
            }

            return summary;
        }
    }

    public string SchedulerNextRunText
    {
        get
        {
            if (Scheduler == null || !Scheduler.IsEnabled)
                return _loc.GetString(LocalizationKeys.Cleaner_Scheduler_NextRun_Disabled);

            // The next-run value is shown as the core reports it, with no parsing.
            if (!string.IsNullOrWhiteSpace(Scheduler.NextRunTime))
            {
                return _loc.Format(LocalizationKeys.Cleaner_Scheduler_NextRun_Value, Scheduler.NextRunTime);
            }

            return _loc.GetString(LocalizationKeys.Cleaner_Scheduler_NextRun_Unknown);
        }
    }

    public string SchedulerTaskStatusText
    {
        get
        {
            if (Scheduler == null || !Scheduler.IsEnabled)
                return _loc.GetString(LocalizationKeys.Cleaner_Scheduler_TaskStatus_Disabled);

            return Scheduler.Message;
        }
    }

    /// <summary>
    /// The order here must match the index mappings in LoadCustomAndSchedulerAsync and
    /// SaveSchedulerConfigAsync: daily, weekly, monthly, and Sunday first.
    /// </summary>
    private void RefreshLocalizedOptions()
    {
        FrequencyOptions.Clear();
        FrequencyOptions.Add(_loc.GetString(LocalizationKeys.Cleaner_FrequencyDaily));
        FrequencyOptions.Add(_loc.GetString(LocalizationKeys.Cleaner_FrequencyWeekly));
        FrequencyOptions.Add(_loc.GetString(LocalizationKeys.Cleaner_FrequencyMonthly));

        DayOfWeekOptions.Clear();
        DayOfWeekOptions.Add(_loc.GetString(LocalizationKeys.Day_Sunday));
        DayOfWeekOptions.Add(_loc.GetString(LocalizationKeys.Day_Monday));
        DayOfWeekOptions.Add(_loc.GetString(LocalizationKeys.Day_Tuesday));
        DayOfWeekOptions.Add(_loc.GetString(LocalizationKeys.Day_Wednesday));
        DayOfWeekOptions.Add(_loc.GetString(LocalizationKeys.Day_Thursday));
        DayOfWeekOptions.Add(_loc.GetString(LocalizationKeys.Day_Friday));
        DayOfWeekOptions.Add(_loc.GetString(LocalizationKeys.Day_Saturday));
    }

    /// <summary>
    /// Null or unknown codes display as Sunday, the same default the index mapping uses.
    /// </summary>
    private string GetLocalizedDayOfWeek(string? code)
    {
        return code?.ToUpperInvariant() switch
        {
            "MON" => _loc.GetString(LocalizationKeys.Day_Monday),
            "TUE" => _loc.GetString(LocalizationKeys.Day_Tuesday),
            "WED" => _loc.GetString(LocalizationKeys.Day_Wednesday),
            "THU" => _loc.GetString(LocalizationKeys.Day_Thursday),
            "FRI" => _loc.GetString(LocalizationKeys.Day_Friday),
            "SAT" => _loc.GetString(LocalizationKeys.Day_Saturday),
            _ => _loc.GetString(LocalizationKeys.Day_Sunday)
        };
    }

    /// <summary>
    /// Shared by every hooked category and item. The property name is compared as a string, so a
    /// category's own IsSelected change triggers it too. Other property changes, such as size
    /// updates during a merge, are ignored.
    /// </summary>
    private void OnChildPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (_isUpdatingSelections) return;

        if (e.PropertyName == nameof(CleanItem.IsSelected))
        {
            OnPropertyChanged(nameof(HasSelection));
            OnPropertyChanged(nameof(CanClean));
            OnPropertyChanged(nameof(TotalSelectedSize));
            OnPropertyChanged(nameof(SelectedAndTotalSizeText));
        }
    }

    [RelayCommand]
    private void SelectAll() => SetAll(true);

    [RelayCommand]
    private void SelectNone() => SetAll(false);

    /// <summary>
    /// The flag silences per-item events during the loop. The finally clears it even if a category
    /// throws, and the derived properties are raised once afterwards.
    /// </summary>
    private void SetAll(bool selected)
    {
        _isUpdatingSelections = true;
        try
        {
            foreach (var category in Categories)
            {
                category.SetAllItemsSelection(selected);
            }
        }
        finally
        {
            _isUpdatingSelections = false;
        }

        OnPropertyChanged(nameof(HasSelection));
        OnPropertyChanged(nameof(CanClean));
        OnPropertyChanged(nameof(TotalSelectedSize));
        OnPropertyChanged(nameof(SelectedAndTotalSizeText));
    }

    /// <summary>
    /// Detaches every handler that ScanAsync and the constructor attached, then empties Categories.
    /// A scan run after this would take the first-scan path again.
    /// </summary>
    public void Dispose()
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
        _loc.LanguageChanged -= OnLanguageChanged;

        foreach (var category in Categories)
        {
            category.PropertyChanged -= OnChildPropertyChanged;
            foreach (var item in category.Items)
            {
                item.PropertyChanged -= OnChildPropertyChanged;
            }
        }
        Categories.Clear();
    }

    #endregion
}
