using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace SolviVan.UI.Native.Models;

/// <summary>
/// A DNS server with its measured latency.
/// </summary>
public class DnsServerInfo
{
    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;

    [JsonPropertyName("primary_ip")]
    public string PrimaryIp { get; set; } = string.Empty;

    [JsonPropertyName("secondary_ip")]
    public string SecondaryIp { get; set; } = string.Empty;

    /// <summary>
    /// Measured latency in ms. null if unreachable (timeout).
    /// </summary>
    [JsonPropertyName("latency_ms")]
    public ulong? LatencyMs { get; set; }

    /// <summary>Human-readable latency label.</summary>
    public string LatencyDisplay => LatencyMs.HasValue
        ? $"{LatencyMs.Value} ms"
        : "Timeout";
}

/// <summary>
/// Result of running the DNS benchmark.
/// </summary>
public class DnsBenchmarkResult
{
    [JsonPropertyName("servers")]
    public List<DnsServerInfo> Servers { get; set; } = new();

    /// <summary>
    /// Null when no server answered.
    /// </summary>
    [JsonPropertyName("fastest_server")]
    public string? FastestServer { get; set; }
}
