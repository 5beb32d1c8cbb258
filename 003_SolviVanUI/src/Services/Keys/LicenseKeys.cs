namespace SolviVan.UI.Services;

/// <summary>Licence tiers as LicenseService compares them, trimmed and lower-cased.</summary>
public static class LicenseTiers
{
    public const string Trial = "trial";
    public const string Personal = "personal";
    public const string Business = "business";
    public const string Enterprise = "enterprise";
}

/// <summary>Error codes and messages of the vendor API that LicenseService handles.</summary>
public static class MelvotroApiErrorCodes
{
    public const string NotFound = "not_found";
    public const string UnexpectedServerError = "Unexpected server error";
}

/// <summary>Environment variables read by the vendor API client.</summary>
public static class MelvotroEnvironment
{
    /// <summary>Name of the variable whose value overrides the API base address.</summary>
    public const string ApiBaseUri = "SOLVIVAN_API_BASE_URI";
}
