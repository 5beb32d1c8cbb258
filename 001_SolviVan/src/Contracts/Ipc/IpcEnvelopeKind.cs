/*
 * Tells IPC messages from requests; JSON stores the kind as its number.
 */
using System.Text.Json.Serialization;

namespace SolviVan.Contracts.Ipc;

[JsonConverter(typeof(JsonNumberEnumConverter<IpcEnvelopeKind>))]
public enum IpcEnvelopeKind
{
    Message = 0,
    Request = 1,
}
