namespace SolviVan.Contracts.Models;

public enum ConfirmSeverity
{
    Info = 0,
    Safe = 1,
    Warning = 2,
    Danger = 3,
    Brand = 4,

    // Other names used by the UI for the same levels.
    Default = Info,
    Information = Info,
    Success = Safe,
    Caution = Warning,
    Critical = Danger,
    Primary = Brand,
}
