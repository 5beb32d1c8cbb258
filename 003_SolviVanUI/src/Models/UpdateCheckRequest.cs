/*
 * Request body for an update check, mapped to snake_case JSON names such as current_version and
 * hwid through System.Text.Json attributes.
 */
using System.Text.Json.Serialization;

namespace SolviVan.UI.Models;

public sealed class UpdateCheckRequest
{
    [JsonPropertyName("product")]
    public string Product { get; set; } = string.Empty;

    [JsonPropertyName("current_version")]
    public string CurrentVersion { get; set; } = string.Empty;

    [JsonPropertyName("platform")]
    public string Platform { get; set; } = string.Empty;

    [JsonPropertyName("channel")]
    public string Channel { get; set; } = string.Empty;

    [JsonPropertyName("hwid")]
    public string? HardwareId { get; set; }

    /// <summary>
    /// The parameterless constructor lets a serializer create an instance and fill it; until then
    /// the strings stay empty and HardwareId stays null.
    /// </summary>
    public UpdateCheckRequest()
    {
    }

    public UpdateCheckRequest(string product, string currentVersion, string platform, string channel, string? hardwareId = null)
    {
        Product = product;
        CurrentVersion = currentVersion;
        Platform = platform;
        Channel = channel;
        HardwareId = hardwareId;
    }
}
