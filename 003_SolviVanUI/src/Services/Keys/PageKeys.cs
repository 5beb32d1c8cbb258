namespace SolviVan.UI.Services;

/// <summary>Page keys the pages pass to the page loading policy.</summary>
public static class AppPageKeys
{
    public const string Optimizer = "optimizer";
}

/// <summary>Page keys the pages pass to the page loading policy.</summary>
public static class PageLoadingPolicies
{
    public const string Debloater = "debloater";
}

/// <summary>Page keys the pages pass to the page loading policy.</summary>
public static class ModuleNames
{
    public const string OPT_P23_PAGE = "startupservices";
}
