namespace SolviVan.Contracts.Settings;

/// <summary>
/// Start-with-Windows settings, under the names the Settings page writes them.
/// </summary>
public static class SettingsKeys
{
    public const string StartCoreWithApp = "StartWithWindows.Enabled";
    public const string AppStartCore = "StartWithWindows.Registered";
    public const string MinimizeOnStart = "StartWithWindows.ViewAtBoot";
}
