using System.Text.Json;
using System.Text.Json.Serialization;

namespace SolviVan.Contracts.Ipc;

/// <summary>
/// One request on the UI request pipe; every reply to it carries the same Id.
/// </summary>
public sealed class IpcRequestEnvelope
{
    [JsonPropertyName("version")]
    public int Version { get; set; } = IpcProtocol.CurrentVersion;

    [JsonPropertyName("kind")]
    public IpcEnvelopeKind Kind { get; set; } = IpcEnvelopeKind.Request;

    [JsonPropertyName("id")]
    public string Id { get; set; } = string.Empty;

    [JsonPropertyName("command")]
    public string Command { get; set; } = string.Empty;

    [JsonPropertyName("payload")]
    public JsonElement Payload { get; set; }
}
