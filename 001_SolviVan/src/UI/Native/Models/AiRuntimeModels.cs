/*
 * Data shapes for the AI page: hardware facts, pieces of a streamed chat reply and the progress of
 * a model download. HardwareConditions and AiDownloadStatus read fixed JSON names, snake_case and
 * camelCase respectively, while AiChatChunk has no name attributes and so is read and written
 * under its own property names.
 */
using System.Text.Json.Serialization;

namespace SolviVan.UI.Native.Models;

public class HardwareConditions
{
    [JsonPropertyName("total_ram_gb")]
    public double TotalRamGb { get; set; }

    [JsonPropertyName("gpu_vendor")]
    public string GpuVendor { get; set; } = string.Empty;

    [JsonPropertyName("cpu_vendor")]
    public string CpuVendor { get; set; } = string.Empty;

    [JsonPropertyName("is_windows11_24h2")]
    public bool IsWindows11_24H2 { get; set; }
}

/// <summary>One piece of a streamed AI reply: Kind "token", "reasoning" or "done".</summary>
public class AiChatChunk
{
    public string Kind { get; set; } = string.Empty;
    public string Token { get; set; } = string.Empty;
    public bool Done { get; set; }
    public string? Message { get; set; }
    public string? Reasoning { get; set; }
    public string? ActionTaken { get; set; }
}

public class AiDownloadStatus
{
    [JsonPropertyName("isDownloading")]
    public bool IsDownloading { get; set; }

    [JsonPropertyName("progress")]
    public double Progress { get; set; }

    [JsonPropertyName("speed")]
    public string Speed { get; set; } = string.Empty;

    /// <summary>
    /// Byte counts are long, so sizes above 2 GB fit; together with Progress they describe the same
    /// download.
    /// </summary>
    [JsonPropertyName("totalBytes")]
    public long TotalBytes { get; set; }

    [JsonPropertyName("downloadedBytes")]
    public long DownloadedBytes { get; set; }

    /// <summary>
    /// Null unless the JSON carries an error.
    /// </summary>
    [JsonPropertyName("error")]
    public string? Error { get; set; }
}
