/*
 * Holds const strings for the debloater page's resource lookups and one text searched in Core
 * errors. Each value is compiled into the code that reads it.
 */
namespace SolviVan.UI.Services;

/// <summary>Resource keys of the debloater page.</summary>
public static class Strings
{
    /// <summary>
    /// This OK key lives here, while the cancel keys live in LocalizationKeys.
    /// </summary>
    public const string Common_OK = "Common_OK";
    public const string Debloater_ConfirmDescription = "Debloater_ConfirmDescription";
    public const string Debloater_ConfirmMessage = "Debloater_ConfirmMessage";
    public const string Debloater_ConfirmPrimary = "Debloater_ConfirmPrimary";
    public const string Debloater_ConfirmTitle = "Debloater_ConfirmTitle";
    public const string Debloater_DialogPreview = "Debloater_DialogPreview";
    /// <summary>
    /// Each status key needs its own resource entry; the values repeat their member names.
    /// </summary>
    public const string Debloater_StatusDefault = "Debloater_StatusDefault";
    public const string Debloater_StatusFailed = "Debloater_StatusFailed";
    public const string Debloater_StatusLoading = "Debloater_StatusLoading";
    public const string Debloater_StatusReady = "Debloater_StatusReady";
    public const string Debloater_StatusSuccess = "Debloater_StatusSuccess";
    public const string Debloater_StatusUninstalling = "Debloater_StatusUninstalling";
}

/// <summary>Text the optimizer page searches in Core error text.</summary>
public static class AppStrings
{
    /// <summary>
    /// This is the same text as LocalizationKeys.Backup_License_Tag but kept as a separate
    /// constant, so editing one leaves the other unchanged.
    /// </summary>
    public const string LicensingRequested = "license";
}
