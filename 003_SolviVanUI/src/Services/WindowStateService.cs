/*
 * Saves the main window's bounds in DPI-independent units and restores them on launch.
 * RestoreOrCenterWindow either scales saved bounds by the current DPI or centres a default size on
 * the window's display. TrackWindowBounds, fed from AppWindow change events, keeps the last
 * restored-state rectangle. SaveWindowState stores that rectangle while maximized, so the
 * pre-maximize size survives.
 */
using System.Collections.Generic;
using Microsoft.UI.Windowing;
using SolviVan.UI.Utils;
using Windows.Graphics;

namespace SolviVan.UI.Services;

/// <summary>
/// 窗口状态服务实现。
/// </summary>
public sealed class WindowStateService : IWindowStateService
{
    private const string KeyPlacement = "WindowPlacement";
    private const string KeyLeft = "WindowLeft";
    private const string KeyTop = "WindowTop";
    private const string KeyWidth = "WindowWidth";
    private const string KeyHeight = "WindowHeight";
    private const string KeyMaximized = "WindowMaximized";

    private readonly ISettingsService _settings;
    /// <summary>
    /// Holds physical-pixel bounds of the window in its restored state. Restore and tracking set
    /// it, and saving reads it when the window is maximized.
    /// </summary>
    private RectInt32 _lastNormalRect;

    public WindowStateService(ISettingsService settings) => _settings = settings;

    public void RestoreOrCenterWindow(AppWindow appWindow, nint hwnd, double defaultWidth = 1180, double defaultHeight = 780)
    {
        var dpiScale = WindowHelper.GetDpiScale(hwnd);

        // A missing key or the value "Default" centres the window. Any other value uses the saved
        // bounds.
        if (_settings.GetValue(KeyPlacement, "Default") != "Default")
        {
            // Saved values were divided by the DPI scale, so multiplying restores pixels: 800 at
            // scale 1.5 gives 1200.
            var savedLeft = (int)(_settings.GetValue(KeyLeft, 0.0) * dpiScale);
            var savedTop = (int)(_settings.GetValue(KeyTop, 0.0) * dpiScale);
            var savedW = (int)(_settings.GetValue(KeyWidth, defaultWidth) * dpiScale);
            var savedH = (int)(_settings.GetValue(KeyHeight, defaultHeight) * dpiScale);

            // The display is picked by the centre of the saved rectangle, with the primary display
            // as fallback.
            var display = DisplayArea.GetFromPoint(new PointInt32(savedLeft + savedW / 2, savedTop + savedH / 2), DisplayAreaFallback.Primary);
            if (display != null)
            {
                var wa = display.WorkArea;
                // The window is recentred, keeping its size, when less than about 100 px across or
                // 50 px down would overlap the work area. Example: a 1920-wide work area at X 0
                // with savedLeft 1850 exceeds 1820, so left becomes (1920 - width) / 2.
                if (savedLeft + savedW < wa.X + 100 || savedLeft > wa.X + wa.Width - 100 ||
                    savedTop + savedH < wa.Y + 50 || savedTop > wa.Y + wa.Height - 50)
                {
                    savedLeft = wa.X + (wa.Width - savedW) / 2;
                    savedTop = wa.Y + (wa.Height - savedH) / 2;
                }
            }

            appWindow.MoveAndResize(new RectInt32(savedLeft, savedTop, savedW, savedH));
            // The normal bounds are recorded before maximizing, so saving while maximized keeps
            // them.
            _lastNormalRect = new RectInt32(savedLeft, savedTop, savedW, savedH);
            if (_settings.GetValue(KeyMaximized, false))
                if (appWindow.Presenter is OverlappedPresenter p) p.Maximize();
        }
        else
        {
            var w = (int)(defaultWidth * dpiScale);
            var h = (int)(defaultHeight * dpiScale);
            var display = DisplayArea.GetFromWindowId(appWindow.Id, DisplayAreaFallback.Primary);
            if (display != null)
            {
                var left = display.WorkArea.X + (display.WorkArea.Width - w) / 2;
                var top = display.WorkArea.Y + (display.WorkArea.Height - h) / 2;
                appWindow.MoveAndResize(new RectInt32(left, top, w, h));
                _lastNormalRect = new RectInt32(left, top, w, h);
            }
            else
            {
                // Without a display only the size is set, and the recorded origin is 0,0.
                appWindow.Resize(new SizeInt32(w, h));
                _lastNormalRect = new RectInt32(0, 0, w, h);
            }
        }
    }

    public void TrackWindowBounds(AppWindow appWindow, AppWindowChangedEventArgs args)
    {
        if (!args.DidSizeChange && !args.DidPositionChange) return;
        // Only the restored state updates the rectangle, so maximizing or minimizing leaves the
        // normal bounds intact.
        if (appWindow.Presenter is OverlappedPresenter p && p.State == OverlappedPresenterState.Restored)
            _lastNormalRect = new RectInt32(appWindow.Position.X, appWindow.Position.Y, appWindow.Size.Width, appWindow.Size.Height);
    }

    public void SaveWindowState(AppWindow appWindow, nint hwnd)
    {
        var dpiScale = WindowHelper.GetDpiScale(hwnd);
        var isMax = appWindow.Presenter is OverlappedPresenter p && p.State == OverlappedPresenterState.Maximized;
        // When the window is maximized, its maximized bounds are ignored and the tracked restored
        // bounds are saved instead.
        var toSave = isMax ? _lastNormalRect : new RectInt32(appWindow.Position.X, appWindow.Position.Y, appWindow.Size.Width, appWindow.Size.Height);

        // Each value is divided by the DPI scale, so 1200 px at 1.5 is stored as 800, and the
        // whole set goes in one call.
        _settings.SetValues(new Dictionary<string, object>
        {
            [KeyLeft] = toSave.X / dpiScale,
            [KeyTop] = toSave.Y / dpiScale,
            [KeyWidth] = toSave.Width / dpiScale,
            [KeyHeight] = toSave.Height / dpiScale,
            [KeyMaximized] = isMax,
            [KeyPlacement] = SettingsDefaults.WindowPlacement
        });
    }
}
