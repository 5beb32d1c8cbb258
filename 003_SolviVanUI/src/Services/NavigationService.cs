/*
 * Drives page navigation in a XAML Frame by mapping destination names, case-insensitively, to page
 * types. Initialize must be called with the frame first; until then, Navigate returns false.
 * Navigate redirects legacy destinations to a host page plus a tab id and tells the outgoing page
 * and its view model that they are leaving. It then either lets the Frame navigate, which finishes
 * in Frame_Navigated, or resolves the page from the service provider and finishes inline. Both
 * paths notify the new page and its view model, raise CanGoBackChanged and Navigated, and schedule
 * a delayed garbage collection and working-set trim.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;
using Microsoft.Extensions.DependencyInjection;

namespace SolviVan.UI.Services;

/// <summary>
/// Service implementation for frame-based navigation within the MainWindow.
/// </summary>
public sealed class NavigationService : INavigationService
{
    /// <summary>
    /// Each page type appears once, so GetDestinationForPageType maps a type back to a single
    /// destination.
    /// </summary>
    private static readonly IReadOnlyDictionary<string, Type> Routes =
        new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase)
        {
            [NavigationDestination.Dashboard] = typeof(Views.Pages.DashboardPage),
            [NavigationDestination.SystemInfo] = typeof(Views.Pages.SystemInfoPage),
            [NavigationDestination.Cleaner] = typeof(Views.Pages.CleanerPage),
            [NavigationDestination.Performance] = typeof(Views.Pages.OptimizerPage),
            [NavigationDestination.Debloater] = typeof(Views.Pages.DebloaterPage),
            [NavigationDestination.StartupServices] = typeof(Views.Pages.StartupServicesPage),
            [NavigationDestination.Uninstaller] = typeof(Views.Pages.UninstallerPage),
            [NavigationDestination.SystemTools] = typeof(Views.Pages.SystemToolsPage),
            [NavigationDestination.Dns] = typeof(Views.Pages.DnsPage),
            [NavigationDestination.Utilities] = typeof(Views.Pages.AppHubPage),
            [NavigationDestination.AiAssistant] = typeof(Views.Pages.AiOptimizerPage),
            [NavigationDestination.Settings] = typeof(Views.Pages.SettingsPage),
            [NavigationDestination.About] = typeof(Views.Pages.AboutPage),
        };

    /// <summary>
    /// Maps destinations now shown as tabs to a host destination and a tab id. For example,
    /// Debloater opens Utilities with the Debloater tab id as parameter, and StartupProgram opens
    /// Performance with the StartupServices tab id.
    /// </summary>
    private static readonly IReadOnlyDictionary<string, (string Destination, string TabId)> LegacyRoutes =
        new Dictionary<string, (string Destination, string TabId)>(StringComparer.OrdinalIgnoreCase)
        {
            [NavigationDestination.Uninstaller] = (NavigationDestination.Utilities, NavigationDestination.Uninstaller),
            [NavigationDestination.Debloater] = (NavigationDestination.Utilities, NavigationDestination.Debloater),
            [NavigationDestination.StartupServices] = (NavigationDestination.Performance, NavigationDestination.StartupServices),
            [NavigationDestination.StartupProgram] = (NavigationDestination.Performance, NavigationDestination.StartupServices),
        };

    private readonly IServiceProvider _serviceProvider;
    private Frame? _frame;
    private string? _currentDestination;
    private CancellationTokenSource? _trimCts;
    /// <summary>
    /// Holds the page that was already told it is leaving. This blocks a second OnNavigatedFrom for
    /// it until NotifyNavigatedTo clears the marker.
    /// </summary>
    private object? _awaitingNavigationExit;

    public NavigationService(IServiceProvider serviceProvider)
    {
        _serviceProvider =
            serviceProvider
            ?? throw new ArgumentNullException(nameof(serviceProvider));
    }

    /// <inheritdoc />
    public event EventHandler<string>? Navigated;

    /// <inheritdoc />
    public event EventHandler? CanGoBackChanged;

    /// <inheritdoc />
    public bool CanGoBack => _frame?.CanGoBack ?? false;

    /// <inheritdoc />
    public string? CurrentDestination => _currentDestination;

    /// <inheritdoc />
    public void Initialize(Frame frame)
    {
        // Detaching from the earlier frame keeps its navigations from updating this service after
        // a re-initialize.
        if (_frame != null)
        {
            // Unsubscribe from previous frame
            _frame.Navigated -= Frame_Navigated;
        }

        _frame = frame ?? throw new ArgumentNullException(nameof(frame));

        // Subscribe to navigation events
        _frame.Navigated += Frame_Navigated;
    }

    /// <inheritdoc />
    public bool Navigate(string destination) => Navigate(destination, null);

    /// <inheritdoc />
    public bool Navigate(string destination, object? parameter)
    {
        // The redirect runs before the Routes lookup, so these keys always open their host page,
        // and a parameter supplied by the caller is kept.
        if (LegacyRoutes.TryGetValue(destination, out var legacyRoute))
        {
            destination = legacyRoute.Destination;
            parameter ??= legacyRoute.TabId;
        }

        // Returns false when Initialize has not run yet or the destination has no route.
        if (_frame == null || !Routes.TryGetValue(destination, out var pageType))
        {
            return false;
        }

        // Check if we're trying to navigate to the same destination
        if (
            string.Equals(
                _currentDestination,
                destination,
                StringComparison.OrdinalIgnoreCase
            )
        )
        {
            // Already at this page, notify it again with the new parameter
            NotifyNavigatedTo(_frame.Content, parameter);
            // No frame navigation happens on this path, so Navigated is not raised, CanGoBack is
            // unchanged and no trim is scheduled.
            return true;
        }

        // Notify current page it's navigating away
        NotifyNavigatedFrom(_frame.Content);

        // When this returns true, the Frame's Navigated event runs Frame_Navigated, which finishes
        // the notifications. When it returns false, the page is built below.
        var navigated = _frame.Navigate(pageType, parameter);

        // If the frame could not navigate, resolve the page from the service provider instead
        if (!navigated)
        {
            // Create instance directly and set Frame.Content (Frame.Navigate(Type) expects a resolvable constructor).
            var page = _serviceProvider.GetRequiredService(pageType);
            _frame.Content = page;
            // On this path the bookkeeping that Frame_Navigated would do is done inline.
            _currentDestination = destination;

            NotifyNavigatedTo(_frame.Content, parameter);
            CanGoBackChanged?.Invoke(this, EventArgs.Empty);
            Navigated?.Invoke(this, destination);

            // Fire-and-forget background RAM trim 600ms after navigation so previous page stays in memory
            // briefly for back/forward.
            ScheduleTrimProcessWorkingSet();
        }

        return true;
    }

    private void NotifyNavigatedFrom(object? currentContent)
    {
        // Skipping a page that was already notified means repeated departure calls before the next
        // arrival reach that page only once.
        if (currentContent == null || currentContent == _awaitingNavigationExit)
        {
            return;
        }

        _awaitingNavigationExit = currentContent;

        if (currentContent is INavigationAware awareContent)
        {
            awareContent.OnNavigatedFrom();
        }

        // The view model is notified only when it is a different object from the page, so a page
        // acting as its own view model is not called twice. An INavigableView ViewModel takes
        // precedence over DataContext.
        if (
            currentContent is Views.INavigableView<object> {
                ViewModel: INavigationAware awareViewModel,
            }
            && !ReferenceEquals(awareViewModel, currentContent)
        )
        {
            awareViewModel.OnNavigatedFrom();
        }
        else if (
            currentContent is FrameworkElement frameworkElement
            && frameworkElement.DataContext is INavigationAware dataContextViewModel
            && !ReferenceEquals(dataContextViewModel, currentContent)
        )
        {
            dataContextViewModel.OnNavigatedFrom();
        }
    }

    private void Frame_Navigated(object? sender, NavigationEventArgs e)
    {
        // Handle back navigation
        var destination = GetDestinationForPageType(e.SourcePageType);
        // A page type with no route keeps the previous destination, which is then what Navigated
        // reports.
        if (destination != null)
        {
            _currentDestination = destination;
        }

        NotifyNavigatedTo(e.Content, e.Parameter);
        CanGoBackChanged?.Invoke(this, EventArgs.Empty);

        // Navigated is raised only once some destination is known.
        if (_currentDestination != null)
        {
            Navigated?.Invoke(this, _currentDestination);
        }

        ScheduleTrimProcessWorkingSet();
    }

    private void NotifyNavigatedTo(object? content, object? parameter)
    {
        // Clearing the marker lets the page now shown receive OnNavigatedFrom when it is later
        // left.
        _awaitingNavigationExit = null;
        if (content == null)
        {
            return;
        }

        if (content is INavigationAware awareContent)
        {
            awareContent.OnNavigatedTo(parameter);
        }

        if (
            content is Views.INavigableView<object> { ViewModel: INavigationAware awareViewModel }
            && !ReferenceEquals(awareViewModel, content)
        )
        {
            awareViewModel.OnNavigatedTo(parameter);
        }
        else if (
            content is FrameworkElement frameworkElement
            && frameworkElement.DataContext is INavigationAware dataContextViewModel
            && !ReferenceEquals(dataContextViewModel, content)
        )
        {
            dataContextViewModel.OnNavigatedTo(parameter);
        }
    }

    /// <inheritdoc />
    public bool GoBack()
    {
        // The outgoing page is notified before GoBack. The Frame then raises Navigated, and
        // Frame_Navigated handles the arrival and updates the destination.
        if (_frame?.CanGoBack == true)
        {
            NotifyNavigatedFrom(_frame.Content);
            _frame.GoBack();
            return true;
        }
        return false;
    }

    /// <inheritdoc />
    public string? GetDestinationForPageType(Type pageType)
    {
        // A linear scan over the route table, returning null for unmapped types.
        foreach (var kvp in Routes)
        {
            if (kvp.Value == pageType)
            {
                return kvp.Key;
            }
        }
        return null;
    }

    /// <summary>
    /// Triggers a background GC and process working-set trim so the previous page's
    /// memory can be released. Runs 600ms after navigation so the
    /// previous page stays in memory briefly for back/forward performance.
    /// </summary>
    private void ScheduleTrimProcessWorkingSet()
    {
        try
        {
            // Canceling the previous token restarts the 600 ms wait, so a burst of navigations
            // leads to a single trim after the last one.
            _trimCts?.Cancel();
            _trimCts?.Dispose();
            _trimCts = new CancellationTokenSource();
            var ct = _trimCts.Token;
            _ = Task.Run(async () =>
            {
                try
                {
                    await Task.Delay(600, ct);
                    // Checked again after the delay in case cancellation arrived as the delay
                    // completed.
                    if (ct.IsCancellationRequested) return;
                    // The sequence collects, runs finalizers, then collects again, so objects
                    // released by finalizers are reclaimed before the working set is emptied.
                    GC.Collect(GC.MaxGeneration, GCCollectionMode.Aggressive, blocking: true);
                    GC.WaitForPendingFinalizers();
                    GC.Collect(GC.MaxGeneration, GCCollectionMode.Aggressive, blocking: true);
                    using var process = Process.GetCurrentProcess();
                    _ = EmptyWorkingSet(process.Handle);
                }
                catch (OperationCanceledException) { }
                catch { }
            }, ct);
        }
        catch { }
    }

    /// <summary>
    /// EmptyWorkingSet from psapi asks Windows to remove as many pages as possible from the process
    /// working set. Its result is ignored.
    /// </summary>
    [DllImport("psapi.dll")]
    private static extern bool EmptyWorkingSet(nint hProcess);
}
