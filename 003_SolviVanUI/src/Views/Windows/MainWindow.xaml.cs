/*
 * Hosts the app shell: a NavigationView pane beside a content frame. The constructor wires the
 * view model and the navigation, appearance, window-state and memory services to the window.
 * Completed navigations update the view model's back state and current destination, and the
 * matching pane item is then selected. A pane selection made by the user goes out through the view
 * model's navigate command. A flag keeps code-driven selection from re-entering that command.
 * Closing hides the window at once, and the Closed handler saves bounds, unsubscribes and
 * disposes.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.UI;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using SolviVan.UI.Converters;
using SolviVan.UI.Models;
using SolviVan.UI.Services;
using SolviVan.UI.Utils;
using SolviVan.UI.ViewModels.Windows;
using WinUIEx;
using Windows.Foundation;

namespace SolviVan.UI.Views.Windows;

/// <summary>
/// The main application window.
/// </summary>
public sealed partial class MainWindow : WindowEx
{
    private readonly MainWindowViewModel _viewModel;
    private readonly IAppearanceService _appearance;
    private readonly INavigationService _navigation;
    private readonly ISettingsService _settings;
    private readonly IWindowStateService _windowStateService;
    private readonly IAppMemoryService _memoryService;
    private IDisposable? _appearanceAttachment;
    /// <summary>
    /// True only while SyncNavigationSelection is changing NavView.SelectedItem, so
    /// OnSelectionChanged ignores that change instead of navigating again.
    /// </summary>
    private bool _isSyncingSelection;

    public MainWindowViewModel ViewModel
    {
        get => _viewModel;
    }

    public void BringToFront()
    {
        // Shows the window, raises it to the top of the z-order and activates it, then also calls
        // the helper's own bring-to-front on the AppWindow.
        AppWindow.Show();
        AppWindow.MoveInZOrderAtTop();
        Activate();
        WindowHelper.BringToFront(AppWindow);
    }

    public MainWindow(MainWindowViewModel viewModel, IAppearanceService appearance, INavigationService navigation, ISettingsService settings, IWindowStateService windowStateService, IAppMemoryService memoryService)
    {
        _viewModel = viewModel;
        _appearance = appearance;
        _navigation = navigation;
        _settings = settings;
        _windowStateService = windowStateService;
        _memoryService = memoryService;
        InitializeComponent();
        // Bindings inside RootGrid resolve against the window, so XAML reaches the view model
        // through the ViewModel property.
        RootGrid.DataContext = this;

        // Custom title bar setup
        ExtendsContentIntoTitleBar = true;
        SetTitleBar(AppTitleBar);

        // The frame is handed to the navigation service before its events are subscribed and
        // before any pane selection can request navigation.
        _navigation.Initialize(ContentFrame);
        _navigation.CanGoBackChanged += OnCanGoBackChanged;
        _navigation.Navigated += OnNavigated;
        ViewModel.PropertyChanged += OnViewModelPropertyChanged;
        Closed += OnWindowClosed;
        // The returned handle is disposed in whichever of OnClosing or OnWindowClosed runs first;
        // nulling it there keeps it from being disposed twice.
        _appearanceAttachment = _appearance.AttachWindow(this, RootGrid, BackdropLayer, OverlayLayer, new FrameworkElement[] { NavView, ContentFrame });

        var hwnd = Win32Interop.GetWindowFromWindowId(AppWindow.Id);
        WindowHelper.ApplyAppIcon(AppWindow, hwnd);
        UpdateTitleBarInsets();
        AppWindow.Changed += OnAppWindowChanged;
        AppWindow.Closing += OnClosing;
        // Passes 1180 by 780 as the size for restoring saved bounds or centering the window.
        _windowStateService.RestoreOrCenterWindow(AppWindow, hwnd, 1180d, 780d);
        _memoryService.AttachWindow(this, RootGrid);

        // AnimatedIcon state transitions for custom chrome buttons
        AnimatedIconHelper.Attach(BackButton, BackAnimatedIcon);
        AnimatedIconHelper.Attach(PaneToggleButton, PaneToggleAnimatedIcon);

        NavView.SelectedItem = HomeItem;
        NavView.Loaded += OnShellLoaded;
        RootGrid.Loaded += OnRootGridLoaded;
    }

    /// <summary>
    /// Depth-first, pre-order search of the visual tree. It returns the first T whose Name equals
    /// name, or the first T at all when name is null, and returns null if none is found. A T that
    /// is not a FrameworkElement never matches a non-null name. Its children are still searched.
    /// </summary>
    private static T? FindDescendant<T>(DependencyObject parent, string? name = null) where T : DependencyObject
    {
        var count = VisualTreeHelper.GetChildrenCount(parent);
        for (var i = 0; i < count; i++)
        {
            var child = VisualTreeHelper.GetChild(parent, i);
            if (child is T t)
            {
                if (name is null || (child is FrameworkElement fe && fe.Name == name))
                    return t;
            }
            var found = FindDescendant<T>(child, name);
            if (found is not null)
                return found;
        }
        return null;
    }

    private void OnViewModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(MainWindowViewModel.CurrentDestination))
            SyncNavigationSelection(ViewModel.CurrentDestination);
    }

    private void SyncNavigationSelection(string? destination)
    {
        try
        {
        // The flag is set inside the try so the finally clears it even if setting the selection
        // throws.
        _isSyncingSelection = true;
            // These destinations have no pane item of their own, so Settings and License highlight
            // the Profiles item and Telemetry and About highlight the System item.
            if (destination == NavigationTargets.Settings || destination == NavigationTargets.License)
                destination = NavigationTargets.Profiles;
            else if (destination == NavigationTargets.Telemetry || destination == NavigationTargets.About)
                destination = NavigationTargets.System;

            // Searches main and footer items and compares Tag case-insensitively. If no item
            // matches, the current selection is left as it is.
            foreach (var item in NavView.MenuItems.Concat(NavView.FooterMenuItems))
            {
            if (item is NavigationViewItem navigationViewItem && string.Equals(navigationViewItem.Tag as string, destination, StringComparison.OrdinalIgnoreCase))
            {
                // Assigns only on a real change, avoiding a redundant SelectionChanged.
                if (NavView.SelectedItem != navigationViewItem)
                    NavView.SelectedItem = navigationViewItem;
                break;
            }
            }
        }
        finally
        {
        _isSyncingSelection = false;
        }
    }

    private void OnSelectionChanged(NavigationView sender, NavigationViewSelectionChangedEventArgs args)
    {
        if (_isSyncingSelection)
            return;
        
        // Only items whose Tag is a string trigger navigation; the tag is the destination passed
        // to the command.
        if (args.SelectedItem is NavigationViewItem { Tag: string tag })
            ViewModel.NavigateCommand.Execute(tag);
    }

    private void OnAppWindowChanged(AppWindow sender, AppWindowChangedEventArgs args)
    {
        if (args.DidSizeChange || args.DidPositionChange)
        {
            // Keep the caption-button spacer in sync after every resize or move
            UpdateTitleBarInsets();
            _windowStateService.TrackWindowBounds(sender, args);
        }
    }

    /// <summary>
    /// Adjusts the width of the system-button spacer to match the actual
    /// minimize/maximize/close button area reported by the OS.
    /// </summary>
    private void UpdateTitleBarInsets()
    {
        if (AppWindowTitleBar.IsCustomizationSupported())
        {
            var titleBar = AppWindow.TitleBar;
            // Requests the tall caption-button height for the custom title bar.
            titleBar.PreferredHeightOption = TitleBarHeightOption.Tall;
            var dpi = WindowHelper.GetDpiScale(Win32Interop.GetWindowFromWindowId(AppWindow.Id));
            // RightInset is in physical pixels, so dividing by the DPI scale gives layout units:
            // 210 at scale 1.5 yields 140. When the inset is 0, 140 is used.
            var buttonsWidth = titleBar.RightInset > 0
                ? titleBar.RightInset / dpi
                : 140;

            CaptionButtonsColumn.Width = new GridLength(buttonsWidth);
        }
    }

    private void OnClosing(AppWindow sender, AppWindowClosingEventArgs args)
    {
        // Hide immediately to avoid the visible black-box animation.
        var nativeWindowHandle = Win32Interop.GetWindowFromWindowId(sender.Id);
        if (nativeWindowHandle != nint.Zero)
        {
            // Hides the native window first, then the AppWindow. The close is not cancelled, so
            // Closed follows.
            WindowHelper.ShowWindow(nativeWindowHandle, 0 /* SW_HIDE */);
        }
        sender.Hide();

        _appearanceAttachment?.Dispose();
        _appearanceAttachment = null;
    }

    private void OnWindowClosed(object sender, WindowEventArgs args)
    {
        // Unsubscribing first stops bounds tracking and the closing logic from running during
        // teardown.
        AppWindow.Closing -= OnClosing;
        AppWindow.Changed -= OnAppWindowChanged;

        var nativeWindowHandle = Win32Interop.GetWindowFromWindowId(AppWindow.Id);
        // Bounds are saved while the handle is still valid, before the helper removes that native
        // window.
        _windowStateService.SaveWindowState(AppWindow, nativeWindowHandle);
        WindowHelper.RemoveNativeWindow(nativeWindowHandle);
        _memoryService.Dispose();
        _appearanceAttachment?.Dispose();
        _appearanceAttachment = null;
        ViewModel.PropertyChanged -= OnViewModelPropertyChanged;
        ViewModel.Dispose();
        Closed -= OnWindowClosed;
    }

    public Task ShowUpdateAvailableDialogAsync(UpdateCheckResponse updateInfo, bool forceShow = false)
        => ViewModel.ShowUpdateAvailableAsync(updateInfo, forceShow);

    private void OnCanGoBackChanged(object? sender, EventArgs e)
    {
        // Keeps the view model's back state in step with the navigation service.
        ViewModel.CanGoBack = _navigation.CanGoBack;
    }

    private void OnNavigated(object? sender, string destination)
    {
        // The new page takes the root grid's requested theme so it matches the rest of the shell.
        if (ContentFrame.Content is FrameworkElement page)
            page.RequestedTheme = RootGrid.RequestedTheme;

        ViewModel.CanGoBack = _navigation.CanGoBack;
        ViewModel.CurrentDestination = destination;
        // Selection is synced here directly as well as through the view model's property change.
        SyncNavigationSelection(destination);
    }

    private void OnShellLoaded(object sender, RoutedEventArgs e)
    {
        // The pane state is queued on the dispatcher, so it is applied after the current Loaded
        // handling finishes.
        DispatcherQueue.TryEnqueue(ApplyPaneState);
    }

    private void ApplyPaneState()
    {
        NavView.IsPaneOpen = ViewModel.IsPaneOpen;
    }

    private void OnRootGridLoaded(object sender, RoutedEventArgs e)
    {
        // Pins the pane's scroll viewer to the top. If that template part isn't found, nothing
        // changes.
        var scrollViewer = FindDescendant<ScrollViewer>(NavView, "PaneScrollViewer");
        if (scrollViewer is not null)
            scrollViewer.VerticalAlignment = VerticalAlignment.Top;

        // The call is not awaited, so the Loaded handler returns while shell initialization
        // continues.
        ViewModel.InitializeShellAsync();
    }
}
