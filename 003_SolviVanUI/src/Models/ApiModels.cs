/*
 * Request and reply shapes of the vendor API: license verification and activation requests under
 * snake_case names, and the data carried inside ApiEnvelope for licenses, support contacts,
 * pricing plans and products. Activation data extends verification data with a message, so code
 * reading license state can take either one.
 */
using System.Text.Json.Serialization;

namespace SolviVan.UI.Models;

/// <summary>The vendor API's reply wrapper: status "ok" on success (else an error status such as "not_found"), a message and the data.</summary>
public sealed class ApiEnvelope<T>
{
    public string? Status { get; set; }
    public string? Message { get; set; }
    /// <summary>
    /// Starts as default!, so for a reference T it is null when the reply has no data; check Status
    /// first.
    /// </summary>
    public T Data { get; set; } = default!;
}

public sealed record LicenseVerificationRequest(
    [property: JsonPropertyName("license_key")] string LicenseKey,
    [property: JsonPropertyName("hwid")] string HardwareId,
    [property: JsonPropertyName("product")] string Product);

public sealed record LicenseActivationRequest(
    [property: JsonPropertyName("license_key")] string LicenseKey,
    [property: JsonPropertyName("hwid")] string HardwareId,
    [property: JsonPropertyName("product")] string Product,
    [property: JsonPropertyName("device_name")] string DeviceName,
    [property: JsonPropertyName("os_version")] string OsVersion);

public class LicenseVerificationData
{
    public bool IsValid { get; set; }
    public string? Product { get; set; }
    /// <summary>
    /// EffectiveCurrentDevices takes the larger of these two counts, so 2 and 3 give 3, and an
    /// absent field counts as 0.
    /// </summary>
    public int CurrentDevices { get; set; }
    public int ActiveDevices { get; set; }
    public bool IsUnlimited { get; set; }
    public int MaxDevices { get; set; }
    public DateTimeOffset? ExpiresAt { get; set; }
    public string? Tier { get; set; }
    public string? Ticket { get; set; }

    /// <summary>The API reports either count; the larger one is the device count in use.</summary>
    [JsonIgnore]
    public int EffectiveCurrentDevices => Math.Max(CurrentDevices, ActiveDevices);
}

public sealed class LicenseActivationData : LicenseVerificationData
{
    public string? Message { get; set; }
}

public sealed class SupportConfigData
{
    public string? Email { get; set; }
    public string? Website { get; set; }
}

public sealed class PricingPlanData
{
    public string? Id { get; set; }
    public string? Name { get; set; }
    /// <summary>
    /// decimal keeps prices exact, avoiding the binary rounding of double.
    /// </summary>
    public decimal Price { get; set; }
}

public sealed class ProductData
{
    public string? Slug { get; set; }
    public string? Name { get; set; }
}
