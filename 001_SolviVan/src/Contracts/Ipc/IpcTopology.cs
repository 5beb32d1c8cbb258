/*
 * Names the process executables and the named-pipe endpoints that link the UI, tray and AI
 * processes with the core process. Base names are fixed constants. The pipe-name properties pass
 * them through IpcUserScope.ScopeName on each read, so every pipe name ends with the current
 * user's ID. The older direction-based names are aliases for the same base names and pipe names.
 */
namespace SolviVan.Contracts.Ipc;

public static class IpcTopology
{
    public const string CoreProcessName = "SolviVan.SVC.exe";
    public const string MainProcessName = "SolviVan.UI.exe";
    public const string TrayProcessName = "SolviVan.Tray.exe";
    public const string AiProcessName = "SolviVan.AI.exe";

    public const string UiRequestBaseName = "SolviVan.UI.Request";
    public const string UiEventBaseName   = "SolviVan.UI.Event";
    public const string TrayRequestBaseName = "SolviVan.Tray.Request";
    public const string TrayEventBaseName   = "SolviVan.Tray.Event";
    public const string AiChatBaseName      = "SolviVan.AI.Chat";
    public const string AiToolBaseName      = "SolviVan.AI.Tool";

    // Legacy Aliases
    public const string MainToCoreBaseName   = UiRequestBaseName;
    public const string CoreToMainBaseName   = UiEventBaseName;
    public const string TrayToCoreBaseName   = TrayRequestBaseName;
    public const string CoreToTrayBaseName   = TrayEventBaseName;
    public const string AiToCoreBaseName     = AiToolBaseName;

    /// <summary>
    /// For user ID U, UiRequestPipeName is "SolviVan.UI.Request-U".
    /// </summary>
    public static string UiRequestPipeName => IpcUserScope.ScopeName(UiRequestBaseName);
    public static string UiEventPipeName   => IpcUserScope.ScopeName(UiEventBaseName);
    public static string TrayRequestPipeName => IpcUserScope.ScopeName(TrayRequestBaseName);
    public static string TrayEventPipeName   => IpcUserScope.ScopeName(TrayEventBaseName);
    public static string AiChatPipeName      => IpcUserScope.ScopeName(AiChatBaseName);
    public static string AiToolPipeName      => IpcUserScope.ScopeName(AiToolBaseName);

    /// <summary>
    /// These aliases read through the properties above, so they always equal the scoped values of
    /// the newer names.
    /// </summary>
    public static string MainToCorePipeName => UiRequestPipeName;
    public static string CoreToMainPipeName => UiEventPipeName;
    public static string TrayToCorePipeName => TrayRequestPipeName;
    public static string CoreToTrayPipeName => TrayEventPipeName;
    public static string AiToCorePipeName   => AiToolPipeName;
}
