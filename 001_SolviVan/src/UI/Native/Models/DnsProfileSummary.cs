/*
 * Carries one DNS profile's id, name, ownership and plan flags as read from JSON.
 */
using System.Text.Json.Serialization;

namespace SolviVan.UI.Native.Models;

/// <summary>
/// Represents a single DNS profile.
/// </summary>
public class DnsProfileSummary
{
    [JsonPropertyName("id")]
    public string Id { get; set; } = string.Empty;

    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;

    [JsonPropertyName("is_owner")]
    public bool IsOwner { get; set; } = true;

    [JsonPropertyName("shared_role")]
    public string? SharedRole { get; set; }

    [JsonPropertyName("is_pro")]
    public bool IsPro { get; set; }

    [JsonPropertyName("is_ultralow")]
    public bool IsUltralow { get; set; }

    /// <summary>
    /// Falls back to Id alone when Name is blank; for example, Name Home and Id abc give "Home
    /// (abc)".
    /// </summary>
    [JsonIgnore]
    public string DisplayText => string.IsNullOrWhiteSpace(Name) ? Id : $"{Name} ({Id})";
}
