using System.Text.Json.Serialization;

namespace SolviVan.Contracts.Models;

/// <summary>
/// One AnyCast endpoint of a benchmark report with its measured round trip; null when it timed out.
/// </summary>
public class AnycastLatencyMetricDto
{
    [JsonPropertyName("ip")]
    public string Ip { get; set; } = string.Empty;

    [JsonPropertyName("latency_ms")]
    public double? LatencyMs { get; set; }
}
