namespace SolviVan.UI.Services;

/// <summary>Page keys the pages pass to the page loading policy.</summary>
public static class AppPageKeys
{
    public const string Optimizer = "optimizer";
    public const string Debloater = "debloater";
    public const string StartupServices = "startupservices";
    public const string Cleaner = "cleaner";
}
