/*
 * Defines the request names for settings operations: ping, get one, get all, patch and reset.
 */
namespace SolviVan.Contracts.Settings;

public static class SettingsProtocol
{
    public const string Ping = "settings.ping";
    public const string Get = "settings.get";
    public const string GetAll = "settings.get-all";
    public const string Patch = "settings.patch";
    public const string Reset = "settings.reset";
}
