namespace SolviVan.UI.Services;

/// <summary>
/// Route keys of <see cref="NavigationService"/>. Each value is the Tag of the NavigationView item
/// (MainWindow.xaml) or the key a caller passes, so menu items and page-to-page calls meet here.
/// </summary>
public static class NavigationDestination
{
    public const string Dashboard = "Dashboard";
    public const string Performance = "Performance";
    public const string Cleaner = "Cleanup";
    public const string StartupServices = "Startup";
    public const string StartupProgram = "ApplicationStartupOptimization";
    public const string SystemTools = "Network";
    public const string Dns = "Dns";
    public const string Debloater = "Privacy";
    public const string Uninstaller = "Uninstaller";
    public const string Utilities = "SoftwareScanner";
    public const string AiAssistant = "Experimental";
    public const string Settings = "Profiles";
    public const string SystemInfo = "System";
    public const string About = "AboutPage";
}

/// <summary>Destinations the main window maps onto the menu item to highlight.</summary>
public static class NavigationTargets
{
    public const string Settings = NavigationDestination.Settings;
    public const string License = "License";
    public const string Profiles = NavigationDestination.Settings;
    public const string Telemetry = "Telemetry";
    public const string About = NavigationDestination.About;
    public const string System = NavigationDestination.SystemInfo;
}
