/*
 * Keeps an app-wide appearance mode and a light, dark or system theme, saves both as strings
 * through the settings service, and pushes changes to any number of attached windows. The service
 * loads both values once in the constructor. SetMode and SetTheme raise events only when a value
 * actually changes. AttachWindow returns an AttachmentSession that applies the current theme and
 * mode to one window at once, then follows the service events, system color changes and the root
 * element's actual theme until the window closes or the session is disposed. On a loaded window,
 * theme changes can cross-fade through an optional transition layer, while an optional solid layer
 * covers the window until a backdrop can show through.
 */
using Microsoft.UI;
using Microsoft.UI.Composition.SystemBackdrops;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Animation;
using Microsoft.Win32;
using SolviVan.Contracts.Models;
using SolviVan.UI.Models;
using SolviVan.UI.Utils;
using Windows.UI.ViewManagement;

namespace SolviVan.UI.Services;

public sealed partial class AppearanceService : IAppearanceService
{
    /// <summary>
    /// Settings store read in the constructor and written by SetMode and SetTheme, under
    /// SettingsKey for the mode and ThemeKey for the theme.
    /// </summary>
    private readonly ISettingsService _settings;

    public AppearanceService(ISettingsService settings)
    {
        _settings = settings;
        // Both values are read only here, so the service does not pick up stored settings changed
        // elsewhere after construction.
        CurrentMode = LoadMode();
        CurrentTheme = LoadTheme();
    }

    /// <summary>
    /// These events are raised synchronously after the new value is stored and persisted, so a
    /// handler that reads CurrentMode or CurrentTheme already sees the new value.
    /// </summary>
    public event EventHandler<AppAppearanceMode>? AppearanceChanged;
    public event EventHandler<ElementTheme>? ThemeChanged;
    public event EventHandler<AppThemeMode>? ThemeModeChanged;

    public AppAppearanceMode CurrentMode { get; private set; }
    public ElementTheme CurrentTheme { get; private set; }
    /// <summary>
    /// Derived on each read, so it always matches CurrentTheme; Default and any unmatched value map
    /// to AppThemeMode.Default.
    /// </summary>
    public AppThemeMode CurrentThemeMode => ToThemeMode(CurrentTheme);

    /// <summary>
    /// Reads AppsUseLightTheme under the current user's Personalize key, where 0 means apps use
    /// dark and any other integer means light. If the key or value is missing, is not an int, or
    /// the read throws, the application's requested theme decides instead.
    /// </summary>
    public static bool IsSystemDarkMode()
    {
        try
        {
            using var key = Registry.CurrentUser.OpenSubKey(
                @"Software\Microsoft\Windows\CurrentVersion\Themes\Personalize");
            var value = key?.GetValue("AppsUseLightTheme");
            if (value is int i)
                return i == 0;
        }
        catch
        {
            // Fallback
        }

        return Application.Current.RequestedTheme == Microsoft.UI.Xaml.ApplicationTheme.Dark;
    }

    /// <summary>
    /// Resolves Default to a concrete Light or Dark by querying the system on every read, so
    /// callers get the live system state. An explicit Light or Dark passes through unchanged.
    /// </summary>
    public ElementTheme EffectiveTheme =>
        CurrentTheme == ElementTheme.Default
            ? (IsSystemDarkMode() ? ElementTheme.Dark : ElementTheme.Light)
            : CurrentTheme;

    public void SetMode(AppAppearanceMode mode)
    {
        // Setting the same mode again neither rewrites the setting nor raises AppearanceChanged,
        // so attached windows do not rebuild their backdrop for nothing.
        if (CurrentMode == mode)
            return;

        CurrentMode = mode;
        // The value is persisted before the event fires, so a handler that reads the stored
        // setting gets the new value.
        _settings.SetValue(SettingsKey, ModeToString(mode));
        AppearanceChanged?.Invoke(this, mode);
    }

    public void SetTheme(ElementTheme theme)
    {
        // Same guard as SetMode: an unchanged theme does no work and raises no events.
        if (CurrentTheme == theme)
            return;

        CurrentTheme = theme;
        _settings.SetValue(ThemeKey, ThemeToString(theme));
        // Both events fire, in this order, for each real change; ThemeModeChanged carries the same
        // choice as ThemeChanged, converted to AppThemeMode.
        ThemeChanged?.Invoke(this, theme);
        ThemeModeChanged?.Invoke(this, ToThemeMode(theme));
    }

    /// <summary>
    /// Light and Dark map directly and any other AppThemeMode becomes ElementTheme.Default, which
    /// then goes through the same unchanged-value check.
    /// </summary>
    public void SetTheme(AppThemeMode themeMode) => SetTheme(ToElementTheme(themeMode));

    public static AppThemeMode ToThemeMode(ElementTheme theme) =>
        theme switch
        {
            ElementTheme.Light => AppThemeMode.Light,
            ElementTheme.Dark => AppThemeMode.Dark,
            _ => AppThemeMode.Default
        };

    public static ElementTheme ToElementTheme(AppThemeMode themeMode) =>
        themeMode switch
        {
            AppThemeMode.Light => ElementTheme.Light,
            AppThemeMode.Dark => ElementTheme.Dark,
            _ => ElementTheme.Default
        };

    /// <summary>
    /// Each call makes an independent session that themes the window at once and keeps it in sync
    /// until disposed or closed. Attaching the same window twice therefore applies every change
    /// twice.
    /// </summary>
    public IDisposable AttachWindow(
        Window window,
        FrameworkElement rootElement,
        Border? solidBackgroundLayer = null,
        Border? transitionBackgroundLayer = null,
        IEnumerable<FrameworkElement>? additionalThemedElements = null)
    {
        return new AttachmentSession(
            this,
            window,
            rootElement,
            solidBackgroundLayer,
            transitionBackgroundLayer,
            additionalThemedElements);
    }

    public void ApplyThemeToElement(FrameworkElement element)
    {
        // Assigns a concrete Light or Dark, never Default, so the element does not inherit from
        // its parent; later theme changes do not update it.
        element.RequestedTheme = EffectiveTheme;
    }

    /// <summary>
    /// Colors only the caption buttons. Both button backgrounds are made transparent so the window
    /// backdrop shows behind them; nothing happens where title bar customization is unsupported.
    /// </summary>
    public void UpdateTitleBarColors(AppWindow appWindow, bool isDark)
    {
        if (!AppWindowTitleBar.IsCustomizationSupported())
            return;

        var titleBar = appWindow.TitleBar;

        titleBar.ButtonBackgroundColor = Colors.Transparent;
        titleBar.ButtonInactiveBackgroundColor = Colors.Transparent;

        // The dark branch uses white foregrounds with partly transparent white hover and pressed
        // fills. The light branch uses near-black foregrounds with partly transparent black fills.
        // Alpha is the first FromArgb argument.
        if (isDark)
        {
            titleBar.ButtonForegroundColor = Colors.White;
            titleBar.ButtonHoverForegroundColor = Colors.White;
            titleBar.ButtonHoverBackgroundColor = ColorHelper.FromArgb(30, 255, 255, 255);
            titleBar.ButtonPressedBackgroundColor = ColorHelper.FromArgb(50, 255, 255, 255);
            titleBar.ButtonInactiveForegroundColor = ColorHelper.FromArgb(120, 255, 255, 255);
        }
        else
        {
            titleBar.ButtonForegroundColor = ColorHelper.FromArgb(255, 30, 30, 30);
            titleBar.ButtonHoverForegroundColor = ColorHelper.FromArgb(255, 10, 10, 10);
            titleBar.ButtonHoverBackgroundColor = ColorHelper.FromArgb(20, 0, 0, 0);
            titleBar.ButtonPressedBackgroundColor = ColorHelper.FromArgb(40, 0, 0, 0);
            titleBar.ButtonInactiveForegroundColor = ColorHelper.FromArgb(120, 100, 100, 100);
        }
    }

    /// <summary>
    /// Looks up BackgroundResourceKey in the theme dictionary named themeKey: first in the
    /// application resources, then in each directly merged dictionary in order. The first Brush
    /// found wins, and nested merged dictionaries are not searched.
    /// </summary>
    public Brush GetThemeBackgroundBrush(string themeKey)
    {
        if (Application.Current.Resources.ThemeDictionaries.TryGetValue(themeKey, out var dictObj) &&
            dictObj is ResourceDictionary themeDict &&
            themeDict.TryGetValue(BackgroundResourceKey, out var brushObj) &&
            brushObj is Brush brush)
        {
            return brush;
        }

        foreach (var merged in Application.Current.Resources.MergedDictionaries)
        {
            if (merged.ThemeDictionaries.TryGetValue(themeKey, out var mergedDictObj) &&
                mergedDictObj is ResourceDictionary mergedThemeDict &&
                mergedThemeDict.TryGetValue(BackgroundResourceKey, out var mergedBrushObj) &&
                mergedBrushObj is Brush mergedBrush)
            {
                return mergedBrush;
            }
        }

        // Used when no dictionary defines the brush: a new dark solid brush for DarkThemeKey, and
        // a light one for any other key, including unknown strings.
        return themeKey == DarkThemeKey
            ? new SolidColorBrush(ColorHelper.FromArgb(255, 31, 31, 31))
            : new SolidColorBrush(ColorHelper.FromArgb(255, 240, 243, 247));
    }

    /// <summary>
    /// Any mode without its own case is stored as DefaultValue.
    /// </summary>
    public static string ModeToString(AppAppearanceMode mode) => mode switch
    {
        AppAppearanceMode.Tabbed => TabbedValue,
        AppAppearanceMode.Mica => MicaValue,
        AppAppearanceMode.Acrylic => AcrylicValue,
        _ => DefaultValue
    };

    /// <summary>
    /// Inverse of ModeToString with a case-insensitive comparison. Null or any unrecognised string
    /// yields Default, so a bad stored value never throws. A value that differs from AcrylicValue
    /// only in letter case still gives Acrylic.
    /// </summary>
    public static AppAppearanceMode StringToMode(string? str)
    {
        if (str?.Equals(TabbedValue, StringComparison.OrdinalIgnoreCase) == true)
            return AppAppearanceMode.Tabbed;
        if (str?.Equals(MicaValue, StringComparison.OrdinalIgnoreCase) == true)
            return AppAppearanceMode.Mica;
        if (str?.Equals(AcrylicValue, StringComparison.OrdinalIgnoreCase) == true)
            return AppAppearanceMode.Acrylic;
        return AppAppearanceMode.Default;
    }

    /// <summary>
    /// The persisted theme strings are the same keys used for the resource theme-dictionary lookup
    /// in GetThemeBackgroundBrush.
    /// </summary>
    public static string ThemeToString(ElementTheme theme) => theme switch
    {
        ElementTheme.Light => LightThemeKey,
        ElementTheme.Dark => DarkThemeKey,
        _ => DefaultValue
    };

    /// <summary>
    /// Case-insensitive inverse of ThemeToString; null or unrecognised input becomes
    /// ElementTheme.Default.
    /// </summary>
    public static ElementTheme StringToTheme(string? str)
    {
        if (str?.Equals(LightThemeKey, StringComparison.OrdinalIgnoreCase) == true)
            return ElementTheme.Light;
        if (str?.Equals(DarkThemeKey, StringComparison.OrdinalIgnoreCase) == true)
            return ElementTheme.Dark;
        
        return ElementTheme.Default;
    }

    /// <summary>
    /// DefaultValue is passed as the fallback to the settings lookup and then parsed like any
    /// stored string.
    /// </summary>
    private AppAppearanceMode LoadMode() => StringToMode(_settings.GetValue<string>(SettingsKey, DefaultValue));
    private ElementTheme LoadTheme() => StringToTheme(_settings.GetValue<string>(ThemeKey, DefaultValue));

    /// <summary>
    /// Binds one window to the service. It holds the elements to theme, subscribes to service,
    /// root, system and window events, and removes those subscriptions in Dispose. Each handler
    /// checks _disposed first, so events that arrive after disposal do nothing.
    /// </summary>
    private sealed class AttachmentSession : IDisposable
    {
        private readonly AppearanceService _service;
        private readonly Window _window;
        private readonly FrameworkElement _rootElement;
        private readonly Border? _solidBackgroundLayer;
        private readonly Border? _transitionBackgroundLayer;
        /// <summary>
        /// Copied into a new list once, so later changes to the caller's sequence do not change
        /// which elements are themed.
        /// </summary>
        private readonly List<FrameworkElement> _additionalThemedElements;
        /// <summary>
        /// Stays null when UISettings cannot be created; system color changes are then seen only
        /// through the root element's ActualThemeChanged.
        /// </summary>
        private readonly UISettings? _uiSettings;
        /// <summary>
        /// The running cross-fade, kept so that a newer theme change or Dispose can stop it.
        /// </summary>
        private Storyboard? _transitionStoryboard;
        private bool _disposed;
        /// <summary>
        /// False until the first ApplyTheme call, which treats the previous darkness as equal to
        /// the new one and so never animates.
        /// </summary>
        private bool _initialized;
        /// <summary>
        /// Darkness last applied by ApplyTheme. Handlers compare against it, so a system event that
        /// does not flip light and dark causes no reapply.
        /// </summary>
        private bool _lastIsDarkForTransition;

        public AttachmentSession(
            AppearanceService service,
            Window window,
            FrameworkElement rootElement,
            Border? solidBackgroundLayer,
            Border? transitionBackgroundLayer,
            IEnumerable<FrameworkElement>? additionalThemedElements)
        {
            _service = service;
            _window = window;
            _rootElement = rootElement;
            _solidBackgroundLayer = solidBackgroundLayer;
            _transitionBackgroundLayer = transitionBackgroundLayer;
            _additionalThemedElements = additionalThemedElements != null
                ? new List<FrameworkElement>(additionalThemedElements)
                : new List<FrameworkElement>();

            // Applied before any subscription and without animation, so the window starts in the
            // current state; this first ApplyTheme also sets _initialized.
            ApplyTheme(_service.CurrentTheme, false);
            ApplyMode(_service.CurrentMode);

            _service.ThemeChanged += OnThemeChanged;
            _service.AppearanceChanged += OnAppearanceChanged;
            _rootElement.ActualThemeChanged += OnRootActualThemeChanged;

            try
            {
                // Wrapped so that a failure here leaves the session working with its other events.
                _uiSettings = new UISettings();
                _uiSettings.ColorValuesChanged += OnUISettingsColorValuesChanged;
            }
            catch
            {
                // Ignore
            }

            // Both AppWindow.Closing and Window.Closed dispose the session; whichever comes second
            // finds Dispose already done.
            if (_window.AppWindow != null)
                _window.AppWindow.Closing += OnAppWindowClosing;
                
            _window.Closed += OnWindowClosed;

            // Hide the solid layer once the root element is loaded so the system backdrop shows through
            if (_service.CurrentMode != AppAppearanceMode.Default && _solidBackgroundLayer != null)
            {
                _rootElement.Loaded += OnRootLoadedHideSolidLayer;
            }
        }

        private void OnRootLoadedHideSolidLayer(object sender, RoutedEventArgs e)
        {
            // The handler unsubscribes itself, so it runs once per load it was hooked for.
            _rootElement.Loaded -= OnRootLoadedHideSolidLayer;
            // Mode is checked again because it may have switched to Default between hooking and
            // loading. In that case ApplyMode has already made the solid layer visible, and it
            // must stay visible.
            if (!_disposed && _service.CurrentMode != AppAppearanceMode.Default && _solidBackgroundLayer != null)
            {
                // No opacity animation: it may trigger repeated effect rebuilds during window drag.
                // We just hide the solid layer to avoid Mica loading flash.
                _solidBackgroundLayer.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// UISettings raises this for any system color change, including ones that leave light and
        /// dark as they were. It is not raised on the UI thread, so the work is queued to the
        /// window's dispatcher.
        /// </summary>
        private void OnUISettingsColorValuesChanged(UISettings sender, object args)
        {
            if (_disposed)
                return;

            // Only re-apply when the user's theme preference is "system/default"
            if (_service.CurrentTheme == ElementTheme.Default)
            {
                // The conditions are checked again inside the queued callback, because the session
                // may be disposed or the theme changed before it runs; without a dispatcher queue
                // nothing happens.
                _window.DispatcherQueue?.TryEnqueue(() =>
                {
                    // Re-apply only when the effective system theme actually changed
                    if (!_disposed && _service.CurrentTheme == ElementTheme.Default &&
                        (_service.EffectiveTheme == ElementTheme.Dark) != _lastIsDarkForTransition)
                    {
                        // Example: the user theme is Default and the system turns from light to
                        // dark. EffectiveTheme becomes Dark, which differs from
                        // _lastIsDarkForTransition (false), so the theme is reapplied, animated if
                        // the root is loaded.
                        ApplyTheme(ElementTheme.Default, _rootElement.IsLoaded);
                    }
                });
            }
        }

        private void OnAppWindowClosing(AppWindow sender, AppWindowClosingEventArgs args) => Dispose();
        private void OnWindowClosed(object sender, WindowEventArgs args) => Dispose();

        private void OnThemeChanged(object? sender, ElementTheme theme)
        {
            if (_disposed)
                return;

            ApplyTheme(theme, _rootElement.IsLoaded);
        }

        private void OnAppearanceChanged(object? sender, AppAppearanceMode mode)
        {
            if (_disposed)
                return;

            ApplyMode(mode);
        }

        /// <summary>
        /// Also raised when ApplyThemeToInternal sets RequestedTheme on the root. The darkness
        /// comparison stops that from looping, because ApplyTheme has already updated
        /// _lastIsDarkForTransition.
        /// </summary>
        private void OnRootActualThemeChanged(FrameworkElement sender, object args)
        {
            if (_disposed)
                return;

            // Fallback: if system theme changes and we're in Default mode, force a theme re-evaluation
            if (!_rootElement.IsLoaded || _rootElement.XamlRoot == null)
                return;

            if (_service.CurrentTheme == ElementTheme.Default)
            {
                var isDark = _service.EffectiveTheme == ElementTheme.Dark;
                if (isDark != _lastIsDarkForTransition)
                {
                    ApplyTheme(ElementTheme.Default, _rootElement.IsLoaded);
                }
            }
        }

        /// <summary>
        /// Resolves the theme to dark or light, remembers it, and sets the native window border. It
        /// then either cross-fades through the transition layer or switches at once. Default is
        /// resolved here with IsSystemDarkMode and again in ApplyThemeToInternal through
        /// EffectiveTheme.
        /// </summary>
        public void ApplyTheme(ElementTheme theme, bool animate = false)
        {
            if (_disposed)
                return;

            var isDark = theme switch
            {
                ElementTheme.Dark => true,
                ElementTheme.Light => false,
                _ => AppearanceService.IsSystemDarkMode()
            };

            // On the first call lastDark equals isDark, so no change is seen; animation is also
            // forced off.
            var lastDark = _initialized ? _lastIsDarkForTransition : isDark;
            _lastIsDarkForTransition = isDark;
            if (!_initialized)
            {
                animate = false;
                _initialized = true;
            }

            // themeKey names the outgoing theme's brush and newThemeKey the incoming one; both
            // brushes are fetched even when no animation follows.
            var themeKey = lastDark ? DarkThemeKey : LightThemeKey;
            var newThemeKey = isDark ? DarkThemeKey : LightThemeKey;

            var oldColorBrush = _service.GetThemeBackgroundBrush(themeKey);
            var newColorBrush = _service.GetThemeBackgroundBrush(newThemeKey);

            // Native window rounding with a theme-dependent border color
            var hWnd = Win32Interop.GetWindowFromWindowId(_window.AppWindow.Id);
            var color = isDark ? 0x00334155u : 0x00CBD5E1u;
            // Runs on every call, even when darkness is unchanged.
            WindowHelper.ApplyNativeWindowRounding(hWnd, color, isDark);

            // Cross-fades only when asked to, when darkness actually flips, and when a transition
            // layer exists. The solid background must also be what the user sees: either Default
            // mode, or the solid layer still visible under a backdrop mode. Example: a loaded
            // window in Default mode going from Light to Dark fades the light brush out over 300
            // ms.
            if (animate && lastDark != isDark && _transitionBackgroundLayer != null && (_service.CurrentMode == AppAppearanceMode.Default || _solidBackgroundLayer?.Visibility == Visibility.Visible))
            {
                // Stop any running transition
                _transitionStoryboard?.Stop();
                _transitionStoryboard = null;

                // The transition layer is made opaque with the old brush first, which hides the
                // switch of the root and solid layer underneath until the fade starts.
                _transitionBackgroundLayer.Background = oldColorBrush;
                _transitionBackgroundLayer.Opacity = 1.0;
                _transitionBackgroundLayer.Visibility = Visibility.Visible;

                // Apply theme immediately to root elements
                ApplyThemeToInternal(theme);

                if (_solidBackgroundLayer != null)
                    _solidBackgroundLayer.Background = newColorBrush;

                _service.UpdateTitleBarColors(_window.AppWindow, isDark);

                // Animate fade out of transition layer revealing new theme
                Animate(0.0, TimeSpan.FromMilliseconds(300), () =>
                {
                    // Collapsed after the fade so the layer stops covering the window; this is
                    // skipped if the session was disposed during the fade.
                    if (!_disposed && _transitionBackgroundLayer != null)
                    {
                        _transitionBackgroundLayer.Visibility = Visibility.Collapsed;
                    }
                });
            }
            else
            {
                // Without animation everything switches at once: root and extra elements, the
                // solid layer brush and the title bar buttons.
                ApplyThemeToInternal(theme);

                if (_solidBackgroundLayer != null)
                    _solidBackgroundLayer.Background = newColorBrush;

                _service.UpdateTitleBarColors(_window.AppWindow, isDark);
            }
        }

        /// <summary>
        /// Tabbed gets Mica BaseAlt, Mica gets Mica Base and Acrylic gets desktop acrylic. When the
        /// mode is Default, or its backdrop is unsupported on this system, the backdrop is removed
        /// and the solid layer shows the theme background.
        /// </summary>
        public void ApplyMode(AppAppearanceMode mode)
        {
            if (_disposed)
                return;

            // Uses the service's current theme rather than the darkness last applied by
            // ApplyTheme, so Default follows the present system state.
            var effective = _service.EffectiveTheme;
            var isDark = effective == ElementTheme.Dark;

            if (mode == AppAppearanceMode.Default)
            {
                _window.SystemBackdrop = null;

                if (_solidBackgroundLayer != null)
                {
                    _solidBackgroundLayer.Visibility = Visibility.Visible;
                    _solidBackgroundLayer.Background = _service.GetThemeBackgroundBrush(isDark ? DarkThemeKey : LightThemeKey);
                }

                _service.UpdateTitleBarColors(_window.AppWindow, isDark);
                return;
            }

            // Apply System Backdrop based on native settings
            var isBackdropSupported = false;

            if (mode == AppAppearanceMode.Tabbed && MicaController.IsSupported())
            {
                _window.SystemBackdrop = new MicaBackdrop { Kind = MicaKind.BaseAlt };
                isBackdropSupported = true;
            }
            else if (mode == AppAppearanceMode.Mica && MicaController.IsSupported())
            {
                _window.SystemBackdrop = new MicaBackdrop { Kind = MicaKind.Base };
                isBackdropSupported = true;
            }
            else if (mode == AppAppearanceMode.Acrylic && DesktopAcrylicController.IsSupported())
            {
                _window.SystemBackdrop = new DesktopAcrylicBackdrop();
                isBackdropSupported = true;
            }

            if (isBackdropSupported)
            {
                if (_solidBackgroundLayer != null)
                {
                    // Mitigate Mica loading flash: keep solid layer until root element is loaded
                    if (_rootElement.IsLoaded)
                    {
                        // Root is loaded, hide solid layer to show system backdrop (Mica/Acrylic)
                        _solidBackgroundLayer.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        // Root not loaded, keep solid layer visible with the theme background
                        // until the root loads.
                        _solidBackgroundLayer.Visibility = Visibility.Visible;
                        _solidBackgroundLayer.Background = _service.GetThemeBackgroundBrush(isDark ? DarkThemeKey : LightThemeKey);
                        // Removing first keeps at most one subscription when ApplyMode runs
                        // several times before load; removing a handler that is not attached does
                        // nothing.
                        _rootElement.Loaded -= OnRootLoadedHideSolidLayer;
                        _rootElement.Loaded += OnRootLoadedHideSolidLayer;
                    }
                }
            }
            else
            {
                // An unsupported backdrop falls back to the same look as Default mode.
                _window.SystemBackdrop = null;
                if (_solidBackgroundLayer != null)
                {
                    _solidBackgroundLayer.Visibility = Visibility.Visible;
                    _solidBackgroundLayer.Background = _service.GetThemeBackgroundBrush(isDark ? DarkThemeKey : LightThemeKey);
                }
            }

            // Reached for every non-Default mode, whether or not its backdrop is supported; the
            // Default branch recolors the buttons before returning.
            _service.UpdateTitleBarColors(_window.AppWindow, isDark);
        }

        /// <summary>
        /// Default is resolved to a concrete Light or Dark before assignment, so the root and every
        /// extra element show the same theme even under a parent with another theme.
        /// </summary>
        private void ApplyThemeToInternal(ElementTheme theme)
        {
            var rootTheme = theme == ElementTheme.Default ? _service.EffectiveTheme : theme;
            _rootElement.RequestedTheme = rootTheme;

            foreach (var element in _additionalThemedElements)
            {
                element.RequestedTheme = rootTheme;

                // A Frame's current Page is set too; a page navigated to later is not touched by
                // this call.
                if (element is Frame frame && frame.Content is Page page)
                {
                    page.RequestedTheme = rootTheme;
                }
            }
        }

        /// <summary>
        /// Animates the transition layer's Opacity from its current value to the given target. With
        /// no transition layer, the completion action runs at once.
        /// </summary>
        private void Animate(double to, TimeSpan duration, Action? onCompleted = null)
        {
            if (_transitionBackgroundLayer == null)
            {
                onCompleted?.Invoke();
                return;
            }

            // Stopping the previous storyboard keeps two fades from driving the same Opacity.
            _transitionStoryboard?.Stop();

            var animation = new DoubleAnimation
            {
                To = to,
                Duration = duration,
                EasingFunction = new CubicEase { EasingMode = EasingMode.EaseInOut }
            };

            Storyboard.SetTarget(animation, _transitionBackgroundLayer);
            Storyboard.SetTargetProperty(animation, "Opacity");

            var storyboard = new Storyboard();
            storyboard.Children.Add(animation);

            // Clears the stored storyboard before running the action, so a later Stop in
            // ApplyTheme or Dispose does not target a finished one.
            storyboard.Completed += (_, _) =>
            {
                _transitionStoryboard = null;
                onCompleted?.Invoke();
            };

            _transitionStoryboard = storyboard;
            storyboard.Begin();
        }



        /// <summary>
        /// Can be called more than once; only the first call detaches anything.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
                return;

            // The flag is set before unsubscribing, so a handler already queued, such as the
            // dispatcher callback, sees the session as disposed.
            _disposed = true;

            // Each removal here is wrapped so that one failing detach does not keep the rest from
            // being removed.
            if (_uiSettings != null)
            {
                try
                {
                    _uiSettings.ColorValuesChanged -= OnUISettingsColorValuesChanged;
                }
                catch { }
            }

            try
            {
                _rootElement.Loaded -= OnRootLoadedHideSolidLayer;
            }
            catch { }

            try
            {
                if (_window.AppWindow != null)
                    _window.AppWindow.Closing -= OnAppWindowClosing;
                    
                _window.Closed -= OnWindowClosed;
            }
            catch { }

            // After these removals the service no longer holds the session through its event
            // delegates.
            _service.ThemeChanged -= OnThemeChanged;
            _service.AppearanceChanged -= OnAppearanceChanged;
            _rootElement.ActualThemeChanged -= OnRootActualThemeChanged;

            // Stops a fade in progress; the transition layer keeps whatever opacity and visibility
            // it had at that moment.
            _transitionStoryboard?.Stop();
            _transitionStoryboard = null;
        }
    }
}
