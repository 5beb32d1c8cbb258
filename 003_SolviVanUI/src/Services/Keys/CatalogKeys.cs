namespace SolviVan.UI.Services;

/// <summary>Preset ids of the Core's optimizer presets.</summary>
public static class PresetCatalog
{
    public const string Gaming = "Gaming";
    public const string Performance = "Performance";
    public const string Recommended = "Recommended";
}

/// <summary>Tweak categories as TweakInfo.Category carries them; All shows every tweak.</summary>
public static class OptimizerCategoryCatalog
{
    public const string All = "All";
    public const string CpuTweaks = "CPU";
    public const string MemoryTweaks = "Memory";
    public const string NetworkTweaks = "Network";
    public const string StorageTweaks = "Storage";
    public const string GamingTweaks = "Gaming";
    public const string PrivacyTweaks = "Privacy";
}

/// <summary>Navigation parameters that select the optimizer page's tabs.</summary>
public static class OptimizerSubTabCatalog
{
    public const string Tweaks = "Tweaks";
    public const string TweaksAlias = NavigationDestination.Performance;
    public const string Services = "Services";
    /// <summary>The tab id NavigationService passes when the startup services route redirects here.</summary>
    public const string ServicesAlias = NavigationDestination.StartupServices;
}

/// <summary>Risk levels of tweaks, lower-cased as the optimizer page compares them.</summary>
public static class RiskLevelAliases
{
    public const string Severe = "severe";
    public const string Dangerous = "dangerous";
    public const string High = "high";
    public const string Advanced = "advanced";
    public const string Moderate = "moderate";
    public const string Cautious = "cautious";
    public const string Warning = "warning";
    public const string Low = "low";
    public const string Safe = "safe";
    public const string Accepted = "accepted";
}

/// <summary>Values compared as sent by the Core.</summary>
public static class AppSemanticKeys
{
    public const string RiskSafe = "Safe";
}

/// <summary>Startup types the optimizer page's services tab sets through the Core.</summary>
public static class AppServiceStartupKinds
{
    public const string Disabled = "Disabled";
    public const string Manual = "Manual";
}

/// <summary>Statuses the optimizer page's services tab shows after a change.</summary>
public static class AppServiceStatusKinds
{
    public const string Disabled = "Disabled";
    public const string Enabled = "Enabled";
}

/// <summary>Startup types of ServiceInfo.StartupType and SetServiceStartupAsync.</summary>
public static class ServiceStartupTypes
{
    public const string Disabled = "Disabled";
    public const string Auto = "Automatic";
}

/// <summary>Risk levels of CleanItem.RiskLevel.</summary>
public static class CleanItemRiskLevel
{
    public const string Low = "Low";
}
