/*
 * Holds the JSON results of a scan, with totals and a list of CleanCategory objects, and of a
 * clean run, with freed bytes, file counts and error messages.
 */
using System.Text.Json.Serialization;

namespace SolviVan.UI.Native.Models;

/// <summary>
/// Scan result wrapper.
/// </summary>
public class ScanResult
{
    [JsonPropertyName("total_size_bytes")]
    public ulong TotalSizeBytes { get; set; }

    [JsonPropertyName("total_file_count")]
    public int TotalFileCount { get; set; }

    public string FormattedTotalSize => CleanItem.FormatBytes(TotalSizeBytes);

    [JsonPropertyName("categories")]
    public List<CleanCategory> Categories { get; set; } = [];
}

/// <summary>
/// Result of a clean operation.
/// </summary>
public class CleanReport
{
    [JsonPropertyName("freed_bytes")]
    public ulong FreedBytes { get; set; }

    [JsonPropertyName("deleted_files")]
    public int DeletedFiles { get; set; }

    [JsonPropertyName("failed_files")]
    public int FailedFiles { get; set; }

    [JsonPropertyName("errors")]
    public List<string> Errors { get; set; } = [];

    /// <summary>
    /// Uses the same binary thresholds as CleanCategory's formatter but has no zero case, so 0
    /// bytes gives 0.0 KB, while 2,147,483,648 bytes gives 2.00 GB.
    /// </summary>
    public string FormattedFreedSize => FreedBytes switch
    {
        >= 1_073_741_824 => $"{FreedBytes / 1_073_741_824.0:F2} GB",
        >= 1_048_576 => $"{FreedBytes / 1_048_576.0:F1} MB",
        _ => $"{FreedBytes / 1024.0:F1} KB",
    };
}
