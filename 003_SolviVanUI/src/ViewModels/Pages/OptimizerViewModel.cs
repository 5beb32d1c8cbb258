/*
 * Drives the optimizer page, which has two tabs: one for tweaks and presets, one for system
 * services, all fetched from and applied through the core service. Choosing a tab, by navigation
 * or by the tab bar, loads that tab's data the first time it is needed. Tweaks and services each
 * get a toggle command tied to this view model. Each change first passes confirmation and, for
 * tweaks, an administrator check. Results go to status messages and dialogs. A language change
 * relocalizes every loaded item until Dispose detaches the handler.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SolviVan.UI.Models;
using SolviVan.UI.Native.Models;
using SolviVan.UI.Services;
using SolviVan.UI.Utils;

using SolviVan.Contracts.Models;
namespace SolviVan.UI.ViewModels.Pages;

public partial class OptimizerViewModel : ObservableObject, INavigationAware, IDisposable
{
    private readonly ICoreService _core;
    private readonly ILocalizationService _localization;
    private readonly IDialogService _dialogs;
    private readonly IDispatcherService _dispatcher;
    private readonly IPageLoadingPolicyService _loadingPolicy;
    /// <summary>
    /// Changing this fires OnSelectedTabIndexChanged, which may start a tab's first load, and
    /// notifies both tab-selection flags.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsTweaksTabSelected))]
    [NotifyPropertyChangedFor(nameof(IsServicesTabSelected))]
    private int _selectedTabIndex;

    /// <summary>
    /// Filled once in the constructor with "All" first, so index 0 is always the all-categories
    /// option.
    /// </summary>
    private readonly ObservableCollection<CategoryOption> _categories;
    /// <summary>
    /// Becomes true only after a successful services load, so tab switches do not refetch; after a
    /// failed load, the next switch to the services tab tries again.
    /// </summary>
    private bool _servicesLoaded;

    [ObservableProperty]
    private ObservableCollection<TweakInfo> _allTweaks = [];

    public bool IsTweaksTabSelected => SelectedTabIndex == (int)OptimizerSubTab.Tweaks;
    public bool IsServicesTabSelected => SelectedTabIndex == (int)OptimizerSubTab.Services;
    public ObservableCollection<SegmentedItem> TabOptions => _tabOptions;

    /// <summary>
    /// Field initializers run before the constructor, so UpdateTabOptionsText already sees both
    /// items when the constructor calls it.
    /// </summary>
    private readonly ObservableCollection<SegmentedItem> _tabOptions =
    [
        new SegmentedItem
        {
            // Each tab's Value is the enum cast to int, so it matches SelectedTabIndex.
            Value = (int)OptimizerSubTab.Tweaks,
            IconGlyph = AppIcons.AutoFixHigh,
            IconSize = 14,
            LabelKey = LocalizationKeys.OptimizerTweaksTab,
            IconAnimationType = IconAnimationType.Pulse
        },
        new SegmentedItem
        {
            Value = (int)OptimizerSubTab.Services,
            IconGlyph = AppIcons.BuildSettings,
            IconSize = 14,
            LabelKey = LocalizationKeys.OptimizerServicesTab,
            IconAnimationType = IconAnimationType.Tilt
        }
    ];

    private readonly ObservableCollection<ServiceInfo> _services = [];

    [ObservableProperty]
    private ObservableCollection<PresetInfo> _presets = [];

    [ObservableProperty]
    private HardwareConditions? _hardware;

    [ObservableProperty]
    private bool _isLoading;

    [ObservableProperty]
    private string _statusMessage = string.Empty;

    [ObservableProperty]
    private CategoryOption? _selectedCategory;

    public OptimizerViewModel(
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
        // The subscription lasts until Dispose removes it; without Dispose the localization
        // service keeps this instance alive.
        _localization.LanguageChanged += OnLanguageChanged;

        StatusMessage = localization.GetString(LocalizationKeys.CommonLoading);
        UpdateTabOptionsText();

        // Categories must exist before SelectedCategory is set, because setting it raises a
        // FilteredTweaks notification that reads SelectedCategory.Code.
        _categories = [];
        PopulateCategories();
        // Index 0 is the "All" entry added first by PopulateCategories, so the page starts
        // unfiltered.
        SelectedCategory = Categories[0];
    }

    public void OnNavigatedTo(object parameter)
    {
        // The parameter may be an enum, a name string or a raw index; any other type, or an
        // out-of-range index, leaves the current tab as it is.
        switch (parameter)
        {
            case OptimizerSubTab tab:
                SelectedTabIndex = (int)tab;
                break;
            case string subTab:
                SelectSubTab(subTab);
                break;
            case int tabIndex when tabIndex >= 0 && tabIndex < TabOptions.Count:
                SelectedTabIndex = tabIndex;
                break;
        }

        // Tweaks load here only when the page policy allows auto-loading. Changing
        // SelectedTabIndex above to Tweaks already triggers a load through
        // OnSelectedTabIndexChanged, with no policy check.
        if (SelectedTabIndex == (int)OptimizerSubTab.Tweaks)
        {
            if (_loadingPolicy.ShouldAutoLoadOnPageEnter(AppPageKeys.Optimizer) && AllTweaks.Count == 0 && !IsLoading)
                _ = LoadTweaksAsync();
        }
        else if (SelectedTabIndex == (int)OptimizerSubTab.Services && !_servicesLoaded && !IsLoadingServices)
        {
            _ = LoadServicesAsync();
        }
    }

    /// <summary>
    /// Matching ignores case and accepts each tab's alias. An unknown name changes nothing.
    /// </summary>
    public void SelectSubTab(string subTab)
    {
        if (string.Equals(subTab, OptimizerSubTabCatalog.Tweaks, StringComparison.OrdinalIgnoreCase) ||
            string.Equals(subTab, OptimizerSubTabCatalog.TweaksAlias, StringComparison.OrdinalIgnoreCase))
        {
            SelectedTabIndex = (int)OptimizerSubTab.Tweaks;
            return;
        }

        if (string.Equals(subTab, OptimizerSubTabCatalog.Services, StringComparison.OrdinalIgnoreCase) ||
            string.Equals(subTab, OptimizerSubTabCatalog.ServicesAlias, StringComparison.OrdinalIgnoreCase))
            SelectedTabIndex = (int)OptimizerSubTab.Services;
    }

    public void OnNavigatedFrom()
    {
    }

    public ObservableCollection<CategoryOption> Categories => _categories;
    /// <summary>
    /// Recomputed on each read. Code that changes AllTweaks or SelectedCategory must raise a
    /// notification for this name so bound views re-read it.
    /// </summary>
    public IEnumerable<TweakInfo> FilteredTweaks =>
        SelectedCategory.Code == OptimizerCategoryCatalog.All
            ? AllTweaks
            : AllTweaks.Where(FilterTweak);

    /// <summary>
    /// Clears whatever status text is showing once the delay ends, even text set after this call.
    /// The reset runs on the UI thread because StatusMessage is bound to the view.
    /// </summary>
    private void ClearStatusAfterDelay(int delayMilliseconds = 4000)
    {
        // The continuation runs on a pool thread, so the property write is routed through the
        // dispatcher.
        _ = Task.Delay(delayMilliseconds).ContinueWith(_ => _dispatcher.ExecuteOnUIThread(() => StatusMessage = string.Empty));
    }

    [RelayCommand]
    private async Task LoadTweaksAsync()
    {
        // A call made while another load is running returns at once. Callers that set IsLoading
        // themselves must clear it before calling, as ApplyPresetAsync does.
        if (IsLoading) return;
        IsLoading = true;

        try
        {
            var tweaksList = await _core.GetTweaksListAsync();
            // Existing items are dropped and new TweakInfo objects are added, so any state kept on
            // old items, such as IsBusy, is not carried over.
            AllTweaks.Clear();
            foreach (var t in tweaksList)
            {
                t.Localize(_localization);
                // The lambda captures this loop's item, so each tweak's command toggles only that
                // tweak.
                t.ToggleCommand = new AsyncRelayCommand(() => ToggleTweakAsync(t));
                AllTweaks.Add(t);
            }

            // Load presets metadata
            var presetsList = await _core.GetPresetsAsync();
            // Presets are fetched after tweaks. If this call throws, the tweaks stay loaded but
            // the status shows the failure message.
            Presets.Clear();
            foreach (var p in presetsList)
            {
                Presets.Add(p);
            }

            // AllTweaks is filled in place and is not replaced, so views bound to FilteredTweaks
            // need this explicit notification.
            OnPropertyChanged(nameof(FilteredTweaks));
            StatusMessage = _localization.Format(LocalizationKeys.OptimizerLoadedTweaks, AllTweaks.Count);
        }
        catch (Exception ex)
        {
            StatusMessage = _localization.Format(LocalizationKeys.OptimizerLoadTweaksFailure, ex.Message);
        }
        finally
        {
            IsLoading = false;
        }
    }

    /// <summary>
    /// Input is trimmed and lower-cased before matching. A null level or any unlisted value falls
    /// back to Warning.
    /// </summary>
    private static ConfirmSeverity MapConfirmSeverity(string? riskLevel)
    {
        return riskLevel?.Trim().ToLowerInvariant() switch
        {
            RiskLevelAliases.Severe or RiskLevelAliases.Dangerous or RiskLevelAliases.High or RiskLevelAliases.Advanced => ConfirmSeverity.Critical,
            RiskLevelAliases.Moderate or RiskLevelAliases.Cautious or RiskLevelAliases.Warning => ConfirmSeverity.Warning,
            RiskLevelAliases.Low or RiskLevelAliases.Safe or RiskLevelAliases.Accepted => ConfirmSeverity.Info,
            _ => ConfirmSeverity.Warning
        };
    }

    [RelayCommand]
    public async Task ApplyPresetAsync(string presetId)
    {
        // No confirmation dialog opens while tweaks are loading or another preset is being
        // applied.
        if (IsLoading) return;

        // Known presets show their localized title. Any other id shows in upper case, so "custom"
        // gives the accent "CUSTOM (CUSTOM)".
        var presetDisplayName = presetId switch
        {
            PresetCatalog.Gaming => _localization.GetString(LocalizationKeys.PresetGamingTitle),
            PresetCatalog.Performance => _localization.GetString(LocalizationKeys.PresetPerformanceTitle),
            PresetCatalog.Recommended => _localization.GetString(LocalizationKeys.PresetRecommendedTitle),
            _ => presetId.ToUpperInvariant()
        };

        var confirmed = await _dialogs.ConfirmAsync(
            _localization.GetString(LocalizationKeys.OptimizerPresetConfirmTitle),
            _localization.GetString(LocalizationKeys.OptimizerPresetConfirmContent),
            _localization.GetString(LocalizationKeys.OptimizerPresetConfirmApply),
            _localization.GetString(LocalizationKeys.CommonCancel),
            $"{presetDisplayName} ({presetId.ToUpperInvariant()})",
            _localization.GetString(LocalizationKeys.OptimizerPresetConfirmSuggestion),
            ConfirmSeverity.Warning,
            _localization.GetString(LocalizationKeys.OptimizerPresetAutoRestoreMessage),
            AppIcons.Bolt
        );
        // Cancelling leaves IsLoading and the status unchanged.
        if (!confirmed) return;

        IsLoading = true;
        StatusMessage = _localization.Format(LocalizationKeys.OptimizerPresetApplying, presetId);

        try
        {
            var report = await _core.ApplyPresetAsync(presetId);

            // The report's successful and failed counts are formatted into the status before the
            // reload.
            StatusMessage = _localization.Format(
                LocalizationKeys.OptimizerPresetCompleted,
                report.SuccessfulTweaks,
                report.FailedTweaks);
            // Reloading replaces every TweakInfo, so each tweak's IsApplied reflects what the
            // preset changed. IsLoading is released first, because LoadTweaksAsync returns at
            // once while it is set.
            IsLoading = false;
            await LoadTweaksAsync();

            // The completion message stays until the reload finishes; the delayed reset clears it
            // 4 seconds later.
            ClearStatusAfterDelay();
        }
        catch (Exception ex)
        {
            // Apart from the shown text fragment, licensing errors are recognized by substring
            // matching on the exception message against AppStrings.LicensingRequested.
            StatusMessage = string.Empty; // Clear on error as well
            if (ex.Message.Contains("запрошена", StringComparison.OrdinalIgnoreCase) ||
                ex.Message.Contains(AppStrings.LicensingRequested, StringComparison.OrdinalIgnoreCase))
            {
                var licenseContent = _localization.GetString(LocalizationKeys.OptimizerPresetLicenseRequired);
                await _dialogs.ShowLicenseRequiredAsync(licenseContent);
            }
            else
            {
                await _dialogs.ShowAlertAsync(
                    _localization.GetString(LocalizationKeys.OptimizerTweakDialogErrorTitle), 
                    _localization.Format(LocalizationKeys.OptimizerPresetErrorContent, ex.Message));
            }
        }
        finally
        {
            // Also runs after the early release above, so IsLoading ends false on every path past
            // the confirmation.
            IsLoading = false;
        }
    }

    /// <summary>
    /// No IsLoading guard here. The reload at the end returns without refreshing if another load is
    /// still running.
    /// </summary>
    [RelayCommand]
    public async Task RevertAllTweaksAsync()
    {
        var confirmed = await _dialogs.ConfirmAsync(
            _localization.GetString(LocalizationKeys.OptimizerRevertAllConfirmTitle),
            _localization.GetString(LocalizationKeys.OptimizerRevertAllConfirmContent),
            _localization.GetString(LocalizationKeys.OptimizerRevertAllConfirmButton),
            _localization.GetString(LocalizationKeys.CommonCancel),
            _localization.GetString(LocalizationKeys.OptimizerRevertAllConfirmAccent),
            _localization.GetString(LocalizationKeys.OptimizerRevertAllConfirmSuggestion),
            ConfirmSeverity.Critical,
            _localization.GetString(LocalizationKeys.OptimizerRevertAllConfirmMessage),
            AppIcons.Warning
        );
        if (!confirmed) return;

        StatusMessage = _localization.GetString(LocalizationKeys.OptimizerRevertAllStatus);
        try
        {
            var result = await _core.RevertAllTweaksAsync();
            // The core result's own message replaces the localized in-progress text.
            StatusMessage = result.Message;

            await LoadTweaksAsync();
        }
        catch (Exception ex)
        {
            StatusMessage = ex.Message;
        }
        finally
        {
            // Runs on success and on failure, so both the result and the error text are cleared
            // after the delay.
            ClearStatusAfterDelay();
        }
    }

    /// <summary>
    /// Invoked through each tweak's ToggleCommand. The direction is taken from the tweak's current
    /// IsApplied state.
    /// </summary>
    private async Task ToggleTweakAsync(TweakInfo tweak)
    {
        // Stops a second click from starting a parallel apply or revert of the same tweak while
        // one is in flight.
        if (tweak.IsBusy) return;

        var isEnabling = !tweak.IsApplied;

        // Safety interposition (the Safety Interposer)
        if (isEnabling && tweak.RiskLevel != AppSemanticKeys.RiskSafe)
        {
            var promptTitle = _localization.GetString(LocalizationKeys.OptimizerTweakDialogConfirmTitle);
            var promptContent = _localization.GetString(LocalizationKeys.OptimizerTweakDialogConfirmContent);

            var confirmed = await _dialogs.ConfirmAsync(
                _localization.GetString(LocalizationKeys.OptimizerTweakDialogConfirmStatusTitle),
                promptContent,
                _localization.GetString(LocalizationKeys.OptimizerTweakDialogConfirmStatusApply),
                _localization.GetString(LocalizationKeys.CommonCancel),
                tweak.Name,
                tweak.RiskLabel,
                MapConfirmSeverity(tweak.RiskLevel),
                promptTitle,
                AppIcons.Shield
            );
            if (!confirmed) return;
        }

        // Run-time elevation check
        if (tweak.RequiresAdmin && !DeviceInfoHelper.IsAdministrator())
        {
            var title = _localization.GetString(LocalizationKeys.CommonUnknownValue);
            var content = _localization.Format(LocalizationKeys.OptimizerTweakDialogRequiresAdmin, tweak.Name);
            await _dialogs.ShowAlertAsync(title, content, null, null, null, SegoeFluentIcons.Admin);
            return;
        }

        // IsBusy is set only after every early return above, so the finally block always pairs
        // with this assignment.
        tweak.IsBusy = true;
        StatusMessage = isEnabling
            ? _localization.Format(LocalizationKeys.OptimizerTweakApplyingStatus, tweak.Name)
            : _localization.Format(LocalizationKeys.OptimizerTweakReverting, tweak.Name);

        try
        {
            var success = isEnabling ?
               await _core.ApplyTweakCodeAsync(tweak.Id) :
               await _core.RevertTweakCodeAsync(tweak.Id);

            // The core returns an int code. 0 updates the tweak in place, -3 opens the license
            // dialog, -2 opens the elevation dialog, and any other value shows the generic error.
            if (success == 0)
            {
                // The tweak is updated in place with no list reload, so only this item's state and
                // action text change.
                tweak.IsApplied = isEnabling;
                tweak.RefreshActionText(_localization);
                StatusMessage = isEnabling ?
                    _localization.Format(LocalizationKeys.OptimizerTweakAppliedStatus, tweak.Name) :
                    _localization.Format(LocalizationKeys.OptimizerTweakRevertedStatus, tweak.Name);
                ClearStatusAfterDelay();
            }
            else if (success == -3)
            {
                StatusMessage = string.Empty;
                var title = _localization.GetString(LocalizationKeys.OptimizerTweakDialogLicenseTitle);
                await _dialogs.ShowLicenseRequiredAsync(title);
            }
            else if (success == -2)
            {
                StatusMessage = string.Empty;
                var title = _localization.GetString(LocalizationKeys.CommonUnknownValue);
                // The same -2 code gives one message when the process is not elevated and another
                // when it already is.
                var content = !DeviceInfoHelper.IsAdministrator()
                    ? _localization.GetString(LocalizationKeys.OptimizerTweakDialogLaunchAdminError)
                    : _localization.Format(LocalizationKeys.OptimizerTweakDialogAdminBlocked, tweak.Name);
                await _dialogs.ShowAlertAsync(title, content, null, null, null, SegoeFluentIcons.Admin);
            }
            else
            {
                StatusMessage = string.Empty; // Clear on tweak failure
                var title = _localization.GetString(LocalizationKeys.OptimizerTweakDialogErrorTitle);
                var content = _localization.Format(LocalizationKeys.OptimizerTweakDialogErrorContent, tweak.Name);
                await _dialogs.ShowAlertAsync(title, content);
            }
        }
        catch (Exception ex)
        {
            StatusMessage = string.Empty; // Clear on exception
            // Licensing is detected the same way as in ApplyPresetAsync, by substring matching on
            // the exception text.
            if (ex.Message.Contains("запрошена", StringComparison.OrdinalIgnoreCase) ||
                ex.Message.Contains(AppStrings.LicensingRequested, StringComparison.OrdinalIgnoreCase))
            {
                var licenseTitle = _localization.GetString(LocalizationKeys.OptimizerTweakDialogLicenseTitle);
                await _dialogs.ShowLicenseRequiredAsync(licenseTitle);
            }
            else
            {
                var exTitle = _localization.GetString(LocalizationKeys.OptimizerTweakDialogErrorTitle);
                var exContent = _localization.Format(LocalizationKeys.OptimizerTweakDialogErrorContent, tweak.Name);
                await _dialogs.ShowAlertAsync(exTitle, exContent);
            }
        }
        finally
        {
            tweak.IsBusy = false;
        }
    }

    /// <summary>
    /// Rebuilds every piece of localized text held in view-model state. Categories get their names
    /// from a key built out of each category code.
    /// </summary>
    private void OnLanguageChanged(object? sender, EventArgs e)
    {
        UpdateTabOptionsText();

        foreach (var category in Categories)
        {
            category.DisplayName = _localization.GetString($"Optimizer.Category.{category.Code}");
        }

        foreach (var tweak in AllTweaks)
        {
            tweak.Localize(_localization);
        }

        foreach (var service in Services)
        {
            service.Localize(_localization);
        }

        // Overwrites any transient status, such as an apply result, with the loading or
        // loaded-count text for the new language.
        StatusMessage = AllTweaks.Count == 0
            ? _localization.GetString(LocalizationKeys.CommonLoading)
            : _localization.Format(LocalizationKeys.OptimizerLoadedTweaks, AllTweaks.Count);
        // Relocalization changes item properties, not the collection, so bound lists are told to
        // re-read the filtered view.
        OnPropertyChanged(nameof(FilteredTweaks));
    }

    private void UpdateTabOptionsText()
    {
        // Positions 0 and 1 match the order of _tabOptions: tweaks first, services second.
        if (TabOptions.Count > 0)
            TabOptions[0].Label = _localization.GetString(LocalizationKeys.OptimizerTweaksTab);

        if (TabOptions.Count > 1)
            TabOptions[1].Label = _localization.GetString(LocalizationKeys.OptimizerServicesTab);
    }

    [ObservableProperty]
    private bool _isLoadingServices;

    [ObservableProperty]
    private string _servicesStatusMessage = string.Empty;

    [ObservableProperty]
    private string? _servicesSearchText = string.Empty;

    /// <summary>
    /// Filled in place by LoadServicesAsync, so bindings keep this same collection instance.
    /// </summary>
    public ObservableCollection<ServiceInfo> Services => _services;

    public IEnumerable<ServiceInfo> FilteredServices
    {
        get
        {
            // An empty or blank search returns the full list.
            if (string.IsNullOrWhiteSpace(ServicesSearchText))
            {
                return Services;
            }

            // The search text is trimmed and matched without regard to case against the display
            // name or the service name. Null names never match, so "  spool " finds any service
            // whose name contains "spool".
            var search = ServicesSearchText.Trim();
            return Services.Where(s =>
                (s.DisplayName?.Contains(search, StringComparison.OrdinalIgnoreCase) ?? false) ||
                (s.Name?.Contains(search, StringComparison.OrdinalIgnoreCase) ?? false));
        }
    }

    /// <summary>
    /// Also exposed as a command, so it can force a reload even after _servicesLoaded is true.
    /// Concurrent calls are dropped by the IsLoadingServices guard.
    /// </summary>
    [RelayCommand]
    public async Task LoadServicesAsync()
    {
        if (IsLoadingServices) return;
        IsLoadingServices = true;
        ServicesStatusMessage = _localization.GetString(LocalizationKeys.OptimizerServicesLoading);

        try
        {
            var list = await _core.GetServicesListAsync();

            foreach (var service in list)
            {
                // Localization and command wiring happen before the items enter the bound
                // collection, so the view never shows an unlocalized or inert row.
                service.Localize(_localization);

                // Setup toggle execution command per service
                service.ToggleCommand = new AsyncRelayCommand(() => ToggleServiceAsync(service));
            }

            // Batch update to Observable collection for UI rendering
            Services.ReplaceItems(list);

            _servicesLoaded = true;
            // The filtered view reads Services at access time, so it needs this notification after
            // the contents change.
            OnPropertyChanged(nameof(FilteredServices));
            ServicesStatusMessage = _localization.Format(
                LocalizationKeys.OptimizerServicesLoaded,
                Services.Count);
        }
        catch (Exception)
        {
            // The exception detail is not shown. _servicesLoaded stays false so the next visit
            // retries.
            ServicesStatusMessage = _localization.GetString(LocalizationKeys.OptimizerServicesLoadFailed);
        }
        finally
        {
            IsLoadingServices = false;
        }
    }

    /// <summary>
    /// Only switches between two states: Disabled goes to Manual, and every other startup type goes
    /// to Disabled.
    /// </summary>
    public async Task ToggleServiceAsync(ServiceInfo service)
    {
        // A null service or one already being changed is ignored, which stops overlapping calls
        // for the same service.
        if (service == null || service.IsBusy) return;

        var newStartupType = service.StartupType == AppServiceStartupKinds.Disabled ? AppServiceStartupKinds.Manual : AppServiceStartupKinds.Disabled;
        var isDisabling = newStartupType == AppServiceStartupKinds.Disabled;

        // Safety pre-warning interposition when disabling critical services
        if (isDisabling)
        {
            var confirmed = await _dialogs.ConfirmAsync(
                _localization.GetString(LocalizationKeys.OptimizerServicesDisableConfirmDialogTitle),
                _localization.GetString(LocalizationKeys.OptimizerServicesDisableConfirmDialogContent),
                _localization.GetString(LocalizationKeys.OptimizerServicesDisableConfirmDialogPrimaryButton),
                _localization.GetString(LocalizationKeys.CommonCancel),
                service.DisplayName,
                !string.IsNullOrWhiteSpace(service.Recommendation)
                    ? service.Recommendation
                    : _localization.GetString(LocalizationKeys.OptimizerServicesDisableConfirmDialogDefaultRecommendation),
                ConfirmSeverity.Warning,
                _localization.Format(LocalizationKeys.OptimizerServicesDisableConfirmDialogAccent, service.Name),
                AppIcons.BuildSettings
            );
            if (!confirmed) return;
        }

        service.IsBusy = true;
        ServicesStatusMessage = _localization.Format(LocalizationKeys.OptimizerServicesUpdating, service.DisplayName);

        try
        {
            var success = await _core.SetServiceStartupAsync(service.Name, newStartupType);
            // False leaves the service's state untouched and only reports failure. An exception
            // reports failure and also shows its message in a dialog.
            if (success)
            {
                service.StartupType = newStartupType;
                // Manual is shown as Enabled, so a toggle back from Disabled reads as enabled in
                // the list.
                service.Status = newStartupType == AppServiceStartupKinds.Disabled
                    ? AppServiceStatusKinds.Disabled
                    : AppServiceStatusKinds.Enabled;
                // Without this refresh the localized state text would still describe the old
                // startup type.
                service.RefreshLocalizedState(_localization);
                ServicesStatusMessage = _localization.Format(LocalizationKeys.OptimizerServicesToggleCompleted, service.DisplayName);
            }
            else
            {
                ServicesStatusMessage = _localization.Format(LocalizationKeys.OptimizerServicesToggleFailed, service.DisplayName);
            }
        }
        catch (Exception ex)
        {
            ServicesStatusMessage = _localization.Format(LocalizationKeys.OptimizerServicesToggleFailed, service.DisplayName);
            var title = _localization.GetString(LocalizationKeys.OptimizerServicesToggleDialogTitle);
            await _dialogs.ShowAlertAsync(title, ex.Message, null, null, null, SegoeFluentIcons.Cancel);
        }
        finally
        {
            service.IsBusy = false;
        }
    }

    /// <summary>
    /// Generated hook that fires only when the value actually changes. It loads each tab's data the
    /// first time, unless a load is already running.
    /// </summary>
    partial void OnSelectedTabIndexChanged(int value)
    {
        // The tweaks check uses an empty AllTweaks as "not loaded", so a load that returned no
        // tweaks is retried on every switch back.
        if (value == (int)OptimizerSubTab.Tweaks && AllTweaks.Count == 0 && !IsLoading)
        {
            _ = LoadTweaksAsync();
        }
        else if (value == (int)OptimizerSubTab.Services && !_servicesLoaded && !IsLoadingServices)
        {
            _ = LoadServicesAsync();
        }
    }

    partial void OnServicesSearchTextChanged(string? value)
    {
        OnPropertyChanged(nameof(FilteredServices));
    }

    partial void OnSelectedCategoryChanged(CategoryOption? value)
    {
        OnPropertyChanged(nameof(FilteredTweaks));
    }

    /// <summary>
    /// Compares category codes exactly. It runs only when the selected category is not "All".
    /// </summary>
    private bool FilterTweak(TweakInfo tweak) =>
        tweak.Category == SelectedCategory.Code;

    /// <summary>
    /// The order here sets the order of the category picker. "All" must stay first, because the
    /// constructor selects index 0.
    /// </summary>
    private void PopulateCategories()
    {
        Categories.Clear();
        Categories.Add(new CategoryOption(OptimizerCategoryCatalog.All, _localization.GetString(LocalizationKeys.OptimizerCategoryAll)));
        Categories.Add(new CategoryOption(OptimizerCategoryCatalog.CpuTweaks, _localization.GetString(LocalizationKeys.OptimizerCategoryCpuTweaks)));
        Categories.Add(new CategoryOption(OptimizerCategoryCatalog.MemoryTweaks, _localization.GetString(LocalizationKeys.OptimizerCategoryMemoryTweaks)));
        Categories.Add(new CategoryOption(OptimizerCategoryCatalog.NetworkTweaks, _localization.GetString(LocalizationKeys.OptimizerCategoryNetworkTweaks)));
        Categories.Add(new CategoryOption(OptimizerCategoryCatalog.StorageTweaks, _localization.GetString(LocalizationKeys.OptimizerCategoryStorageTweaks)));
        Categories.Add(new CategoryOption(OptimizerCategoryCatalog.GamingTweaks, _localization.GetString(LocalizationKeys.OptimizerCategoryGamingTweaks)));
        Categories.Add(new CategoryOption(OptimizerCategoryCatalog.PrivacyTweaks, _localization.GetString(LocalizationKeys.OptimizerCategoryPrivacyTweaks)));
    }

    /// <summary>
    /// Detaches from the localization service's event so it no longer holds this instance or calls
    /// it after disposal.
    /// </summary>
    public void Dispose()
    {
        _localization.LanguageChanged -= OnLanguageChanged;
    }
}
