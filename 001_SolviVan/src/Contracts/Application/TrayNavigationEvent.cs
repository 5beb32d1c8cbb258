namespace SolviVan.Contracts.Application;

/// <summary>
/// Payload for <see cref="AppProtocol.TrayEvent"/>.
/// </summary>
public enum TrayNavigationEvent
{
    /// <summary>
    /// Explicit values keep the payload stable if members are reordered.
    /// </summary>
    OpenUi = 0,
    OpenSettings = 1,
    PurgeRam = 2,
    Exit = 3,
}
