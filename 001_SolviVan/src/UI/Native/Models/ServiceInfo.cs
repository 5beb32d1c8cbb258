/*
 * Represents one Windows service read from JSON, turning its raw recommendation, status and
 * startup-type strings into localized labels and an enable or disable button text. Status and
 * StartupType are observable, but the labels and IsDisabled are derived from them.
 * RefreshLocalizedState therefore has to be called after either one changes for the UI to update.
 * ToggleCommand is not serialized and is assigned from outside this class.
 */
using System.Text.Json.Serialization;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace SolviVan.UI.Native.Models;

/// <summary>
/// A Windows service with its state and recommendation.
/// </summary>
public partial class ServiceInfo : ObservableObject
{
    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;

    [JsonPropertyName("display_name")]
    public string DisplayName { get; set; } = string.Empty;

    [JsonPropertyName("description")]
    public string Description { get; set; } = string.Empty;

    [JsonPropertyName("description_key")]
    public string DescriptionKey { get; set; } = string.Empty;

    [ObservableProperty]
    [JsonPropertyName("status")]
    public partial string Status { get; set; } = string.Empty;

    [ObservableProperty]
    [JsonPropertyName("startup_type")]
    public partial string StartupType { get; set; } = string.Empty;

    [JsonPropertyName("recommendation")]
    public string Recommendation { get; set; } = string.Empty;

    [JsonIgnore]
    public string RecommendationLabel { get; private set; } = string.Empty;

    [JsonIgnore]
    public string StatusLabel { get; private set; } = string.Empty;

    [JsonIgnore]
    public string StartupTypeLabel { get; private set; } = string.Empty;

    [ObservableProperty]
    public partial bool IsBusy { get; set; }

    [ObservableProperty]
    public partial string ActionButtonText { get; set; } = string.Empty;

    [JsonIgnore]
    public IAsyncRelayCommand? ToggleCommand { get; set; }

    /// <summary>
    /// Exact, case-sensitive match on the raw startup-type string.
    /// </summary>
    public bool IsDisabled => StartupType == "Disabled";

    public string AutomationId => $"Service_{Name}_Toggle";

    public void Localize(SolviVan.UI.Services.ILocalizationService localization)
    {
        // Overwrites Description with the lookup result even when DescriptionKey is empty.
        Description = localization.GetString(DescriptionKey);
        OnPropertyChanged(nameof(Description));

        RefreshLocalizedState(localization);
    }

    public void RefreshLocalizedState(SolviVan.UI.Services.ILocalizationService localization)
    {
        // Keys are built from a prefix plus the raw value; for example, a Status of Running looks
        // up ServiceStatus_Running.
        RecommendationLabel = localization.GetString("ServiceRecommendation_" + Recommendation);
        StatusLabel = localization.GetString("ServiceStatus_" + Status);
        StartupTypeLabel = localization.GetString("ServiceStartup_" + StartupType);
        ActionButtonText = localization.GetString(IsDisabled ? "Services_Enable" : "Services_Disable");

        // These properties raise no change notification of their own, so they are raised here.
        OnPropertyChanged(nameof(IsDisabled));
        OnPropertyChanged(nameof(RecommendationLabel));
        OnPropertyChanged(nameof(StatusLabel));
        OnPropertyChanged(nameof(StartupTypeLabel));
    }
}
