namespace SolviVan.Contracts.Models;

public enum ConfirmSeverity
{
    Info = 0,
    Safe = 1,
    Warning = 2,
    Danger = 3,
    Brand = 4,
}
