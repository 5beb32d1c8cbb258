/*
 * Mirrors updater state owned by the core service and reached through ICoreService calls, and
 * shows a toast when an update appears. Every status that arrives goes through ApplyStatus,
 * whether it comes from startup, a channel or auto-update change, an explicit check, install
 * polling or a pushed JSON payload. ApplyStatus replaces LatestStatus, takes the channel the core
 * reports, rebuilds LatestUpdate and the download URI, then raises StatusChanged and StateChanged.
 * Start must be called to fetch the first status, and the chosen channel is persisted in settings.
 */
using System;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Windows.AppNotifications;
using Microsoft.Windows.AppNotifications.Builder;
using SolviVan.Contracts;
using SolviVan.UI.Models;
using SolviVan.UI.Native.Models;
using SolviVan.UI.Utils;

namespace SolviVan.UI.Services;

public sealed class AppUpdaterService : IAppUpdaterService, IDisposable
{
    private const string SettingsChannelKey = "UpdateChannel";

    private readonly ICoreService _core;
    private readonly IMelvotroApiClient _api;
    private readonly ISettingsService _settings;
    private readonly ILocalizationService _localization;

    private bool _isStarted;
    private string? _lastNotifiedVersion;
    private readonly string _currentVersion;
    private string _currentChannel;

    public AppUpdaterService(
        ICoreService core,
        IMelvotroApiClient api,
        ISettingsService settings,
        ILocalizationService localization)
    {
        _core = core;
        _api = api;
        _settings = settings;
        _localization = localization;
        _currentVersion = Assembly.GetExecutingAssembly().GetName().Version is { } version
            ? $"{version.Major}.{version.Minor}.{version.Build}"
            : string.Empty;
        // Normalization maps any stored value other than canary to stable.
        _currentChannel = NormalizeChannel(_settings.GetValue<string>(SettingsChannelKey, Constants.Ipc.ReleaseChannelStable));

        // Seeds LatestStatus so version and channel are readable before the first status arrives.
        LatestStatus.CurrentVersion = _currentVersion;
        LatestStatus.Channel = _currentChannel;
    }

    public string CurrentVersion => _currentVersion;
    public string CurrentChannel => _currentChannel;

    public event EventHandler<UpdateCheckResponse>? UpdateAvailable;
    public event EventHandler<ServiceUpdaterStatus>? StatusChanged;
    public event EventHandler? StateChanged;

    /// <summary>
    /// These read through LatestStatus, so they reflect whichever status ApplyStatus stored last.
    /// </summary>
    public bool HasUpdate => LatestStatus.HasUpdate;
    public bool IsDownloading => LatestStatus.IsDownloading;
    public bool IsInstalling => LatestStatus.IsInstalling;
    public bool AutoUpdateEnabled => LatestStatus.AutoUpdateEnabled;
    public UpdateCheckResponse? LatestUpdate { get; private set; }
    public ServiceUpdaterStatus LatestStatus { get; private set; } = new();
    public Uri? ResolvedDownloadUri { get; private set; }

    public void Start()
    {
        // _isStarted is never reset, so only the first call schedules startup work.
        if (_isStarted)
        {
            return;
        }

        _isStarted = true;
        // Fire-and-forget: StartCoreAsync catches its own exceptions, so nothing surfaces here.
        _ = Task.Run(StartCoreAsync);
    }

    public void SetChannel(string channel)
    {
        var normalizedChannel = NormalizeChannel(channel);
        // The comparison runs after normalization, so " CANARY " while already on canary returns
        // without persisting anything or making an IPC call.
        if (string.Equals(_currentChannel, normalizedChannel, StringComparison.OrdinalIgnoreCase))
        {
            return;
        }

        // The next status passed to ApplyStatus overwrites _currentChannel with whatever channel
        // the core reports.
        _currentChannel = normalizedChannel;
        _settings.SetValue(SettingsChannelKey, normalizedChannel);
        _ = Task.Run(async () =>
        {
            try
            {
                // Notification is allowed, so switching to a channel that has a newer version can
                // show a toast.
                ApplyStatus(await _core.SetUpdateChannelAsync(normalizedChannel).ConfigureAwait(false), raiseNotification: true);
            }
            catch
            {
                // Ignore transient IPC errors.
            }
        });
    }

    public async Task SetAutoUpdateAsync(bool enabled)
    {
        try
        {
            ApplyStatus(await _core.SetAutoUpdateEnabledAsync(enabled).ConfigureAwait(false), raiseNotification: false);
        }
        catch
        {
            // Ignore transient IPC errors.
        }
    }

    public void HandleServiceStateJson(string jsonPayload)
    {
        // Blank payloads, JSON that fails to parse and a null deserialization result all leave
        // state unchanged.
        if (string.IsNullOrWhiteSpace(jsonPayload))
        {
            return;
        }

        try
        {
            var status = JsonSerializer.Deserialize<ServiceUpdaterStatus>(jsonPayload);
            if (status != null)
            {
                ApplyStatus(status, raiseNotification: true);
            }
        }
        catch (Exception)
        {
            // ignore ill-formed state payloads
        }
    }

    public async Task<UpdateCheckResponse?> CheckForUpdateAsync(string? channelOverride = null, bool silent = true, CancellationToken ct = default)
    {
        // A whitespace-only override normalizes to stable and is used for this query, but the
        // check below skips it, so the stored channel is not changed.
        var channel = NormalizeChannel(channelOverride ?? CurrentChannel);
        if (!string.IsNullOrWhiteSpace(channelOverride)
            && !string.Equals(CurrentChannel, channel, StringComparison.OrdinalIgnoreCase))
        {
            _currentChannel = channel;
            _settings.SetValue(SettingsChannelKey, channel);
        }

        var status = await _core.CheckAppUpdateAsync(channel, _currentVersion).ConfigureAwait(false);
        // ApplyStatus notifies only when HasUpdate is true, and only once for each LatestVersion.
        ApplyStatus(status, raiseNotification: !silent || status.HasUpdate);
        // Returns the response rebuilt by ApplyStatus, not the raw core status.
        return LatestUpdate;
    }

    public async Task<bool> DownloadAndExecuteInstallerAsync(IProgress<UpdateDownloadProgress>? progress = null, CancellationToken ct = default)
    {
        // If the core refuses to start, the method returns false without polling.
        if (!await _core.StartAppUpdateInstallAsync().ConfigureAwait(false))
        {
            return false;
        }

        // While subscribed, this forwards every status ApplyStatus raises, including pushed JSON.
        // Progress can therefore receive reports from both this handler and the poll loop.
        void OnStatusChanged(object? _, ServiceUpdaterStatus status)
        {
            progress?.Report(new UpdateDownloadProgress(
                status.Percentage,
                (long)status.BytesReceived,
                (long)status.TotalBytes,
                status.Phase));
        }

        StatusChanged += OnStatusChanged;

        try
        {
            // Polls every 250 ms. If cancellation happens during the delay, Task.Delay throws
            // OperationCanceledException, which the catch below handles.
            while (!ct.IsCancellationRequested)
            {
                await Task.Delay(250, ct).ConfigureAwait(false);

                var status = await _core.GetUpdaterStatusAsync(_currentVersion).ConfigureAwait(false);
                ApplyStatus(status, raiseNotification: false);
                progress?.Report(new UpdateDownloadProgress(
                    status.Percentage,
                    (long)status.BytesReceived,
                    (long)status.TotalBytes,
                    status.Phase));

                // InvalidOperationException is not caught below, so it propagates to the caller
                // once finally has unsubscribed.
                if (status.Phase == Constants.Updater.PhaseError)
                {
                    var message = string.IsNullOrWhiteSpace(status.Error) ? "Update operation failed." : status.Error;
                    throw new InvalidOperationException(message);
                }

                // Reaching the installer-launch phase counts as success.
                if (status.Phase == Constants.Updater.PhaseLaunchingInstaller)
                {
                    return true;
                }

                // The loop ends when the core is neither downloading, installing nor verifying,
                // for example idle again after a cancel from elsewhere, and the method returns
                // false.
                if (!(status.IsDownloading || status.IsInstalling || status.Phase == Constants.Updater.PhaseVerifying))
                {
                    break;
                }
            }

            // Covers cancellation seen by the loop condition rather than thrown by Task.Delay.
            if (ct.IsCancellationRequested)
            {
                await CancelDownloadAsync().ConfigureAwait(false);
            }

            return false;
        }
        catch (OperationCanceledException)
        {
            // Tells the core to stop before rethrowing, so the install does not continue after the
            // caller gave up.
            await CancelDownloadAsync().ConfigureAwait(false);
            throw;
        }
        finally
        {
            StatusChanged -= OnStatusChanged;
        }
    }

    public async Task CancelDownloadAsync()
    {
        try
        {
            // After cancelling, the status is fetched again so subscribers see the post-cancel
            // phase. If either call fails, LatestStatus keeps its previous value.
            await _core.CancelAppUpdateInstallAsync().ConfigureAwait(false);
            var status = await _core.GetUpdaterStatusAsync(_currentVersion).ConfigureAwait(false);
            ApplyStatus(status, raiseNotification: false);
        }
        catch
        {
            // intentionally ignore IPC failures
        }
    }

    private async Task StartCoreAsync()
    {
        try
        {
            var initialStatus = await _core.GetUpdaterStatusAsync(CurrentVersion).ConfigureAwait(false);
            ApplyStatus(initialStatus, raiseNotification: true);

            // An automatic check runs only when the core is idle, with no update found and nothing
            // in progress, so startup never disturbs work already under way.
            if (!initialStatus.HasUpdate
                && !initialStatus.IsChecking
                && !initialStatus.IsDownloading
                && initialStatus.Phase == Constants.Updater.PhaseIdle)
            {
                var status = await _core.CheckAppUpdateAsync(CurrentChannel, CurrentVersion).ConfigureAwait(false);
                ApplyStatus(status, raiseNotification: true);
            }
        }
        catch
        {
            // swallow startup/control-plane errors.
        }
    }

    private void ApplyStatus(ServiceUpdaterStatus status, bool raiseNotification)
    {
        LatestStatus = status;
        // The core's channel wins over the local one, so a channel set locally is replaced by
        // whatever the service reports.
        _currentChannel = NormalizeChannel(status.Channel);

        if (status.HasUpdate)
        {
            // Uses CurrentChannel as just updated from this status, together with the platform, to
            // resolve the URI.
            ResolvedDownloadUri = _api.ResolveDownloadUri(
                status.DownloadUrl,
                Constants.Api.UpdaterManifestPath,
                DeviceInfoHelper.GetPlatform(),
                CurrentChannel);

            // Sha256 and Sha256Hash carry the same value from the status.
            LatestUpdate = new UpdateCheckResponse
            {
                Status = Constants.Updater.PhaseIdle,
                HasUpdate = true,
                CurrentVersion = status.CurrentVersion,
                LatestVersion = status.LatestVersion,
                IsMandatory = status.IsMandatory,
                ReleaseNotes = status.ReleaseNotes,
                DownloadUrl = ResolvedDownloadUri?.ToString(),
                Sha256 = status.Sha256,
                Sha256Hash = status.Sha256,
                SignatureEd25519 = status.SignatureEd25519,
                FileName = status.FileName,
                TotalSizeMb = status.TotalSizeMb
            };
        }
        else
        {
            // A no-update response clears notes, URL and hash, and also drops the resolved URI
            // below.
            LatestUpdate = new UpdateCheckResponse
            {
                Status = Constants.Updater.PhaseIdle,
                HasUpdate = false,
                CurrentVersion = status.CurrentVersion,
                LatestVersion = status.LatestVersion,
                IsMandatory = false,
                ReleaseNotes = string.Empty,
                DownloadUrl = null,
                Sha256 = null
            };

            ResolvedDownloadUri = null;
        }

        // Events fire on the caller's thread, often a thread-pool thread from Task.Run, so UI
        // subscribers must marshal to their own thread.
        StatusChanged?.Invoke(this, status);
        StateChanged?.Invoke(this, EventArgs.Empty);

        if (raiseNotification && status.HasUpdate && LatestUpdate != null)
        {
            // Example: 2.1.0 arriving twice shows one toast. If it is mandatory, UpdateAvailable
            // is still raised the second time through the condition below.
            var shouldNotify = !string.Equals(_lastNotifiedVersion, status.LatestVersion, StringComparison.OrdinalIgnoreCase);
            if (shouldNotify)
            {
                _lastNotifiedVersion = status.LatestVersion;
                ShowUpdateNotification(LatestUpdate);
            }

            if (shouldNotify || status.IsMandatory)
            {
                UpdateAvailable?.Invoke(this, LatestUpdate);
            }
        }
    }

    private void ShowUpdateNotification(UpdateCheckResponse response)
    {
        try
        {
            // Localization and notification failures are swallowed, so a missing toast never
            // affects updater state.
            var title = _localization.GetString("UpdateAvailableTitle", null);
            var body = _localization.Format(
                "UpdateAvailableBody",
                response.LatestVersion);

            var notification = new AppNotificationBuilder()
                .AddText(title)
                .AddText(body)
                .BuildNotification();

            AppNotificationManager.Default.Show(notification);
        }
        catch (Exception)
        {
            // Notification infrastructure can be unavailable on some packaging/runtime paths.
        }
    }

    private static string NormalizeChannel(string? channel)
    {
        // Trimmed, case-insensitive match. Null, empty or unknown channels all fall through to
        // stable.
        if (string.Equals(channel?.Trim(), Constants.Ipc.ReleaseChannelCanary, StringComparison.OrdinalIgnoreCase))
        {
            return Constants.Ipc.ReleaseChannelCanary;
        }

        return Constants.Ipc.ReleaseChannelStable;
    }

    public void Dispose()
    {
    }
}
