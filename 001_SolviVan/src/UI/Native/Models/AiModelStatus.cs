using System.Text.Json.Serialization;

namespace SolviVan.UI.Native.Models;

[JsonConverter(typeof(JsonStringEnumConverter))]
public enum AiModelStatus
{
    NotDownloaded,
    Downloading,
    Downloaded,
    Active
}
