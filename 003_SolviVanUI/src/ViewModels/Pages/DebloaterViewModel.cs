/*
 * Drives a page that lists removable apps and uninstalls them one at a time after confirmation.
 * Entering the page may start a load, which fetches apps from the core service, localizes each,
 * resolves its icon and attaches its own uninstall command. An uninstall asks for confirmation,
 * marks the app busy, calls the core service and reports the outcome in the status message. A
 * language change re-localizes the apps and rebuilds the status; Dispose detaches the handler the
 * constructor attaches.
 */
using System.Collections.ObjectModel;
using System;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SolviVan.Contracts.Models;
using SolviVan.UI.Native.Models;
using SolviVan.UI.Services;

namespace SolviVan.UI.ViewModels.Pages;

public partial class DebloaterViewModel : ObservableObject, INavigationAware, IDisposable
{
    private readonly ICoreService _core;
    private readonly ILocalizationService _localization;
    private readonly IDialogService _dialogs;
    private readonly IPageLoadingPolicyService _loadingPolicy;

    [ObservableProperty]
    private ObservableCollection<BloatwareApp> _apps = new();

    [ObservableProperty]
    private bool _isLoading;

    [ObservableProperty]
    private string _statusMessage;

    public DebloaterViewModel(ICoreService core, ILocalizationService localization, IDialogService dialogs, IPageLoadingPolicyService loadingPolicy)
    {
        _core = core;
        _localization = localization;
        _dialogs = dialogs;
        _loadingPolicy = loadingPolicy;
        // This subscription holds a reference to this view model until Dispose removes it.
        _localization.LanguageChanged += OnLanguageChanged;
        StatusMessage = localization.GetString(Strings.Debloater_StatusDefault);
    }

    public void OnNavigatedTo(object parameter)
    {
        // The list is only loaded when the policy allows it, nothing is loaded yet and no load is
        // running, so returning to the page does not fetch again.
        if (_loadingPolicy.ShouldAutoLoadOnPageEnter(AppPageKeys.Debloater)
            && Apps.Count == 0
            && !IsLoading)
        {
            // Fire-and-forget so navigation is not blocked; the load reports its own failure.
            _ = LoadAppsAsync();
        }
    }

    public void OnNavigatedFrom()
    {
    }

    /// <summary>
    /// The attribute generates a command from this method, so a reload can also be started
    /// manually.
    /// </summary>
    [RelayCommand]
    private async Task LoadAppsAsync()
    {
        IsLoading = true;
        StatusMessage = _localization.GetString(Strings.Debloater_StatusLoading);
        try
        {
            var apps = await _core.GetDebloatAppsAsync();
            // Clearing happens only after the fetch returns, so a failed fetch keeps the previous
            // list on screen.
            Apps.Clear();
            foreach (var app in apps)
            {
                app.Localize(_localization);
                app.IconGlyph = BloatwareApp.GetDefaultGlyph(app.PackageName, app.DisplayName);
                app.IconUrl = Utils.AppxIconHelper.ResolveIconUrl(app.PackageName, app.DisplayName);
                // The lambda captures this loop's app, so each row's command uninstalls its own
                // entry.
                app.UninstallCommand = new AsyncRelayCommand(() => UninstallAppAsync(app));
                Apps.Add(app);
            }
            // Only installed apps are counted: 10 fetched with 7 installed reports 7.
            StatusMessage = _localization.Format(Strings.Debloater_StatusReady, Apps.Count(a => a.IsInstalled));
        }
        catch (Exception ex)
        {
            StatusMessage = _localization.Format(LocalizationKeys.Error_GenericWithMessage, ex.Message);
        }
        finally
        {
            IsLoading = false;
        }
    }

    private async Task UninstallAppAsync(BloatwareApp app)
    {
        // Ignores apps that are already removed or mid-uninstall, so repeated clicks start
        // nothing.
        if (!app.IsInstalled || app.IsBusy)
        {
            return;
        }

        var confirmed = await _dialogs.ConfirmAsync(
            _localization.GetString(Strings.Debloater_ConfirmTitle),
            _localization.GetString(Strings.Debloater_ConfirmMessage),
            _localization.GetString(Strings.Debloater_ConfirmDescription),
            _localization.GetString(Strings.Common_OK),
            app.DisplayName,
            _localization.GetString(Strings.Debloater_DialogPreview),
            ConfirmSeverity.Warning,
            _localization.GetString(Strings.Debloater_ConfirmPrimary),
            true);
        if (!confirmed)
        {
            return;
        }

        // Busy is set only after confirmation, so cancelling leaves the app untouched.
        app.IsBusy = true;
        StatusMessage = _localization.Format(Strings.Debloater_StatusUninstalling, app.DisplayName);
        try
        {
            if (await _core.UninstallAppAsync(app.PackageName))
            {
                // The app stays in the list and is only flagged as not installed.
                app.IsInstalled = false;
                StatusMessage = _localization.Format(Strings.Debloater_StatusSuccess, app.DisplayName);
            }
            else
            {
                StatusMessage = _localization.Format(Strings.Debloater_StatusFailed, app.DisplayName);
            }
        }
        catch (Exception)
        {
            // A thrown exception is reported like a false result, without the exception text that
            // the load path shows.
            StatusMessage = _localization.Format(Strings.Debloater_StatusFailed, app.DisplayName);
        }
        finally
        {
            app.IsBusy = false;
        }
    }

    private void OnLanguageChanged(object? sender, EventArgs e)
    {
        foreach (var app in Apps)
        {
            app.Localize(_localization);
        }

        // The status is rebuilt from current state rather than translated, so a per-app uninstall
        // message turns into the ready or default text.
        StatusMessage = IsLoading
            ? _localization.GetString(Strings.Debloater_StatusLoading)
            : Apps.Count == 0
                ? _localization.GetString(Strings.Debloater_StatusDefault)
                : _localization.Format(Strings.Debloater_StatusReady, Apps.Count(app => app.IsInstalled));
    }

    public void Dispose()
    {
        _localization.LanguageChanged -= OnLanguageChanged;
    }
}
