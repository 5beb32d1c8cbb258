/*
 * Recognizes endpoints on the melvotro.example domain and rewrites them to carry a device name.
 * Both formatters first call IsMelvotroDns, and any other endpoint comes back trimmed but
 * otherwise unchanged. FormatDohEndpoint adds the device name as a second URL path segment.
 * FormatDotEndpoint instead prefixes it to the host, using SanitizeDeviceNameForDot to keep only
 * letters, digits and hyphens. When no device name is given, both use Environment.MachineName.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SolviVan.Contracts.Helpers;

public static class MelvotroDnsEndpointHelper
{
    private const string MelvotroDomainSuffix = "melvotro.example";
    private const string MelvotroDotSuffix = ".dns.melvotro.example";
    private const string MelvotroUltralowSuffix = ".ultralow.melvotro.example";
    private const string FallbackDeviceName = "Windows-Client";

    public static bool IsMelvotroDns(string endpoint)
    {
        if (string.IsNullOrWhiteSpace(endpoint)) return false;
        var trimmed = endpoint.Trim();

        // Full URLs are judged by their parsed host, and the bare domain or any subdomain matches.
        // Because the leading dot is required, "xmelvotro.example" does not match.
        if (Uri.TryCreate(trimmed, UriKind.Absolute, out var uri) && !string.IsNullOrEmpty(uri.Host))
        {
            var host = uri.Host;
            return host.Equals(MelvotroDomainSuffix, StringComparison.OrdinalIgnoreCase) ||
                   host.EndsWith("." + MelvotroDomainSuffix, StringComparison.OrdinalIgnoreCase);
        }

        // Inputs that yield no host, such as "abc.dns.melvotro.example:853", are cut at the first
        // colon to drop the port. A colon at index 0 is left in place.
        var hostOnlyStr = trimmed;
        var colonIdx = hostOnlyStr.IndexOf(':');
        if (colonIdx > 0)
        {
            hostOnlyStr = hostOnlyStr.Substring(0, colonIdx);
        }

        return hostOnlyStr.Equals(MelvotroDomainSuffix, StringComparison.OrdinalIgnoreCase) ||
               hostOnlyStr.EndsWith("." + MelvotroDomainSuffix, StringComparison.OrdinalIgnoreCase);
    }

    public static string FormatDohEndpoint(string? rawUrl, string? deviceName = null)
    {
        if (string.IsNullOrWhiteSpace(rawUrl)) return string.Empty;
        var trimmedRaw = rawUrl.Trim();

        if (!IsMelvotroDns(trimmedRaw)) return trimmedRaw;

        if (!Uri.TryCreate(trimmedRaw, UriKind.Absolute, out var parsed))
        {
            return trimmedRaw;
        }

        // Extract path segments: /deviceId or /deviceId/machine
        var pathParts = parsed.Segments
            .Select(s => s.Trim('/'))
            .Where(s => !string.IsNullOrEmpty(s))
            .ToArray();

        if (pathParts.Length == 1)
        {
            var effectiveDevice = string.IsNullOrWhiteSpace(deviceName) ? Environment.MachineName : deviceName.Trim();
            if (string.IsNullOrWhiteSpace(effectiveDevice)) effectiveDevice = FallbackDeviceName;
            // Escaping keeps spaces or slashes in the name from splitting the path; "My PC"
            // becomes "My%20PC".
            var machineEscaped = Uri.EscapeDataString(effectiveDevice);

            var rebuiltUrl = $"{parsed.Scheme}://{parsed.Authority}/{pathParts[0]}/{machineEscaped}";
            // The query, with its leading "?", is carried over, but any fragment is dropped.
            if (!string.IsNullOrEmpty(parsed.Query))
            {
                rebuiltUrl += parsed.Query;
            }
            return rebuiltUrl;
        }

        return trimmedRaw;
    }

    public static string FormatDotEndpoint(string? rawHost, string? deviceName = null)
    {
        if (string.IsNullOrWhiteSpace(rawHost)) return string.Empty;
        var trimmedRaw = rawHost.Trim();

        if (!IsMelvotroDns(trimmedRaw)) return trimmedRaw;

        var hostOnly = trimmedRaw;
        var portPart = string.Empty;
        var colonIdx = hostOnly.IndexOf(':');
        // The port keeps its colon so it can be appended verbatim at the end.
        if (colonIdx > 0)
        {
            portPart = hostOnly.Substring(colonIdx);
            hostOnly = hostOnly.Substring(0, colonIdx);
        }

        // Only hosts under one of these two suffixes are rewritten; other Melvotro hosts are
        // returned as given.
        string suffixPart;
        if (hostOnly.EndsWith(MelvotroDotSuffix, StringComparison.OrdinalIgnoreCase))
        {
            suffixPart = MelvotroDotSuffix;
        }
        else if (hostOnly.EndsWith(MelvotroUltralowSuffix, StringComparison.OrdinalIgnoreCase))
        {
            suffixPart = MelvotroUltralowSuffix;
        }
        else
        {
            return trimmedRaw;
        }

        var leftHostStr = hostOnly.Substring(0, hostOnly.Length - suffixPart.Length);
        // A host that is exactly the suffix, such as ".dns.melvotro.example", leaves nothing to
        // prefix.
        if (string.IsNullOrEmpty(leftHostStr)) return trimmedRaw;

        var sanitizedMachine = SanitizeDeviceNameForDot(
            string.IsNullOrWhiteSpace(deviceName) ? Environment.MachineName : deviceName.Trim());

        // If already formatted, or contains '--' pattern inside, skip
        if (leftHostStr.Contains("--") || leftHostStr.StartsWith(sanitizedMachine + "-", StringComparison.OrdinalIgnoreCase))
        {
            // A second call with the same device name lands here, because its left part already
            // starts with the sanitized name and a hyphen.
            return trimmedRaw;
        }

        // For device "My PC" and host "abc.dns.melvotro.example:853", the result is
        // "My--PC-abc.dns.melvotro.example:853".
        return $"{sanitizedMachine}-{leftHostStr}{suffixPart}{portPart}";
    }

    public static string SanitizeDeviceNameForDot(string? deviceName)
    {
        if (string.IsNullOrWhiteSpace(deviceName)) return FallbackDeviceName;

        // Replace whitespace runs with '--' and underscores with '-'
        var spaceReplaced = Regex.Replace(deviceName.Trim(), @"\s+", "--");
        // Whitespace becomes "--" before filtering so that it survives as hyphens; "Dev Box_1"
        // becomes "Dev--Box-1".
        var underscoreReplaced = spaceReplaced.Replace('_', '-');

        var sb = new StringBuilder(underscoreReplaced.Length);
        // Only ASCII letters, digits and hyphens are kept, so "Café" becomes "Caf".
        foreach (var c in underscoreReplaced)
        {
            if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-')
            {
                sb.Append(c);
            }
        }

        // A name such as "___" turns into "---", which trims to empty and so falls back to
        // "Windows-Client".
        var cleaned = sb.ToString().Trim('-');
        return string.IsNullOrEmpty(cleaned) ? FallbackDeviceName : cleaned;
    }
}
