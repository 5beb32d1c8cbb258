/*
 * Models of system tool data that the core reports as snake_case JSON: Windows features and
 * shortcuts, disks, drivers, browser extensions, disk benchmark results, and the outcomes of
 * repair, diagnostic and tweak-revert actions. WindowsFeatureItem is the only observable type.
 * Deserialization stores raw resource keys through the Title, Subtitle and Description setters,
 * and a later Localize call swaps in translated text and fills the status and action labels.
 * Changing IsEnabled afterwards does not refresh those labels, so RefreshStatusAndAction must be
 * called again. The other types are plain property bags, and DiskBenchmarkResult adds formatted
 * display text.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using CommunityToolkit.Mvvm.ComponentModel;
using SolviVan.UI.Services;

namespace SolviVan.UI.Native.Models;

/// <summary>
/// A Windows feature, legacy panel or action shortcut reported by the core. Title, Subtitle and
/// Description arrive as resource keys (or plain text) and are resolved by <see cref="Localize"/>.
/// </summary>
public class WindowsFeatureItem : ObservableObject
{
    /// <summary>
    /// Raw keys as received, kept apart from the shown text so that Localize always resolves from
    /// the key rather than from an already translated string, even when it runs again.
    /// </summary>
    private string _titleKey = string.Empty, _subtitleKey = string.Empty, _descriptionKey = string.Empty;
    /// <summary>
    /// Shown text, which is the key itself until Localize replaces it.
    /// </summary>
    private string _title = string.Empty, _subtitle = string.Empty, _description = string.Empty;
    /// <summary>
    /// Labels computed by RefreshStatusAndAction; they stay empty until it first runs.
    /// </summary>
    private string _actionText = string.Empty, _statusText = string.Empty;
    private bool _isEnabled;

    [JsonPropertyName("key")]
    public string Key { get; set; } = string.Empty;

    [JsonPropertyName("category")]
    public string Category { get; set; } = string.Empty;

    /// <summary>
    /// Setting stores the value both as the key and as the shown text, so null becomes empty and an
    /// item that has not been localized still shows its key.
    /// </summary>
    [JsonPropertyName("title")]
    public string Title { get => _title; set { _titleKey = value ?? string.Empty; SetProperty(ref _title, _titleKey); } }

    [JsonPropertyName("subtitle")]
    public string Subtitle { get => _subtitle; set { _subtitleKey = value ?? string.Empty; SetProperty(ref _subtitle, _subtitleKey); } }

    [JsonPropertyName("description")]
    public string Description { get => _description; set { _descriptionKey = value ?? string.Empty; SetProperty(ref _description, _descriptionKey); } }

    [JsonPropertyName("command_hint")]
    public string CommandHint { get; set; } = string.Empty;

    [JsonPropertyName("icon_glyph")]
    public string IconGlyph { get; set; } = string.Empty;

    /// <summary>
    /// When true the item is an action shortcut, and RefreshStatusAndAction gives it the run label
    /// and no status whatever IsEnabled holds.
    /// </summary>
    [JsonPropertyName("is_button")]
    public bool IsButton { get; set; }

    /// <summary>
    /// Raises change notification, but the status and action labels are not recomputed here; call
    /// RefreshStatusAndAction after toggling.
    /// </summary>
    [JsonPropertyName("is_enabled")]
    public bool IsEnabled { get => _isEnabled; set => SetProperty(ref _isEnabled, value); }

    /// <summary>
    /// Starts as an empty list, so an item whose JSON lacks invoke_script has no entries rather
    /// than null.
    /// </summary>
    [JsonPropertyName("invoke_script")]
    public List<string> InvokeScript { get; set; } = new();

    /// <summary>
    /// Not serialized; only RefreshStatusAndAction sets it.
    /// </summary>
    [JsonIgnore]
    public string ActionText { get => _actionText; private set => SetProperty(ref _actionText, value); }

    [JsonIgnore]
    public string StatusText { get => _statusText; private set => SetProperty(ref _statusText, value); }

    /// <summary>Resolves the texts for the current language; unknown keys stay as they are.</summary>
    public void Localize(ILocalizationService localization)
    {
        // Looks up the stored key with the key itself as fallback, and raises Title's change event
        // under its public name because the backing field is set directly.
        SetProperty(ref _title, localization.GetString(_titleKey, _titleKey), nameof(Title));
        SetProperty(ref _subtitle, localization.GetString(_subtitleKey, _subtitleKey), nameof(Subtitle));
        SetProperty(ref _description, localization.GetString(_descriptionKey, _descriptionKey), nameof(Description));
        // Labels are refreshed last, so one Localize call brings every text to the current
        // language.
        RefreshStatusAndAction(localization);
    }

    /// <summary>Status shows the current state; the action offers the opposite one.</summary>
    public void RefreshStatusAndAction(ILocalizationService localization)
    {
        // Buttons have no on/off state, so the status is cleared and the action is always the run
        // label.
        if (IsButton)
        {
            StatusText = string.Empty;
            ActionText = localization.GetString("SystemPage.ActionRun");
            return;
        }
        // E.g. IsEnabled true gives the SystemPage.StateEnabled status and the
        // SystemPage.ActionDisable action, and false gives the reverse pair.
        StatusText = localization.GetString(IsEnabled ? "SystemPage.StateEnabled" : "SystemPage.StateDisabled");
        ActionText = localization.GetString(IsEnabled ? "SystemPage.ActionDisable" : "SystemPage.ActionEnable");
    }
}

public class DiskDriveInfo
{
    [JsonPropertyName("device_id")]
    public string DeviceId { get; set; } = string.Empty;

    [JsonPropertyName("model")]
    public string Model { get; set; } = string.Empty;

    [JsonPropertyName("media_type")]
    public string MediaType { get; set; } = string.Empty;

    [JsonPropertyName("health_status")]
    public string HealthStatus { get; set; } = string.Empty;

    [JsonPropertyName("size_gb")]
    public double SizeGb { get; set; }
}

public class DriverInfo
{
    [JsonPropertyName("published_name")]
    public string PublishedName { get; set; } = string.Empty;

    [JsonPropertyName("original_name")]
    public string OriginalName { get; set; } = string.Empty;

    [JsonPropertyName("provider_name")]
    public string ProviderName { get; set; } = string.Empty;

    [JsonPropertyName("class_name")]
    public string ClassName { get; set; } = string.Empty;

    [JsonPropertyName("driver_version")]
    public string DriverVersion { get; set; } = string.Empty;
}

public class BrowserExtensionInfo
{
    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;

    [JsonPropertyName("description")]
    public string Description { get; set; } = string.Empty;

    [JsonPropertyName("browser")]
    public string Browser { get; set; } = string.Empty;

    [JsonPropertyName("version")]
    public string Version { get; set; } = string.Empty;

    [JsonPropertyName("path")]
    public string Path { get; set; } = string.Empty;
}

public class DiskBenchmarkResult
{
    [JsonPropertyName("read_speed_mbps")]
    public double ReadSpeedMbps { get; set; }

    [JsonPropertyName("write_speed_mbps")]
    public double WriteSpeedMbps { get; set; }

    [JsonPropertyName("latency_ms")]
    public double LatencyMs { get; set; }

    [JsonPropertyName("message")]
    public string Message { get; set; } = string.Empty;

    /// <summary>
    /// F1 keeps one decimal, so 523.456 becomes "523.5 MB/s", with the decimal separator of the
    /// current culture.
    /// </summary>
    [JsonIgnore]
    public string FormattedReadSpeed => $"{ReadSpeedMbps:F1} MB/s";

    [JsonIgnore]
    public string FormattedWriteSpeed => $"{WriteSpeedMbps:F1} MB/s";

    /// <summary>
    /// F2 keeps two decimals, e.g. 0.4567 gives "0.46 ms".
    /// </summary>
    [JsonIgnore]
    public string FormattedLatency => $"{LatencyMs:F2} ms";
}

public class CoreActionResult
{
    [JsonPropertyName("success")]
    public bool Success { get; set; }

    [JsonPropertyName("message")]
    public string Message { get; set; } = string.Empty;
}

public class RepairResult
{
    [JsonPropertyName("success")]
    public bool Success { get; set; }

    /// <summary>
    /// Read from output_message, unlike the message field of CoreActionResult.
    /// </summary>
    [JsonPropertyName("output_message")]
    public string OutputMessage { get; set; } = string.Empty;
}

public class DiagnosticReportData
{
    [JsonPropertyName("report_markdown")]
    public string ReportMarkdown { get; set; } = string.Empty;
}

public class TweakRevertReport
{
    [JsonPropertyName("message")]
    public string Message { get; set; } = string.Empty;
}
