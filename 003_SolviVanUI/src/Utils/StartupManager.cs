using Microsoft.Win32;

namespace SolviVan.UI.Utils;

/// <summary>
/// Start-with-Windows registration: a per-user Run entry that starts the app with --minimized.
/// The registry exists only on Windows; elsewhere nothing is registered.
/// </summary>
public static class StartupManager
{
    private const string RunKeyPath = @"Software\Microsoft\Windows\CurrentVersion\Run";
    private const string ValueName = "SolviVan";

    private static string Command => $"\"{Environment.ProcessPath}\" --minimized";

    public static bool IsStartWithWinRegistered()
    {
        if (!OperatingSystem.IsWindows()) return false;
        using var key = Registry.CurrentUser.OpenSubKey(RunKeyPath);
        return key?.GetValue(ValueName) is string;
    }

    public static void SetStartWithWin(bool enable)
    {
        if (!OperatingSystem.IsWindows()) return;
        using var key = Registry.CurrentUser.CreateSubKey(RunKeyPath);
        if (enable)
            key.SetValue(ValueName, Command);
        else
            key.DeleteValue(ValueName, throwOnMissingValue: false);
    }

    /// <summary>
    /// Brings the registration in line with the saved preference, and rewrites the command when
    /// the executable has moved.
    /// </summary>
    public static void RefreshStartWithWin(bool enable)
    {
        if (!OperatingSystem.IsWindows()) return;
        using var key = Registry.CurrentUser.OpenSubKey(RunKeyPath);
        var current = key?.GetValue(ValueName) as string;
        if (enable != (current is not null) || (enable && current != Command))
            SetStartWithWin(enable);
    }
}
