/*
 * Mirrors the updater's state as one JSON object with camelCase keys, covering the check, download
 * and install stages, version details and the hash and signature of the download.
 */
using System.Text.Json.Serialization;

namespace SolviVan.UI.Native.Models;

public sealed class ServiceUpdaterStatus
{
    [JsonPropertyName("hasUpdate")]
    public bool HasUpdate { get; set; }

    [JsonPropertyName("isMandatory")]
    public bool IsMandatory { get; set; }

    [JsonPropertyName("totalSizeMb")]
    public double TotalSizeMb { get; set; }

    [JsonPropertyName("isChecking")]
    public bool IsChecking { get; set; }

    [JsonPropertyName("isDownloading")]
    public bool IsDownloading { get; set; }

    [JsonPropertyName("isInstalling")]
    public bool IsInstalling { get; set; }

    /// <summary>
    /// Whole-number progress; the byte counts below are unsigned 64-bit, so they hold large totals
    /// but never a negative value.
    /// </summary>
    [JsonPropertyName("percentage")]
    public int Percentage { get; set; }

    [JsonPropertyName("bytesReceived")]
    public ulong BytesReceived { get; set; }

    [JsonPropertyName("totalBytes")]
    public ulong TotalBytes { get; set; }

    [JsonPropertyName("currentVersion")]
    public string CurrentVersion { get; set; } = string.Empty;

    [JsonPropertyName("latestVersion")]
    public string LatestVersion { get; set; } = string.Empty;

    /// <summary>
    /// Unless the JSON supplies them, Channel reads "stable" and Phase reads "idle".
    /// </summary>
    [JsonPropertyName("channel")]
    public string Channel { get; set; } = "stable";

    [JsonPropertyName("releaseNotes")]
    public string ReleaseNotes { get; set; } = string.Empty;

    [JsonPropertyName("downloadUrl")]
    public string DownloadUrl { get; set; } = string.Empty;

    /// <summary>
    /// Hash and signature arrive as plain strings; nothing in this class checks them.
    /// </summary>
    [JsonPropertyName("sha256")]
    public string Sha256 { get; set; } = string.Empty;

    [JsonPropertyName("signatureEd25519")]
    public string SignatureEd25519 { get; set; } = string.Empty;

    [JsonPropertyName("fileName")]
    public string FileName { get; set; } = string.Empty;

    [JsonPropertyName("speed")]
    public string Speed { get; set; } = string.Empty;

    [JsonPropertyName("phase")]
    public string Phase { get; set; } = "idle";

    /// <summary>
    /// Nullable, unlike the other strings, so a missing key leaves it null.
    /// </summary>
    [JsonPropertyName("error")]
    public string? Error { get; set; }

    [JsonPropertyName("autoUpdateEnabled")]
    public bool AutoUpdateEnabled { get; set; }
}
