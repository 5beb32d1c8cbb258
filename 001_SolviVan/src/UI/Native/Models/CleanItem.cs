/*
 * Models one cleanup target sent by the backend, with its selection and size tracked for binding.
 * After deserialization, Localize replaces the display text using keys from the same payload. It
 * also fills Warning and RiskLabel, which exist only locally, so until it runs both stay empty and
 * HasWarning is false. FormatBytes turns SizeBytes into the label shown through FormattedSize.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using CommunityToolkit.Mvvm.ComponentModel;
using SolviVan.UI.Services;

namespace SolviVan.UI.Native.Models;

/// <summary>
/// Represents a safe cleanup target (temporary files, cache, etc.) returned by the backend.
/// </summary>
public partial class CleanItem : ObservableObject
{
    private ulong _sizeBytes;
    private int _fileCount;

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

    [JsonPropertyName("target_paths")]
    public List<string> TargetPaths { get; set; } = new();

    // Risk metadata sent from backend
    [JsonPropertyName("risk_level")]
    public string RiskLevel { get; set; } = "Safe";

    [JsonPropertyName("is_special_clean")]
    public string? IsSpecialClean { get; set; }

    [JsonPropertyName("warning_key")]
    public string? WarningKey { get; set; }

    // These are resolved locally through the localization service
    [JsonIgnore]
    public string Warning { get; private set; } = string.Empty;

    [JsonIgnore]
    public string RiskLabel { get; private set; } = string.Empty;

    [JsonPropertyName("size_bytes")]
    public ulong SizeBytes
    {
        get => _sizeBytes;
        // The setter compares before assigning, so an equal value raises nothing. FormattedSize is
        // notified too because it is derived from this field.
        set
        {
            if (_sizeBytes != value)
            {
                _sizeBytes = value;
                OnPropertyChanged(nameof(SizeBytes));
                OnPropertyChanged(nameof(FormattedSize));
            }
        }
    }

    [JsonPropertyName("file_count")]
    public int FileCount
    {
        get => _fileCount;
        set
        {
            if (_fileCount != value)
            {
                _fileCount = value;
                OnPropertyChanged(nameof(FileCount));
            }
        }
    }

    /// <summary>
    /// The property: target puts the JSON name on the generated IsSelected property. The field
    /// default makes every item start selected unless the payload says otherwise.
    /// </summary>
    [property: JsonPropertyName("is_selected")]
    [ObservableProperty]
    private bool _isSelected = true;

    [JsonPropertyName("requires_admin")]
    public bool RequiresAdmin { get; set; }

    /// <summary>
    /// Returns true when a non-empty warning string is available for display.
    /// </summary>
    [JsonIgnore]
    public bool HasWarning => !string.IsNullOrWhiteSpace(Warning);

    /// <summary>
    /// Returns a human-readable size string (e.g. "1.2 GB", "256.5 MB").
    /// </summary>
    public string FormattedSize => FormatBytes(SizeBytes);

    public void Localize(ILocalizationService localization)
    {
        // Name and Description keep the backend text when no key is given, so text without a key
        // is never overwritten.
        if (!string.IsNullOrWhiteSpace(NameKey))
            Name = localization.GetString(NameKey);
        if (!string.IsNullOrWhiteSpace(DescriptionKey))
            Description = localization.GetString(DescriptionKey);

        Warning = string.IsNullOrWhiteSpace(WarningKey)
            ? string.Empty
            : localization.GetString(WarningKey);

        // The key is built from the level, so the default "Safe" looks up "Risk_Safe". A blank
        // level clears the label.
        RiskLabel = string.IsNullOrWhiteSpace(RiskLevel)
            ? string.Empty
            : localization.GetString($"Risk_{RiskLevel}");

        // All five events are raised unconditionally, including HasWarning, which reads Warning.
        OnPropertyChanged(nameof(Name));
        OnPropertyChanged(nameof(Description));
        OnPropertyChanged(nameof(Warning));
        OnPropertyChanged(nameof(HasWarning));
        OnPropertyChanged(nameof(RiskLabel));
    }

    public static string FormatBytes(ulong bytes)
    {
        // Zero gets its own text. Other values use binary units, choosing the largest unit the
        // value reaches.
        if (bytes == 0)
            return "0 KB";

        const ulong KB = 1024;
        const ulong MB = KB * 1024;
        const ulong GB = MB * 1024;

        // Worked example: 1,610,612,736 bytes is 1.5 GB and prints "1.50 GB" with two decimals,
        // while 512 bytes prints "0.5 KB". Numbers are formatted with the current culture.
        if (bytes >= GB)
            return $"{bytes / (double)GB:F2} GB";
        if (bytes >= MB)
            return $"{bytes / (double)MB:F1} MB";
        return $"{bytes / (double)KB:F1} KB";
    }
}
