/*
 * Registers the UI's services, main window and page/view-model pairs in the dependency-injection
 * container as singletons, so every resolve returns one shared instance. AddCoreServices wires the
 * platform, settings, core, AI and API clients, some through factories that build concrete clients
 * directly. AddViewModels adds the main window view model. AddViews adds the main window and calls
 * SetupPageViewModelPairs, which scans this assembly for pages and registers each one that has a
 * matching view model type.
 */
using Microsoft.Extensions.DependencyInjection;
using SolviVan.CoreClient;
using SolviVan.CoreClient.Settings;
using SolviVan.CoreClient.Services;
using SolviVan.UI.ViewModels.Pages;
using SolviVan.UI.ViewModels.Windows;
using SolviVan.UI.Views.Pages;
using SolviVan.UI.Views.Windows;
using System.Reflection;

namespace SolviVan.UI.Services;

/// <summary>
/// 依赖注入容器扩展方法.
/// 将应用程序的所有服务注册到 IServiceCollection.
/// </summary>
public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddCoreServices(this IServiceCollection services)
    {
        services.AddSingleton<IDispatcherService, DispatcherService>();
        services.AddSingleton<IClipboardService, ClipboardService>();
        services.AddSingleton<IFilePickerService, FilePickerService>();
        services.AddSingleton<ISettingsService>(sp => new SettingsClient());
        services.AddSingleton<ILocalizationService, LocalizationService>();
        services.AddSingleton<IAppearanceService, AppearanceService>();
        services.AddSingleton<ICoreService>(sp => new CoreServiceClient());
        // Resolves the already registered ICoreService and casts it, so both interfaces share one
        // CoreServiceClient instance; the cast fails if ICoreService is registered to another
        // type.
        services.AddSingleton<INativeCoreClient>(
            sp => (CoreServiceClient)sp.GetRequiredService<ICoreService>());
        services.AddSingleton<IAiService>(sp =>
            new AiServiceClient(
                sp.GetRequiredService<ICoreService>(),
                sp.GetRequiredService<ILocalizationService>()));
        // The HTTP client and base address come from static helpers on MelvotroApiClient, called
        // when this singleton is first resolved.
        services.AddSingleton<IMelvotroApiClient>(sp =>
            new MelvotroApiClient(
                MelvotroApiClient.CreateSecureHttpClient(),
                MelvotroApiClient.GetConfiguredBaseUri()));
        services.AddSingleton<IDialogService, DialogService>();
        services.AddSingleton<INavigationService, NavigationService>();
        services.AddSingleton<ILicenseService, LicenseService>();
        services.AddSingleton<IAppUpdaterService, AppUpdaterService>();
        services.AddSingleton<IPageLoadingPolicyService, PageLoadingPolicyService>();
        services.AddSingleton<IWindowStateService, WindowStateService>();
        services.AddSingleton<IAppMemoryService, AppMemoryService>();
        return services;
    }

    /// <summary>
    /// 根据名称约定自动注册 Page-ViewModel 配对.
    /// </summary>
    public static IServiceCollection SetupPageViewModelPairs(
        this IServiceCollection services,
        string pageNamespace = "SolviVan.UI.Views.Pages",
        string viewModelNamespace = "SolviVan.UI.ViewModels.Pages")
    {
        Assembly uiAssembly = typeof(ServiceCollectionExtensions).Assembly;

        // Only concrete Page subclasses whose namespace matches pageNamespace exactly qualify;
        // pages in sub-namespaces are skipped.
        foreach (Type type in uiAssembly.GetTypes().Where(t =>
                     t.IsClass && !t.IsAbstract && typeof(Microsoft.UI.Xaml.Controls.Page).IsAssignableFrom(t) && t.Namespace == pageNamespace))
        {
            // Maps a page name to its view model name by swapping the "Page" text for
            // "ViewModel", e.g. DnsPage to DnsViewModel.
            string vmName = type.Name.Replace("Page", "ViewModel");
            // Replace swaps every occurrence, so a name like PagedListPage becomes
            // ViewModeldListViewModel; a missing type returns null rather than throwing.
            Type? vmType = uiAssembly.GetType(viewModelNamespace + '.' + vmName);

            // A page without a matching view model is left unregistered, so resolving that page
            // from the container later fails.
            if (vmType != null)
            {
                services.AddSingleton(type);
                services.AddSingleton(vmType);
            }
        }

        return services;
    }

    public static IServiceCollection AddViewModels(this IServiceCollection services)
    {
        services.AddSingleton<MainWindowViewModel>();
        return services;
    }

    public static IServiceCollection AddViews(this IServiceCollection services)
    {
        services.AddSingleton<MainWindow>();
        services.SetupPageViewModelPairs();
        return services;
    }
}
