/*
 * Enums for shell settings: window appearance, hub and optimizer sub-tabs, icon animations and
 * page preload levels.
 */
namespace SolviVan.UI.Models;

public enum AppAppearanceMode
{
    Default,
    Tabbed,
    Mica,
    Acrylic
}

public enum AppHubSubTab
{
    Catalog,
    /// <summary>
    /// Apps is an alias for Catalog (both 0), so Updates becomes 1 and Debloater 3.
    /// </summary>
    Apps = Catalog,
    Updates,
    Uninstaller,
    Debloater
}

public enum IconAnimationType
{
    None,
    Pulse,
    RotateClockwise,
    RotateCounterClockwise,
    FlipSpin,
    Tilt,
    Spin
}

public enum OptimizerSubTab
{
    Tweaks,
    Services
}

public enum PagePreloadLevel
{
    Manual,
    Standard,
    Comprehensive,
    UltraPreload
}
