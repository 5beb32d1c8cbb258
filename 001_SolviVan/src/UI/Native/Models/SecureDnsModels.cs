/*
 * Lists secure DNS provider modes and transport protocols, both of which JSON stores as names
 * rather than numbers.
 */
using System.Text.Json.Serialization;

namespace SolviVan.UI.Native.Models;

[JsonConverter(typeof(JsonStringEnumConverter))]
public enum SecureDnsProviderMode
{
    MelvotroServer,
    Custom,
}

[JsonConverter(typeof(JsonStringEnumConverter))]
public enum SecureDnsProtocol
{
    DoH,
    DoT,
    DoQ,
    DoH3,
}
