/*
 * Lists model lifecycle states, which JSON stores as names rather than numbers.
 */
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
