namespace SolviVan.Contracts.Models;

/// <summary>
/// Auto and Default share 0 and cannot be told apart at runtime.
/// </summary>
public enum AppThemeMode
{
    Default = 0,
    Light = 1,
    Dark = 2,
    /// <summary>Follows the system theme, the same as Default.</summary>
    Auto = Default,
}
