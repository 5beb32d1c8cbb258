using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SolviVan.Contracts.Helpers;
using SolviVan.Contracts.Models;
using SolviVan.UI.Models;
using SolviVan.UI.Native.Models;
using SolviVan.UI.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace SolviVan.UI.ViewModels.Pages;

/// <summary>
/// Secure DNS page: status from the Core, the account key, its profiles, the protocol and
/// protection options, the ultra-low server and enable/disable/clear.
/// </summary>
public sealed partial class DnsViewModel : ObservableObject, INavigationAware, IDisposable
{
    private const string DefaultUltralowServer = "hanoi";

    private readonly ICoreService _core;
    private readonly ILocalizationService _localization;
    private readonly IDialogService _dialogs;
    private readonly ISettingsService _settings;

    private SecureDnsStatus? _status;
    // The key entered on this page; it goes to the Core with the next apply and is pending until
    // then. A key the Core already holds is never read back, only its masked form.
    private string? _apiKey;
    private bool HasPendingKey => !string.IsNullOrEmpty(_apiKey);
    private bool _hasApiKey;
    private bool _isChangingApiKey;
    // Set while profiles or the selection are filled from the Core, so the selection handler
    // does not switch profiles for a change the user did not make.
    private bool _isSyncingProfiles;

    public ObservableCollection<DnsProfileItemModel> AvailableProfiles { get; } = new();

    public IReadOnlyList<SecureDnsProtocol> ProtocolOptions { get; } = Enum.GetValues<SecureDnsProtocol>();

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasStatusMessage))]
    private string _statusMessage = string.Empty;

    [ObservableProperty]
    private string _activeAdaptersSummary = string.Empty;

    [ObservableProperty]
    private string _deviceName = Environment.MachineName;

    [ObservableProperty]
    private string _maskedApiKey = string.Empty;

    [ObservableProperty]
    private string _profileName = string.Empty;

    [ObservableProperty]
    private string _selectedUltralowServerDisplayName = string.Empty;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CanSaveApiKey))]
    private string _apiKeyInput = string.Empty;

    [ObservableProperty]
    private bool _isPort53Blocked;

    [ObservableProperty]
    private bool _isSmhnrDisabled;

    [ObservableProperty]
    private bool _isIpv6Protected;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsNotBusy))]
    [NotifyPropertyChangedFor(nameof(CanSaveApiKey))]
    [NotifyPropertyChangedFor(nameof(CanChangeApiKey))]
    [NotifyPropertyChangedFor(nameof(CanChangeProfile))]
    [NotifyPropertyChangedFor(nameof(CanChangeProtocol))]
    [NotifyPropertyChangedFor(nameof(CanChangeAntiOverride))]
    private bool _isBusy;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CanChangeProfile))]
    [NotifyPropertyChangedFor(nameof(CanChangeProtocol))]
    [NotifyPropertyChangedFor(nameof(CanChangeAntiOverride))]
    private bool _isSecureDnsActive;

    [ObservableProperty]
    private bool _isUltralowActive;

    [ObservableProperty]
    private bool _isDisableIpv6Enabled;

    [ObservableProperty]
    private bool _isAntiOverrideEnabled;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsCurrentProfileUltralow))]
    private DnsProfileItemModel? _selectedProfile;

    [ObservableProperty]
    private SecureDnsProtocol _selectedProtocol;

    public bool HasStatusMessage => !string.IsNullOrEmpty(StatusMessage);
    public bool IsNotBusy => !IsBusy;
    public bool HasProfiles => AvailableProfiles.Count > 0;
    public bool IsApiKeyInputVisible => !_hasApiKey || _isChangingApiKey;
    public bool IsMaskedDisplayVisible => _hasApiKey && !_isChangingApiKey;
    public bool CanSaveApiKey => IsNotBusy && !string.IsNullOrWhiteSpace(ApiKeyInput);
    public bool CanChangeApiKey => IsNotBusy && _hasApiKey;
    // Profile, protocol and protection options are applied with the configuration, so they are
    // changed only while secure DNS is off.
    public bool CanChangeProfile => IsNotBusy && HasProfiles && !IsSecureDnsActive;
    public bool CanChangeProtocol => IsNotBusy && !IsSecureDnsActive;
    public bool CanChangeAntiOverride => IsNotBusy && !IsSecureDnsActive;
    public bool IsCurrentProfileUltralow => SelectedProfile?.IsUltralow == true;

    public DnsViewModel(
        ICoreService core,
        ILocalizationService localization,
        IDialogService dialogs,
        ISettingsService settings)
    {
        _core = core;
        _localization = localization;
        _dialogs = dialogs;
        _settings = settings;
        _localization.LanguageChanged += OnLanguageChanged;

        // The stored options are read before any change handler can save them back.
        _isAntiOverrideEnabled = _settings.GetValue(SettingKeys.DnsAntiOverride, true);
        _isDisableIpv6Enabled = _settings.GetValue(SettingKeys.DnsDisableIpv6, true);
        _selectedProtocol = _settings.GetValue(SettingKeys.DnsProtocol, SecureDnsProtocol.DoH);
        UpdateServerDisplayName();
    }

    public void OnNavigatedTo(object? parameter)
    {
        // The page calls this twice per visit; the busy check keeps it to one refresh.
        if (!IsBusy)
            _ = RefreshStatusAsync();
    }

    public void OnNavigatedFrom()
    {
        // Leaving the page drops a half-typed key change.
        if (_isChangingApiKey)
            CancelChangeApiKey();
    }

    partial void OnIsAntiOverrideEnabledChanged(bool value) => _ = _settings.SetValuesAsync(new Dictionary<string, object?> { [SettingKeys.DnsAntiOverride] = value });

    partial void OnIsDisableIpv6EnabledChanged(bool value) => _ = _settings.SetValuesAsync(new Dictionary<string, object?> { [SettingKeys.DnsDisableIpv6] = value });

    partial void OnSelectedProtocolChanged(SecureDnsProtocol value)
    {
        if (_isSyncingProfiles) return;
        _ = _settings.SetValuesAsync(new Dictionary<string, object?> { [SettingKeys.DnsProtocol] = value });
    }

    partial void OnSelectedProfileChanged(DnsProfileItemModel? value)
    {
        // A selection made by the user is switched in the Core when the Core already holds a
        // key and none is pending; otherwise the profile goes with the next apply.
        if (_isSyncingProfiles || value is null || IsBusy) return;
        if (_status?.HasApiKey != true || HasPendingKey || string.Equals(value.Id, _status.ProfileId, StringComparison.Ordinal)) return;
        _ = SwitchProfileAsync(value);
    }

    [RelayCommand]
    public async Task RefreshStatusAsync()
    {
        if (IsBusy) return;
        await RunBusyAsync(LoadStatusAsync);
    }

    [RelayCommand]
    public async Task SaveApiKeyAsync()
    {
        if (!CanSaveApiKey) return;
        var key = ApiKeyInput.Trim();

        StatusMessage = _localization.GetString("Dns.Status.CheckingKey");
        await RunBusyAsync(async () =>
        {
            // The key is accepted when the account behind it lists at least one profile.
            var profiles = await _core.GetDnsProfilesAsync(key);
            if (profiles is not { Count: > 0 })
            {
                StatusMessage = _localization.GetString("Dns.Status.InvalidKey");
                return;
            }

            _apiKey = key;
            _hasApiKey = true;
            _isChangingApiKey = false;
            ApiKeyInput = string.Empty;
            MaskedApiKey = MaskKey(key);
            SyncProfiles(profiles, _status?.ProfileId);
            StatusMessage = _localization.Format("Dns.Status.KeySaved", profiles.Count);
        });
        NotifyStateChanged();
    }

    [RelayCommand]
    public void ChangeApiKey()
    {
        _isChangingApiKey = true;
        ApiKeyInput = string.Empty;
        NotifyStateChanged();
    }

    [RelayCommand]
    public void CancelChangeApiKey()
    {
        _isChangingApiKey = false;
        ApiKeyInput = string.Empty;
        NotifyStateChanged();
    }

    [RelayCommand]
    public async Task SelectUltralowServerAsync()
    {
        if (IsBusy) return;

        var current = GetUltralowServer();
        // Null means keep the current server.
        var chosen = await _dialogs.ShowUltralowServerSelectionDialogAsync(current);
        if (string.IsNullOrEmpty(chosen) || string.Equals(chosen, current, StringComparison.OrdinalIgnoreCase)) return;

        await RunBusyAsync(async () =>
        {
            await _settings.SetValuesAsync(new Dictionary<string, object?> { [SettingKeys.UltralowServerLocation] = chosen });
            UpdateServerDisplayName();

            // An active ultra-low connection moves to the new server right away.
            if (IsSecureDnsActive && IsCurrentProfileUltralow)
            {
                await ApplyAsync();
                await LoadStatusAsync();
            }
        });
    }

    [RelayCommand]
    public async Task ToggleDnsAsync()
    {
        if (IsBusy) return;

        if (!IsSecureDnsActive && SelectedProfile is null)
        {
            StatusMessage = _localization.GetString("Dns.Status.NoProfile");
            return;
        }

        await RunBusyAsync(async () =>
        {
            if (IsSecureDnsActive)
            {
                var result = await _core.DisableSecureDnsAsync();
                ShowResult(result, "Dns.Status.Disabled", "Dns.Status.DisableFailed");
            }
            else
            {
                await ApplyAsync();
            }

            await LoadStatusAsync();
        });
    }

    [RelayCommand]
    public async Task ClearConfigAsync()
    {
        if (IsBusy) return;

        var confirmed = await _dialogs.ConfirmAsync(
            _localization.GetString("Dns.Clear.Title"),
            _localization.GetString("Dns.Clear.Message"),
            _localization.GetString("Dns.Clear.Confirm"),
            ConfirmSeverity.Warning);
        if (!confirmed) return;

        await RunBusyAsync(async () =>
        {
            var result = await _core.ClearSecureDnsAsync();
            ShowResult(result, "Dns.Status.Cleared", "Dns.Status.ClearFailed");

            if (result?.Success == true)
            {
                // The account endpoints belong to the cleared key; the user's options stay.
                _apiKey = null;
                _isChangingApiKey = false;
                ApiKeyInput = string.Empty;
                await _settings.SetValuesAsync(new Dictionary<string, object?>
                {
                    [SettingKeys.DnsAccountDohUrl] = null,
                    [SettingKeys.DnsAccountDotHost] = null,
                    [SettingKeys.DnsBootstrapIps] = null,
                });
            }

            await LoadStatusAsync();
        });
    }

    private async Task ApplyAsync()
    {
        var result = await _core.ApplySecureDnsAsync(BuildConfig());
        ShowResult(result, "Dns.Status.Enabled", "Dns.Status.EnableFailed");
        // Once applied, the page's key is the one the Core holds.
        if (result?.Success == true) _apiKey = null;
    }

    private async Task SwitchProfileAsync(DnsProfileItemModel profile)
    {
        await RunBusyAsync(async () =>
        {
            var result = await _core.SwitchDnsProfileAsync(profile.Id);
            ShowResult(result, "Dns.Status.ProfileSwitched", "Dns.Status.ProfileSwitchFailed");
            // A refused switch puts the selection back on the Core's profile.
            await LoadStatusAsync();
        });
    }

    /// <summary>
    /// Runs a Core action with the page marked busy; a failure shows as the status message.
    /// </summary>
    private async Task RunBusyAsync(Func<Task> action)
    {
        IsBusy = true;
        try
        {
            await action();
        }
        catch (Exception ex)
        {
            StatusMessage = _localization.Format("Dns.Status.Error", ex.Message);
        }
        finally
        {
            IsBusy = false;
        }
    }

    /// <summary>
    /// Reads the Core's status into the page; the caller holds IsBusy.
    /// </summary>
    private async Task LoadStatusAsync()
    {
        var status = await _core.GetSecureDnsStatusAsync();
        if (status is null)
        {
            StatusMessage = _localization.GetString("Dns.Status.Unavailable");
            return;
        }

        _status = status;
        IsSecureDnsActive = status.IsEnabled;
        IsUltralowActive = status.IsEnabled && status.IsUltralow;
        IsPort53Blocked = status.IsPort53Blocked;
        IsSmhnrDisabled = status.IsSmhnrDisabled;
        IsIpv6Protected = status.IsIpv6Protected;
        ActiveAdaptersSummary = status.ActiveAdapters.Count > 0
            ? _localization.Format("Dns.ActiveAdapters", string.Join(", ", status.ActiveAdapters))
            : _localization.GetString("Dns.NoActiveAdapters");
        ProfileName = status.ProfileName;

        _hasApiKey = status.HasApiKey || HasPendingKey;
        // A pending key stands before the Core's: its mask and its profiles are shown.
        MaskedApiKey = HasPendingKey ? MaskKey(_apiKey) : status.MaskedApiKey;

        if (status.IsEnabled)
        {
            // The active protocol is shown as it is, without saving it over the user's choice.
            _isSyncingProfiles = true;
            try { SelectedProtocol = status.Protocol; }
            finally { _isSyncingProfiles = false; }
        }

        await RememberAccountEndpointsAsync(status);

        var profiles = HasPendingKey ? new List<DnsProfileSummary>() : status.AvailableProfiles;
        if (profiles.Count == 0 && _hasApiKey)
            profiles = await _core.GetDnsProfilesAsync(_apiKey) ?? new List<DnsProfileSummary>();
        SyncProfiles(profiles, status.ProfileId);

        if (!string.IsNullOrEmpty(status.LastError))
            StatusMessage = status.LastError;

        NotifyStateChanged();
    }

    /// <summary>
    /// Keeps the account's DoH/DoT endpoints and bootstrap addresses, which the next apply uses.
    /// </summary>
    private async Task RememberAccountEndpointsAsync(SecureDnsStatus status)
    {
        var values = new Dictionary<string, object?>();
        if (!string.IsNullOrWhiteSpace(status.DohTemplate) &&
            status.DohTemplate != _settings.GetValue(SettingKeys.DnsAccountDohUrl, string.Empty))
            values[SettingKeys.DnsAccountDohUrl] = status.DohTemplate;
        if (!string.IsNullOrWhiteSpace(status.DotHost) &&
            status.DotHost != _settings.GetValue(SettingKeys.DnsAccountDotHost, string.Empty))
            values[SettingKeys.DnsAccountDotHost] = status.DotHost;
        if (status.BootstrapIps.Count > 0 &&
            !status.BootstrapIps.SequenceEqual(_settings.GetValue(SettingKeys.DnsBootstrapIps, new List<string>()) ?? new List<string>()))
            values[SettingKeys.DnsBootstrapIps] = status.BootstrapIps;

        if (values.Count > 0)
            await _settings.SetValuesAsync(values);
    }

    private SecureDnsConfig BuildConfig()
    {
        var dohUrl = _settings.GetValue(SettingKeys.DnsAccountDohUrl, string.Empty);
        if (string.IsNullOrWhiteSpace(dohUrl)) dohUrl = _status?.DohTemplate;
        var dotHost = _settings.GetValue(SettingKeys.DnsAccountDotHost, string.Empty);
        if (string.IsNullOrWhiteSpace(dotHost)) dotHost = _status?.DotHost;

        var config = new SecureDnsConfig
        {
            Protocol = SelectedProtocol,
            ProfileId = SelectedProfile?.Id ?? _status?.ProfileId ?? string.Empty,
            ServerLocation = IsCurrentProfileUltralow ? GetUltralowServer() : string.Empty,
            ApiKey = _apiKey ?? string.Empty,
            DohTemplate = MelvotroDnsEndpointHelper.FormatDohEndpoint(dohUrl, DeviceName),
            DotHost = MelvotroDnsEndpointHelper.FormatDotEndpoint(dotHost, DeviceName),
            ProviderMode = SecureDnsProviderMode.MelvotroServer,
            // Anti-override covers the router override and the leaks around it that the page
            // reports (port 53, smart multi-homed resolution).
            PreventRouterOverride = IsAntiOverrideEnabled,
            BlockPort53Leaks = IsAntiOverrideEnabled,
            DisableSmhnr = IsAntiOverrideEnabled,
            DisableLlmnr = IsAntiOverrideEnabled,
            DisableIpv6 = IsDisableIpv6Enabled,
        };

        var bootstrapIps = _settings.GetValue<List<string>>(SettingKeys.DnsBootstrapIps);
        if (bootstrapIps is { Count: > 0 })
            config.BootstrapIps = bootstrapIps;

        return config;
    }

    /// <summary>
    /// Brings the profile list in line with the given one, keeping the item of each profile id so
    /// the selection survives, and selects the Core's profile (or keeps the current one, or the
    /// first).
    /// </summary>
    private void SyncProfiles(IReadOnlyList<DnsProfileSummary> profiles, string? activeProfileId)
    {
        _isSyncingProfiles = true;
        try
        {
            for (var i = 0; i < profiles.Count; i++)
            {
                var existingIndex = -1;
                for (var j = i; j < AvailableProfiles.Count; j++)
                {
                    if (string.Equals(AvailableProfiles[j].Id, profiles[i].Id, StringComparison.Ordinal))
                    {
                        existingIndex = j;
                        break;
                    }
                }

                if (existingIndex < 0)
                    AvailableProfiles.Insert(i, new DnsProfileItemModel());
                else if (existingIndex != i)
                    AvailableProfiles.Move(existingIndex, i);

                AvailableProfiles[i].UpdateFrom(profiles[i]);
            }

            for (var i = AvailableProfiles.Count - 1; i >= profiles.Count; i--)
                AvailableProfiles.RemoveAt(i);

            SelectedProfile =
                AvailableProfiles.FirstOrDefault(p => !string.IsNullOrEmpty(activeProfileId) && p.Id == activeProfileId)
                ?? (SelectedProfile is not null && AvailableProfiles.Contains(SelectedProfile) ? SelectedProfile : AvailableProfiles.FirstOrDefault());
        }
        finally
        {
            _isSyncingProfiles = false;
        }

        // UpdateFrom may have changed the selected profile's ultra-low flag in place.
        OnPropertyChanged(nameof(IsCurrentProfileUltralow));
        OnPropertyChanged(nameof(HasProfiles));
        OnPropertyChanged(nameof(CanChangeProfile));
    }

    private void ShowResult(SecureDnsActionResult? result, string successKey, string failureKey)
    {
        if (result is null)
            StatusMessage = _localization.GetString(failureKey);
        else if (!string.IsNullOrWhiteSpace(result.Message))
            StatusMessage = result.Message;
        else
            StatusMessage = _localization.GetString(result.Success ? successKey : failureKey);
    }

    private string GetUltralowServer()
    {
        var server = _settings.GetValue(SettingKeys.UltralowServerLocation, DefaultUltralowServer);
        return string.IsNullOrWhiteSpace(server) ? DefaultUltralowServer : server;
    }

    private void UpdateServerDisplayName()
    {
        SelectedUltralowServerDisplayName = string.Equals(GetUltralowServer(), "japan", StringComparison.OrdinalIgnoreCase)
            ? _localization.GetString("Dns.Server.Japan")
            : _localization.GetString("Dns.Server.Hanoi");
    }

    /// <summary>
    /// Shows the first and last four characters of a key, e.g. "abcd••••wxyz".
    /// </summary>
    private static string MaskKey(string? key)
    {
        if (string.IsNullOrEmpty(key)) return string.Empty;
        return key.Length <= 8 ? new string('•', key.Length) : $"{key[..4]}••••{key[^4..]}";
    }

    private void NotifyStateChanged()
    {
        OnPropertyChanged(nameof(HasProfiles));
        OnPropertyChanged(nameof(IsApiKeyInputVisible));
        OnPropertyChanged(nameof(IsMaskedDisplayVisible));
        OnPropertyChanged(nameof(CanSaveApiKey));
        OnPropertyChanged(nameof(CanChangeApiKey));
        OnPropertyChanged(nameof(CanChangeProfile));
        OnPropertyChanged(nameof(CanChangeProtocol));
        OnPropertyChanged(nameof(CanChangeAntiOverride));
        OnPropertyChanged(nameof(IsCurrentProfileUltralow));
    }

    private void OnLanguageChanged(object? sender, EventArgs e)
    {
        UpdateServerDisplayName();
        if (_status is not null && _status.ActiveAdapters.Count == 0)
            ActiveAdaptersSummary = _localization.GetString("Dns.NoActiveAdapters");
        else if (_status is not null)
            ActiveAdaptersSummary = _localization.Format("Dns.ActiveAdapters", string.Join(", ", _status.ActiveAdapters));
    }

    public void Dispose()
    {
        _localization.LanguageChanged -= OnLanguageChanged;
    }
}
