using System.Collections.Generic;
using System.Text.Json.Serialization;
using CommunityToolkit.Mvvm.ComponentModel;

namespace SolviVan.UI.Native.Models;

/// <summary>
/// Represents a single leftover item found on disk or in registry after app uninstall.
/// </summary>
public partial class LeftoverItem : ObservableObject
{
    /// <summary>
    /// "File", "Directory", or "RegistryKey"
    /// </summary>
    [JsonPropertyName("item_type")]
    public string ItemType { get; set; } = string.Empty;

    /// <summary>
    /// File/folder path or full registry path (e.g. "HKCU\Software\...")
    /// </summary>
    [JsonPropertyName("path")]
    public string Path { get; set; } = string.Empty;

    /// <summary>
    /// Human-readable description (e.g. "Local AppData folder", "Registry App Key")
    /// </summary>
    [JsonPropertyName("description")]
    public string Description { get; set; } = string.Empty;

    /// <summary>
    /// Size in bytes. 0 for registry keys.
    /// </summary>
    [JsonPropertyName("size_bytes")]
    public ulong SizeBytes { get; set; }

    /// <summary>
    /// Selected by default, so every found leftover is included unless the user unticks it.
    /// </summary>
    [ObservableProperty]
    private bool _isSelected = true;

    /// <summary>
    /// Human-readable item type label.
    /// </summary>
    public string ItemTypeDisplay => ItemType switch
    {
        "File" => "File",
        "Directory" => "Directory",
        "RegistryKey" => "Registry",
        _ => ItemType
    };
}

/// <summary>
/// Result of cleaning leftover items for an app.
/// </summary>
public class LeftoverCleanReport
{
    /// <summary>
    /// Counts of what was removed; partial failures are listed in Errors rather than aborting the
    /// report.
    /// </summary>
    [JsonPropertyName("deleted_files")]
    public int DeletedFiles { get; set; }

    [JsonPropertyName("deleted_dirs")]
    public int DeletedDirs { get; set; }

    [JsonPropertyName("deleted_reg_keys")]
    public int DeletedRegKeys { get; set; }

    [JsonPropertyName("freed_bytes")]
    public ulong FreedBytes { get; set; }

    /// <summary>
    /// Defaults to an empty list so callers can enumerate without a null check.
    /// </summary>
    [JsonPropertyName("errors")]
    public List<string> Errors { get; set; } = new();
}
