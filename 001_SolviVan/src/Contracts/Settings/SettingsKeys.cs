namespace SolviVan.Contracts.Settings;

/// <summary>
/// Start-with-Windows settings, under the names the Settings page writes them.
/// </summary>
public static class SettingsKeys
{
    public const string StartWithWindowsEnabled = "StartWithWindows.Enabled";
    public const string StartWithWindowsRegistered = "StartWithWindows.Registered";
    public const string StartWithWindowsViewAtBoot = "StartWithWindows.ViewAtBoot";
}
