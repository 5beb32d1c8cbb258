/*
 * Appends the current Windows user's ID to pipe base names, so each user gets separate endpoints.
 * The ID is computed once and then cached in a static field.
 */
using System;
using System.Security.Principal;

namespace SolviVan.Contracts.Ipc;

/// <summary>
/// Scopes SolviVan Named Pipe endpoints to the current Windows user.
/// </summary>
public static class IpcUserScope
{
    private static string? _currentUserId;

    public static string CurrentUserId
    {
        get
        {
            if (_currentUserId != null) return _currentUserId;
            try
            {
                using var identity = WindowsIdentity.GetCurrent();
                // The account SID string is used when there is one, otherwise the user name; any
                // exception also falls back to the user name.
                _currentUserId = identity.User?.Value ?? Environment.UserName;
            }
            catch
            {
                _currentUserId = Environment.UserName;
            }
            return _currentUserId;
        }
    }

    public static string ScopeName(string baseName)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(baseName);
        var suffix = $"-{CurrentUserId}";
        // Returning names that already end in the suffix makes scoping twice give the same result.
        if (baseName.EndsWith(suffix, StringComparison.Ordinal))
            return baseName;
        return $"{baseName}{suffix}";
    }
}
