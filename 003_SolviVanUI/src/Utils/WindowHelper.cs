/*
 * Wraps user32 and dwmapi calls around a WinUI AppWindow and its native handle: raising the
 * window, setting its icon, reading the DPI scale, showing or hiding, destroying a leftover native
 * window and styling the frame. Every method that takes a handle checks it for zero first and then
 * does nothing or returns a default. The methods share no state.
 */
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.UI.Windowing;

namespace SolviVan.UI.Utils;

/// <summary>Native window calls the shell needs beyond what AppWindow offers.</summary>
public static class WindowHelper
{
    /// <summary>
    /// Attribute ids and the round-corner value passed to DwmSetWindowAttribute, each sent as a
    /// 4-byte int.
    /// </summary>
    private const int DwmwaUseImmersiveDarkMode = 20;
    private const int DwmwaWindowCornerPreference = 33;
    private const int DwmwaBorderColor = 34;
    private const int DwmwcpRound = 2;

    [DllImport("user32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool SetForegroundWindow(nint hWnd);

    [DllImport("user32.dll", EntryPoint = "ShowWindow")]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool NativeShowWindow(nint hWnd, int nCmdShow);

    [DllImport("user32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool IsWindow(nint hWnd);

    [DllImport("user32.dll")]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool DestroyWindow(nint hWnd);

    [DllImport("user32.dll")]
    private static extern uint GetDpiForWindow(nint hWnd);

    [DllImport("dwmapi.dll")]
    private static extern int DwmSetWindowAttribute(nint hWnd, int attribute, ref int value, int size);

    public static void BringToFront(AppWindow appWindow)
    {
        appWindow.Show();
        appWindow.MoveInZOrderAtTop();
        SetForegroundWindow(Microsoft.UI.Win32Interop.GetWindowFromWindowId(appWindow.Id));
    }

    /// <summary>Sets the title bar and taskbar icon from the app's Assets folder.</summary>
    public static void ApplyAppIcon(AppWindow appWindow, nint hwnd)
    {
        // The icon is found relative to the app's base directory; when the file is missing, the
        // window keeps its current icon.
        var iconPath = Path.Combine(AppContext.BaseDirectory, "Assets", "AppIcon.ico");
        if (hwnd != nint.Zero && File.Exists(iconPath))
            appWindow.SetIcon(iconPath);
    }

    /// <summary>Scale of the window's monitor relative to 96 DPI; 1.0 when unknown.</summary>
    public static double GetDpiScale(nint hwnd)
    {
        if (hwnd == nint.Zero) return 1.0;
        var dpi = GetDpiForWindow(hwnd);
        // GetDpiForWindow returns 0 for a handle it cannot use, which falls back to 1.0; 144 DPI
        // gives 144 / 96 = 1.5.
        return dpi == 0 ? 1.0 : dpi / 96.0;
    }

    /// <summary>
    /// The result is ShowWindow's own return, which tells whether the window was visible before the
    /// call, not whether the call succeeded.
    /// </summary>
    public static bool ShowWindow(nint hwnd, int command) => hwnd != nint.Zero && NativeShowWindow(hwnd, command);

    /// <summary>Destroys the native window left behind after the XAML window closed.</summary>
    public static void RemoveNativeWindow(nint hwnd)
    {
        // IsWindow keeps an already destroyed handle from being passed to DestroyWindow.
        if (hwnd != nint.Zero && IsWindow(hwnd))
            DestroyWindow(hwnd);
    }

    /// <summary>Rounded corners, a border colour (0x00BBGGRR) and the dark title bar flag.</summary>
    public static void ApplyNativeWindowRounding(nint hwnd, uint borderColor, bool isDark)
    {
        if (hwnd == nint.Zero) return;
        // The unchecked cast keeps the colour's bits as they are, even above int.MaxValue.
        int corner = DwmwcpRound, color = unchecked((int)borderColor), dark = isDark ? 1 : 0;
        DwmSetWindowAttribute(hwnd, DwmwaWindowCornerPreference, ref corner, sizeof(int));
        DwmSetWindowAttribute(hwnd, DwmwaBorderColor, ref color, sizeof(int));
        DwmSetWindowAttribute(hwnd, DwmwaUseImmersiveDarkMode, ref dark, sizeof(int));
    }
}
