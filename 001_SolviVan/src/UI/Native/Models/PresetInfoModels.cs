/*
 * Plain data shapes for presets and preset-apply results, bound to snake_case JSON keys through
 * System.Text.Json attributes; the classes hold no logic.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace SolviVan.UI.Native.Models;

public class PresetInfo
{
    [JsonPropertyName("id")]
    public string Id { get; set; } = string.Empty;

    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;

    [JsonPropertyName("description")]
    public string Description { get; set; } = string.Empty;

    [JsonPropertyName("target_device")]
    public string TargetDevice { get; set; } = "All";

    [JsonPropertyName("tweak_ids")]
    public List<string> TweakIds { get; set; } = new List<string>();
}

public class PresetApplyReport
{
    [JsonPropertyName("preset_id")]
    public string PresetId { get; set; } = string.Empty;

    [JsonPropertyName("total_tweaks")]
    public int TotalTweaks { get; set; }

    [JsonPropertyName("successful_tweaks")]
    public int SuccessfulTweaks { get; set; }

    [JsonPropertyName("failed_tweaks")]
    public int FailedTweaks { get; set; }

    [JsonPropertyName("failed_ids")]
    public List<string> FailedIds { get; set; } = new List<string>();
}
