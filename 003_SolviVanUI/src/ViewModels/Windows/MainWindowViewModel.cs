/*
 * Drives the main application shell: it keeps theme selection, pane state, navigation, licence and
 * trial display, RAM purging and update prompts in bindable properties and commands. The
 * constructor reads initial state from the injected services and subscribes to their events and to
 * two messenger messages, and Dispose removes those subscriptions again. Theme state is kept
 * consistent across three booleans, a segment index and the appearance service through one
 * re-entrancy flag. Once InitializeShellAsync runs, it starts the updater, may show the first-run
 * welcome, then starts a background loop that keeps reminding about an expired trial with growing
 * gaps until a licence is activated or the loop is cancelled.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using SolviVan.Contracts;
using SolviVan.Contracts.Models;
using SolviVan.UI.Models;
using SolviVan.UI.Native.Models;
using SolviVan.UI.Services;

namespace SolviVan.UI.ViewModels.Windows;

public partial class MainWindowViewModel : ObservableObject, IDisposable
{
    private readonly IAppearanceService _appearanceService;
    private readonly INavigationService _navigationService;
    private readonly ICoreService? _coreService = null;
    private readonly ISettingsService _settingsService;
    private readonly ILicenseService _licenseService;
    private readonly IPageLoadingPolicyService _pageLoadingPolicyService;
    private readonly ILocalizationService? _l10nService = null;
    private readonly IDialogService _dialogService;
    private readonly IDispatcherService _dispatcher;
    private readonly IAppUpdaterService? _updaterService;
    /// <summary>
    /// Owns the running trial-reminder loop; it is cancelled and replaced on every restart,
    /// cancelled on activation, and disposed in Dispose.
    /// </summary>
    private CancellationTokenSource? _trialReminderCts;

    /// <summary>
    /// Version of an optional update whose dialog returned false; automatic prompts for that same
    /// version are skipped afterwards, compared case-insensitively.
    /// </summary>
    private string? _lastCheckedVersion;

    /// <summary>
    /// Result of one reminder: Continue waits and shows it again, Resolved and Cancelled both end
    /// the loop.
    /// </summary>
    private enum TrialReminderOutcome
    {
        Continue = 0,
        Resolved = 1,
        Cancelled = 2,
    }

    /// <summary>
    /// Segment order fixes the index mapping used by SelectedThemeIndex: Auto is 0, Light is 1,
    /// Dark is 2.
    /// </summary>
    public ObservableCollection<SegmentedItem> ThemeOptions { get; } = new()
    {
        new SegmentedItem { Value = AppThemeMode.Auto,  IconGlyph = "\uEC94",  ToolTipKey = "ThemeAuto",  IconAnimationType = IconAnimationType.Pulse },
        new SegmentedItem { Value = AppThemeMode.Light, IconGlyph = "\uE706",  ToolTipKey = "ThemeLight", IconAnimationType = IconAnimationType.RotateClockwise },
        new SegmentedItem { Value = AppThemeMode.Dark,  IconGlyph = "\uE708",  ToolTipKey = "ThemeDark",  IconAnimationType = IconAnimationType.RotateCounterClockwise },
    };

    [ObservableProperty] private string _applicationTitle = "SolviVanAI";
    [ObservableProperty] private string _applicationVersion = string.Empty;
    [ObservableProperty] private string _currentDestination = NavigationDestination.Dashboard;
    /// <summary>
    /// Changing this re-evaluates GoBackCommand, whose CanExecute reads CanGoBack.
    /// </summary>
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(GoBackCommand))] private bool _canGoBack;
    [ObservableProperty] private bool _isPaneOpen;
    [ObservableProperty] private bool _isExperimentalEnabled;
    [ObservableProperty] private string? _topStatusBarMessage;
    [ObservableProperty] private bool _isPurgingRam;

    [ObservableProperty] private bool _isAutoMode;
    [ObservableProperty] private bool _isDarkMode;
    [ObservableProperty] private bool _isLightMode;
    [ObservableProperty] private int _selectedThemeIndex;
    [ObservableProperty] private bool _isLicenseActivated;
    [ObservableProperty] private string _licenseProductName = "SolviVanAI";
    [ObservableProperty] private string _licenseTierBadge = string.Empty;
    [ObservableProperty] private string _licenseDisplayKey = string.Empty;
    [ObservableProperty] private string _licenseDevicesRatio = string.Empty;
    [ObservableProperty] private bool _isVerifyingLicense;
    [ObservableProperty] private string _trialTitleText  = string.Empty;
    [ObservableProperty] private string _trialSubtitleText  = string.Empty;
    [ObservableProperty] private int    _trialDaysRemaining      = 30;
    [ObservableProperty] private bool   _isTrialExpired;

    public MainWindowViewModel(
        IAppearanceService appearanceService,
        INavigationService navigationService,
        ICoreService coreService,
        ISettingsService settingsService,
        ILicenseService licenseService,
        IPageLoadingPolicyService pageLoadingPolicyService,
        ILocalizationService localizationService,
        IDialogService dialogService,
        IDispatcherService dispatcher,
        IAppUpdaterService? updaterService = null)
    {
        _appearanceService = appearanceService;
        _navigationService = navigationService;
        _coreService = coreService;
        _licenseService = licenseService;
        _settingsService = settingsService;
        _pageLoadingPolicyService = pageLoadingPolicyService;
        _l10nService = localizationService;
        _dialogService = dialogService;
        _dispatcher = dispatcher;
        _updaterService = updaterService;

        var version = Assembly.GetExecutingAssembly().GetName().Version;
        ApplicationVersion = version != null ? $"v{version.Major}.{version.Minor}.{version.Build}" : string.Empty;

        IsPaneOpen = _settingsService.GetValue("ShellUi_IsPaneOpen", false);

        // Syncs the theme flags to the service's current mode before subscribing, so the first
        // event is not needed for correct initial state.
        OnThemeModeChanged(_appearanceService.CurrentThemeMode);
        _appearanceService.ThemeModeChanged += OnThemeModeChanged;
        
        UpdateLocalizedTooltips();
        _l10nService.LanguageChanged += OnLanguageChanged;
        _l10nService.PropertyChanged += OnLocalizationServicePropertyChanged;

        UpdateTrialProperties();
        _licenseService.LicenseStateChanged += OnLicenseStateChangedOnUiThread;
        _licenseService.InitializeAsync();


        // The updater is optional; with none injected, no update events arrive and
        // ShowUpdateAvailableAsync returns at once.
        _updaterService?.UpdateAvailable += OnAppUpdateAvailable;


        if (_pageLoadingPolicyService.CurrentLevel == PagePreloadLevel.UltraPreload)
        {
            _pageLoadingPolicyService.PreloadAllAsync();
        }

        _navigationService.CanGoBackChanged += OnCanGoBackChanged;

        IsExperimentalEnabled = _settingsService.GetValue(SettingKeys.EnableExperimental, false);
        // Both messenger registrations are undone together by UnregisterAll in Dispose.
        WeakReferenceMessenger.Default.Register<ExperimentalModeChangedMessage>(this, OnExperimentalModeChanged);
        

        WeakReferenceMessenger.Default.Register<ShowUpdateDialogMessage>(this, OnShowUpdateDialogRequested);
    }

    private void OnThemeModeChanged(AppThemeMode mode) => ApplyThemeFromMode(mode);

    private void OnThemeModeChanged(object? sender, AppThemeMode mode) => OnThemeModeChanged(mode);
    
    /// <summary>
    /// Set while the theme properties are written from code, so their generated change hooks and
    /// SelectThemeItem do not call back into SetTheme and loop.
    /// </summary>
    private bool _isUpdatingTheme;

    /// <summary>
    /// Mirrors an external mode change into the bound flags only; unlike SetTheme it never writes
    /// back to the appearance service.
    /// </summary>
    private void ApplyThemeFromMode(AppThemeMode mode)
    {
        try
        {
            _isUpdatingTheme = true;
            IsAutoMode  = mode == AppThemeMode.Auto;
            IsLightMode = mode == AppThemeMode.Light;
            IsDarkMode  = mode == AppThemeMode.Dark;
            // Unknown modes fall back to index 0, the Auto segment.
            SelectedThemeIndex = mode switch
            {
                AppThemeMode.Auto  => 0,
                AppThemeMode.Light => 1,
                AppThemeMode.Dark  => 2,
                _                  => 0
            };
        }
        finally
        {
            _isUpdatingTheme = false;
        }
    }

    [RelayCommand]
    public void SelectThemeItem(SegmentedItem? item)
    {
        if (_isUpdatingTheme) return;

        if (item?.Value is AppThemeMode mode)
        {
            SetTheme(mode);
        }
    }
    
    /// <summary>
    /// Updates all theme flags under the re-entrancy guard, then pushes the mode to the appearance
    /// service only when it differs, which avoids raising a redundant ThemeModeChanged.
    /// </summary>
    private void SetTheme(AppThemeMode mode)
    {
        try
        {
            _isUpdatingTheme = true;
            IsAutoMode  = mode == AppThemeMode.Auto;
            IsLightMode = mode == AppThemeMode.Light;
            IsDarkMode  = mode == AppThemeMode.Dark;
            SelectedThemeIndex = mode switch
            {
                AppThemeMode.Auto  => 0,
                AppThemeMode.Light => 1,
                AppThemeMode.Dark  => 2,
                _                  => 0
            };

            if (_appearanceService.CurrentThemeMode != mode)
                _appearanceService.SetTheme(mode);
        }
        finally
        {
            _isUpdatingTheme = false;
        }
    }

    [RelayCommand]
    public void SetThemeAuto()  => SetTheme(AppThemeMode.Auto);
    [RelayCommand]
    public void SetThemeLight() => SetTheme(AppThemeMode.Light);
    [RelayCommand]
    public void SetThemeDark()  => SetTheme(AppThemeMode.Dark);

    /// <summary>
    /// Re-reads each segment tooltip from its resource key; Label is cleared on every pass, and
    /// items without a key keep their previous tooltip.
    /// </summary>
    private void UpdateLocalizedTooltips()
    {
        foreach (var item in ThemeOptions)
        {
            if (!string.IsNullOrEmpty(item.ToolTipKey))
                item.ToolTip = _l10nService.GetString(item.ToolTipKey);

            item.Label = null;
        }
    }

    private void OnLanguageChanged(object? sender, EventArgs e)
    {
        UpdateLocalizedTooltips();
        UpdateTrialProperties(); // localize trial cards and wording when language changes
    }

    /// <summary>
    /// Updates the trial-display properties from the current license service state.
    /// Called on activation changes and language switches.
    /// </summary>
    private void UpdateTrialProperties()
    {
        if (_licenseService is null) return;

        TrialTitleText     = _licenseService.TrialTitleText;
        TrialSubtitleText  = _licenseService.TrialSubtitleText;
        TrialDaysRemaining = _licenseService.TrialDaysRemaining;
        IsTrialExpired     = _licenseService.IsTrialExpired;

        // When not activated only the activation flag, tier badge and device ratio are reset;
        // product name, display key and the verifying flag keep their last values.
        if (!_licenseService.IsActivated)
        {
            IsLicenseActivated = false;
            LicenseTierBadge   = string.Empty;
            LicenseDevicesRatio = string.Empty;
        }
        else
        {
            IsLicenseActivated = true;
            LicenseProductName  = _licenseService.ProductName;
            LicenseTierBadge    = _licenseService.TierBadge;
            LicenseDisplayKey   = _licenseService.DisplayKey;
            LicenseDevicesRatio = _licenseService.DevicesRatio;
            IsVerifyingLicense  = _licenseService.IsVerifying;
        }
    }

    [RelayCommand(CanExecute = nameof(CanGoBack))]
    public void GoBack()
    {
        _navigationService.GoBack();
    }

    [RelayCommand]
    public void TogglePane()
    {
        IsPaneOpen = !IsPaneOpen;
        _settingsService?.SetValue("ShellUi_IsPaneOpen", IsPaneOpen);
    }

    /// <summary>
    /// A destination may carry an extra id after the first colon: "Promo:abc" navigates to "Promo"
    /// with promotion id "abc", and "a:b:c" gives page "a" with id "b:c". Blank or whitespace
    /// destinations are ignored.
    /// </summary>
    [RelayCommand]
    public void Navigate(string destination)
    {
        if (!string.IsNullOrWhiteSpace(destination))
        {
            string pageKey = destination;
            string? promotionId = null;

            if (destination.Contains(':'))
            {
                var parts = destination.Split(':', 2);
                pageKey = parts[0];
                promotionId = parts[1];
            }
            
            CurrentDestination = pageKey;
            _navigationService.Navigate(pageKey, promotionId);
        }
    }

    [RelayCommand]
    public void QuickScan() => Navigate(NavigationDestination.Utilities);

    [RelayCommand]
    public void QuickOptimize() => Navigate(NavigationDestination.StartupProgram);

    [RelayCommand]
    public void QuickSettings() => Navigate(NavigationDestination.Settings);

    [RelayCommand]
    public async Task QuickPurgeRamAsync()
    {
        // IsPurgingRam doubles as a busy flag, so a second invocation while a purge runs returns
        // without doing anything.
        if (_coreService == null || IsPurgingRam) return;
        try
        {
            IsPurgingRam = true;
            TopStatusBarMessage = _l10nService?.GetString("StatusBar_FlushingStandbyMemory");
            
            var freedMemoryBytes = await _coreService.PurgeRamAsync();
            // Bytes are converted to megabytes: 52,428,800 freed bytes give 50.0, shown as "50.0"
            // by the F1 format.
            double freedMemoryMb = freedMemoryBytes / (1024.0 * 1024.0);
            
            // Anything up to 0.05 MB (about 52 KB) counts as nothing freed and shows the
            // already-optimal message instead.
            if (freedMemoryMb > 0.05)
            {
                TopStatusBarMessage = _l10nService?.Format("StatusBar_FlushedStandbyMemoryBytes", $"{freedMemoryMb:F1}");
            }
            else
            {
                TopStatusBarMessage = _l10nService?.GetString("StatusBar_MemoryAlreadyOptimal");
            }
            
            // The result message stays for three seconds before the status bar is cleared.
            await Task.Delay(3000);
            TopStatusBarMessage = null;
        }
        catch (Exception ex)
        {
            // Failures are classified only by searching the exception text for "administrator";
            // any other failure gets the generic message.
            TopStatusBarMessage = ex.Message.Contains("administrator", StringComparison.OrdinalIgnoreCase)
                ? _l10nService?.GetString("StatusBar_ElevationRequired")
                : _l10nService?.GetString("StatusBar_CannotPurgeRam");
            await Task.Delay(3000);
            TopStatusBarMessage = null;
        }
        finally
        {
            IsPurgingRam = false;
        }
    }

    [RelayCommand]
    public async Task ActivateLicenseAsync() => await _dialogService.ShowActivateLicenseDialogAsync();

    [RelayCommand]
    public async Task DeactivateLicenseAsync()
    {
        var title = _l10nService.GetString("Dialog_License_DeactivateTitle");
        var desc  = _l10nService.GetString("Dialog_License_DeactivateDesc");
        var bullet1 = _l10nService.GetString("Dialog_License_DeactivateBullet1");
        var bullet2 = _l10nService.GetString("Dialog_License_DeactivateBullet2");
        var confirm = _l10nService.GetString("Dialog_License_DeactivateConfirm");
        var cancel = _l10nService.GetString("Common_Cancel");
        
        // Deactivation only proceeds when the danger-styled confirmation returns true.
        var confirmed = await _dialogService.ConfirmAsync(title, desc, confirm, cancel, null, bullet1, ConfirmSeverity.Danger, bullet2, SegoeFluentIcons.Key);
        if (confirmed)
        {
            await _licenseService.DeactivateAsync();
        }
    }
    
    private const string WelcomeShownSetting = "ShellUi_WelcomeDialogShown";

    [RelayCommand]
    public async Task InitializeShellAsync()
    {
        _updaterService?.Start();
        await CheckAndShowFirstRunWelcomeAsync();
        StartTrialExpiredReminderLoop();
    }

    [RelayCommand]
    public async Task CheckAndShowFirstRunWelcomeAsync()
    {
        // The welcome is shown at most once: the setting is checked first, and activated users get
        // the flag set without seeing the dialog. With an expired trial the flag stays unset and
        // the check is repeated on the next call.
        if (_settingsService.GetValue(WelcomeShownSetting, false)) return;

        if (_licenseService.IsActivated)
        {
            _settingsService.SetValue(WelcomeShownSetting, true);
            return;
        }

        if (_licenseService.IsTrialExpired)
        {
            return;
        }

        try
        {
            // State can change during this short wait, so activation, expiry and the shown flag
            // are all checked again afterwards.
            await Task.Delay(500);

            if (_licenseService.IsActivated || _licenseService.IsTrialExpired) return;
            if (_settingsService.GetValue(WelcomeShownSetting, false)) return;

            // The flag is stored before the dialog opens, so the welcome is not offered again even
            // if the dialog fails partway.
            _settingsService.SetValue(WelcomeShownSetting, true);

            var activate = await _dialogService.ShowWelcomeTrialDialogAsync();
            if (activate)
            {
                // A short pause separates closing the welcome dialog from opening the activation
                // dialog.
                await Task.Delay(150);
                
                await _dialogService.ShowActivateLicenseDialogAsync();
            }
        }
        catch (Exception)
        {

        }
    }


    /// <summary>The licence service raises its event from a timer thread; bound state changes on the UI thread.</summary>
    private void OnLicenseStateChangedOnUiThread(object? sender, EventArgs e) => _dispatcher.ExecuteOnUIThread(() => OnLicenseStateChanged(sender, e));

    /// <summary>
    /// Activation or a trial that has not expired cancels any running reminder loop; an expired
    /// trial starts a loop only when none is live, so repeated state events do not stack loops.
    /// </summary>
    private void OnLicenseStateChanged(object? sender, EventArgs e)
    {
        UpdateTrialProperties();


        if (_licenseService.IsActivated || !_licenseService.IsTrialExpired)
        {
            _trialReminderCts?.Cancel();
            return;
        }


        if (_licenseService.IsTrialExpired)
        {

            if (_trialReminderCts == null || _trialReminderCts.IsCancellationRequested)
            {
                StartTrialExpiredReminderLoop();
            }
        }
    }


    /// <summary>
    /// Each call replaces the previous loop: the old source is cancelled and disposed before a new
    /// one is created. The loop runs on the thread pool and swallows every exception, so it ends
    /// quietly on cancellation or error.
    /// </summary>
    public void StartTrialExpiredReminderLoop()
    {
        _trialReminderCts?.Cancel();
        _trialReminderCts?.Dispose();
        _trialReminderCts = new CancellationTokenSource();
        var token = _trialReminderCts.Token;

        Task.Run(async () =>
        {
            try
            {
                if (_licenseService.IsActivated || !_licenseService.IsTrialExpired) return;

                // Start with a short delay (1-10 seconds)
                await Task.Delay(Random.Shared.Next(1000, 10001), token);
                var interval = TimeSpan.FromSeconds(90);

                while (!token.IsCancellationRequested)
                {
                    if (_licenseService.IsActivated || !_licenseService.IsTrialExpired) return;

                    var outcome = await ShowTrialExpiredReminderAsync(token);
                    // The licence state is checked again after the dialog because it may have been
                    // activated from inside it.
                    if (outcome == TrialReminderOutcome.Resolved || _licenseService.IsActivated || !_licenseService.IsTrialExpired) return;
                    if (outcome == TrialReminderOutcome.Cancelled) return;

                    await Task.Delay(interval, token);

                    // Each further reminder waits twice as long
                    try
                    {
                        // Gaps double after each reminder: 90 s, then 180 s, 360 s, 720 s and so
                        // on. If a product exceeds the TimeSpan range, the OverflowException is
                        // caught and the gap is set to 24 hours.
                        interval *= 2d;
                    }
                    catch (OverflowException)
                    {
                        interval = TimeSpan.FromHours(24);
                    }
                }
            }
            catch (OperationCanceledException) { }
            catch (Exception) { }
        }, token);
    }

    /// <summary>
    /// Shows one expired-trial reminder and reports whether the loop should go on.
    /// </summary>
    private async Task<TrialReminderOutcome> ShowTrialExpiredReminderAsync(CancellationToken token)
    {
        if (token.IsCancellationRequested || _licenseService.IsActivated || !_licenseService.IsTrialExpired)
        {
            // When skipped, an activated licence reports Resolved; cancellation or a trial no
            // longer expired reports Cancelled, and either ends the loop.
            return _licenseService.IsActivated ? TrialReminderOutcome.Resolved : TrialReminderOutcome.Cancelled;
        }

        try
        {
            bool activateRequested = false;
            // The loop runs off the UI thread, so both dialogs are marshalled through the
            // dispatcher; the dialog result leaves the lambda through the captured local.
            await _dispatcher.ExecuteOnUIThreadAsync(async () =>
            {
                activateRequested = await _dialogService.ShowTrialExpiredDialogAsync();
            });

            if (activateRequested)
            {
                await Task.Delay(150, token);

                if (!token.IsCancellationRequested)
                {
                    await _dispatcher.ExecuteOnUIThreadAsync(async () => await _dialogService.ShowActivateLicenseDialogAsync());
                }
            }

            // Continue is returned only while the trial is still expired and unactivated, which is
            // what keeps the reminders coming.
            return !_licenseService.IsActivated && _licenseService.IsTrialExpired
                ? TrialReminderOutcome.Continue
                : TrialReminderOutcome.Resolved;
        }
        catch (OperationCanceledException)
        {
            return TrialReminderOutcome.Cancelled;
        }
        catch (Exception)
        {
            // Any other failure still returns Continue, so one failed dialog does not stop later
            // reminders.
            return TrialReminderOutcome.Continue;
        }
    }

    /// <summary>
    /// Prevents a second update dialog from opening while one is already shown, whether the request
    /// comes from the updater event or the messenger.
    /// </summary>
    private bool _isShowingUpdateDialog;

    private void OnAppUpdateAvailable(object? sender, UpdateCheckResponse e)
    {
        if (!e.HasUpdate) return;


        // Mandatory updates always pass this filter; optional ones are dropped when their version
        // matches the last one declined.
        if (!e.IsMandatory &&
            string.Equals(_lastCheckedVersion, e.LatestVersion, StringComparison.OrdinalIgnoreCase))
        {
            return;
        }

        // The updater event may be raised off the UI thread, so the dialog is started through the
        // dispatcher.
        _dispatcher.ExecuteOnUIThread(() => ShowUpdateAvailableAsync(e, false));
    }

    private void OnShowUpdateDialogRequested(object recipient, ShowUpdateDialogMessage message)
    {
        // A message sets ForceShow to bypass the has-update and already-declined checks, for
        // example when the user asks to see the dialog.
        _dispatcher.ExecuteOnUIThread(() => ShowUpdateAvailableAsync(message.UpdateInfo, message.ForceShow));
    }

    public async Task ShowUpdateAvailableAsync(UpdateCheckResponse updateInfo, bool forceShow = false)
    {
        // Without an updater nothing is shown, even when ForceShow is set.
        if (_updaterService == null || (!updateInfo.HasUpdate && !forceShow)) return;


        if (!forceShow &&
            !updateInfo.IsMandatory &&
            string.Equals(_lastCheckedVersion, updateInfo.LatestVersion, StringComparison.OrdinalIgnoreCase))
        {
            return;
        }

        if (_isShowingUpdateDialog)
        {
            return;
        }

        _isShowingUpdateDialog = true;
        try
        {
            bool dismissed = await _dialogService.ShowUpdateAvailableDialogAsync(updateInfo);

            // Only an optional update whose dialog returns false is remembered, which suppresses
            // later automatic prompts for that version; mandatory updates are never remembered.
            if (!dismissed && !updateInfo.IsMandatory)
            {
                _lastCheckedVersion = updateInfo.LatestVersion;
            }
        }
        catch (Exception) { }
        finally
        {
            _isShowingUpdateDialog = false;
        }
    }

    /// <summary>
    /// Removes every subscription made in the constructor so the services and the messenger stop
    /// calling into a disposed instance, and stops the reminder loop.
    /// </summary>
    public void Dispose()
    {
        _appearanceService.ThemeModeChanged -= OnThemeModeChanged;
        _l10nService.LanguageChanged -= OnLanguageChanged;
        _l10nService.PropertyChanged -= OnLocalizationServicePropertyChanged;
        _navigationService.CanGoBackChanged -= OnCanGoBackChanged;
        _licenseService.LicenseStateChanged -= OnLicenseStateChangedOnUiThread;

        if (_updaterService != null)
            _updaterService.UpdateAvailable -= OnAppUpdateAvailable;


        _trialReminderCts?.Cancel();
        _trialReminderCts?.Dispose();
        _trialReminderCts = null;

        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    /// <summary>
    /// These hooks run when a bound theme flag changes. Only a flag turning true from outside the
    /// guard selects a theme; the flags cleared by SetTheme itself are ignored.
    /// </summary>
    partial void OnIsAutoModeChanged(bool value)
    {
        if (!_isUpdatingTheme && value)
            SetTheme(AppThemeMode.Auto);
    }

    partial void OnIsDarkModeChanged(bool value)
    {
        if (!_isUpdatingTheme && value)
            SetTheme(AppThemeMode.Dark);
    }

    partial void OnIsLightModeChanged(bool value)
    {
        if (!_isUpdatingTheme && value)
            SetTheme(AppThemeMode.Light);
    }

    partial void OnSelectedThemeIndexChanged(int value)
    {
        if (_isUpdatingTheme) return;
        // Any index outside 0 to 2 falls back to Auto.
        AppThemeMode mode = value switch
        {
            0 => AppThemeMode.Auto,
            1 => AppThemeMode.Light,
            2 => AppThemeMode.Dark,
            _ => AppThemeMode.Auto
        };
        SetTheme(mode);
    }

    private void OnLocalizationServicePropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        UpdateTrialProperties();
    }

    private void OnCanGoBackChanged(object? sender, EventArgs e) => CanGoBack = _navigationService.CanGoBack;

    private void OnExperimentalModeChanged(object recipient, ExperimentalModeChangedMessage message)
    {
        IsExperimentalEnabled = message.IsEnabled;
        // When experimental features are switched off while the AI assistant page is open, the
        // shell goes back to the dashboard.
        if (!message.IsEnabled && CurrentDestination == NavigationDestination.AiAssistant)
        {
            Navigate(NavigationDestination.Dashboard);
        }
    }
}
