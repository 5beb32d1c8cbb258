/*
 * Holds the string keys under which UI settings are stored. They are grouped into language and
 * theme, window layout, startup, automatic cleaning, experimental and AI switches, and secure DNS.
 */
namespace SolviVan.UI.Services;

public static class SettingKeys
{
    public const string Language = "Language";
    public const string Appearance = "Appearance";
    /// <summary>
    /// The stored key is "AppTheme", not "Theme", so search by the string when tracing saved
    /// values.
    /// </summary>
    public const string Theme = "AppTheme";

    public const string WindowX = "Window_X";
    public const string WindowY = "Window_Y";
    public const string WindowWidth = "Window_Width";
    public const string WindowHeight = "Window_Height";
    /// <summary>
    /// The stored string "IsWindow_Maximized" differs from the constant's name. Changing any key
    /// string changes where its value is looked up.
    /// </summary>
    public const string IsMaximized = "IsWindow_Maximized";
    public const string StartUpCode = "StartUpCode";
    public const string IsNavPaneOpen = "IsNavPaneOpen";

    public const string IsStartAtBoot = "IsStartAtBoot";
    public const string IsViewAtBoot = "IsViewAtBoot";

    public const string AutoCleanEnabled = "AutoClean_Enabled";
    public const string AutoCleanFrequency = "AutoClean_Frequency";
    public const string AutoCleanTime = "AutoClean_Time";
    public const string AutoCleanDayOfWeek = "AutoClean_DayOfWeek";
    /// <summary>
    /// Each AutoClean key is a separate setting, so schedule parts are stored and read one by one.
    /// </summary>
    public const string AutoCleanDayOfMonth = "AutoClean_DayOfMonth";

    public const string EnableExperimental = "EnableExperimental";
    public const string AiMasterToggle = "AiMasterToggle";

    public const string DnsAntiOverride = "Dns_AntiOverride";
    public const string DnsDisableIpv6 = "Dns_DisableIpv6";
    public const string DnsAccountDohUrl = "Dns_AccountDohUrl";
    public const string DnsAccountDotHost = "Dns_AccountDotHost";
    public const string DnsProtocol = "Dns_Protocol";
    public const string DnsBootstrapIps = "Dns_BootstrapIps";

    /// <summary>
    /// This key uses the "Dns_" prefix even though the constant's name lacks it.
    /// </summary>
    public const string UltralowServerLocation = "Dns_UltralowServerLocation";
}
