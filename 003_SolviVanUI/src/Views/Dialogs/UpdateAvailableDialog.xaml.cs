/*
 * Shows an available update (version, release notes, optional SHA-256 and a mandatory notice) and
 * runs the download and install through the updater service. Progress arrives as StatusChanged
 * events, which are moved onto the UI thread and applied to the progress row, buttons and error
 * bar, while StartUpdateAsync sets the same controls directly. Both paths share the _isDownloading
 * flag, which blocks a second start. On load, if the service is already busy, its latest status is
 * replayed so the dialog reflects work already under way. Closing unsubscribes from the service
 * and cancels any pending token.
 */
namespace SolviVan.UI.Views.Dialogs;

using SolviVan.UI.Models;
using SolviVan.UI.Services;
using SolviVan.UI.Native.Models;
using GalveVo;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using global::Windows.System;

public sealed partial class UpdateAvailableDialog : ContentDialog
{
    private readonly IAppUpdaterService _updater;
    private readonly UpdateCheckResponse _updateInfo;
    private readonly IAppearanceService _appearance;
    private readonly ILocalizationService _localization;
    /// <summary>
    /// Recreated on each start and cancelled by Later, Escape or close; disposed only in
    /// StartUpdateAsync and OnClosed.
    /// </summary>
    private CancellationTokenSource? _cts;

    /// <summary>
    /// Set by both the event path and StartUpdateAsync; RefreshUi reads it to keep Later disabled
    /// mid-download.
    /// </summary>
    private bool _isDownloading;
    /// <summary>
    /// Becomes true only when Later or Escape hides a non-mandatory dialog, so callers can tell a
    /// user choice from other closes.
    /// </summary>
    private bool _userDismissed;

    public bool UserDismissed
    {
        get => _userDismissed;
        private set => _userDismissed = value;
    }

    public UpdateAvailableDialog(IAppUpdaterService updater, UpdateCheckResponse updateInfo, IAppearanceService? appearance = null, ILocalizationService? localization = null)
    {
        _updater = updater;
        _updateInfo = updateInfo;
        // Missing services are resolved from the app container instead.
        _appearance = appearance ?? App.GetRequiredService<IAppearanceService>();
        _localization = localization ?? App.GetRequiredService<ILocalizationService>();
        RequestedTheme = _appearance.EffectiveTheme;

        InitializeComponent();

        // Must run after InitializeComponent because it writes to named XAML controls.
        RefreshUi();

        // Removed again in OnClosed; the handler may be raised off the UI thread.
        _updater.StatusChanged += OnStatusChanged;
        Closed += OnClosed;
        KeyDown += OnKeyDown;
        Loaded += OnLoaded;
    }

    private void RefreshUi()
    {
        VersionHeader.Text = _localization.GetString("Updates_AvailableTitle") + _updateInfo.LatestVersion;
        VersionBody.Text = _localization.Format("Updates_VersionBody", _updater.CurrentVersion, _updateInfo.LatestVersion);
        UpdateNotes.Text = string.IsNullOrWhiteSpace(_updateInfo.ReleaseNotes) ? _localization.GetString("Updates_NoReleaseNotes") : _updateInfo.ReleaseNotes;

        if (!string.IsNullOrWhiteSpace(_updateInfo.EffectiveSha256))
        {
            HashText.Text = _localization.GetString("Updates_HashPrefix") + _updateInfo.EffectiveSha256;
            HashText.Visibility = Visibility.Visible;
        }
        else
        {
            HashText.Visibility = Visibility.Collapsed;
        }

        // A mandatory update always disables Later; otherwise Later is enabled only when no
        // download is running.
        if (_updateInfo.IsMandatory)
        {
            MandatoryNotice.Visibility = Visibility.Visible;
            LaterButton.IsEnabled = false;
        }
        else
        {
            MandatoryNotice.Visibility = Visibility.Collapsed;
            LaterButton.IsEnabled = !_isDownloading;
        }
    }

    private void OnStatusChanged(object? sender, ServiceUpdaterStatus e)
    {
        // Status is marshalled to the UI thread; if DispatcherQueue is null the update is dropped.
        DispatcherQueue?.TryEnqueue(() => HandleServiceStatus(e));
    }

    private void HandleServiceStatus(ServiceUpdaterStatus status)
    {
        // Busy when either service flag is set or the phase names an active step.
        bool isBusy = status.IsDownloading || status.IsInstalling || status.Phase == "Downloading" || status.Phase == "Verifying" || status.Phase == "Launching";

        if (isBusy)
        {
            _isDownloading = true;
            ProgressRow.Visibility = Visibility.Visible;
            UpdateButton.IsEnabled = false;
            // Later stays usable only for a non-mandatory update while bytes are still
            // downloading, not while installing.
            LaterButton.IsEnabled = !status.IsMandatory && status.IsDownloading;

            // Verifying and Launching show an indeterminate bar; Value is still assigned.
            ProgressBar.IsIndeterminate = status.Phase == "Verifying" || status.Phase == "Launching";
            ProgressBar.Value = status.Percentage;
            
            PercentageText.Text = $"{status.Percentage}%";
            
            // Any other busy phase, including an installing flag with an unlisted phase, shows the
            // downloading text.
            StatusText.Text = status.Phase switch
            {
                "Verifying" => _localization.GetString("Updates_Verifying"),
                "Launching" => _localization.GetString("Updates_Installing"),
                _ => _localization.GetString("Updates_Downloading")
            };

            // For example, 5242880 of 20971520 bytes gives "5.0 MB / 20.0 MB", with the speed
            // suffix appended only when Speed is non-blank.
            if (status.TotalBytes > 0)
            {
                var receivedMb = status.BytesReceived / (1024.0 * 1024.0);
                var totalMb = status.TotalBytes / (1024.0 * 1024.0);
                var speedText = !string.IsNullOrWhiteSpace(status.Speed) ? _localization.GetString("Updates_SpeedSuffix") + status.Speed : string.Empty;
                ProgressText.Text = $"{receivedMb:0.0} MB / {totalMb:0.0} MB{speedText}";
            }
            else if (status.BytesReceived > 0)
            {
                // With an unknown total only the received amount is shown; if both counts are
                // zero, ProgressText keeps its previous text.
                var receivedMb = status.BytesReceived / (1024.0 * 1024.0);
                ProgressText.Text = $"{receivedMb:0.0} MB";
            }
        }
        else if (status.Phase == "Error" && !string.IsNullOrWhiteSpace(status.Error))
        {
            // Only an Error phase with a message resets the buttons; other idle statuses change
            // nothing.
            _isDownloading = false;
            UpdateButton.IsEnabled = true;
            LaterButton.IsEnabled = !_updateInfo.IsMandatory;

            ErrorBar.Severity = InfoBarSeverity.Error;
            ErrorBar.Message = status.Error;
            ErrorBar.IsOpen = true;
        }
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        RefreshUi();
        // Replays the service's current state when the dialog opens during a running download or
        // install.
        if (_updater.IsDownloading || _updater.IsInstalling)
        {
            HandleServiceStatus(_updater.LatestStatus);
        }
    }

    private void OnUpdateButtonClick(object sender, RoutedEventArgs e)
    {
        // Fire-and-forget; StartUpdateAsync handles its own exceptions.
        _ = StartUpdateAsync();
    }

    private async Task StartUpdateAsync()
    {
        // Prevents a second concurrent start from Enter or a repeated click.
        if (_isDownloading) return;

        _isDownloading = true;
        ProgressRow.Visibility = Visibility.Visible;
        UpdateButton.IsEnabled = false;
        ErrorBar.IsOpen = false;
        LaterButton.IsEnabled = !_updateInfo.IsMandatory;
        
        // Any earlier source is cancelled and disposed before a new token is handed to the
        // service.
        _cts?.Cancel();
        _cts?.Dispose();
        _cts = new CancellationTokenSource();

        try
        {
            await _updater.DownloadAndExecuteInstallerAsync(null, _cts.Token);
        }
        catch (OperationCanceledException)
        {
            // Cancellation hides the progress row and shows no error.
            ProgressRow.Visibility = Visibility.Collapsed;
        }
        catch (Exception ex)
        {
            ErrorBar.Severity = InfoBarSeverity.Error;
            // Strips a leading exception type name, so "System.Exception: timeout" becomes
            // "timeout".
            var msg = System.Text.RegularExpressions.Regex.Replace(ex.Message, @"^(System\.Exception|System\.InvalidOperationException|Exception):\s*", string.Empty, System.Text.RegularExpressions.RegexOptions.IgnoreCase).Trim();
            // Empty messages, or ones mentioning CoreClient, are replaced by the generic
            // connection-failed text.
            if (string.IsNullOrWhiteSpace(msg) || msg.Contains("CoreClient", StringComparison.OrdinalIgnoreCase))
            {
                msg = _localization.GetString("Updates_ConnectionFailed");
            }
            ErrorBar.Message = _localization.Format("Updates_ServiceDownloadFailed", msg);
            ErrorBar.IsOpen = true;
        }
        finally
        {
            // Runs on success, cancellation and failure, re-enabling Update and, unless mandatory,
            // Later.
            _isDownloading = false;
            UpdateButton.IsEnabled = true;
            LaterButton.IsEnabled = !_updateInfo.IsMandatory;
        }
    }

    private async void OnLaterClick(object sender, RoutedEventArgs e)
    {
        if (_updateInfo.IsMandatory) return;

        UserDismissed = true;
        // Cancels the local token first, then asks the service to stop only if it reports
        // downloading, and awaits that before hiding.
        _cts?.Cancel();
        if (_updater.IsDownloading)
        {
            await _updater.CancelDownloadAsync();
        }
        Hide();
    }

    private void OnKeyDown(object sender, KeyRoutedEventArgs e)
    {
        // Enter follows the Update button's enabled state, mirroring a click.
        if (e.Key == VirtualKey.Enter && UpdateButton.IsEnabled)
        {
            e.Handled = true;
            _ = StartUpdateAsync();
        }
        else if (e.Key == VirtualKey.Escape && !_updateInfo.IsMandatory)
        {
            e.Handled = true;
            UserDismissed = true;
            _cts?.Cancel();
            if (_updater.IsDownloading)
            {
                // The key handler is synchronous, so unlike OnLaterClick the service cancel is not
                // awaited before Hide.
                _ = _updater.CancelDownloadAsync();
            }
            Hide();
        }
    }

    private void OnClosed(ContentDialog sender, ContentDialogClosedEventArgs args)
    {
        // Stops status events from reaching a closed dialog; cancelling also ends any download
        // still awaited by StartUpdateAsync.
        _updater.StatusChanged -= OnStatusChanged;
        _cts?.Cancel();
        _cts?.Dispose();
        _cts = null;
    }
}
