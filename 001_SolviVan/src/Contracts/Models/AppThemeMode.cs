namespace SolviVan.Contracts.Models;

public enum AppThemeMode
{
    Default = 0,
    Light = 1,
    Dark = 2,
}
