namespace SolviVan.UI.Services.Navigation;

/// <summary>Keys the Core sends with an IPC Navigate request that are not pages.</summary>
public static class NavigationKeys
{
    public const string Updates = "Updates";
}
