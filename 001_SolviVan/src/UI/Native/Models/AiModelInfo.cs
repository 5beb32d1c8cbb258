/*
 * Describes a downloadable model and its lifecycle state for both binding and JSON. The
 * descriptive fields are plain auto-properties that raise no change events, while IsRecommended,
 * Status and the three download fields do notify. Status drives every availability flag and both
 * label properties, so its setter raises events for all eight of them.
 */
using System.Text.Json.Serialization;
using CommunityToolkit.Mvvm.ComponentModel;

namespace SolviVan.UI.Native.Models;

public class AiModelInfo : ObservableObject
{
    [JsonPropertyName("id")]
    public string Id { get; set; } = string.Empty;

    [JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;

    [JsonPropertyName("description")]
    public string Description { get; set; } = string.Empty;

    [JsonPropertyName("tier")]
    public string Tier { get; set; } = "Balanced";

    [JsonPropertyName("file_size_mb")]
    public long FileSizeMb { get; set; }

    /// <summary>
    /// These are megabytes, and FormattedRam prints the value unconverted: 6144 gives "RAM: ~6144
    /// MB".
    /// </summary>
    [JsonPropertyName("ram_required_mb")]
    public long RamRequiredMb { get; set; }

    [JsonPropertyName("parameters")]
    public string Parameters { get; set; } = string.Empty;

    [JsonPropertyName("recommended_hardware")]
    public string RecommendedHardware { get; set; } = string.Empty;

    [JsonPropertyName("download_url")]
    public string DownloadUrl { get; set; } = string.Empty;

    [JsonPropertyName("file_name")]
    public string FileName { get; set; } = string.Empty;

    private bool _isRecommended = false;

    [JsonPropertyName("is_recommended")]
    public bool IsRecommended
    {
        get => _isRecommended;
        set => SetProperty(ref _isRecommended, value);
    }

    private AiModelStatus _status = AiModelStatus.NotDownloaded;

    [JsonPropertyName("status")]
    public AiModelStatus Status
    {
        get => _status;
        set
        {
            // Any new property computed from Status must be added to this list, or bound controls
            // keep showing the old value.
            if (SetProperty(ref _status, value))
            {
                OnPropertyChanged(nameof(StatusText));
                OnPropertyChanged(nameof(IsDownloading));
                OnPropertyChanged(nameof(CanCancel));
                OnPropertyChanged(nameof(StatusKey));
                OnPropertyChanged(nameof(CanActivate));
                OnPropertyChanged(nameof(IsActive));
                OnPropertyChanged(nameof(CanDownload));
                OnPropertyChanged(nameof(CanDelete));
            }
        }
    }

    private double _downloadProgress = 0.0;

    /// <summary>
    /// Progress and its texts are serialized along with Status, so an in-progress download
    /// round-trips through JSON.
    /// </summary>
    [JsonPropertyName("download_progress")]
    public double DownloadProgress
    {
        get => _downloadProgress;
        set => SetProperty(ref _downloadProgress, value);
    }
    private string _downloadSpeed = string.Empty;

    [JsonPropertyName("download_speed")]
    public string DownloadSpeed
    {
        get => _downloadSpeed;
        set => SetProperty(ref _downloadSpeed, value);
    }

    private string _downloadProgressText = string.Empty;

    [JsonPropertyName("download_progress_text")]
    public string DownloadProgressText
    {
        get => _downloadProgressText;
        set => SetProperty(ref _downloadProgressText, value);
    }

    [JsonIgnore]
    public string FormattedSize => $"Disk: ~{FileSizeMb} MB";

    [JsonIgnore]
    public string FormattedRam => $"RAM: ~{RamRequiredMb} MB";

    /// <summary>
    /// Gives a localization key for the badge, while StatusText gives fixed English. Any status
    /// other than the three named falls to the not-downloaded entry in both.
    /// </summary>
    [JsonIgnore]
    public string StatusKey => Status switch
    {
        AiModelStatus.Active => "Ai_Model_Active_Badge",
        AiModelStatus.Downloaded => "Ai_Model_Downloaded_Badge",
        AiModelStatus.Downloading => "Ai_Model_Downloading_Badge",
        _ => "Ai_Model_NotDownloaded_Badge"
    };

    [JsonIgnore]
    public string StatusText => Status switch
    {
        AiModelStatus.Active => "Active",
        AiModelStatus.Downloaded => "Downloaded",
        AiModelStatus.Downloading => "Downloading...",
        _ => "Not Downloaded"
    };

    /// <summary>
    /// IsDownloading and CanCancel apply the same test under two binding names.
    /// </summary>
    [JsonIgnore]
    public bool IsDownloading => Status == AiModelStatus.Downloading;

    [JsonIgnore]
    public bool CanCancel => Status == AiModelStatus.Downloading;

    [JsonIgnore]
    public bool CanActivate => Status == AiModelStatus.Downloaded;

    [JsonIgnore]
    public bool IsActive => Status == AiModelStatus.Active;

    /// <summary>
    /// Only exactly NotDownloaded enables this. A status handled by the default label branches
    /// still shows "Not Downloaded" but cannot be downloaded.
    /// </summary>
    [JsonIgnore]
    public bool CanDownload => Status == AiModelStatus.NotDownloaded;

    /// <summary>
    /// A model can be deleted while active or downloaded, but not during a download.
    /// </summary>
    [JsonIgnore]
    public bool CanDelete => Status == AiModelStatus.Downloaded || Status == AiModelStatus.Active;
}
