namespace SolviVan.UI.Services;

/// <summary>Execution backend shown before the hardware report names one.</summary>
public static class AiBackendIds
{
    public const string Auto = "Auto";
}

/// <summary>
/// Model tiers, lower-cased as the AI page ranks them; the Core and AiServiceClient send
/// "Max", "Smart" and "Balanced".
/// </summary>
public static class AiModelTiers
{
    public const string High = "max";
    public const string Medium = "smart";
    public const string Low = "balanced";
}
