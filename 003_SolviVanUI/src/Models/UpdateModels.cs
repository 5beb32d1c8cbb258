/*
 * Shapes of the update flow: the update check reply, download progress, the channel choices bound
 * to the UI, status and phase names, and messenger notices that show the update dialog or announce
 * an experimental mode change. The channel codes alias the updater's stable and canary names, so
 * the app and the updater service use the same values.
 */
using System.Text.Json.Serialization;
using CommunityToolkit.Mvvm.ComponentModel;
using SolviVan.Contracts;

namespace SolviVan.UI.Models;

/// <summary>
/// Reply of the update check; the API names fields in camelCase and reports an update as
/// "updateAvailable".
/// </summary>
public sealed class UpdateCheckResponse
{
    /// <summary>Channel codes, the same names the updater service uses.</summary>
    public const string ChannelBeta = Constants.Ipc.ReleaseChannelCanary;
    public const string ChannelRelease = Constants.Ipc.ReleaseChannelStable;

    public string Status { get; set; } = string.Empty;
    public string? Message { get; set; }

    /// <summary>
    /// Filled only from "updateAvailable", so a JSON field named after the property would not set
    /// it.
    /// </summary>
    [JsonPropertyName("updateAvailable")]
    public bool HasUpdate { get; set; }

    public string? CurrentVersion { get; set; }
    public string? LatestVersion { get; set; }
    public bool IsMandatory { get; set; }
    public string? ReleaseNotes { get; set; }
    public string? DownloadUrl { get; set; }
    /// <summary>
    /// Two hash fields may arrive; EffectiveSha256 prefers Sha256 and falls back to Sha256Hash when
    /// Sha256 is null, empty or whitespace.
    /// </summary>
    public string? Sha256 { get; set; }
    public string? Sha256Hash { get; set; }
    public string? SignatureEd25519 { get; set; }
    public string? FileName { get; set; }
    public double TotalSizeMb { get; set; }

    [JsonIgnore]
    public string? EffectiveSha256 => string.IsNullOrWhiteSpace(Sha256) ? Sha256Hash : Sha256;
}

public sealed record UpdateDownloadProgress(int Percentage, long BytesReceived, long TotalBytes, string Phase);

public sealed partial class UpdateChannelOption : ObservableObject
{
    public UpdateChannelOption(string code, string displayName)
    {
        Code = code;
        // Sets the generated backing field directly, so no change event fires during construction;
        // later DisplayName assignments do notify.
        _displayName = displayName;
    }

    /// <summary>
    /// Fixed at construction; only the display name can change.
    /// </summary>
    public string Code { get; }

    [ObservableProperty]
    private string _displayName;
}

public static class UpdateStatuses
{
    public const string UpdateAvailable = "update_available";
}

/// <summary>Phases of <c>AppUpdaterService</c>'s snapshot.</summary>
public static class AppUpdaterPhases
{
    public const string NoUpdate = "no_update";
    /// <summary>
    /// Shares its value with Constants.Updater.PhaseError.
    /// </summary>
    public const string Error = Constants.Updater.PhaseError;
}

public sealed record ShowUpdateDialogMessage(UpdateCheckResponse UpdateInfo, bool ForceShow);

public sealed record ExperimentalModeChangedMessage(bool IsEnabled);
