/*
 * Names the settings keys and stored values that AppearanceService uses: the Default, Tabbed, Mica
 * and Acrylic backdrop choices, and the Light and Dark theme keys.
 */
namespace SolviVan.UI.Services;

public sealed partial class AppearanceService
{
    private const string SettingsKey = SettingKeys.Appearance;
    private const string ThemeKey = SettingKeys.Theme;

    private const string DefaultValue = "Default";
    private const string TabbedValue = "Tabbed";
    private const string MicaValue = "Mica";
    private const string AcrylicValue = "Acrylic";

    private const string LightThemeKey = "Light";
    private const string DarkThemeKey = "Dark";

    /// <summary>Brush key looked up in the Light and Dark theme dictionaries.</summary>
    private const string BackgroundResourceKey = "AppBackgroundBrush";
}
