/*
 * Represents one system tweak read from JSON, with observable applied, selected and busy states
 * and localized name, description, risk, category and action texts. Localize fills every text from
 * its key, and RefreshActionText derives the apply or revert label from IsApplied. The class does
 * not react to IsApplied changes itself, so RefreshActionText must be called after one for the
 * label to match.
 */
using System.ComponentModel;
using System.Text.Json.Serialization;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace SolviVan.UI.Native.Models;

/// <summary>
/// A system tweak that can be applied or reverted.
/// </summary>
public partial class TweakInfo : ObservableObject
{
    [JsonPropertyName("id")]
    public string Id { get; set; } = string.Empty;

    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;

    [JsonPropertyName("name_key")]
    public string NameKey { get; set; } = string.Empty;

    [JsonPropertyName("description")]
    public string Description { get; set; } = string.Empty;

    [JsonPropertyName("description_key")]
    public string DescriptionKey { get; set; } = string.Empty;

    [JsonPropertyName("category")]
    public string Category { get; set; } = string.Empty;

    [JsonPropertyName("risk_level")]
    public string RiskLevel { get; set; } = string.Empty;

    [ObservableProperty]
    [JsonPropertyName("is_applied")]
    public partial bool IsApplied { get; set; }

    [JsonIgnore]
    public string RiskLabel { get; private set; } = string.Empty;

    [JsonIgnore]
    public string CategoryLabel { get; private set; } = string.Empty;

    [JsonIgnore]
    public string ActionText { get; private set; } = string.Empty;

    /// <summary>
    /// New tweaks start selected.
    /// </summary>
    [ObservableProperty]
    public partial bool IsSelected { get; set; } = true;

    [JsonPropertyName("requires_restart")]
    public bool RequiresRestart { get; set; }

    [JsonPropertyName("requires_admin")]
    public bool RequiresAdmin { get; set; }

    [ObservableProperty]
    public partial bool IsBusy { get; set; }

    [JsonIgnore]
    public IAsyncRelayCommand? ToggleCommand { get; set; }

    public string AutomationId => $"Tweak_{Id}_Toggle";

    public void Localize(SolviVan.UI.Services.ILocalizationService localization)
    {
        // Unlike CleanCategory, Name and Description are overwritten unconditionally, even when
        // their keys are empty.
        Name = localization.GetString(NameKey);
        Description = localization.GetString(DescriptionKey);
        // Labels come from prefixed keys; for example, a RiskLevel of Low looks up Risk_Low.
        RiskLabel = localization.GetString("Risk_" + RiskLevel);
        CategoryLabel = localization.GetString("Category_" + Category);
        RefreshActionText(localization);

        // These are plain properties, so bindings only see the new values through these
        // notifications.
        OnPropertyChanged(nameof(Name));
        OnPropertyChanged(nameof(Description));
        OnPropertyChanged(nameof(RiskLabel));
        OnPropertyChanged(nameof(CategoryLabel));
    }

    public void RefreshActionText(SolviVan.UI.Services.ILocalizationService localization)
    {
        // An applied tweak offers the revert text, and an unapplied one offers the apply text.
        ActionText = localization.GetString(IsApplied ? "Optimizer_Revert" : "Optimizer_Apply");
        OnPropertyChanged(nameof(ActionText));
    }
}
