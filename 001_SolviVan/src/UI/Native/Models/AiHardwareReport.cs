/*
 * Carries a hardware summary read from snake_case JSON. String fields default to empty, except the
 * backend ("CPU") and tier ("Balanced") used when the JSON omits them.
 */
using System.Text.Json.Serialization;

namespace SolviVan.UI.Native.Models;

public class AiHardwareReport
{
    [JsonPropertyName("total_ram_gb")]
    public double TotalRamGb { get; set; }

    [JsonPropertyName("cpu_cores")]
    public int CpuCores { get; set; }

    [JsonPropertyName("cpu_threads")]
    public int CpuThreads { get; set; }

    [JsonPropertyName("cpu_name")]
    public string CpuName { get; set; } = string.Empty;

    [JsonPropertyName("gpu_name")]
    public string GpuName { get; set; } = string.Empty;

    [JsonPropertyName("gpu_vram_gb")]
    public double GpuVramGb { get; set; }

    [JsonPropertyName("has_npu")]
    public bool HasNpu { get; set; }

    [JsonPropertyName("npu_name")]
    public string NpuName { get; set; } = string.Empty;

    [JsonPropertyName("detected_backend")]
    public string DetectedBackend { get; set; } = "CPU";

    [JsonPropertyName("recommended_tier")]
    public string RecommendedTier { get; set; } = "Balanced";

    /// <summary>
    /// The threshold is inclusive: 8.0 GB passes and 7.9 fails. The value is computed and never
    /// serialized.
    /// </summary>
    [JsonIgnore]
    public bool MeetsMinimumRam => TotalRamGb >= 8.0;
}
