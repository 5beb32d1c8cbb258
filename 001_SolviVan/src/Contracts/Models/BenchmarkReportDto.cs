/*
 * Holds a latency benchmark report, accepting the fastest IP under either the "fastest_ip" or the
 * "fastestIp" JSON name.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using SolviVan.Contracts.Helpers;

namespace SolviVan.Contracts.Models;

public class BenchmarkReportDto
{
    [JsonPropertyName("fastest_ip")]
    public string FastestIp { get; set; } = null!;

    [JsonPropertyName("fastestIp")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string FastestIpCamelCase
    {
        // This property always reads as null, so it is skipped on write. On read it fills
        // FastestIp only if that is still unset.
        get => null!;
        set
        {
            if (value != null && FastestIp == null)
            {
                FastestIp = value;
            }
        }
    }

    [JsonPropertyName("metrics")]
    public List<AnycastLatencyMetricDto> Metrics { get; set; } = new List<AnycastLatencyMetricDto>();
}
