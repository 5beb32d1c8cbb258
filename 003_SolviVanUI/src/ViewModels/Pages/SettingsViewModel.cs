/*
 * Backs the settings page. It turns stored settings and several services into bindable toggles,
 * option lists and status text, and writes the user's changes back. The constructor fills every
 * list and selection while `_suppressToggleEvents` is true, so the generated change handlers skip
 * their side effects until setup has finished. After that, each change handler persists its value
 * or forwards it to a service. Update state comes from two places: `CheckForUpdatesAsync`, and
 * `UpdateCachedIndicators`, which re-reads the updater's snapshot each time the updater raises
 * `StateChanged`. A language change relabels the existing option objects in place instead of
 * rebuilding them.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using SolviVan.UI.Models;
using SolviVan.Contracts;
using SolviVan.Contracts.Models;
using SolviVan.Contracts.Settings;
using SolviVan.UI.Native.Models;
using SolviVan.UI.Services;
using SolviVan.UI.Utils;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace SolviVan.UI.ViewModels.Pages
{
    public partial class SettingsViewModel : ObservableObject, IDisposable
    {
        private readonly ICoreService _core;
        private readonly IMelvotroApiClient _api;
        private readonly ILocalizationService _localization;
        private readonly IAppearanceService _appearance;
        private readonly IPageLoadingPolicyService _preloadPolicy;
        private readonly IDialogService _dialogs;
        private readonly IDispatcherService _dispatcher;
        private readonly ISettingsService _settings;
        private readonly INavigationService _navigation;
        /// <summary>
        /// The AI service and the updater are optional. Each use goes through a null check or `?.`,
        /// and without an updater, update checks go through `_core` and `_api`.
        /// </summary>
        private readonly IAiService? _aiService;
        private readonly IAppUpdaterService? _updater;
        /// <summary>
        /// Starts true so that the property assignments in the constructor do not trigger the
        /// persistence or service calls in the `On...Changed` handlers. It is cleared only on the
        /// constructor's last line.
        /// </summary>
        private bool _suppressToggleEvents = true;
        /// <summary>
        /// Set while the experimental confirmation dialog is running. Resetting
        /// `IsExperimentalEnabled` to false after a decline then does not run the disable branch of
        /// `OnIsExperimentalEnabledChanged`.
        /// </summary>
        private bool _isConfirmingExperimentalToggle;
        private readonly string _currentVersion;

        /// <summary>
        /// Subscribes to `LanguageChanged` and, if present, to the updater's `StateChanged`.
        /// `Dispose` must remove both handlers, or the services keep this instance alive through
        /// the delegates.
        /// </summary>
        public SettingsViewModel(
            ICoreService core,
            IMelvotroApiClient api,
            ILocalizationService localization,
            IAppearanceService appearance,
            IPageLoadingPolicyService preloadPolicy,
            IDialogService dialogs,
            IDispatcherService dispatcher,
            ISettingsService settings,
            INavigationService navigation,
            IAiService? aiService = null,
            IAppUpdaterService? updater = null)
        {
            _core = core;
            _api = api;
            _localization = localization;
            _appearance = appearance;
            _preloadPolicy = preloadPolicy;
            _dialogs = dialogs;
            _dispatcher = dispatcher;
            _settings = settings;
            _navigation = navigation;
            _aiService = aiService;
            _updater = updater;

            _localization.LanguageChanged += OnLanguageChanged;
            if (_updater is not null)
            {
                _updater.StateChanged += OnUpdaterStateChanged;
            }

            var version = Assembly.GetExecutingAssembly().GetName().Version;
            _currentVersion = string.IsNullOrEmpty(_updater?.CurrentVersion)
                ? (version is null ? string.Empty : $"{version.Major}.{version.Minor}.{version.Build}")
                : _updater.CurrentVersion!;

            StatusMessage = _localization.GetString("Settings_StatusChecking");
            UpdateStatusMessage = _localization.Format("Settings_CurrentVersionFormat", CurrentVersion);

            Languages.ReplaceItems(_localization.SupportedLanguages);
            // Picks the entry whose code matches the active language, else the first entry.
            // `OnSelectedLanguageChanged` is not suppressed, so a fallback entry with a different
            // code applies that language here.
            SelectedLanguage = Languages.FirstOrDefault(x => x.Code == _localization.CurrentLanguageCode) ?? Languages[0];

            InitializeUpdateChannels();
            // The updater's channel wins over the stored setting, and the stored setting defaults
            // to beta. The match is case-insensitive. An unknown value falls back to the first
            // entry, which `InitializeUpdateChannels` makes beta.
            var configuredChannel = _updater?.CurrentChannel ?? _settings.GetValue("UpdateChannel", UpdateCheckResponse.ChannelBeta);
            SelectedUpdateChannel = UpdateChannels.FirstOrDefault(x => string.Equals(x.Code, configuredChannel, StringComparison.OrdinalIgnoreCase)) ?? UpdateChannels[0];

            InitializeAppearanceOptions();
            SelectedAppearance = AppearanceOptions.First(x => x.Mode == _appearance.CurrentMode);
            // The index is the level's integer value. Setting it here does not re-enter
            // `SetPreloadLevelAsync`, because the index handler is still suppressed.
            SelectedPreloadLevel = preloadPolicy.CurrentLevel;
            SelectedPreloadIndex = (int)preloadPolicy.CurrentLevel;
            InitializePreloadOptions();

            var registered = StartupManager.IsStartWithWinRegistered();
            // The enabled key is read first. If it is absent, the older registered key is used,
            // and if that is absent too, the actual registration state.
            IsStartWithWin = _settings.GetValue(SettingsKeys.StartWithWindowsEnabled, _settings.GetValue(SettingsKeys.StartWithWindowsRegistered, registered));
            IsViewAtBoot = _settings.GetValue(SettingsKeys.StartWithWindowsViewAtBoot, true);
            IsExperimentalEnabled = _settings.GetValue(SettingKeys.EnableExperimental, false);
            // A stored user choice overrides the updater's own auto-update flag.
            IsAutoUpdateEnabled = _settings.GetValue("AppUpdater.AutoUpdateEnabled", _updater?.AutoUpdateEnabled ?? false);
            // Runs while suppression is still on, so it can fill the update fields but leaves the
            // `IsAutoUpdateEnabled` value just loaded from settings untouched.
            UpdateCachedIndicators();
            _suppressToggleEvents = false;
        }

        /// <summary>
        /// The setting is written and the message sent only after the user confirms. A decline or
        /// any exception from the dialog turns the toggle back off.
        /// </summary>
        private async Task ConfirmBeforeEnablingExperimentalAsync()
        {
            _isConfirmingExperimentalToggle = true;
            try
            {
                try
                {
                    var confirmed = await _dialogs.ConfirmAsync(
                        _localization.GetString("Settings_ExperimentalConfirmTitle"),
                        _localization.GetString("Settings_ExperimentalConfirmMessage"),
                        _localization.GetString("Settings_ExperimentalConfirmPrimary"),
                        _localization.GetString("Settings_ExperimentalConfirmCancel"),
                        null,
                        null,
                        ConfirmSeverity.Warning,
                        null,
                        null);
                    if (!confirmed)
                    {
                        IsExperimentalEnabled = false;
                        return;
                    }

                    _settings.SetValue(SettingKeys.EnableExperimental, true);
                    WeakReferenceMessenger.Default.Send(new ExperimentalModeChangedMessage(true));
                }
                catch
                {
                    IsExperimentalEnabled = false;
                }
            }
            finally
            {
                _isConfirmingExperimentalToggle = false;
            }
        }

        public string CurrentVersion => _currentVersion;
        /// <summary>
        /// Unlike `UpdateStatusMessage`, which later changes to update results, this label always
        /// shows the version text.
        /// </summary>
        public string CurrentVersionLabel => _localization.Format("Settings_CurrentVersionFormat", CurrentVersion);

        public ObservableCollection<LanguageOption> Languages { get; } = new();
        public ObservableCollection<UpdateChannelOption> UpdateChannels { get; } = new();
        public ObservableCollection<AppearanceOption> AppearanceOptions { get; } = new();

        public string SelectedAppearanceDescription => SelectedAppearance.Description;

        /// <summary>
        /// These derived values raise no change notification of their own.
        /// `NotifyPreloadLevelChanged` raises them whenever the level might have changed.
        /// </summary>
        public bool IsPreloadManual => SelectedPreloadLevel == PagePreloadLevel.Manual;
        public bool IsPreloadStandard => SelectedPreloadLevel == PagePreloadLevel.Standard;
        public bool IsPreloadComprehensive => SelectedPreloadLevel == PagePreloadLevel.Comprehensive;
        public bool IsPreloadUltra => SelectedPreloadLevel == PagePreloadLevel.UltraPreload;

        /// <summary>
        /// The resource key uses the level's number, so a level whose integer value is 2 reads
        /// "Settings_PreloadLevel2Description".
        /// </summary>
        public string PreloadLevelDescription => _localization.GetString($"Settings_PreloadLevel{(int)SelectedPreloadLevel}Description");
        public bool IsUltraPreloadWarningVisible => SelectedPreloadLevel == PagePreloadLevel.UltraPreload;

        [RelayCommand]
        private async Task SetPreloadLevelAsync(string? level)
        {
            if (!int.TryParse(level, out var parsed))
            {
                return;
            }

            var requested = (PagePreloadLevel)parsed;
            if (SelectedPreloadLevel == requested)
            {
                return;
            }

            if (requested == PagePreloadLevel.UltraPreload)
            {
                // Only the ultra level needs confirmation. Lower levels are applied at once.
                var confirmed = await _dialogs.ConfirmAsync(
                    _localization.GetString("Settings_PreloadUltraConfirmTitle"),
                    _localization.GetString("Settings_PreloadUltraConfirmMessage"),
                    _localization.GetString("Settings_PreloadUltraConfirmPrimary"),
                    _localization.GetString("Confirm_No"),
                    null,
                    null,
                    ConfirmSeverity.Warning,
                    null,
                    null);
                if (!confirmed)
                {
                    // Moving the index back re-enters this method through
                    // `OnSelectedPreloadIndexChanged` with the current level. That call stops at
                    // the equality check, so the policy stays unchanged.
                    SelectedPreloadIndex = (int)SelectedPreloadLevel;
                    NotifyPreloadLevelChanged();
                    return;
                }
            }

            SelectedPreloadLevel = requested;
            // When the change came from the index, the index already matches. Otherwise setting it
            // re-enters this method with the requested level, which now equals
            // `SelectedPreloadLevel` and returns early.
            if (SelectedPreloadIndex != (int)requested)
            {
                SelectedPreloadIndex = (int)requested;
            }
            // The policy service receives the level only after confirmation, and after the local
            // state is in line.
            _preloadPolicy.CurrentLevel = requested;
            NotifyPreloadLevelChanged();
        }

        /// <summary>
        /// The order of the added items follows `PreloadOptions` indices. Each item keeps its
        /// resource keys so that `RefreshPreloadOptionLabels` can look the text up again later.
        /// </summary>
        private void InitializePreloadOptions()
        {
            PreloadOptions.Clear();
            PreloadOptions.Add(new SegmentedItem
            {
                Value = PagePreloadLevel.Manual,
                LabelKey = "Settings_PreloadManualLabel",
                ToolTipKey = "Settings_PreloadManualTooltip",
                Label = _localization.GetString("Settings_PreloadManualLabel"),
                ToolTip = _localization.GetString("Settings_PreloadManualTooltip"),
                IconAnimationType = IconAnimationType.Pulse
            });
            PreloadOptions.Add(new SegmentedItem
            {
                Value = PagePreloadLevel.Standard,
                LabelKey = "Settings_PreloadStandardLabel",
                ToolTipKey = "Settings_PreloadStandardTooltip",
                Label = _localization.GetString("Settings_PreloadStandardLabel"),
                ToolTip = _localization.GetString("Settings_PreloadStandardTooltip"),
                IconAnimationType = IconAnimationType.Pulse
            });
            PreloadOptions.Add(new SegmentedItem
            {
                Value = PagePreloadLevel.Comprehensive,
                LabelKey = "Settings_PreloadComprehensiveLabel",
                ToolTipKey = "Settings_PreloadComprehensiveTooltip",
                Label = _localization.GetString("Settings_PreloadComprehensiveLabel"),
                ToolTip = _localization.GetString("Settings_PreloadComprehensiveTooltip"),
                IconAnimationType = IconAnimationType.Pulse
            });
            PreloadOptions.Add(new SegmentedItem
            {
                Value = PagePreloadLevel.UltraPreload,
                LabelKey = "Settings_PreloadUltraLabel",
                ToolTipKey = "Settings_PreloadUltraTooltip",
                Label = _localization.GetString("Settings_PreloadUltraLabel"),
                ToolTip = _localization.GetString("Settings_PreloadUltraTooltip"),
                IconAnimationType = IconAnimationType.Pulse
            });
        }

        /// <summary>
        /// Updates the existing items in place, so the collection and the selected index stay as
        /// they are when the language changes.
        /// </summary>
        private void RefreshPreloadOptionLabels()
        {
            for (var i = 0; i < PreloadOptions.Count; i++)
            {
                // The labels are re-read with the LabelKey/ToolTipKey that InitializePreloadOptions
                // stored.
                PreloadOptions[i].Label = _localization.GetString(PreloadOptions[i].LabelKey!);
                PreloadOptions[i].ToolTip = _localization.GetString(PreloadOptions[i].ToolTipKey!);
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<SegmentedItem> PreloadOptions { get; } = new();

        [ObservableProperty]
        private bool _isExperimentalEnabled;

        [ObservableProperty]
        private bool _isStartWithWin;

        [ObservableProperty]
        private bool _isViewAtBoot;

        [ObservableProperty]
        private AppearanceOption _selectedAppearance = null!;

        [ObservableProperty]
        private PagePreloadLevel _selectedPreloadLevel;

        /// <summary>
        /// Stays at 1 only until the constructor copies the policy's current level into it.
        /// </summary>
        [ObservableProperty]
        private int _selectedPreloadIndex = 1;

        [ObservableProperty]
        private bool _isCreatingRestorePoint;

        [ObservableProperty]
        private bool _isAutoUpdateEnabled;

        [ObservableProperty]
        private bool _isCheckingForUpdates;

        [ObservableProperty]
        private bool _hasUpdate;

        [ObservableProperty]
        private bool _hasUpdateDownloadLink;

        [ObservableProperty]
        private string _statusMessage = string.Empty;

        [ObservableProperty]
        private string _updateStatusMessage = string.Empty;

        [ObservableProperty]
        private string _updateReleaseNotes = string.Empty;

        [ObservableProperty]
        private string _updateSha256 = string.Empty;

        [ObservableProperty]
        private Uri? _updateUri;

        [ObservableProperty]
        private UpdateChannelOption _selectedUpdateChannel = null!;

        [ObservableProperty]
        private LanguageOption _selectedLanguage = null!;

        /// <summary>
        /// Called after every level change, after a declined ultra confirmation and after a
        /// language change, so that all bindings derived from the level re-read it.
        /// </summary>
        private void NotifyPreloadLevelChanged()
        {
            OnPropertyChanged(nameof(IsPreloadManual));
            OnPropertyChanged(nameof(IsPreloadStandard));
            OnPropertyChanged(nameof(IsPreloadComprehensive));
            OnPropertyChanged(nameof(IsPreloadUltra));
            OnPropertyChanged(nameof(PreloadLevelDescription));
            OnPropertyChanged(nameof(IsUltraPreloadWarningVisible));
        }

        private void OnUpdaterStateChanged(object? sender, EventArgs e)
        {
            // Marshals the refresh through the dispatcher, so bound properties are assigned on the
            // UI thread whichever thread raised the event.
            _dispatcher.ExecuteOnUIThread(UpdateCachedIndicators);
        }

        /// <summary>
        /// An available update with a non-null `LatestUpdate` fills all update fields and returns.
        /// Otherwise only the no-update and non-empty error phases change the fields, and any other
        /// phase leaves them as they were.
        /// </summary>
        private void UpdateCachedIndicators()
        {
            if (_updater is null)
            {
                return;
            }

            var snapshot = _updater.LatestStatus;
            IsCheckingForUpdates = snapshot.IsChecking;
            // Follows the updater's auto-update flag only after construction, and only when it
            // differs. The assignment runs `OnIsAutoUpdateEnabledChanged`, which stores the value
            // and passes it back to the updater.
            if (_suppressToggleEvents == false && snapshot.AutoUpdateEnabled != IsAutoUpdateEnabled)
            {
                IsAutoUpdateEnabled = snapshot.AutoUpdateEnabled;
            }

            if (_updater.HasUpdate)
            {
                var latest = _updater.LatestUpdate;
                if (latest is not null)
                {
                    HasUpdate = true;
                    UpdateReleaseNotes = latest.ReleaseNotes ?? string.Empty;
                    UpdateSha256 = string.IsNullOrWhiteSpace(latest.EffectiveSha256)
                        ? string.Empty
                        : $"SHA256: {latest.EffectiveSha256}";
                    // The updater's resolved link is used first. The raw URL is used only if it is
                    // an absolute https address.
                    UpdateUri = _updater.ResolvedDownloadUri ?? ResolveDownloadUri(latest.DownloadUrl);
                    HasUpdateDownloadLink = UpdateUri is not null;
                    UpdateStatusMessage = _localization.Format("Settings_UpdateFoundFormat", latest.LatestVersion);
                    return;
                }
            }

            if (snapshot.Phase == AppUpdaterPhases.NoUpdate)
            {
                HasUpdate = false;
                HasUpdateDownloadLink = false;
                UpdateStatusMessage = _localization.GetString("Settings_UpToDate");
            }
            else if (snapshot.Phase == AppUpdaterPhases.Error && string.IsNullOrWhiteSpace(snapshot.Error) == false)
            {
                HasUpdate = false;
                HasUpdateDownloadLink = false;
                UpdateStatusMessage = ResolveUpdateErrorMessage(snapshot.Error);
            }
        }

        private string ResolveUpdateErrorMessage(string? rawError)
        {
            // Null, empty and whitespace errors map to the generic message.
            if (string.IsNullOrWhiteSpace(rawError))
            {
                return _localization.GetString("Settings_UpdateErrorGeneric");
            }

            var lowered = rawError.ToLowerInvariant();
            if (lowered.Contains("timeout") || lowered.Contains("timed out") || lowered.Contains("timeout:") ||
                lowered.Contains("") || lowered.Contains("") || lowered.Contains("") ||
                lowered.Contains("") || lowered.Contains("") || lowered.Contains(""))
            {
                return _localization.GetString("Settings_UpdateErrorGeneric");
            }

            if (lowered.Contains("403") || lowered.Contains("429") || lowered.Contains("2010") ||
                lowered.Contains("2011") || lowered.Contains("") || lowered.Contains(""))
            {
                return _localization.GetString("Settings_UpdateErrorServerUnavailable");
            }

            // Strips chained numeric prefixes from the start, so "-1: 500: Bad gateway" becomes
            // "Bad gateway". Text that was only prefixes falls back to the generic message.
            var normalized = System.Text.RegularExpressions.Regex.Replace(
                rawError,
                @"^(?:-?\d+:\s*)+",
                string.Empty,
                System.Text.RegularExpressions.RegexOptions.IgnoreCase).Trim();
            if (string.IsNullOrWhiteSpace(normalized))
            {
                return _localization.GetString("Settings_UpdateErrorGeneric");
            }

            return _localization.Format("Settings_UpdateErrorDetailFormat", normalized);
        }

        [RelayCommand]
        private async Task CheckForUpdatesAsync()
        {
            if (IsCheckingForUpdates)
            {
                return;
            }

            IsCheckingForUpdates = true;
            UpdateStatusMessage = _localization.GetString("Settings_CheckingUpdates");

            try
            {
                if (_updater is not null)
                {
                    // The updater path reads the result's own `HasUpdate`. A null result counts as
                    // up to date.
                    var latest = await _updater.CheckForUpdateAsync(SelectedUpdateChannel.Code, false);
                    if (latest is not null && latest.HasUpdate)
                    {
                        HasUpdate = true;
                        UpdateReleaseNotes = latest.ReleaseNotes ?? string.Empty;
                        UpdateSha256 = string.IsNullOrWhiteSpace(latest.EffectiveSha256)
                            ? string.Empty
                            : $"SHA256: {latest.EffectiveSha256}";
                        UpdateUri = _updater.ResolvedDownloadUri ?? ResolveDownloadUri(latest.DownloadUrl);
                        HasUpdateDownloadLink = UpdateUri is not null;
                        UpdateStatusMessage = _localization.Format("Settings_UpdateFoundFormat", latest.LatestVersion);
                    }
                    else
                    {
                        HasUpdate = false;
                        HasUpdateDownloadLink = false;
                        UpdateStatusMessage = _localization.GetString("Settings_UpToDate");
                    }
                }
                else
                {
                    // Without an updater, the core service does the check with the selected
                    // channel and the version shown on the page. The API client turns the returned
                    // URL into a download link.
                    var payload = await _core.CheckAppUpdateAsync(SelectedUpdateChannel.Code, CurrentVersion);
                    HasUpdate = payload.HasUpdate;
                    UpdateReleaseNotes = payload.ReleaseNotes;
                    UpdateSha256 = string.IsNullOrWhiteSpace(payload.Sha256) ? string.Empty : $"SHA256: {payload.Sha256}";
                    UpdateUri = _api.ResolveDownloadUri(payload.DownloadUrl, Constants.Api.UpdaterManifestPath, "", SelectedUpdateChannel.Code);
                    // On this path the download link is offered only when an update exists, even
                    // if a URI was resolved.
                    HasUpdateDownloadLink = HasUpdate && UpdateUri is not null;
                    UpdateStatusMessage = payload.HasUpdate
                        ? _localization.Format("Settings_UpdateFoundFormat", payload.LatestVersion)
                        : _localization.GetString("Settings_UpToDate");
                }
            }
            catch (Exception ex)
            {
                UpdateStatusMessage = ResolveUpdateErrorMessage(ex.Message);
            }
            finally
            {
                IsCheckingForUpdates = false;
            }
        }

        [RelayCommand]
        private async Task InstallUpdateAsync()
        {
            var latest = _updater?.LatestUpdate;
            if (latest is not null && latest.HasUpdate)
            {
                WeakReferenceMessenger.Default.Send(new ShowUpdateDialogMessage(latest, true));
                return;
            }

            if (HasUpdate)
            {
                // Removes the "SHA256:" display prefix added for the UI, so "SHA256: 1A2B" becomes
                // "1A2B" again before it goes into the response object.
                var normalizedSha256 = string.IsNullOrWhiteSpace(UpdateSha256)
                    ? string.Empty
                    : UpdateSha256.Replace("SHA256:", string.Empty, StringComparison.OrdinalIgnoreCase).Trim();
                var fallbackUpdate = new UpdateCheckResponse
                {
                    Status = UpdateStatuses.UpdateAvailable,
                    HasUpdate = true,
                    CurrentVersion = CurrentVersion,
                    LatestVersion = _updater?.LatestStatus.LatestVersion ?? CurrentVersion,
                    ReleaseNotes = UpdateReleaseNotes,
                    DownloadUrl = UpdateUri?.ToString(),
                    Sha256 = normalizedSha256,
                    Sha256Hash = normalizedSha256
                };
                WeakReferenceMessenger.Default.Send(new ShowUpdateDialogMessage(fallbackUpdate, true));
                return;
            }

            await _core.StartAppUpdateInstallAsync();
        }

        [RelayCommand]
        private async Task CreateRestorePointAsync()
        {
            if (IsCreatingRestorePoint)
            {
                return;
            }

            IsCreatingRestorePoint = true;
            StatusMessage = _localization.GetString("Settings_StatusCreatingRestorePoint");
            try
            {
                var success = await _core.CreateRestorePointAsync("Native Settings Safety checkpoint");
                StatusMessage = success
                    ? _localization.GetString("Settings_StatusRestorePointCreated")
                    : _localization.GetString("Settings_StatusRestorePointFailed");
            }
            finally
            {
                IsCreatingRestorePoint = false;
            }
        }

        /// <summary>
        /// The order matters. Beta comes first and is the fallback entry in the constructor.
        /// </summary>
        private void InitializeUpdateChannels()
        {
            UpdateChannels.Clear();
            UpdateChannels.Add(new UpdateChannelOption(UpdateCheckResponse.ChannelBeta, _localization.GetString("Settings_UpdateChannelBeta")));
            UpdateChannels.Add(new UpdateChannelOption(UpdateCheckResponse.ChannelRelease, _localization.GetString("Settings_UpdateChannelRelease")));
        }

        private void InitializeAppearanceOptions()
        {
            AppearanceOptions.Clear();
            AppearanceOptions.Add(new AppearanceOption(
                AppAppearanceMode.Default,
                _localization.GetString("Settings_AppearanceModeDefault"),
                _localization.GetString("Settings_AppearanceModeDefaultDescription")));
            AppearanceOptions.Add(new AppearanceOption(
                AppAppearanceMode.Tabbed,
                _localization.GetString("Settings_AppearanceModeTabbed"),
                _localization.GetString("Settings_AppearanceModeTabbedDescription")));
            AppearanceOptions.Add(new AppearanceOption(
                AppAppearanceMode.Mica,
                _localization.GetString("Settings_AppearanceModeMica"),
                _localization.GetString("Settings_AppearanceModeMicaDescription")));
            AppearanceOptions.Add(new AppearanceOption(
                AppAppearanceMode.Acrylic,
                _localization.GetString("Settings_AppearanceModeAcrylic"),
                _localization.GetString("Settings_AppearanceModeAcrylicDescription")));
        }

        /// <summary>
        /// Accepts only absolute https URLs. Relative paths, http links, null and unparsable text
        /// give null, which hides the download link.
        /// </summary>
        private static Uri? ResolveDownloadUri(string? downloadUrl)
        {
            return Uri.TryCreate(downloadUrl, UriKind.Absolute, out var uri) && uri.Scheme == Uri.UriSchemeHttps
                ? uri
                : null;
        }

        /// <summary>
        /// Rebuilds the display texts from stable data: channel codes, and the appearance enum
        /// name. For example, `Mica` gives "Settings_AppearanceModeMica" and
        /// "Settings_AppearanceModeMicaDescription", the same keys `InitializeAppearanceOptions`
        /// uses.
        /// </summary>
        private void OnLanguageChanged(object? sender, EventArgs e)
        {
            foreach (var channel in UpdateChannels)
            {
                channel.DisplayName = _localization.GetString(channel.Code == UpdateCheckResponse.ChannelRelease
                    ? "Settings_UpdateChannelRelease"
                    : "Settings_UpdateChannelBeta");
            }

            foreach (var option in AppearanceOptions)
            {
                var mode = option.Mode.ToString();
                option.DisplayName = _localization.GetString($"Settings_AppearanceMode{mode}");
                option.Description = _localization.GetString($"Settings_AppearanceMode{mode}Description");
            }

            RefreshPreloadOptionLabels();
            OnPropertyChanged(nameof(PreloadLevelDescription));
            OnPropertyChanged(nameof(SelectedAppearanceDescription));
            NotifyPreloadLevelChanged();

            // Resets the update line to the current-version text in the new language. Any update
            // result shown earlier is replaced until the next check or updater event.
            UpdateStatusMessage = _localization.Format("Settings_CurrentVersionFormat", CurrentVersion);
        }

        [RelayCommand]
        public void OpenAboutPage()
        {
            _navigation.Navigate(NavigationDestination.About);
        }

        /// <summary>
        /// Turning the toggle on only opens the confirmation and persists nothing yet. Turning it
        /// off takes effect at once.
        /// </summary>
        partial void OnIsExperimentalEnabledChanged(bool value)
        {
            if (_suppressToggleEvents || _isConfirmingExperimentalToggle)
            {
                return;
            }

            if (value)
            {
                // The confirmation runs without being awaited, so the toggle shows as on until the
                // dialog returns and possibly turns it back off.
                _ = ConfirmBeforeEnablingExperimentalAsync();
            }
            else
            {
                _settings.SetValue(SettingKeys.EnableExperimental, false);
                WeakReferenceMessenger.Default.Send(new ExperimentalModeChangedMessage(false));
                // Disabling also clears the pending experimental banner flag and asks the AI
                // service, if any, to stop.
                _settings.SetValue("BetaFix.ExperimentalBannerPending", false);
                _aiService?.StopAiAsync();
            }
        }

        partial void OnIsStartWithWinChanged(bool value)
        {
            if (_suppressToggleEvents)
            {
                return;
            }

            // Changes the actual startup registration, then writes both keys to the same value so
            // the constructor's fallback chain reads the same state next time.
            StartupManager.SetStartWithWin(value);
            _settings.SetValue(SettingsKeys.StartWithWindowsEnabled, value);
            _settings.SetValue(SettingsKeys.StartWithWindowsRegistered, value);
        }

        partial void OnIsViewAtBootChanged(bool value)
        {
            if (_suppressToggleEvents)
            {
                return;
            }

            _settings.SetValue(SettingsKeys.StartWithWindowsViewAtBoot, value);
        }

        partial void OnSelectedAppearanceChanged(AppearanceOption value)
        {
            // Raised before the suppression check, so the description binding is correct during
            // construction as well.
            OnPropertyChanged(nameof(SelectedAppearanceDescription));
            if (_suppressToggleEvents)
            {
                return;
            }

            _appearance.SetMode(value.Mode);
            StatusMessage = _localization.GetString("Settings_StatusAppearanceApplied");
        }

        /// <summary>
        /// Every index change after construction goes through `SetPreloadLevelAsync`, so index 3 is
        /// passed as "3". That keeps the ultra confirmation in the path even when the change comes
        /// from the segmented control.
        /// </summary>
        partial void OnSelectedPreloadIndexChanged(int value)
        {
            if (_suppressToggleEvents)
            {
                return;
            }

            _ = SetPreloadLevelAsync(value.ToString());
        }

        partial void OnIsAutoUpdateEnabledChanged(bool value)
        {
            if (_suppressToggleEvents)
            {
                return;
            }

            // The stored setting and the updater both receive the new value. The same path runs
            // when `UpdateCachedIndicators` copies the updater's flag.
            _settings.SetValue("AppUpdater.AutoUpdateEnabled", value);
            _updater?.SetAutoUpdateAsync(value);
        }

        partial void OnSelectedUpdateChannelChanged(UpdateChannelOption value)
        {
            // Skipped when the value is null. Without an updater, the choice is not stored here
            // and is only read by `CheckForUpdatesAsync`.
            if (_suppressToggleEvents || value is null)
            {
                return;
            }

            _updater?.SetChannel(value.Code);
        }

        /// <summary>
        /// Applies the language only when it differs from the active one, so selecting the current
        /// language again does nothing.
        /// </summary>
        partial void OnSelectedLanguageChanged(LanguageOption value)
        {
            if (value is not null && value.Code != _localization.CurrentLanguageCode)
            {
                ApplySelectedLanguage();
            }
        }

        public void ApplySelectedLanguage()
        {
            if (SelectedLanguage is null)
            {
                return;
            }

            // `SetLanguage` runs before either status string is looked up. The result text is
            // fetched after the switch has been attempted.
            StatusMessage = _localization.SetLanguage(SelectedLanguage.Code)
                ? _localization.GetString("Settings_StatusLanguageApplied")
                : _localization.GetString("Settings_StatusLanguageFailed");
        }

        public void Dispose()
        {
            _localization.LanguageChanged -= OnLanguageChanged;
            if (_updater is not null)
            {
                _updater.StateChanged -= OnUpdaterStateChanged;
            }
        }
    }
}
