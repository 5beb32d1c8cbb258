/*
 * Defines two bindable list items for a software catalog: CatalogApp for an installable app and
 * SoftwareUpdateItem for a pending update. Both read their data from snake_case JSON and build
 * icon URLs on a public favicon service, CatalogApp from the host of its link and
 * SoftwareUpdateItem from the first segment of its id. HasIcon is false whenever no URL comes out.
 */
using System;
using System.Text.Json.Serialization;
using CommunityToolkit.Mvvm.ComponentModel;

namespace SolviVan.UI.Native.Models;

public partial class CatalogApp : ObservableObject
{
    [JsonPropertyName("id")]
    public string Id { get; set; } = string.Empty;

    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;

    [JsonPropertyName("category")]
    public string Category { get; set; } = string.Empty;

    [JsonPropertyName("description")]
    public string Description { get; set; } = string.Empty;

    [JsonPropertyName("winget_id")]
    public string WingetId { get; set; } = string.Empty;

    [JsonPropertyName("is_foss")]
    public bool IsFoss { get; set; }

    [JsonPropertyName("link")]
    public string Link { get; set; } = string.Empty;

    /// <summary>
    /// Changing IsInstalled also raises a change for CanSelect, so bindings to CanSelect refresh
    /// when the flag flips.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CanSelect))]
    [property: JsonPropertyName("is_installed")]
    private bool _isInstalled;

    public bool CanSelect => !IsInstalled;

    [ObservableProperty]
    private bool _isSelected;

    [ObservableProperty]
    private bool _isInstalling;

    public string FossBadge => IsFoss ? "Open Source" : "Free";

    /// <summary>
    /// Only "Dev Tools", "Media" and "Office" get a different label; every other category,
    /// including unknown ones, is shown as it came.
    /// </summary>
    public string CategoryDisplay => Category switch
    {
        "Browsers" => "Browsers",
        "Dev Tools" => "Developer Tools",
        "Utilities" => "Utilities",
        "Media" => "Multimedia",
        "Gaming" => "Gaming",
        "Communication" => "Communication",
        "Security" => "Security",
        "Office" => "Office & Productivity",
        _ => Category
    };

    /// <summary>
    /// Accepts more names than CategoryDisplay maps, such as "Games" or "Document"; anything
    /// unlisted gets the fallback glyph.
    /// </summary>
    public string CategoryGlyph => Category switch
    {
        "Browsers" => "\uE774",
        "Dev Tools" => "\uE943",
        "Utilities" => "\uE90F",
        "Multimedia Tools" or "Media" => "\uE8B8",
        "Games" or "Gaming" => "\uE7FC",
        "Communication" => "\uE8BD",
        "Security" => "\uEA18",
        "Document" or "Office" => "\uE8A5",
        "Pro Tools" => "\uE896",
        "Microsoft Tools" => "\uE782",
        _ => "\uE71D"
    };

    /// <summary>
    /// Computed on every read and not observable, so a later change to Link does not notify
    /// bindings.
    /// </summary>
    public string IconUrl
    {
        get
        {
            // An empty or relative link yields an empty string, which makes HasIcon false.
            if (string.IsNullOrWhiteSpace(Link) || !Uri.TryCreate(Link, UriKind.Absolute, out var uri))
                return string.Empty;

            var host = uri.Host.ToLowerInvariant();
            if (host.StartsWith("www.")) host = host.Substring(4);

            if (host == "learn.microsoft.com" || host == "microsoft.com")
                return "https://www.google.com/s2/favicons?domain=microsoft.com&sz=64";

            return $"https://www.google.com/s2/favicons?domain={host}&sz=64";
        }
    }

    public bool HasIcon => !string.IsNullOrWhiteSpace(IconUrl);
}

public partial class SoftwareUpdateItem : ObservableObject
{
    [ObservableProperty]
    private bool _isUpdating;

    /// <summary>
    /// New update items start selected.
    /// </summary>
    [ObservableProperty]
    private bool _isSelected = true;

    [JsonPropertyName("id")]
    public string Id { get; set; } = string.Empty;

    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;

    [JsonPropertyName("installed_version")]
    public string InstalledVersion { get; set; } = string.Empty;

    [JsonPropertyName("available_version")]
    public string AvailableVersion { get; set; } = string.Empty;

    [JsonPropertyName("source")]
    public string Source { get; set; } = string.Empty;

    /// <summary>
    /// E.g. installed "1.2" and available "1.3" give "1.2 -&gt; 1.3".
    /// </summary>
    public string VersionTransition => $"{InstalledVersion} -> {AvailableVersion}";

    public string IconUrl
    {
        get
        {
            if (string.IsNullOrWhiteSpace(Id))
                return string.Empty;

            var parts = Id.Split('.');
            if (parts.Length > 0)
            {
                // E.g. id "Mozilla.Firefox" gives "mozilla" and the domain "mozilla.com".
                var domain = parts[0].ToLowerInvariant();
                return $"https://www.google.com/s2/favicons?domain={domain}.com&sz=64";
            }

            return string.Empty;
        }
    }

    public bool HasIcon => !string.IsNullOrWhiteSpace(IconUrl);
}
