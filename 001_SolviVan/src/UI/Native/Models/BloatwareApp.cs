/*
 * Represents one removable preinstalled app as both a JSON record with snake_case keys and a
 * bindable view model. The listed fields come from JSON, while IsInstalled, IsBusy, IconUrl and
 * IconGlyph raise change notifications so the list can update as an uninstall runs. Localize
 * replaces the received description when a key is present, and GetDefaultGlyph picks a glyph from
 * keywords in the names.
 */
using System.Text.Json.Serialization;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SolviVan.UI.Services;

namespace SolviVan.UI.Native.Models;

public partial class BloatwareApp : ObservableObject
{
    [JsonPropertyName("package_name")]
    public string PackageName { get; set; } = string.Empty;

    [JsonPropertyName("display_name")]
    public string DisplayName { get; set; } = string.Empty;

    [JsonPropertyName("publisher")]
    public string Publisher { get; set; } = string.Empty;

    [JsonPropertyName("description")]
    public string Description { get; set; } = string.Empty;

    [JsonPropertyName("description_key")]
    public string DescriptionKey { get; set; } = string.Empty;

    /// <summary>
    /// The property: target puts the JSON name on the generated IsInstalled property, so
    /// "is_installed" binds to it even though the field is private.
    /// </summary>
    [ObservableProperty]
    [property: JsonPropertyName("is_installed")]
    private bool _isInstalled;

    [JsonPropertyName("is_recommended_removal")]
    public bool IsRecommendedRemoval { get; set; }

    [ObservableProperty]
    private bool _isBusy;

    /// <summary>
    /// Setting IconUrl also raises a change for HasIcon, which is computed from it.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasIcon))]
    private string? _iconUrl;

    [ObservableProperty]
    private string? _iconGlyph = "\uE71D";

    public bool HasIcon => !string.IsNullOrWhiteSpace(IconUrl);

    /// <summary>
    /// Excluded from JSON, so it stays null until code assigns it.
    /// </summary>
    [JsonIgnore]
    public IAsyncRelayCommand? UninstallCommand { get; set; }

    public string AutomationId => $"Bloat_{PackageName}_Uninstall";

    public void Localize(ILocalizationService localization)
    {
        // Dots become underscores, so "apps.weather" is looked up as "apps_weather"; without a key
        // the description the backend sent stays.
        if (string.IsNullOrEmpty(DescriptionKey)) return;
        var key = (DescriptionKey ?? string.Empty).Replace('.', '_');
        Description = localization.GetString(key);
        // Description is a plain property with no notification of its own, so the change is raised
        // by hand for bindings to refresh.
        OnPropertyChanged(nameof(Description));
    }

    public static string GetDefaultGlyph(string packageName, string displayName)
    {
        // Both names are joined and lowercased, so a keyword in either one matches regardless of
        // case.
        var term = $"{packageName} {displayName}".ToLowerInvariant();
        // Checks run in order and the first hit wins: a package "Microsoft.BingNews" whose display
        // name contains "video" gets the news glyph. Matching is by substring, so any name
        // containing "help" hits the help check.
        if (term.Contains("weather")) return "\uE753";
        if (term.Contains("news")) return "\uE912";
        if (term.Contains("solitaire") || term.Contains("game") || term.Contains("xbox")) return "\uE7FC";
        if (term.Contains("gethelp") || term.Contains("help")) return "\uE897";
        if (term.Contains("feedback")) return "\uED15";
        if (term.Contains("video") || term.Contains("movies") || term.Contains("zunevideo")) return "\uE714";
        if (term.Contains("music") || term.Contains("zunemusic") || term.Contains("mediaplayer")) return "\uE8D6";
        if (term.Contains("yourphone") || term.Contains("phone")) return "\uE717";
        if (term.Contains("skype")) return "\uE715";
        if (term.Contains("clipchamp")) return "\uE724";
        if (term.Contains("getstarted") || term.Contains("tips")) return "\uE782";
        if (term.Contains("maps")) return "\uE707";
        if (term.Contains("alarm") || term.Contains("clock")) return "\uE823";
        if (term.Contains("soundrecorder") || term.Contains("voice") || term.Contains("audio")) return "\uE720";
        if (term.Contains("office") || term.Contains("365")) return "\uEB80";
        if (term.Contains("todo")) return "\uE82D";
        if (term.Contains("people") || term.Contains("contacts")) return "\uE779";
        if (term.Contains("powerautomate")) return "\uE945";
        if (term.Contains("family")) return "\uE716";
        if (term.Contains("quickassist")) return "\uE8EF";
        if (term.Contains("devhome")) return "\uE70F";
        if (term.Contains("teams")) return "\uE715";
        return "\uE71D";
    }
}
