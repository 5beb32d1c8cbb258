/*
 * Holds the IPC protocol version number, which is 1.
 */
namespace SolviVan.Contracts.Ipc;

public static class IpcProtocol
{
    public const int CurrentVersion = 1;
}
