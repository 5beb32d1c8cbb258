namespace SolviVan.UI.Services;

/// <summary>Values the services write into settings.</summary>
public static class SettingsDefaults
{
    /// <summary>Marks a saved window placement; "Default" means none was saved.</summary>
    public const string WindowPlacement = "Saved";
}
