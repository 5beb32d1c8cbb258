using System.Text.Json;
using System.Text.Json.Serialization;

namespace SolviVan.Contracts.Ipc;

/// <summary>
/// One reply on the UI request pipe. A plain request gets one reply with Done set; a stream gets
/// several replies with the same Id, the last of them with Done set.
/// </summary>
public sealed class IpcResponseEnvelope
{
    [JsonPropertyName("version")]
    public int Version { get; set; } = IpcProtocol.CurrentVersion;

    [JsonPropertyName("id")]
    public string Id { get; set; } = string.Empty;

    [JsonPropertyName("success")]
    public bool Success { get; set; }

    [JsonPropertyName("error")]
    public string? Error { get; set; }

    /// <summary>Left out of the JSON when absent (a failed reply has none).</summary>
    [JsonPropertyName("payload")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public JsonElement Payload { get; set; }

    [JsonPropertyName("done")]
    public bool Done { get; set; } = true;
}
