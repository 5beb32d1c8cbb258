/*
 * Holds one installed-program entry read from snake_case JSON and derives two display values from
 * it. FormattedSize turns the KB estimate into a unit label. IconUrl guesses a favicon address by
 * matching the publisher or display name against an ordered list of names. HasIcon reports whether
 * that guess found anything, and it reruns the whole matching on every read. No property raises
 * change notifications, so bound views see only the values present at binding time.
 */
using System;
using System.Text.Json.Serialization;

namespace SolviVan.UI.Native.Models;

public class InstalledApp
{
    [JsonPropertyName("id")]
    public string Id { get; set; } = string.Empty;

    [JsonPropertyName("display_name")]
    public string DisplayName { get; set; } = string.Empty;

    [JsonPropertyName("display_version")]
    public string DisplayVersion { get; set; } = string.Empty;

    [JsonPropertyName("publisher")]
    public string Publisher { get; set; } = string.Empty;

    [JsonPropertyName("estimated_size_kb")]
    public ulong EstimatedSizeKb { get; set; }

    [JsonPropertyName("install_location")]
    public string InstallLocation { get; set; } = string.Empty;

    [JsonPropertyName("uninstall_string")]
    public string UninstallString { get; set; } = string.Empty;

    [JsonPropertyName("quiet_uninstall_string")]
    public string QuietUninstallString { get; set; } = string.Empty;

    [JsonPropertyName("install_date")]
    public string InstallDate { get; set; } = string.Empty;

    [JsonPropertyName("is_64bit")]
    public bool Is64Bit { get; set; }

    public string FormattedSize
    {
        // The thresholds are strict: exactly 1,048,576 KB stays in MB as "1024.0 MB", and exactly
        // 1024 KB prints "1024 KB". 2,097,152 KB gives "2.0 GB" and 1536 KB gives "1.5 MB".
        get
        {
            // EstimatedSizeKb is in KB
            if (EstimatedSizeKb > 1024 * 1024)
                return $"{EstimatedSizeKb / 1048576.0:F1} GB";
            if (EstimatedSizeKb > 1024)
                return $"{EstimatedSizeKb / 1024.0:F1} MB";
            return $"{EstimatedSizeKb} KB";
        }
    }

    public string IconUrl
    {
        // Publisher is preferred, and a blank publisher falls back to the display name, so src may
        // equal DisplayName.
        get
        {
            // Try to map publisher or name to known domains
            var src = !string.IsNullOrWhiteSpace(Publisher) ? Publisher : DisplayName;

            // Checks run in order and the first hit returns, so an entry matching several names
            // gets the earliest domain. Some checks read only src, so when a publisher is set, a
            // name that appears only in DisplayName is not seen by those checks.
            if (src.Contains("Google", StringComparison.OrdinalIgnoreCase) || DisplayName.Contains("Chrome", StringComparison.OrdinalIgnoreCase))
                return "https://www.google.com/s2/favicons?domain=google.com&sz=64";

            if (src.Contains("Brave", StringComparison.OrdinalIgnoreCase))
                return "https://www.google.com/s2/favicons?domain=brave.com&sz=64";

            if (src.Contains("Adobe", StringComparison.OrdinalIgnoreCase) || DisplayName.Contains("Photoshop", StringComparison.OrdinalIgnoreCase) || DisplayName.Contains("Illustrator", StringComparison.OrdinalIgnoreCase))
                return "https://www.google.com/s2/favicons?domain=adobe.com&sz=64";

            if (src.Contains("Microsoft", StringComparison.OrdinalIgnoreCase))
                return "https://www.google.com/s2/favicons?domain=microsoft.com&sz=64";

            // This check tests the product in DisplayName and the author in src, so either field
            // can match.
            if (DisplayName.Contains("7-Zip", StringComparison.OrdinalIgnoreCase) || src.Contains("Igor Pavlov", StringComparison.OrdinalIgnoreCase))
                return "https://www.google.com/s2/favicons?domain=7-zip.org&sz=64";

            if (DisplayName.Contains("Bun", StringComparison.OrdinalIgnoreCase))
                return "https://www.google.com/s2/favicons?domain=bun.sh&sz=64";

            if (DisplayName.Contains("Android Studio", StringComparison.OrdinalIgnoreCase))
                return "https://www.google.com/s2/favicons?domain=developer.android.com&sz=64";

            if (DisplayName.Contains("Discord", StringComparison.OrdinalIgnoreCase))
                return "https://www.google.com/s2/favicons?domain=discord.com&sz=64";

            if (DisplayName.Contains("Steam", StringComparison.OrdinalIgnoreCase))
                return "https://www.google.com/s2/favicons?domain=steampowered.com&sz=64";

            if (DisplayName.Contains("Spotify", StringComparison.OrdinalIgnoreCase))
                return "https://www.google.com/s2/favicons?domain=spotify.com&sz=64";

            if (DisplayName.Contains("VS Code", StringComparison.OrdinalIgnoreCase) || DisplayName.Contains("Visual Studio Code", StringComparison.OrdinalIgnoreCase))
                return "https://www.google.com/s2/favicons?domain=code.visualstudio.com&sz=64";

            // This check comes after the editor check. Matching is a case-insensitive substring
            // test, so any display name containing these letters reaches this line unless an
            // earlier check returned.
            if (DisplayName.Contains("Git", StringComparison.OrdinalIgnoreCase))
                return "https://www.google.com/s2/favicons?domain=git-scm.com&sz=64";

            if (DisplayName.Contains("Node", StringComparison.OrdinalIgnoreCase))
                return "https://www.google.com/s2/favicons?domain=nodejs.org&sz=64";

            // An empty string means no match, and HasIcon turns it into false.
            return string.Empty;
        }
    }

    public bool HasIcon => !string.IsNullOrWhiteSpace(IconUrl);
}
