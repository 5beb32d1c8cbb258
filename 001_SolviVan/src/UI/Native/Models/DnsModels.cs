/*
 * Defines the JSON shapes for the secure DNS feature, all with snake_case keys. SecureDnsConfig
 * carries settings, with defaults that turn on every protection flag except AutoFallback.
 * SecureDnsStatus describes the current state, showing the key only in masked form along with the
 * profile list and active adapters. SecureDnsActionResult reports whether an action succeeded and
 * which adapters it touched.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace SolviVan.UI.Native.Models;

public class SecureDnsConfig
{
    [JsonPropertyName("protocol")]
    public SecureDnsProtocol Protocol { get; set; }

    /// <summary>
    /// ProfileId and ServerLocation have no initializer, so they are null when unset, while the
    /// other strings here start empty.
    /// </summary>
    [JsonPropertyName("profile_id")]
    public string ProfileId { get; set; }

    [JsonPropertyName("server_location")]
    public string ServerLocation { get; set; }

    [JsonPropertyName("api_key")]
    public string ApiKey { get; set; } = string.Empty;

    [JsonPropertyName("doh_template")]
    public string DohTemplate { get; set; } = string.Empty;

    [JsonPropertyName("dot_host")]
    public string DotHost { get; set; } = string.Empty;

    /// <summary>
    /// When the JSON omits "bootstrap_ips" these two addresses stay in place; the IPv6 list below
    /// works the same way.
    /// </summary>
    [JsonPropertyName("bootstrap_ips")]
    public List<string> BootstrapIps { get; set; } = new() { "203.0.113.10", "203.0.113.11" };

    [JsonPropertyName("ipv6_bootstrap_ips")]
    public List<string> Ipv6BootstrapIps { get; set; } = new() { "2a07:a8c0::", "2a07:a8c1::" };

    [JsonPropertyName("provider_mode")]
    public SecureDnsProviderMode ProviderMode { get; set; }

    /// <summary>
    /// The six protection flags default to true, so a config that leaves them out still asks for
    /// all of them.
    /// </summary>
    [JsonPropertyName("prevent_router_override")]
    public bool PreventRouterOverride { get; set; } = true;

    [JsonPropertyName("prevent_ipv6_leaks")]
    public bool PreventIpv6Leaks { get; set; } = true;

    [JsonPropertyName("disable_ipv6")]
    public bool DisableIpv6 { get; set; } = true;

    [JsonPropertyName("disable_smhnr")]
    public bool DisableSmhnr { get; set; } = true;

    [JsonPropertyName("disable_llmnr")]
    public bool DisableLlmnr { get; set; } = true;

    [JsonPropertyName("block_port53_leaks")]
    public bool BlockPort53Leaks { get; set; } = true;

    /// <summary>
    /// The only flag here left false by default.
    /// </summary>
    [JsonPropertyName("auto_fallback")]
    public bool AutoFallback { get; set; }
}

public class SecureDnsStatus
{
    [JsonPropertyName("is_enabled")]
    public bool IsEnabled { get; set; }

    [JsonPropertyName("has_api_key")]
    public bool HasApiKey { get; set; }

    [JsonPropertyName("is_ultralow")]
    public bool IsUltralow { get; set; }

    /// <summary>
    /// Status carries the key only in masked form; the raw key exists in SecureDnsConfig.ApiKey.
    /// </summary>
    [JsonPropertyName("masked_api_key")]
    public string MaskedApiKey { get; set; } = string.Empty;

    [JsonPropertyName("profile_id")]
    public string ProfileId { get; set; } = string.Empty;

    [JsonPropertyName("profile_name")]
    public string ProfileName { get; set; } = string.Empty;

    [JsonPropertyName("available_profiles")]
    public List<DnsProfileSummary> AvailableProfiles { get; set; } = new();

    [JsonPropertyName("protocol")]
    public SecureDnsProtocol Protocol { get; set; }

    [JsonPropertyName("doh_template")]
    public string DohTemplate { get; set; } = string.Empty;

    [JsonPropertyName("dot_host")]
    public string DotHost { get; set; } = string.Empty;

    /// <summary>
    /// Unlike the config, this list starts empty, so a status without the key reports no bootstrap
    /// addresses.
    /// </summary>
    [JsonPropertyName("bootstrap_ips")]
    public List<string> BootstrapIps { get; set; } = new();

    [JsonPropertyName("provider_mode")]
    public SecureDnsProviderMode ProviderMode { get; set; }

    [JsonPropertyName("is_ipv6_protected")]
    public bool IsIpv6Protected { get; set; }

    [JsonPropertyName("is_ipv6_disabled")]
    public bool IsIpv6Disabled { get; set; }

    [JsonPropertyName("is_smhnr_disabled")]
    public bool IsSmhnrDisabled { get; set; }

    [JsonPropertyName("is_llmnr_disabled")]
    public bool IsLlmnrDisabled { get; set; }

    [JsonPropertyName("is_port53_blocked")]
    public bool IsPort53Blocked { get; set; }

    [JsonPropertyName("active_adapters")]
    public List<string> ActiveAdapters { get; set; } = new();

    /// <summary>
    /// The only nullable member of the status; a missing key leaves it null rather than empty.
    /// </summary>
    [JsonPropertyName("last_error")]
    public string? LastError { get; set; }
}

public class SecureDnsActionResult
{
    [JsonPropertyName("success")]
    public bool Success { get; set; }

    [JsonPropertyName("message")]
    public string Message { get; set; } = string.Empty;

    /// <summary>
    /// Starts empty, so a result without this key lists no adapters.
    /// </summary>
    [JsonPropertyName("affected_adapters")]
    public List<string> AffectedAdapters { get; set; } = new();
}
