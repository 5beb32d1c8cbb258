/*
 * Declares an empty readonly record struct; every instance equals every other.
 */
namespace SolviVan.Contracts.Ipc;

public readonly record struct IpcNoPayload;
