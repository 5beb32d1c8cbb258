using Windows.Management.Deployment;

namespace SolviVan.UI.Utils;

/// <summary>Finds the logo of an installed Store (AppX) package for list rows.</summary>
public static class AppxIconHelper
{
    /// <summary>
    /// The logo URI of the current user's package whose name (or, failing that, display name)
    /// matches; null when none is found or packages can't be queried.
    /// </summary>
    public static string? ResolveIconUrl(string? packageName, string? displayName)
    {
        if (string.IsNullOrWhiteSpace(packageName) && string.IsNullOrWhiteSpace(displayName)) return null;
        try
        {
            var packages = new PackageManager().FindPackagesForUser(string.Empty).ToList();
            var match = packages.FirstOrDefault(p => string.Equals(p.Id.Name, packageName, StringComparison.OrdinalIgnoreCase))
                ?? packages.FirstOrDefault(p => string.Equals(p.DisplayName, displayName, StringComparison.OrdinalIgnoreCase));
            return match?.Logo?.AbsoluteUri;
        }
        catch (Exception)
        {
            return null;
        }
    }
}
