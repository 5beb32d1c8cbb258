/*
 * Drives a software hub page with four sub-tabs: catalog install, package updates, a Windows app
 * debloater and an uninstaller with leftover cleanup. The constructor starts the catalog load and
 * the update check without awaiting them. The uninstaller and debloater lists load on their first
 * tab visit, through OnSelectedTabIndexChanged. Every long call goes to the core service, with a
 * busy flag raised before the await and cleared in finally, and the result is reported through one
 * of three status strings. Computed properties (FilteredApps, FilteredInstalledApps, HasUpdates,
 * ShowEmptyState) raise no change events of their own, so each method that changes their inputs
 * raises those events by hand.
 */
using System.Diagnostics;
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SolviVan.UI.Native.Models;
using SolviVan.UI.Models;
using SolviVan.UI.Services;
using SolviVan.UI.Utils;

namespace SolviVan.UI.ViewModels.Pages;

public partial class AppHubViewModel : ObservableObject, INavigationAware, IDisposable
{
    private readonly ICoreService _core;
    private readonly ILocalizationService _localization;
    private readonly IDialogService _dialogs;
    private readonly IDispatcherService _dispatcher;
    private readonly IPageLoadingPolicyService _loadingPolicy;

    /// <summary>
    /// Set only after a list has loaded without error, so a tab whose scan failed loads again when
    /// it is next selected.
    /// </summary>
    private bool _isBloatwareLoaded;
    private bool _isUninstallerInstalledLoaded;

    // ── Sub-tab selection ───────────────────────────────────────────────

    [ObservableProperty]
    [NotifyPropertyChangedFor(
        nameof(IsAppsTabSelected),
        nameof(IsCatalogTabSelected),
        nameof(IsUpdatesTabSelected),
        nameof(IsUninstallerTabSelected),
        nameof(IsDebloaterTabSelected))]
    private int _selectedTabIndex;

    public bool IsAppsTabSelected => SelectedTabIndex == (int)AppHubSubTab.Apps;
    /// <summary>
    /// Compares against the Apps index, so it is true exactly when IsAppsTabSelected is;
    /// SelectSubTab likewise maps the catalog key to the Apps tab.
    /// </summary>
    public bool IsCatalogTabSelected => SelectedTabIndex == (int)AppHubSubTab.Apps;
    public bool IsUpdatesTabSelected => SelectedTabIndex == (int)AppHubSubTab.Updates;
    public bool IsUninstallerTabSelected => SelectedTabIndex == (int)AppHubSubTab.Uninstaller;
    public bool IsDebloaterTabSelected => SelectedTabIndex == (int)AppHubSubTab.Debloater;

    /// <summary>
    /// The order here is the order UpdateTabLabels relies on: position 0 is Apps, 1 is Updates, 2
    /// is Uninstaller and 3 is Debloater. Each Value is the AppHubSubTab number that
    /// SelectedTabIndex takes when that segment is chosen.
    /// </summary>
    public ObservableCollection<SegmentedItem> TabOptions { get; } = new()
    {
        new SegmentedItem { Value = (int)AppHubSubTab.Apps,          IconGlyph = AppHubResourceKeys.IconApps,          IconSize = 14, LabelKey = AppHubResourceKeys.TabApps,         IconAnimationType = IconAnimationType.Pulse },
        new SegmentedItem { Value = (int)AppHubSubTab.Updates,       IconGlyph = AppHubResourceKeys.IconUpdates,       IconSize = 14, LabelKey = AppHubResourceKeys.TabUpdates,      IconAnimationType = IconAnimationType.Tilt  },
        new SegmentedItem { Value = (int)AppHubSubTab.Uninstaller,   IconGlyph = AppHubResourceKeys.IconUninstall,     IconSize = 14, LabelKey = AppHubResourceKeys.TabUninstaller,  IconAnimationType = IconAnimationType.Tilt  },
        new SegmentedItem { Value = (int)AppHubSubTab.Debloater,     IconGlyph = AppHubResourceKeys.IconDebloater,     IconSize = 14, LabelKey = AppHubResourceKeys.TabDebloater,    IconAnimationType = IconAnimationType.RotateClockwise },
    };

    // ── Catalog state ───────────────────────────────────────────────────

    public ObservableCollection<CatalogApp> AllApps { get; } = new();
    /// <summary>
    /// Its count feeds HasUpdates, ShowEmptyState and the Updates tab label, so any change to it
    /// must be followed by the matching OnPropertyChanged calls and by UpdateTabLabels.
    /// </summary>
    public ObservableCollection<SoftwareUpdateItem> SoftwareUpdates { get; } = new();
    public ObservableCollection<CategoryItem> Categories { get; } = new();

    [ObservableProperty]
    private CategoryItem? _selectedCategory;

    [ObservableProperty]
    private string _searchText = string.Empty;

    [ObservableProperty]
    private bool _isLoadingCatalog;

    [ObservableProperty]
    private bool _isCheckingUpdates;

    [ObservableProperty]
    private bool _isOperating;

    [ObservableProperty]
    private string _statusMessage = string.Empty;

    // ── Bloatware state ─────────────────────────────────────────────────

    [ObservableProperty]
    private ObservableCollection<BloatwareApp> _bloatwareApps = new();

    [ObservableProperty]
    private bool _isLoadingBloatware;

    [ObservableProperty]
    private string _bloatwareStatusMessage = string.Empty;

    // ── Uninstaller State ───────────────────────────────────────────────

    public ObservableCollection<InstalledApp> InstalledApps { get; } = new();
    public ObservableCollection<LeftoverItem> Leftovers { get; } = new();

    [ObservableProperty]
    private InstalledApp? _selectedInstalledApp;

    [ObservableProperty]
    private bool _isLoadingInstalledApps;

    [ObservableProperty]
    private bool _isScanningLeftovers;

    [ObservableProperty]
    private string _uninstallerSearchText = string.Empty;

    [ObservableProperty]
    private string _uninstallerStatusMessage = string.Empty;

    // Computed collection filters
    public bool HasUpdates => SoftwareUpdates.Count > 0;
    /// <summary>
    /// Depends on both the busy flag and the list, so CheckUpdatesAsync raises it before the check,
    /// after the list is replaced and again in finally once the flag is cleared.
    /// </summary>
    public bool ShowEmptyState => !IsCheckingUpdates && SoftwareUpdates.Count == 0;

    public IEnumerable<CatalogApp> FilteredApps
    {
        get
        {
            // Builds a deferred query, so the filters run again on every enumeration and always
            // see the current AllApps, SelectedCategory and SearchText.
            var filtered = AllApps.AsEnumerable();
            // A null category, a blank value or the All value leaves the category filter off; any
            // other value keeps only apps whose Category matches it, ignoring case.
            if (SelectedCategory is not null && !string.IsNullOrWhiteSpace(SelectedCategory.Value)
                && !string.Equals(SelectedCategory.Value, AppHubResourceKeys.CategoryAll, StringComparison.OrdinalIgnoreCase))
            {
                filtered = filtered.Where(a => string.Equals(a.Category, SelectedCategory.Value, StringComparison.OrdinalIgnoreCase));
            }

            if (!string.IsNullOrWhiteSpace(SearchText))
            {
                // Trimming means a search of "  fire " matches the same apps as "fire"; a term
                // matches if any of name, description or winget id contains it.
                var term = SearchText.Trim();
                filtered = filtered.Where(a =>
                    a.Name.Contains(term, StringComparison.OrdinalIgnoreCase)
                    || a.Description.Contains(term, StringComparison.OrdinalIgnoreCase)
                    || a.WingetId.Contains(term, StringComparison.OrdinalIgnoreCase));
            }

            return filtered;
        }
    }

    partial void OnSelectedTabIndexChanged(int value)
    {
        // The loaded and loading flags make each list load once, on its first visit, rather than
        // when the page opens.
        if (value == (int)AppHubSubTab.Uninstaller && !_isUninstallerInstalledLoaded && !IsLoadingInstalledApps)
        {
            // The task is discarded because the load catches its own errors and reports them in
            // UninstallerStatusMessage.
            _ = LoadInstalledAppsAsync();
        }

        if (value == (int)AppHubSubTab.Debloater && !_isBloatwareLoaded && !IsLoadingBloatware)
        {
            _ = LoadBloatwareAppsAsync();
        }
    }

    /// <summary>
    /// FilteredApps is computed, so a change to either of its inputs must announce it for the bound
    /// list to refresh.
    /// </summary>
    partial void OnSelectedCategoryChanged(CategoryItem? value)
        => OnPropertyChanged(nameof(FilteredApps));

    partial void OnSearchTextChanged(string value)
        => OnPropertyChanged(nameof(FilteredApps));

    partial void OnUninstallerSearchTextChanged(string value)
        => OnPropertyChanged(nameof(FilteredInstalledApps));

    public AppHubViewModel(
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
        // Unsubscribed in Dispose; without that call the localization service keeps this view
        // model alive through the handler.
        _localization.LanguageChanged += OnLanguageChanged;

        // Initialize tab labels with current language
        UpdateTabLabels();
        StatusMessage = _localization.GetString(AppHubResourceKeys.StatusLoadingCatalog);

        // Both calls start at once and are not awaited; each sets its own busy flag and writes
        // StatusMessage, so the message shown is whichever finished last.
        _ = LoadCatalogAsync();
        _ = CheckUpdatesAsync();
    }

    private void OnLanguageChanged(object? sender, EventArgs e)
    {
        // Category names and the Debloater item texts are built from the active language, so they
        // are rebuilt here rather than left in the language they were first loaded in.
        RefreshCategoryNames();
        UpdateTabLabels();
        foreach (var app in BloatwareApps)
        {
            app.Localize(_localization);
        }
    }

    public void OnNavigatedTo(object? parameter)
    {
        // Accepts three parameter forms: the sub-tab enum, a sub-tab key string or a raw index.
        // Anything else, or an index outside 0 to TabOptions.Count - 1, leaves the current tab
        // unchanged.
        if (parameter is AppHubSubTab sub)
        {
            // The generated setter raises the changed hook only when the value differs, so
            // navigating to the tab already shown starts no new load.
            SelectedTabIndex = (int)sub;
            return;
        }

        if (parameter is string tabStr)
        {
            SelectSubTab(tabStr);
            return;
        }

        if (parameter is int idx)
        {
            if (idx >= 0 && idx < TabOptions.Count)
                SelectedTabIndex = idx;
        }
    }

    public void OnNavigatedFrom() { }

    /// <summary>
    /// Keys are compared ignoring case; an unknown key leaves SelectedTabIndex as it is.
    /// </summary>
    public void SelectSubTab(string subTab)
    {
        if (string.Equals(subTab, AppHubResourceKeys.TabCatalog, StringComparison.OrdinalIgnoreCase)
            || string.Equals(subTab, AppHubResourceKeys.SubTabApps, StringComparison.OrdinalIgnoreCase))
        {
            SelectedTabIndex = (int)AppHubSubTab.Apps;
            return;
        }

        if (string.Equals(subTab, AppHubResourceKeys.SubTabUpdates, StringComparison.OrdinalIgnoreCase))
        {
            SelectedTabIndex = (int)AppHubSubTab.Updates;
            return;
        }

        if (string.Equals(subTab, AppHubResourceKeys.SubTabUninstaller, StringComparison.OrdinalIgnoreCase))
        {
            SelectedTabIndex = (int)AppHubSubTab.Uninstaller;
            return;
        }

        if (string.Equals(subTab, AppHubResourceKeys.SubTabDebloater, StringComparison.OrdinalIgnoreCase))
        {
            SelectedTabIndex = (int)AppHubSubTab.Debloater;
        }
    }

    /// <summary>
    /// Writes labels by position, and each Count check skips a slot that does not exist.
    /// </summary>
    private void UpdateTabLabels()
    {
        if (TabOptions.Count > 0)
        {
            TabOptions[0].Label = _localization.GetString(AppHubResourceKeys.TabApps);
        }

        if (TabOptions.Count > 1)
        {
            var baseLabel = _localization.GetString(AppHubResourceKeys.TabUpdates);
            // Appends the pending update count, so with 3 updates the label reads as the localized
            // base text followed by " (3)", and with none it is the plain text.
            TabOptions[1].Label = SoftwareUpdates.Count > 0 ? $"{baseLabel} ({SoftwareUpdates.Count})" : baseLabel;
        }

        if (TabOptions.Count > 2)
        {
            TabOptions[2].Label = _localization.GetString(AppHubResourceKeys.TabUninstaller);
        }

        if (TabOptions.Count > 3)
        {
            TabOptions[3].Label = _localization.GetString(AppHubResourceKeys.TabDebloater);
        }
    }

    /// <summary>
    /// Runs only after a catalog has loaded, since an empty Categories list returns at once.
    /// </summary>
    private void RefreshCategoryNames()
    {
        if (Categories.Count == 0) return;
        // Only Turkish swaps in a display alias; in every other language a category is shown by
        // its raw value.
        var isTurkish = string.Equals(_localization.CurrentLanguageCode, AppHubResourceKeys.LanguageCodeTr, StringComparison.OrdinalIgnoreCase);
        var allLabel = _localization.GetString(AppHubResourceKeys.CategoryAllLabel);
        foreach (var cat in Categories)
        {
            if (string.Equals(cat.Value, AppHubResourceKeys.CategoryAll, StringComparison.OrdinalIgnoreCase))
            {
                cat.Content = allLabel;
                continue;
            }

            // Takes the alias from the first app in that category; if there is no such app or its
            // alias is blank, the raw value is used instead.
            var sample = AllApps.FirstOrDefault(a => string.Equals(a.Category, cat.Value, StringComparison.OrdinalIgnoreCase));
            cat.Content = isTurkish && !string.IsNullOrWhiteSpace(sample?.CategoryDisplay)
                ? sample.CategoryDisplay
                : cat.Value;
        }
    }

    public void Dispose()
    {
        _localization.LanguageChanged -= OnLanguageChanged;
    }

    // ── Load & Search ───────────────────────────────────────────────────

    [RelayCommand]
    public async Task LoadCatalogAsync()
    {
        // A second call while a load is running returns at once instead of starting a parallel
        // fetch.
        if (IsLoadingCatalog) return;
        IsLoadingCatalog = true;
        StatusMessage = _localization.GetString(AppHubResourceKeys.StatusFetchingCatalog);

        try
        {
            var catalog = await _core.GetSoftwareCatalogAsync();

            var allLabel = _localization.GetString(AppHubResourceKeys.CategoryAllLabel);
            // The All entry always comes first, and FilteredApps treats its value as "no category
            // filter".
            var allCat = new CategoryItem(AppHubResourceKeys.CategoryAll, allLabel);
            var categoryItems = new List<CategoryItem> { allCat };

            // Map raw category to Turkish display alias using the catalog's CategoryDisplay property
            var isTurkish = string.Equals(_localization.CurrentLanguageCode, AppHubResourceKeys.LanguageCodeTr, StringComparison.OrdinalIgnoreCase);
            // Distinct ignores case and keeps the first spelling seen, so "Tools", "tools" and
            // "Browsers" give All, Browsers, Tools. Apps with a blank category are left out of the
            // list.
            var distinct = catalog
                .Where(c => !string.IsNullOrWhiteSpace(c.Category))
                .Select(c => c.Category)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .OrderBy(c => c);

            foreach (var raw in distinct)
            {
                var sample = catalog.FirstOrDefault(c => string.Equals(c.Category, raw, StringComparison.OrdinalIgnoreCase));
                var display = isTurkish && !string.IsNullOrWhiteSpace(sample?.CategoryDisplay)
                    ? sample.CategoryDisplay
                    : raw;
                categoryItems.Add(new CategoryItem(raw, display));
            }

            // Apps are replaced before categories so that, when SelectedCategory is reset below,
            // its change handler filters the new catalog.
            AllApps.ReplaceItems(catalog);
            Categories.ReplaceItems(categoryItems);

            // The old selection is matched by value against the new list, ignoring case; if that
            // category has gone, or nothing was selected, the selection falls back to All.
            var previousValue = SelectedCategory?.Value;
            var restoredCategory = !string.IsNullOrWhiteSpace(previousValue)
                ? categoryItems.FirstOrDefault(item => string.Equals(item.Value, previousValue, StringComparison.OrdinalIgnoreCase))
                : null;

            SelectedCategory = restoredCategory ?? allCat;
            OnPropertyChanged(nameof(FilteredApps));
            StatusMessage = _localization.Format(AppHubResourceKeys.StatusCatalogLoaded, AllApps.Count);
        }
        catch (Exception ex)
        {
            // On failure the old apps and categories stay in place; only the status message
            // changes.
            StatusMessage = _localization.Format(AppHubResourceKeys.StatusCatalogFailed, ex.Message);
        }
        finally
        {
            IsLoadingCatalog = false;
        }
    }

    // ── Install ─────────────────────────────────────────────────────────

    [RelayCommand]
    public async Task InstallAppAsync(CatalogApp? app)
    {
        // IsOperating is shared with the update and install-selected commands, so only one of them
        // changes packages at a time.
        if (app is null || IsOperating) return;
        IsOperating = true;
        app.IsInstalling = true;
        StatusMessage = _localization.Format(AppHubResourceKeys.StatusInstalling, app.Name);

        try
        {
            var success = await _core.InstallSoftwarePackageAsync(app.WingetId);
            if (success)
            {
                // IsInstalled is set only on a true result; a false result or an exception leaves
                // it as it was, and finally always clears the row's spinner and the page lock.
                app.IsInstalled = true;
                StatusMessage = _localization.Format(AppHubResourceKeys.StatusInstalledSuccess, app.Name);
            }
            else
            {
                StatusMessage = _localization.Format(AppHubResourceKeys.StatusInstalledFailed, app.Name);
            }
        }
        catch (Exception ex)
        {
            StatusMessage = _localization.Format(AppHubResourceKeys.StatusInstallError, ex.Message);
        }
        finally
        {
            app.IsInstalling = false;
            IsOperating = false;
        }
    }

    [RelayCommand]
    public async Task InstallSelectedAsync()
    {
        // Installed apps are dropped even if still ticked, so the count shown in the dialog is the
        // number that will actually be attempted.
        var selected = AllApps.Where(a => a.IsSelected).Where(a => !a.IsInstalled).ToList();
        if (selected.Count == 0)
        {
            StatusMessage = _localization.GetString(AppHubResourceKeys.MsgNoPackagesSelected);
            return;
        }

        var confirmed = await _dialogs.ConfirmAsync(
            _localization.GetString(AppHubResourceKeys.MsgInstallSelectedTitle),
            _localization.GetString(AppHubResourceKeys.MsgInstallSelectedSubtitle),
            _localization.GetString(AppHubResourceKeys.MsgInstallSelectedPrimary),
            _localization.GetString(AppHubResourceKeys.ActionCancel),
            _localization.Format(AppHubResourceKeys.MsgInstallSelectedMessage, selected.Count),
            _localization.GetString(AppHubResourceKeys.MsgInstallSelectedNote),
            Contracts.Models.ConfirmSeverity.Info,
            _localization.GetString(AppHubResourceKeys.MsgInstallSelectedPrefix),
            AppHubResourceKeys.IconInstall);

        if (!confirmed) return;

        IsOperating = true;
        var count = 0;
        // Packages install one after another, each awaited before the next starts.
        foreach (var app in selected)
        {
            app.IsInstalling = true;
            StatusMessage = _localization.Format(AppHubResourceKeys.StatusInstallingProgress, app.Name, count + 1, selected.Count);
            // An install that throws counts as a failed one, so the row and the page are freed.
            bool success;
            try { success = await _core.InstallSoftwarePackageAsync(app.WingetId); }
            catch (Exception) { success = false; }
            if (success)
            {
                app.IsInstalled = true;
                // Counts successes only, so with 3 selected and 1 failing the final message
                // reports 2 of 3.
                count++;
            }
            app.IsInstalling = false;
            // Each attempted row is unticked whether or not it succeeded, so a failed package must
            // be ticked again to retry it.
            app.IsSelected = false;
        }

        StatusMessage = _localization.Format(AppHubResourceKeys.StatusInstallCompleted, count, selected.Count);
        IsOperating = false;
    }

    // ── Updates ─────────────────────────────────────────────────────────

    [RelayCommand]
    public async Task CheckUpdatesAsync()
    {
        if (IsCheckingUpdates) return;
        IsCheckingUpdates = true;
        // Raised at once so the empty-state view hides while the check runs, as ShowEmptyState is
        // false while IsCheckingUpdates is true.
        OnPropertyChanged(nameof(ShowEmptyState));
        StatusMessage = _localization.GetString(AppHubResourceKeys.StatusCheckingUpdates);

        try
        {
            var updates = await _core.CheckSoftwareUpdatesAsync();
            SoftwareUpdates.ReplaceItems(updates);
            OnPropertyChanged(nameof(HasUpdates));
            OnPropertyChanged(nameof(ShowEmptyState));
            StatusMessage = SoftwareUpdates.Count > 0
                ? _localization.Format(AppHubResourceKeys.StatusUpdatesAvailable, SoftwareUpdates.Count)
                : _localization.GetString(AppHubResourceKeys.StatusUpdatesNone);
            // Re-runs the label pass so the Updates tab shows the new count.
            UpdateTabLabels();
        }
        catch (Exception ex)
        {
            StatusMessage = _localization.Format(AppHubResourceKeys.StatusUpdateCheckFailed, ex.Message);
        }
        finally
        {
            IsCheckingUpdates = false;
            // Raised again in finally because ShowEmptyState also depends on IsCheckingUpdates,
            // which only becomes false here, and because a failed check skips the raises in try.
            OnPropertyChanged(nameof(HasUpdates));
            OnPropertyChanged(nameof(ShowEmptyState));
        }
    }

    [RelayCommand]
    public async Task UpdateAppAsync(SoftwareUpdateItem? item)
    {
        if (item is null || IsOperating) return;
        IsOperating = true;
        item.IsUpdating = true;
        StatusMessage = _localization.Format(AppHubResourceKeys.StatusUpdating, item.Name, item.AvailableVersion);

        try
        {
            var success = await _core.UpdateSoftwarePackageAsync(item.Id);
            if (success)
            {
                StatusMessage = _localization.Format(AppHubResourceKeys.StatusUpdateSuccess, item.Name, item.AvailableVersion);
                // Only a successful update removes the row; the count-based properties and the tab
                // label are then refreshed so they match the shorter list.
                SoftwareUpdates.Remove(item);
                OnPropertyChanged(nameof(HasUpdates));
                OnPropertyChanged(nameof(ShowEmptyState));
                UpdateTabLabels();
            }
            else
            {
                StatusMessage = _localization.Format(AppHubResourceKeys.StatusUpdateFailed, item.Name);
            }
        }
        catch (Exception ex)
        {
            StatusMessage = _localization.Format(AppHubResourceKeys.StatusUpdateError, ex.Message);
        }
        finally
        {
            item.IsUpdating = false;
            IsOperating = false;
        }
    }

    [RelayCommand]
    public async Task UpdateAllAsync()
    {
        // Returns with no dialog when the list is empty or another operation holds the page.
        if (SoftwareUpdates.Count == 0 || IsOperating) return;

        var confirmed = await _dialogs.ConfirmAsync(
            _localization.GetString(AppHubResourceKeys.MsgUpdateAllTitle),
            _localization.GetString(AppHubResourceKeys.MsgUpdateAllSubtitle),
            _localization.GetString(AppHubResourceKeys.MsgUpdateAllTitle),
            _localization.GetString(AppHubResourceKeys.ActionCancel),
            _localization.Format(AppHubResourceKeys.MsgUpdateAllMessage, SoftwareUpdates.Count),
            _localization.GetString(AppHubResourceKeys.MsgUpdateAllNote),
            Contracts.Models.ConfirmSeverity.Warning,
            _localization.GetString(AppHubResourceKeys.MsgUpdateAllPrefix),
            SegoeFluentIcons.Info);

        if (!confirmed) return;

        IsOperating = true;
        StatusMessage = _localization.GetString(AppHubResourceKeys.StatusUpdatingAll);
        try
        {
            var success = await _core.UpdateAllSoftwareAsync();
            // A false result still shows a completion message, as a different one from full
            // success.
            StatusMessage = success
                ? _localization.GetString(AppHubResourceKeys.StatusUpdateAllSuccess)
                : _localization.GetString(AppHubResourceKeys.StatusUpdateAllDone);
            // Reloads the list to show what is still pending; IsOperating stays true until this
            // check ends. If a check is already running, this call returns at once without
            // reloading.
            await CheckUpdatesAsync();
        }
        catch (Exception ex)
        {
            StatusMessage = _localization.Format(AppHubResourceKeys.StatusUpdateAllFailed, ex.Message);
        }
        finally
        {
            IsOperating = false;
        }
    }

    // ── Bloatware Remover ──────────────────────────────────────────────

    [RelayCommand]
    public async Task LoadBloatwareAppsAsync()
    {
        if (IsLoadingBloatware) return;
        IsLoadingBloatware = true;
        BloatwareStatusMessage = _localization.GetString(AppHubResourceKeys.StatusScanningBloatware);

        try
        {
            var apps = await _core.GetDebloatAppsAsync();
            // The existing collection is cleared and refilled rather than replaced, so bindings to
            // BloatwareApps keep the same instance.
            BloatwareApps.Clear();
            foreach (var app in apps)
            {
                // Each item is localized, given an icon glyph and an icon URL, and given its own
                // uninstall command bound to that item, so a row can remove itself without a
                // command parameter.
                app.Localize(_localization);
                app.IconGlyph = BloatwareApp.GetDefaultGlyph(app.PackageName, app.DisplayName);
                app.IconUrl = AppxIconHelper.ResolveIconUrl(app.PackageName, app.DisplayName);
                app.UninstallCommand = new AsyncRelayCommand(() => UninstallBloatwareAppAsync(app));
                BloatwareApps.Add(app);
            }
            // A failed scan shows its error and leaves the loaded flag false, so the tab retries
            // on the next visit.
            _isBloatwareLoaded = true;
            // The status counts only packages still installed, not every item the scan returned.
            BloatwareStatusMessage = _localization.Format(AppHubResourceKeys.StatusBloatwareCount, BloatwareApps.Count(a => a.IsInstalled));
        }
        catch (Exception ex)
        {
            BloatwareStatusMessage = _localization.Format(AppHubResourceKeys.StatusScanFailed, ex.Message);
        }
        finally
        {
            IsLoadingBloatware = false;
        }
    }

    [RelayCommand]
    public async Task UninstallBloatwareAppAsync(BloatwareApp? app)
    {
        // Busy state is per item, not the page-wide IsOperating, so different packages can be
        // removed at the same time, while a package already removed or in progress is ignored.
        if (app is null || !app.IsInstalled || app.IsBusy) return;

        var confirmed = await _dialogs.ConfirmAsync(
            _localization.GetString(AppHubResourceKeys.MsgDebloatUninstallTitle),
            _localization.GetString(AppHubResourceKeys.MsgDebloatUninstallSubtitle),
            _localization.GetString(AppHubResourceKeys.MsgDebloatUninstallPrimary),
            _localization.GetString(AppHubResourceKeys.ActionCancel),
            app.DisplayName,
            _localization.GetString(AppHubResourceKeys.MsgUninstallAppPublisherUnknown),
            Contracts.Models.ConfirmSeverity.Danger,
            _localization.GetString(AppHubResourceKeys.MsgDebloatUninstallPrefix),
            AppHubResourceKeys.IconUninstall);

        if (!confirmed) return;
        app.IsBusy = true;
        BloatwareStatusMessage = _localization.Format(AppHubResourceKeys.StatusRemovingPackage, app.DisplayName);

        try
        {
            var success = await _core.UninstallAppAsync(app.PackageName);
            if (success)
            {
                // Marking the item not installed makes a later call for it return at the guard
                // above.
                app.IsInstalled = false;
                BloatwareStatusMessage = _localization.Format(AppHubResourceKeys.StatusPackageRemoved, app.DisplayName);
            }
            else
            {
                BloatwareStatusMessage = _localization.Format(AppHubResourceKeys.StatusPackageRemoveFailed, app.DisplayName);
            }
        }
        catch (Exception)
        {
            // An exception is reported with the same message as a false result, with no exception
            // text.
            BloatwareStatusMessage = _localization.Format(AppHubResourceKeys.StatusPackageRemoveFailed, app.DisplayName);
        }
        finally
        {
            app.IsBusy = false;
        }
    }

    // ── Uninstaller ─────────────────────────────────────────────────────

    [RelayCommand]
    public async Task LoadInstalledAppsAsync()
    {
        if (IsLoadingInstalledApps) return;
        IsLoadingInstalledApps = true;
        UninstallerStatusMessage = _localization.GetString(AppHubResourceKeys.StatusScanningInstalled);

        try
        {
            var apps = await _core.GetInstalledAppsAsync();
            // FilteredInstalledApps is raised by hand after the swap, since it does not track the
            // collection on its own.
            InstalledApps.ReplaceItems(apps);
            _isUninstallerInstalledLoaded = true;
            OnPropertyChanged(nameof(FilteredInstalledApps));
            UninstallerStatusMessage = _localization.Format(AppHubResourceKeys.StatusFoundApps, InstalledApps.Count);
        }
        catch (Exception ex)
        {
            UninstallerStatusMessage = _localization.Format(AppHubResourceKeys.StatusScanFailed, ex.Message);
        }
        finally
        {
            IsLoadingInstalledApps = false;
        }
    }

    [RelayCommand]
    public async Task UninstallAppAsync(InstalledApp? app)
    {
        // Unlike the other package commands, this one takes no busy guard, and the confirmation
        // dialog comes first.
        if (app is null) return;

        var confirmed = await _dialogs.ConfirmAsync(
            _localization.GetString(AppHubResourceKeys.MsgUninstallAppTitle),
            _localization.GetString(AppHubResourceKeys.MsgUninstallAppSubtitle),
            _localization.GetString(AppHubResourceKeys.MsgUninstallAppPrimary),
            _localization.GetString(AppHubResourceKeys.ActionCancel),
            app.DisplayName,
            !string.IsNullOrWhiteSpace(app.Publisher)
                ? app.Publisher
                : _localization.GetString(AppHubResourceKeys.MsgUninstallAppPublisherUnknown),
            Contracts.Models.ConfirmSeverity.Danger,
            !string.IsNullOrWhiteSpace(app.DisplayVersion)
                ? _localization.Format(AppHubResourceKeys.MsgUninstallAppVersionLabel, app.DisplayVersion)
                : null,
            AppHubResourceKeys.IconUninstall);

        if (!confirmed) return;

        // Prefers the quiet command, and falls back to the normal one when the quiet one is blank;
        // if both are blank no process starts.
        var uninstallStr = !string.IsNullOrWhiteSpace(app.QuietUninstallString)
            ? app.QuietUninstallString
            : app.UninstallString;

        if (string.IsNullOrWhiteSpace(uninstallStr))
        {
            UninstallerStatusMessage = _localization.GetString(AppHubResourceKeys.StatusNoUninstaller);
            return;
        }

        try
        {
            UninstallerStatusMessage = _localization.Format(AppHubResourceKeys.StatusUninstalling, app.DisplayName);

            var (fileName, arguments) = SplitCommandLine(uninstallStr);

            // Shell execution lets the system resolve the file name through its usual search and
            // run the uninstaller in its own window.
            var psi = new ProcessStartInfo(fileName, arguments)
            {
                UseShellExecute = true
            };

            // Start can return no process object, in which case there is nothing to wait on and
            // the leftover scan begins at once.
            using var process = Process.Start(psi);
            if (process is not null)
            {
                await process.WaitForExitAsync();
            }

            UninstallerStatusMessage = _localization.GetString(AppHubResourceKeys.StatusWaitingLeftover);
            // The leftover scan runs only after the uninstaller process exits, so it sees what
            // that process left behind.
            await ScanLeftoversAsync(app);
        }
        catch (Exception ex)
        {
            UninstallerStatusMessage = _localization.Format(AppHubResourceKeys.StatusUninstallFailed, ex.Message);
        }
    }

    [RelayCommand]
    public async Task ScanLeftoversAsync(InstalledApp? app)
    {
        // A scan already in progress makes this call return, including the one made after an
        // uninstall.
        if (app is null || IsScanningLeftovers) return;

        IsScanningLeftovers = true;
        // Remembered so CleanLeftoversAsync can rescan the same app after a cleanup.
        SelectedInstalledApp = app;
        // Cleared before the await so the old results disappear while the new scan runs.
        Leftovers.Clear();
        UninstallerStatusMessage = _localization.Format(AppHubResourceKeys.StatusScanningLeftover, app.DisplayName);

        try
        {
            var found = await _core.ScanAppLeftoversAsync(app.DisplayName, app.Publisher);
            Leftovers.ReplaceItems(found);

            UninstallerStatusMessage = found.Count > 0
                ? _localization.Format(AppHubResourceKeys.StatusLeftoverFound, found.Count, app.DisplayName)
                : _localization.Format(AppHubResourceKeys.StatusNoLeftoverFound, app.DisplayName);
        }
        catch (Exception ex)
        {
            UninstallerStatusMessage = _localization.Format(AppHubResourceKeys.StatusLeftoverScanFailed, ex.Message);
        }
        finally
        {
            IsScanningLeftovers = false;
        }
    }

    [RelayCommand]
    public async Task CleanLeftoversAsync()
    {
        var selected = Leftovers.Where(l => l.IsSelected).ToList();
        if (selected.Count == 0)
        {
            UninstallerStatusMessage = _localization.GetString(AppHubResourceKeys.StatusNoLeftoverSelected);
            return;
        }

        var confirmed = await _dialogs.ConfirmAsync(
            _localization.GetString(AppHubResourceKeys.MsgCleanLeftoverTitle),
            _localization.GetString(AppHubResourceKeys.MsgCleanLeftoverSubtitle),
            _localization.GetString(AppHubResourceKeys.MsgCleanLeftoverPrimary),
            _localization.GetString(AppHubResourceKeys.ActionCancel),
            _localization.Format(AppHubResourceKeys.MsgCleanLeftoverMessage, selected.Count),
            _localization.GetString(AppHubResourceKeys.MsgCleanLeftoverNote),
            Contracts.Models.ConfirmSeverity.Danger,
            _localization.GetString(AppHubResourceKeys.MsgCleanLeftoverPrefix),
            AppHubResourceKeys.IconUninstall);

        if (!confirmed) return;

        UninstallerStatusMessage = _localization.Format(AppHubResourceKeys.StatusCleaningSelected, selected.Count);

        try
        {
            // The report counts deleted files, folders and registry keys separately, and all three
            // go into the summary message.
            var report = await _core.CleanLeftoversAsync(selected);

            UninstallerStatusMessage = _localization.Format(AppHubResourceKeys.StatusCleanedSummary, report.DeletedFiles, report.DeletedDirs, report.DeletedRegKeys);

            if (SelectedInstalledApp is not null)
            {
                // Rescans so the list shows only what is still on disk or in the registry after
                // cleaning.
                await ScanLeftoversAsync(SelectedInstalledApp);
            }

            // The continuation runs off the UI thread, so the message is cleared through the
            // dispatcher about four seconds after the summary appears.
            _ = Task.Delay(4000).ContinueWith(_ =>
                _dispatcher?.ExecuteOnUIThread(() => UninstallerStatusMessage = string.Empty));
        }
        catch (Exception ex)
        {
            // The status is cleared because the error goes to a dialog instead. Exception texts
            // matching either licensing key open the license dialog; any other error opens a
            // general alert with the raw message.
            UninstallerStatusMessage = string.Empty;
            if (ex.Message.Contains(AppHubResourceKeys.PrivacyLicenseRequiredKey, StringComparison.OrdinalIgnoreCase)
                || ex.Message.Contains(AppHubResourceKeys.LicensingStatusRequired, StringComparison.OrdinalIgnoreCase))
            {
                var licenseDetails = _localization.GetString(AppHubResourceKeys.MsgPrivacyLicenseRequired);
                await _dialogs.ShowLicenseRequiredAsync(licenseDetails);
            }
            else
            {
                var alertTitle = _localization.GetString(AppHubResourceKeys.MsgLeftoverAccessDenied);
                await _dialogs.ShowAlertAsync(alertTitle, ex.Message);
            }
        }
    }

    public IEnumerable<InstalledApp> FilteredInstalledApps
    {
        get
        {
            // With no search text the collection itself is returned; otherwise a deferred,
            // trimmed, case-insensitive match on name or publisher.
            if (string.IsNullOrWhiteSpace(UninstallerSearchText))
                return InstalledApps;

            var term = UninstallerSearchText.Trim();
            return InstalledApps.Where(a =>
                a.DisplayName.Contains(term, StringComparison.OrdinalIgnoreCase)
                || a.Publisher.Contains(term, StringComparison.OrdinalIgnoreCase));
        }
    }

    /// <summary>
    /// Splits a stored uninstall command into an executable and its arguments, trying four shapes
    /// in order: msiexec prefix, quoted path, unquoted path ending in an executable extension, then
    /// a split on the first space.
    /// </summary>
    private static (string fileName, string arguments) SplitCommandLine(string commandLine)
    {
        var trimmed = commandLine.Trim();

        // MSI: msiexec.exe /I{GUID} /quiet ...
        if (trimmed.StartsWith(AppHubResourceKeys.MsiExecPrefix, StringComparison.OrdinalIgnoreCase))
        {
            var spaceIdx = trimmed.IndexOf(' ');
            // The executable is always replaced by MsiExecName, and everything after the first
            // space becomes the arguments; with no space the arguments are empty.
            return spaceIdx > 0
                ? (AppHubResourceKeys.MsiExecName, trimmed[(spaceIdx + 1)..].Trim())
                : (AppHubResourceKeys.MsiExecName, string.Empty);
        }

        // Quoted path: "C:\...\uninst.exe" /SILENT
        if (trimmed.StartsWith('"'))
        {
            var closeQuote = trimmed.IndexOf('"', 1);
            if (closeQuote > 1)
            {
                var exe = trimmed[1..closeQuote].Trim();
                var args = trimmed[(closeQuote + 1)..].Trim();
                return (exe, args);
            }
        }

        // Unquoted path ending with .exe followed optional args
        var exeIdx = trimmed.IndexOf(AppHubResourceKeys.ExeExtension, StringComparison.OrdinalIgnoreCase);
        if (exeIdx > 0)
        {
            var exe = trimmed[..(exeIdx + 4)].Trim();
            var args = trimmed[(exeIdx + 4)..].Trim();
            return (exe, args);
        }

        // Fallback: split on first space
        var spaceIndex = trimmed.IndexOf(' ');
        // As a last resort "tool.cmd /x /y" gives "tool.cmd" and "/x /y"; a string with no space
        // is taken whole as the file name, with empty arguments.
        return spaceIndex > 0
            ? (trimmed[..spaceIndex].Trim(), trimmed[(spaceIndex + 1)..].Trim())
            : (trimmed, string.Empty);
    }
}
