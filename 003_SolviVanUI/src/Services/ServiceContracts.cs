/*
 * Declares the service contracts the UI layer codes against, covering memory trimming, updates,
 * appearance, dialogs, UI-thread dispatch, licensing, navigation, the remote API, page preloading
 * and window placement. Several contracts share model types: UpdateCheckResponse links the API
 * client's update check, the updater's results and events, and the update dialog.
 * IProgress<UpdateDownloadProgress> is accepted by both the updater's download method and the API
 * client's. IDispatcherService hands out IDispatcherTimer instances, so timers also go through
 * this abstraction.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using SolviVan.UI.Models;
using SolviVan.UI.Native.Models;

namespace SolviVan.UI.Services;

/// <summary>
/// Being IDisposable, whoever owns an instance is responsible for disposing it; the window and
/// interaction root arrive together through AttachWindow.
/// </summary>
public interface IAppMemoryService : IDisposable
{
    void AttachWindow(Microsoft.UI.Xaml.Window window, Microsoft.UI.Xaml.UIElement interactionRoot);
    void ReportUserActivity();
    void TriggerMemoryTrim();
}
/// <summary>
/// Updater state is read through get-only properties and announced by three events; it changes only
/// through the methods below.
/// </summary>
public interface IAppUpdaterService : IDisposable
{
    string CurrentVersion { get; }
    string CurrentChannel { get; }
    bool HasUpdate { get; }
    bool IsDownloading { get; }
    bool IsInstalling { get; }
    bool AutoUpdateEnabled { get; }
    UpdateCheckResponse? LatestUpdate { get; }
    ServiceUpdaterStatus LatestStatus { get; }
    Uri? ResolvedDownloadUri { get; }

    event EventHandler<UpdateCheckResponse>? UpdateAvailable;
    event EventHandler<ServiceUpdaterStatus>? StatusChanged;
    event EventHandler? StateChanged;

    void Start();
    void SetChannel(string channel);
    Task SetAutoUpdateAsync(bool enabled);
    void HandleServiceStateJson(string jsonPayload);
    /// <summary>
    /// The response is nullable, so callers must handle null; a null channelOverride means no
    /// override was given, and silent defaults to true.
    /// </summary>
    Task<UpdateCheckResponse?> CheckForUpdateAsync(string? channelOverride = null, bool silent = true, CancellationToken ct = default);
    /// <summary>
    /// Progress reporting is optional, and the result comes back as a bool.
    /// </summary>
    Task<bool> DownloadAndExecuteInstallerAsync(IProgress<UpdateDownloadProgress>? progress = null, CancellationToken ct = default);
    Task CancelDownloadAsync();
}
public interface IAppearanceService
{
    event EventHandler<AppAppearanceMode>? AppearanceChanged;
    event EventHandler<ElementTheme>? ThemeChanged;
    event EventHandler<SolviVan.Contracts.Models.AppThemeMode>? ThemeModeChanged;

    AppAppearanceMode CurrentMode { get; }
    ElementTheme CurrentTheme { get; }
    SolviVan.Contracts.Models.AppThemeMode CurrentThemeMode { get; }
    /// <summary>
    /// Kept apart from CurrentTheme because ElementTheme has a Default value that is neither light
    /// nor dark.
    /// </summary>
    ElementTheme EffectiveTheme { get; }

    void SetMode(AppAppearanceMode mode);
    void SetTheme(ElementTheme theme);
    /// <summary>
    /// Themes can be set either as a WinUI ElementTheme or as the contracts' AppThemeMode, and each
    /// has its own change event.
    /// </summary>
    void SetTheme(SolviVan.Contracts.Models.AppThemeMode themeMode);
    /// <summary>
    /// The attachment comes back as an IDisposable owned by the caller; both background layers and
    /// the extra themed elements are optional.
    /// </summary>
    IDisposable AttachWindow(Microsoft.UI.Xaml.Window window, FrameworkElement rootElement, Microsoft.UI.Xaml.Controls.Border? solidBackgroundLayer = null, Microsoft.UI.Xaml.Controls.Border? transitionBackgroundLayer = null, IEnumerable<FrameworkElement>? additionalThemedElements = null);
    void UpdateTitleBarColors(Microsoft.UI.Windowing.AppWindow appWindow, bool isDark);
    Brush GetThemeBackgroundBrush(string themeKey);
    void ApplyThemeToElement(FrameworkElement element);
}
public interface IClipboardService
{
    Task SetTextAsync(string text);
    Task<string?> GetTextAsync();
}
public interface IDialogService
{
    Task<bool> ConfirmAsync(ConfirmDialogOptions options);
    Task<bool> ConfirmAsync(string title, string message, string primaryButtonText, string cancelButtonText, string itemName, string badgeText, SolviVan.Contracts.Models.ConfirmSeverity severity, string? noteText = null, string? glyph = null);
    Task<bool> ConfirmAsync(string title, string message, string primaryButtonText, string cancelButtonText, SolviVan.Contracts.Models.ConfirmSeverity severity, string? glyph = null);
    Task<bool> ConfirmAsync(string title, string message, string primaryButtonText, SolviVan.Contracts.Models.ConfirmSeverity severity, string? glyph = null);
    Task<bool> ConfirmAsync(string title, string message, string description, string primaryButtonText, string? appDisplayName, string? publisher, SolviVan.Contracts.Models.ConfirmSeverity severity, string? footnote, bool showCancel = true, string? cancelButtonText = null);

    /// <summary>
    /// Every optional argument here follows primaryButtonText, so a call with only three or four
    /// strings, such as ConfirmAsync(title, message, "OK"), can bind only to this overload and
    /// raises the obsolete warning.
    /// </summary>
    [Obsolete("Use ConfirmDialogOptions or strongly-typed ConfirmSeverity overload instead.")]
    Task<bool> ConfirmAsync(string title, string message, string primaryButtonText, string? cancelButtonText = null, string? itemName = null, string? badgeText = null, string? badgeSeverity = null, string? noteText = null, string? glyph = null);

    /// <summary>
    /// ShowAlertAsync(title, message) with no further arguments can only bind here, because the
    /// typed overload below requires closeButtonText, badgeText and severity.
    /// </summary>
    [Obsolete("Use strongly-typed ConfirmSeverity overload instead.")]
    Task ShowAlertAsync(string title, string message, string? closeButtonText = null, string? badgeText = null, string? badgeSeverity = null, string? glyph = null);
    Task ShowAlertAsync(string title, string message, string closeButtonText, string badgeText, SolviVan.Contracts.Models.ConfirmSeverity severity, string? glyph = null);

    Task<bool> ShowLicenseRequiredAsync(string featureName, string? customMessage = null);
    Task ShowActivateLicenseDialogAsync();
    Task<bool> ShowWelcomeTrialDialogAsync();
    Task<bool> ShowTrialExpiredDialogAsync();
    Task<bool> ShowUpdateAvailableDialogAsync(UpdateCheckResponse updateInfo);
    Task<string?> ShowUltralowServerSelectionDialogAsync(string currentServer);
}
/// <summary>
/// HasThreadAccess lets callers run work inline when already on the UI thread; the overloads cover
/// plain actions, awaited actions, results and async delegates.
/// </summary>
public interface IDispatcherService
{
    bool HasThreadAccess { get; }

    void ExecuteOnUIThread(Action action);
    Task ExecuteOnUIThreadAsync(Action action);
    Task<T> ExecuteOnUIThreadAsync<T>(Func<T> function);
    Task ExecuteOnUIThreadAsync(Func<Task> asyncAction);
    Task<T> ExecuteOnUIThreadAsync<T>(Func<Task<T>> asyncFunction);
    IDispatcherTimer CreateTimer();
}
/// <summary>
/// IsEnabled is get-only, so it changes only through Start and Stop.
/// </summary>
public interface IDispatcherTimer
{
    TimeSpan Interval { get; set; }
    bool IsEnabled { get; }

    event EventHandler? Tick;
    void Start();
    void Stop();
}
public interface IFilePickerService
{
    Task<string?> PickFileAsync();
    Task<string?> PickFolderAsync();
}
/// <summary>
/// License state is read from properties, and LicenseStateChanged reports updates to it;
/// ActivateAsync returns a success flag paired with a message.
/// </summary>
public interface ILicenseService
{
    bool IsActivated { get; }
    string? LicenseKey { get; }
    string? DisplayKey { get; }
    string? ProductName { get; }
    string? TierBadge { get; }
    string? DevicesRatio { get; }
    /// <summary>
    /// The device counts are exposed as ints alongside the DevicesRatio string.
    /// </summary>
    int CurrentDevices { get; }
    int MaxDevices { get; }
    DateTimeOffset? ExpiresAt { get; }
    bool IsVerifying { get; }

    // Trial state
    int TrialDaysRemaining { get; }
    bool IsTrialExpired { get; }
    string TrialTitleText { get; }
    string TrialSubtitleText { get; }

    event EventHandler? LicenseStateChanged;
    Task InitializeAsync();
    Task<(bool Success, string Message)> ActivateAsync(string keyCode);
    Task DeactivateAsync();
    void RefreshTrialStatus();
}
public interface INavigationAware
{
    void OnNavigatedTo(object? parameter);
    void OnNavigatedFrom();
}
/// <summary>
/// Destinations are string keys; Navigate reports success as a bool, and GetDestinationForPageType
/// maps a page type back to its key, which may be null.
/// </summary>
public interface INavigationService
{
    void Initialize(Frame frame);
    bool Navigate(string destination);
    bool Navigate(string destination, object? parameter);
    bool CanGoBack { get; }
    string? CurrentDestination { get; }
    bool GoBack();
    string? GetDestinationForPageType(Type pageType);

    event EventHandler<string>? Navigated;
    event EventHandler? CanGoBackChanged;
}
/// <summary>
/// Defaults: channel "stable", product slug "optimizer", plans product "nox"; update results, the
/// event stream and the installer path are all nullable.
/// </summary>
public interface IMelvotroApiClient
{
    Task<UpdateCheckResponse?> CheckForUpdateAsync(
        UpdateCheckRequest request,
        CancellationToken cancellationToken = default);

    Task<Stream?> OpenUpdateEventStreamAsync(
        string product,
        string currentVersion,
        string? platform = null,
        string? channel = "stable",
        CancellationToken cancellationToken = default);
    Uri ResolveDownloadUri(
        string downloadUrl,
        string productSlug = "optimizer",
        string? platform = null,
        string channel = "stable");

    Task<string?> DownloadInstallerAsync(
        Uri downloadUri,
        string? expectedSha256 = null,
        IProgress<UpdateDownloadProgress>? progress = null,
        CancellationToken cancellationToken = default);
    Task<LicenseVerificationData> VerifyLicenseAsync(LicenseVerificationRequest request, CancellationToken cancellationToken = default);
    Task<LicenseActivationData> ActivateLicenseAsync(LicenseActivationRequest request, CancellationToken cancellationToken = default);
    Task<SupportConfigData> GetSupportConfigAsync(CancellationToken cancellationToken = default);
    Task<List<PricingPlanData>> GetPlansAsync(string product = "nox", CancellationToken cancellationToken = default);
    Task<List<ProductData>> GetProductsAsync(CancellationToken cancellationToken = default);
    Task<ProductData?> GetProductBySlugAsync(string slug = "optimizer", CancellationToken cancellationToken = default);
}
/// <summary>
/// CurrentLevel is settable, and LevelChanged carries the new level.
/// </summary>
public interface IPageLoadingPolicyService
{
    PagePreloadLevel CurrentLevel { get; set; }

    event EventHandler<PagePreloadLevel>? LevelChanged;
    bool ShouldAutoLoadOnPageEnter(string pageKey);
    Task PreloadAllAsync();
}
/// <summary>
/// The window defaults to 1180 by 780 when there is nothing to restore; the parameters of
/// TrackWindowBounds match the AppWindow.Changed event, so it can be called from that handler.
/// </summary>
public interface IWindowStateService
{
    void RestoreOrCenterWindow(Microsoft.UI.Windowing.AppWindow appWindow, nint hwnd, double defaultWidth = 1180, double defaultHeight = 780);
    void TrackWindowBounds(
        Microsoft.UI.Windowing.AppWindow appWindow,
        Microsoft.UI.Windowing.AppWindowChangedEventArgs args);
    void SaveWindowState(Microsoft.UI.Windowing.AppWindow appWindow, nint hwnd);
}
