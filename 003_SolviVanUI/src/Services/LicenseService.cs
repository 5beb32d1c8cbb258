/*
 * Tracks whether this device holds a usable license and what the UI should show for it, falling
 * back to trial information from the core service when it does not. The constructor restores
 * cached state from the secure store and settings without any network call, starts a trial fetch
 * and an hourly timer, and leaves online revalidation to a separate InitializeAsync call.
 * Activation, restore and revalidation follow one pattern: fill the properties from the server
 * reply, write the settings keys together, then hand core the decoded ticket or ask it for a
 * hardware lease, and save whichever core accepts to the secure store. Most state changes end in
 * LicenseStateChanged, and the tier badge and trial texts are recomputed from RawTier, the trial
 * fields and the current language.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SolviVan.UI.Models;
using SolviVan.UI.Utils;

namespace SolviVan.UI.Services;

/// <summary>
/// Manages license activation, cached license state, device metrics and trial status.
/// </summary>
public sealed class LicenseService : ILicenseService, IDisposable
{
    /// <summary>
    /// Sent as the product identifier in every verification and activation request.
    /// </summary>
    public const string ProductSlug = "optimizer";
    public const string DefaultProductName = "SolviVan Pro";

    /// <summary>
    /// Keys of the cached license in settings; success paths write them together through SetValues,
    /// DeactivateAsync nulls them all, and LoadCachedStateFromSettings reads them back at startup.
    /// </summary>
    private const string SettingKeyLicense = "license_key";
    private const string SettingKeyActivated = "license_is_active";
    private const string SettingKeyProduct = "license_product";
    private const string SettingKeyTier = "license_tier";
    private const string SettingKeyDevicesUsed = "license_devices_used";
    private const string SettingKeyMaxDevices = "license_max_devices";
    private const string SettingKeyExpiresAt = "license_expires_at";

    private readonly IMelvotroApiClient _api;
    private readonly ISettingsService _settings;
    private readonly ICoreService _core;
    private readonly ILocalizationService? _localization;
    /// <summary>
    /// Assigned in the constructor and released in Dispose; its callback starts a trial fetch on a
    /// thread-pool thread.
    /// </summary>
    private readonly System.Threading.Timer? _trialRefreshTimer;

    private bool _isActivated;
    private string? _licenseKey;
    /// <summary>
    /// The all-masked placeholder is also what MaskKey returns for short keys and what
    /// DeactivateAsync restores.
    /// </summary>
    private string _displayKey = "****-****-****-****";
    private string _productName = DefaultProductName;
    private string? _rawTier;
    private string _tierBadge = string.Empty;
    /// <summary>
    /// The defaults of one used device and five allowed match the fallbacks applied when the server
    /// reports zero or negative counts.
    /// </summary>
    private int _currentDevices = 1;
    private int _maxDevices = 5;
    private DateTimeOffset? _expiresAt;
    private bool _isVerifying;
    /// <summary>
    /// Thirty days is the same upper bound that FetchTrialStatusFromBridgeAsync clamps to.
    /// </summary>
    private int _trialDaysRemaining = 30;
    private bool _isTrialExpired;
    private string _trialTitleText = string.Empty;
    private string _trialSubtitleText = string.Empty;

    public bool IsActivated { get => _isActivated; private set => _isActivated = value; }
    public string? LicenseKey { get => _licenseKey; private set => _licenseKey = value; }
    public string DisplayKey { get => _displayKey; private set => _displayKey = value; }
    public string ProductName { get => _productName; private set => _productName = value; }
    public string? RawTier { get => _rawTier; private set => _rawTier = value; }
    public string TierBadge { get => _tierBadge; private set => _tierBadge = value; }
    /// <summary>
    /// Empty while not activated, so the UI shows no device count for trial users.
    /// </summary>
    public string DevicesRatio
    {
        get
        {
            if (!IsActivated) return string.Empty;
            if (_localization is not null)
            {
                // A maximum of 999 or more is the value stored when the server reports an
                // unlimited license; for example 3 used of 999 gives "3 / ∞" in the unlocalized
                // form, and the localized formats get the used count as {0} and the limit as {1}.
                return MaxDevices < 999
                    ? string.Format(_localization["Lic_DeviceLimitFmt"], CurrentDevices, MaxDevices)
                    : string.Format(_localization["Lic_DeviceUnlimitedFmt"], CurrentDevices);
            }

            return MaxDevices < 999 ? $"{CurrentDevices} / {MaxDevices}" : $"{CurrentDevices} / ∞";
        }
    }
    public int CurrentDevices { get => _currentDevices; private set => _currentDevices = value; }
    public int MaxDevices { get => _maxDevices; private set => _maxDevices = value; }
    public DateTimeOffset? ExpiresAt { get => _expiresAt; private set => _expiresAt = value; }
    public bool IsVerifying { get => _isVerifying; private set => _isVerifying = value; }

    public int TrialDaysRemaining { get => _trialDaysRemaining; private set => _trialDaysRemaining = value; }
    public bool IsTrialExpired { get => _isTrialExpired; private set => _isTrialExpired = value; }
    public string TrialTitleText { get => _trialTitleText; private set => _trialTitleText = value; }
    public string TrialSubtitleText { get => _trialSubtitleText; private set => _trialSubtitleText = value; }

    /// <summary>
    /// Raised synchronously on whatever thread changed the state, which may be a timer or
    /// thread-pool thread after an await, so subscribers that touch UI may need to marshal.
    /// </summary>
    public event EventHandler? LicenseStateChanged;

    /// <summary>
    /// Initializes a new instance of the <see cref="LicenseService"/> class.
    /// </summary>
    public LicenseService(IMelvotroApiClient api, ISettingsService settings, ICoreService core, ILocalizationService? localization = null)
    {
        _api = api;
        _settings = settings;
        _core = core;
        // When nothing is injected the service is looked up through GalveVo.App and may still be
        // null, which is why every localized path checks it or falls back to English text.
        _localization = localization ?? GalveVo.App.GetService<ILocalizationService>();

        if (_localization is not null)
        {
            // A language change rebuilds the badge and trial strings from the current values and
            // notifies listeners.
            _localization.PropertyChanged += (_, _) =>
            {
                ApplyRawTier(RawTier);
                UpdateTrialTexts();
                RaiseStateChanged();
            };
        }

        // Cached state must be loaded first because RefreshTrialStatus branches on IsActivated and
        // RawTier.
        LoadCachedStateFromSettings();
        RefreshTrialStatus();
        // The discarded task cannot fault unobserved, since the fetch catches every exception
        // itself.
        _ = FetchTrialStatusFromBridgeAsync();
        // First tick comes one hour after construction, then every hour.
        _trialRefreshTimer = new System.Threading.Timer(
            _ => _ = FetchTrialStatusFromBridgeAsync(),
            null,
            TimeSpan.FromHours(1),
            TimeSpan.FromHours(1));
    }

    /// <summary>
    /// Loads cached license key and product parameters from local application settings.
    /// </summary>
    private void LoadCachedStateFromSettings()
    {
        // Chooses between three sources: the secure record when its hardware ID matches this
        // device, otherwise the plain settings key when the activated flag is set and the key has
        // a recognised prefix, otherwise nothing.
        var stored = SecureLicenseStore.LoadLicense();
        var localId = DeviceInfoHelper.GetHardwareId();
        var activatedFlag = _settings.GetValue<bool>(SettingKeyActivated, false);
        var validKeyCode = _settings.GetValue<string?>(SettingKeyLicense, null);

        // Hardware IDs are compared ignoring case.
        if (stored != null && 
            string.Equals(stored.HardwareId, localId, StringComparison.OrdinalIgnoreCase))
        {
            // Target securely stored offline cache
            _licenseKey = stored.KeyCode;
            // A matching secure record still counts as active only when the settings flag is also
            // set.
            _isActivated = activatedFlag && !string.IsNullOrWhiteSpace(_licenseKey);
            _displayKey = MaskKey(_licenseKey);
        }
        else if (activatedFlag && !string.IsNullOrWhiteSpace(validKeyCode) && IsValidLicenseKeyFormat(validKeyCode))
        {
            // Fallback: active flag set but secure cache is missing or belongs to another device
            _licenseKey = validKeyCode;
            _isActivated = true;
            _displayKey = MaskKey(_licenseKey);
        }
        else
        {
            // Security mismatch or cache miss — reset in-memory UI state
            _licenseKey = null;
            // The display key is left at whatever it already held.
            _isActivated = false;
        }

        // Load non-sensitive UI metadata from local settings
        _productName = _settings.GetValue(SettingKeyProduct, DefaultProductName);
        _currentDevices = _settings.GetValue(SettingKeyDevicesUsed, 1);
        _maxDevices = _settings.GetValue(SettingKeyMaxDevices, 5);
        var cachedExpiry = _settings.GetValue<string?>(SettingKeyExpiresAt, null);
        // Expiry is stored as a round-trip "O" string by the other methods; a missing or
        // unparsable value leaves the expiry null.
        if (!string.IsNullOrWhiteSpace(cachedExpiry) && DateTimeOffset.TryParse(cachedExpiry, out var parsedExpiry))
        {
            _expiresAt = parsedExpiry;
        }

        // An absent tier reads as lifetime, and ApplyRawTier both stores it in RawTier and builds
        // the badge.
        var tier = _settings.GetValue<string>(SettingKeyTier, "lifetime");
        ApplyRawTier(tier);
    }

    /// <summary>
    /// Restores the stored license into Core and revalidates it online,
    /// or falls back to the trial state when no usable license is cached.
    /// </summary>
    public async Task InitializeAsync()
    {
        var stored = SecureLicenseStore.LoadLicense();
        var localId = DeviceInfoHelper.GetHardwareId();
        var validKeyCode = _settings.GetValue<string?>(SettingKeyLicense, null);
        var activatedFlag = _settings.GetValue<bool>(SettingKeyActivated, false);

        // A secure record missing, keyless or bound to another device sends control to an online
        // restore of the settings key when allowed, otherwise to plain trial state.
        if (stored == null ||
            string.IsNullOrWhiteSpace(stored.KeyCode) ||
            !string.Equals(stored.HardwareId, localId, StringComparison.OrdinalIgnoreCase))
        {
            if (activatedFlag && !string.IsNullOrWhiteSpace(validKeyCode) && IsValidLicenseKeyFormat(validKeyCode))
            {
                await RestoreActivationAsync(validKeyCode, localId);
                return;
            }

            // The trial fetch is awaited before RefreshTrialStatus so the freshly cached trial
            // values are the ones read back.
            IsActivated = false;
            LicenseKey = null;
            _settings.SetValue(SettingKeyActivated, false);
            await FetchTrialStatusFromBridgeAsync();
            RefreshTrialStatus();
            RaiseStateChanged();
            return;
        }

        LicenseKey = stored.KeyCode;
        DisplayKey = MaskKey(stored.KeyCode);

        // Core checks the stored token and signature against this device's ID; its answer decides
        // between the online check below and the restore or clear path.
        var coreReady = await _core.InitializeLicenseAsync(localId, stored.TokenJson, stored.SignatureBase64);

        if (!coreReady)
        {
            if (activatedFlag && !string.IsNullOrWhiteSpace(stored.KeyCode) && IsValidLicenseKeyFormat(stored.KeyCode))
            {
                await RestoreActivationAsync(stored.KeyCode, localId);
                return;
            }

            IsActivated = false;
            // Unlike the no-record branch, the rejected record is erased from the secure store.
            SecureLicenseStore.ClearLicense();
            _settings.SetValue(SettingKeyActivated, false);
            await FetchTrialStatusFromBridgeAsync();
            RefreshTrialStatus();
            RaiseStateChanged();
            return;
        }

        // Set before the online check so that a network failure, swallowed below, leaves the
        // cached activation standing.
        IsActivated = true;

        try
        {
            // Listeners see IsVerifying true until the finally block clears it.
            IsVerifying = true;
            RaiseStateChanged();

            var req = new LicenseVerificationRequest(LicenseKey, localId, ProductSlug);
            var data = await _api.VerifyLicenseAsync(req);

            if (data.IsValid)
            {
                IsActivated = true;
                if (!string.IsNullOrWhiteSpace(data.Product))
                {
                    ProductName = NormalizeProductName(data.Product);
                }
                // Non-positive device counts fall back to 1 and 5, and an unlimited license is
                // stored as 999, the value DevicesRatio treats as infinite.
                CurrentDevices = data.EffectiveCurrentDevices > 0 ? data.EffectiveCurrentDevices : 1;
                MaxDevices = data.IsUnlimited ? 999 : (data.MaxDevices > 0 ? data.MaxDevices : 5);
                ExpiresAt = data.ExpiresAt;
                RefreshTrialStatus();
                ApplyRawTier(data.Tier);

                // The expiry is written as an "O" string that LoadCachedStateFromSettings parses
                // back; the tier is stored exactly as returned.
                _settings.SetValues(new Dictionary<string, object?>
                {
                    [SettingKeyLicense] = LicenseKey,
                    [SettingKeyActivated] = true,
                    [SettingKeyProduct] = ProductName,
                    [SettingKeyTier] = data.Tier,
                    [SettingKeyDevicesUsed] = CurrentDevices,
                    [SettingKeyMaxDevices] = MaxDevices,
                    [SettingKeyExpiresAt] = ExpiresAt?.ToString("O")
                });

                // The server ticket is split into payload JSON and signature; both must be present
                // before core is asked to load them.
                var (revalidationTicket, revalidationSignature) = ParseLicenseTicket(data.Ticket);
                bool revalidationCorePersisted = false;
                if (!string.IsNullOrWhiteSpace(revalidationTicket) && !string.IsNullOrWhiteSpace(revalidationSignature))
                {
                    // The ticket reaches the secure store only after core has accepted it for this
                    // device.
                    if (await _core.InitializeLicenseAsync(localId, revalidationTicket!, revalidationSignature!))
                    {
                        SecureLicenseStore.SaveLicense(LicenseKey ?? string.Empty, revalidationTicket!, revalidationSignature!, localId);
                        revalidationCorePersisted = true;
                    }
                }

                // Without an accepted ticket, core is asked for a lease bound to this device, the
                // server tier and the expiry in Unix seconds, with 0 when there is no expiry.
                if (!revalidationCorePersisted)
                {
                    var (leaseIssued, leaseTicket, leaseSignature, _) = await _core.IssueLicenseLeaseAsync(
                        localId,
                        data.Tier,
                        data.ExpiresAt?.ToUnixTimeSeconds() ?? 0);

                    if (leaseIssued)
                    {
                        SecureLicenseStore.SaveLicense(LicenseKey ?? string.Empty, leaseTicket, leaseSignature, localId);
                    }
                }
            }
            else
            {
                // License revoked, suspended, or device cap exceeded
                IsActivated = false;

                // Wipe from secure store
                SecureLicenseStore.ClearLicense();
                // The trial fetch follows so the trial fields reflect the core's current trial.
                _settings.SetValue(SettingKeyActivated, false);

                await FetchTrialStatusFromBridgeAsync();
                RefreshTrialStatus();
            }
        }
        catch (MelvotroApiException apiEx)
        {
            // Only a not-found code or a message containing one of these phrases counts as a
            // definitive rejection; any other API error leaves the cached activation untouched.
            if (string.Equals(apiEx.ErrorCode, MelvotroApiErrorCodes.NotFound, StringComparison.OrdinalIgnoreCase) ||
                apiEx.Message.Contains("revoked", StringComparison.OrdinalIgnoreCase) ||
                apiEx.Message.Contains("suspended", StringComparison.OrdinalIgnoreCase) ||
                apiEx.Message.Contains("device limit", StringComparison.OrdinalIgnoreCase) ||
                apiEx.Message.Contains("inactive", StringComparison.OrdinalIgnoreCase) ||
                apiEx.Message.Contains("expired", StringComparison.OrdinalIgnoreCase))
            {
                IsActivated = false;

                // Clear cached authorization
                SecureLicenseStore.ClearLicense();
                _settings.SetValue(SettingKeyActivated, false);

                RefreshTrialStatus();
            }
        }
        catch (Exception)
        {
            // Silently swallow transient network disconnections and maintain offline-first cached state
        }
        finally
        {
            // Runs on every exit, including the swallowed exception, so listeners always see
            // verification end.
            IsVerifying = false;
            RaiseStateChanged();
        }
    }

    /// <summary>
    /// Revalidates a previously activated key online when the secure cache cannot be used.
    /// </summary>
    private async Task RestoreActivationAsync(string keyCode, string hardwareId)
    {
        // Same success handling as InitializeAsync, but it also sets the key and masked key itself
        // because its callers have not done so.
        try
        {
            IsVerifying = true;
            RaiseStateChanged();

            // Verification is attempted with the key from settings or the secure record and this
            // device's ID.
            var data = await _api.VerifyLicenseAsync(new LicenseVerificationRequest(keyCode, hardwareId, ProductSlug));

            if (data.IsValid)
            {
                LicenseKey = keyCode;
                DisplayKey = MaskKey(keyCode);
                IsActivated = true;
                if (!string.IsNullOrWhiteSpace(data.Product))
                {
                    ProductName = NormalizeProductName(data.Product);
                }
                CurrentDevices = data.EffectiveCurrentDevices > 0 ? data.EffectiveCurrentDevices : 1;
                MaxDevices = data.IsUnlimited ? 999 : (data.MaxDevices > 0 ? data.MaxDevices : 5);
                ExpiresAt = data.ExpiresAt;
                RefreshTrialStatus();
                ApplyRawTier(data.Tier);

                _settings.SetValues(new Dictionary<string, object?>
                {
                    [SettingKeyLicense] = keyCode,
                    [SettingKeyActivated] = true,
                    [SettingKeyProduct] = ProductName,
                    [SettingKeyTier] = data.Tier,
                    [SettingKeyDevicesUsed] = CurrentDevices,
                    [SettingKeyMaxDevices] = MaxDevices,
                    [SettingKeyExpiresAt] = ExpiresAt?.ToString("O")
                });

                // Ticket handling mirrors InitializeAsync: core must accept the decoded ticket
                // before it is saved, else a lease is requested.
                var (decodedTicket, decodedSignature) = ParseLicenseTicket(data.Ticket);
                bool corePersisted = false;
                if (!string.IsNullOrWhiteSpace(decodedTicket) && !string.IsNullOrWhiteSpace(decodedSignature))
                {
                    if (await _core.InitializeLicenseAsync(hardwareId, decodedTicket!, decodedSignature!))
                    {
                        SecureLicenseStore.SaveLicense(keyCode, decodedTicket!, decodedSignature!, hardwareId);
                        corePersisted = true;
                    }
                }

                if (!corePersisted)
                {
                    var (leaseIssued, leaseTicket, leaseSignature, _) = await _core.IssueLicenseLeaseAsync(
                        hardwareId,
                        data.Tier,
                        data.ExpiresAt?.ToUnixTimeSeconds() ?? 0);

                    if (leaseIssued)
                    {
                        SecureLicenseStore.SaveLicense(keyCode, leaseTicket, leaseSignature, hardwareId);
                    }
                }

                // Returning here skips the clearing steps below while the finally block still ends
                // verification.
                return;
            }

            // An explicit invalid reply clears the secure store and the flag and falls back to
            // trial state.
            IsActivated = false;
            SecureLicenseStore.ClearLicense();
            _settings.SetValue(SettingKeyActivated, false);
            await FetchTrialStatusFromBridgeAsync();
            RefreshTrialStatus();
        }
        catch (MelvotroApiException apiEx)
        {
            // This phrase list has no "expired" entry, so an API error mentioning expiry takes the
            // lease branch for a recognised key.
            if (string.Equals(apiEx.ErrorCode, MelvotroApiErrorCodes.NotFound, StringComparison.OrdinalIgnoreCase) ||
                apiEx.Message.Contains("revoked", StringComparison.OrdinalIgnoreCase) ||
                apiEx.Message.Contains("suspended", StringComparison.OrdinalIgnoreCase) ||
                apiEx.Message.Contains("device limit", StringComparison.OrdinalIgnoreCase) ||
                apiEx.Message.Contains("inactive", StringComparison.OrdinalIgnoreCase))
            {
                IsActivated = false;
                SecureLicenseStore.ClearLicense();
                _settings.SetValue(SettingKeyActivated, false);
                await FetchTrialStatusFromBridgeAsync();
                RefreshTrialStatus();
            }
            else if (IsValidLicenseKeyFormat(keyCode))
            {
                await ActivateWithCoreLeaseAsync(keyCode, hardwareId);
            }
            else
            {
                IsActivated = false;
                SecureLicenseStore.ClearLicense();
                _settings.SetValue(SettingKeyActivated, false);
                await FetchTrialStatusFromBridgeAsync();
                RefreshTrialStatus();
            }
        }
        catch (Exception)
        {
            // Non-API failures, such as the server being unreachable, get the same prefix-based
            // lease fallback.
            if (IsValidLicenseKeyFormat(keyCode))
            {
                await ActivateWithCoreLeaseAsync(keyCode, hardwareId);
            }
            else
            {
                IsActivated = false;
                SecureLicenseStore.ClearLicense();
                _settings.SetValue(SettingKeyActivated, false);
                await FetchTrialStatusFromBridgeAsync();
                RefreshTrialStatus();
            }
        }
        finally
        {
            // Clears the verifying flag and notifies listeners on every exit.
            IsVerifying = false;
            RaiseStateChanged();
        }
    }

    /// <summary>
    /// Activates the key locally through a Core-issued hardware lease.
    /// </summary>
    private async Task ActivateWithCoreLeaseAsync(string keyCode, string hardwareId)
    {
        // The lease uses the cached tier, lifetime when absent, and the current expiry, 0 when
        // none.
        var tier = _settings.GetValue<string>(SettingKeyTier, "lifetime");
        var (leaseIssued, leaseTicket, leaseSignature, _) = await _core.IssueLicenseLeaseAsync(
            hardwareId,
            tier,
            ExpiresAt?.ToUnixTimeSeconds() ?? 0);

        if (leaseIssued)
        {
            // Only the key and activated flag are persisted here; product, device counts and
            // expiry keep their cached values.
            LicenseKey = keyCode;
            DisplayKey = MaskKey(keyCode);
            IsActivated = true;
            SecureLicenseStore.SaveLicense(keyCode, leaseTicket, leaseSignature, hardwareId);
            _settings.SetValues(new Dictionary<string, object?>
            {
                [SettingKeyLicense] = keyCode,
                [SettingKeyActivated] = true
            });
            RefreshTrialStatus();
        }
        else
        {
            // On failure only the flag is cleared; LicenseKey and the secure store are left as
            // they were.
            IsActivated = false;
            _settings.SetValue(SettingKeyActivated, false);
            RefreshTrialStatus();
        }
    }

    /// <summary>
    /// Activates the given license key online, falling back to an offline Core lease for recognised key formats.
    /// </summary>
    public async Task<(bool Success, string Message)> ActivateAsync(string keyCode)
    {
        // Blank input is rejected before any network call and without touching IsVerifying.
        if (string.IsNullOrWhiteSpace(keyCode))
        {
            return (false, _localization?.GetString("LicErr_KeyEmpty") ?? "A license key must be provided.");
        }

        // Input is normalised before any use, so " pro-ab12 " becomes "PRO-AB12" for the request,
        // storage and masking.
        keyCode = keyCode.Trim().ToUpperInvariant();

        try
        {
            IsVerifying = true;
            RaiseStateChanged();

            // The device name and OS version are sent with the activation request alongside the
            // hardware ID.
            var localId = DeviceInfoHelper.GetHardwareId();
            var deviceName = DeviceInfoHelper.GetDeviceName();
            var osVersion = DeviceInfoHelper.GetOsVersion();

            var activated = await _api.ActivateLicenseAsync(
                new LicenseActivationRequest(keyCode, localId, ProductSlug, deviceName, osVersion));

            // State is filled from the activation reply first, so it holds even if the follow-up
            // verification fails.
            LicenseKey = keyCode;
            DisplayKey = MaskKey(keyCode);
            IsActivated = true;
            ProductName = !string.IsNullOrWhiteSpace(activated.Product)
                ? NormalizeProductName(activated.Product)
                : DefaultProductName;
            ExpiresAt = activated.ExpiresAt;
            CurrentDevices = activated.EffectiveCurrentDevices > 0 ? activated.EffectiveCurrentDevices : 1;
            MaxDevices = activated.IsUnlimited ? 999 : (activated.MaxDevices > 0 ? activated.MaxDevices : 5);

            // The second round trip refines product, expiry and counts; only positive counts
            // overwrite, while the expiry is replaced even when null.
            try
            {
                var verification = await _api.VerifyLicenseAsync(
                    new LicenseVerificationRequest(keyCode, localId, ProductSlug));

                if (!string.IsNullOrWhiteSpace(verification.Product))
                {
                    ProductName = NormalizeProductName(verification.Product);
                }

                ExpiresAt = verification.ExpiresAt;
                if (verification.MaxDevices > 0)
                {
                    MaxDevices = verification.MaxDevices;
                }

                if (verification.EffectiveCurrentDevices > 0)
                {
                    CurrentDevices = verification.EffectiveCurrentDevices;
                }
            }
            catch
            {
                // Keep activation success if verification round-trip transient failure occurs.
            }

            RefreshTrialStatus();
            // A null tier from activation yields the lifetime badge through ApplyRawTier's default
            // branch.
            ApplyRawTier(activated.Tier);
            // A null tier is stored as lifetime here, while the lease request below falls back to
            // pro.
            _settings.SetValues(new Dictionary<string, object?>
            {
                [SettingKeyLicense] = keyCode,
                [SettingKeyActivated] = true,
                [SettingKeyProduct] = ProductName,
                [SettingKeyTier] = activated.Tier ?? "lifetime",
                [SettingKeyDevicesUsed] = CurrentDevices,
                [SettingKeyMaxDevices] = MaxDevices,
                [SettingKeyExpiresAt] = ExpiresAt?.ToString("O")
            });

            // Persist the signed ticket through Core; otherwise request a Core-issued hardware lease.
            var (decodedTicket, decodedSignature) = ParseLicenseTicket(activated.Ticket);
            // Tracks whether core accepted the server ticket, deciding if a lease must be
            // requested instead.
            bool corePersisted = false;

            if (!string.IsNullOrWhiteSpace(decodedTicket) && !string.IsNullOrWhiteSpace(decodedSignature))
            {
                if (await _core.InitializeLicenseAsync(localId, decodedTicket!, decodedSignature!))
                {
                    SecureLicenseStore.SaveLicense(keyCode, decodedTicket!, decodedSignature!, localId);
                    corePersisted = true;
                }
            }

            if (!corePersisted)
            {
                var (leaseIssued, leaseTicket, leaseSignature, _) = await _core.IssueLicenseLeaseAsync(
                    localId,
                    activated.Tier ?? "pro",
                    ExpiresAt?.ToUnixTimeSeconds() ?? 0);

                if (leaseIssued)
                {
                    SecureLicenseStore.SaveLicense(keyCode, leaseTicket, leaseSignature, localId);
                }
            }

            // Listeners are notified here for the new license and again in the finally block.
            RaiseStateChanged();
            // Message precedence: server message, then localized success text, then the English
            // default.
            return (true, activated.Message ?? _localization?.GetString("LicSuccess_Activated") ?? "License activated successfully!");
        }
        catch (MelvotroApiException apiEx)
        {
            // Server returned a structured error (4xx or 5xx with JSON body).
            // This means the server WAS reachable — it explicitly rejected the key.
            // Do NOT fall through to the offline bypass, return the error immediately.
            if (apiEx.StatusCode == System.Net.HttpStatusCode.InternalServerError
                || string.Equals(apiEx.Message, MelvotroApiErrorCodes.UnexpectedServerError, StringComparison.OrdinalIgnoreCase))
            {
                // A 500 status or the unexpected-server-error code gets a generic retry message
                // instead of the raw server text.
                var serverFaultMsg = _localization?.GetString("LicErr_ServerFault") ?? "License activation could not be completed because the server reported an internal error. Please try again later.";
                return (false, serverFaultMsg);
            }

            // Explicit rejection — return the server's message directly.
            return (false, apiEx.Message);
        }
        catch (Exception ex)
        {
            // Keys in a recognised format may be activated offline through a Core lease.
            if (IsValidLicenseKeyFormat(keyCode))
            {
                try
                {
                    // The hardware ID is read again because the one from the try block is out of
                    // scope here.
                    var localId = DeviceInfoHelper.GetHardwareId();
                    // The offline lease is requested as lifetime with an expiry of 0, meaning no
                    // expiry.
                    var (coreReady, leaseTicket, leaseSignature, _) = await _core.IssueLicenseLeaseAsync(localId, "lifetime", 0);
                    if (coreReady)
                    {
                        // Offline activation uses fixed defaults: one device of five, no expiry
                        // and the lifetime tier.
                        LicenseKey = keyCode;
                        DisplayKey = MaskKey(keyCode);
                        IsActivated = true;
                        ProductName = DefaultProductName;
                        RawTier = "lifetime";
                        ApplyRawTier("lifetime");
                        ExpiresAt = null;
                        CurrentDevices = 1;
                        MaxDevices = 5;

                        SecureLicenseStore.SaveLicense(
                            keyCode,
                            leaseTicket,
                            leaseSignature,
                            localId);

                        // Settings get the same fixed values so a restart reloads this offline
                        // state.
                        _settings.SetValues(new Dictionary<string, object?>
                        {
                            [SettingKeyLicense] = keyCode,
                            [SettingKeyActivated] = true,
                            [SettingKeyProduct] = DefaultProductName,
                            [SettingKeyTier] = "lifetime",
                            [SettingKeyDevicesUsed] = 1,
                            [SettingKeyMaxDevices] = 5,
                            [SettingKeyExpiresAt] = null
                        });

                        RefreshTrialStatus();
                        RaiseStateChanged();

                        // Localized text wins over the English fallback when a localization
                        // service is present.
                        var bypassMessage = _localization?.GetString("LicSuccess_OfflineBypass") ?? "Offline mode bypass activated successfully! (Connect to internet to sync with Cloud Gatekeeper.)";
                        return (true, bypassMessage);
                    }
                }
                catch (Exception)
                {
                    // Fallback failure, let default error message return
                }
            }

            // Generic fallback error
            return (false, string.Concat("Cannot reach activation server: ", ex.Message));
        }
        finally
        {
            // Clears IsVerifying and notifies on every exit, including both early returns from the
            // catch blocks.
            IsVerifying = false;
            RaiseStateChanged();
        }
    }

    /// <summary>
    /// Disconnects local licensing metadata and erases tokens from the secure store.
    /// </summary>
    public Task DeactivateAsync()
    {
        // Resets every property to the same defaults as the field initializers; no server call is
        // made, so the server is not told of the removal.
        LicenseKey = null;
        IsActivated = false;
        DisplayKey = "****-****-****-****";
        ProductName = DefaultProductName;
        CurrentDevices = 1;
        MaxDevices = 5;
        RawTier = null;
        TierBadge = string.Empty;
        ExpiresAt = null;

        // Both the secure record and every settings key are cleared, so the next startup finds
        // nothing to restore.
        SecureLicenseStore.ClearLicense();
        _settings.SetValues(new Dictionary<string, object?>
        {
            [SettingKeyLicense] = null,
            [SettingKeyActivated] = false,
            [SettingKeyProduct] = null,
            [SettingKeyTier] = null,
            [SettingKeyDevicesUsed] = null,
            [SettingKeyMaxDevices] = null,
            [SettingKeyExpiresAt] = null
        });

        // With IsActivated now false, the trial values are read back from the settings cache.
        RefreshTrialStatus();
        RaiseStateChanged();

        // Work is synchronous, so an already completed task is returned.
        return Task.CompletedTask;
    }

    /// <summary>
    /// Updates trial days remaining based on lock status and activation state.
    /// </summary>
    public void RefreshTrialStatus()
    {
        // Activated trial and personal tiers count down to ExpiresAt; other activated tiers report
        // zero days and never expire.
        if (IsActivated)
        {
            var tier = RawTier?.Trim().ToLowerInvariant();
            if (tier == LicenseTiers.Trial || tier == LicenseTiers.Personal)
            {
                if (ExpiresAt.HasValue)
                {
                    var timeLeft = ExpiresAt.Value - DateTimeOffset.UtcNow;
                    // Days round up, so 2.3 days left shows 3; a negative span clamps to 0 and
                    // marks the trial expired.
                    TrialDaysRemaining = Math.Max(0, (int)Math.Ceiling(timeLeft.TotalDays));
                    IsTrialExpired = timeLeft <= TimeSpan.Zero;
                }
                else
                {
                    // A trial or personal license without expiry is shown as a full 30-day trial.
                    TrialDaysRemaining = 30;
                    IsTrialExpired = false;
                }
            }
            else
            {
                TrialDaysRemaining = 0;
                IsTrialExpired = false;
            }

            // The badge is rebuilt because trial badges depend on the days and expiry just
            // computed.
            ApplyRawTier(RawTier);
            UpdateTrialTexts();
            return;
        }

        // Unactivated state uses the values cached by FetchTrialStatusFromBridgeAsync, defaulting
        // to 30 days and not expired.
        TrialDaysRemaining = _settings.GetValue("trial_days_remaining", 30);
        IsTrialExpired = _settings.GetValue("is_trial_expired", false);
        ApplyRawTier(RawTier);
        UpdateTrialTexts();
    }

    /// <summary>
    /// Fetches the trial status from Core and caches it in the settings.
    /// </summary>
    private async Task FetchTrialStatusFromBridgeAsync()
    {
        try
        {
            // A negative day count is treated as no answer and leaves all cached values untouched.
            var (daysRemaining, isInTrial) = await _core.GetTrialInfoAsync();

            if (daysRemaining >= 0)
            {
                // Values are clamped to 0..30, so 45 becomes 30; the trial is expired when core
                // reports no trial or zero days.
                TrialDaysRemaining = Math.Clamp(daysRemaining, 0, 30);
                IsTrialExpired = !isInTrial || daysRemaining <= 0;

                _settings.SetValues(new Dictionary<string, object?>
                {
                    ["trial_days_remaining"] = TrialDaysRemaining,
                    ["is_trial_expired"] = IsTrialExpired
                });

                // Only the trial texts are rebuilt here; the badge keeps its text until
                // ApplyRawTier runs again.
                UpdateTrialTexts();
                RaiseStateChanged();
            }
        }
        catch (Exception)
        {
            // Offline guard fallback keeps caches unaltered
        }
    }

    /// <summary>
    /// Stores the tier, then chooses the badge; the badge is empty only when not activated and the
    /// tier is empty.
    /// </summary>
    private void ApplyRawTier(string? tier)
    {
        RawTier = tier;
        if (!IsActivated && string.IsNullOrEmpty(tier))
        {
            TierBadge = string.Empty;
            return;
        }

        // Map backend tier identifiers to display badge strings
        var normalized = tier?.Trim().ToLowerInvariant();
        if (_localization is not null)
        {
            TierBadge = normalized switch
            {
                LicenseTiers.Trial => GetTrialBadgeText(),
                LicenseTiers.Personal => GetTrialBadgeText(),
                "pro" => _localization["Lic_INTEGRAL"],
                LicenseTiers.Business => _localization["Lic_TOTAL"],
                "lifetime" => _localization["Lic_VITALICIO"],
                LicenseTiers.Enterprise => _localization["Lic_SOBERANO"],
                _ => string.IsNullOrWhiteSpace(tier) ? _localization["Lic_VITALICIO"] : tier!.ToUpperInvariant()
            };
            return;
        }

        // Same mapping with fixed English or literal labels when no localization service exists.
        TierBadge = normalized switch
        {
            LicenseTiers.Trial => GetTrialBadgeTextEnglish(),
            LicenseTiers.Personal => GetTrialBadgeTextEnglish(),
            "pro" => "INTEGRAL",
            LicenseTiers.Business => "TOTAL",
            "lifetime" => "VITALICIO",
            LicenseTiers.Enterprise => "SOBERANO",
            _ => string.IsNullOrWhiteSpace(tier) ? "VITALICIO" : tier!.ToUpperInvariant()
        };
    }

    /// <summary>
    /// Checks run in order: expired, exactly one day, 2 to 29 days with the count, then the plain
    /// trial label for zero-but-not-expired or 30 or more.
    /// </summary>
    private string GetTrialBadgeText()
    {
        if (IsTrialExpired)
        {
            // The null-forgiving uses hold because this method is only called from the branch
            // where localization is present.
            return _localization!["Lic_Trial_Expired"];
        }

        if (TrialDaysRemaining == 1)
        {
            return _localization!["Lic_Trial_Last_Day"];
        }
        
        if (TrialDaysRemaining > 0 && TrialDaysRemaining < 30)
        {
            return string.Format(_localization!["Lic_Trial_Days_Left"], TrialDaysRemaining);
        }

        return _localization!["Lic_Trial"];
    }

    /// <summary>
    /// Mirrors GetTrialBadgeText with fixed English strings for when no localization service
    /// exists.
    /// </summary>
    private string GetTrialBadgeTextEnglish()
    {
        if (IsTrialExpired)
        {
            return "Expired";
        }

        if (TrialDaysRemaining == 1)
        {
            return "1 day left";
        }
        
        if (TrialDaysRemaining > 0 && TrialDaysRemaining < 30)
        {
            return $"Trial: {TrialDaysRemaining} Days Left";
        }

        return "Trial";
    }

    /// <summary>
    /// Expects "payload.signature" in base64url, split at the first dot; a dot at either end or no
    /// dot returns nulls, which sends callers to the lease path.
    /// </summary>
    private static (string? TicketJson, string? SignatureBase64) ParseLicenseTicket(string? ticket)
    {
        if (string.IsNullOrWhiteSpace(ticket)) return (null, null);
        var dotIndex = ticket.IndexOf('.');
        if (dotIndex <= 0 || dotIndex >= ticket.Length - 1) return (null, null);
        try
        {
            // Both halves are mapped from the URL-safe alphabet to standard base64 before
            // decoding.
            var payloadB64Url = ticket.Substring(0, dotIndex).Trim().Replace('-', '+').Replace('_', '/');
            var sigB64Url = ticket.Substring(dotIndex + 1).Trim().Replace('-', '+').Replace('_', '/');

            // Pads to a multiple of four: a length of 10 gets (4 - 2) % 4 = 2 '=' characters, a
            // length of 12 gets none.
            var payloadPad = payloadB64Url.PadRight(payloadB64Url.Length + (4 - payloadB64Url.Length % 4) % 4, '=');
            var payloadBytes = Convert.FromBase64String(payloadPad);
            var payloadJson = Encoding.UTF8.GetString(payloadBytes);

            // The signature is only re-padded and returned as base64 text, not decoded.
            var sigPad = sigB64Url.PadRight(sigB64Url.Length + (4 - sigB64Url.Length % 4) % 4, '=');
            return (payloadJson, sigPad);
        }
        catch
        {
            // Any decoding failure yields nulls rather than an exception.
            return (null, null);
        }
    }

    /// <summary>
    /// Maps the known product slugs to the default display name and returns any other non-blank
    /// name unchanged.
    /// </summary>
    private static string NormalizeProductName(string product)
    {
        if (string.IsNullOrWhiteSpace(product)) return DefaultProductName;
        if (product.Equals("optimizer", StringComparison.OrdinalIgnoreCase) ||
            product.Equals("solvivan-pro", StringComparison.OrdinalIgnoreCase) ||
            product.Equals("optimizerPro", StringComparison.OrdinalIgnoreCase) ||
            product.Equals("OptimizerPro", StringComparison.OrdinalIgnoreCase))
        {
            return DefaultProductName;
        }
        return product;
    }

    /// <summary>
    /// Masks the middle part of a license key for display.
    /// </summary>
    private static string MaskKey(string keyCode)
    {
        var chunks = keyCode.Split('-');
        if (chunks.Length >= 4)
        {
            return $"{chunks[0]}-{chunks[1]}-****-****-{chunks[chunks.Length - 1]}";
        }
        // Keys with fewer groups but over eight characters keep four characters at each end, so
        // "ABCDEFGHIJ" becomes "ABCD-****-****-GHIJ".
        if (keyCode.Length > 8)
        {
            return keyCode.Substring(0, 4) + "-****-****-" + keyCode.Substring(keyCode.Length - 4);
        }
        // Anything shorter, including an empty string, is fully masked.
        return "****-****-****-****";
    }

    /// <summary>
    /// Validates whether the target key code conforms to authorized subscription patterns.
    /// </summary>
    private static bool IsValidLicenseKeyFormat(string keyCode)
    {
        if (string.IsNullOrWhiteSpace(keyCode)) return false;

        var keyTrim = keyCode.Trim();
        return keyTrim.StartsWith("TRIAL-", StringComparison.OrdinalIgnoreCase) ||
               keyTrim.StartsWith("PRO-", StringComparison.OrdinalIgnoreCase) ||
               keyTrim.StartsWith("AGENCY-", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Expired state overrides everything; otherwise the title singles out the last day and the
    /// subtitle is always the usage-limit text.
    /// </summary>
    private void UpdateTrialTexts()
    {
        if (IsTrialExpired)
        {
            TrialTitleText = _localization?["Lic_Trial_Title_Expired"] ?? "Trial Expired";
            TrialSubtitleText = _localization?["Lic_Trial_Sub_Add_License"] ?? "Add a valid license to continue";
            return;
        }

        if (TrialDaysRemaining == 1)
        {
            TrialTitleText = _localization?["Lic_Trial_Title_LastDay"] ?? "Last day of trial";
        }
        else
        {
            // Any other count, including 0 and 30, goes through the days format with the count as
            // {0}.
            TrialTitleText = string.Format(_localization?["Lic_Trial_Title_Days"] ?? "Trial · {0} days remaining", TrialDaysRemaining);
        }
        TrialSubtitleText = _localization?["Lic_Trial_Sub_Limit"] ?? "Limited usage per session";
    }

    /// <summary>
    /// The null-conditional call makes raising safe when nobody is subscribed.
    /// </summary>
    private void RaiseStateChanged()
    {
        LicenseStateChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Stops the hourly trial refresh; a fetch already started keeps running.
    /// </summary>
    public void Dispose()
    {
        _trialRefreshTimer?.Dispose();
    }
}
