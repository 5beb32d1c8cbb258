/*
 * A page view model that fetches the system's service list from the core service, localizes each
 * entry and lets the user switch a service's startup type between disabled and automatic. A load
 * starts on page entry when the loading policy allows it and the list is empty, or through the
 * generated load command. Each loaded item gets its own toggle command that calls back into
 * ToggleServiceAsync. StatusMessage shows the latest load or toggle outcome and is rebuilt when
 * the language changes, which is why Dispose must detach that handler.
 */
using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SolviVan.UI.Native.Models;
using SolviVan.UI.Services;
using SolviVan.UI.Utils;

namespace SolviVan.UI.ViewModels.Pages;

public partial class StartupServicesViewModel : ObservableObject, INavigationAware, IDisposable
{
    private readonly ICoreService core;
    private readonly ILocalizationService localization;
    private readonly IDialogService dialogs;
    private readonly IPageLoadingPolicyService loadingPolicy;

    /// <summary>
    /// The collection instance is never replaced; its contents are swapped through ReplaceItems, so
    /// bindings to Services stay attached.
    /// </summary>
    private readonly System.Collections.ObjectModel.ObservableCollection<ServiceInfo> services = new();

    public System.Collections.ObjectModel.ObservableCollection<ServiceInfo> Services => services;

    [ObservableProperty]
    private bool isLoading;

    [ObservableProperty]
    private string statusMessage;

    public StartupServicesViewModel(
        ICoreService core,
        ILocalizationService localization,
        IDialogService dialogs,
        IPageLoadingPolicyService loadingPolicy)
    {
        this.core = core;
        this.localization = localization;
        this.dialogs = dialogs;
        this.loadingPolicy = loadingPolicy;
        this.localization.LanguageChanged += OnLanguageChanged;
        StatusMessage = localization.GetString(LocalizationKeys.StartupServicesStatusReady);
    }

    public void OnNavigatedTo(object parameter)
    {
        // The Count and IsLoading checks keep a return to the page from reloading a filled list or
        // starting a second concurrent load.
        if (loadingPolicy.ShouldAutoLoadOnPageEnter(AppPageKeys.StartupServices) && Services.Count == 0 && !IsLoading)
        {
            // Not awaited; every exception is caught inside LoadServicesAsync and reported through
            // StatusMessage.
            _ = LoadServicesAsync();
        }
    }

    public void OnNavigatedFrom()
    {
    }

    [RelayCommand]
    private async Task LoadServicesAsync()
    {
        IsLoading = true;
        try
        {
            // Resuming on the captured context keeps the collection and property updates below on
            // that context.
            var result = await core.GetServicesListAsync().ConfigureAwait(true);
            foreach (var service in result)
            {
                service.Localize(localization);
                // In C# each foreach iteration has its own variable, so every command toggles its
                // own item.
                service.ToggleCommand = new AsyncRelayCommand(() => ToggleServiceAsync(service));
            }

            // The list is replaced only after every item is prepared, so a failed fetch leaves the
            // previous items in place.
            Services.ReplaceItems(result);
            StatusMessage = localization.Format(LocalizationKeys.StartupServicesStatusLoaded, Services.Count);
        }
        catch (Exception)
        {
            StatusMessage = localization.GetString(LocalizationKeys.StartupServicesStatusLoadFailed);
        }
        finally
        {
            IsLoading = false;
        }
    }

    private async Task ToggleServiceAsync(ServiceInfo service)
    {
        if (service.IsBusy) return;

        // Only Disabled switches to Auto; every other startup type switches to Disabled.
        var target = service.StartupType == ServiceStartupTypes.Disabled
            ? ServiceStartupTypes.Auto
            : ServiceStartupTypes.Disabled;

        // Only disabling asks for a typed confirmation; enabling goes straight to the core call.
        if (target == ServiceStartupTypes.Disabled)
        {
            var confirmed = await dialogs.ConfirmAsync(
                localization.GetString(LocalizationKeys.StartupServicesConfirmTitle),
                localization.GetString(LocalizationKeys.StartupServicesConfirmBody),
                localization.GetString(LocalizationKeys.StartupServicesConfirmProceed),
                localization.GetString(LocalizationKeys.CommonCancel),
                service.DisplayName,
                !string.IsNullOrWhiteSpace(service.Recommendation)
                    ? service.Recommendation
                    : localization.GetString(LocalizationKeys.StartupServicesConfirmFallback),
                Contracts.Models.ConfirmSeverity.Caution,
                localization.Format(LocalizationKeys.StartupServicesConfirmTypedConfirmation, service.Name),
                SegoeFluentIcons.CheckMark).ConfigureAwait(true);

            // Cancelling returns before IsBusy or StatusMessage change, so the item stays
            // untouched.
            if (!confirmed)
            {
                return;
            }
        }

        service.IsBusy = true;
        StatusMessage = localization.Format(LocalizationKeys.StartupServicesStatusToggling, service.DisplayName);
        try
        {
            var success = await core.SetServiceStartupAsync(service.Name, target).ConfigureAwait(true);
            if (success)
            {
                // The local model changes only when the core reports success, so a false result
                // keeps the shown type.
                service.StartupType = target;
                service.Status = target == ServiceStartupTypes.Disabled
                    ? AppServiceStatusKinds.Disabled
                    : AppServiceStatusKinds.Enabled;
                service.RefreshLocalizedState(localization);
                StatusMessage = localization.Format(LocalizationKeys.StartupServicesStatusToggleSuccess, service.DisplayName);
            }
            else
            {
                StatusMessage = localization.Format(LocalizationKeys.StartupServicesStatusToggleFailed, service.DisplayName);
            }
        }
        catch (Exception ex)
        {
            StatusMessage = localization.Format(LocalizationKeys.StartupServicesStatusToggleFailed, service.DisplayName);
            var title = localization.GetString(LocalizationKeys.StartupServicesErrorTitle);
            // The exception's own message is shown to the user in the alert.
            await dialogs.ShowAlertAsync(title, ex.Message, null, null, null, SegoeFluentIcons.CheckMark).ConfigureAwait(true);
        }
        finally
        {
            service.IsBusy = false;
        }
    }

    private void OnLanguageChanged(object sender, EventArgs e)
    {
        foreach (var service in Services)
        {
            service.Localize(localization);
        }

        // After a language change this gives the ready or loaded text, replacing any earlier
        // toggle or failure message.
        StatusMessage = Services.Count == 0
            ? localization.GetString(LocalizationKeys.StartupServicesStatusReady)
            : localization.Format(LocalizationKeys.StartupServicesStatusLoaded, Services.Count);
    }

    public void Dispose()
    {
        // Without this the localization service keeps a reference to this view model through the
        // handler.
        localization.LanguageChanged -= OnLanguageChanged;
    }
}
