/*
 * Holds the event-name strings for main-app events and tray navigation events.
 */
namespace SolviVan.Contracts.Application;

public static class AppProtocol
{
    public const string MainEvent = "app.main-event";
    public const string TrayEvent = "app.tray-event";
}
